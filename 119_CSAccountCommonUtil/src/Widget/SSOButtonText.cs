/*
 * Provides a text button that speaks its label on focus and can lock itself after clicks, either
 * for a set number of seconds or after a set number of clicks. A click, whether from the return
 * key or the mouse, checks the enabled state, starts the optional timed lock and the optional
 * click count, then runs ClickAction. During a timed lock a one-second NUI timer can show the
 * remaining seconds in the label and, once the end time passes, re-enables this button and an
 * optional linked component. Dispose stops the timer, clears callbacks, and on explicit disposal
 * unhooks the focus and mouse handling.
 */
using System;
using MyAccountTextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;

namespace CSAccount.Common_Util.Widget
{
    public class SSOButtonText : ButtonBasicText, IWidget
    {
        public const string ButtonTextStyle = "C_ButtonBasicText_01";
        public const string ButtonIconTextStyle = "C_ButtonBasicText_02";
        /// <summary>
        /// Created on each timed click and ticks once a second until the lock ends or Dispose stops
        /// it.
        /// </summary>
        Tizen.NUI.Timer disableTimer;

        /// <summary>
        /// Moment the timed lock ends; each timed click sets it to now plus DisableTime seconds.
        /// </summary>
        DateTime expiredTime = DateTime.Now;

        public ActionHandler.FocusHandler FocusAction { get; set; }

        public ActionHandler.ClickHandler ClickAction { get; set; }

        string playText = "";

        private readonly WidgetMouseSupport mouseSupport = new WidgetMouseSupport();
        public string NewBtnText { get; set; } = string.Empty;
        public string PlayText
        {
            get { return this.playText; }
            set
            {
                playText = value;
                SSOLogger.Info("playText = " + playText);
            }
        }

        public WidgetSize StartPoint { get; set; }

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

        public void SetText(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// Lock length in seconds after a click; the constructor sets -1, and only values above
        /// zero start a lock.
        /// </summary>
        public int DisableTime { get; set; }

        /// <summary>
        /// When true, each timer tick rewrites the label with the seconds left.
        /// </summary>
        public bool NeedCountDonw { get; set; }

        /// <summary>
        /// Turns on click counting against MaxClickAcount; off after construction.
        /// </summary>
        public bool HasMaxClickCount { get; set; }

        public int MaxClickAcount { get; set; }

        /// <summary>
        /// Optional component locked and unlocked together with this button during a timed lock
        /// only.
        /// </summary>
        public Component DisableRelateComponent { get; set; }

        /// <summary>
        /// Write-only; hands the value to SSOUtil.ReflectFileldSet under the field name
        /// IconResourceURL.
        /// </summary>
        public string IconUrl
        {
            set { SSOUtil.ReflectFileldSet(this, "IconResourceURL", value); }
        }

        /// <summary>
        /// Starts focusable with no timed lock, no linked component and no click limit;
        /// hasCustomIcon tints the Icon element, and onlyIcon hides the ButtonLabel text box when
        /// the style has them.
        /// </summary>
        public SSOButtonText(string style = "C_ButtonBasicText_01", bool hasCustomIcon = false, bool onlyIcon = false)
            : base(style)
        {
            this.FocusGained += OnFocusGained;
            this.Focusable = true;
            this.MinimumUnitSize = new UnitSize(1, 1);
            DisableTime = -1;
            DisableRelateComponent = null;
            HasMaxClickCount = false;

            mouseSupport.SetMouseEvent(this, this);

            if (hasCustomIcon)
            {
                ImageBox iconBox = this.GetElement("Icon") as ImageBox;
                if (iconBox != null)
                {
                    ImageBoxColorSet.SetOverlayThemeColorPreset(iconBox, "CP_Info190");
                }
            }

            if (onlyIcon)
            {
                TextBox buttonLabel = this.GetElement("ButtonLabel") as TextBox;
                if (buttonLabel != null)
                {
                    buttonLabel.Hide();
                }
            }
        }

        public SSOButtonText SetPlayText(string playText)
        {
            this.PlayText = playText;

            return this;
        }

        /// <summary>
        /// The timer is stopped before anything else so no tick runs against a disposed button;
        /// DisableTime returns to -1.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SSOLogger.Info();

            if (disableTimer != null)
            {
                disableTimer.Stop();
                disableTimer = null;
            }
            DisableTime = -1;

            this.ClickAction = null;
            this.FocusAction = null;

            if (type == DisposeTypes.Explicit)
            {
                this.FocusGained -= OnFocusGained;
                mouseSupport.RemoveMouseEvent(this);
            }
            base.Dispose(type);
        }

