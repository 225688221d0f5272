/*
 * A checkable agreement card whose check mark flips on a return-key press and whose focus and
 * click events go to delegates the caller supplies. Its content is the element tree of
 * AgreementCardPreset, which the constructor names through the same type-name key that
 * RegisterCurrentPreset registers, so register the preset before building cards. The text and
 * weight accessors find the "Card_TextBox" element by name each time they run, and quietly do
 * nothing when it is missing. Dispose removes every handler the constructor added.
 */
using System;
using System.Timers;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using static Tizen.NUI.BaseComponents.View;

namespace CSAccount.Common_Util.Widget
{
    public class AgreementCard : Card, IWidget
    {
        /// <summary>
        /// Called with the card itself when it gains focus. If left null, no callback runs.
        /// </summary>
        public ActionHandler.FocusHandler FocusGainedAction { set; get; }
        public ActionHandler.FocusHandler FocusLostAction { set; get; }
        public ActionHandler.ClickHandler ClickAction { set; get; }

        public string JsonKey = null;
        private string backgroundColorPreset;
        /// <summary>
        /// The setter stores the preset name and applies it to the plane theme color right away.
        /// The getter returns only the stored name.
        /// </summary>
        public string BackgroundColorPreset
        {
            get { return backgroundColorPreset; }
            set
            {
                backgroundColorPreset = value;
                ColorSet.SetPlaneThemeColorPreset(this, backgroundColorPreset);
            }
        }

        /// <summary>
        /// This property is write-only. It turns the width and height into a FLUX UnitSize, and the
        /// min and max properties below do the same.
        /// </summary>
        public WidgetSize WidgetSize
        {
            set
            {
                this.UnitSize = new Tizen.TV.FLUX.UnitSize(value.Width, value.Height);
            }
        }

        public WidgetSize MinWidgetSize
        {
            set
            {
                this.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(value.Width, value.Height);
            }
        }

        public WidgetSize MaxWidgetSize
        {
            set
            {
                this.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// Hooked to this card in the constructor and unhooked in Dispose.
        /// </summary>
        readonly WidgetMouseSupport mouseSupport = new WidgetMouseSupport();
        public static void RegisterCurrentPreset()
        {
            PresetManager.RegisterPreset(typeof(AgreementCardPreset).Name, typeof(AgreementCardPreset));
        }
        /// <summary>
        /// The SSOResizePolicy values are cast straight to ResizePolicyTypes, so the numeric values
        /// of the two enums must line up.
        /// </summary>
        public AgreementCard(SSOResizePolicy w, SSOResizePolicy h) : base(typeof(AgreementCardPreset).Name)
        {
            SSOLogger.Start();
            this.KeyEvent += OnKeyEvent;
            this.FocusGained += OnFocusGained;
            this.FocusLost += OnFocusLost;

            this.LayoutParam.HeightResizePolicy = (ResizePolicyTypes)h;
            this.LayoutParam.WidthResizePolicy = (ResizePolicyTypes)w;

            mouseSupport.SetMouseEvent(this, this);

            SSOLogger.End();
        }

        /// <summary>
        /// Flips Checked and relayouts so the check icon shows the new state, then notifies
        /// ClickAction. It always returns true, so the triggering key counts as handled.
        /// </summary>
        public bool ActionByReturnKeyOrMouseClick()
        {
            Checked = !Checked;
            this.UpdateLayout();
            ClickAction?.Invoke(this);
            return true;
        }

        void OnFocusLost(object sender, EventArgs e)
        {
            SSOLogger.Start();
            FocusLostAction?.Invoke(this);
            SSOLogger.End();
        }

        void OnFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start();
            FocusGainedAction?.Invoke(this);
            SSOLogger.End();
        }

        /// <summary>
        /// Only a key-down of a key that ActionHandler.IsClickReturn accepts toggles the card. Any
        /// other key returns false and passes on.
        /// </summary>
        bool OnKeyEvent(object source, KeyEventArgs e)
        {
            SSOLogger.Start();
            var key = e.Key.KeyPressedName;
            if (e.Key.State == Key.StateType.Down && ActionHandler.IsClickReturn(key))
            {
                return ActionByReturnKeyOrMouseClick();
            }
            SSOLogger.End();
            return false;
        }

        /// <summary>
        /// Handlers are removed before base.Dispose so that no callback reaches a disposed card.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            this.KeyEvent -= OnKeyEvent;
            this.FocusGained -= OnFocusGained;
            this.FocusLost -= OnFocusLost;
            mouseSupport.RemoveMouseEvent(this);
            base.Dispose(type);
        }

        /// <summary>
        /// Returns an empty string when no TextBox named "Card_TextBox" exists. In that case the
        /// setter is ignored.
        /// </summary>
        public string TextBox_Text
        {
            get
            {
                var textbox = GetElement("Card_TextBox") as TextBox;
                if (textbox != null)
                {
                    return textbox.Text;
                }

                return string.Empty;
            }
            set
            {
                var textbox = GetElement("Card_TextBox") as TextBox;
                if (textbox != null)
                {
                    textbox.Text = value;
                    textbox.UpdateLayout();
                    SSOLogger.Info(textbox.Text);
                }
            }
        }

        /// <summary>
        /// The weight string is passed through unchecked. Nothing happens when the text box is
        /// missing.
        /// </summary>
        public void SetTextWeight(string strWeight)
        {
            var textBox = GetElement("Card_TextBox") as TextBox;
            if (textBox != null)
            {
                textBox.TextWeight = strWeight;
                textBox.UpdateLayout();
            }
        }
    }
}
