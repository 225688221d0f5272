/*
 * Shows an onboarding page saying the chosen voice assistant can be set up later, with its title,
 * message and logo taken from voice-assistant OOBE policy data. Create builds the neck, body and
 * button areas and queues a background policy fetch when the policy has not yet been received.
 * Show either fills the page at once or polls once a second behind a loading indicator until the
 * policy arrives or polling gives up. The Next button either leaves the onboarding app or moves to
 * the next page, and Back or Left returns to a special page or the previous page. Focus on the
 * button reads the page aloud when the voice guide is on.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using VoiceInstantTextResources;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.PopUp;
using com.quavilor.tv.VoiceInstant.Widget;
using View=Tizen.NUI.BaseComponents.View;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    public class OnboardingSetupLaterPage : OnboardingPageBase
    {
        private TextBox titleText = null;
        private TextBox subTitleText = null;
        /// <summary>
        /// Spoken form of the subtitle, kept apart from the shown text because the shown text may
        /// embed an icon resource where speech needs a word. Only UpdateImageAndText sets it, so it
        /// stays null if no policy entry matched.
        /// </summary>
        private string subTitleTTSText;
        private ImageBox voiceLogo = null;
        private ButtonBasicText nextButton = null;

        /// <summary>
        /// Created by Show only while the policy is missing, and destroyed by Hide. retryCount
        /// counts failed ticks and is reset only when polling gives up.
        /// </summary>
        private Timer waitVaPolicyTimer = null;
        private int retryCount = 0;

        /// <summary>
        /// OnNetworkEvent is attached in Create, but the handler is registered with NetworkControl
        /// only after polling times out. Destroy removes it either way.
        /// </summary>
        private event EventHandler<ENetworkEventArgs> NetworkEventHandler;

        public OnboardingSetupLaterPage(EPageID id, int step, bool isBackgroundShow = true)
            : base(id, step, isBackgroundShow)
        {
            TemplateType = "StackUp1";
            VoiceInstantLogger.D("Constructor.");
        }

        public override void Create()
        {
            // The fetch result is not returned here; Show and the timer callback see it later
            // through IsReceiveVAOOBEPolicyInfo.
            if(!VAPolicyAdapter.IsReceiveVAOOBEPolicyInfo)
            {
                FSLazyThread.RegisterJob(o =>
                    {
                        VAPolicyAdapter.GetVAOOBEPolicy();
                    },null);
            }

            base.Create();
            NetworkEventHandler += OnNetworkEvent;
            CreateNeckArea();
            CreateBodyArea();
            CreateButtonArea();
            // Update runs once, after all three areas are added, and mainLayout stays hidden until
            // the page is shown.
            template.Update();
            mainLayout.Hide();
            VoiceInstantLogger.D("End.");
        }

        public override void Show()
        {
            VoiceInstantLogger.D("Show");
            
            // During OOBE the host shows both previous and next buttons; otherwise it shows only
            // previous.
            if (CommonFunc.IsOOBE())
            {
                MessagePortControl.Instance.SendMsgToOnboarding("ShowPrevNextButton", "");
            }
            else
            {
                MessagePortControl.Instance.SendMsgToOnboarding("ShowPrevButton", "");
            }

            // While the policy is missing, filling the texts and setting focus are left to
            // WaitVaPolicyTimerCallback. base.Show runs on both paths.
            if(!VAPolicyAdapter.IsReceiveVAOOBEPolicyInfo)
            {
                VoiceInstantLogger.D("create timer.");
                LoadingWidget.Instance.ShowLoading(null);
                waitVaPolicyTimer = new Timer(1000);
                waitVaPolicyTimer.Tick += WaitVaPolicyTimerCallback;
                waitVaPolicyTimer.Start();
            }
            else
            {
                UpdateImageAndText();
                FocusManager.Instance.SetCurrentFocusView(nextButton);
            }
            base.Show();
        }

        public override void Hide()
        {
            VoiceInstantLogger.D("Hide");
            // Clearing launchedBySpecialPage makes a later ordinary visit go back with
            // MoveToPrevPage. Stopping the timer here keeps a pending tick from filling the page
            // after it has been left.
            launchedBySpecialPage = false;
            CommonFunc.TimerDestroy(waitVaPolicyTimer, WaitVaPolicyTimerCallback);
            LoadingWidget.Instance.HideLoading();
            mainLayout.Hide();
        }

        public override void Destroy()
        {
            VoiceInstantLogger.D("Enter.");
            // Button handlers are detached before the views are destroyed, and the network handler
            // is unregistered even if polling never timed out.
            NetworkControl.RemoveNetworkStateEventHandler(NetworkEventHandler);
            NetworkEventHandler -= OnNetworkEvent;
            nextButton.FocusGained -= OnFocusGained;
            nextButton.KeyEvent -= NextButton_KeyEvent;
            nextButton.Execute -= NextButton_Execute;
            CommonFunc.ViewDestroy<TextBox>(ref titleText);
            CommonFunc.ViewDestroy<TextBox>(ref subTitleText);
            CommonFunc.ViewDestroy<ImageBox>(ref voiceLogo);
            CommonFunc.ViewDestroy<ButtonBasicText>(ref nextButton);
            base.Destroy();
        }

        public override bool WhetherSkip()
        {
            // This runs first, so it happens whether or not the page is skipped.
            SetMaintainLastOnboardingPageID();

            if(!CommonFunc.IsOOBE())
            {
                VoiceInstantLogger.E("[SKIP]not OOBE");
                return true;
            }

            // The page is shown only during OOBE for the IsVAAlexa or IsVAGoogle settings. An
            // IsVAAlexa user is also skipped once the login-success file exists.
            if(VConfKeyControl.IsVABixby() || VConfKeyControl.IsVANone())
            {
                VoiceInstantLogger.E("[SKIP]VA None or Bixby");
                return true;
            }

            if(VConfKeyControl.IsVAAlexa() && CommonFunc.IsFileExist(OnBoaridngUGFile.ALEXA_LOGIN_SUCCESS_FILE))
            {
                VoiceInstantLogger.E("[SKIP][Alexa]Already logged in");
                return true;
            }

            return false;
        }

        private void CreateNeckArea()
        {
            titleText = CreateTitleTextBox();
            template.AddItem(NECK_STR, titleText);
        }

        private void CreateBodyArea()
        {
            VoiceInstantLogger.E("CreateBodyArea");
            // The subtitle wraps over several lines at 119 to 189 units wide, and its text is
            // top-aligned and centred.
            subTitleText = new TextBox("C_TextBoxMultiLine_01")
            {
                MultiLine = true,
                UnitSize = new UnitSize(189, 14),
                MinimumUnitSize = new UnitSize(119, 14),
                MaximumUnitSize = new UnitSize(189, 14),
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                OverflowOption = 2,
            };
            template.AddItem(BODY_STR, subTitleText);

            voiceLogo = new ImageBox()
            {
                UnitSize = new UnitSize(50, 50),
            };
            template.AddItem(BODY_STR, voiceLogo);
            VoiceInstantLogger.E("End");
        }

        private void CreateButtonArea()
        {
            nextButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                UnitSize = new UnitSize(49, 9),
                Text = TextResources.Resources.COM_BUTTON_NEXT,
                Focusable = true,
            };
            // Destroy detaches these same three handlers.
            nextButton.KeyEvent += NextButton_KeyEvent;
            nextButton.Execute += NextButton_Execute;
            nextButton.FocusGained += OnFocusGained;
            template.AddItem(BUTTONS_STR, nextButton);
        }

        private void UpdateImageAndText()
        {
            try
            {
                string skipTitleText = string.Empty;
                string skipSubText = string.Empty;
                string voiceLogoPath = string.Empty;

                List<AssistantDetailsForOOBE> result = new List<AssistantDetailsForOOBE>();
                // The empty list is replaced through the out parameter.
                VAPolicyAdapter.GetVAOOBEPolicyInfo(out result);

                VoiceInstantLogger.E("VAPolicyList size is:" + result.Count);
                // The first entry matching the current assistant setting wins, and the loop breaks
                // on it. If nothing matches, both texts end up as empty strings.
                for(int i = 0; i < result.Count; i++)
                {
                    // Now only support Alexa/Google voice assistent onboarding later setup.
                    if(VConfKeyControl.IsVAAlexa() && result[i].VAId.Equals("ALEXA"))
                    {
                        skipTitleText = result[i].VASetupTitle;
                        skipSubText = result[i].VASetupMessage;
                        subTitleTTSText = skipSubText;
                        // An empty policy title falls back to a built-in string.
                        if(string.IsNullOrEmpty(skipTitleText))
                        {
                            skipTitleText = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_FIN_ALX_SETUP_LATER;
                        }
                        // A non-empty policy message is used for both display and speech.
                        // Otherwise one template is formatted twice, with the voice icon for
                        // display and a spoken word for speech.
                        if(!string.IsNullOrEmpty(skipSubText))
                        {
                            break;
                        }
                        skipSubText = string.Format(TextResources.Resources.TV_SID_ALEXA_MIX_CAOCT_SETUP_COMPLETE_BUTTON_ALEXA, 
                            TextResources.Resources.COM_ICON_VOICE);
                        subTitleTTSText = string.Format(TextResources.Resources.TV_SID_ALEXA_MIX_CAOCT_SETUP_COMPLETE_BUTTON_ALEXA,
                            TextResources.Resources.TV_SID_RECOGNITION_VOICE);
                        break;
                    }
                    else if(VConfKeyControl.IsVAGoogle() && result[i].VAId.Equals("GVA"))
                    {
                        // The "GVA" entry's title, message and logo path are used as given, with
                        // no fallback for empty fields.
                        skipTitleText = result[i].VASetupTitle;
                        subTitleTTSText = skipSubText = result[i].VASetupMessage;
                        voiceLogoPath = result[i].VALogoTV160_160;
                        break;
                    }
                }
                titleText.Text = skipTitleText;
                subTitleText.Text = skipSubText;

                // For IsVAAlexa the logo comes from the device's SC type and replaces any policy
                // path. For example, SC_TYPE_WHITE_COMPACT gets the freestyle-remote image, and
                // unlisted types get the black 2023 image.
                if(VConfKeyControl.IsVAAlexa())
                {
                    switch((SCType)FMSInfoControl.GetSCType())
                    {
                    case SCType.SC_TYPE_Y23_BLACK:
                    case SCType.SC_TYPE_Y23_BLACK_ENTRY:
                        voiceLogoPath = ProgramControl.ResourcePath + "voice_onboarding_img_2023_black.svg";
                        break;

                    case SCType.SC_TYPE_Y23_WHITE:
                        voiceLogoPath = ProgramControl.ResourcePath + "voice_onboarding_img_2023_white.svg";
                        break;

                    case SCType.SC_TYPE_WHITE_COMPACT:
                        voiceLogoPath = ProgramControl.ResourcePath + "voice_onboarding_img_remote_freestyle.svg";
                        break;

                    default:
                        voiceLogoPath = ProgramControl.ResourcePath + "voice_onboarding_img_2023_black.svg";
                        break;
                    }
                }

                if(voiceLogo != null)
                {
                    voiceLogo.ResourceUrl = voiceLogoPath;
                }
                // Reload makes the image box load the newly set URL.
                voiceLogo?.Reload();
                voiceLogo?.Show();

            }
            catch(Exception ex)
            {
                // A failure part-way leaves whatever text and logo were already set.
                VoiceInstantLogger.E("error:" + ex.Message);
            }
        }

        /// <summary>
        /// Returning true keeps the timer ticking and false stops it. Both the success path and the
        /// give-up path stop it.
        /// </summary>
        private bool WaitVaPolicyTimerCallback(object source, Timer.TickEventArgs e)
        {
            VoiceInstantLogger.E("WaitVaPolicyTimerCallback");
            if(VAPolicyAdapter.IsReceiveVAOOBEPolicyInfo)
            {
                LoadingWidget.Instance.HideLoading();
                UpdateImageAndText();
                FocusManager.Instance.SetCurrentFocusView(nextButton);
            }
            else
            {
                // The count starts at 0 and the check runs before the increment, so with 1-second
                // ticks the timer gives up on the 32nd failed tick, about 31 seconds in. The
                // loading indicator is hidden and focus moves to the next button on this path.
                if(retryCount > 30)
                {
                    VoiceInstantLogger.E("Terms are still not ready after 30s, cancel show onboarding");
                    retryCount = 0;
                    LoadingWidget.Instance.HideLoading();
                    FocusManager.Instance.SetCurrentFocusView(nextButton);
                    // A network handler is registered only when the policy never arrived, so a
                    // later network change can report the server error.
                    NetworkControl.AddNetworkStateEventHandler(NetworkEventHandler);
                    return false;
                }
                VoiceInstantLogger.E("VAPolicy are NOT ready, retry " + retryCount);
                retryCount++;
                // The interval is reset to one second on every retry.
                waitVaPolicyTimer.Interval = 1000;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Return and Right act on key down, while Back and Left act on key up. A handled key
        /// returns true to consume the event, and other keys return false.
        /// </summary>
        private bool NextButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            VoiceInstantLogger.E(" [NextButtonKeyPressedName] : " + e.Key.KeyPressedName +
                    " [NextButtonKeyState] : " + e.Key.State +
                    " [NextButtonKeyTime] : " + e.Key.Time);

            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "Return" || e.Key.KeyPressedName == "Right")
                    {
                        NextButtonClick();
                        return true;
                    }
                }

                if (e.Key.State == Key.StateType.Up)
                {
                    if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Left")
                    {
                        // A page opened from a special page goes back to that page by ID instead
                        // of to the previous page in sequence.
                        if(launchedBySpecialPage)
                        {
                            VoiceInstantLogger.E("previousPageID : " + previousPageID);
                            PageController.Instance.ShowSpecialPage(previousPageID);
                        }
                        else
                        {
                            PageController.Instance.MoveToPrevPage();
                        }
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                VoiceInstantLogger.E("error : " + ex.Message);
            }

            return false;
        }

        private void NextButtonClick()
        {
            VoiceInstantLogger.E("NextButtonClick");
            // Inside the onboarding app, Next hides the window, sends the exit message and
            // destroys the page controller, and it does not move to another page.
            if (CommonFunc.IsOnboardingApp())
            {
                Window.Instance.Hide();
                MessagePortControl.Instance.SendMsgToOnboarding("EixtApp", "");
                PageController.Instance.Destroy();
                VoiceInstantLogger.E("End.");
                return;
            }
            PageController.Instance.MoveToNextPage();
        }

        private void NextButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            // Activation by Execute and by key press share one path.
            NextButtonClick();
        }

        private void OnNetworkEvent(object sender, ENetworkEventArgs e)
        {
            VoiceInstantLogger.E("OnNetworkEvent" + e.networkOnline);
            // The popup appears on every network event, whatever the value of networkOnline.
            PopUpController.Instance.ShowPopup("ServerConnectError", true);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            PlayTTS();
        }

        private void PlayTTS()
        {
            // Speech is built only with the voice guide on. During OOBE at step 3 of 5, for
            // example, the text is the step phrase, title, spoken subtitle and button phrase,
            // separated by commas.
            if (AccessibilityControl.IsVoiceGuide())
            {
                string ttsText = string.Empty;
                if (CommonFunc.IsOOBE())
                {
                    ttsText += string.Format(TextResources.Resources.TV_SID_MIX_STEP_OF,
                        ProgramControl.CurrentStepOfOnboardingUG, ProgramControl.TotalStepOfOnboardingUG);
                    ttsText += ",";
                }
                ttsText += titleText.Text + "," + subTitleTTSText + ",";
                ttsText += string.Format(TextResources.Resources.COM_SID_MIX_BUTTON, nextButton.Text);
                VoiceInstantLogger.E("ttsText:" + ttsText);
                // The TTS string is initialised, filled and played, in that order.
                AccessibilityControl.InitTTSString();
                AccessibilityControl.AddTTSString(ttsText, "");
                AccessibilityControl.PlayTTS();
            }
        }
    }
}
