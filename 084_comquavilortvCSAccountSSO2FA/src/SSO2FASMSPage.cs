/*
 * Runs the SMS step of two-step sign-in. On render, ActionWhenRenderView asks the view model for
 * the account's phone numbers, and OnUserPhoneGetCB fills the dropdown. The send button then
 * requests a code for the selected phone, and OnSendMessageCB enables the code entry and starts an
 * expiry timer. The verify button posts the six-digit code with the auth token from that send
 * response, and OnLoginCB passes the result on. Every callback reads its outcome from the shared
 * viewModel (Result, UserPhoneList, SendResponse, ErrorCode), so each callback can only run after
 * its matching request has finished.
 */
using CSAccount.Common_Util;
using static CSAccount.Common_Util.ActionHandler;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using MyAccountTextResources;
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSAccount.SSO2FA
{
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.e2FASMSPage, ModuleLauncher.SSO2FA, PageTemplateType.StackUp1_2)]
    internal class SSO2FASMSPage : SSO2FACommon
    {
        /// <summary>
        /// Reset to false on every render and set true only when the phone list has more than one
        /// entry. GetSMSSubTitle reads it to pick the "select a phone" wording, so it must be set
        /// before the subtitle is refreshed.
        /// </summary>
        private bool isMultiPhoneNumbers;
        //left key config
        private readonly SSODropdown phoneDropdown;
        /// <summary>
        /// Built by ButtonFor2FAMethod for the BackupCode and PUSH methods. Both are placed in the
        /// right-hand column by RenderContentLayout, and deviceButton is hidden there when
        /// hasPushMethod is false.
        /// </summary>
        private readonly SSOButtonText backCodeButton;
        private readonly SSOButtonText deviceButton;
        /// <summary>
        /// Configured in the constructor with a DisableTime of 60 and a second label text.
        /// OnUserPhoneGetCB disables it when the server returns no phone, and OnSendMessageCB makes
        /// it unfocusable after a successful send.
        /// </summary>
        private readonly SSOButtonText sendButton;
        

       
        /// <summary>
        /// Uses inherited widgets (codeEntry, extendTimeButton, skipVerifyCheck, verifyButton,
        /// textAboveEntry, textBelowEntry), so they must exist once base() returns. The readonly
        /// fields can only be assigned here.
        /// </summary>
        public SSO2FASMSPage() : base()
        {
            SSOLogger.Start();
            // Marks this page as the SMS method for the shared SSO2FACommon logic.
            method = MethodOf2FA.SMS;
            // Starts with no items, disabled and unfocusable. It becomes usable only when
            // OnUserPhoneGetCB receives more than one number.
            phoneDropdown = new SSODropdown(new WidgetSize(71, 9), null, 0, "C_ButtonDropdown_01")
            {
                Disabled = true,
                Focusable = false,
            };
            // On the first focus after entry, GetTtsTextWithFirstIn adds the page title and
            // subtitle to the spoken text and clears isFirstIn. Every later focus reads only the
            // label, the current number and the button word.
            phoneDropdown.FocusAction = new FocusHandler((o) => {
                if (isFirstIn)
                {
                    BaseView.TtsReader(GetTtsTextWithFirstIn());
                }
                else
                {
                    BaseView.TtsReader(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_PHONE_NUMBER + ", " + phoneDropdown?.Text + ", " + MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
                }
                SetFocusItem(o);
            });
            // The index is zero-based and is spoken one-based. For example, the third entry has
            // index 2, so "3" is formatted into the button text.
            phoneDropdown.ListOptionTTS = ((int index, string phonenumber) =>
                 BaseView.TtsReader(MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE + ", " + phonenumber + ", " + String.Format(MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, (index + 1).ToString()))
            );

            backCodeButton = ButtonFor2FAMethod(MethodOf2FA.BackupCode);
            deviceButton = ButtonFor2FAMethod(MethodOf2FA.PUSH);
            
            // Starts at x 75 with width 39, so it ends at 114, the width of the row it shares with
            // phoneDropdown. Width, max and min are all equal, which keeps its size fixed.
            sendButton = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                StartPoint = new WidgetSize(75, 0),
                WidgetSize = new WidgetSize(39, 9),
                MaxWidgetSize = new WidgetSize(39, 9),
                MinWidgetSize = new WidgetSize(39, 9),
                Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_SEND_CODE,
                DisableTime = 60,
                NewBtnText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_SEND_CODE_AGAIN,
                FocusAction = new FocusHandler((o) => {
                    // The handler receives a plain object. The cast guards against a sender that
                    // is not this button type.
                    SSOButtonText btn = o as SSOButtonText;
                    if (btn != null)
                    {
                        // Passing true leaves out the trailing button word that the dropdown's
                        // first-focus text adds.
                        btn.PlayText = GetTtsTextWithFirstIn(true);
                        SetFocusItem(o);
                    }
                }),
                ClickAction = SendButton_OnClickEvent
            };

            codeEntry.FocusAction = new FocusHandler((o)=>{
                // An empty entry reads the hint. Otherwise the digits are joined with spaces so
                // they are read one by one: "123456" becomes "1 2 3 4 5 6".
                String codeTts = (codeEntry.Text == string.Empty ? codeEntry.HintText : string.Join(" ", codeEntry.Text.ToCharArray()));
                BaseView.TtsReader(textAboveEntry?.Text + ", " + MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_TEXT_BOX + ", " + codeTts + ", " + textBelowEntry?.Text);
                SetFocusItem(o);
            });
           
            // Each direction gets several candidates because sendButton, phoneDropdown and
            // deviceButton can be unfocusable or hidden at run time. A single target could then
            // point at a widget that cannot take focus.
            FocusSet.AddWidgetFocusMap(phoneDropdown, new List<View> { sendButton , deviceButton,backCodeButton }, View.FocusDirection.Right);
            FocusSet.AddWidgetFocusMap(phoneDropdown, new List<View> { codeEntry,skipVerifyCheck }, View.FocusDirection.Down);

            FocusSet.AddWidgetFocusMap(codeEntry, new List<View> { phoneDropdown }, View.FocusDirection.Up);
            FocusSet.AddWidgetFocusMap(codeEntry, new List<View> { extendTimeButton,backCodeButton }, View.FocusDirection.Right);

            FocusSet.AddWidgetFocusMap(sendButton, new List<View> { extendTimeButton,skipVerifyCheck }, View.FocusDirection.Down);
            FocusSet.AddWidgetFocusMap(sendButton, new List<View> { deviceButton, backCodeButton }, View.FocusDirection.Right);
            FocusSet.AddWidgetFocusMap(sendButton, new List<View> { phoneDropdown }, View.FocusDirection.Left);

            FocusSet.AddWidgetFocusMap(deviceButton, new List<View> { sendButton,phoneDropdown }, View.FocusDirection.Left);
            FocusSet.AddWidgetFocusMap(extendTimeButton, new List<View> { codeEntry }, View.FocusDirection.Left);
            FocusSet.AddWidgetFocusMap(backCodeButton, new List<View> { extendTimeButton, codeEntry}, View.FocusDirection.Left);

            //landScape lack of items
            FocusSet.SetWidgetFocusManual(codeEntry, skipVerifyCheck, View.FocusDirection.Down);
            FocusSet.SetWidgetFocusManual(extendTimeButton, skipVerifyCheck, View.FocusDirection.Down);
            FocusSet.SetWidgetFocusManual(extendTimeButton, backCodeButton, View.FocusDirection.Right);
            FocusSet.SetWidgetFocusManual(deviceButton, backCodeButton ,View.FocusDirection.Down, true);
            FocusSet.SetWidgetFocusManual(backCodeButton, skipVerifyCheck, View.FocusDirection.Down);
            FocusSet.SetWidgetFocusManual(verifyButton, skipVerifyCheck, View.FocusDirection.Up);


            // Up from the checkbox lists every upper widget, so focus can still leave it whichever
            // of them are currently disabled.
            FocusSet.AddWidgetFocusMap(skipVerifyCheck, new List<View> { extendTimeButton, codeEntry, phoneDropdown, sendButton, backCodeButton }, View.FocusDirection.Up);
            FocusSet.AddWidgetFocusMap(skipVerifyCheck, new List<View> { verifyButton }, View.FocusDirection.Down);
        }

        /// <summary>
        /// Callback for MessageSend. A "fail" result or a missing SendResponse goes to the common
        /// error handler. Any other result treats the code as sent and prepares the entry for
        /// input.
        /// </summary>
        void OnSendMessageCB(object obj)
        {
            SSOLogger.Start();
            StopLoading(true);

            // Focus is moved to the checkbox first, so the error path leaves focus on a widget
            // that is always present.
            SetFocusItem(skipVerifyCheck);

            if (viewModel.Result == "fail" || viewModel.SendResponse == null)
            {
                Handler2FACommonError(viewModel.ErrorCode);
            }
            else
            {
                sendButton.Focusable = false;
                // Enables the code entry and the extend button. The entry's change handler ignores
                // input while it is disabled.
                SetEntryAndExtendTimeBtnDisable(false);
                // The previous timer is stopped before it is replaced, so a resend does not leave
                // an older timer running against the new code.
                expireTimer?.StopTimer(); 
                expireTimer = CreateSSO2FATimer((o) =>
                {
                    // When the code expires, focus goes back to the send button if it can be used
                    // again, otherwise to the checkbox.
                    if (!sendButton.Disabled)
                    {
                        SetFocusItem(sendButton);
                    }else
                    {
                        SetFocusItem(skipVerifyCheck);
                    }
                    EnableAndSetLastFocus();
                }).StartTimer(CODEEXPIRE);
                SSOLogger.Info(String.Format("{0}", extendTimeButton.Disabled));
                // Clearing the entry drops any digits typed for an earlier code before the
                // keyboard opens.
                codeEntry.Text = "";
                SetFocusItem(codeEntry);
                codeEntry.ShowKeyboardAndSelect();
                UpdateTextWhenSendCode("");
            }
        }

        //When enter this page, will send notification to setup get phone number 
        void OnUserPhoneGetCB(object obj)
        {
            SSOLogger.Start();
            StopLoading(false);

            // A failed call, a null list and an empty list are all handled as an error, so the
            // success branch always has at least one number.
            if (viewModel.Result == "fail" || viewModel.UserPhoneList == null || viewModel.UserPhoneList.Count == 0)
            {
                // With no number to send to, the send button is switched off and focus moves to
                // the backup-code option before the error is reported.
                sendButton.Disabled = true;
                sendButton.Focusable = false;
                SetFocusItem(backCodeButton);
                errorHandler.ErrorHandler(String.Format("{0}", viewModel.ErrorCode), this);
            }
            else
            {
                List<string> phoneList = new List<string>();
                foreach (SSOServerResponse.PhoneInfo p in viewModel.UserPhoneList)
                {
                    SSOLogger.Info(p.Text);
                    phoneList.Add(p.Text);
                }

                phoneDropdown.Update(phoneList);
                // Reaching this branch means there is exactly one number. The dropdown stays
                // disabled because there is nothing to choose, and the send button takes focus.
                if (phoneList.Count <= 1)
                {
                    phoneDropdown.Disabled = true;
                    phoneDropdown.Focusable = false;
                    SetFocusItem(sendButton);
                }
                else
                {
                    isMultiPhoneNumbers = true;
                    phoneDropdown.Disabled = false;
                    phoneDropdown.Focusable = true;
                    // Links the send button to the dropdown only when there is a choice of
                    // numbers.
                    sendButton.DisableRelateComponent = phoneDropdown;
                    SetFocusItem(phoneDropdown);
                }
                // The subtitle is rebuilt here because isMultiPhoneNumbers has only just been
                // decided.
                string subTitle = GetSMSSubTitle();
                RefreshSubTitles(subTitle);
                EnableAndSetLastFocus();
                // Set again here after the phone list arrives, and also in RenderFinish.
                renderComplete = true;
            }
        }

        /// <summary>
        /// Callback for CodeVerify. Only a string result reaches LoginResultHandler; any other
        /// object is ignored after loading stops.
        /// </summary>
        void OnLoginCB(object obj)
        {
            SSOLogger.Start();

            StopLoading(false);
            String result = obj as String;
            if (result != null)
            {
                LoginResultHandler(result);
            }
        }

        protected override void ActionAfterLoginFinish()
        {
            // Logs whether "skip verification" was checked as "Y" or "N".
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.kpiTwoFACheckState, skipVerifyCheck.Checked ? "Y" : "N", "T");
        }

        protected override void ActionWhenExitCurrentPage(ExitType type)
        {
            SendKPIForExitPage(KPIEventCategory.kpiTwoFACheckState, type);
        }

        protected override void LeftKeyClickHandlerInOOBE()
        {
            SSOLogger.Start();
            // The KPI event is sent before the base handler leaves the page.
            SendKPIForExitPage(KPIEventCategory.kpiTwoFACheckState, ExitType.ExitTypeBackKey);
            base.LeftKeyClickHandlerInOOBE();
        }

        protected override void RightKeyClickHandlerInOOBE()
        {
            SendKPIForExitPage(KPIEventCategory.kpiTwoFACheckState, ExitType.ExitTypeSkip);
            base.RightKeyClickHandlerInOOBE();
        }

        /// <summary>
        /// Order matters: the flag is reset and focus is parked on the checkbox before loading
        /// starts, and the phone request is made last. Its callback then sets focus according to
        /// the result.
        /// </summary>
        protected override void ActionWhenRenderView()
        {
            SSOLogger.Start();
            isMultiPhoneNumbers = false;
            SetFocusItem(skipVerifyCheck);
            PlayLoading();
            viewModel.GetPhoneList(accountId, OnUserPhoneGetCB);
        }

        public override void RenderFinish()
        {
            renderComplete = true;
        }
        /// <summary>
        /// Picks one of four description texts: single or multiple numbers, each in normal or
        /// wizard wording. The wizard case also swaps the first line. The two parts are joined by a
        /// newline.
        /// </summary>
        string GetSMSSubTitle()
        {
            String subTitle = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_UR_SS_ACCOUNT_PROTECTED_TWO_VERIFY;
            String descText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_TO_VERIFY_ENTR_CODE_VIA_MSG_BELOW;
            if (isMultiPhoneNumbers)
            {
                descText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_TO_VERIFY_SELECT_PNUMS__CODE_VIA_MSG_BELOW;
            }

            if (SSOUtil.IsLaunchByWizard())
            {
                subTitle = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAAUG_ACCOUNT_UR_SS_ACCOUNT_PROVIDE_TWO_STEP_VERIFY;
                descText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAAUG_ACCOUNT_PLZ_ENTR_CODE_VIA_TEXT_MSG;
                if (isMultiPhoneNumbers)
                {
                    descText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAAUG_ACCOUNT_PLZ_SELECT_PHONE_CODE_VIA_TEXT_MSG;
                }
            }

            return subTitle + "\n" + descText;
        }

        protected override void RenderTitle()  
        {
            SSOLogger.Start();
            // Shows only the first subtitle line with a trailing newline. The description is added
            // later through RefreshSubTitles, once the number of phones is known.
            string subTitle = SSOUtil.IsLaunchByWizard() ? MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAAUG_ACCOUNT_UR_SS_ACCOUNT_PROVIDE_TWO_STEP_VERIFY + "\n" : MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_UR_SS_ACCOUNT_PROTECTED_TWO_VERIFY + "\n";
            RenderLogoTitleArea(Get2FATitle(), subTitle);
        }

        /// <summary>
        /// Maps the selected dropdown index to a phone configuration id. If the id is null or
        /// empty, nothing is sent and no loading is shown.
        /// </summary>
        protected void SendButton_OnClickEvent(object sender)
        {
            SSOLogger.Start();
            SetFocusItem(sendButton);
            String phoneId = viewModel.GetPhoneAuthConfigId(phoneDropdown.SelectedListItemIndex);
            SSOLogger.Info(phoneId ?? "");
            if (!String.IsNullOrEmpty(phoneId))
            {
                PlayLoading();
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.kpiCode);
                viewModel.MessageSend(false, accountId, phoneId, OnSendMessageCB);
            }
        }

        /// <summary>
        /// Needs both a phone id and an AuthToken from an earlier successful send. Without either
        /// one the click does nothing, so verifying before sending has no effect.
        /// </summary>
        private void VerifyButton_OnClickEvent(object sender)
        {
            SSOLogger.Start();
            SetFocusItem(verifyButton);
            String phoneId = viewModel.GetPhoneAuthConfigId(phoneDropdown.SelectedListItemIndex);
            if (!String.IsNullOrEmpty(phoneId))
            {
                if (!String.IsNullOrEmpty(viewModel.SendResponse?.AuthToken))
                {
                    PlayLoading();
                    // IsregisterDevice follows the checkbox, and SmsCode is sent as typed in the
                    // entry.
                    RequestManager.LoginInfoBody postData = new RequestManager.LoginInfoBody()
                    {
                        AccountId = accountId,
                        Password = password,
                        Type2FA = "1",
                        AuthConfigId = phoneId,
                        AuthToken = viewModel.SendResponse.AuthToken,
                        IsregisterDevice = skipVerifyCheck.Checked,
                        SmsCode = codeEntry.Text
                    };
                    SSOLogger.Info(String.Format("{0}", postData));
                    // The body is built by LoginInfoBodyWithSMS, and countryCode and termsAgree
                    // are passed along. OnLoginCB handles the answer.
                    viewModel.CodeVerify(postData.LoginInfoBodyWithSMS(), this.countryCode, termsAgree, OnLoginCB);
                }
            }
        }

        /// <summary>
        /// Builds a row of three columns: phone and code (width 128), a divider (width 1) and the
        /// other methods (width 59). The skip checkbox sits in a second row beneath. The widget
        /// fields are placed into this tree, so they must already exist.
        /// </summary>
        protected override void RenderContentLayout()
        {
            SSOLogger.Start();

            SSOLayout phoneRadioLayout = null;
            SSOLayout contentLayout = new SSOLayout(SSOLayoutTypes.BoxLayout, SSOResizePolicy.FitToChild, SSOResizePolicy.FitToChild, SSOAlignType.CenterLeft)
            {
                ["layout_1_3_1"] = new SSOLayout(SSOLayoutTypes.LinearHorizontal, SSOResizePolicy.Fixed, SSOResizePolicy.Fixed, SSOAlignType.HCenterLeft)
                {
                    WidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 48),
                    MaxWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 109),
                    MinWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_P, 48),
                    ["layout_1_3_1_1"] = new SSOLayout(SSOLayoutTypes.BoxLayout, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.BaseCenter, 2, new SSOPadding() { Bottom = 7 })
                    {
                        // AutoResize is off and width, max and min are all equal, so this column
                        // keeps exactly 128 by 48.
                        AutoResize = false,
                        WidgetSize = new WidgetSize(128, 48),
                        MaxWidgetSize = new WidgetSize(128, 48),
                        MinWidgetSize = new WidgetSize(128, 48),
                        ["layout1_3_1_1_1"] = phoneRadioLayout = new SSOLayout(SSOLayoutTypes.BoxLayout, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.CenterLeft, 1)
                        {
                            StartPoint = new WidgetSize(0, 5),
                            WidgetSize = new WidgetSize(128, 15),
                            MaxWidgetSize = new WidgetSize(128, 15),
                            MinWidgetSize = new WidgetSize(128, 15),
                            ["phoneNumLabel"] = new SSOTextBox("C_TextBoxMultiLine_01", false)
                            {
                                StartPoint = new WidgetSize(7, 0),
                                WidgetSize = new WidgetSize(114, 5),
                                MaxWidgetSize = new WidgetSize(114, 5),
                                MinWidgetSize = new WidgetSize(114, 5),
                                Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_PHONE_NUMBER,
                                TextColorChip = OSDDefines.WHITE180,
                                PointSize = 24,
                                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                                VerticalAlign = Tizen.NUI.VerticalAlignment.Bottom
                            },
                            ["layout1_3_1_1_1_1"] = new SSOLayout(SSOLayoutTypes.LinearHorizontal, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.CenterLeft, 3)
                            {
                                StartPoint = new WidgetSize(7, 6),
                                WidgetSize = new WidgetSize(114, 9),
                                MaxWidgetSize = new WidgetSize(114, 9),
                                MinWidgetSize = new WidgetSize(114, 9),
                                ["phoneDropdown"] = phoneDropdown,
                                ["sendButton"] = sendButton
                            }
                        },
                        ["layout1_3_1_1_2"] = new SSOLayout(SSOLayoutTypes.BoxLayout, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.CenterLeft, 1)
                        {
                            StartPoint = new WidgetSize(0, 24),
                            WidgetSize = new WidgetSize(114, 21),
                            MaxWidgetSize = new WidgetSize(114, 21),
                            MinWidgetSize = new WidgetSize(114, 21),
                            ["layout1_3_1_1_2_1"] = new SSOLayout(SSOLayoutTypes.LinearHorizontal, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.CenterLeft, 1)
                            {
                                StartPoint = new WidgetSize(7, 0),
                                WidgetSize = new WidgetSize(114, 5),
                                MinWidgetSize = new WidgetSize(114, 5),
                                ["textAboveEntry"] = textAboveEntry
                            },
                            ["layout1_3_1_1_2_2"] = new SSOLayout(SSOLayoutTypes.LinearHorizontal, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.CenterLeft, 3)
                            {
                                StartPoint = new WidgetSize(7, 5),
                                WidgetSize = new WidgetSize(114, 9),
                                MinWidgetSize = new WidgetSize(114, 9),
                                ["codeEntry"] = codeEntry,
                                ["extendTimeButton"] = extendTimeButton
                            },
                            ["layout1_3_1_1_2_3"] = new SSOLayout(SSOLayoutTypes.LinearHorizontal, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.CenterRight, 1)
                            {
                                StartPoint = new WidgetSize(7, 15),
                                WidgetSize = new WidgetSize(114, 5),
                                ["textBelowEntry"] = textBelowEntry
                            }
                        }
                    },

                    //divider line
                    ["layout_1_3_1_2"] = new SSOLayout(SSOLayoutTypes.BoxLayout, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.BaseCenter, 0)
                    {
                        WidgetSize = new WidgetSize(1, 43),
                        ["divide"] = dividerLine
                    },

                    //Other Way>  Settings      18.2.0
                    ["layout_1_3_1_3"] = new SSOLayout(SSOLayoutTypes.BoxLayout, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.BaseCenter, 3, new SSOPadding() { Bottom = 7 })
                    {
                        // Right-hand column holding the other-method label and the device and
                        // backup-code buttons.
                        WidgetSize = new WidgetSize(59, 42),
                        MaxWidgetSize = new WidgetSize(59, 42),
                        MinWidgetSize = new WidgetSize(59, 42),
                        ["otherwayLabel"] = otherwayLabel,
                        ["layout1_3_1_3_1"] = new SSOLayout(SSOLayoutTypes.BoxLayout, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.HCenterLeft, 1)
                        {
                            WidgetSize = new WidgetSize(45, 19),
                            ["deviceButton"] = deviceButton,
                            ["backCodeButton"] = backCodeButton
                        }
                    }
                },

                ["layout_1_3_2"] = new SSOLayout(SSOLayoutTypes.LinearHorizontal, SSOResizePolicy.FitToParent, SSOResizePolicy.FitToParent, SSOAlignType.CenterLeft, 1)
                {
                    WidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 10),
                    MaxWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 10),
                    MinWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_P, 10),
                    ["skipVerifyCheck"] = skipVerifyCheck
                }
            };
            //maybe render transparent layout after login
            phoneRadioLayout?.RaiseToTop();

            // The positions of these inherited widgets are set after the tree is built.
            otherwayLabel.StartPoint = new WidgetSize(7, 5);
            extendTimeButton.StartPoint = new WidgetSize(75, 0);
            // deviceButton passes hasPushMethod and backCodeButton passes its negation, so exactly
            // one of the two is called with true.
            deviceButton.FocusAction = new FocusHandler((o) =>
            {
                SetBtnFocusGained(o, hasPushMethod);
            });
            backCodeButton.FocusAction = new FocusHandler((o) =>
            {
                SetBtnFocusGained(o, !hasPushMethod);
            });
            // Without a push method, the device button is hidden. The focus maps set up in the
            // constructor already have other candidates for that case.
            if (!hasPushMethod)
            {
                deviceButton?.Hide();
            }
            // The layout only appears once it is added to the template body.
            AddLayoutToTemplateBody(contentLayout); //Add content view.
            SSOLogger.End();
        }

        /// <summary>
        /// Returns text only while isFirstIn is true and clears the flag on that call, so it yields
        /// the title block once per entry. Every later call returns an empty string.
        /// </summary>
        private string GetTtsTextWithFirstIn(bool isCauseBySendButton = false)
        {
            String extraTTSText = String.Empty;
            if (isFirstIn)
            {
                isFirstIn = false;
                extraTTSText += TemplateTitleText + ", " + TemplateSubTitle1Text + ",";
                extraTTSText += MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_PHONE_NUMBER + ", " + phoneDropdown?.Text + ",";
                if (!isCauseBySendButton)
                {
                    extraTTSText += MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
                }
            }
            return extraTTSText;
        }
        protected override void UpdateComponent()
        {
            SSOLogger.Start();

            // The entry starts disabled and is enabled in OnSendMessageCB, once a code has been
            // sent.
            codeEntry.Disabled = true;

            // Any length other than 6 shows the wrong-length text and disables verify. Exactly 6
            // characters restores the normal text and enables verify.
            codeEntry.TextChangeAction = new FocusHandler((o) =>
            {
                if (codeEntry.Disabled)
                {
                    return;
                }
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
            });
            // Finishing input with six characters moves focus to the checkbox. Shorter or longer
            // input leaves focus in the entry.
            codeEntry.OnInputDoneEvent += (o, ev) =>{
                    if (codeEntry.Text.Length == 6)
                    {
                        SetFocusItem(skipVerifyCheck).EnableAndSetLastFocus();
                    }
            };
            codeEntry.UpdateLayout();
            // Verify is wired here rather than in the constructor, alongside the other entry
            // handlers.
            verifyButton.ClickAction = VerifyButton_OnClickEvent;
            SSOLogger.End();
        }


        /// <summary>
        /// Lists the widgets handled for the left key. It includes whichever of dropdown or send
        /// button is active; in portrait the method buttons are added as well.
        /// </summary>
        protected override List<View> ComponentLeftKeyHandleInOOBE()
        {
            List<View> result = new List<View>() { skipVerifyCheck, codeEntry, verifyButton };
            if (phoneDropdown.Disabled)
            {
                result.Add(sendButton);
            }
            else
            {
                result.Add(phoneDropdown);
            }
            if (!bIsLandscape)
            {
                result.Add(backCodeButton);
                result.Add(deviceButton);
            }
            return result;
        }

        /// <summary>
        /// Right-key counterpart. In portrait it also adds the extend and send buttons.
        /// </summary>
        protected override List<View> ComponentRightKeyHandleInOOBE()
        {
            List<View> result = new List<View>() { backCodeButton, deviceButton, skipVerifyCheck, verifyButton };
            if (!bIsLandscape)
            {
                result.Add(extendTimeButton);
                result.Add(sendButton);
            }
            return result;
        }

        protected override void UpdateView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();
            // The subtitle is rebuilt before the base update so it matches the current
            // isMultiPhoneNumbers value.
            string subTitle = GetSMSSubTitle();
            RefreshSubTitles(subTitle);
            base.UpdateView(navigateInfo);
        }
    }
}
