using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
	/// <summary>
	/// Wraps the FLUX ScrollBar so its unit size and scroll size can be read and written as
	/// WidgetSize. Each getter returns a fresh WidgetSize, so changing the returned object does not
	/// resize the bar.
	/// </summary>
	public class SSOScrollBar : ScrollBar
	{
		public WidgetSize WidgetSize {
			get {
				return new WidgetSize (UnitSize.Width, UnitSize.Height);
			}
			set {
				UnitSize = new UnitSize (value.Width, value.Height);
			}
		}

		public WidgetSize ScrollWidgetSize {
			get {
				return new WidgetSize (ScrollSize.Width, ScrollSize.Height);
			}
			set {
				ScrollSize = new UnitSize (value.Width, value.Height);
			}
		}

		public SSOScrollBar(string pre) : base(pre)
		{
		}
	}
}
