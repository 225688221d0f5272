/*
 * Builds a 78x43 Horizontal preview of three equal 32x18 screens. Left stands on its own, beside a
 * 32x38 container that stacks Right and BottomLeft (18 + 18 = 36 of 38 tall; 32 + 32 = 64 of 78
 * wide). MakeLayout fills SelectedTempleteUIList, which LayoutTypeBase uses to restyle each
 * screen, and the constructor's UpdateLayout runs once after it.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    /// <summary>
    /// L_Screen3_EVEN_LLL_Preview - 78x43 (horizen) - position 1 - 32x18 (left), 2 - 32x18 (right top), 3 - 32x18 (right bottom)
    /// (1) - (2) (horizen)
    ///      - (3)
    /// </summary>
    internal class L_Screen3_EVEN_LLL_Preview : LayoutTypeBase
    {
        /// <summary>
        /// Right-hand column container, assigned by MakeLayout through the ref argument.
        /// </summary>
        Layout SecondPartLayout = null;

        public L_Screen3_EVEN_LLL_Preview() : base(LayoutTypes.Horizontal)
        {
            Initiallize();
            this.UpdateLayout();
        }

        private void Initiallize()
        {
            MakeLayout();
        }

        private void MakeLayout()
        {
            FSLogger.Error("CreateLayout");
            SelectedTempleteUIList = new System.Collections.Generic.Dictionary<MVInfo.MVScreenPosition, LayoutTypeItemSet>();

            LayoutMaker.MakeLayout(this, "L_Screen3_EVEN_LLL_Preview", new UnitSize(78, 43));
            {
                LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Left, new UnitSize(32, 18), new UnitSize(13, 13));
            }

            // The column is exactly one screen wide (32), and its 38-unit height holds the two
            // stacked 18-unit screens.
            LayoutMaker.MakeLayout(this, ref SecondPartLayout, "SecondPartLayout", new UnitSize(32, 38));
            {
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Right, new UnitSize(32, 18), new UnitSize(13, 13));
                LayoutMaker.MakeScreen(SecondPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.BottomLeft, new UnitSize(32, 18), new UnitSize(13, 13));
            }
        }
    }
}
