/*
 * Shows the account screen after sign-in and runs what follows when the user confirms it.
 * _RenderView takes the signed-in Account from the navigation parameters, picks the title and ID,
 * builds the title, content and button areas, and focuses the button. Pressing the button can turn
 * auto-login off in local storage, then starts PIN setup through the PinCode launcher; after a PIN
 * skip or success, or when PIN setup does not apply, it starts the TV registration launcher.
 * Registration results other than COMPLETE go to HandleSkipInTVRegistration. loginAccountInfo and
 * accountId are set during rendering and read by the layout and click handlers, so rendering must
 * come first.
 */
using CSAccount.Common_Util;
using static CSAccount.Common_Util.ActionHandler;
using static CSAccount.Common_Util.AccountInfo;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using MyAccountTextResources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static CSAccount.Common_Util.Views.OSDDefines;
using MyAccountTextResources.MyAccountTextResources;

namespace CSAccount.SigninDone
{
    /// <summary>
    /// Account screen shown after a successful sign-in. In first-time setup (OOBE) confirming
    /// advances the setup wizard; otherwise a skipped or failed registration exits the app.
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eSigninDonePage, ModuleLauncher.SigninDone, PageTemplateType.StackUp1_1)]
    class SigninDonePage : FluxBaseView
    {
        /// <summary>
        /// constructor
        ///
        /// </summary>
        public SigninDonePage() : base()
        {
            SSOLogger.Info("ID: " + this.viewID);

            // The checkbox starts checked, so staying signed in is the default unless the user
            // unchecks it; the initializer's sizes are applied after the constructor's size
            // argument.
            _sCheckBoxStaySignin = new SSOCheckBox(
                size: new WidgetSize(95, 9),
                title: Resources.TV_SID_ACCOUNT_STAY_SIGNED_IN,
                defaultValue: true,
                preset: "C_TextTileSingleLine_02")
            {
                FocusAction = this.SetFocusGained,
                WidgetSize = new WidgetSize(106, 8),
                MaxWidgetSize = new WidgetSize(106, 8),
                MinWidgetSize = new WidgetSize(106, 8)
            };

            // Screen reading of the checkbox includes the same hint text that is shown under it in
            // the content area.
            _sCheckBoxStaySignin.TtsExtendText = textInfoStaySignin;

            _sDoneButton = new SSOButtonText(style: "C_ButtonBasicText_01")
            {
                Text = bIsWizardOOBE ? Resources.COM_BUTTON_NEXT : Resources.COM_SID_DONE,
                WidgetSize = new WidgetSize(COMMON_NORMAL_BTN_W, COMMON_NORMAL_BTN_H),
                MaxWidgetSize = new WidgetSize(COMMON_NORMAL_BTN_W, COMMON_NORMAL_BTN_H),
                FocusAction = HandleFocusForTts,
                ClickAction = this.DoneButton_OnClickEvent
            };


            // Pressing Down on the checkbox moves focus to the Done/Next button.
            FocusSet.SetWidgetFocusManual(this._sCheckBoxStaySignin, this._sDoneButton, View.FocusDirection.Down);
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();
            // The title is reset on each render and replaced by the first name only in the cases
            // checked below.
            accountNameTitle = Resources.TV_SID_ACCOUNT_SIGNED_IN;

            // With no page parameter, or a Param1 that is not an Account, loginAccountInfo stays
            // unset on a first render, and the click handler then does nothing.
            PageParams pageParas = navigateInfo?.PageParam;

            if (pageParas != null)
            {
                if (pageParas.Param1 is Account accountInfo)
                {
                    this.loginAccountInfo = accountInfo;

                    //Only OOBE/RC show account FirstName
                    if (!string.IsNullOrEmpty(this.loginAccountInfo.FirstName) &&
                        ((bIsWizardOOBE || SSOUtil.Is23RC())))
                    {
                        accountNameTitle = this.loginAccountInfo.FirstName;
                    }

                    // accountId is shown under the avatar and passed to both the PIN and TV
                    // registration launchers.
                    this.accountId = this.loginAccountInfo.LoginId;
                }
            }
            SSOLogger.Info("Title: " + this.accountNameTitle + ", Account Id:  " + this.accountId);

            // The layout reads loginAccountInfo and accountId, so it must be built after they are
            // assigned.
            this.RenderMainLayout();

            // This first focus on the button runs HandleFocusForTts, which builds the full
            // screen-reading text once.
            SetFocusItem(_sDoneButton);

            SSOLogger.End();
        }

        protected override void _DestroyView()
        {
            SSOLogger.Info();
        }

        public override void ShowView()
        {
            SSOLogger.Start();
            // SigninDone is recorded as the current process step before the base view is shown.
            SSOUtil.SetSSOProcessVconf(ModuleLauncher.SigninDone.ToString());
            base.ShowView();
        }

        protected override void RenderMainLayout()
        {
            SSOLogger.Start();

            RenderTitle();

            //Content Area
            this.RenderContentLayout();

            this.AddButtonInTemplateButton(this._sDoneButton);

            SSOLogger.End();
        }

        protected override void BackKeyEventHandler()
        {
            SSOLogger.Start();

            // Outside OOBE the back key does nothing on this page.
            if (bIsWizardOOBE)
            {
                SSOLogger.Info("OOBE: Signin done Back key or Left key..");
                // In OOBE, back acts only while the button has focus; pressing it while the
                // checkbox has focus is ignored.
                if (_sDoneButton != null && _sDoneButton.HasFocus())
                {
                    SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.NA));
                    LeftKeyClickHandlerInOOBE();
                }
            }
            else
            {
                SSOLogger.Info("Normal: Signin done back key handling, ignore..");
            }
        }

        private void RenderTitle()
        {
            SSOLogger.Start();

            // The default description is formatted with the device type. Because the OOBE check
            // comes first, the OOBE text wins even on screen products.
            string descStr = string.Format(Resources.PJT_SID_ACCOUNT_TV_NOW_SIGNED_IN_ACCOUNT,
                                                                        SSOUtil.GetDeviceType());
            if (bIsWizardOOBE)
            {
                descStr = Resources.TV_SID_OOBE_CAJUL_ACCOUNT_U_A_SIGNED_IN_UR_SS_ACCOUNT;
            } else if(SSOUtil.IsScreenProductSupport())
            {
                descStr = Resources.REP_DEVICE_SCREEN_SID_ACCOUNT_CCDEC_NOW_SIGNED_IN_ACCOUNT;
            }

            this.RenderLogoTitleArea(accountNameTitle, descStr);

            SSOLogger.End();
        }

        private void DoneButton_PINLaunchedCB(string strResp)
        {
            SSOLogger.Start("PIN response: " + strResp);
            // Only these two response strings continue the flow. Any other value, including null,
            // returns the user to this page.
            if (strResp == "PINSkip" || strResp == "PINSuccess")
            {//As PIN status banner, no need success pop up
                SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.DONE));
                SSOLogger.Info("Switch to customization page.");
                SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.DONE));
                // TV registration runs after PIN setup, in place of a success popup.
                this.LaunchTVRegistration();
            }
            else
            {
                SSOLogger.Info("Back to SigninDonePage.");
                // Restores focus, which the PIN flow took away, to the last focused widget.
                this.EnableAndSetLastFocus();
            }
        }

        private async void LaunchTVRegistration()
        {
            SSOLogger.Start();

            // Focus stays disabled while the launch runs. The COMPLETE case below does not
            // re-enable it.
            DisableFocus();

            // If no TV_REGISTRATION launcher exists, the launch counts as failed and the flow goes
            // on as a skip.
            ModuleLaunchStatus status = await (Modules.GetLauncher(ModuleLauncher.TVRegistration)?.LauncherInnerSync(
                new ModuleLauncherInput
                {
                    AccountId = accountId,
                    Data = "N",
                    Page = ModulePages.PIN_PAGE,
                }
                ) ?? System.Threading.Tasks.Task.FromResult(ModuleLaunchStatus.ERRORPARAM));

            SSOLogger.Info($"{status}");

            // Example: a missing TVRegistration launcher yields ERRORPARAM, which reaches the
            // default case and is handled as a skip.
            switch (status)
            {
                case ModuleLaunchStatus.COMPLETE:
                    break;
                case ModuleLaunchStatus.NETWORKERROR:

                    // On a network error the skip waits until the error popup's callback fires.
                    SSOPopupUtil.HandleNetworkError(null, (backType, popupView) =>
                    {
                        HandleSkipInTVRegistration();
                    });
                    break;
                default:
                    HandleSkipInTVRegistration();
                    break;
            }
        }

        /// <summary>
        /// This is static, so it is formatted once for the type. The menu path inserted into the
        /// hint is two resources joined with " &gt; ".
        /// </summary>
        static readonly string textInfoStaySignin = string.Format(Resources.TV_SID_ACCOUNT_MIX_CAN_CHANGE_OPTION,
                                            Resources.COM_TV_SID_MY_ACCOUNT + " > " + Resources.TV_SID_EDIT_PROFILE_KR_MODY);

        private readonly SSOCheckBox _sCheckBoxStaySignin;

        private readonly SSOButtonText _sDoneButton;
        private SSOImageBox imageBox;
        /// <summary>
        /// Set to false after the first button focus, so the full screen reading happens only once
        /// per page instance.
        /// </summary>
        bool firstShow = true;

        private Account loginAccountInfo;
        /// <summary>
        /// Stays empty when no Account was passed. The ID label then shows nothing, and the
        /// launchers receive an empty id.
        /// </summary>
        private string accountId = string.Empty;
        private string accountNameTitle = string.Empty;

        private void DoneButton_OnClickEvent(object sender)
        {
            SSOLogger.Start();

            // Clicks are ignored until rendering has completed and an account is present.
            if (this.loginAccountInfo != null && renderComplete)
            {
                if (!_sCheckBoxStaySignin.Checked)
                {//If don't want stay signin, reset Auto login option
                    SSOLogger.Info("User uncheck stay signin, then need update DAO");
                    PlayLoading();
                    //if user does not want to stay signin
                    var userInEdit = this.loginAccountInfo.ToEditInDAO();
                    if (userInEdit != null)
                    {
                        // Inside this branch the box is unchecked, so this always stores
                        // ISSO_AUTO_LOGIN_OFF.
                        userInEdit.eAutoLoginOpt = _sCheckBoxStaySignin.Checked ?
                            Account.ISSO_AUTO_LOGIN_ON : Account.ISSO_AUTO_LOGIN_OFF;

                        // The result of the local update is only logged. The flow continues
                        // whether or not it succeeded.
                        SSOLogger.Info(RequestManager.UpdateUserInfoInLocal(userInEdit));
                    }

                    StopLoading();
                }

                SSOLogger.Info(this.loginAccountInfo.FirstName??"");
                // The default name is filled in before the PIN launcher is called, because
                // loginAccountInfo is handed to it as ExtInfo. It is changed only on this
                // in-memory object.
                if (string.IsNullOrEmpty(this.loginAccountInfo.FirstName))
                {
                    SSOLogger.Info(this.loginAccountInfo.LoginId??"");
                    this.loginAccountInfo.FirstName =
                                            SSOUtil.GetDefaultAccountName(this.loginAccountInfo.LoginId);
                }

                //start PIN setup
                var pinSetup = Modules.GetLauncher(ModuleLauncher.PinCode);
                // On 23RC models, or when no PinCode launcher exists, PIN setup is skipped and
                // registration starts at once.
                if (pinSetup != null && !SSOUtil.Is23RC())
                {
                    SSOLogger.Info("start PIN checker");
                    // The callback's first argument is the PIN response string that
                    // DoneButton_PINLaunchedCB checks.
                    pinSetup.LauncherInner(new ModuleLauncherInput
                    {
                        AccountId = accountId,
                        Data = Common_Data.L_ACTION_PIN_SETUP_ONLY,
                        Page = ModulePages.PIN_PAGE,
                        ExtInfo = loginAccountInfo,
                        CB = (o, v, e) =>
                        {
                            SSOLogger.Info("SigninDonePage, PIN Flow return");
                            DoneButton_PINLaunchedCB(o);
                        },
                        AppControlArgs = appEventArgsInBaseView
                    });
                }
                else
                {
                    // LaunchTVRegistration is async void, so this handler returns before
                    // registration finishes.
                    LaunchTVRegistration();
                }
            }

            SSOLogger.End();
        }

        private void RenderContentLayout()
        {
            SSOLogger.Start();

            //Layout
            var layout_1 = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.Fixed, SSOResizePolicy.Fixed, SSOAlignType.Center, 5, null)
            {
                WidgetSize = new WidgetSize(MaxWidth_L, 67),
                MaxWidgetSize = new WidgetSize(MaxWidth_L, 67),
                MinWidgetSize = new WidgetSize(MaxWidth_P, 67),
                ["layout_icon"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.Fixed, SSOResizePolicy.Fixed, SSOAlignType.TopCenter, 3, null)
                {
                    WidgetSize = new WidgetSize(119, 42),
                    MaxWidgetSize = new WidgetSize(119, 42),
                    MinWidgetSize = new WidgetSize(119, 42),
                    ["Image"] = imageBox = new SSOImageBox()
                    {
                        ResourceUrl = loginAccountInfo?.GetUserProfileImage(),
                        WidgetSize = new WidgetSize(23, 23)
                    },
                    ["ID"] = new SSOTextBox("C_TextBoxMultiLine_01", false)
                    {
                        Text = this.accountId,
                        PointSize = 28,
                        TextWeight = TEXT_FONTFAMILY_ONE400,
                        TextColorChip = BASIC1100,
                        WidgetSize = new WidgetSize(119, 6),
                        MinWidgetSize = new WidgetSize(119, 6),
                        MaxWidgetSize = new WidgetSize(119, 6),
                        HorizontalAlign = HorizontalAlignment.Center,
                        VerticalAlign = VerticalAlignment.Center,
                        MultiLine = true,
                        OverflowOption = SSOTextOverflow.Ellipsis
                    }
                },
                ["layout_checkbox"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.Fixed, SSOResizePolicy.Fixed, SSOAlignType.TopCenter, 1, null)
                {
                    WidgetSize = new WidgetSize(119, 20),
                    MaxWidgetSize = new WidgetSize(119, 20),
                    MinWidgetSize = new WidgetSize(119, 20),
                    ["layout_checkbox_stay"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.Fixed, SSOResizePolicy.Fixed, SSOAlignType.TopCenter, 1, null)
                    {
                        WidgetSize = new WidgetSize(119, 17),
                        MaxWidgetSize = new WidgetSize(119, 17),
                        MinWidgetSize = new WidgetSize(119, 17),
                        ["checkbox"] = this._sCheckBoxStaySignin,
                        ["Text_Info"] = new SSOTextBox("C_TextBoxMultiLine_01",false)
                        {
                            Text = textInfoStaySignin,
                            PointSize = 24,
                            TextWeight = TEXT_FONTFAMILY_ONE400,
                            TextColorChip = BASIC190,
                            WidgetSize = new WidgetSize(88, 10),
                            MaxWidgetSize = new WidgetSize(88, 10),
                            MinWidgetSize = new WidgetSize(88, 10),
                            HorizontalAlign = HorizontalAlignment.Begin,
                            VerticalAlign = VerticalAlignment.Top,
                            MultiLine = true,
                            OverflowOption = SSOTextOverflow.Ellipsis
                        },
                    }
                }
            };

            // The avatar URL is null when no account is set. imageBox keeps a reference to the
            // image widget created in the initializer.
            AddLayoutToTemplateBody(layout_1);

            SSOLogger.End();
        }

        protected override List<View> ComponentLeftKeyHandleInOOBE()
        {
            // In OOBE, left-key handling covers the checkbox and the button.
            return new List<View> { this._sCheckBoxStaySignin, this._sDoneButton };
        }

        protected override List<View> ComponentRightKeyHandleInOOBE()
        {
            // Right-key handling covers the same two widgets as left-key handling.
            return new List<View> { this._sCheckBoxStaySignin, this._sDoneButton };
        }

        protected override void ExitKeyClickExtendHandler()
        {
            // The exit is logged with no exit reason before the base exit handling runs.
            SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.NA));
            base.ExitKeyClickExtendHandler();
        }

        protected override void LeftKeyClickHandlerInOOBE()
        {
            SSOLogger.Start();

            SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.NA));

            // Sends the previous-step request to the setup wizard, which leaves this page.
            SendResponseToSSOUGInOOBE("PREV_KEY");
        }

        protected override void RightKeyClickHandlerInOOBE()
        {
            SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.NA));

            // The right key goes straight to TV registration. It skips the auto-login update and
            // the PIN setup that the button performs.
            LaunchTVRegistration();
        }

        private void HandleSkipInTVRegistration()
        {
            SSOLogger.Start();
            if (bIsWizardOOBE)
            {
                // This calls the base handler, not this class's override, because the override
                // would start TV registration again instead of advancing the wizard.
                base.RightKeyClickHandlerInOOBE();
            }
            else
            {
                // Outside OOBE, a skipped or failed registration ends the app.
                SSOUtil.AppExit();
            }
        }
        void HandleFocusForTts(View obj)
        {
            // Focus is set before the text is built, so the button stays focused even after
            // firstShow is false.
            SetFocusItem(obj);

            string strText = string.Empty;
            if (firstShow)
            {
                // The first reading joins the wizard step text, title, subtitle, ID label and
                // value, checkbox label and state, and the hint, with commas between them.
                strText = GetStepsTextInOOBE();
                strText += this.TitleTextBox?.Text + ", " + this.SubTitle1TextBox?.Text + ", " +
                    Resources.SID_ID + ", " + this.accountId + ", ";
                strText += this._sCheckBoxStaySignin.MainText + " , " + _sCheckBoxStaySignin.CheckBoxStateStr()+ ", " + textInfoStaySignin + ", ";
                firstShow = false;
                // The combined text is handed to the button to read. Later focus changes fall back
                // to the button's own reading.
                _sDoneButton?.SetPlayText(strText);
            }
        }

        /// <summary>
        /// This overload has the popup back-event signature and forwards to the parameterless skip
        /// handling.
        /// </summary>
        void HandleSkipInTVRegistration(PopupBackEventType backType,
                     PopupView popupView)
        {
            HandleSkipInTVRegistration();
        }
    }
}
