/*
 * Preview of a picture-in-picture layout built as a 26x43 stack. It holds a full-size main screen
 * at MV_TOP_LEFT, then a second 26x43 layer whose single 18x11 screen sits in the top-right corner
 * with 2 units of top and right padding. Both screens go into SelectedTempleteUIList, keyed by
 * position, and the PIP entry is flagged as the PIP zone.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.Applications;
using Tizen.TV.Service;
using MultiScreen.Controls;
using Tizen.TV.Service.CoBA.Core;
using MultiViewSetupApp.Utils;
using Tizen.TV.UIFW.UIConfig;

namespace MultiViewSetupApp
{
    class P_PIP_LS_TOPRIGHT_LL_Preview : LayoutTypeBase
    {
        private Layout PIPPartLayout = null;

        public P_PIP_LS_TOPRIGHT_LL_Preview() : base(LayoutTypes.LayoutStack)
        {
            Initiallize();
            this.UpdateLayout();
        }

        private void Initiallize()
        {
            MakeLayout();
            this.UpdateLayout();
        }

        private void MakeLayout()
        {
            FSLogger.Error("CreateLayout", "MakeLayout");

            SelectedTempleteUIList = new Dictionary<MVScreenPosition, LayoutTypeItemSet>();



            LayoutMaker.MakeLayout(this, "P_PIP_LS_TOPRIGHT_LL_Preview", new UnitSize(26, 43));
            LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, MVScreenPosition.MV_TOP_LEFT, new UnitSize(26, 43), new UnitSize(9, 9));


            // The overlay layer is as large as the whole preview, so its top-right alignment
            // places the PIP screen relative to the full area.
            LayoutMaker.MakeLayout(this, ref PIPPartLayout, "PIPPartLayout", new UnitSize(26, 43));

            PIPPartLayout.LayoutParam.Align = Aligns.TOP_RIGHT;
            PIPPartLayout.LayoutParam.Padding.Top = 2;
            PIPPartLayout.LayoutParam.Padding.Right = 2;
            LayoutMaker.MakeScreen(PIPPartLayout, ref SelectedTempleteUIList, MVScreenPosition.MV_PIP, new UnitSize(18, 11), new UnitSize(9, 9));
            // This lookup relies on the MakeScreen call above having added the MV_PIP entry;
            // without it the indexer throws KeyNotFoundException.
            SelectedTempleteUIList[MVScreenPosition.MV_PIP].IsPIPZone = true;



        }



    }
}
