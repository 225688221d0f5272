/*
 * Preview of a three-screen layout. It works like the two-screen preview, except that positions
 * run from MV_TOP_LEFT to MV_RIGHT_CENTER and the linear layout leaves a gap between the 22x13
 * screens.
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
    class P_Screen3_DEFAULT_LLL_Preview : LayoutTypeBase
    {
        public P_Screen3_DEFAULT_LLL_Preview() : base(LayoutTypes.LayoutLinear)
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
            LayoutMaker.MakeLayout(this, "P_Screen3_DEFAULT_LLL_Preview", new UnitSize(26, 43));
            // One unit between neighbouring screens; with three screens this adds two units along
            // the layout direction.
            LayoutParam.ItemGap = 1;

            for (MVScreenPosition i = MVScreenPosition.MV_TOP_LEFT; i <= MVScreenPosition.MV_RIGHT_CENTER; i++)
            {
                // On a game screen monitor the order is mirrored. i = MV_TOP_LEFT maps to
                // MV_RIGHT_CENTER - MV_TOP_LEFT + 1, and each later i maps to one less.
                MVScreenPosition index = (SupportConfig.IsGameScreenMonitor) ? (MVScreenPosition)(MVScreenPosition.MV_RIGHT_CENTER - i + 1) : i;

                LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, index, new UnitSize(22, 13), new UnitSize(9, 9));

            }



        }
    }
}
