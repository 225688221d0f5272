/*
 * Builds a 78x43 Horizontal preview with one large 51x30 Left screen and a 14x38 column of four
 * 14x8 screens. The column's screens are keyed Right, BottomLeft, BottomRight and MiddleRight,
 * added in that order (4 × 8 = 32 of 38 tall; 51 + 14 = 65 of 78 wide). The constructor runs
 * MakeLayout through Initiallize, then UpdateLayout, and all five entries go into
 * SelectedTempleteUIList for LayoutTypeBase.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    /// <summary>
    /// L_Screen5_ONEBIG_LLLLL_Preview - 78x43 (horizen) - position 1 - 51x30 (left), positions 2 to 5 - 14x8 (right column, top to bottom)
    /// (1) - (2) (horizen)
    ///      - (3)
    ///      - (4)
    ///      - (5)
    /// </summary>
    internal class L_Screen5_ONEBIG_LLLLL_Preview : LayoutTypeBase
    {
        /// <summary>
        /// Right-hand column container, assigned by MakeLayout through the ref argument.
        /// </summary>
        Layout SecondPartLayout = null;
        public L_Screen5_ONEBIG_LLLLL_Preview() : base(LayoutTypes.Horizontal)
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

            LayoutMaker.MakeLayout(this, "L_Screen5_ONEBIG_LLLLL_Preview", new UnitSize(78, 43));

            // Added straight to the root, outside any container, so it sits beside the column.
            LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Left, new UnitSize(51, 30), new UnitSize(13, 13));

            LayoutMaker.MakeLayout(this, ref SecondPartLayout, "SecondPartLayout", new UnitSize(14, 38));
            {
                // The four column screens use 8x8 as their last size, where the Left screen uses
                // 13x13.
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Right, new UnitSize(14, 8), new UnitSize(8, 8));
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.BottomLeft, new UnitSize(14, 8), new UnitSize(8, 8));
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.BottomRight, new UnitSize(14, 8), new UnitSize(8, 8));
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.MiddleRight, new UnitSize(14, 8), new UnitSize(8, 8));
            }


        }
    }
}
