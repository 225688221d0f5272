/*
 * Runs the onboarding step that signs the TV into Alexa by code: Show opens a message port,
 * launches the Alexa client app with that port's name and waits for a reply, re-sending the
 * request every 10 seconds until any message arrives. A three-item reply carries a code, its
 * remaining seconds and a URL, which become a QR image and on-screen text, and a one-second
 * countdown then runs. When the countdown passes zero, a "get a new code" button cancels the
 * pending login and requests a fresh code. A one-item LOGIN_COMPLETE reply of "success" writes a
 * marker file and moves to the next page, and that file makes WhetherSkip pass the page later.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using com.quavilor.tv.VoiceInstant.Common;
using Tizen.Applications.Messages;
using Tizen.Multimedia.Vision;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using VoiceInstantTextResources;
using static com.quavilor.tv.VoiceInstant.Common.CommonFunc;
using static com.quavilor.tv.VoiceInstant.VoiceInstantLogger;
using static com.quavilor.tv.VoiceInstant.Control.ProgramControl;
using Tizen.NUI.Binding;
using static com.quavilor.tv.VoiceInstant.Control.AccessibilityControl;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.Widget;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    public class AlexaSignInPage : OnboardingPageBase
    {
        Layout neckLayout = null;
        Layout bodyLayout = null;
        Layout skinLayout = null;

        TextBox titleText = null;
        TextBox subTitleText = null;

        TextBox skinLayoutText_1 = null;
        TextBox skinLayoutText_2 = null;
        TextBox skinLayoutText_3 = null;
        TextBox skinLayoutText_4 = null;

        ImageBox qrCodeImage = null;
        ButtonBasicText getNewCodeButton = null;

        /// <summary>
        /// Listens on the same port name that RequestAlexaCode passes to the Alexa client as
        /// StartOOBELoginPort, so the client's replies arrive here; a new port is created on every
        /// Show.
        /// </summary>
        MessagePort alexaMessagePort = null;
        /// <summary>
        /// Counts remaingTime down once per second after a code arrives; it is created anew for
        /// each code message and torn down in Hide.
        /// </summary>
        Timer remainingTimer = null;
        /// <summary>
        /// Re-sends the code request every 10 seconds until receiveAlexaCallback is set.
        /// </summary>
        Timer resendAlexaTimer = null;

        /// <summary>
        /// alexaCode, remaingTimeStr and alexaURL are written directly by TryGetItem, so an early
        /// field can already hold a new value when a later item is missing.
        /// </summary>
        string alexaCode = null;
        string alexaURL = null;
        string remaingTimeStr = null;

        /// <summary>
        /// Set by any non-null message from the Alexa client, including an empty one, and cleared
        /// in Hide; it stops the resend timer.
        /// </summary>
        bool receiveAlexaCallback = false;
        /// <summary>
        /// Becomes true after the first code request, and RequestCancelOOBELogin sends a cancel
        /// only when it is true; nothing in this class sets it back to false.
        /// </summary>
        bool ret = false;

        /// <summary>
        /// Seconds left on the current code; 0 before any code arrives, so the subtitle first reads
        /// "00 : 00".
        /// </summary>
        int remaingTime = 0;
        /// <summary>
        /// Number of "get a new code" presses, reported to the KPI logs on leave, skip and
        /// completion, and reset in Destroy.
        /// </summary>
        int clickButton = 0;
        /// <summary>
        /// Same text as the subtitle, but with the spaces removed from the time, so the voice guide
        /// reads "09:59" rather than "09 : 59".
        /// </summary>
        string subTitleTTSText = null;

        /// <summary>
        /// TemplateType is set before Create, which then fills that template's NECK, BODY, SKIN and
        /// BUTTONS slots.
        /// </summary>
        public AlexaSignInPage(EPageID id, int step, bool isBackgroundShow = true) : base(id, step, isBackgroundShow)
        {
            TemplateType = "TType1";
        }

        public override void Create()
        {
            // base.Create has to run first, because the area builders add items to template and
            // Hide/Show use mainLayout.
            base.Create();
            CreateNeckArea();
            CreateBodyArea();
            CreateSkinArea();
            CreateButtonArea();
            template.Update();
            // The page stays hidden after it is built; Show makes it visible and starts the code
            // request.
            mainLayout.Hide();
        }

        public override void Show()
        {
            // Shows only a skip button when running inside the onboarding app after an assistant
            // was already chosen; otherwise both previous and skip buttons are shown.
            if (IsOnboardingApp() && IsFileExist(OnBoaridngUGFile.ASSISTANT_SELECTED_FLAG))
            {
                MessagePortControl.Instance.SendMsgToOnboarding("ShowSkipButton", "");
            }
            else
            {
                MessagePortControl.Instance.SendMsgToOnboarding("ShowPrevSkipButton", "");
            }
            base.Show();
            // Subscribed to the window key event here and removed in Hide, so Left/Right/Back act
            // only while the page is shown.
            Window.Instance.KeyEvent += OnKeyPressed;
            FocusManager.Instance.SetCurrentFocusView(mainLayout);

            // The loading spinner stays up until a three-item code message arrives and
            // AlexaMessagePortCallback hides it.
            LoadingWidget.Instance.ShowLoading(null);
            alexaMessagePort = new MessagePort("Request.Alexa.Code", false);
            alexaMessagePort.MessageReceived += AlexaMessagePortCallback;
            // Listening starts before the Alexa client is launched, so a reply sent to this port
            // has a receiver.
            alexaMessagePort.Listen();

            // Request alexa client code
            RequestAlexaCode();

            // Timer to re-request alexa code when didn't receive message at given time
            resendAlexaTimer = new Timer(10000u);
            resendAlexaTimer.Tick += ResendAlexaTimerCallback;
            resendAlexaTimer.Start();

            // Reports the UI start to the KPI logger only after the port, the request and the
            // resend timer are all in place.
            KPILogger.Instance.UIStarted();
        }

        public override void Hide()
        {
            // Clearing the flag first means a later Show starts resending requests again until a
            // new reply arrives.
            receiveAlexaCallback = false;
            TimerDestroy(resendAlexaTimer, ResendAlexaTimerCallback);
            TimerDestroy(remainingTimer, RemainingTimerCallback);

            // Only when the UI was showing is the outstanding login cancelled and the port closed,
            // so a Hide without a prior Show does not touch alexaMessagePort.
            if (isUIShowing == true)
            {
                RequestCancelOOBELogin("AlexaSignInPage:Hide()");
                alexaMessagePort?.StopListening();
                alexaMessagePort?.Dispose();
                LoadingWidget.Instance.HideLoading();
            }

            Window.Instance.KeyEvent -= OnKeyPressed;
            // Blanks and hides the QR image and the four skin texts so a stale code is not visible
            // on the next Show.
            UpdateImageAndText(false);

            if (getNewCodeButton != null)
            {
                getNewCodeButton.Hide();
            }
            remaingTime = 0;
            // The QR image file is regenerated for every code, so it is removed when the page
            // hides.
            DeleteFile(OnBoaridngUGFile.ALEXA_QRCODE_PATH);
            mainLayout.Hide();
            base.Hide();
        }

        /// <summary>
        /// Releases every view built in Create through ViewDestroy, which takes each field by ref,
        /// and resets the button-press count before the base teardown.
        /// </summary>
        public override void Destroy()
        {
            ViewDestroy(ref qrCodeImage);
            ViewDestroy(ref titleText);
            ViewDestroy(ref subTitleText);
            ViewDestroy(ref skinLayoutText_1);
            ViewDestroy(ref skinLayoutText_2);
            ViewDestroy(ref skinLayoutText_3);
            ViewDestroy(ref skinLayoutText_4);
            ViewDestroy(ref neckLayout);
            ViewDestroy(ref bodyLayout);
            ViewDestroy(ref skinLayout);
            ViewDestroy(ref getNewCodeButton);
            clickButton = 0;
            base.Destroy();
        }

        /// <summary>
        /// Records this page as the last onboarding page before deciding; the page is skipped when
        /// Alexa is not the selected voice assistant or the login-success marker file already
        /// exists.
        /// </summary>
        public override bool WhetherSkip()
        {
            SetMaintainLastOnboardingPageID();
            // If is not alexa vconf value, pass the alexa page
            if (VConfKeyControl.IsVAAlexa() == false)
            {
                E($"[SKIP]Not Alexa");
                return true;
            }

            // If alexa login complete flag exist, pass the alexa page
            if (IsFileExist(OnBoaridngUGFile.ALEXA_LOGIN_SUCCESS_FILE))
            {
                E($"[SKIP]Already logged in");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create the TitleText, SubTitleText on the top
        /// </summary>
        void CreateNeckArea()
        {
            // Absolute layout for the title and subtitle, allowed to shrink in width from 208 to
            // 119 units while keeping its height of 37.
            neckLayout = new Layout(LayoutTypes.Absolute)
            {
                UnitSize = new UnitSize(208, 37),
                MinimumUnitSize = new UnitSize(119, 37),
                MaximumUnitSize = new UnitSize(208, 37),
            };
            neckLayout.LayoutParam.Align = Aligns.CENTER;
            template.AddItem(NECK_STR, neckLayout);

            titleText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(208, 16),
                MinimumUnitSize = new UnitSize(119, 16),
                MaximumUnitSize = new UnitSize(208, 16),
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T60,
                TextWeight = "QuavilorOneUI_700",
                OverflowOption = 2,
                Text = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_SET_UP_ALEXA,
            };
            neckLayout.Add(titleText);

            // Two-line subtitle: the sign-in instruction, then the expiry sentence with the
            // formatted remaining time inserted into the resource string's placeholder.
            subTitleText = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(208, 16),
                MinimumUnitSize = new UnitSize(119, 16),
                MaximumUnitSize = new UnitSize(208, 16),
                MultiLine = true,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                OverflowOption = 2,
                Text = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_SIGN_IN_WITH_AMZ_ACCOUNT + "\n" +
                       string.Format(TextResources.Resources.TV_SID_PROMOTION_MIX_CAFEB_CURRENT_CODE_EXPIRES,
                       GetTimeFormat(remaingTime)),
            };
            subTitleTTSText = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_SIGN_IN_WITH_AMZ_ACCOUNT + "\n" +
                       string.Format(TextResources.Resources.TV_SID_PROMOTION_MIX_CAFEB_CURRENT_CODE_EXPIRES,
                       GetTimeFormatTTS(remaingTime));
            neckLayout.Add(subTitleText);
        }

        /// <summary>
        /// Create the QR code image on the left.
        /// </summary>
        void CreateBodyArea()
        {
            // Fixed-size 91 by 63 area, offset 26 units from the left and centred vertically,
            // holding only the QR image.
            bodyLayout = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(91, 63),
                MaximumUnitSize = new UnitSize(91, 63),
                MinimumUnitSize = new UnitSize(91, 63)
            };
            bodyLayout.LayoutParam.Padding.Left = 26;
            bodyLayout.LayoutParam.Align = Aligns.CENTER_VERTICAL;
            template.AddItem(BODY_STR, bodyLayout);

            qrCodeImage = new ImageBox()
            {
                UnitSize = new UnitSize(51, 51)
            };
            bodyLayout.Add(qrCodeImage);
        }

        /// <summary>
        /// Create the 4 TextBoxes on the right.
        /// </summary>
        void CreateSkinArea()
        {
            // Four stacked texts: 1 and 3 carry fixed instructions, 2 and 4 are filled with the
            // URL and the code by UpdateImageAndText; all start hidden until a code arrives.
            skinLayout = new Layout(LayoutTypes.Absolute)
            {
                UnitSize = new UnitSize(127, 63),
                MaximumUnitSize = new UnitSize(127, 63),
                MinimumUnitSize = new UnitSize(127, 63)
            };
            skinLayout.LayoutParam.Align = Aligns.CENTER_VERTICAL;
            skinLayout.LayoutParam.Padding.Top = 4;
            template.AddItem(SKIN_STR, skinLayout);

            skinLayoutText_1 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(113, 5),
                MinimumUnitSize = new UnitSize(113, 5),
                MaximumUnitSize = new UnitSize(113, 5),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 2,
                ThemeTextColorChip = "CC_Basic190",
                Text = TextResources.Resources.TV_SID_PROMOTION_CAFEB_OR_GOTO_WEBSITE,
            };
            skinLayout.Add(skinLayoutText_1);
            skinLayoutText_1.Hide();

            skinLayoutText_2 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(113, 20),
                MinimumUnitSize = new UnitSize(113, 20),
                MaximumUnitSize = new UnitSize(113, 20),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Top,
                PointSize = Constant.T48,
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 2,
                ThemeTextColorChip = "CC_Point1100",
            };
            skinLayout.Add(skinLayoutText_2);
            skinLayoutText_2.Hide();

            skinLayoutText_3 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(113, 5),
                MinimumUnitSize = new UnitSize(113, 5),
                MaximumUnitSize = new UnitSize(113, 5),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 2,
                ThemeTextColorChip = "CC_Basic190",
                Text = TextResources.Resources.TV_SID_ACCOUNT_CANOV_AND_ENTER_AUTHORIZATION_CODE,
            };
            skinLayout.Add(skinLayoutText_3);
            skinLayoutText_3.Hide();

            skinLayoutText_4 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(113, 9),
                MinimumUnitSize = new UnitSize(113, 9),
                MaximumUnitSize = new UnitSize(113, 9),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Top,
                PointSize = Constant.T48,
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 2,
                ThemeTextColorChip = "CC_Point1100",
            };
            skinLayout.Add(skinLayoutText_4);
            skinLayoutText_4.Hide();
        }

        /// <summary>
        /// The button is added to the template hidden; RemainingTimerCallback shows it and hooks
        /// its key handler once the code has expired.
        /// </summary>
        void CreateButtonArea()
        {
            getNewCodeButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                UnitSize = new UnitSize(49, 9),
                Text = TextResources.Resources.TV_SID_PROMOTION_GET_A_NEW_CODE,
                Focusable = true,
            };
            template.AddItem(BUTTONS_STR, getNewCodeButton);
            getNewCodeButton.Hide();
        }

        /// <summary>
        /// On a Return key-down, the expired code is dropped, the QR and texts are hidden, the
        /// loading spinner is shown, the old login request is cancelled and a new one is sent;
        /// returning true consumes the key, and any other key falls through as unhandled.
        /// </summary>
        bool GetNewCodeButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            E($" [GetNewCodeButtonKeyPressedName] : {e.Key.KeyPressedName} [GetNewCodeButtonKeyState] : {e.Key.State.ToString()} [GetNewCodeButtonKeyTime] : {e.Key.Time.ToString()}");
            try
            {
                if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
                {
                    remaingTime = 0;
                    alexaCode = "";
                    // Each press is counted for the KPI logs sent on leave, skip and completion.
                    clickButton++;
                    UpdateImageAndText(false);
                    getNewCodeButton.Hide();
                    LoadingWidget.Instance.ShowLoading(null);
                    template.Update();
                    // Cancel comes before the new request, so the Alexa client is not left holding
                    // the old code request.
                    RequestCancelOOBELogin("AlexaSignInPage:GetNewCodeButton_KeyEvent()");
                    RequestAlexaCode();
                    return true;
                }
            }
            catch (Exception ex)
            {
                E($"error : " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Back or Left returns to the previous page and clears the Bixby terms flag; Right skips,
        /// which inside the onboarding app ends onboarding and elsewhere moves to the next page.
        /// Only key-down events act, and each move logs the button-press count with "0" as the last
        /// KPI value.
        /// </summary>
        void OnKeyPressed(object source, Window.KeyEventArgs e)
        {
            try
            {
                E($" [KeyPressedName] : {e.Key.KeyPressedName} [KeyState] : {e.Key.State.ToString()} [KeyTime] : {e.Key.Time.ToString()}");
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Left")
                    {
                        TermsUtil.IsBixbyTermsAgreed = false;
                        KPILogger.Instance.SendOnboardingLogQRCode("previous", clickButton.ToString(), "0");
                        PageController.Instance.MoveToPrevPage();
                    }
                    else if (e.Key.KeyPressedName == "Right")
                    {
                        KPILogger.Instance.SendOnboardingLogQRCode("skip", clickButton.ToString(), "0");
                        if (IsOnboardingApp() == true)
                        {
                            NoticeOnboardingExit();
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
                E($"error : " + ex.Message);
            }
        }

        /// <summary>
        /// With true, builds a QR image from the current URL and code and shows it with the URL,
        /// the code and the expiry time; with false, empties and hides the image and the texts.
        /// Views are null-checked in the hide path because Hide calls it as well.
        /// </summary>
        void UpdateImageAndText(bool isShow)
        {
            E($"isShow : {isShow.ToString()}");
            try
            {
                if (isShow == true)
                {
                    // The new image is written to the same path every time, so the old file is
                    // deleted first and the ImageBox is reloaded to pick up the new content.
                    DeleteFile(OnBoaridngUGFile.ALEXA_QRCODE_PATH);
                    var barcodeImageConfig = new BarcodeImageConfiguration(500, 400, OnBoaridngUGFile.ALEXA_QRCODE_NAME, BarcodeImageFormat.Png);
                    var qrConfig = new QrConfiguration(QrMode.Utf8, ErrorCorrectionLevel.Medium, 8);
                    // The QR payload is the URL with the code appended as a cbl-code query value,
                    // for example URL "U" and code "C" give "U?cbl-code=C".
                    BarcodeGenerator.GenerateImage(alexaURL + "?cbl-code=" + alexaCode, qrConfig, barcodeImageConfig);

                    if (qrCodeImage != null)
                    {
                        qrCodeImage.ResourceUrl = OnBoaridngUGFile.ALEXA_QRCODE_PATH;
                    }
                    qrCodeImage?.Reload();
                    qrCodeImage?.Show();

                    subTitleText.Text = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_SIGN_IN_WITH_AMZ_ACCOUNT + "\n" +
                                        string.Format(TextResources.Resources.TV_SID_PROMOTION_MIX_CAFEB_CURRENT_CODE_EXPIRES,
                                        GetTimeFormat(remaingTime));
                    subTitleTTSText = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_SIGN_IN_WITH_AMZ_ACCOUNT + "\n" +
                                        string.Format(TextResources.Resources.TV_SID_PROMOTION_MIX_CAFEB_CURRENT_CODE_EXPIRES,
                                        GetTimeFormatTTS(remaingTime));
                    // The URL and the code fill texts 2 and 4, between the two fixed instruction
                    // lines.
                    skinLayoutText_2.Text = alexaURL;
                    skinLayoutText_4.Text = alexaCode;

                    skinLayoutText_1.Show();
                    skinLayoutText_2.Show();
                    skinLayoutText_3.Show();
                    skinLayoutText_4.Show();
                    template.Update();
                }
                else
                {
                    if (qrCodeImage != null)
                    {
                        qrCodeImage.ResourceUrl = "";
                    }
                    qrCodeImage?.Reload();
                    qrCodeImage?.Hide();
                    skinLayoutText_1?.Hide();
                    skinLayoutText_2?.Hide();
                    skinLayoutText_3?.Hide();
                    skinLayoutText_4?.Hide();
                }
            }
            catch (Exception ex)
            {
                E($"error : " + ex.Message);
            }
        }

        /// <summary>
        /// Launches the Alexa client with the sender app id and the reply port name; the client's
        /// reply arrives in AlexaMessagePortCallback.
        /// </summary>
        void RequestAlexaCode()
        {
            List<ExtraDataItem> extraDataList = new List<ExtraDataItem>();
            extraDataList.Add(new ExtraDataItem("StartOOBELogin", "com.quavilor.tv.voice-instant-app"));
            extraDataList.Add(new ExtraDataItem("StartOOBELoginPort", "Request.Alexa.Code"));

            AppLauncher.LaunchApp("com.quavilor.tv.alexa-client", extraDataList);
            ret = true;
        }

        /// <summary>
        /// The reason string is only logged; the cancel is sent to the Alexa client only once a
        /// code has been requested.
        /// </summary>
        void RequestCancelOOBELogin(string reason)
        {
            if (ret == true)
            {
                E($"reason: " + reason);
                List<ExtraDataItem> extraDataList = new List<ExtraDataItem>();
                extraDataList.Add(new ExtraDataItem("CancelOOBELogin", "com.quavilor.tv.voice-instant-app"));

                AppLauncher.LaunchApp("com.quavilor.tv.alexa-client", extraDataList);
            }
        }

        /// <summary>
        /// Returning false stops the timer once any reply has arrived; otherwise the request is
        /// sent again and returning true keeps the 10-second timer running.
        /// </summary>
        bool ResendAlexaTimerCallback(object source, Timer.TickEventArgs e)
        {
            E($"receiveAlexaCallback : " + receiveAlexaCallback.ToString());
            if (receiveAlexaCallback)
            {
                return false;
            }
            RequestAlexaCode();
            resendAlexaTimer.Interval = 10000u;
            return true;
        }

        /// <summary>
        /// Callback function for MessagePort request from Alexa app
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AlexaMessagePortCallback(object sender, MessageReceivedEventArgs e)
        {
            E($"MessageReceived");
            try
            {
                if (e.Message == null)
                {
                    E($"Message is null");
                    return;
                }

                // Set before the count is checked, so even an empty or unrecognised message stops
                // the resend timer.
                receiveAlexaCallback = true;
                int Count = e.Message.Count;
                E($"Message Count : " + Count.ToString());

                if (Count == 0)
                {
                    E($"The message from alexa is unavailable, the count is 0.");
                    return;
                }

                if (Count == 1)
                {
                    string loginStatus;
                    if(!e.Message.TryGetItem("LOGIN_COMPLETE", out loginStatus))
                    {
                        return;
                    }

                    E($"loginStatus : " + loginStatus);
                    // Only "success" acts: the marker file that WhetherSkip checks is created
                    // once, completion is logged with "1", and the page advances; other statuses
                    // are only logged.
                    if (loginStatus.Equals("success"))
                    {
                        if (IsFileExist(OnBoaridngUGFile.ALEXA_LOGIN_SUCCESS_FILE) == false)
                        {
                            CreateFile(OnBoaridngUGFile.ALEXA_LOGIN_SUCCESS_FILE);
                        }
                        KPILogger.Instance.SendOnboardingLogQRCode("complete", clickButton.ToString(), "1");
                        PageController.Instance.MoveToNextPage();
                    }
                }
                else if (Count == 3)
                {
                    if(!e.Message.TryGetItem("ALEXA_CODE", out alexaCode))
                    {
                        return;
                    }

                    if (!e.Message.TryGetItem("ALEXA_CODE_REMAINING_TIME", out remaingTimeStr))
                    {
                        return;
                    }

                    if (!e.Message.TryGetItem("ALEXA_URL", out alexaURL))
                    {
                        return;
                    }
                    // Parsed with the invariant culture; a non-numeric value throws, is caught
                    // below, and leaves the loading spinner up with no code shown.
                    remaingTime = int.Parse(remaingTimeStr, CultureInfo.InvariantCulture);
                    E($"alexaCode : " + alexaCode + "remaingTime : " + remaingTime.ToString() + "alexaURL : " + alexaURL);
                    LoadingWidget.Instance.HideLoading();
                    // Focus returns to the main layout, since after an expiry it may still sit on
                    // the now-hidden "get a new code" button.
                    FocusManager.Instance.SetCurrentFocusView(mainLayout);
                    UpdateImageAndText(true);
                    // A fresh one-second countdown starts for each received code.
                    remainingTimer = new Timer(1000u);
                    remainingTimer.Tick += RemainingTimerCallback;
                    remainingTimer.Start();

                    // Spoken after UpdateImageAndText so that the URL and code texts read out are
                    // the new ones.
                    PlayTTS();
                }
            }
            catch (Exception ex)
            {
                E($"error:" + ex.Message);
            }
        }

        /// <summary>
        /// Shows the time first and decrements afterwards, so a code with 2 seconds left shows 2, 1
        /// and 0 on successive ticks, and the fourth tick sees -1 and stops.
        /// </summary>
        bool RemainingTimerCallback(object source, Timer.TickEventArgs e)
        {
            E($"remaingTime: " + remaingTime.ToString());
            // On expiry the code text is blanked, the button is shown and focused, and returning
            // false stops the timer.
            if (remaingTime < 0)
            {
                E($"remaingTime < 0");
                skinLayoutText_4.Text = "";
                // Removing the handler before adding it keeps a single subscription, however many
                // codes expire on this page.
                getNewCodeButton.KeyEvent -= GetNewCodeButton_KeyEvent;
                getNewCodeButton.KeyEvent += GetNewCodeButton_KeyEvent;
                getNewCodeButton.Show();
                template.Update();
                FocusManager.Instance.SetCurrentFocusView(getNewCodeButton);
                return false;
            }
            subTitleText.Text = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_SIGN_IN_WITH_AMZ_ACCOUNT + "\n" +
                                string.Format(TextResources.Resources.TV_SID_PROMOTION_MIX_CAFEB_CURRENT_CODE_EXPIRES,
                                GetTimeFormat(remaingTime));
            subTitleTTSText = TextResources.Resources.TV_SID_ASSISTANT_CAAPR_SIGN_IN_WITH_AMZ_ACCOUNT + "\n" +
                                string.Format(TextResources.Resources.TV_SID_PROMOTION_MIX_CAFEB_CURRENT_CODE_EXPIRES,
                                GetTimeFormatTTS(remaingTime));
            remaingTime--;
            // Returning true keeps the timer ticking every second.
            remainingTimer.Interval = 1000u;
            return true;
        }

        /// <summary>
        /// Return time format without spaces like eg. "09:59"
        /// </summary>
        /// <param name="nTime"></param>
        /// <returns></returns>
        string GetTimeFormatTTS(int nTime)
        {
            // Removes every space, so "09 : 59" becomes "09:59"; it depends on GetTimeFormat for
            // the digits.
            return GetTimeFormat(nTime).Replace(" ", "");
        }

        /// <summary>
        /// Return time format like eg. "09 : 59"
        /// </summary>
        /// <param name="nTime"></param>
        /// <returns></returns>
        string GetTimeFormat(int nTime)
        {
            string result = "";
            int nMinute = nTime / 60;
            int nSecond = nTime % 60;

            // In RTL the seconds are built first and the minutes appended, so the string reads in
            // the opposite order to LTR.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                if (nSecond < 10)
                {
                    result = "0" + nSecond.ToString();
                }
                else
                {
                    result = nSecond.ToString();
                }


                if (nMinute < 10)
                {
                    result = result + " : 0" + nMinute.ToString();
                }
                else if (nMinute == 10)
                {
                    result += " : 10";
                }
            }
            else
            {
                // For 10 minutes exactly (600 seconds) this branch gives "10", so the result is
                // "10 : 00".
                if (nMinute < 10)
                {
                    result = "0" + nMinute;
                }
                else if (nMinute == 10)
                {
                    result = "10";
                }


                if (nSecond < 10)
                {
                    result = result + " : 0" + nSecond;
                }
                else
                {
                    result = result + " : " + nSecond;
                }
            }
            return result;
        }

        /// <summary>
        /// Speaks only when the voice guide is on: in OOBE a "step X of Y" prefix is added, then
        /// the title, the TTS subtitle and the four skin texts, joined with commas.
        /// </summary>
        void PlayTTS()
        {
            if (AccessibilityControl.IsVoiceGuide() == true)
            {
                string ttsText = string.Empty;
                if (IsOOBE() == true)
                {
                    ttsText = string.Format($"{TextResources.Resources.TV_SID_MIX_STEP_OF}", ProgramControl.CurrentStepOfOnboardingUG, ProgramControl.TotalStepOfOnboardingUG) + ",";
                }
                ttsText += titleText.Text + "," + subTitleTTSText + " " + skinLayoutText_1.Text + "," + skinLayoutText_2.Text + "," + skinLayoutText_3.Text + "," + skinLayoutText_4.Text;
                // The TTS string list is cleared before the new text is added, so only this page's
                // text is played.
                InitTTSString();
                AddTTSString(ttsText, "");
                AccessibilityControl.PlayTTS();
            }
        }
    }
}
