/*
 * Wraps the FLUX ListV so its unit size, minimum and maximum can be set through WidgetSize. Each
 * write-only setter builds a new UnitSize from Width and Height.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
	public class SSOListV : ListV
	{
		public WidgetSize WidgetSize {
			set {
				UnitSize = new UnitSize (value.Width, value.Height);
			}
		}

		public WidgetSize MinWidgetSize {
			set {
				MinimumUnitSize = new UnitSize (value.Width, value.Height);
			}
		}

		public WidgetSize MaxWidgetSize {
			set {
				MaximumUnitSize = new UnitSize (value.Width, value.Height);
			}
		}

		public SSOListV(string pre) : base(pre)
		{
		}
    }
}
