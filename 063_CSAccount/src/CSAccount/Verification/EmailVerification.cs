/*
 * Runs a page that asks the logged-in account to confirm itself by email and shows the account
 * icon, the account id, a message and the Send and Cancel buttons. Once the push service is ready,
 * Send creates a random 32-character state and asks the view model to send an email that carries
 * it. Each push notification reaches OnVerificationReady, which encrypts the stored state with
 * SimpleEncrypt and compares it with the pushed string. On a match, a normal launch calls back to
 * the previous page with success. A switch-account launch instead switches account and exits, or
 * re-logs in through the view model. _RenderView reads the caller's callback, toast flag and
 * launch type and connects the push service, whose state changes come back to OnPushReadyReady;
 * stateForRequest and sendMailPopup are shared across these callbacks.
 */
using System;
using System.Linq;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using CSAccount.Common_Util.Widget;
using Tizen.Security.SecureRepository.Crypto;
using CSAccount.Common_Util.Views;
using Tizen.TV.FLUX.Component;
using CSAccount.Common_Util;

namespace CSAccount.Verification
{
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eEmailVerification, ModuleLauncher.Verification, PageTemplateType.StackUp1_2)]
    internal class EmailVerification : FluxBaseView
    {
        /// <summary>
        /// ViewModel 实例
        /// </summary>
        private readonly EmailVerificationModel viewModel;

        /// <summary>
        /// Continue message formatted with the account id; it is shown in the body and also read by
        /// the first TTS announcement.
        /// </summary>
        private readonly String messageInfo;

        /// <summary>
        /// Both buttons are built in the constructor so that RenderLayouts can place them and the
        /// focus and popup handlers can refer to them before rendering.
        /// </summary>
        private readonly SSOButtonText sendMailButton;
        private readonly SSOButtonText cancelButton;

        /// <summary>
        /// Cleared by InitFirstInTts, so the long introduction is spoken only the first time the
        /// send button gains focus.
        /// </summary>
        private bool firstShow = true;

        private readonly string accountId;
        private readonly string accountIcon;
        /// <summary>
        /// State sent with the latest email. It is replaced on every send or resend, so a
        /// notification that answers an older email no longer matches. OnVerificationReady ignores
        /// notifications while it is null.
        /// </summary>
        private String stateForRequest = string.Empty;

        /// <summary>
        /// Defaults to true and is overridden by Param1 in _RenderView; it decides whether a toast
        /// follows a successful verification.
        /// </summary>
        private bool needShowToast = true;

        /// <summary>
        /// Comes from Param2 through an "as string" cast, so a non-string parameter leaves null,
        /// which matches none of the switch-account keys.
        /// </summary>
        private string launchType = string.Empty;

        /// <summary>
        /// Caller's exit callback from the page parameters. It is passed to BackToPrevPage on
        /// success and invoked directly with BACKUSERACTIONCANCEL when the user exits.
        /// </summary>
        private PageManager.PageExitCB verificationCB;

        /// <summary>
        /// Makes _DestroyView run its teardown once, so the view model is disposed and the push
        /// service disconnected only a single time.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Reads the login account when the page is constructed, so the id and icon shown are the
        /// ones current at that moment.
        /// </summary>
        public EmailVerification()
        {
            SSOLogger.Info("ID: " + viewID);
            this.viewModel = new EmailVerificationModel(viewID);

            accountId = AccountInfo.LoginAccount.LoginId;
            accountIcon = AccountInfo.LoginAccount.UserIcon;

            messageInfo = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_MIX_DONOT_HAVE_PW_ACCOUNT_CONTINUE_MSG, accountId);

            // Registers the notification and state-change callbacks before rendering, so push
            // events raised while connecting in _RenderView already reach this page.
            viewModel.AddPushServiceNotificationCB(OnVerificationReady).AddPushServiceStateChangeCB(OnPushReadyReady);

            sendMailButton = new SSOButtonText("C_ButtonBasicText_01", false)
            {
                Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_SEND_EMAIL,
                WidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                MaxWidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                FocusAction = (o) => { if(o is SSOButtonText telView) { telView.PlayText = InitFirstInTts(); SetFocusItem(telView); }; },
                ClickAction = SendMailButton_OnClickEvent
            };
            cancelButton = new SSOButtonText("C_ButtonBasicText_01", false)
            {
                Text = MyAccountTextResources.MyAccountTextResources.Resources.SID_CANCEL,
                WidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                MaxWidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                FocusAction = SetFocusGained,
                ClickAction = CancelButton_OnClickEvent
            };
        }

        /// <summary>
        /// Push state-change callback. It stops the loading started in _RenderView or by the retry
        /// popup, then either offers a retry or enables and focuses the send button.
        /// </summary>
        private void OnPushReadyReady(object obj)
        {
            SSOLogger.Info("");
            StopLoading();
            if (!viewModel.PushIsReady)
            {
                PushServiceRegisterPopup();
                return;
            }
            SetFocusItem(sendMailButton).EnableAndSetLastFocus();
        }

        /// <summary>
        /// Returns to the previous page and hands the result type and string to the caller's
        /// callback.
        /// </summary>
        private void VerificationCallBackInvoke(ExitType type, string res)
        {
            SSOLogger.Start("");
            BackToPrevPage(verificationCB, type, res);
        }

        /// <summary>
        /// Builds a level-2 popup that does not auto-hide. Retry shows loading and registers the
        /// push service again, and the resulting state change comes back through OnPushReadyReady,
        /// which stops the loading. Cancel or back returns focus to the send button.
        /// </summary>
        private void PushServiceRegisterPopup()
        {
            PopupView popupView = new PopupView(PopupLevel.POPUP_LEVEL_2);

            popupView.MessageText = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK, "Push Service");
            popupView.ButtonText = new String[] { MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_RETRY, MyAccountTextResources.MyAccountTextResources.Resources.SID_CANCEL };
            popupView.NeedAutoHide = false;

            popupView.PopupBackEvent = (backType, popupInfo) =>
            {
                if (PopupBack.IsButton1Click(backType))
                {
                    SSOLogger.Info("PopupBackEventType.Button1Click");
                    PlayLoading();
                    PushService.Instance.RegisterPushService();
                }
                else
                {
                    SSOLogger.Info("PopupBackEventType.Button2Click/XF86Back");
                    SetFocusItem(sendMailButton).EnableAndSetLastFocus();
                }
            };

            popupView.CreatePopup();
        }

        /// <summary>
        /// Derives both the AES key and the IV from the SHA-256 string of the text itself:
        /// characters 0–31 become the key and 32–43 the IV, each UTF-8 encoded. The hash string
        /// must therefore have at least 44 characters, or Substring throws. Because key and IV
        /// depend only on the text, the same input always yields the same Base64 output, which lets
        /// OnVerificationReady compare results. The result is the empty string if encryption
        /// throws.
        /// </summary>
        private static string SimpleEncrypt(string text)
        {
            string result = string.Empty;
            string sha256Str = SSOUtil.SHA256(text);

            string key = sha256Str.Substring(0, 32);
            string iv = sha256Str.Substring(32, 12);
            byte[] keyValue = Encoding.UTF8.GetBytes(key);
            byte[] ivValue = Encoding.UTF8.GetBytes(iv);
            var cipherParams = new AesGcmCipherParameters
            {
                IV = ivValue,
                TagLength = 96


            };
            Cipher cipher = new Cipher(cipherParams);

            string alias = "aes_gcm_private_alias";
            Tizen.Security.SecureRepository.Key aliasKey = new Tizen.Security.SecureRepository.Key(keyValue, Tizen.Security.SecureRepository.KeyType.Aes, null);
            // Save can fail when the fixed alias is still stored. The catch removes it and saves
            // once more, and a second failure is not caught here.
            try
            {
                Tizen.Security.SecureRepository.KeyManager.Save(alias, aliasKey, new Tizen.Security.SecureRepository.Policy());
            }
            catch (Exception ex)
            {
                SSOLogger.Err("Save failed, try to remove and create again : " + ex.Message);
                Tizen.Security.SecureRepository.Manager.RemoveAlias(alias);
                Tizen.Security.SecureRepository.KeyManager.Save(alias, aliasKey, new Tizen.Security.SecureRepository.Policy());
            }
            // An encryption failure is only logged and leaves result empty. The finally block
            // removes the alias in every case, so the key is never left behind under that name.
            try
            {
                result = Convert.ToBase64String(cipher.Encrypt(alias, null, Encoding.UTF8.GetBytes(text)));
                SSOLogger.Info("AesGcmCipherParameters : " + result);
            }
            catch (Exception ex)
            {
                SSOLogger.Err("cipher.Encrypt " + ex.Message);
            }
            finally
            {
                SSOLogger.Info("remove key alias from DB");
                Tizen.Security.SecureRepository.Manager.RemoveAlias(alias);
            }
            return result;
        }
        /// <summary>
        /// Push-notification callback that completes verification when the pushed string equals
        /// SimpleEncrypt of the current state.
        /// </summary>
        private void OnVerificationReady(object obj)
        {
            if (stateForRequest == null)
            {
                SSOLogger.Info("ignore old email verification for state");
                return;
            }
            // Payloads that are not strings are dropped without any log or KPI event.
            string receivedState = obj as string;
            if (receivedState != null)
            {
                if (SimpleEncrypt(stateForRequest) == receivedState)
                {
                    SSOLogger.Info("get same state");
                    // Only the three switch-account launch types take this branch; every other
                    // launch type, including null, finishes as a plain verification.
                    if (launchType == Common_Data.KEY_SWITCHACCOUNT ||
                    launchType == Common_Data.KEY_SWITCHACCOUNT_ACCOUNTLIST || launchType == Common_Data.KEY_SWITCHACCOUNT_BY_API)
                    {
                        SSOLogger.Info("email verify succeeded, switch account");
                        // The token switch reports an int result: it hides the sent popup, shows a
                        // client error for any non-zero code and exits the app on zero. A false
                        // return falls back to the view model's AccountSwitch, whose response goes
                        // to OnReLoginReady.
                        if (!RequestManager.Instance.AccountSwitchWithToken(AccountInfo.LoginAccount.LoginId, AccountInfo.LoginAccount.UserToken,
                            (switchRes) =>
                            {
                                SSOLogger.Info($"{switchRes}");
                                if (switchRes is int ssoRes)
                                {
                                    sendMailPopup?.HidePopup();
                                    if (ssoRes != 0)
                                    {
                                        SSOPopupUtil.ShowClientErrorPopup(ssoRes);
                                        return;
                                    }
                                    SSOUtil.AppExit();
                                }
                            }))
                        {
                            SSOLogger.Info("AccountSwitchWithToken by Sso API failed, seems 2022 Trunk");
                            viewModel?.AccountSwitch(AccountInfo.LoginAccount.LoginId, AccountInfo.LoginAccount.UserToken, OnReLoginReady);
                        }

                    }
                    else
                    {
                        // Plain verification: it logs KPI success, hides the sent popup, shows the
                        // toast only when needShowToast is set and leaves with
                        // VERIFICATIONSUCCESS.
                        SSOLogger.Info("email verify finished");
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.EVENT_VERIFY_SUCCESS);
                        if (sendMailPopup != null)
                        {
                            sendMailPopup.HidePopup();
                        }
                        if (needShowToast)
                        {
                            SSOUtil.LaunchSystemToast(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_VERIFICATION_COMPLETE);
                        }
                        SSOKPILog.Instance.OnExitPage(false);
                        VerificationCallBackInvoke(ExitType.VERIFICATIONSUCCESS, Common_Data.VERIFICATIONSUCCESS);
                    }
                }
                else
                {
                    // A mismatch, such as a reply to an older email, is logged as a timeout
                    // failure and the page stays open for another try.
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.EVENT_VERIFY_FAIL, KPIConst.TIMEOUT);
                }
            }
        }

        /// <summary>
        /// Send-email callback. It stops loading, refocuses the send button, hands the view model's
        /// error code to errorHandler on "fail", and otherwise shows the sent popup and keeps it in
        /// sendMailPopup so later callbacks can hide it.
        /// </summary>
        private void OnCheckEmailSendReady(object obj)
        {
            SSOLogger.Start("");
            StopLoading(false);
            SetFocusItem(sendMailButton);

            if (viewModel.Result == "fail")
            {
                errorHandler.ErrorHandler($"{viewModel.ErrorCode}", this);
                return;
            }

            sendMailPopup = new PopupView()
            {
                TitleText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_EMAIL_VERIFICATION_SENT,
                MessageText = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_MIX_LINK_VERIFY_RESET_ACCOUNT_CHECK_EMAIL, accountId),
                ButtonText = new string[] { MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_RESEND_EMAIL, MyAccountTextResources.MyAccountTextResources.Resources.SID_CANCEL },
                PopupBackEvent = (backType, popupInfo) =>
                {
                    SSOLogger.Start("");
                    if (PopupBack.IsButton1Click(backType))
                    {
                        SSOLogger.Info("PopupBackEventType.Button1Click");
                        PlayLoading();
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.EVENT_VERIFY_FAIL, KPIConst.RESENT);
                        // Resending replaces the state before the request, so only a notification
                        // answering this newest email can match.
                        stateForRequest = SSOUtil.RadomStrings(32);
                        viewModel?.SendEmail(viewModel.PushServiceRegId, stateForRequest, OnCheckEmailSendReady);
                    }
                    else
                    {
                        SSOLogger.Info("PopupBackEventType.XF86Back");
                        // Any non-Resend close counts as a failure, tagged TIMEOUT if the popup
                        // timed out and CANCEL otherwise, and focus is restored.
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.EVENT_VERIFY_FAIL, PopupBack.IsTimeout(backType) ? KPIConst.TIMEOUT : KPIConst.CANCEL);
                        EnableAndSetLastFocus();
                    }
                }
            }.CreatePopup();
        }


        /// <summary>
        /// Response to the fallback AccountSwitch. An empty response, or a parsed Stat other than
        /// "ok", hides the popup and restores focus. "ok" finishes with VERIFYSUCCSSANDSWITCH and
        /// passes the raw response string to the caller.
        /// </summary>
        private void OnReLoginReady(object obj)
        {
            String res = obj as string ?? string.Empty;
            if (string.IsNullOrEmpty(res))
            {
                SSOLogger.Err("faild to get response for OnReLoginReady");
                sendMailPopup?.HidePopup();
                EnableAndSetLastFocus();
                return;
            }
            SSOLogger.Info("res : " + res);
            SSOServerResponse.UserLoginResponse resObj = SSOServerResponse.UserLoginResponse.GetResult(res);
            if ("ok".Equals(resObj?.Stat))
            {
                SSOLogger.Info("Account relogin succeeded");
                sendMailPopup?.HidePopup();
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.EVENT_VERIFY_SUCCESS);
                if (needShowToast)
                {
                    SSOUtil.LaunchSystemToast(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_VERIFICATION_COMPLETE);
                }
                SSOKPILog.Instance.OnExitPage(false);
                VerificationCallBackInvoke(ExitType.VERIFYSUCCSSANDSWITCH, res);
            }
            else
            {
                sendMailPopup?.HidePopup();
                EnableAndSetLastFocus();
            }
        }

        /// <summary>
        /// Sending needs the push registration id, so when push is not ready the retry popup
        /// appears instead of a request. Each click creates a fresh 32-character state.
        /// </summary>
        private void SendMailButton_OnClickEvent(object sender)
        {
            SSOLogger.Info("");
            SetFocusItem(sendMailButton);
            if (!viewModel.PushIsReady)
            {
                PushServiceRegisterPopup();
                return;
            }
            PlayLoading();
            stateForRequest = SSOUtil.RadomStrings(32);
            viewModel?.SendEmail(viewModel.PushServiceRegId, stateForRequest, OnCheckEmailSendReady);
        }

        /// <summary>
        /// Logs a CANCEL reason before asking the user to confirm leaving.
        /// </summary>
        private void CancelButton_OnClickEvent(object sender)
        {
            SSOLogger.Info("");
            SetFocusItem(cancelButton);
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.EVENT_VERIFY_CANCEL, KPIConst.CANCEL);
            ShowExitPopup();
        }

        /// <summary>
        /// Exit leaves the page first and then invokes the callback with BACKUSERACTIONCANCEL and
        /// an empty result; the other choice only restores focus.
        /// </summary>
        private void ShowExitPopup()
        {
            SSOLogger.Start("");
            new PopupView()
            {
                TitleText = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_EXIT,
                MessageText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_DO_YOU_WANT_TO_EXIT,
                ButtonText = new String[] { MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_EXIT, MyAccountTextResources.MyAccountTextResources.Resources.SID_CANCEL },
                FocusedIndex = PopupButtonType.POPUP_BUTTONTYPE_INFO_2BUTTON,
                PopupBackEvent = (backType, popupInfo) =>
                {
                    if (PopupBack.IsButton1Click(backType))
                    {
                        SSOLogger.Info("PopupBackEventType.Button1Click");
                        SSOKPILog.Instance.OnExitPage(false);
                        BackToPrevPage();
                        verificationCB?.Invoke(ExitType.BACKUSERACTIONCANCEL, "");
                    }
                    else
                    {
                        EnableAndSetLastFocus();
                    }
                }
            }.CreatePopup();
        }

        /// <summary>
        /// Marks rendering complete, which _RenderView leaves unset while the push connection is
        /// still pending.
        /// </summary>
        public override void RenderFinish()
        {
            this.renderComplete = true;
        }

        /// <summary>
        /// Shares the exit popup with the cancel button but logs RETURN as the reason.
        /// </summary>
        protected override void BackKeyEventHandler()
        {
            SSOLogger.Start("");
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.EVENT_VERIFY_CANCEL, KPIConst.RETURN);
            ShowExitPopup();
        }

        /// <summary>
        /// Builds the layout before reading parameters, so the texts are already in place. Param1
        /// is cast to bool and throws if it holds another type. While push is not ready, loading
        /// plays until OnPushReadyReady runs; otherwise focus is enabled at once.
        /// </summary>
        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Info("");
            RenderMainLayout();
            PageParams pageParam = navigateInfo?.PageParam;
            if (pageParam != null)
            {
                verificationCB = pageParam.ParamCB;
                if (pageParam.Param1 != null)
                {
                    needShowToast = (bool)pageParam.Param1;
                }
                launchType = pageParam.Param2 as string;
                SSOLogger.Info($"get param {needShowToast}");
            }
            SetFocusItem(sendMailButton);
            if (!viewModel.PushIsReady)
            {
                PlayLoading();
                PushService.Instance.ConnectPushService();
            }
            else
            {
                EnableAndSetLastFocus();
                this.renderComplete = true;
            }
        }

        /// <summary>
        /// The viewModel can only be disposed once, so a repeated destroy returns at the guard
        /// before reaching that call or disconnecting the push service a second time.
        /// </summary>
        protected override void _DestroyView()
        {
            SSOLogger.Info("");
            if (this.isDisposed)
                return;
            this.viewModel.Dispose();
            PushService.Instance.DisconnectPushService();
            this.isDisposed = true;
        }

        /// <summary>
        /// Stacks the account icon, the account id, the message and a translucent icon strip
        /// vertically, then adds the send and cancel buttons to the template's button area.
        /// </summary>
        private void RenderLayouts()
        {
            SSOLayout templateBody = new SSOLayout(SSOLayoutTypes.SSO_LAYOUT_VERTICAL, SSOResizePolicy.SSO_RESIZE_EMPTY,
                SSOResizePolicy.SSO_RESIZE_BOTH, SSOAlignType.SSO_ALIGN_MIDDLE, 1, new SSOPadding() { Top = 6, Left = 5, Right = 5 })
            {
                Name = "Content",
                ["userImageIcon"] = new SSOImageBox(false)
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    WidgetSize = new WidgetSize(15, 15),
                    ResourceUrl = accountIcon,
                },
                ["userAccountId"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
                {
                    Text = accountId,
                    PointSize = 20,
                    TextColorChip = OSDDefines.BASIC160,
                    WidgetSize = new WidgetSize(153, 4),
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                    MultiLine = true
                },
                ["messageInfo"] = new SSOTextBox("C_TextBoxMultiLine_01", false)
                {
                    Text = messageInfo,
                    PointSize = 24,
                    TextColorChip = OSDDefines.BASIC1100,
                    WidgetSize = new WidgetSize(153, 15),
                    MaxWidgetSize = new WidgetSize(153, 30),
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    MultiLine = true,
                    TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500,
                    OverflowOption = SSOTextOverflow.SSO_ELLIPSIS_WITH_ELLIPSIS_LAST_LINE
                },
                ["messageIconLayout"] = new SSOLayout(SSOLayoutTypes.SSO_LAYOUT_HORIZONTAL, SSOResizePolicy.SSO_RESIZE_WIDTH,
                                                      SSOResizePolicy.SSO_RESIZE_WIDTH, SSOAlignType.SSO_ALIGN_CENTER)
                {
                    Name = "messageIconLayout",
                    WidgetSize = new WidgetSize(67, 16),
                    BackgroundColor = new Color(1.0f, 1.0f, 1.0f, 0.05f),
                    ["messageIcon"] = new SSOImageBox(false)
                    {
                        WidthResizePolicy = ResizePolicyType.FillToParent,
                        HeightResizePolicy = ResizePolicyType.FillToParent,
                        WidgetSize = new WidgetSize(34, 12),
                        ResourceUrl = SSOUtil.GetImageResourceURL("account_icon_using_mobilepc.svg"),
                    }

                }
            };

            AddLayoutToTemplateBody(templateBody);
            AddButtonInTemplateButton(sendMailButton, cancelButton);
        }

        protected override void RenderMainLayout()
        {
            SSOLogger.Info("");
            RenderTitleArea(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_VERIFY_ITS_YOU, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_VERIFICATION_CONTINUE);
            RenderLayouts();
        }

        /// <summary>
        /// Builds the introduction from title, subtitle, id and message on the first call only;
        /// every later call returns an empty string.
        /// </summary>
        private string InitFirstInTts()
        {
            string tts = string.Empty;
            if (firstShow)
            {
                tts = TemplateTitleText + ", " + TemplateSubTitle1Text + ", " +
                              accountId + ", " + messageInfo + ", ";
                firstShow = false;
            }
            return tts;
        }

        /// <summary>
        /// Records page exit and an EXIT cancel reason when the exit key is used.
        /// </summary>
        protected override void ExitKeyClickExtendHandler()
        {
            SSOKPILog.Instance.OnExitPage(false);
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.EVENT_VERIFY_CANCEL, KPIConst.EXIT);
        }

        /// <summary>
        /// Holds the most recent email-sent popup. It stays null until the first successful send,
        /// so callers hide it with a null check.
        /// </summary>
        private PopupView sendMailPopup = null;
    }
}
