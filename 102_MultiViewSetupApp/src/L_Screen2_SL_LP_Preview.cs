/*
 * Builds a 78x43 Horizontal preview with two 35x20 screens keyed Left and Right. It matches
 * L_Screen2_DEFAULT_LL_Preview except that the Right screen gets 21x37 as its last size argument,
 * where Left gets 13x13. The constructor runs MakeLayout through Initiallize, then UpdateLayout.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    /// <summary>
    /// L_Screen2_SL_LP_Preview 78x43 (horizen) - position 1 - 35x20 (left), 2 - 35x20 (right)
    /// (1) - (2)
    /// </summary>
    internal class L_Screen2_SL_LP_Preview : LayoutTypeBase
    {
        public L_Screen2_SL_LP_Preview() : base(LayoutTypes.Horizontal)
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
            FSLogger.Error("CreateLayout");
            // Recreated on each build, so the state methods in LayoutTypeBase see only these two
            // keys and ignore any other position.
            SelectedTempleteUIList = new Dictionary<MVInfo.MVScreenPosition, LayoutTypeItemSet>();

            LayoutMaker.MakeLayout(this, "L_Screen2_LS_LP_Preview", new UnitSize(78, 43));
            {
                LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Left, new UnitSize(35, 20), new UnitSize(13, 13));
                LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Right, new UnitSize(35, 20), new UnitSize(21, 37));
            }
        }
    }
}
