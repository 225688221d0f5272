/*
 * Contract mapping each ScreenInfo slot to its MVLayoutScreenModel through a get and set pair.
 */
using MSView.Models.MVLayout;
using MultiviewUISampleApp.Model;
using System;

namespace MSView.Controls.MVLayout.Interface
{
    public interface IMVScreenDataManager : IDisposable
    {
        void Initialize();

        MVLayoutScreenModel GetMVScreenView(ScreenInfo screen);

        void SetMVScreenView(ScreenInfo screen, MVLayoutScreenModel screenView);
    }
}
