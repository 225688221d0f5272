/*
 * Vertical grid for the layout-select page, with two columns by default. Its constructor sets
 * fixed cell-size bounds, padding and equal 5-unit row and column gaps. The grid itself is
 * unfocusable, and its width follows its content.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp.UI.LayoutSelectPage
{
    class BodyGridV : GridV
    {
		public BodyGridV(string preset = "P_GridV_01", int spanCount = 2) : base(preset, spanCount)
		{
			this.Name = "BodyGridV";
			Initialize();
		}

        private void Initialize()
        {
            FSLogger.Error("Initialize");
            this.PressFeedbackEnabled = true;
            this.Focusable = false;
            this.UnitSize = new UnitSize(133, 155);
            this.MaximumUnitSize = new UnitSize(133, 155);
            this.MinimumUnitSize = new UnitSize(133, 40);
            this.Padding = new Extents(7, 0, 4, 0);
            this.ColumnGap = 5;
            this.RowGap = 5;
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchContent;
        }
    }
}
