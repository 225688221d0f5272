/*
 * Builds a 78x43 Horizontal preview with two 35x20 screens keyed Left and Right, side by side (35
 * + 35 = 70 of 78 units wide). MakeLayout fills SelectedTempleteUIList, which LayoutTypeBase later
 * reads to restyle each screen, and UpdateLayout runs after it.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    /// <summary>
    /// L_Screen2_DEFAULT - 78x43 (horizen) 사이즈 position 1 - 35x20, position 2 - 35x20
    /// (1) - (2) ( horizenscreen)
    /// </summary>
    internal class L_Screen2_DEFAULT_LL_Preview : LayoutTypeBase
    {
        public L_Screen2_DEFAULT_LL_Preview() : base(LayoutTypes.Horizontal)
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
            // A fresh dictionary for each build, so only the screens added below are positions
            // that SetCurrent, SetSelected and SetNotSelected accept; any other position is logged
            // and ignored.
            SelectedTempleteUIList = new System.Collections.Generic.Dictionary<MVInfo.MVScreenPosition, LayoutTypeItemSet>();

            LayoutMaker.MakeLayout(this, "L_Screen2_DEFAULT_LL_Preview", new UnitSize(78, 43));
            {
                LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Left, new UnitSize(35, 20), new UnitSize(13, 13));
                LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Right, new UnitSize(35, 20), new UnitSize(13, 13));
            }
        }

    }
}
