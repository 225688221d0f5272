/*
 * Builds a 78x43 Horizontal preview with a 51x30 Left screen and a 19x37 container. The container
 * stacks three 19x11 screens keyed Right, BottomLeft and BottomRight, in that order (3 × 11 = 33
 * of 37 tall; 51 + 19 = 70 of 78 wide). The constructor calls Initiallize, which runs MakeLayout
 * and then UpdateLayout, and then calls UpdateLayout once more. The filled SelectedTempleteUIList
 * drives LayoutTypeBase's later restyling.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    /// <summary>
    /// L_Screen4_DEFAULT_LLLL_Preview - 78x43 (horizen) - position 1 - 51x30 (lower left), position 2 - 19x11 (right top) 3 - 19x11 (right mid), 4 - 19x11 (right bottom)
    /// (1) - (2) (horizen)
    ///      - (3)
    ///      - (4)
    /// </summary>
    internal class L_Screen4_DEFAULT_LLLL_Preview : LayoutTypeBase
    {
        /// <summary>
        /// Right-hand column container, assigned by MakeLayout through the ref argument.
        /// </summary>
        Layout SecondPartLayout = null;

        public L_Screen4_DEFAULT_LLLL_Preview() : base(LayoutTypes.Horizontal)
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
            SelectedTempleteUIList = new System.Collections.Generic.Dictionary<MVInfo.MVScreenPosition, LayoutTypeItemSet>();

            LayoutMaker.MakeLayout(this, "L_Screen4_DEFAULT_LLLL_Preview", new UnitSize(78, 43));
            {
                LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Left, new UnitSize(51, 30), new UnitSize(13, 13));
            }

            LayoutMaker.MakeLayout(this, ref SecondPartLayout, "SecondPartLayout", new UnitSize(19, 37));
            {
                // The three small screens use 9x9 as their last size, as in the three-screen
                // default preview, while Left uses 13x13.
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Right, new UnitSize(19, 11), new UnitSize(9, 9));
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.BottomLeft, new UnitSize(19, 11), new UnitSize(9, 9));
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.BottomRight, new UnitSize(19, 11), new UnitSize(9, 9));
            }
        }
    }
}
