/*
 * Builds a 78x43 preview with two screens. A Left screen takes the whole 78x43 area. A 25x14 Right
 * screen sits in a second 78x43 container, aligned to the top-right corner with 3 units of top and
 * right padding. The constructor runs MakeLayout through Initiallize and then UpdateLayout, and
 * the filled SelectedTempleteUIList lets LayoutTypeBase restyle each screen later.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    /// <summary>
    /// L_PIP_LS_TOPRIGHT_LL_Preview - 78x43 (horizen) - position 1 - 78x43 (full screen), position 2 - 25x14 (PIP, right top)
    /// </summary>
    internal class L_PIP_LS_TOPRIGHT_LL_Preview : LayoutTypeBase
    {
        /// <summary>
        /// Holds the PIP screen. MakeLayout assigns it through the ref argument before its
        /// LayoutParam is touched.
        /// </summary>
        private Layout PIPPartLayout = null;

        /// <summary>
        /// Built with the Overlay type, where every other preview here uses Horizontal.
        /// </summary>
        public L_PIP_LS_TOPRIGHT_LL_Preview() : base(LayoutTypes.Overlay)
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


            LayoutMaker.MakeLayout(this, "L_PIP_LS_TOPRIGHT_LL_Preview", new UnitSize(78, 43));
            {
                LayoutMaker.MakeScreen(this, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Left, new UnitSize(78, 43), new UnitSize(13, 13));
            }
            LayoutMaker.MakeLayout(this, ref PIPPartLayout, "PIPPartLayout", new UnitSize(78, 43));
            PIPPartLayout.LayoutParam.Align = Aligns.RIGHT_TOP;
            PIPPartLayout.LayoutParam.Padding.Top = 3; // align top
            PIPPartLayout.LayoutParam.Padding.Right = 3;
            {
                LayoutMaker.MakeScreen(PIPPartLayout, ref SelectedTempleteUIList, MVInfo.MVScreenPosition.Right, new UnitSize(25, 14), new UnitSize(13, 13));
                // Indexing straight after MakeScreen relies on it having added the Right entry;
                // otherwise the indexer throws. The flag makes SetNotSelected pick the PIP
                // background chip for this zone.
                SelectedTempleteUIList[MVInfo.MVScreenPosition.Right].IsPIPZone = true;
            }
        }
    }
}
