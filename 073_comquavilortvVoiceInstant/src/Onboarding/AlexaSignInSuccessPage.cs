/*
 * Runs the onboarding page shown after an Alexa sign-in succeeds. It shows a title and subtitle,
 * plus either a closing message or a done image depending on farfield support. Create builds the
 * neck and body areas into the template and keeps the layout hidden. Show starts a one-shot
 * 5-second timer that advances to the next page and a 500 ms timer that only then starts listening
 * for keys, so Back or Left can return to the previous page. Hide detaches the key handler and
 * destroys both timers, and WhetherSkip decides whether the page appears at all.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using VoiceInstantTextResources;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.Onboarding;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    public class AlexaSignInSuccessPage : OnboardingPageBase
    {
        TextBox titleText = null;
        TextBox subTitleText = null;

        TextBox successText = null;
        ImageBox successLogo = null;

        Timer waitKeyEventTimer = null;
        Timer alexaSignInSuccessTimer = null;

        public AlexaSignInSuccessPage(EPageID id, int step, bool isBackgroundShow = true) : base(id, step, isBackgroundShow)
        {
            TemplateType = "StackUp3";
            VoiceInstantLogger.D("Constructor.");
        }

        public override void Create()
        {
            base.Create();

            CreateNeckArea();
            CreateBodyArea();

            template.Update();
            // The layout is built but left hidden here, so nothing is visible until Show runs.
            mainLayout.Hide();

            VoiceInstantLogger.D("End.");
        }

        public override void Show()
        {
            VoiceInstantLogger.D("Show");

            // The onboarding side is told to show its previous/next buttons before this page
            // becomes visible.
            MessagePortControl.Instance.SendMsgToOnboarding("ShowPrevNextButton", "");

            base.Show();
            FocusManager.Instance.SetCurrentFocusView(mainLayout);

            // Interval is in milliseconds, so 5000 gives 5 seconds. The callback returns false, so
            // it fires once and moves to the next page unless Hide destroys the timer first.
            alexaSignInSuccessTimer = new Timer(5000);
            alexaSignInSuccessTimer.Tick += AlexaSignInSuccessTimerCallback;
            alexaSignInSuccessTimer.Start();

            // The key handler is attached only after this 500 ms delay, so keys pressed in the
            // first half second are not handled by this page.
            waitKeyEventTimer = new Timer(500);
            waitKeyEventTimer.Tick += WaitKeyEventTimerrCallback;
            waitKeyEventTimer.Start();

            PlayTTS();
        }

        public override void Hide()
        {
            VoiceInstantLogger.D("Hide");

            // Detaching first stops a late Back or Left press from navigating while the page is
            // being hidden.
            Window.Instance.KeyEvent -= OnKeyPressed;

            CommonFunc.TimerDestroy(alexaSignInSuccessTimer, AlexaSignInSuccessTimerCallback);
            CommonFunc.TimerDestroy(waitKeyEventTimer, WaitKeyEventTimerrCallback);
            mainLayout.Hide();
        }


        public override void Destroy()
        {
            VoiceInstantLogger.D("Enter.");

            // The views are released before base.Destroy tears down the rest of the page.
            CommonFunc.ViewDestroy<TextBox>(ref titleText);
            CommonFunc.ViewDestroy<TextBox>(ref subTitleText);

            CommonFunc.ViewDestroy<ImageBox>(ref successLogo);

            base.Destroy();
        }

        /// <summary>
        /// Returning true skips the page. SetMaintainLastOnboardingPageID runs first, whatever the
        /// outcome of the checks.
        /// </summary>
        public override bool WhetherSkip()
        {
            SetMaintainLastOnboardingPageID();

            if (!VConfKeyControl.IsVAAlexa())
            {
                VoiceInstantLogger.E("[SKIP]VA is not Alexa");
                return true;
            }

            // Taken together with the next check, the page shows only between a successful login
            // and completed Alexa setup: the login file must exist and the setup-done file must
            // not.
            if (!CommonFunc.IsFileExist(OnBoaridngUGFile.ALEXA_LOGIN_SUCCESS_FILE))
            {
                VoiceInstantLogger.E("[SKIP]Not logged in.");
                return true;
            }

            if (CommonFunc.IsFileExist(OnBoaridngUGFile.ALEXA_ALEXA_SETUP_DONE_FILE))
            {
                VoiceInstantLogger.E("[SKIP]alexa has already connected.");
                return true;
            }

            return false;
        }

        private void CreateNeckArea()
        {
            titleText = CreateTitleTextBox();
            titleText.Text = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_CONNECTED;
            template.AddItem(NECK_STR, titleText);

            // Width may range from 119 to 208 units, while the height stays fixed at 14.
            subTitleText = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true };
            subTitleText.UnitSize = new UnitSize(208, 14);
            subTitleText.MinimumUnitSize = new UnitSize(119, 14);
            subTitleText.MaximumUnitSize = new UnitSize(208, 14);
            subTitleText.PointSize = Constant.T32;
            subTitleText.TextWeight = "QuavilorOneUI_400";
            subTitleText.VerticalAlign = VerticalAlignment.Center;
            subTitleText.HorizontalAlign = HorizontalAlignment.Center;
            subTitleText.OverflowOption = 2;
            subTitleText.Text = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_U_HAVE_SUCCESSFULLY_AMZ;
            template.AddItem(NECK_STR, subTitleText);
        }

        private void CreateBodyArea()
        {
            VoiceInstantLogger.E("CreateBodyArea");
            // This same farfield check in PlayTTS decides whether successText is read aloud.
            // successText is created only in this branch, and the logo only in the other.
            if (FMSInfoControl.IsSupportFarfield())
            {
                // In the farfield layout, the body is anchored bottom-centre with a bottom padding
                // of 6.
                layout_1_3.LayoutParam.Padding.Bottom = 6;
                layout_1_3.LayoutParam.Align = Aligns.BOTTOM_CENTER;

                successText = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true };
                successText.UnitSize = new UnitSize(189, 14);
                successText.MinimumUnitSize = new UnitSize(119, 14);
                successText.MaximumUnitSize = new UnitSize(189, 14);
                successText.PointSize = Constant.T48;
                successText.TextWeight = "QuavilorOneUI_400";
                successText.VerticalAlign = VerticalAlignment.Center;
                successText.HorizontalAlign = HorizontalAlignment.Center;
                successText.OverflowOption = 2;
                successText.Text = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_NOW_LETS_FIN_ALX;
                template.AddItem(BODY_STR, successText);
            }
            else
            {
                successLogo = new ImageBox();
                successLogo.UnitSize = new UnitSize(13, 13);
                successLogo.ResourceUrl = ProgramControl.ResourcePath + "oobe_img_network_done.svg";
                template.AddItem(BODY_STR, successLogo);
            }
            VoiceInstantLogger.E("End");
        }

        private bool AlexaSignInSuccessTimerCallback(object source, Timer.TickEventArgs e)
        {
            VoiceInstantLogger.E("AlexaSignInSuccessTimerCallback");
            PageController.Instance.MoveToNextPage();
            // Returning false stops the timer after this single tick.
            return false;
        }

        private bool WaitKeyEventTimerrCallback(object source, Timer.TickEventArgs e)
        {
            VoiceInstantLogger.E("WaitKeyEventTimerrCallback");
            // Because the timer returns false, the handler is added once per Show, and Hide
            // removes it again.
            Window.Instance.KeyEvent += OnKeyPressed;
            return false;
        }

        /// <summary>
        /// Only key-down events count. Back or Left go to the previous page, and any exception is
        /// logged and swallowed so it does not leave the handler.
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
                        PageController.Instance.MoveToPrevPage();
                    }
                }
            }
            catch (Exception err)
            {
                VoiceInstantLogger.E("error : " + err.Message);
            }
        }

        private void PlayTTS()
        {

            if (AccessibilityControl.IsVoiceGuide())
            {
                // Parts are joined with commas. For example, in OOBE at step 3 of 5, the step text
                // formatted with 3 and 5 comes first, then the title, the subtitle and, on
                // farfield devices, the success text.
                string ttsMsg = string.Empty;

                if (CommonFunc.IsOOBE())
                {
                    ttsMsg += string.Format(TextResources.Resources.TV_SID_MIX_STEP_OF, ProgramControl.CurrentStepOfOnboardingUG, ProgramControl.TotalStepOfOnboardingUG);
                    ttsMsg += ",";
                }

                ttsMsg += titleText.Text + "," + subTitleText.Text;

                if (FMSInfoControl.IsSupportFarfield())
                {
                    ttsMsg += ",";
                    ttsMsg += successText.Text;
                }

                // The message is added after InitTTSString and then played, all only while voice
                // guide is on.
                AccessibilityControl.InitTTSString();
                AccessibilityControl.AddTTSString(ttsMsg, "");
                AccessibilityControl.PlayTTS();
            }
        }
    }
}
