/*
 * Preview of a two-screen layout. A 26x43 linear layout gets one 22x13 screen with a 9x9 icon for
 * each position from MV_TOP_LEFT to MV_BOTTOM_RIGHT, and each screen is registered in
 * SelectedTempleteUIList under its position.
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
    class P_Screen2_DEFAULT_LL_Preview : LayoutTypeBase
    {
        public P_Screen2_DEFAULT_LL_Preview() : base(LayoutTypes.LayoutLinear)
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
            LayoutMaker.MakeLayout(this, "P_Screen2_DEFAULT_LL_Preview", new UnitSize(26, 43));


            for (MVScreenPosition i = MVScreenPosition.MV_TOP_LEFT; i <= MVScreenPosition.MV_BOTTOM_RIGHT; i++)
            {
                // On a game screen monitor the positions are taken in reverse. i = MV_TOP_LEFT
                // maps to MV_BOTTOM_RIGHT - MV_TOP_LEFT + 1, and each later i maps to one less, so
                // the linear layout adds the screens in the opposite order.
                MVScreenPosition index = (SupportConfig.IsGameScreenMonitor) ? (MVScreenPosition)(MVScreenPosition.MV_BOTTOM_RIGHT - i + 1) : i;
                LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, index, new UnitSize(22, 13), new UnitSize(9, 9));

            }
        }
    }
}
