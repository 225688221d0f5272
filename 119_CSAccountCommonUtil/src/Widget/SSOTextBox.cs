/*
 * Wraps the FLUX TextBox with size properties that take WidgetSize and a PointSize that maps
 * requested sizes onto FLUX text-size constants. Color preset and chip properties are applied
 * through TextBoxColorSet. A box built as focusable registers mouse support in its constructor and
 * removes it in Dispose. ActionByReturnKeyOrMouseClick runs the optional ClickAction and reports
 * the action as handled.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace CSAccount.Common_Util.Widget
{
	public class SSOTextBox : TextBox, IWidget
	{
        /// <summary>
        /// Registered only for focusable boxes; Dispose removes it under the same Focusable check.
        /// </summary>
        private readonly WidgetMouseSupport mouseSupport = new WidgetMouseSupport();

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

		public WidgetSize StartPoint { get; set; }

		/// <summary>
		/// Holds the mapped constant, not the requested size, and stays 0 until PointSize is first
		/// set.
		/// </summary>
		private int pointSize;

		public SSOTextOverflow OverflowOption {
			set {
				// The enum's integer value is passed to the base property.
				int option = (int)value;
				base.OverflowOption = option;
			}
		}

        private string themeColorChip = string.Empty;

        /// <summary>
        /// Only the listed sizes map to their own constant; any other value, such as 14, falls back
        /// to Constant.T28. Size 12 is read through OSDDefinesSub.T12. The getter returns the
        /// mapped value, so reading after setting 14 gives T28's value.
        /// </summary>
        public int PointSize {
			get { 
				return pointSize;
			}
			set {
				switch (value) {
				case 12:
					pointSize = CSAccount.Common_Util.Views.OSDDefinesSub.T12;
					break;
				case 16:
					pointSize = Tizen.TV.FLUX.Component.Constant.T16;
					break;
				case 20:
					pointSize = Tizen.TV.FLUX.Component.Constant.T20;
					break;
				case 24:
					pointSize = Tizen.TV.FLUX.Component.Constant.T24;
					break;
				case 28:
					pointSize = Tizen.TV.FLUX.Component.Constant.T28;
					break;
				case 32:
					pointSize = Tizen.TV.FLUX.Component.Constant.T32;
					break;
				case 36:
					pointSize = Tizen.TV.FLUX.Component.Constant.T36;
					break;
				case 40:
					pointSize = Tizen.TV.FLUX.Component.Constant.T40;
					break;
				case 42:
					pointSize = Tizen.TV.FLUX.Component.Constant.T42;
					break;
				case 44:
					pointSize = Tizen.TV.FLUX.Component.Constant.T44;
					break;
				case 48:
					pointSize = Tizen.TV.FLUX.Component.Constant.T48;
					break;
				case 52:
					pointSize = Tizen.TV.FLUX.Component.Constant.T52;
					break;
				case 56:
					pointSize = Tizen.TV.FLUX.Component.Constant.T56;
					break;
				case 60:
					pointSize = Tizen.TV.FLUX.Component.Constant.T60;
					break;
				case 64:
					pointSize = Tizen.TV.FLUX.Component.Constant.T64;
					break;
				case 72:
					pointSize = Tizen.TV.FLUX.Component.Constant.T72;
					break;
				default:
					pointSize = Tizen.TV.FLUX.Component.Constant.T28;
					break;
				}
				
				// The mapped value, not the requested one, reaches the base TextBox.
				base.PointSize = pointSize;
			}
		}

		/// <summary>
		/// The last preset string assigned, empty until set; the setter stores it and applies it
		/// right away.
		/// </summary>
		private string themeColorPreset = string.Empty;

		public string TextColorPreset
		{
			get { return themeColorPreset; }

			set {
				themeColorPreset = value;
				TextBoxColorSet.SetTextColorPreset (this, themeColorPreset);
			}
		}

		public string TextColorChip
		{
			get { return themeColorChip; }

			set {
				themeColorChip = value;
				// Like TextColorPreset, the chip is stored and then applied to this box at once.
				TextBoxColorSet.SetTextColorChip (this, themeColorChip);
			}
		}

		public SSOTextBox (string preset = "C_TextBoxSingleLine_01", bool focusable = false) : base(preset)
		{
			// A 1 by 1 minimum size is set before focus handling.
			MinimumUnitSize = new UnitSize (1, 1);

            Focusable = focusable;
            if (Focusable)
            {
                mouseSupport.SetMouseEvent(this, this);
            }
		}

		public bool ActionByReturnKeyOrMouseClick()
		{
			SSOLogger.Start();
			ClickAction?.Invoke(this);
            // Returns true whether or not ClickAction is set.
            return true;
        }

		protected override void Dispose(DisposeTypes type)
		{
			SSOLogger.Info ();
            if (Focusable)
            {
                mouseSupport.RemoveMouseEvent(this);
            }
            base.Dispose(type);
		}

        public void SetText(string text)
        {
            Text = text;
        }
    }
}
