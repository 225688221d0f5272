/*
 * Builds and runs the setup-complete page that ends this voice assistant's onboarding flow. The
 * page has a title, one or two body texts, and then either a Next button (when CommonFunc.IsOOBE()
 * is true) or a 5000 ms timer that moves on by itself. Create builds the layout and leaves it
 * hidden. Show sets focus, key handling and spoken guidance, and Hide undoes the window key hook
 * and the timer. Back or Left deletes the far-field confirm file and returns to the previous page.
 * Right, Return, Execute or the timer log completion and move forward or exit.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using VoiceInstantTextResources;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Control;

using System;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    /// <summary>
    /// Every method that branches on CommonFunc.IsOOBE() picks one of two modes: OOBE uses a
    /// focused Next button, and the other mode uses window-level keys plus an automatic timer.
    /// </summary>
    public class AlexaCompletePage : OnboardingPageBase
    {
        private TextBox titleText;
        /// <summary>
        /// subTitleText_1 is created only when the first guide text is non-empty, which happens
        /// only in OOBE, so it stays null in the other mode.
        /// </summary>
        private TextBox subTitleText_1, subTitleText_2;

        /// <summary>
        /// Created only in OOBE by CreateButtonArea; otherwise null, which is why Destroy tests it
        /// before unhooking events.
        /// </summary>
        private ButtonBasicText nextButton;

        /// <summary>
        /// Created and started only outside OOBE; it starts in Create, so the 5000 ms count begins
        /// at page creation rather than at Show.
        /// </summary>
        private Timer alexaCompleteTimer;

        public AlexaCompletePage(EPageID id, int step, bool isBackgroundShow = true) : base(id, step, isBackgroundShow)
        {
            TemplateType = "StackUp1";
            VoiceInstantLogger.D($"Constructor.");
        }

        public override void Create()
        {
            base.Create();
            CreateNeckArea();
            CreateBodyArea();
            if (CommonFunc.IsOOBE())
            {
                CreateButtonArea();
            }
            else
            {
                VoiceInstantLogger.D("create timer.");
                // The Tick callback returns false, which stops the NUI timer after its first tick,
                // so it fires once.
                alexaCompleteTimer = new Timer(5000);
                alexaCompleteTimer.Tick += AlexaCompleteTimerCallback;
                alexaCompleteTimer.Start();
            }
            template.Update();
            // The layout stays hidden after Create; Hide hides it again, so it is visible only
            // between Show and Hide.
            mainLayout.Hide();

            VoiceInstantLogger.D($"End.");
        }

        public override void Show()
        {
            VoiceInstantLogger.D($"Show");
            if (CommonFunc.IsOOBE())
            {
                // In OOBE the host shows both Prev and Next, and focusing nextButton fires
                // OnFocusGained, which plays the spoken guidance.
                MessagePortControl.Instance.SendMsgToOnboarding("ShowPrevNextButton","");
                FocusManager.Instance.SetCurrentFocusView(nextButton);
            }
            else
            {
                // Outside OOBE there is no button to take focus, so the layout is focused, window
                // keys are hooked and the guidance is played here directly.
                MessagePortControl.Instance.SendMsgToOnboarding("ShowPrevButton","");
                FocusManager.Instance.SetCurrentFocusView(mainLayout);
                // Hide removes this handler under the same condition, so each Show needs a
                // matching Hide or the handler runs twice per key.
                Window.Instance.KeyEvent += OnKeyPressed;
                PlayTTS();
            }
            base.Show();
            KPILogger.Instance.UIStarted();
        }

        public override void Hide()
        {
            VoiceInstantLogger.D($"Hide");
            if (!CommonFunc.IsOOBE())
            {
                Window.Instance.KeyEvent -= OnKeyPressed;
            }
            // Stops the one-shot timer so that a tick cannot move pages after this page has been
            // left.
            CommonFunc.TimerDestroy(alexaCompleteTimer, AlexaCompleteTimerCallback);
            mainLayout.Hide();
        }

        public override void Destroy()
        {
            VoiceInstantLogger.D($"Enter.");
            if (nextButton)
            {
                nextButton.FocusGained -= OnFocusGained;
                nextButton.KeyEvent -= NextButton_KeyEvent;
                nextButton.Execute -= NextButton_Execute;
            }
            CommonFunc.ViewDestroy(ref titleText);
            CommonFunc.ViewDestroy(ref subTitleText_1);
            CommonFunc.ViewDestroy(ref subTitleText_2);
            CommonFunc.ViewDestroy(ref nextButton);
            base.Destroy();
        }

        public override bool WhetherSkip()
        {
            // Called before any check, so it runs even when the page is then skipped.
            SetMaintainLastOnboardingPageID();

            if(!VConfKeyControl.IsVAAlexa())
            {
                VoiceInstantLogger.E($"[SKIP]Not Alexa");
                return true;
            }
            if (!CommonFunc.IsFileExist(OnBoaridngUGFile.ALEXA_LOGIN_SUCCESS_FILE))
            {
                VoiceInstantLogger.E($"[SKIP]Not logged in.");
                return true;
            }
            // Example: on a far-field-capable device whose confirm file is missing, the page is
            // skipped even when the login file exists.
            if (FMSInfoControl.IsSupportFarfield() && !CommonFunc.IsFileExist(OnBoaridngUGFile.ALEXA_FARFIELD_CONFIRM_FILE))
            {
                VoiceInstantLogger.E($"[SKIP]FF support, yet NOT confirmed.");
                return true;
            }
            return false;
        }

        private void CreateNeckArea()
        {
            titleText = CreateTitleTextBox();
            titleText.Text = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_ALX_SETUP_COMPLETE;
            template.AddItem(NECK_STR, titleText);
        }

        private void CreateBodyArea()
        {
            VoiceInstantLogger.E($"CreateBodyArea");
            // Outside OOBE the first text stays empty, so only subTitleText_2 is added to the
            // body.
            string strGuideText1 = string.Empty;
            string strGuideText2 = string.Empty;

            if (CommonFunc.IsOOBE())
            {
                strGuideText1 = GetGuideText1(false);
                strGuideText2 = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_TO_CONNECT_SERVICE_MORE_DOWN_APPS;
            }
            else
            {
                strGuideText1 = "";
                strGuideText2 = TextResources.Resources.TV_SID_ASSITANT_CONNECTED;
            }
            VoiceInstantLogger.D("strGuideText1 : " + strGuideText1);
            VoiceInstantLogger.D("strGuideText2 : " + strGuideText2);

            if (!string.IsNullOrEmpty(strGuideText1))
            {
                subTitleText_1 = CreateTextBox("C_TextBoxMultiLine_01");
                subTitleText_1.Text = strGuideText1;
                template.AddItem(BODY_STR, subTitleText_1);
            }

            subTitleText_2 = CreateTextBox("C_TextBoxMultiLine_01");
            subTitleText_2.Text = strGuideText2;
            template.AddItem(BODY_STR, subTitleText_2);

            VoiceInstantLogger.E($"End");
        }

        private TextBox CreateTextBox(string textBoxStyle)
        {
            TextBox textbox = new TextBox(textBoxStyle);
            textbox.MultiLine = true;
            // Width 189 units, allowed to shrink to 119, height fixed at 18; the text wraps inside
            // that box.
            textbox.UnitSize = new UnitSize(189, 18);
            textbox.MinimumUnitSize = new UnitSize(119, 18);
            textbox.MaximumUnitSize = new UnitSize(189, 18);
            textbox.PointSize = Constant.T32;
            textbox.TextWeight = "QuavilorOneUI_400";
            textbox.VerticalAlign = VerticalAlignment.Top;
            textbox.HorizontalAlign = HorizontalAlignment.Center;
            textbox.OverflowOption = TextBox.OverflowOptionType.Wrap;
            return textbox;
        }

        private void CreateButtonArea()
        {
            nextButton = new ButtonBasicText("C_ButtonBasicText_01");
            nextButton.UnitSize = new UnitSize(49, 9);
            nextButton.Text = TextResources.Resources.COM_TV_SID_NEXT;
            nextButton.Focusable = true;
            nextButton.KeyEvent += NextButton_KeyEvent;
            nextButton.Execute += NextButton_Execute;
            nextButton.FocusGained += OnFocusGained;
            template.AddItem(BUTTONS_STR, nextButton);
        }

        /// <summary>
        /// Chooses among six strings by device name and whether far-field wake-up is on; bTTS only
        /// swaps the word inserted for voice. Example: "REP.DEVICE.SCREEN" with far-field off gives
        /// the screen button-time string formatted with that word. Unknown names also insert the
        /// localized device name, and the TV far-field-on string takes no arguments.
        /// </summary>
        private string GetGuideText1(bool bTTS)
        {
            string strDeviceName = FMSInfoControl.GetDeviceName();
            string strVoice = (bTTS == true ? TextResources.Resources.TV_SID_RECOGNITION_VOICE
                                            : TextResources.Resources.COM_ICON_VOICE);
            if ("REP.DEVICE.TV" == strDeviceName)
            {
                if (WakeupSettings.Instance.IsFarfieldOn())
                {
                    return TextResources.Resources.TV_SID_ALEXA_CAOCT_DONE_TV_SETUP_ALEXA_START_SAY;
                }
                else
                {
                    return string.Format(TextResources.Resources.TV_SID_ALEXA_MIX_CAOCT_DON_T_TV_SETUP_BUTTON_ALEXA_SAY, strVoice);
                }
            }
            else if ("REP.DEVICE.SCREEN" == strDeviceName)
            {
                if (WakeupSettings.Instance.IsFarfieldOn())
                {
                    return string.Format(TextResources.Resources.REP_DEVICE_SCREEN_SID_ASSISTANT_MIX_CCDEC_DONE_SETUP_REMOTE_ALEXA, strVoice);
                }
                else
                {
                    return string.Format(TextResources.Resources.REP_DEVICE_SCREEN_SID_ASSISTANT_MIX_CDJAN_DONE_SETUP_BUTTON_TIME_ALEXA, strVoice);
                }
            }
            else
            {
                if (WakeupSettings.Instance.IsFarfieldOn())
                {
                    return string.Format(TextResources.Resources.PJT_SID_ASSISTANT_MIX_DONE_TV_SETUP_REMOTE_ALEXA, strVoice, TextResources.Resources.GetSidText(strDeviceName));
                }
                else
                {
                    return string.Format(TextResources.Resources.PJT_SID_ASSISTANT_MIX_DONE_TV_SETUP_BUTTON_TIME_ALEXA, strVoice, TextResources.Resources.GetSidText(strDeviceName));
                }
            }
        }

        /// <summary>
        /// Back or Left acts on key up, while Right or Return acts on key down; returning true
        /// consumes the key. Exceptions are logged and the key is passed on.
        /// </summary>
        private bool NextButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            VoiceInstantLogger.E(" [KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State.ToString() + " [KeyTime] : " + e.Key.Time.ToString());
            try
            {
                if (e.Key.State == Key.StateType.Up)
                {
                    if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Left")
                    {
                        // Removing the confirm file means that on far-field-capable devices
                        // WhetherSkip will skip this page until the confirm step writes the file
                        // again.
                        CommonFunc.DeleteFile(OnBoaridngUGFile.ALEXA_FARFIELD_CONFIRM_FILE);
                        KPILogger.Instance.SendOnboardingLogMVAComplete("previous");
                        PageController.Instance.MoveToPrevPage();
                        return true;
                    }
                }

                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "Right" || e.Key.KeyPressedName == "Return")
                    {
                        KPILogger.Instance.SendOnboardingLogMVAComplete("complete");
                        PageController.Instance.MoveToNextPage();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                VoiceInstantLogger.E("error : " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Does the same as Right or Return in NUI's button execute path: log completion and go to
        /// the next page.
        /// </summary>
        private void NextButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            VoiceInstantLogger.E("NextButton_Execute");
            KPILogger.Instance.SendOnboardingLogMVAComplete("complete");
            PageController.Instance.MoveToNextPage();
        }

        /// <summary>
        /// Outside OOBE, acts only on key down and returns nothing, so the key is never marked as
        /// consumed here.
        /// </summary>
        private void OnKeyPressed(object source, Window.KeyEventArgs e)
        {
            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    VoiceInstantLogger.E("KeyPressedName: " + e.Key.KeyPressedName);
                    if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Left")
                    {
                        CommonFunc.DeleteFile(OnBoaridngUGFile.ALEXA_FARFIELD_CONFIRM_FILE);
                        KPILogger.Instance.SendOnboardingLogMVAComplete("previous");
                        PageController.Instance.MoveToPrevPage();
                    }
                    else if (e.Key.KeyPressedName == "Right")
                    {
                        KPILogger.Instance.SendOnboardingLogMVAComplete("complete");
                        // When running inside the onboarding app, Right ends onboarding instead of
                        // opening a further page.
                        if (CommonFunc.IsOnboardingApp())
                        {
                            ProgramControl.NoticeOnboardingExit();
                        }
                        else
                        {
                            PageController.Instance.MoveToNextPage();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                VoiceInstantLogger.E("Exception error : " + ex.Message);
            }
        }

        /// <summary>
        /// Fired once, 5000 ms after Create, outside OOBE. In the onboarding app it hides the
        /// window, asks the host to exit and tears down the page controller; otherwise it advances.
        /// Returning false keeps the timer from repeating.
        /// </summary>
        private bool AlexaCompleteTimerCallback(object source, Timer.TickEventArgs e)
        {
            VoiceInstantLogger.E("AlexaCompleteTimerCallback");
            KPILogger.Instance.SendOnboardingLogMVAComplete("complete");
            if (CommonFunc.IsOnboardingApp())
            {
                Window.Instance.Hide();
                MessagePortControl.Instance.SendMsgToOnboarding("EixtApp","");
                PageController.Instance.Destroy();
                VoiceInstantLogger.E($"End.");
            }
            else
            {
                PageController.Instance.MoveToNextPage();
            }
            return false;
        }

        /// <summary>
        /// Runs each time nextButton gains focus, so refocusing it repeats the guidance.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            PlayTTS();
        }

        /// <summary>
        /// Speaks only when the voice guide setting is on. OOBE reads the step "x of y", the title,
        /// the guide text, the second subtitle and the button label, joined by commas. Otherwise it
        /// reads the title and the second subtitle.
        /// </summary>
        private void PlayTTS()
        {
            if (AccessibilityControl.IsVoiceGuide())
            {
                string strGuide = string.Empty;

                if (CommonFunc.IsOOBE())
                {
                    strGuide = string.Format(TextResources.Resources.TV_SID_MIX_STEP_OF
                                , ProgramControl.CurrentStepOfOnboardingUG
                                , ProgramControl.TotalStepOfOnboardingUG);
                    strGuide = strGuide + "," + titleText.Text + ",";
                    // Uses the TTS variant of the guide text rather than subTitleText_1.Text, so
                    // the spoken voice word can differ from the shown one.
                    strGuide += GetGuideText1(true);
                    strGuide = strGuide + "," + subTitleText_2.Text + ",";
                    strGuide += string.Format(TextResources.Resources.COM_SID_MIX_BUTTON, nextButton.Text);
                }
                else
                {
                    strGuide = strGuide + titleText.Text + "," 
                                        + subTitleText_2.Text;
                }

                // The queue is cleared first so that only this page's guidance is played.
                AccessibilityControl.InitTTSString();
                AccessibilityControl.AddTTSString(strGuide, "");
                AccessibilityControl.PlayTTS();
            }
        }
    }
}
