/*
 * Horizontal grid for the layout-select page. Its constructor sets press feedback, cell-size
 * bounds, padding and column gap, and sizes the width to its content. The grid itself takes no
 * focus, while its items do.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;

namespace MultiViewSetupApp.UI.LayoutSelectPage
{
	class BodyGridH : GridH
    {
		public BodyGridH(string preset = "P_GridH_01") : base(preset)
		{
			this.Name = "BodyGridH";
			Initialize();
		}

		private void Initialize()
		{
			FSLogger.Error("Initialize");
			this.PressFeedbackEnabled = true;
			this.Focusable = false;
			this.UnitSize = new UnitSize(240, 40);
			this.MaximumUnitSize = new UnitSize(219, 40);
			this.MinimumUnitSize = new UnitSize(135, 40);
			this.Padding = new Extents(13, 0, 3, 0);
			this.ColumnGap = 5;
			this.MouseArrowEnabled = false;
			LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchContent;
		}
	}
}
