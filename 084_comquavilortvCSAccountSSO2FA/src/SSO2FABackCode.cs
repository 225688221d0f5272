/*
 * Shows the page of the two-step sign-in flow where the user types a backup code, then sends that
 * code with the stored account id and password for verification. The constructor creates the
 * buttons for switching to the SMS or device method and sets up the keyboard focus paths. The
 * overridden render and update hooks fill in the title, build the layout tree, and attach the
 * entry and button handlers; they share the entry, checkbox and button widgets held by
 * SSO2FACommon. Typing updates the error text and enables the verify button only at exactly nine
 * characters. Verify shows a loading state that OnLoginCB ends, and exits and finished logins send
 * KPI events tagged with the backup page category.
 */
using System.Collections.Generic;
using CSAccount.Common_Util;
using static CSAccount.Common_Util.ActionHandler;
using static CSAccount.Common_Util.RequestManager;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using MyAccountTextResources;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSAccount.SSO2FA
{
    /// <summary>
    /// Enter backup code page class which inherited from <see cref="SSO2FACommon"/>
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.e2FABackUpPage, ModuleLauncher.SSO2FA, PageTemplateType.StackUp1_2)]
    internal class SSO2FABackCode : SSO2FACommon
    {
        /// <summary>
        /// Buttons that switch to the other 2FA methods; they are built in the constructor so the
        /// focus links below can refer to them before the layout exists.
        /// </summary>
        private readonly SSOButtonText smsButton;
        private readonly SSOButtonText deviceButton;

        public SSO2FABackCode()
        {
            SSOLogger.Start();
            // Tells the shared base logic that this page handles the backup-code method.
            method = MethodOf2FA.Backup;

            smsButton = ButtonFor2FAMethod(MethodOf2FA.SMS);
            deviceButton = ButtonFor2FAMethod(MethodOf2FA.Device);
            // On focus, builds one spoken string for the text-to-speech reader: the label above,
            // the text-box word, the current value or the hint, and the label below.
            codeEntry.FocusAction = (o) =>
            {
                // An empty entry reads its hint; otherwise characters are joined by spaces, so
                // "123456789" becomes "1 2 3 4 5 6 7 8 9".
                string codeText = codeEntry.Text == string.Empty ? codeEntry.HintText : string.Join(" ", codeEntry.Text.ToCharArray());
                string str = string.Empty;
                // Only the first focus after entering the page also reads the title and subtitle;
                // clearing the flag keeps later focus changes shorter.
                if (isFirstIn)
                {
                    isFirstIn = false;
                    str = str + TemplateTitleText + ", " + TemplateSubTitle1Text;
                }
                str = str + textAboveEntry?.Text + ", " + MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_TEXT_BOX + ", " + codeText + ", " + textBelowEntry?.Text;
                SetFocusItem(o);
                BaseView.TtsReader(str);
            };

            // Manual focus links: Right from the entry goes to the device button, Down walks
            // device, SMS, checkbox, and Up from verify returns to the checkbox.
            FocusSet.SetWidgetFocusManual(codeEntry, deviceButton, View.FocusDirection.Right);
            FocusSet.SetWidgetFocusManual(deviceButton, smsButton, View.FocusDirection.Down);
            FocusSet.SetWidgetFocusManual(smsButton, skipVerifyCheck, View.FocusDirection.Down, false);
            FocusSet.SetWidgetFocusManual(codeEntry, skipVerifyCheck, View.FocusDirection.Down);
            FocusSet.SetWidgetFocusManual(verifyButton, skipVerifyCheck, View.FocusDirection.Up);
            // Down from the checkbox is mapped to the verify button through the focus map rather
            // than a single manual link.
            FocusSet.AddWidgetFocusMap(skipVerifyCheck, new List<View> { verifyButton }, View.FocusDirection.Down);
        }

        /// <summary>
        /// Verification callback: loading is stopped for any result, but only a string result is
        /// passed on as an error code to the shared result handler.
        /// </summary>
        private void OnLoginCB(object obj)
        {
            SSOLogger.Start();
            StopLoading(false);
            var errorCode = obj as string;
            if (errorCode != null)
            {
                LoginResultHandler(errorCode);
            }
        }

        /// <summary>
        /// the action after login finish.
        /// </summary>
        protected override void ActionAfterLoginFinish()
        {
            // Logs the finished backup verification with "Y" or "N" depending on whether the
            // remember-device checkbox was ticked.
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.Page2FAVerifyBackup, skipVerifyCheck.Checked ? "Y" : "N", "B");
        }

        /// <summary>
        /// the action when click back key from current page.
        /// </summary>
        /// <param name="type">the action type which go back from current page</param>
        protected override void ActionWhenExitCurrentPage(ExitType type)
        {
            // Records how the user left this page, under the backup page KPI category.
            SendKPIForExitPage(KPIEventCategory.Page2FAVerifyBackup, type);
        }

        /// <summary>
        /// Callback when left key press in OOBE.
        /// </summary>
        protected override void LeftKeyClickHandlerInOOBE()
        {
            SSOLogger.Start();
            // The exit is logged as L1 before the base class handles the left-key move.
            SendKPIForExitPage(KPIEventCategory.Page2FAVerifyBackup, ExitType.L1);
            base.LeftKeyClickHandlerInOOBE();
        }

        /// <summary>
        /// Callback when right key press in OOBE.
        /// </summary>
        protected override void RightKeyClickHandlerInOOBE()
        {
            // The exit is logged as the OOBE end type before the base class handles the right-key
            // move.
            SendKPIForExitPage(KPIEventCategory.Page2FAVerifyBackup, ExitType.OobeCJEnd);
            base.RightKeyClickHandlerInOOBE();
        }

        /// <summary>
        /// Builds the two-line subtitle joined by a newline; a launch from the setup wizard
        /// replaces both lines with different resource texts.
        /// </summary>
        private static string GetBackupSubTitile()
        {
            SSOLogger.Start();
            string line1 = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_UR_SS_ACCOUNT_PROTECTED_TWO_VERIFY;
            string line2 = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_TO_VERIFY_ENTER_BACKUP_CODE_WHEN_TWO_VERIFY;
            if(SSOUtil.IsLaunchByWizard())
            {
                line1 = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAAUG_ACCOUNT_UR_SS_ACCOUNT_PROVIDE_TWO_STEP_VERIFY;
                line2 = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAAUG_ACCOUNT_PLZ_ENTR_BACKUP_CODE_WHEN_SET_TWO_STEP_VERIFY;
            }
            return line1 + "\n" + line2;
        }

        /// <summary>
        /// Render title of the 2FA backup page.
        /// </summary>
        protected override void RenderTitle()
        {
            SSOLogger.Start();
            string str2 = GetBackupSubTitile();
            RenderLogoTitleArea(Get2FATitle(), str2);
        }

        /// <summary>
        /// Callback of click verify button.
        /// </summary>
        /// <param name="sender">the object which do trigger</param>
        private void VerifyButton_OnClickEvent(object sender)
        {
            SSOLogger.Start();

            // Focus is placed on the verify button before loading starts, so it is the focused
            // item when the request is made.
            SetFocusItem(verifyButton);
            PlayLoading();
            // Request body for backup-code login; the raw entry text is sent as the code, and the
            // checkbox state decides whether the device is registered.
            LoginInfoBody loginInfoBody = new LoginInfoBody()
            {
                Type2FA = "3",
                IsregisterDevice = skipVerifyCheck.Checked,
                BackupCode = codeEntry.Text,
                AccountId = accountId,
                Password = password,
            };
            SSOLogger.Info($"{loginInfoBody}");

            // Sends the request with the country code and terms flag; OnLoginCB receives the
            // result and ends the loading state.
            viewModel.CodeVerify(loginInfoBody.LoginInfoBodyWithBackUpCode(), countryCode, termsAgree, OnLoginCB);
        }

        /// <summary>
        /// Render content layout of the 2FA backup page.
        /// </summary>
        protected override void RenderContentLayout()
        {
            SSOLogger.Start();

            // Root of the layout tree: a row holding the entry column, a divider and the
            // other-method column, followed by the checkbox row.
            SSOLayout mtlayout3 = new SSOLayout(SSOLayoutTypes.Base, SSOResizePolicy.FILI, SSOResizePolicy.FILI, SSOAlignType.CENTER, 0);
            SSOLayout mtLayout3_1 = new SSOLayout(SSOLayoutTypes.Box, SSOResizePolicy.USE_ACTUAL, SSOResizePolicy.USE_ACTUAL, SSOAlignType.VCENTER, 1)
            {
                WidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 48),
                MaxWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 109),
                MinWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_P, 48),
            };
            // Equal size, maximum and minimum fix this column at 109 by 48 units.
            SSOLayout mtLayout3_1_1 = new SSOLayout(SSOLayoutTypes.Base, SSOResizePolicy.FIW, SSOResizePolicy.FIW, SSOAlignType.VCENTER, 2, new SSOPadding { Top = 13 })
            {
                WidgetSize = new WidgetSize(109, 48),
                MaxWidgetSize = new WidgetSize(109, 48),
                MinWidgetSize = new WidgetSize(109, 48),
            };
            // Three stacked rows inside the column: text above the entry, the code entry, and text
            // below it.
            mtLayout3_1_1["layout1_3_1_1_1"] = new SSOLayout(SSOLayoutTypes.Base, SSOResizePolicy.FIW, SSOResizePolicy.FIW, SSOAlignType.CENTER, 1)
            {
                WidgetSize = new WidgetSize(95, 21),
                MaxWidgetSize = new WidgetSize(95, 21),
                MinWidgetSize = new WidgetSize(95, 21),
                ["layout1_3_1_1_2_1"] = new SSOLayout(SSOLayoutTypes.Box, SSOResizePolicy.FIW, SSOResizePolicy.FIW, SSOAlignType.LEFT, 1)
                {
                    WidgetSize = new WidgetSize(95, 5),
                    MinWidgetSize = new WidgetSize(95, 5),
                    ["textAboveEntry"] = textAboveEntry,
                },
                ["layout1_3_1_1_2_2"] = new SSOLayout(SSOLayoutTypes.Box, SSOResizePolicy.FIW, SSOResizePolicy.FIW, SSOAlignType.LEFT, 3)
                {
                    WidgetSize = new WidgetSize(95, 9),
                    MinWidgetSize = new WidgetSize(95, 9),
                    ["codeEntry"] = codeEntry,
                },
                ["layout1_3_1_1_2_3"] = new SSOLayout(SSOLayoutTypes.Box, SSOResizePolicy.FIW, SSOResizePolicy.FIW, SSOAlignType.LEFT, 1)
                {
                    WidgetSize = new WidgetSize(95, 5),
                    ["textBelowEntry"] = textBelowEntry,
                },
            };
            mtLayout3_1["layout_1_3_1_1"] = mtLayout3_1_1;
            // Thin divider between the entry column and the other-method column.
            mtLayout3_1["layout_1_3_1_2"] = new SSOLayout(SSOLayoutTypes.Base, SSOResizePolicy.FIW, SSOResizePolicy.FIW, SSOAlignType.RIGHT, 0)
            {
                WidgetSize = new WidgetSize(1, 43),
                ["divide"] = dividerLine,
            };
            // Fixed 59 by 42 column with the other-way label and a box holding the device and SMS
            // buttons.
            SSOLayout mtLayout3_1_3 = new SSOLayout(SSOLayoutTypes.Base, SSOResizePolicy.FIW, SSOResizePolicy.FIW, SSOAlignType.RIGHT, 3, new SSOPadding { Bottom = 3 })
            {
                WidgetSize = new WidgetSize(59, 42),
                MaxWidgetSize = new WidgetSize(59, 42),
                MinWidgetSize = new WidgetSize(59, 42),
            };
            mtLayout3_1_3["otherwayLabel"] = otherwayLabel;
            mtLayout3_1_3["layout1_3_1_3_1"] = new SSOLayout(SSOLayoutTypes.Base, SSOResizePolicy.FIW, SSOResizePolicy.FIW, SSOAlignType.VCENTER, 1)
            {
                WidgetSize = new WidgetSize(45, 19),
                ["deviceButton"] = deviceButton,
                ["smsButton"] = smsButton,
            };
            mtLayout3_1["layout_1_3_1_3"] = mtLayout3_1_3;
            mtlayout3["layout_1_3_1"] = mtLayout3_1;

            // Checkbox row spanning the page width, sized between the portrait and landscape
            // maxima.
            mtlayout3["layout_1_3_2"] = new SSOLayout(SSOLayoutTypes.Box, SSOResizePolicy.USE_ACTUAL, SSOResizePolicy.FIW, SSOAlignType.CENTER, 0)
            {
                WidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 10),
                MaxWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 10),
                MinWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_P, 10),
                ["skipVerifyCheck"] = skipVerifyCheck,
            };

            //用于捕获当前组件的焦点移动
            deviceButton.FocusAction = (o) =>
            {
                // The device button passes hasPushMethod and the SMS button passes its inverse, so
                // the two always pass opposite values.
                SetBtnFocusGained(o, hasPushMethod);
            };

            //用于捕获当前组件的焦点移动
            smsButton.FocusAction = (o) =>
            {
                SetBtnFocusGained(o, !hasPushMethod);
            };

            // Without a push method the device button is hidden but stays in the layout tree and
            // focus links.
            if (!hasPushMethod)
            {
                deviceButton?.Hide();
            }

            // Hands the finished tree to the page template body.
            AddLayoutToTemplateBody(mtlayout3);
            SSOLogger.End();
        }

        /// <summary>
        /// Update some component state after the head setting.
        /// Trigger the updateLayout manually.
        /// </summary>
        protected override void UpdateComponent()
        {
            SSOLogger.Start();
            // Handlers are attached only when the entry exists; the verify click is wired in
            // either case.
            if (codeEntry != null)
            {
                //用于捕获当前组件的文字变化
                codeEntry.TextChangeAction = (o) =>
                {
                    // Changes made while the entry is disabled neither update messages nor the
                    // button state.
                    if (codeEntry.Disabled)
                    {
                        return;
                    }
                    // Any length other than nine, for example eight characters, shows the
                    // backup-code rule text and disables verify; exactly nine clears the message
                    // and enables it.
                    if (codeEntry.Text.Length != 9)
                    {
                        UpdateTextWhenWrongCodeNum(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_BACKUP_CODES_CONTAIN_THREE_NUMBERS);
                        SetVerifyBtnDisable(true);
                    }
                    else
                    {
                        // The message text is set to a single space rather than removed.
                        UpdateTextWhenSendCode(" ");
                        SetVerifyBtnDisable(false);
                    }
                };

                //用于捕获回车按键触发
                codeEntry.OnInputDoneEvent += (object o, OnInputFinishEventArgs ev) =>
                {
                    // Enter with a complete nine-character code moves focus to the checkbox; a
                    // shorter or longer code leaves focus on the entry.
                    if (codeEntry.Text.Length == 9)
                    {
                        SetFocusItem(skipVerifyCheck).EnableAndSetLastFocus();
                    }
                };

                // Refreshes the entry layout before giving it the initial focus.
                codeEntry.UpdateLayout();
                SetFocusItem(codeEntry);
            }

            // Attaches the verify handler here, after the widgets have been set up by the render
            // steps.
            verifyButton.ClickAction = VerifyButton_OnClickEvent;
            SSOLogger.End();
        }

        /// <summary>
        /// create component list which will do handle action when left key press.
        /// </summary>
        /// <returns>component list</returns>
        protected override List<View> ComponentLeftKeyHandleInOOBE()
        {
            // Widgets that react to the left key in OOBE; in portrait the method buttons are added
            // to the list.
            List<View> components = new List<View>()
            {
                skipVerifyCheck,
                codeEntry,
                verifyButton
            };
            if (!bIsLandscape)
            {
                components.Add(smsButton);
                components.Add(deviceButton);
            }

            return components;
        }

        /// <summary>
        /// create component list which will do handle action when right key press.
        /// </summary>
        /// <returns>component list</returns>
        protected override List<View> ComponentRightKeyHandleInOOBE()
        {
            // Widgets that react to the right key in OOBE; in portrait the code entry is added as
            // well.
            List<View> components = new List<View>()
            {
                smsButton,
                deviceButton,
                skipVerifyCheck,
                verifyButton
            };
            if (!bIsLandscape)
            {
                components.Add(codeEntry);
            }

            return components;
        }

        /// <summary>
        /// Update the backup 2FA page with updated params.
        /// </summary>
        /// <param name="navigateInfo">Update params</param>
        protected override void UpdateView(NavigateInfo navigateInfo = null)
        {
            SSOLogger.Start();

            // The subtitle is rebuilt on each update, so it matches the wizard launch state at
            // that time; the second subtitle is cleared before the base update runs.
            var str2 = GetBackupSubTitile();
            RefreshSubTitles(str2, "");
            base.UpdateView(navigateInfo);
        }
    }
}
