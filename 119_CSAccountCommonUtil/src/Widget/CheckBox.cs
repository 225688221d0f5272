/*
 * Builds two check box widgets: a bare check icon and a single-line text tile that shows a check
 * box and speaks its state. The tile toggles Checked on a return key press or a mouse click, then
 * runs ClickAction and speaks the new state. On focus it runs FocusAction and speaks a five-part
 * announcement built from the optional pre text, a check box word, the state, the title and the
 * optional extra text. Key, focus and mouse hookups made in the constructors are removed only on
 * explicit disposal.
 */
using MyAccountTextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
    /// <summary>
    /// Plain check box built from a preset name; its size properties are write-only and turn a
    /// WidgetSize into the matching base UnitSize limit.
    /// </summary>
    public class SSOCheckIcon : CheckBox
    {
        public WidgetSize WidgetSize
        {
            set { this.UnitSize = new UnitSize(value.Width, value.Height); }
        }

        public WidgetSize MinWidgetSize
        {
            set { this.MinimumUnitSize = new UnitSize(value.Width, value.Height); }
        }

        public WidgetSize MaxWidgetSize
        {
            set { this.MaximumUnitSize = new UnitSize(value.Width, value.Height); }
        }

        public SSOCheckIcon(string pre):base(pre)
        {

        }
    }

    /// <summary>
    /// Text tile that shows its built-in check box and acts as one; all size properties are
    /// write-only.
    /// </summary>
    public class SSOCheckBox : TextTileSingleLine, IWidget
    {
        public ActionHandler.FocusHandler FocusAction { get; set; }

        public ActionHandler.ClickHandler ClickAction { get; set; }

        public WidgetSize WidgetSize
        {
            set { this.UnitSize = new UnitSize(value.Width, value.Height); }
        }

        public WidgetSize MinWidgetSize
        {
            set { this.MinimumUnitSize = new UnitSize(value.Width, value.Height); }
        }

        public WidgetSize MaxWidgetSize
        {
            set { this.MaximumUnitSize = new UnitSize(value.Width, value.Height); }
        }

        public WidgetSize StartPoint { get; set; }

        /// <summary>
        /// Spoken last in the focus announcement; empty by default and settable only through
        /// TtsExtendText.
        /// </summary>
        string playText = "";
        public string TtsExtendText
        {
            set
            {
                playText = value;
                SSOLogger.Info("playText = " + playText);
            }
        }

        /// <summary>
        /// Spoken first in the focus announcement; empty by default and settable only through
        /// TtsExtendPreText.
        /// </summary>
        string prePlayText = "";
        public string TtsExtendPreText
        {
            set
            {
                prePlayText = value;
                SSOLogger.Info("prePlayText = " + prePlayText);
            }
        }

        private readonly WidgetMouseSupport mouseSupport = new WidgetMouseSupport();

        public int SelectedIndex { get; set; }

        /// <summary>
        /// Hides the sub text and main image when the preset has them, shows the check box, hooks
        /// key, focus and mouse handling, then re-lays out so the hidden parts take no space.
        /// </summary>
        public SSOCheckBox(string preset="C_TextTileSingleLine_02") :base(preset, true)
        {
            this.GetElement("SubText1")?.Hide();
            this.GetElement("MainImage")?.Hide();
            this.CheckBoxVisibility = true;
            this.KeyEvent += OnKeyEvent;
            this.FocusGained += OnFocusGained;
            mouseSupport.SetMouseEvent(this, this);
            this.UpdateLayout();
        }

        /// <summary>
        /// Same setup as the parameterless constructor, plus size, title and starting Checked
        /// value, all applied before the final layout pass.
        /// </summary>
        public SSOCheckBox(WidgetSize size, string title, bool defaultValue, string preset = "C_TextTileSingleLine_02") : base(preset, true)
        {
            this.UnitSize = new UnitSize(size.Width, size.Height);
            this.MainText = title;
            this.GetElement("SubText1")?.Hide();
            this.GetElement("MainImage")?.Hide();
            this.CheckBoxVisibility = true;
            this.Checked = defaultValue;
            this.KeyEvent += OnKeyEvent;
            this.FocusGained += OnFocusGained;
            mouseSupport.SetMouseEvent(this, this);
            this.UpdateLayout();
        }

        /// <summary>
        /// Chooses between the localized unchecked and checked words from the current Checked
        /// value.
        /// </summary>
        public string CheckBoxStateStr()
        {
            if (!Checked)
            {
                return MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_UNCHECKED_KR_UN;
            }
            else
            {
                return MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_CHECKED;
            }
        }

        /// <summary>
        /// Toggles first, so ClickAction and the spoken word both see the new value; for example,
        /// an unchecked box becomes checked, the handler runs, then the checked word is spoken.
        /// Returns true so the input counts as handled.
        /// </summary>
        public bool ActionByReturnKeyOrMouseClick()
        {
            this.Checked = !Checked;
            ClickAction?.Invoke(this);
            TtsWrapper.GetInstance().Play(CheckBoxStateStr());
            return true;
        }
        /// <summary>
        /// Acts only on key down of a click-return key while enabled; a key up, any other key or a
        /// disabled box returns false so the event passes on.
        /// </summary>
        protected bool OnKeyEvent(object obj, KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);

                if (ActionHandler.IsClickReturn(e.Key.KeyPressedName) && !Disabled)
                {
                    return ActionByReturnKeyOrMouseClick();
                }
            }
            return false;
        }
        private void TtsForCheckBox()
        {
            SSOLogger.Info(" ");
            // The order is fixed: pre text, check box word, state, title, extra text; an empty
            // part still keeps its comma separators.
            var tts = string.Format("{0}, {1}, {2}, {3}, {4}", prePlayText, 
                MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_CHECKBOX_ACC, CheckBoxStateStr(), MainText, playText);

            // Stopping first makes the new announcement replace any speech still playing.
            TtsWrapper.GetInstance().Stop();
            TtsWrapper.GetInstance().Play(tts);
        }
        private void OnFocusGained(object sender, System.EventArgs e)
        {
            SSOLogger.Start();
            FocusAction?.Invoke(this);
            TtsForCheckBox();
        }

        /// <summary>
        /// Handlers and mouse support are unhooked only on explicit disposal; base disposal runs in
        /// every case.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SSOLogger.Info();
            if (type == DisposeTypes.Explicit)
            {
                this.KeyEvent -= OnKeyEvent;
                this.FocusGained -= OnFocusGained;
                mouseSupport.RemoveMouseEvent(this);
                FocusAction = null;
            }
            base.Dispose(type);
        }
    }
}
