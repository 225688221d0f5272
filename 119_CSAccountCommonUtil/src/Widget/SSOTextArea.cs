/*
 * Wraps the FLUX TextArea with WidgetSize-based size setters, a font-size helper and an optional
 * click callback.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
	public class SSOTextArea : TextArea
	{
		public ActionHandler.ClickHandler ClickAction { get; set; }
		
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

		public SSOTextArea (string preset = "C_TextArea_02") : base(preset)
		{
			// The minimum size is set to 1 by 1 on construction, whatever the preset.
			MinWidgetSize = new WidgetSize (1, 1);
		}

		public void SetTextBoxFontSize(int size) 
		{
			TextBox tb = GetTextElement ();
			// If the area has no inner text element, the size request is dropped silently.
			if (null != tb) {
				tb.PointSize = size;
			}
		}

		public bool ActionByReturnKeyOrMouseClick ()
		{
			SSOLogger.Start ();
			ClickAction?.Invoke (this);
            // Returns true whether or not ClickAction is set.
            return true;
		}

		protected override void Dispose(DisposeTypes type)
		{
			SSOLogger.Info();
			base.Dispose (type);
		}
    }
}
