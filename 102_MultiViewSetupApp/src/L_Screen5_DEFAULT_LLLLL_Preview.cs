/*
 * Builds a 78x43 Horizontal preview of five screens in two columns. A 32x38 column stacks Left and
 * Right at 32x18, and a 19x37 column stacks BottomLeft, BottomRight and MiddleRight at 19x11 (32 +
 * 19 = 51 of 78 wide; 36 of 38 and 33 of 37 tall). MakeLayout puts all five keys in
 * SelectedTempleteUIList, which LayoutTypeBase then uses to restyle each screen. UpdateLayout runs
 * after the build.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    /// <summary>
    /// L_Screen5_DEFAULT_LLLLL_Preview - 78x43 (horizen) - position 1 - 32x18 (left top), 2 - 32x18 (left bottom), 3 - 19x11 (right top), 4 - 19x11 (right mid), 5 - 19x11 (right bottom)
    /// (1) - (2) (horizen)
    /// (3) - (4)
    ///     - (5)
    /// </summary>
    internal class L_Screen5_DEFAULT_LLLLL_Preview : LayoutTypeBase
    {
        /// <summary>
        /// Column containers, both assigned by MakeLayout through ref arguments.
        /// </summary>
        Layout FirstPartLayout = null;
        Layout SecondPartLayout = null;

        public L_Screen5_DEFAULT_LLLLL_Preview() : base(LayoutTypes.Horizontal)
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
            LayoutMaker.MakeLayout(this, "L_Screen5_DEFAULT_LLLLL_Preview", new UnitSize(78, 43));
            LayoutMaker.MakeLayout(this, ref FirstPartLayout, "FirstPartLayout", new UnitSize(32, 38));
            {
                // The larger screens in this column use 13x13 as their last size; the smaller ones
                // in the second column use 9x9.
                LayoutMaker.MakeScreen(FirstPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Left, new UnitSize(32, 18), new UnitSize(13, 13));
                LayoutMaker.MakeScreen(FirstPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Right, new UnitSize(32, 18), new UnitSize(13, 13));
            }
            LayoutMaker.MakeLayout(this, ref SecondPartLayout, "SecondPartLayout", new UnitSize(19, 37));
            {
                // Screens are added in this order, so MiddleRight is the last child of the column.
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.BottomLeft, new UnitSize(19, 11), new UnitSize(9, 9));
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.BottomRight, new UnitSize(19, 11), new UnitSize(9, 9));
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.MiddleRight, new UnitSize(19, 11), new UnitSize(9, 9));
            }
        }
    }
}
