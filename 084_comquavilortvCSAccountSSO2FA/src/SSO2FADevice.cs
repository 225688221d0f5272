/*
 * Runs the device-code two-step sign-in page: the user asks for a code, types it, and submits it
 * together with the stored account credentials. Pressing send calls viewModel.MessageSend, and
 * OnSendMessageCB then enables the code entry, restarts the expiry timer and focuses the entry. A
 * six-character code enables the verify button. Verify reads the AuthToken that the send step left
 * in viewModel.SendResponse, so it does nothing until a send has succeeded. The constructor wires
 * remote-control focus between widgets and the OOBE key handlers, and exits record KPI events
 * under the two-factor detail screen category.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using CSAccount.Common_Util;
using static CSAccount.Common_Util.ActionHandler;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using TextResources = MyAccountTextResources.MyAccountTextResources;

namespace com.quavilor.tv.CSAccount.SSO2FA
{
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.e2FADevicePage, ModuleLauncher.SSO2FA, PageTemplateType.StackUp1_2)]
    internal class SSO2FADevice : SSO2FACommon
    {
        /// <summary>
        /// The SMS and backup-code buttons come from ButtonFor2FAMethod and are placed in the
        /// "other way" area of the layout; the send button starts the code request.
        /// </summary>
        private readonly SSOButtonText backCodeButton;
        private readonly SSOButtonText smsButton;
        private readonly SSOButtonText sendButton;

        public SSO2FADevice()
        {
            SSOLogger.Start();
            // Tells the shared base class which two-step method this page serves; the two buttons
            // below are built for the other two methods.
            method = MethodOf2FA.Device;
            smsButton = ButtonFor2FAMethod(MethodOf2FA.SMS);
            backCodeButton = ButtonFor2FAMethod(MethodOf2FA.BackupCode);

            // The SMS button passes true to SetBtnFocusGained, while the backup-code button and
            // the send button share plain SetFocusGained.
            smsButton.FocusAction = o =>
            {
                SetBtnFocusGained(o, true);
            };
            backCodeButton.FocusAction = SetFocusGained;

            // Its WidgetSize matches the fixed 95 by 9 layout cell that holds it in
            // RenderContentLayout.
            sendButton = new SSOButtonText("C_ButtonBasicText_01")
            {
                WidgetSize = new WidgetSize(95, 9),
                Text = TextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_SEND_CODE,
                DisableTime = 60,
                NewBtnText = TextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_SEND_CODE_AGAIN,
                FocusAction = SetFocusGained,
                ClickAction = SendButton_OnClickEvent
            };

            // Builds one spoken string for the entry on focus: the label above, the text-box word,
            // the content, and the label below, with each part separated by a comma.
            codeEntry.FocusAction = o =>
            {
                // An empty entry reads its hint, and typed text is spaced out so each character is
                // spoken on its own, e.g. "123" becomes "1 2 3".
                string content = codeEntry.Text == string.Empty ? codeEntry.HintText : string.Join(" ", codeEntry.Text.ToCharArray());
                string text = $"{textAboveEntry?.Text}, "
                                   + $"{TextResources.Resources.TV_SID_TEXT_BOX}, "
                                   + $"{content}, "
                                   + $"{textBelowEntry?.Text}";
                SetFocusItem(o);
                BaseView.TtsReader(text);
            };

            // Manual links fix a single neighbour for a direction, e.g. Right from the send button
            // lands on the SMS button and Down from SMS lands on the backup-code button.
            FocusSet.SetWidgetFocusManual(sendButton, smsButton, View.FocusDirection.Right, false);
            FocusSet.SetWidgetFocusManual(verifyButton, skipVerifyCheck, View.FocusDirection.Up, false);
            FocusSet.SetWidgetFocusManual(smsButton, backCodeButton, View.FocusDirection.Down, true);
            FocusSet.SetWidgetFocusManual(backCodeButton, skipVerifyCheck, View.FocusDirection.Down, false);
            FocusSet.SetWidgetFocusManual(extendTimeButton, backCodeButton, View.FocusDirection.Right, false);
            // Focus maps give a direction several candidate targets; Up from the checkbox, for
            // example, lists the entry, the extend-time, send and backup buttons.
            FocusSet.AddWidgetFocusMap(sendButton, new List<View> { smsButton, backCodeButton }, View.FocusDirection.Right);
            FocusSet.AddWidgetFocusMap(sendButton, new List<View> { codeEntry, skipVerifyCheck }, View.FocusDirection.Down);
            FocusSet.AddWidgetFocusMap(smsButton, new List<View> { sendButton }, View.FocusDirection.Left);
            FocusSet.AddWidgetFocusMap(backCodeButton, new List<View> { extendTimeButton, codeEntry }, View.FocusDirection.Left);
            FocusSet.AddWidgetFocusMap(codeEntry, new List<View> { extendTimeButton, backCodeButton }, View.FocusDirection.Right);
            FocusSet.AddWidgetFocusMap(codeEntry, new List<View> { sendButton }, View.FocusDirection.Up);
            FocusSet.SetWidgetFocusManual(codeEntry, skipVerifyCheck, View.FocusDirection.Down, false);
            FocusSet.AddWidgetFocusMap(skipVerifyCheck, new List<View> { verifyButton }, View.FocusDirection.Down);
            FocusSet.AddWidgetFocusMap(skipVerifyCheck, new List<View> { codeEntry, extendTimeButton, sendButton, backCodeButton }, View.FocusDirection.Up);
        }

        /// <summary>
        /// Runs when the send request completes; StopLoading(true) ends the spinner started in
        /// SendButton_OnClickEvent.
        /// </summary>
        private void OnSendMessageCB(object obj)
        {
            SSOLogger.Start();
            StopLoading(true);
            // The send button is taken out of focus traversal as soon as a response arrives,
            // whether or not it succeeded.
            sendButton.Focusable = false;
            // A "fail" result or a missing response both count as failure: focus moves to the
            // backup-code button, the common error handler gets the error code, and the entry
            // stays disabled.
            if (viewModel.Result == "fail" || viewModel.SendResponse == null)
            {
                SetFocusItem(backCodeButton);
                Handler2FACommonError(viewModel.ErrorCode);
                return;
            }
            // Enables the entry that UpdateComponent disabled; until this point the entry's change
            // handler ignores all input.
            SetEntryAndExtendTimeBtnDisable(false);
            expireTimer?.StopTimer();
            // Any earlier timer is stopped first, so a repeated send restarts the expiry window
            // instead of running two timers. When it fires, focus goes to the send button if it is
            // enabled again, otherwise to the checkbox.
            expireTimer = CreateSSO2FATimer(o =>
            {
                if (!sendButton.Disabled)
                {
                    SetFocusItem(sendButton);
                }
                else
                {
                    SetFocusItem(skipVerifyCheck);
                }
                EnableAndSetLastFocus();
            }).StartTimer(CODEEXPIRE);
            // Clears any earlier code so the user types the fresh one, then resets the message
            // under the entry to the code-sent text.
            codeEntry.Text = "";
            SetFocusItem(codeEntry);
            codeEntry.ShowKeyboardAndSelect();
            UpdateTextWhenSendCode("");
        }

        /// <summary>
        /// Receives the verify result; only a string status reaches LoginResultHandler, and any
        /// other object is ignored after loading stops.
        /// </summary>
        private void OnLoginCB(object obj)
        {
            SSOLogger.Start();
            StopLoading(false);
            if (obj is string status)
            {
                LoginResultHandler(status);
            }
        }

        protected override void ActionAfterLoginFinish()
        {
            // The first value is "Y" when the skip-verification checkbox is ticked and "N"
            // otherwise.
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.OOBE_TWO_FACTOR_DETAIL_SCREEN_ENTER, skipVerifyCheck.Checked ? "Y" : "N", "N");
        }

        protected override void ActionWhenExitCurrentPage(ExitType type)
        {
            SendKPIForExitPage(KPIEventCategory.OOBE_TWO_FACTOR_DETAIL_SCREEN_ENTER, type);
        }

        /// <summary>
        /// Both OOBE key overrides log the exit, as Skipped for left and Done for right, before
        /// handing off to the base behaviour.
        /// </summary>
        protected override void LeftKeyClickHandlerInOOBE() 
        {
            SSOLogger.Start();
            SendKPIForExitPage(KPIEventCategory.OOBE_TWO_FACTOR_DETAIL_SCREEN_ENTER, ExitType.Skipped);
            base.LeftKeyClickHandlerInOOBE();
        }

        protected override void RightKeyClickHandlerInOOBE() 
        {
            SendKPIForExitPage(KPIEventCategory.OOBE_TWO_FACTOR_DETAIL_SCREEN_ENTER, ExitType.Done);
            base.RightKeyClickHandlerInOOBE();
        }

        /// <summary>
        /// Joins two subtitle lines with a newline. A wizard launch swaps both lines for the wizard
        /// wording, so RenderTitle and UpdateView pick up the same text.
        /// </summary>
        private static string GetDeviceSubTitile()
        {
            SSOLogger.Start();
            string sub1 = TextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_UR_SS_ACCOUNT_PROTECTED_TWO_VERIFY;
            string sub2 = TextResources.Resources.TV_SID_2018ACCOUNT_CBMAR_VERIFY_ENTER_CODE_GALAXY_PHONE_TABLET;
            if (SSOUtil.IsLaunchByWizard())
            {
                sub1 = TextResources.Resources.TV_SID_OOBE_CAAUG_ACCOUNT_UR_SS_ACCOUNT_PROVIDE_TWO_STEP_VERIFY;
                sub2 = TextResources.Resources.TV_SID_OOBE_CAAUG_ACCOUNT_PLZ_ENTR_CODE_VIA_TEXT_MSG;
            }
            return sub1 + "\n" + sub2;
        }

        protected override void RenderTitle()
        {
            SSOLogger.Start();
            string subtitile1 = GetDeviceSubTitile();
            base.RenderLogoTitleArea(Get2FATitle(), subtitile1);
        }

        /// <summary>
        /// Focuses the send button, shows loading and logs the send event before the asynchronous
        /// request, whose result arrives in OnSendMessageCB.
        /// </summary>
        private void SendButton_OnClickEvent(object sender)
        {
            SSOLogger.Start();
            SetFocusItem(sendButton);

            PlayLoading();
            string verifyType = string.Empty;
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.OOBE_SEND_CODE, "");
            viewModel.MessageSend(true, accountId, verifyType, OnSendMessageCB);
        }

        /// <summary>
        /// Without an AuthToken from a successful send, the click does nothing at all.
        /// </summary>
        private void VerifyButton_OnClickEvent(object sender)
        {
            SSOLogger.Start();
            if (!string.IsNullOrEmpty(viewModel.SendResponse?.AuthToken))
            {
                // The verify button keeps focus but is locked while loading so it can't be pressed
                // twice; OnLoginCB stops the loading.
                SetFocusItem(verifyButton).DisableFocus();
                PlayLoading();
                // The body combines the stored account id and password, the token from the send
                // response, the checkbox state as the register-device flag, and the typed code as
                // PushCode.
                var requestBody = new RequestManager.LoginInfoBody
                {
                    AccountId = accountId,
                    Password = password,
                    Type2FA = "4",
                    AuthToken = viewModel.SendResponse.AuthToken,
                    IsregisterDevice = skipVerifyCheck.Checked,
                    PushCode = codeEntry.Text
                };
                SSOLogger.Info($"Type2FA: {requestBody.Type2FA}, IsregisterDevice: {requestBody.IsregisterDevice}");
                viewModel.CodeVerify(requestBody.LoginInfoBodyWithDevice(), countryCode, termsAgree, OnLoginCB);
            }
        }

        /// <summary>
        /// Builds a horizontal row with two columns: the code area on the left and the checkbox row
        /// on the right.
        /// </summary>
        protected override void RenderContentLayout()
        {
            SSOLogger.Start();

            var contentLayout = new SSOLayout(SSOLayoutTypes.Horizontal, SSOResizePolicy.FULL_SIZE, SSOResizePolicy.FULL_SIZE,
                SSOAlignType.Center, 0, null)
            {
                ["layout_1_3_1"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.FIT_TO_CHILDREN, SSOResizePolicy.FIT_TO_CHILDREN, SSOAlignType.Left, 1, null)
                {
                    MaxWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 109),
                    MinWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_P, 48),
                    WidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 48),
                    ["layout_1_3_1_1"] = new SSOLayout(SSOLayoutTypes.Horizontal, SSOResizePolicy.NO_RESIZE, SSOResizePolicy.NO_RESIZE, SSOAlignType.CenterHorizontal, 2, new SSOPadding{Bottom = 7})
                    {
                        // Fixed 109 by 48 block stacking the send button above the entry group:
                        // the label, then the entry with extend-time, then the message below.
                        WidgetSize = new WidgetSize(109, 48),
                        MaxWidgetSize = new WidgetSize(109, 48),
                        MinWidgetSize = new WidgetSize(109, 48),
                        ["layout1_3_1_1_1"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.NO_RESIZE, SSOResizePolicy.NO_RESIZE, SSOAlignType.Center, 1, null)
                        {
                            WidgetSize = new WidgetSize(95, 9),
                            MaxWidgetSize = new WidgetSize(95, 9),
                            MinWidgetSize = new WidgetSize(95, 9),
                            ["sendButton"] = sendButton
                        },
                        ["layout1_3_1_1_2"] = new SSOLayout(SSOLayoutTypes.Horizontal, SSOResizePolicy.NO_RESIZE, SSOResizePolicy.NO_RESIZE, SSOAlignType.Center, 1, null)
                        {
                            WidgetSize = new WidgetSize(95, 21),
                            MaxWidgetSize = new WidgetSize(95, 21),
                            MinWidgetSize = new WidgetSize(95, 21),
                            ["layout1_3_1_1_2_1"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.NO_RESIZE, SSOResizePolicy.NO_RESIZE, SSOAlignType.Top, 1, null)
                            {
                                WidgetSize = new WidgetSize(95, 5),
                                MinWidgetSize = new WidgetSize(95, 5),
                                ["textAboveEntry"] = textAboveEntry
                            },
                            ["layout1_3_1_1_2_2"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.NO_RESIZE, SSOResizePolicy.NO_RESIZE, SSOAlignType.Top, 3, null)
                            {
                                WidgetSize = new WidgetSize(95, 9),
                                MinWidgetSize = new WidgetSize(95, 9),
                                ["codeEntry"] = codeEntry,
                                ["extendTimeButton"] = extendTimeButton
                            },
                            ["layout1_3_1_1_2_3"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.NO_RESIZE, SSOResizePolicy.NO_RESIZE, SSOAlignType.Top, 1, null)
                            {
                                WidgetSize = new WidgetSize(95, 5),
                                ["textBelowEntry"] = textBelowEntry
                            }
                        }
                    },
                    ["layout1_3_1_2"] = new SSOLayout(SSOLayoutTypes.Horizontal, SSOResizePolicy.NO_RESIZE, SSOResizePolicy.NO_RESIZE, SSOAlignType.CenterHorizontal, 0, null)
                    {
                        WidgetSize = new WidgetSize(1, 43),
                        ["divide"] = dividerLine
                    },
                    ["layout1_3_1_3"] = new SSOLayout(SSOLayoutTypes.Horizontal, SSOResizePolicy.NO_RESIZE, SSOResizePolicy.NO_RESIZE, SSOAlignType.CenterHorizontal, 3, new SSOPadding{Bottom = 7})
                    {
                        // Fixed 59 by 42 block with the "other way" label and the SMS and
                        // backup-code buttons side by side.
                        WidgetSize = new WidgetSize(59, 42),
                        MaxWidgetSize = new WidgetSize(59,42),
                        MinWidgetSize = new WidgetSize(59, 42),
                        ["otherwayLabel"] = otherwayLabel,
                        ["layout1_3_1_3_1"] = new SSOLayout(SSOLayoutTypes.Horizontal, SSOResizePolicy.NO_RESIZE, SSOResizePolicy.NO_RESIZE, SSOAlignType.Left, 1, null)
                        {
                            WidgetSize = new WidgetSize(45, 19),
                            ["smsButton"] = smsButton,
                            ["backCodeButton"] = backCodeButton
                        }
                    }
                },
                ["layout_1_3_2"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.FIT_TO_CHILDREN, SSOResizePolicy.NO_RESIZE, SSOAlignType.Center, 0, null)
                {
                    MaxWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 10),
                    MinWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_P, 10),
                    WidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 10),
                    ["skipVerifyCheck"] = skipVerifyCheck,
                }
            };
            // Attaches the finished tree to the page, then sets the first-entry speech prefix on
            // the send button.
            AddLayoutToTemplateBody(contentLayout);
            AddFirstInTts();
            SSOLogger.End();
        }

        /// <summary>
        /// Prepares the entry so it rejects input until a code has been sent, gives verify its
        /// click handler, and starts focus on the send button.
        /// </summary>
        protected override void UpdateComponent()
        {
            SSOLogger.Start();
            codeEntry.Disabled = true;
            codeEntry.TextChangeAction = o =>
            {
                if (codeEntry.Disabled) return;
                // Any length other than six shows the wrong-length message and disables verify;
                // e.g. "12345" is rejected and "123456" enables verify.
                if (codeEntry.Text.Length != 6)
                {
                    UpdateTextWhenWrongCodeNum("");
                    SetVerifyBtnDisable(true);
                }
                else
                {
                    UpdateTextWhenSendCode("");
                    SetVerifyBtnDisable(false);
                }
            };
            // Finishing input with exactly six characters moves focus straight to the checkbox;
            // shorter input leaves focus where it is.
            codeEntry.OnInputDoneEvent += (o, ev) =>
            {
                if (codeEntry.Text.Length == 6)
                {
                    SetFocusItem(skipVerifyCheck).EnableAndSetLastFocus();
                }
            };
            codeEntry.UpdateLayout();
            verifyButton.ClickAction = VerifyButton_OnClickEvent;
            SetFocusItem(sendButton);
            SSOLogger.End();
        }

        /// <summary>
        /// Lists the views that the base class receives for left-key handling in OOBE; portrait
        /// layouts also add the backup-code and SMS buttons.
        /// </summary>
        protected override List<View> ComponentLeftKeyHandleInOOBE()
        {
            List<View> components = new List<View>() {skipVerifyCheck, codeEntry, verifyButton, sendButton};
            if (!bIsLandscape)
            {
                components.Add(backCodeButton);
                components.Add(smsButton);
            }
            return components;
        }

        /// <summary>
        /// Right-key counterpart; portrait layouts also add the extend-time and send buttons.
        /// </summary>
        protected override List<View> ComponentRightKeyHandleInOOBE()
        {
            List<View> components = new List<View>() { backCodeButton, smsButton, skipVerifyCheck, verifyButton};
            if (!bIsLandscape)
            {
                components.Add(extendTimeButton);
                components.Add(sendButton);
            }
            return components;
        }

        /// <summary>
        /// Only on the first entry, the title and first subtitle become a spoken prefix on the send
        /// button. Clearing isFirstIn keeps later renders from repeating it.
        /// </summary>
        private void AddFirstInTts()
        {
            SSOLogger.Start();
            if (isFirstIn)
            {
                string firstInStr = string.Empty;
                firstInStr = firstInStr + TemplateTitleText + ", " + TemplateSubTitle1Text + ", ";
                isFirstIn = false;
                sendButton?.SetPlayText(firstInStr);
            }
        }

        /// <summary>
        /// Recomputes the subtitle on each update, because both lines travel in the first subtitle
        /// and the second is left empty.
        /// </summary>
        protected override void UpdateView(NavigateInfo navigateInfo = null)
        {
            SSOLogger.Start();
            var subtitile1 = GetDeviceSubTitile();
            base.RefreshSubTitles(subtitile1, string.Empty);
            base.UpdateView(navigateInfo);
        }
    }
}
