/*
 * The final onboarding page builds a title, a subtitle, a looping animation and two buttons into
 * the shared template. On each Show it picks the subtitle and animation from the SVA and far-field
 * wake-up state, then focuses the explore button. Create must run before Show, because Show and
 * the focus and key handlers use the views built there; Destroy unhooks the handlers and releases
 * the timer and the views. Except in China AI mode, either button sends a done message to the
 * voice app. Later then advances, while Explore shows loading and polls each second for a
 * registration reply.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.PopUp;
using com.quavilor.tv.VoiceInstant.Widget;
using VoiceInstantTextResources.TextResources;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    using Log = VoiceInstantLogger;

    public class OnboardingCompletePage : OnboardingPageBase
    {
        private TextBox titleText;
        private TextBox subTitleText;
        private FrameImageBox finishAnimation;

        /// <summary>
        /// Created by the first explore press and reused after that. retryCount counts ticks that
        /// found no reply, and it goes back to zero whenever the timer is started again or polling
        /// ends.
        /// </summary>
        private Timer loadingTimer;
        private int retryCount;

        /// <summary>
        /// Spoken form of the subtitle: the same format string, but with the recognition-voice text
        /// in place of the icon glyph. SetSubTitleText fills it on each Show, and OnFocusGained
        /// reads it.
        /// </summary>
        private string subTitleTtsText;

        /// <summary>
        /// Its only delegate is OnNetworkEvent. It is passed to NetworkControl only once polling
        /// gets a non-ok reply or times out, and Destroy removes it again.
        /// </summary>
        private event EventHandler<ENetworkEventArgs> NetworkEventHandler;

        private ButtonBasicText exploreButton;
        private ButtonBasicText laterButton;
        /// <summary>
        /// Stays true from Show until the next focus gain, so the first announcement includes the
        /// step, title and subtitle and later ones name only the button.
        /// </summary>
        private bool firstAccessPage = true;

         public OnboardingCompletePage(EPageID id, int step, bool isBackgroundShow = true) : base(id, step, isBackgroundShow)
        {
            Log.D("Constructor.");
        }

        public override void Create()
        {
            base.Create();

            // Subscribing here only fills the delegate; nothing listens to network state until
            // OnLoadingTimeout hands this delegate to NetworkControl.
            NetworkEventHandler += OnNetworkEvent;

            // In China AI mode the first-use flag is cleared when the page is created, before any
            // button is pressed.
            if (FMSInfoControl.IsChinaAIMode())
            {
                VConfKeyControl.SetBool(VConfKeyControl.VABIXBY_FIRST_USE, false);
            }

            CreateNeckArea();
            CreateBodyArea();
            CreateButtonArea();
            // Update runs once all three areas are added so the template lays them out together;
            // the layout is then left hidden.
            template.Update();

            mainLayout.Hide();

            Log.D("End.");
        }

        public override void Show()
        {
            Log.D("Enter.");

            base.Show();

            // Reset on every Show, so each visit gets the full spoken introduction again.
            firstAccessPage = true;

            // Subtitle and animation are chosen here rather than in Create, so SVA or far-field
            // changes made between visits take effect.
            SetSubTitleText();
            SetAnimationFile((SCType)FMSInfoControl.GetSCType());
            finishAnimation?.Play();

            // Focus starts on the explore button; with voice guide on, its focus gain is the first
            // one after the reset above and so gets the full announcement.
            FocusManager.Instance.SetCurrentFocusView(exploreButton);

            KPILogger.Instance.UIStarted();
            Log.D("End.");
        }

        public override void Hide()
        {
            Log.D("Hide");
            // Stops the animation and hides the layout, but leaves loadingTimer and any network
            // registration as they are.
            finishAnimation?.Stop(FrameImageBox.EndActions.StopAnimation);
            mainLayout?.Hide();
        }

        public override void Destroy()
        {
            Log.D("Destroy UI OnboardingCompletePage");

            // The same delegate instance that OnLoadingTimeout may have registered is removed
            // before the delegate itself is cleared.
            NetworkControl.RemoveNetworkStateEventHandler(NetworkEventHandler);
            NetworkEventHandler -= OnNetworkEvent;

            // Uses the view's bool conversion, so a button that was never created is skipped.
            if(exploreButton)
            {
                exploreButton.FocusGained -= OnFocusGained;
                exploreButton.KeyEvent -= ExploreButton_KeyEvent;
                exploreButton.Execute -= ExploreButton_Execute;
            }

            if(laterButton)
            {
                laterButton.FocusGained -= OnFocusGained;
                laterButton.KeyEvent -= LaterButton_KeyEvent;
                laterButton.Execute -= LaterButton_Execute;
            }

            // The timer is released together with its tick handler, before the views that the
            // handler and the click paths touch.
            CommonFunc.TimerDestroy(loadingTimer, OnLoadingTimeout);
            CommonFunc.ViewDestroy(ref titleText);
            CommonFunc.ViewDestroy(ref subTitleText);
            CommonFunc.ViewDestroy(ref finishAnimation);
            CommonFunc.ViewDestroy(ref exploreButton);
            CommonFunc.ViewDestroy(ref laterButton);

            base.Destroy();
        }
        /// <summary>
        /// This page is never skipped in the page flow.
        /// </summary>
        public override bool WhetherSkip()
        {
            return false;
        }

        /// <summary>
        /// Re-applies localized text to the title and buttons; the subtitle is not refreshed here
        /// and is rebuilt on the next Show.
        /// </summary>
        public override void UpdateText()
        {
            Log.E("UpdateText");
            titleText.Text = string.Format(Resources.TV_SID_SOURCE_MIX_SETUP_COMPLETE, Resources.TV_SID_VOICE_BIXBY);

            if(exploreButton)
            {
                exploreButton.Text = Resources.TV_SID_VINTERACTION_EXPLORE_NOW;
            }

            if(laterButton)
            {
                laterButton.Text = Resources.COM_SID_LATER;
            }
            template.Update();
        }

        public void CreateNeckArea()
        {
            titleText = CreateTitleTextBox();
            titleText.Text = string.Format(Resources.TV_SID_SOURCE_MIX_SETUP_COMPLETE, Resources.TV_SID_VOICE_BIXBY);
            template.AddItem(NECK_STR, titleText);
        }
        public void CreateBodyArea()
        {
            // Multi-line and wrapping, so a long subtitle can shrink in width from 189 to 106
            // units at a fixed height of 23.
            subTitleText = new TextBox("C_TextBoxMultiLine_01")
            {
                MultiLine = true,
            };

            subTitleText.UnitSize = new UnitSize(189, 23);
            subTitleText.MinimumUnitSize = new UnitSize(106, 23);
            subTitleText.MaximumUnitSize = new UnitSize(189, 23);
            subTitleText.PointSize = Constant.T32;
            subTitleText.TextWeight = "QuavilorOneUI_400";
            subTitleText.VerticalAlign = VerticalAlignment.Center;
            subTitleText.HorizontalAlign = HorizontalAlignment.Center;
            subTitleText.OverflowOption = TextBox.EOverflowOption.WRAP;
            template.AddItem(BODY_STR, subTitleText);

            finishAnimation = new FrameImageBox();
            finishAnimation.UnitSize = new UnitSize(71, 49);
            // A loop count of -1 keeps the animation repeating; Hide stops it explicitly.
            finishAnimation.LoopCount = -1;
            finishAnimation.LiteAnimationOff = false;
            template.AddItem(BODY_STR, finishAnimation);
        }

        /// <summary>
        /// SVA is checked first, so with SVA true and far-field on the SVA message still wins. Each
        /// case formats the on-screen text with the voice icon and the TTS text with the
        /// recognition-voice word.
        /// </summary>
        private void SetSubTitleText()
        {
            if(VConfKeyControl.IsSVA())
            {
                subTitleText.Text = string.Format(Resources.TV_SID_BIXBY_MIX_CCSEP_FROM_NOW_ON_A_BTN_SEE_B_BTN_CAN_INFO, Resources.COM_ICON_VOICE, Resources.TV_SID_VOICE_BIXBY);
                subTitleTtsText = string.Format(Resources.TV_SID_BIXBY_MIX_CCSEP_FROM_NOW_ON_A_BTN_SEE_B_BTN_CAN_INFO, Resources.TV_SID_RECOGNITION_VOICE, Resources.TV_SID_VOICE_BIXBY);
                return;
            }

            if(WakeupSettings.Instance.IsFarfieldOn())
            {
                subTitleText.Text = string.Format(Resources.TV_SID_BIXBY_MIX_CCJUL_FROM_NOW_ON_SAY_PRESS_BUTTON_MSG, Resources.COM_ICON_VOICE, WakeupSettings.Instance.GetWakeUpWord());
                subTitleTtsText = string.Format(Resources.TV_SID_BIXBY_MIX_CCJUL_FROM_NOW_ON_SAY_PRESS_BUTTON_MSG, Resources.TV_SID_RECOGNITION_VOICE, WakeupSettings.Instance.GetWakeUpWord());
                return;
            }

            subTitleText.Text = string.Format(Resources.TV_SID_BIXBY_MIX_CCJUL_FROM_NOW_ON_BUTTON_MSG, Resources.COM_ICON_VOICE);
            subTitleTtsText = string.Format(Resources.TV_SID_BIXBY_MIX_CCJUL_FROM_NOW_ON_BUTTON_MSG, Resources.TV_SID_RECOGNITION_VOICE);
        }
        /// <summary>
        /// Each SC type maps to a pair of files. The far-field file is used only when SVA is off
        /// and far-field is on, which is the same test that picks the far-field subtitle.
        /// </summary>
        private void SetAnimationFile(SCType scType)
        {
            switch (scType)
            {
                case SCType.SC_TYPE_Y23_BLACK:
                case SCType.SC_TYPE_Y23_BLACK_ENTRY:
                    if (VConfKeyControl.IsSVA() || !WakeupSettings.Instance.IsFarfieldOn())
                    {
                        finishAnimation.JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_complete_black.json";
                    }
                    else
                    {
                        finishAnimation.JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_complete_far_field_black.json";
                    }
                    break;
                case SCType.SC_TYPE_Y23_WHITE:
                    if (VConfKeyControl.IsSVA() || !WakeupSettings.Instance.IsFarfieldOn())
                    {
                        finishAnimation.JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_complete_white.json";
                    }
                    else
                    {
                        finishAnimation.JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_complete_far_field_white.json";
                    }
                    break;
                // The white compact type uses the freestyle pair of files.
                case SCType.SC_TYPE_WHITE_COMPACT:
                    if (VConfKeyControl.IsSVA() || !WakeupSettings.Instance.IsFarfieldOn())
                    {
                        finishAnimation.JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_complete_remote_freestyle.json";
                    }
                    else
                    {
                        finishAnimation.JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_complete_far_field_freestyle.json";
                    }
                    break;
                // Unknown types log an error and fall back to the black pair.
                default:
                    Log.E("no type");
                    if (VConfKeyControl.IsSVA() || !WakeupSettings.Instance.IsFarfieldOn())
                    {
                        finishAnimation.JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_complete_black.json";
                    }
                    else
                    {
                         finishAnimation.JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_complete_far_field_black.json";
                    }
                    break;
            }
        }
        public void CreateButtonArea()
        {
            // Both buttons share a style, the 49x9 unit size and OnFocusGained. They are added to
            // BUTTONS_STR in this order, explore first.
            exploreButton = new ButtonBasicText("C_ButtonBasicText_01");
            exploreButton.UnitSize = new UnitSize(49, 9);                
            exploreButton.Text = Resources.TV_SID_VINTERACTION_EXPLORE_NOW;
            exploreButton.Focusable = true;

            exploreButton.KeyEvent += ExploreButton_KeyEvent;
            exploreButton.Execute += ExploreButton_Execute;
            exploreButton.FocusGained += OnFocusGained;
            template.AddItem(BUTTONS_STR, exploreButton);

            laterButton = new ButtonBasicText("C_ButtonBasicText_01");
            laterButton.UnitSize = new UnitSize(49, 9);
            laterButton.Text = Resources.COM_SID_LATER;
            laterButton.Focusable = true;

            laterButton.KeyEvent += LaterButton_KeyEvent;
            laterButton.Execute += LaterButton_Execute;
            laterButton.FocusGained += OnFocusGained;
            template.AddItem(BUTTONS_STR, laterButton);
        }
        /// <summary>
        /// With voice guide on, the first announcement joins the step text, title, spoken subtitle
        /// and button label with commas; later ones are only the button label. Each time the TTS
        /// queue is reset before the new string is added and played.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            if(AccessibilityControl.IsVoiceGuide() == true)
            {
                var button = sender as ButtonBasicText;
                // A sender that is not a ButtonBasicText returns before the flag below is cleared.
                if(button == null)
                {
                    Log.E("button is null.");
                    return;
                }

                if(firstAccessPage == true)
                {
                    Log.E("first enter.");
                    string tts = string.Format(Resources.TV_SID_MIX_STEP_OF, pageStep, ProgramControl.TotalPageNum);
                    tts += "," + titleText.Text + "," + subTitleTtsText + ",";
                    tts += string.Format(Resources.COM_SID_MIX_BUTTON, button.Text);

                    AccessibilityControl.InitTTSString();
                    AccessibilityControl.AddTTSString(tts, "");
                    AccessibilityControl.PlayTTS();
                }
                else
                {
                    string tts = string.Format(Resources.COM_SID_MIX_BUTTON, button.Text);

                    AccessibilityControl.InitTTSString();
                    AccessibilityControl.AddTTSString(tts, "");
                    AccessibilityControl.PlayTTS();
                }
            }

            // Cleared even when voice guide is off, so turning the guide on later in the same
            // visit gives only the short announcement.
            firstAccessPage = false;
        }

        /// <summary>
        /// Reacts only to key-down. Back or Left logs "previous" and goes to the previous page, and
        /// Return runs the explore action. It always returns false, so the key is not marked as
        /// handled, and exceptions are only logged.
        /// </summary>
        private bool ExploreButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            Log.E(" [ExploreButtonKeyPressedName] : " + e.Key.KeyPressedName + " [ExploreButtonKeyState] : " + e.Key.State.ToString() + " [ExploreButtonKeyTime] : " + e.Key.Time.ToString());
            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if(e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Left")
                    {
                        KPILogger.Instance.SendLogBixbyComplete("previous");

                        //Go to previous page.
                        PageController.Instance.MoveToPrevPage();
                    }
                    else if (e.Key.KeyPressedName == "Return")
                    {
                        ExploreButtonClick();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.E("error : " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Unlike the explore button, Left is not treated as going back here; only Back is.
        /// </summary>
        private bool LaterButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            Log.E(" [LaterButtonKeyPressedName] : " + e.Key.KeyPressedName + " [LaterButtonKeyTime] : " + e.Key.Time.ToString() + " [LaterButtonKeyState] : " + e.Key.State.ToString());
            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if(e.Key.KeyPressedName == "XF86Back")
                    {
                        KPILogger.Instance.SendLogBixbyComplete("previous");

                        PageController.Instance.MoveToPrevPage();

                    }
                    else if (e.Key.KeyPressedName == "Return")
                    {
                        LaterButtonClick();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.E("Exception error : " + ex.Message);
            }

            return false;
        }
        private void ExploreButtonClick()
        {
            Log.E("ExploreButtonClick");

            KPILogger.Instance.SendLogBixbyComplete("explorenow");
            // China AI mode launches its own voice app and advances at once, with no done message,
            // loading or polling.
            if (FMSInfoControl.IsChinaAIMode())
            {
                Log.E("China model");
                AppLauncher.LaunchApp("com.quavilor.tv.cnvoice", null);
                PageController.Instance.MoveToNextPage();
                return;
            }

            MessagePortControl.Instance.SendMsgToVoiceApp("ProcessBixbyOnBoardingDone", "");

            Log.E("show loading.");
            // Loading stays up while OnLoadingTimeout polls; this method never hides it.
            LoadingWidget.Instance.ShowLoading(null);

            // The timer is created only once. A second press while it exists sends the message and
            // shows loading again but does not restart the tick count. Once the timer has stopped
            // itself, a new press starts it again with a fresh count.
            if(loadingTimer == null)
            {
                loadingTimer = new Timer(1000);
                retryCount = 0;
                loadingTimer.Tick += OnLoadingTimeout;
                loadingTimer.Start();
            }
            else if(!loadingTimer.IsRunning())
            {
                retryCount = 0;
                loadingTimer.Start();
            }
        }
        private void LaterButtonClick()
        {
            Log.E("LaterButtonClick");

            // Logged as "complete", while Explore logs "explorenow" and the key handlers log
            // "previous".
            KPILogger.Instance.SendLogBixbyComplete("complete");

            if (FMSInfoControl.IsChinaAIMode())
            {
                Log.E("China model");
                PageController.Instance.MoveToNextPage();
                return;
            }

            // Sends the same done message as Explore, but advances at once without waiting for any
            // registration reply.
            MessagePortControl.Instance.SendMsgToVoiceApp("ProcessBixbyOnBoardingDone", "");

            PageController.Instance.MoveToNextPage();
        }

        private void ExploreButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            ExploreButtonClick();
        }
        private void LaterButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            LaterButtonClick();
        }
        /// <summary>
        /// Returning true keeps the timer ticking and false stops it. With no reply, the count
        /// check runs before the increment: tick 1 sees 0, and tick 51 sees 50 and raises it to 51.
        /// Tick 52 sees 51 &gt; 50, so the timer stops about 52 seconds after it starts. A press
        /// after that restarts it with a fresh count.
        /// </summary>
        private bool OnLoadingTimeout(object source, Timer.TickEventArgs e)
        {
            Log.E("Enter");
            if(TermsUtil.IsReceiveBixbyRegistration() == true)
            {
                Log.E("Bixby receive Bixby Registration message.");
                retryCount = 0;

                // Only the exact reply "ok" launches the app and advances. Any other reply falls
                // through to network monitoring.
                if ("ok" == TermsUtil.GetBixbyRegistration())
                {
                    AppLauncher.LaunchApp("com.quavilor.tv.mybixby", null);

                    PageController.Instance.MoveToNextPage();
                }
                else
                {
                    // The page stays where it is; the popup comes from the next network state
                    // event.
                    NetworkControl.AddNetworkStateEventHandler(NetworkEventHandler);
                }
                return false;
            }

            if(retryCount > 50)
            {
                Log.E("Bixby registration message is still not receive after 50s, start online check.");
                retryCount = 0;

                // A timeout takes the same network path as a non-ok reply.
                NetworkControl.AddNetworkStateEventHandler(NetworkEventHandler);

                return false;
            }

            Log.E("Bixby registration message is still not receivey, retry " + retryCount);
            retryCount++;
            // The interval is set back to 1000 ms before each further tick.
            loadingTimer.Interval = 1000;

            return true;
        }

        /// <summary>
        /// Online means the server could not be reached, so the connect-failure popup is shown;
        /// offline shows the network confirmation popup.
        /// </summary>
        private void OnNetworkEvent(object sender, ENetworkEventArgs e)
        {
            Log.E("networkOnline status :" + e.networkOnline.ToString());
            PopUpController.Instance.ShowPopup(e.networkOnline ? "VoiceAssistantSetupFailConnectServer" : "NetworkConnectConfirm", true);
        }
    }
}
