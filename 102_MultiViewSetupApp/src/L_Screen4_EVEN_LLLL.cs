/*
 * Builds a 78x43 Horizontal preview as a 2x2 grid of 32x18 screens. Two 32x38 column containers
 * sit side by side (32 + 32 = 64 of 78 wide), and each stacks two screens (18 + 18 = 36 of 38
 * tall). The first column holds Left and Right, the second BottomLeft and BottomRight, so the keys
 * follow column order.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    /// <summary>
    /// L_Screen4_EVEN - 78x43 (horizen) - position 1 - 32x18 (left top), 2 - 32x18 (left bottom), 3 - 32x18 (right top),32x18 (right bottom)
    /// (1) - (2) (horizen)
    /// (3) - (4)
    /// </summary>
    internal class L_Screen4_EVEN_LLLL : LayoutTypeBase
    {
        /// <summary>
        /// Both column fields are filled by MakeLayout through ref arguments.
        /// </summary>
        Layout FirstPartLayout = null;
        Layout SecondPartLayout = null;

        public L_Screen4_EVEN_LLLL() : base(LayoutTypes.Horizontal)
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

            // Only names and sizes the root; every screen lives in one of the two columns, so Left
            // is not a direct child of the root here.
            LayoutMaker.MakeLayout(this, "L_Screen4_EVEN_LLLL", new UnitSize(78, 43));
            LayoutMaker.MakeLayout(this, ref FirstPartLayout, "FirstPartLayout", new UnitSize(32, 38));
            {
                LayoutMaker.MakeScreen(FirstPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Left, new UnitSize(32, 18), new UnitSize(13, 13));
                LayoutMaker.MakeScreen(FirstPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Right, new UnitSize(32, 18), new UnitSize(13, 13));
            }
            LayoutMaker.MakeLayout(this, ref SecondPartLayout, "SecondPartLayout", new UnitSize(32, 38));
            {
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.BottomLeft, new UnitSize(32, 18), new UnitSize(13, 13));
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.BottomRight, new UnitSize(32, 18), new UnitSize(13, 13));
            }
        }
    }
}
