/*
 * Runs the QR-code remote sign-in page. The constructor builds the widgets, and
 * RenderRemoteLoginContent places them in three columns: the QR cell with its expiry text, a
 * divider, and a right column with two buttons. Each show or refresh clears the view and starts a
 * loading animation plus a 2-second timer; when the timer fires, a user code is requested. When
 * the code arrives, a QR image is built from the URL and code, SSOBLEAdvSet is turned on, and the
 * expiry text and TTS are updated. Leaving the page depends on DeviceInfo.ForceLoginSupport and
 * wizard OOBE state: it either exits directly or first asks in a blocking popup.
 */
using CSAccount.Common_Util;
using static CSAccount.Common_Util.ActionHandler;
using static CSAccount.Common_Util.PageManager;
using static CSAccount.Common_Util.SSOServerResponse;
using CSAccount.Common_Util.Widget;
using CSAccount.Common_Util.Views;
using com.quavilor.tv.CSAccount.RemoteLogin;
using MyAccountTextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace CSAccount.RemoteLogin
{
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eRemoteLoginQRPage, ModuleLauncher.RemoteLoginQR_Signin, PageTemplateType.StackUp1_2)]
    class RemoteLoginQRPage : RemoteLoginCommon
    {
        /// <summary>
        /// Shared edge size for the loading frame, the image box and the QR cell, and also passed
        /// to SetImageData, so these all stay the same size.
        /// </summary>
        private static readonly int QrSize = 51;
        /// <summary>
        /// The frame handed to every new QRCreateWithLoading for its animation; it shares the QR
        /// cell with qrCodeImage.
        /// </summary>
        private readonly SSOLayout layout_QRLoading;
        private readonly SSOImageBox qrCodeImage;
        private readonly SSOTextBox qrCodeExpireText;
        private readonly SSOButtonText gotoRemoteControlButton;
        private readonly SSOButtonText gotoWebsiteButton;
        private readonly SSODivider dividerLine;
        /// <summary>
        /// Not readonly because RenderRemoteLoginContent assigns it; OnEnlargeMenuChanged checks it
        /// for null in case the content has not been rendered yet.
        /// </summary>
        private SSOLayout layout_right;
        private readonly string titleText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CDMAR_SING_IN_QUAVILOR_ACCOUNT;
        private readonly string subTitleText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CDJAN_SIGN_IN_CREATE_ACCOUNT_MOBILE;
        /// <summary>
        /// Replaced by each StartLoadingQRImage; StopLoadingQRImage stops whichever timer is
        /// currently held here.
        /// </summary>
        private SSOTimer qrStartGetTimer;
        /// <summary>
        /// Written by ShowQRCancelPopup and read inside the popup's handler, so the handler acts on
        /// the type from the most recent popup request.
        /// </summary>
        private PageCode qrCancelType;
        /// <summary>
        /// Recreated on each load and null until the first one, hence the null-conditional calls on
        /// it.
        /// </summary>
        private QRCreateWithLoading QRCreate;
        public RemoteLoginQRPage()
        {
            SSOLogger.Info("ID: " + viewID);
            // Max and min sizes equal the widget size, so the 1x51 divider cannot be stretched by
            // its layout.
            dividerLine = new SSODivider("DividerV") { WidgetSize = new WidgetSize(1, 51), MaxWidgetSize = new WidgetSize(1, 51), MinWidgetSize = new WidgetSize(1, 51) };

            gotoWebsiteButton = new SSOButtonText("C_ButtonBasicText_02") ;
            gotoWebsiteButton.Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_SEARCH_WEBSITE;
            gotoWebsiteButton.FocusAction = (View o) =>
            {
                SSOButtonText item = o as SSOButtonText;
                if (item != null)
                {
                    // The null-coalescing keeps PlayText non-null if the resource lookup returns
                    // null.
                    item.PlayText = MyAccountTextResources.MyAccountTextResources.Resources.UID_THIRD ?? "";
                    SetFocusItem(item);
                }
            };
            gotoWebsiteButton.ClickAction = OnClickWebsiteButton;
            gotoWebsiteButton.WidgetSize = new WidgetSize(51, 9);
            gotoWebsiteButton.IconUrl = SSOUtil.GetImageUrlInSSOResource("account_icon_web.svg");

            gotoRemoteControlButton = new SSOButtonText("C_ButtonBasicText_02");
            gotoRemoteControlButton.Text = MyAccountTextResources.MyAccountTextResources.Resources.COM_LFD_REMOTE_CONTROL;
            gotoRemoteControlButton.FocusAction = (View o) =>
            {
                SSOButtonText item = o as SSOButtonText;
                if (item != null)
                {
                    // The GetFirstInTts prefix is non-empty only while firstShow is still true;
                    // after that the spoken text begins with a space and then the step ordinal and
                    // section label.
                    item.PlayText =  GetFirstInTts()+" "+ MyAccountTextResources.MyAccountTextResources.Resources.UID_SECOND + ", " + MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBSEP_OTHER_WAYS_SIGN_IN;
                    SetFocusItem(item);
                }
            };
            gotoRemoteControlButton.ClickAction = OnClickRemoteControlButton;
            gotoRemoteControlButton.WidgetSize = new WidgetSize(51, 9);
            gotoRemoteControlButton.IconUrl = SSOUtil.GetImageUrlInSSOResource("account_icon_remote.svg");

            qrCodeExpireText = new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                PointSize = 28,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500,
                TextColorChip = OSDDefines.POINT1100,
                WidgetSize = new WidgetSize(62, 6),
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = SSOTextOverflow.Elipsis
            };

            layout_QRLoading = new SSOLayout(SSOLayoutTypes.Frame, SSOResizePolicy.AllShrink, SSOResizePolicy.AllShrink)
            {
                AutoResize = false,
                WidgetSize = new WidgetSize(QrSize, QrSize)
            };
            qrCodeImage = new SSOImageBox() { WidgetSize = new WidgetSize(QrSize, QrSize) };

            // Down-key chain: remote control button, then website button, then the inherited
            // cancelButton.
            FocusSet.SetWidgetFocusManual(gotoRemoteControlButton, gotoWebsiteButton, View.FocusDirection.Down);
            FocusSet.SetWidgetFocusManual(gotoWebsiteButton, cancelButton, View.FocusDirection.Down);
        }

        /// <summary>
        /// Exits without a confirmation popup, using the same branching as the popup's Yes handler.
        /// For Next_Page it calls base.RightKeyClickHandlerInOOBE rather than the override below.
        /// The override, outside force-login, goes back through ActionWhenExitCurrentPage and would
        /// lead here again. Otherwise, the PageBack callback with ExitType.WizardC is used only
        /// when the page was launched alone in a wizard OOBE.
        /// </summary>
        private void BackFromQRPage(PageCode type)
        {
            SSOLogger.Info("PopupBackEventType.Button1Click");
            PageExitCB callback = null;
            ExitType exitType = ExitType.Normal;
            if (type == PageCode.Next_Page)
            {
                StopLoadingQRImage();
                base.RightKeyClickHandlerInOOBE();
            }
            else
            {
                if (isLaunchAloneInOOBE && bIsWizardOOBE)
                {
                    callback = PageBack;
                    exitType = ExitType.WizardC;
                }
                BackToPrevPage(callback, exitType);
            }
        }

        private void ShowQRCancelPopup(bool isCancelClick, PageCode type)
        { 
            // Blocking yes/no popup with No focused by default, so an accidental confirm does not
            // leave the page.
            SSOLogger.Start($"isCancelClick:{isCancelClick}, type:{type}, ID: {viewID}");
            qrCancelType = type;
            backPopup = new PopupView(PopupLevel.Blocking)
            {
                MessageText = isForCreate ? MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_SING_UP_COMPLETE_CANCEL : MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_SIGN_IN_COMPLETE_WANT_TO_CANCEL,
                ButtonText = new string[] { MyAccountTextResources.MyAccountTextResources.Resources.SID_YES, MyAccountTextResources.MyAccountTextResources.Resources.SID_NO},
                FocusedIndex = PopupButtonType.No,
                PopupBackEvent = (backType, popupInfo) =>
                {
                    SSOLogger.Info($"Button back: {backType}");
                    // Logged for every way the popup closes, including No, before the choice is
                    // checked.
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.RemoteLogin, isCancelClick ? KPIConst.CANCEL_U : KPIConst.EX, isForCreate ? KPIConst.SU : KPIConst.SI);
                    if (PopupBack.IsButton1Click(backType))
                    {
                        SSOLogger.Info("PopupBackEventType.Button1Click");
                        PageExitCB callback = null;
                        ExitType exitType = ExitType.Normal;
                        if (qrCancelType == PageCode.Next_Page)
                        {
                            StopLoadingQRImage();
                            base.RightKeyClickHandlerInOOBE();
                        }
                        else
                        {
                            if (isLaunchAloneInOOBE && bIsWizardOOBE)
                            {
                                callback = PageBack;
                                exitType = ExitType.WizardC;
                            }
                            BackToPrevPage(callback, exitType);
                        }
                    }
                    else
                    {
                        SSOLogger.Info("PopupBackEventType.Button2Click");
                        // On No the page stays and focus returns to its last item; the loading or
                        // timer state is left as it was.
                        EnableAndSetLastFocus();
                    }
                },
            }.CreatePopup();
        }

        /// <summary>
        /// Used before a new code is fetched: stops the pending timer and animation, hides the old
        /// QR image and clears its expiry text.
        /// </summary>
        protected override void HideRemoteLoginViewWhenRefresh()
        {
            SSOLogger.Start();
            StopLoadingQRImage();
            qrCodeImage.Hide();
            qrCodeExpireText.SetText("");
        }

        protected override void UpdateRemoteLoginTimeExpireInfo(string text)
        { 
            string qrExpireText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_PYMENT_WEBPORTAL_42704_STRING_32;
            // The resource string carries a format placeholder that the minutes text from
            // SSOUtil.GetExpireTextString fills.
            qrExpireText = string.Format(qrExpireText, text);
            qrCodeExpireText.SetText(qrExpireText);
        }

        protected override void ActionWhenHideCurrentPage()
        {
            SSOLogger.Start();
            // Counterpart of the TurnOn in UpdateAndShowLayoutAfterGetAuthCode.
            SSOBLEAdvSet.TurnOff();
        }

        protected override void ActionWhenExitCurrentPage(bool isCancelClick, PageCode type)
        {
            SSOLogger.Start();
            // Decision table. With force-login in a wizard, a cancel click moves forward and
            // anything else sends "PREV_KEY"; outside the wizard the popup is shown. Without
            // force-login in a wizard, exit happens at once with no popup; outside it the popup is
            // shown.
            if (DeviceInfo.ForceLoginSupport)
            {
                if (bIsWizardOOBE)
                {
                    if (isCancelClick)
                    {
                        base.RightKeyClickHandlerInOOBE();
                    }
                    else
                    {
                        SendResponseToSSOUGInOOBE("PREV_KEY");
                    }
                }
                else
                {
                    ShowQRCancelPopup(isCancelClick, type);
                }
            }
            else
            {
                // Only in a wizard is Normal_Page promoted. For example, a wizard exit with
                // Normal_Page becomes Next_Page, so BackFromQRPage stops loading and moves forward
                // instead of going back.
                PageCode pageType = bIsWizardOOBE && (type == PageCode.Normal_Page) ? PageCode.Next_Page : type;
                if (bIsWizardOOBE)
                {
                    BackFromQRPage(pageType);
                }
                else
                {
                    ShowQRCancelPopup(isCancelClick, pageType);
                }
            }
        }

        protected override void RenderRemoteLoginTitle()
        {
            SSOLogger.Start();
            RenderLogoTitleArea(titleText, subTitleText);
        }

        protected override void UpdateAndShowLayoutAfterGetAuthCode(RemoteLoginUserCodeResponse userCodeResponse)
        {
            SSOLogger.Start();

            // A null response leaves the view unchanged. Any exception inside is logged and
            // swallowed, so the view can stay partly updated.
            if (userCodeResponse != null)
            {
                try
                {
                    SSOBLEAdvSet.TurnOn();
                    // For example, Url "u/" and UserCode "AB12" give "u/AB12"; a non-empty
                    // DeviceName then appends "?modelName=" plus the URL-encoded name.
                    string QrCodeUrl = userCodeResponse.Url + userCodeResponse.UserCode;
                    string modelName = DeviceInfo.DeviceName;
                    if (!string.IsNullOrEmpty(modelName))
                    {
                        QrCodeUrl = QrCodeUrl + @"?modelName=" + SSOUtil.UrlEncode(modelName);
                    }
                    SSOLogger.Info("url : " + QrCodeUrl);
                    qrCodeImage.SetImageData(QrCodeUrl, QrSize);
                    string sExpiryinMin, sExpiryinSec;
                    // Returns the minutes text, shown on screen, and gives the seconds text
                    // through out, which is used only for the TTS announcement.
                    sExpiryinMin = SSOUtil.GetExpireTextString(userCodeResponse.Expiryinsec, out sExpiryinSec); ;
                    UpdateRemoteLoginTimeExpireInfo(sExpiryinMin);
                    string ttsExpiryin = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_MIX_CDJAN_CODE_EXPIRES_MIN_QR_CODE_GENRATED, sExpiryinSec);
                    TtsWrapper.GetInstance().Play(ttsExpiryin, false, true);
                }
                catch (System.Exception ex)
                {
                    SSOLogger.Err($"{ex.GetType()} {ex.Message}");
                }
            }
        }


        /// <summary>
        /// Builds the spoken page introduction only once. While firstShow is true it concatenates
        /// steps, title, ordinal and subtitle, then clears the flag, so every later call returns an
        /// empty string.
        /// </summary>
        private string GetFirstInTts()
        {
            SSOLogger.Start();
            string str = string.Empty;
            if (firstShow)
            {
                str += GetStepsTextInOOBE() + TemplateTitleText + ", " + MyAccountTextResources.MyAccountTextResources.Resources.UID_FIRST + ", " + TemplateSubTitle1Text;
                firstShow = false;
            }
            return str;
        }

        /// <summary>
        /// The attribute binds this handler to both account-blocked error popups; whichever button
        /// closed them, the code is refreshed: the view is hidden and a new code is requested.
        /// </summary>
        [ErrorPopupType(PopupType.SSOErrorAccountBlocked, PopupType.SSOErrorAccountBlockedMildLevel)]
        public void ErrorActionFor148(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Start("Select refresh user code..");
            HideRemoteLoginViewWhenRefresh();
            ActionWhenGetNewCode();
        }

        /// <summary>
        /// Top padding of the right column: 4 when enlarged, else 0.
        /// </summary>
        static int GetLayoutRightTopPadding(bool enlarge) => enlarge ? 4 : 0;

        protected override void OnEnlargeMenuChanged(object obj)
        {
            SSOLogger.Start($"{obj}");
            // Ignores non-bool payloads and calls made before the right column exists.
            if (layout_right != null && obj is bool)
            {
                var enlarge = (bool)obj;
                layout_right.TopPadding = GetLayoutRightTopPadding(enlarge);
                layout_right.UpdateLayout();
            }
        }

        protected override void RenderRemoteLoginContent()
        {
            SSOLogger.Start();
            var layout = new SSOLayout(SSOLayoutTypes.Flex, SSOResizePolicy.Fixed, SSOResizePolicy.Fixed);
            // Left column, fixed at 79x61. It stacks the QR cell over the expiry text; the loading
            // frame and qrCodeImage share that QR cell over a faint dark background.
            layout["Layout_QR"] = new SSOLayout(SSOLayoutTypes.Frame, SSOResizePolicy.AllShrink, SSOResizePolicy.AllShrink, SSOAlignType.Center, 1, new SSOPadding { Top = 3 }) { WidgetSize = new WidgetSize(79, 61), MaxWidgetSize = new WidgetSize(79, 61), MinWidgetSize = new WidgetSize(79, 61),
                ["QRLayout"] = new SSOLayout(SSOLayoutTypes.RowFlex, SSOResizePolicy.AllShrink, SSOResizePolicy.AllShrink) { WidgetSize = new WidgetSize(QrSize, QrSize), MaxWidgetSize = new WidgetSize(QrSize, QrSize), MinWidgetSize = new WidgetSize(QrSize, QrSize), BackgroundColor = new Color(0f, 0f, 0f, 0.05f),
                    ["QRLayout"] = layout_QRLoading,
                    ["QrCodeImage"] = qrCodeImage
                },
                ["QrCodeExpires"] = qrCodeExpireText
            };
            layout["Layout_Divider"] = new SSOLayout(SSOLayoutTypes.Flex, SSOResizePolicy.AllShrink, SSOResizePolicy.AllShrink, SSOAlignType.Top, 1, new SSOPadding { Top = 3 }) { WidgetSize = new WidgetSize(1, 61), MaxWidgetSize = new WidgetSize(1, 61), MinWidgetSize = new WidgetSize(1, 61),
                ["I_DividerV"] = dividerLine
            };
            // The reference is kept in layout_right so enlarge changes can later replace its
            // initial top padding of 10 with 4 or 0.
            layout["Layout_Right"] = layout_right = new SSOLayout(SSOLayoutTypes.Frame, SSOResizePolicy.AllShrink, SSOResizePolicy.AllShrink, SSOAlignType.TopLeft, 2, new SSOPadding { Left = 14, Top = 10 }) { WidgetSize = new WidgetSize(79, 61), MaxWidgetSize = new WidgetSize(79, 61), MinWidgetSize = new WidgetSize(79, 61),
                ["Label_OtherWay"] = new SSOTextBox("C_TextBoxMultiLine_01", false) { Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBSEP_OTHER_WAYS_SIGN_IN, PointSize = 24, TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400, TextColorChip = OSDDefines.WHITE180,WidgetSize = new WidgetSize(51, 10), HorizontalAlign = HorizontalAlignment.Center, VerticalAlign = VerticalAlignment.Bottom, MultiLine = true},
                ["Layout_ButtonArea"] = new SSOLayout(SSOLayoutTypes.Frame, SSOResizePolicy.AllShrink, SSOResizePolicy.AllShrink, SSOAlignType.Bottom) { WidgetSize = new WidgetSize(51, 21), MaxWidgetSize = new WidgetSize(51, 21), MinWidgetSize = new WidgetSize(51, 21),
                    ["gotoRemoteControlButton"] = gotoRemoteControlButton,
                    ["gotoWebsiteButton"] = gotoWebsiteButton
                }
            };
            AddLayoutToTemplateBody(layout);
            // The image stays hidden until a code is fetched; the loading frame is what shows in
            // the meantime.
            qrCodeImage.Hide();
            SSOLogger.End();
        }

        protected override void RightKeyClickHandlerInOOBE()
        {
            SSOLogger.Start();
            // With force-login this defers to the base. Otherwise the right key acts only when
            // SSOUtil.IsLaunchByWizard is true, where it exits forward through
            // ActionWhenExitCurrentPage and BackFromQRPage to base.RightKeyClickHandlerInOOBE; in
            // every other case it does nothing.
            if (DeviceInfo.ForceLoginSupport)
            {
                base.RightKeyClickHandlerInOOBE();
            }
            else
            {
                if (SSOUtil.IsLaunchByWizard())
                {
                    ActionWhenExitCurrentPage(false, PageCode.Next_Page);
                }
            }
        }

        /// <summary>
        /// Requests the token, focuses the button, logs the KPI event with sign-up or sign-in, then
        /// opens the web flow with isForCreate.
        /// </summary>
        private void OnClickWebsiteButton(object sender)
        {
            SSOLogger.Start();
            DeviceInfo.RequestSSOAtokenForLogin();
            SetFocusItem(gotoWebsiteButton);
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.RemoteLogin, KPIConst.URL, isForCreate ? KPIConst.SU : KPIConst.SI);
            RemoteLoginLauncher.LauncherWeb(isForCreate);
        }

        /// <summary>
        /// Switches to the remote-control sign-in page and passes isForCreate as ExtInfo; if no
        /// Signin launcher is registered, the null-conditional call does nothing.
        /// </summary>
        private void OnClickRemoteControlButton(object sender)
        {
            SSOLogger.Start();
            SetFocusItem(gotoRemoteControlButton);
            DeviceInfo.RequestSSOAtokenForLogin();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.RemoteLogin, KPIConst.RCU, isForCreate ? KPIConst.SU : KPIConst.SI);
            Modules.GetLauncher(ModuleLauncher.Signin)?.LauncherInner(new ModuleLauncherInput { Page = ModulePages.RemoteLoginPage, ExtInfo = isForCreate });
            SSOLogger.End();
        }

        /// <summary>
        /// Sequence: stop the base polling timer, start a fresh loading animation, then wait 2
        /// seconds before asking for a user code. On success the animation stops before
        /// OnUserCodeGetCB; on failure OnNetworkErrDataReady stops it.
        /// </summary>
        private void StartLoadingQRImage()
        {
            SSOLogger.Start();
            StopPollingTimer();
            QRCreate = new QRCreateWithLoading(layout_QRLoading);
            QRCreate.StartLoading();

            qrStartGetTimer = new SSOTimer
            {
                Name = System.DateTime.Now.ToString(),
                ExpiredTime = 2,
                ActionInTimerExpire = (o) =>
                {
                    try
                    {
                        SSOLogger.Info("after 2 second then get user code really");
                        QRCreate?.GetUserCode((obj) =>
                        {
                            QRCreate?.Stop();
                            SSOLogger.Info("Update QR image in RemoteQR page");
                            OnUserCodeGetCB(obj);
                        }, OnNetworkErrDataReady);
                    }
                    catch (System.Exception ex)
                    {
                        SSOLogger.Err($"{ex.Message} : {ex.StackTrace}");
                    }
                }
            };
            qrStartGetTimer.StartTimer();
        }

        protected override void OnNetworkErrDataReady(object obj)
        {
            SSOLogger.Start();
            // Stops the animation first so it does not keep running behind the base error
            // handling.
            QRCreate?.Stop();
            base.OnNetworkErrDataReady(obj);
        }
        protected override void ActionWhenGetNewCode()
        {
            SSOLogger.Start();
            // After restarting the load, focus moves to cancelButton. SetFocusItem's result may be
            // null, hence the null-conditional EnableAndSetLastFocus.
            StartLoadingQRImage();
            if (cancelButton != null)
            {
                SetFocusItem(cancelButton)?.EnableAndSetLastFocus();
            }
        }
        /// <summary>
        /// Can run before any load has started, because both fields are reached through
        /// null-conditionals; failures are only logged.
        /// </summary>
        private void StopLoadingQRImage()
        {
            SSOLogger.Start();
            try
            {
                qrStartGetTimer?.StopTimer();
                QRCreate?.Stop();
            }
            catch (System.Exception ex)
            {
                SSOLogger.Err($"{ex.Message} : {ex.StackTrace}");
            }
        }
        protected override void ShowRemoteLoginView()
        {
            SSOLogger.Start();
            DeviceInfo.CheckEnforceLoginUserFirstExperience();
            // Records whether this run is the create or the sign-in variant of the QR flow.
            SSOUtil.SetSSOProcessVconf(isForCreate ? ModuleLauncher.RemoteLoginQR_Create.ToString() : ModuleLauncher.RemoteLoginQR_Signin.ToString());
            // The divider is visible only in landscape; UpdateView applies the same rule again on
            // later updates.
            if (bIsLandscape)
            {
                dividerLine.Show();
            }
            else
            {
                dividerLine.Hide();
            }
            qrCodeExpireText.SetText("");
            HideRemoteLoginViewWhenRefresh();
            // The return value is discarded; this call's effect is clearing firstShow.
            GetFirstInTts();
            StartLoadingQRImage();
            // The remote control button gets focus only when nothing is focused yet, so existing
            // focus is kept across re-shows.
            if (GetFocusItem() == null)
            {
                SetFocusItem(gotoRemoteControlButton);
            }
        }
        protected override void UpdateView(NavigateInfo navigateInfo = null)
        {
            if (bIsLandscape)
            {
                dividerLine?.Show();
            }
            else
            {
                dividerLine?.Hide();
            }
            // The base is always given null, whatever navigateInfo was passed in.
            base.UpdateView(null);
        }

        public override void HideView()
        {
            // Stops the timer and animation before hiding, so no user-code request starts while
            // the page is hidden.
            StopLoadingQRImage();
            base.HideView();
        }

        protected override System.Collections.Generic.List<View> ComponentLeftKeyHandleInOOBE()
        {
            // The left-key list is fixed to the cancel button and both option buttons.
            return new System.Collections.Generic.List<View>() { cancelButton, gotoRemoteControlButton, gotoWebsiteButton };
        }

        protected override System.Collections.Generic.List<View> ComponentRightKeyHandleInOOBE()
        {
            // When getNewCodeButton exists and is enabled, it replaces cancelButton. For example,
            // that gives [gotoRemoteControlButton, gotoWebsiteButton, getNewCodeButton].
            System.Collections.Generic.List<View> views = new System.Collections.Generic.List<View>() { cancelButton, gotoRemoteControlButton, gotoWebsiteButton };
            if (getNewCodeButton != null && !getNewCodeButton.Disabled)
            {
                views.Add(getNewCodeButton);
                views.Remove(cancelButton);
            }
            return views;
        }
    }
}
