/*
 * Contract for the screen views held for each ScreenInfo slot. A view is found by slot or by MV
 * screen position, and its virtual-screen model by VS ID, resource ID, VS name or slot. It also
 * resizes a view, updates a view's resource ID, lists the resource IDs, builds the rectangles for
 * a screen count, finds the full-screen slot and gives a screen's TTS text.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using MSView.Models.MVLayout;

namespace MSView.Views.MVLayout.Interface
{
    public interface IMVScreenViewDataManager : IDisposable
    {
        void PreInitialize();

        void Initialize();

        void Terminate();

        void OnAppTerminate();

        MVScreenView GetMVScreenView(ScreenInfo screen);
        MVScreenView GetMVScreenView(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition position);

        void SetMVScreenView(ScreenInfo screen, MVScreenView screenView);

        void UpdateMVScreenViewRscID(ScreenInfo screen, int rscId);

        Dictionary<ScreenInfo, VSRect> GetScreenRectDictionary(ScreenType screenCount);

        List<int> GetRscIDList();

        void ChangeScreenSize(ScreenInfo screen, int width, int height);

        ScreenInfo GetFullScreenView();

        IMVScreenViewVSModel GetMVScreenViewVSModelByVSID(int vsid);

        IMVScreenViewVSModel GetMVScreenViewVSModelByRscID(int rscid);

        IMVScreenViewVSModel GetMVScreenViewVSModel(Controls.Screen.EnumVSName vsName);

        IMVScreenViewVSModel GetMVScreenViewVSModel(ScreenInfo screenInfo);

        string GetMvScreenViewTTSString(ScreenInfo screenInfo);
    }
}
