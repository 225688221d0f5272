/*
 * Builds a 78x43 Horizontal preview with a 51x30 Left screen beside a 19x24 container. The
 * container stacks two 19x11 screens keyed Right and BottomLeft (11 + 11 = 22 of 24 tall; 51 + 19
 * = 70 of 78 wide). All three entries land in SelectedTempleteUIList for LayoutTypeBase to
 * restyle.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    /// <summary>
    /// L_Screen3_DEFAULT - 78x43 (horizen) - position 1 - 51x30 (left), position 2 - 19x11 (right top), 3 - 19x11 (right bottom)
    /// (1) - (2) (horizen)
    ///      - (3)
    /// </summary>
    internal class L_Screen3_DEFAULT_LLL_Preview : LayoutTypeBase
    {
        /// <summary>
        /// Right-hand column container, assigned by MakeLayout through the ref argument.
        /// </summary>
        Layout SecondPartLayout = null;
        public L_Screen3_DEFAULT_LLL_Preview() : base(LayoutTypes.Horizontal)
        {
            Initiallize();
            this.UpdateLayout();
        }

        /// <summary>
        /// Calls only MakeLayout, unlike most previews here, so the constructor's UpdateLayout is
        /// the one layout pass after the build.
        /// </summary>
        private void Initiallize()
        {
            MakeLayout();
        }

        private void MakeLayout()
        {
            FSLogger.Error("CreateLayout");
            SelectedTempleteUIList = new System.Collections.Generic.Dictionary<MVInfo.MVScreenPosition, LayoutTypeItemSet>();

            LayoutMaker.MakeLayout(this, "L_Screen3_DEFAULT_LLL_Preview", new UnitSize(78, 43));
            {
                LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Left, new UnitSize(51, 30), new UnitSize(13, 13));
            }

            LayoutMaker.MakeLayout(this, ref SecondPartLayout, "SecondPartLayout", new UnitSize(19, 24));
            {
                // The two small screens get 9x9 as their last size, where the Left screen gets
                // 13x13.
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Right, new UnitSize(19, 11), new UnitSize(9, 9));
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.BottomLeft, new UnitSize(19, 11), new UnitSize(9, 9));
            }


        }
    }
}
