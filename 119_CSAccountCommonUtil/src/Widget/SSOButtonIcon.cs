/*
 * Provides an icon-only button that runs callbacks on focus and click, speaks a focus announcement
 * and can carry a tooltip. Gaining focus raises the view, runs FocusAction, and speaks a one-shot
 * PlayText followed by a button word and, when disabled, a disabled word. A return key press goes
 * through the base key handling and then ActionByReturnKeyOrMouseClick, which runs ClickAction
 * only while enabled. Dispose detaches the tooltip when tooltip text is set, clears both
 * callbacks, and on explicit disposal unhooks the focus and mouse handling.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
    public class SSOButtonIcon : ButtonBasicIcon, IWidget
    {
        public ActionHandler.FocusHandler FocusAction { get; set; }

        public ActionHandler.ClickHandler ClickAction { get; set; }

        /// <summary>
        /// Extra text for the next focus announcement; OnFocusGained empties it after speaking it
        /// once.
        /// </summary>
        private string playText = string.Empty;
        private string tooltipText = string.Empty;

        private readonly WidgetMouseSupport mouseSupport = new WidgetMouseSupport();
        /// <summary>
        /// Replaced on each UpdateTooltip call; Dispose detaches whichever instance is held at that
        /// time.
        /// </summary>
        private Tooltip tooltip = new Tooltip();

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

        public string TooltipTextStr
        {
            get { return this.tooltipText; }
            set { tooltipText = value; }
        }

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

        /// <summary>
        /// The fluent setters return this so a new button can be configured in one chained
        /// expression.
        /// </summary>
        public SSOButtonIcon SetFocusAction(ActionHandler.FocusHandler ac)
        {
            FocusAction = ac;
            return this;
        }

        public SSOButtonIcon SetClickAction(ActionHandler.ClickHandler ac)
        {
            ClickAction = ac;
            return this;
        }

        /// <summary>
        /// Starts focusable with a minimum size of one unit; when hasCustomIcon is true and the
        /// style has an Icon image box, that icon gets the CP_Info190 overlay color preset.
        /// </summary>
        public SSOButtonIcon(string style = "C_ButtonBasicIcon_01", bool hasCustomIcon = false)
            : base(style)
        {
            this.FocusGained += OnFocusGained;
            this.Focusable = true;
            this.MinimumUnitSize = new UnitSize(1, 1);

            mouseSupport.SetMouseEvent(this, this);

            if (hasCustomIcon)
            {
                ImageBox iconBox = this.GetElement("Icon") as ImageBox;
                if (iconBox != null)
                {
                    ImageBoxColorSet.SetOverlayThemeColorPreset(iconBox, "CP_Info190");
                }
            }
        }

        /// <summary>
        /// Builds the tooltip from the current tooltipText, so set TooltipTextStr first; a repeated
        /// call attaches a new instance and only the newest one is kept for detaching.
        /// </summary>
        public void UpdateTooltip(Tooltip.ArrowImagePosition position = default(Tooltip.ArrowImagePosition))
        {
            tooltip = new Tooltip("C_TooltipSingleLine_01", tooltipText);
            this.AttachTooltip(tooltip, position);
        }

        public SSOButtonIcon SetPlayText(string playText)
        {
            this.PlayText = playText;

            return this;
        }

        /// <summary>
        /// Callbacks are cleared for every disposal type, while event and mouse unhooking happens
        /// only on explicit disposal.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SSOLogger.Info();

            // Guarded by the text, so a button that never had tooltip text set skips detaching.
            if (!string.IsNullOrEmpty(tooltipText))
            {
                this.DettachTooltip(tooltip);
            }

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
        /// The icon has no label to read, so the message holds only the caller's text, a button
        /// word and, when disabled, a disabled word.
        /// </summary>
        private void TtsForButtonText(string playText = "")
        {
            SSOLogger.Info(" ");
            var tts = "";
            tts = SSOUtil.ConcatTtsText(tts, playText);
            tts = SSOUtil.ConcatTtsText(tts, MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
            if (Disabled)
            {
                tts = SSOUtil.ConcatTtsText(tts, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_DISABLED);
            }

            TtsWrapper.GetInstance().Stop();
            TtsWrapper.GetInstance().Play(tts);
        }

        /// <summary>
        /// Raising to top keeps the focused button drawn above its siblings before the focus
        /// callback and speech run.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Info();
            this.RaiseToTop();
            FocusAction?.Invoke(this);
            var tts = "";
            if (playText != "")
            {
                tts = SSOUtil.ConcatTtsText(tts, playText);
                // Clearing makes PlayText a one-time prefix: the next focus speaks it, and later
                // focuses speak only the button part.
                playText = "";
            }

            TtsForButtonText(tts);
        }

        /// <summary>
        /// Returns true even when disabled, so the input is consumed without running ClickAction.
        /// </summary>
        public bool ActionByReturnKeyOrMouseClick()
        {
            SSOLogger.Start();

            if (!Disabled)
            {
                ClickAction?.Invoke(this);
            }

            return true;
        }

        /// <summary>
        /// Lets the base class react to the key first, then runs the click path; key ups and other
        /// keys return false so they pass on.
        /// </summary>
        protected override bool OnKeyEvent(object sender, KeyEventArgs e)
        {
            SSOLogger.Info();
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName + ", Disabled = " + Disabled);

                if (ActionHandler.IsClickReturn(e.Key.KeyPressedName))
                {
                    base.OnKeyEvent(sender, e);
                    return ActionByReturnKeyOrMouseClick();
                }
            }
            return false;
        }
    }
}