        /// <summary>
        /// The message order is caller text, then the label, then a button word, then a disabled
        /// word when disabled.
        /// </summary>
        private void TtsForButtonText(string playText = "")
        {
            SSOLogger.Info(" ");
            var tts = "";
            tts = SSOUtil.ConcatTtsText(tts, playText);
            tts = SSOUtil.ConcatTtsText(tts, this.Text);
            tts = SSOUtil.ConcatTtsText(tts, MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
            if (Disabled)
            {
                tts = SSOUtil.ConcatTtsText(tts, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_DISABLED);
            }

            TtsWrapper.GetInstance().Stop();
            TtsWrapper.GetInstance().Play(tts);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Info();
            this.RaiseToTop();
            FocusAction?.Invoke(this);
            var tts = "";
            // Clearing makes PlayText a one-time prefix spoken only on the next focus.
            if (playText != "")
            {
                tts = SSOUtil.ConcatTtsText(tts, playText);
                playText = "";
            }

            TtsForButtonText(tts);
        }

        /// <summary>
        /// Example: with DisableTime 30 a click disables and unfocuses the button and any linked
        /// component, sets the end time 30 s ahead and starts a 1000 ms timer; ClickAction still
        /// runs on that click.
        /// </summary>
        public bool ActionByReturnKeyOrMouseClick()
        {
            SSOLogger.Start();

            if (!Disabled)
            {
                if (DisableTime > 0)
                {
                    this.Disabled = true;
                    this.Focusable = false;
                    if (DisableRelateComponent != null)
                    {
                        DisableRelateComponent.Disabled = true;
                        DisableRelateComponent.Focusable = false;
                    }

                    disableTimer = new Tizen.NUI.Timer(1000);
                    expiredTime = DateTime.Now.AddSeconds(DisableTime);
                    disableTimer.Tick += DisableTask;
                    disableTimer.Start();
                }

                // Example: with MaxClickAcount 3 the third click drops it to 0 and locks the
                // button for good; that click still runs ClickAction.
                if (HasMaxClickCount)
                {
                    MaxClickAcount--;
                    if (MaxClickAcount <= 0)
                    {
                        this.Disabled = true;
                        this.Focusable = false;
                    }
                }

                ClickAction?.Invoke(this);
            }

            // Returns true even when disabled, so the input is consumed.
            return true;
        }

        protected override bool OnKeyEvent(object sender, KeyEventArgs e)
        {
            SSOLogger.Info();
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName + ", Disabled = " + Disabled);

                // Base key handling runs first, then the click path; key ups and other keys return
                // false.
                if (ActionHandler.IsClickReturn(e.Key.KeyPressedName))
                {
                    base.OnKeyEvent(sender, e);
                    return ActionByReturnKeyOrMouseClick();
                }
            }
            return false;
        }

        /// <summary>
        /// Runs each second during a timed lock; returning true keeps the timer ticking and false
        /// ends it.
        /// </summary>
        private bool DisableTask(object e, Tizen.NUI.Timer.TickEventArgs arg)
        {
            TimeSpan offst = expiredTime.Subtract(DateTime.Now);
            // Only a negative remainder ends the lock, so it lifts on the first tick after the end
            // time.
            if (offst.TotalSeconds < 0)
            {
                Tizen.NUI.Timer timer = e as Tizen.NUI.Timer;
                if (timer != null)
                    timer.Stop();

                this.Focusable = true;
                this.Disabled = false;
                // After the lock ends, the label switches to NewBtnText when one is set, otherwise
                // it keeps its current text.
                if (!String.IsNullOrEmpty(NewBtnText))
                {
                    this.Text = NewBtnText;
                }

                this.UpdateLayout();
                if (DisableRelateComponent != null)
                {
                    DisableRelateComponent.Disabled = false;
                    DisableRelateComponent.Focusable = true;
                }

                return false;
            }

            if (NeedCountDonw)
            {
                // The cast truncates: with 12.7 s left the label reads 12s followed by NewBtnText,
                // and near the end it shows 0s.
                var pass = (int)offst.TotalSeconds;
                this.Text = String.Format("{0}s {1}", pass, NewBtnText);
            }

            return true;
        }
    }
}
