/*
 * Builds one action button in the parent template's BUTTONS area and maps a press to page
 * navigation, KPI logging or application exit, depending on the ButtonTypeE chosen at
 * construction. Create must run first: it builds the container and the button, which starts
 * disabled with only a focus handler attached. EnableButton(true) later attaches the key and
 * execute handlers, and both lead into ExecuteButton; ClearEvents and Dispose detach them again.
 * Show and Hide set mIsShown, which decides whether GetTtsString returns any spoken text.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.remoteguide
{
    public class ButtonView : BaseView
    {
        /// <summary>
        /// Set to true by ButtonViewIndex when the Up key reaches its button; this class never
        /// reads it.
        /// </summary>
        public bool PageButtonsFocusFlag { get; set; }

        // Button at center of screen
        protected ButtonBasicText closeButton;
        // to determine if this view is shown
        private bool mIsShown;
        private Layout mLayout_1_4;
        // Default button is `Close`
        protected ButtonTypeE mButtonType = ButtonTypeE.Close;

        // Contructor
        public ButtonView(Tizen.TV.FLUX.Component.Template parent, ButtonTypeE? ButtonType) : base (parent) 
        {
            // A null argument keeps the default Close type, so the button shows the close caption
            // and its press restores the page position.
            if (ButtonType != null)
            {
                this.mButtonType = (ButtonTypeE)ButtonType;
            }
        }

        public enum ButtonTypeE
        {
            Close,/* when button name is close button */
            NextPage, /* when button is next Button */
            RestorePage, /* when button is RestorePage Button */
            CloseApp /* when button is Close button of application */
        }

        /// <summary>
        /// Creates GUI of the view
        /// </summary>
        public override void Create()
        {
            base.Create();

            // Layout 1_4
            mLayout_1_4 = new Layout(LayoutTypes.Xy)
            {
                Name = ("1_4"),
                BackgroundColor = Color.Transparent,
                Focusable = false
            };
            mLayout_1_4.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            mLayout_1_4.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // Places the container in the parent template's BUTTONS area; the button itself is
            // added to the container below.
            mParent.AddItem("BUTTONS", mLayout_1_4);

            this.closeButton = new ButtonBasicText("C_ButtonBasicText_01");
            this.closeButton.UnitSize = GUIDefine.BUTTON_DEFAULT_SIZE;
            this.closeButton.MaximumUnitSize = GUIDefine.BUTTON_DEFAULT_SIZE;
            this.closeButton.MinimumUnitSize = GUIDefine.BUTTON_DEFAULT_SIZE;
            this.closeButton.Text = GetButtonText();
            // The button starts disabled, with no key or execute handler attached, until
            // EnableButton(true) turns it on and attaches them.
            this.closeButton.Disabled = true;
            this.closeButton.FocusGained += OnButtonFocuseGained;

            mLayout_1_4.Add(this.closeButton);
            UpdateWeight();
        }

        /// <summary>
        /// Sets button text
        /// </summary>
        public void SetButtonText(string text)
        {
            if (this.closeButton != null)
            {
                Logger.Info("Set button text to " + text);
                this.closeButton.Text = text;
            }
        }

        /// <summary>
        /// Gets button text
        /// </summary>
        public string GetButtonText()
        {
            // Close and CloseApp share the close caption, while NextPage and any value outside the
            // enum fall through to BUTTON_GOT_IT.
            switch(mButtonType)
            {
                case ButtonTypeE.Close:
                case ButtonTypeE.CloseApp:
                    return TextResources.BUTTON_CLOSE;
                case ButtonTypeE.RestorePage:
                    return TextResources.BUTTON_MORE_FEATURE;
                case ButtonTypeE.NextPage:
                default:
                    return TextResources.BUTTON_GOT_IT;
            }
        }

        /// <summary>
        /// Handles key events of the close button.
        /// Currently, only 'Enter' key is allowed.
        /// </summary>
        protected virtual bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Info(string.Format("OnButtonKeyEvent, key name={0}, state={1}",
                e.Key.KeyPressedName,
                e.Key.State));

            // Only a Down event of the Return key runs the action and is reported as handled;
            // key-up events and all other keys return false and go on to other handlers.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                ExecuteButton();
                return true;
            }
            return false;
        }

        private void OnButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            ExecuteButton();
        }

        private void ExecuteButton()
        {
            // Both KPI values come from whichever page PageManager reports as current, so the log
            // is filed under that page.
            string KpiName = PageManager.Instance.GetCurrentCurrentPageKPIEventName();
            string KPICategory = PageManager.Instance.GetCurrentCurrentPageKPICategory();

            switch (mButtonType)
            {
                // NextPage advances to the following page, while Close and RestorePage log the
                // same button event and go back to the stored page position.
                case ButtonTypeE.NextPage:
                    KPILOG.SendKPIEventLog(KpiName, KPICategory, "button");
                    PageManager.Instance.GotoNextPage();
                    break;
                case ButtonTypeE.Close:
                case ButtonTypeE.RestorePage:
                    KPILOG.SendKPIEventLog(KpiName, KPICategory, "button");
                    PageManager.Instance.RestorePagePos();
                    break;
                // CloseApp logs a close action, then a close record with the visited page count,
                // and only then triggers the exit event, so both logs are sent before exit.
                case ButtonTypeE.CloseApp:
                    KPILOG.SendKPIEventLog(KpiName, KPICategory, "close");
                    KPILOG.SendKPIEventCloseLog(KpiName, KPICategory, PageManager.Instance.GetVisitedCount());
                    EventMediator.Trigger("EVENT_EXIT", 3841);
                    break;
            }
        }

        /// <summary>
        /// Shows the view
        /// </summary>
        public override void Show()
        {
            base.Show();
                // Assumes Create has run, since closeButton is used without a null check.
                closeButton.Show();
                mParent.Update();
                mIsShown = true;
        }

        /// <summary>
        /// Hides the view
        /// </summary>
        public override void Hide()
        {
            closeButton.Hide();
            mParent.Update();
            mIsShown = false;
        }

        /// <summary>
        /// Enables or disables the mEnabled button.
        /// This will unregister event handlers in case of disable.
        /// </summary>
        /// <param name="enable">Enable.</param>
        public void EnableButton(bool enable)
        {
            if (null != closeButton && closeButton.Visibility is true)
            {
                if (enable == true)
                {
                    // Handlers are attached only when the button goes from disabled to enabled, so
                    // calling EnableButton(true) twice does not subscribe them twice.
                    if (closeButton.Disabled == true)
                    {
                        closeButton.Disabled = false;
                        closeButton.KeyEvent += OnButtonKeyEvent;
                        closeButton.Execute += OnButtonExecute;
                    }
                }
                else
                {
                    // Disabling always detaches both handlers, which leaves only the FocusGained
                    // handler from Create attached.
                    closeButton.Disabled = true;
                    closeButton.KeyEvent -= OnButtonKeyEvent;
                    closeButton.Execute -= OnButtonExecute;
                }
            }
        }

        /// <summary>
        /// Set focus to mEnabled button.
        /// </summary>
        public void SetFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(closeButton);
        }

        /// <summary>
        /// Get tts string
        /// </summary>
        public override string GetTtsString()
        {
            if (mIsShown)
            {
                // Joins the current caption, which SetButtonText may have changed, to the
                // TTS_BUTTON suffix with a comma.
                return this.closeButton.Text + "," + TextResources.TTS_BUTTON;
            }

            return "";
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Handlers are detached before the button is disposed, and the button is disposed
            // before the container that holds it.
            ClearEvents();
            EraseUtil.DisposeAndErase(ref this.closeButton);
            EraseUtil.DisposeAndErase(ref mLayout_1_4);
        }

        /// <summary>
        /// Unregister event handlers of mEnabled button.
        /// </summary>
        public virtual void ClearEvents()
        {
            if (null != closeButton)
            {
                closeButton.KeyEvent -= OnButtonKeyEvent;
                closeButton.Execute -= OnButtonExecute;
                // Also removes the focus handler added in Create, which EnableButton(false) leaves
                // in place.
                closeButton.FocusGained -= OnButtonFocuseGained;
            }
        }

        /// <summary>
        /// OnCloseButtonFocuseGained
        /// </summary>
        public virtual void OnButtonFocuseGained(object sender, System.EventArgs e)
        { 
            Logger.Info("OnCloseButtonFocusGained");
        }

        /// <summary>
        /// Added for Resolution Change
        /// </summary>
        public virtual void UpdateWeight()
        {
            Logger.Info("Update Layout weight");
            // Portrait orientation puts the button at bottom center and any other orientation at
            // right center; mLayout_1_4 must already exist from Create.
            mLayout_1_4.LayoutParam.Align = (Utils.IsPortrait() ? Aligns.BottomCenter : Aligns.RightCenter);
        }
    }
}
