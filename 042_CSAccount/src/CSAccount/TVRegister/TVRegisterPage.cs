/*
 * Shows the device serial number with a checkbox card to register the product under it, plus a
 * read-more button, a left action button and a Skip/Cancel button. The constructor builds the
 * widgets and their focus links. _RenderView then reads where navigation came from and the page
 * parameters, wires the buttons and builds the body. The left button's click sends the serial
 * number through TVRegisterModel, and OnUpdateSN picks the exit path from the result. The flags
 * isFromMyAccount, isLaunchAlone and bIsWizardOOBE choose how every exit route leaves the page,
 * and firstShow makes the long spoken introduction play once.
 */
using CSAccount.Common_Util;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using static CSAccount.Common_Util.PageManager;
using static CSAccount.Common_Util.ActionHandler;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using static CSAccount.Common_Util.AccountInfo;

namespace CSAccount.TVRegister
{
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eTVRegistration, ModuleLauncher.TVRegistration, PageTemplateType.StackUp1_2)]
    internal class TVRegisterPage : FluxBaseView
    {
        /// <summary>
        /// Enabled and focusable only while registrationCard is checked (see UpdateLButton); its
        /// ClickAction is assigned in _RenderView and only when Param1 is an Account.
        /// </summary>
        private readonly SSOButtonText L_Button;
        /// <summary>
        /// Its text and actions are set in _RenderView, because Cancel versus Skip and the exit
        /// route depend on the page the user came from.
        /// </summary>
        private readonly SSOButtonText R_Button;

        private readonly AgreementCard registrationCard;
        private readonly SSOButtonText readMoreBtn;

        private readonly TVRegisterModel viewModel;

        /// <summary>
        /// Filled in _RenderView from CountryDefaultResponse, falling back to empty, and read both
        /// by the body notice text and by the spoken introduction.
        /// </summary>
        private string sn_url = string.Empty;

        /// <summary>
        /// Both flags are set in _RenderView from navigateInfo.FromViewID; when navigateInfo is
        /// null both comparisons give false.
        /// </summary>
        private bool isFromMyAccount;
        private bool isLaunchAlone;
        /// <summary>
        /// One-shot flag shared by the card's focus-gained handler and R_Button's focus handler;
        /// whichever fires first speaks the full introduction and clears it.
        /// </summary>
        private bool firstShow = true;
        /// <summary>
        /// Comes from PageParam.Param2; it is shown in the body, spoken in the introduction and
        /// sent with the update request.
        /// </summary>
        private string serialNumber = string.Empty;

        private readonly string titleText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CAOCT_PRODUCT_REGISTRATION;
        private readonly string subTitleText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CANOV_REG_DEVICE_CUSTOMER_MSG;

        public TVRegisterPage() : base()
        {
            SSOLogger.Start();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.ENTER_PAGE, "PG_REQ_TVREGI");
            // The model is tied to this page's viewID from the base view; OnUpdateSN later reads
            // its Result and ErrorCode.
            viewModel = new TVRegisterModel(viewID);

            L_Button = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                Name = "L_Button",
                WidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                MaxWidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                Text = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_REGISTER,
                CellHorizontalAlignment = HorizontalAlignmentType.Center,
                CellVerticalAlignment = VerticalAlignmentType.Center
            };

            R_Button = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                Name = "R_Button",
                WidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                MaxWidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                CellHorizontalAlignment = HorizontalAlignmentType.Center,
                CellVerticalAlignment = VerticalAlignmentType.Center
            };
            AgreementCard.RegisterCurrentPreset();
            registrationCard = new AgreementCard(SSOResizePolicy.RESIZE_MATCH_PARENT, SSOResizePolicy.RESIZE_MATCH_PARENT)
            {
                BackgroundColorPreset = "CP_Plane230",
                WidgetSize = new WidgetSize(153, 11),
                MaxWidgetSize = new WidgetSize(153, 11),
                MinWidgetSize = new WidgetSize(79, 11),
                TextBox_Text = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CUSTOM_CBFEB_REG_PRODUCT_USING_SERIAL_NUM,
                ClickAction = delegate (View obj)
                {
                    if (obj is AgreementCard _registrationCard)
                    {
                        SetFocusItem(_registrationCard);
                        UpdateLButton();
                    }
                },
                FocusLostAction = delegate (View obj)
                {
                    if (obj is AgreementCard _registrationCard)
                    {
                        _registrationCard.SetTextWeight(OSDDefines.TEXT_FONTFAMILY_ONE500);
                        _registrationCard.UpdateLayout();
                    }
                },
                FocusGainedAction = delegate (View obj)
                {
                    if (obj is AgreementCard _registrationCard)
                    {
                        SetFocusItem(_registrationCard);
                        string msg = string.Empty;
                        _registrationCard.SetTextWeight(OSDDefines.TEXT_FONTFAMILY_ONE700);
                        _registrationCard.UpdateLayout();
                        
                        // The spoken text is built as checkbox label, checked or unchecked word,
                        // and card text, each joined by ", ".
                        if (_registrationCard.Checked)
                        {
                            msg = msg + MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_CHECKBOX_ACC + ", " + MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_CHECKED + ", " + _registrationCard.TextBox_Text;  
                        }
                        else
                        {
                            msg = msg + MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_CHECKBOX_ACC + ", " + MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_UNCHECKED_KR_UN + ", " + _registrationCard.TextBox_Text;
                        }

                        // On the first focus of the page the whole introduction (steps, title,
                        // subtitle, serial number, url notice) is wrapped around the card message.
                        if (firstShow)
                        {
                            msg = GetFirstEnteredTTS(msg);
                            firstShow = false;
                        }

                        BaseView.TtsReader(msg);
                    }
                }
            };

            readMoreBtn = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                Name = "ButtonBasicText",
                StartPoint = new WidgetSize(2, 1),
                WidgetSize = new WidgetSize(36, 9),
                MaxWidgetSize = new WidgetSize(36, 9),
                MinWidgetSize = new WidgetSize(32, 9),
                Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_TVPLUS_CAOCT_READ_MORE,
                FocusAction = (obj) =>
                {
                    SSOLogger.Start();
                    if (obj is SSOButtonText _readMoreBtn)
                    {
                        SetFocusItem(_readMoreBtn);
                    }
                    SSOLogger.End();
                },
                ClickAction = (obj) =>
                {
                    if (obj is SSOButtonText _readMoreBtn)
                    {
                        SetFocusItem(_readMoreBtn);
                        RegistrationReadMorePopup popup = new RegistrationReadMorePopup();
                        popup.Create();
                    }
                }
            };

            // Focus map: Right from the card goes to readMoreBtn, Down from either top widget goes
            // to the bottom buttons, and Up from either bottom button returns to the card.
            FocusSet.SetWidgetFocusManual(registrationCard, readMoreBtn, View.FocusDirection.Right, true);
            FocusSet.AddWidgetFocusMap(registrationCard, new System.Collections.Generic.List<View> { L_Button, R_Button }, View.FocusDirection.Down);
            FocusSet.AddWidgetFocusMap(readMoreBtn, new System.Collections.Generic.List<View> { L_Button, R_Button }, View.FocusDirection.Down);
            FocusSet.SetWidgetFocusManual(L_Button, registrationCard, View.FocusDirection.Up);
            FocusSet.SetWidgetFocusManual(R_Button, registrationCard, View.FocusDirection.Up);
        }

        /// <summary>
        /// In the OOBE wizard the left key behaves exactly like Back.
        /// </summary>
        protected override void LeftKeyClickHandlerInOOBE()
        {
            BackKeyEventHandler();
        }

        protected override void BackKeyEventHandler()
        {
            SSOLogger.Start();
            // The exit event is logged with regi_result=N before any branch, since leaving by Back
            // never registers the serial number.
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.EXIT_PAGE, "exit_by=C;regi_result=N");

            // When the page was the first one launched, it goes back through a system popup; the
            // callback launches the SigninDone module and destroys this view. The return keeps the
            // later branches from also running.
            if (isLaunchAlone)
            {
                SSOLogger.Info("launch signin done because of TVRegistration page alone");
                BackToPrevPage((ExitType o, string v) =>
                {
                    var module = Modules.GetLauncher(ModuleLauncher.SigninDone);
                    module?.LauncherInner(null);
                    DestroyView();
                }, ExitType.SystemPopup);
                return;
            }

            SSOLogger.Info("back to prev page directly");

            // Inside the wizard or when opened from MainView the base handler returns to the
            // previous page; any other origin closes the application.
            if (bIsWizardOOBE || isFromMyAccount)
            {
                SSOLogger.Info("OOBE or My Account: TV Registration Page back");
                SSOKPILog.Instance.OnExitPage(false, "tvregi=N;exit_by=C");
                base.BackKeyEventHandler();
            }
            else
            {
                SSOLogger.Info("Exit App in TV Registration page in StandAlone");
                SSOUtil.AppExit();
            }
        }

        public override void ShowView()
        {
            SSOLogger.Start();
            // Initial focus is set only when nothing is focused yet, so a later ShowView keeps the
            // user's last position; registrationCard is assigned in the constructor, making
            // R_Button the fallback only if it is null.
            if (GetFocusItem() == null)
            {
                if (registrationCard != null)
                {
                    SSOLogger.Info("Set focus to firstCardItem");
                    SetFocusItem(registrationCard);
                }
                else
                {
                    SSOLogger.Info("Set focus to r button");
                    SetFocusItem(R_Button);
                }
            }
            EnableAndSetLastFocus();
            // Records this module's launcher name as the current process state before the base
            // view is shown.
            SSOUtil.SetSSOProcessVconf(ModuleLauncher.TVRegistration.ToString());
            base.ShowView();
        }

        protected override void RenderMainLayout()
        {
            SSOLogger.Start();
        }

        protected override void _DestroyView()
        {
            SSOLogger.Start();
        }
        
        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();
            // Origin flags are computed first because R_Button's text and every exit route read
            // them.
            isFromMyAccount = navigateInfo?.FromViewID == ModulePages.MainView;
            isLaunchAlone = navigateInfo?.FromViewID == ModulePages.Default;

            SSOKPILog.Instance.EnterPage(KPIPageCategory.PG016);

            var param = navigateInfo?.PageParam;
            if (param != null)
            {
                // Non-string or missing parameters become empty strings, so the serial number
                // display and the request never receive null.
                var deviceId = param.Param3 as string ?? "";
                serialNumber = param.Param2 as string ?? "";

                var data = param.Param1;

                if (data is Account account)
                {
                    // The delegate captures account and deviceId now, but reads the serialNumber
                    // field at click time. Focus is disabled and loading shown until OnUpdateSN
                    // runs.
                    L_Button.ClickAction =
                        delegate (View obj)
                        {
                            if (obj is SSOButtonText model)
                            {
                                SetFocusItem(model).DisableFocus();
                                PlayLoading();
                                viewModel?.UpdateDeviceSN(account.GUID, serialNumber, deviceId, OnUpdateSN);
                            }
                        };
                }
            }
            // sn_url must be set before Create_Template_BODY and before any spoken introduction,
            // since both format it into the notice text.
            CountryDefaultResponse countryDefaultResponse = CountryDefaultResponse.Get();
            sn_url = countryDefaultResponse?.SnPageUrl ?? "";

            RenderTitleArea(titleText, subTitleText);
            // Styling is applied after RenderTitleArea, which is where the subtitle text box gets
            // created.
            if (SubTitle1TextBox != null)
            {
                SubTitle1TextBox.PointSize = 28;
                SubTitle1TextBox.TextColorChip = OSDDefines.POINT1100;
                SubTitle1TextBox.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600;
                SubTitle1TextBox.UpdateLayout();
            }

            // The body copies serialNumber and sn_url into its text boxes once, so both must
            // already hold their final values here.
            Create_Template_BODY();

            // From MainView the button reads Cancel and goes back; from anywhere else it reads
            // Skip.
            R_Button.Text = isFromMyAccount ? MyAccountTextResources.MyAccountTextResources.Resources.COM_TV_SID_CANCEL : MyAccountTextResources.MyAccountTextResources.Resources.SID_SKIP;
            // Skipping follows the same three exit routes as a successful update, but logs
            // exit_by=S with regi_result=N.
            R_Button.ClickAction =
                delegate (View obj)
                {
                    if (obj is SSOButtonText model)
                    {
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.EXIT_PAGE, "exit_by=S;regi_result=N");
                        SetFocusItem(model);
                        if (bIsWizardOOBE)
                        {
                            RightKeyClickHandlerInOOBE();
                        }
                        else if (isFromMyAccount)
                        {
                            BackToPrevPage();
                        }
                        else
                        {
                            SSOLogger.Info("Exit App in TV Registration page in StandAlone");
                            SSOUtil.AppExit();
                        }
                    }
                };
            // If R_Button receives focus first, the introduction is attached to its PlayText with
            // an empty extra part, and the card's handler will no longer add it.
            R_Button.FocusAction =
                delegate (View obj)
                {
                    if (obj is SSOButtonText model)
                    {
                        if (firstShow)
                        {
                            model.PlayText = GetFirstEnteredTTS("");
                            firstShow = false;
                        }
                    }
                };

            AddButtonInTemplateButton(new SSOButtonText[] { L_Button, R_Button });

            // Brings the left button in line with the card's current Checked state before the page
            // is first shown.
            UpdateLButton();
        }

        /// <summary>
        /// Loading stops before the result is checked. Only a string callback argument is acted on;
        /// the outcome is read from viewModel.Result, where anything other than exactly "ok" is
        /// sent to errorHandler with the model's ErrorCode.
        /// </summary>
        private void OnUpdateSN(object obj)
        {
            StopLoading(false);
            if (obj is string)
            {
                if ("ok" != viewModel.Result)
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.EXIT_PAGE, "exit_by=D;regi_result=N");
                    errorHandler.ErrorHandler(viewModel.ErrorCode, this);
                    return;
                }
                else
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.EXIT_PAGE, "exit_by=D;regi_result=Y");
                    SSOLogger.Info("TV Serial Number register succeed");

                    // Success leaves through the same routes as Skip: next wizard step in OOBE,
                    // back when from MainView, otherwise the application exits.
                    if (bIsWizardOOBE)
                    {
                        RightKeyClickHandlerInOOBE();
                    }
                    else if (isFromMyAccount)
                    {
                        BackToPrevPage();
                    }
                    else
                    {
                        SSOLogger.Info("Exit App in TV Registration page in StandAlone");
                        SSOUtil.AppExit();
                    }

                }
            }
        }

        /// <summary>
        /// Builds the introduction as steps text, then title, subtitle, serial label, serial number
        /// and extStr, each followed by ", ", then the url notice. For example, with an empty
        /// extStr and serial "ABC" the middle reads "…, ABC, , " before the formatted notice.
        /// </summary>
        private string GetFirstEnteredTTS(string extStr)
        {
            SSOLogger.Start();
            string returnStr = GetStepsTextInOOBE();

            returnStr += titleText + ", "
                        + subTitleText + ", "
                        + MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CS_DEVICEC_SN + ", " + serialNumber + ", "
                        + extStr + ", ";

            returnStr += string.Format(MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CS_MIX_CBMAR_WITHDRAW_CONSENT_PRODUCT_REG_BY_VISITING, sn_url);

            return returnStr;
        }

        /// <summary>
        /// Disabled and Focusable both follow Checked, so an unchecked card leaves the button both
        /// greyed out and skipped by navigation; checking the card also moves focus onto it.
        /// </summary>
        public void UpdateLButton()
        {
            SSOLogger.Start();
            L_Button.Disabled = !registrationCard.Checked;
            L_Button.Focusable = registrationCard.Checked;
            if (registrationCard.Checked)
            {
                SetFocusItem(L_Button).EnableAndSetLastFocus();
            }
            L_Button.UpdateLayout();
            SSOLogger.End();
        }

        /// <summary>
        /// The body is one vertical layout with three sections weighted 266, 453 and 133: the
        /// serial label and value over a background image, the card and read-more row, and the
        /// notice with the url.
        /// </summary>
        private void Create_Template_BODY()
        {
            SSOLogger.Start();

            var _template_BODY_Root_Child_0 = new SSOLayout(SSOLayoutTypes.VERTICAL, SSOResizePolicy.RESIZE_FILL_CONTENT, SSOResizePolicy.RESIZE_FILL_CONTENT, SSOAlignType.CENTER)
            {
                Name = "layout_1_3",
                WidgetSize = new WidgetSize(MaxWidth_L, 72),
                MaxWidgetSize = new WidgetSize(MaxWidth_L, 153),
                MinWidgetSize = new WidgetSize(MaxWidth_P, 72)
            };

            _template_BODY_Root_Child_0["layout_1_3_1"] = new SSOLayout(SSOLayoutTypes.VERTICAL, SSOResizePolicy.RESIZE_FILL_CONTENT, SSOResizePolicy.RESIZE_FILL_CONTENT, SSOAlignType.X_AXIS_CENTER, 1)
            {
                Name = "Layout_1_3_1",
                WidgetSize = new WidgetSize(207, 20),
                MaxWidgetSize = new WidgetSize(207, 30),
                MinWidgetSize = new WidgetSize(MaxWidth_P, 20),
                Weight = 266,
                ["Layout_SN_Regi"] = new SSOLayout(SSOLayoutTypes.VERTICAL, SSOResizePolicy.RESIZE_WRAP_CONTENT, SSOResizePolicy.RESIZE_WRAP_CONTENT, SSOAlignType.X_AXIS_CENTER, 1)
                {
                    Name = "Registration_ImgBox_Layout",
                    WidgetSize = new WidgetSize(78, 20),
                    BackgroundImage = Common_Data.SHARED_RES_PATH + "cs_registration_with_serial.json",
                    ["textBox_Regi_Title"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
                    {
                        Name = "TextBox_Registration_Title",
                        WidgetSize = new WidgetSize(78, 7),
                        TextColorChip = OSDDefines.BASIC1100,
                        TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                        PointSize = 24,
                        Text = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CS_DEVICEC_SN,
                        HorizontalAlign = HorizontalAlignment.Center,
                        UnitPadding = new Tizen.NUI.Extents(0, 0, 2, 0),
                    },
                    ["textBox_Regi_Value"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
                    {
                        Name = "TextBox_Registration_Value",
                        WidgetSize = new WidgetSize(78, 8),
                        TextColorChip = OSDDefines.BASIC1100,
                        TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE700,
                        PointSize = 28,
                        Text = serialNumber,
                        HorizontalAlign = HorizontalAlignment.Center,
                    }
                }
            };

            _template_BODY_Root_Child_0["layout_1_3_2"] = new SSOLayout(SSOLayoutTypes.VERTICAL, SSOResizePolicy.RESIZE_WRAP_CONTENT, SSOResizePolicy.RESIZE_FILL_CONTENT, SSOAlignType.CENTER, 0, new SSOPadding() { Left = 2 })
            {
                WidgetSize = new WidgetSize(207, 34),
                MaxWidgetSize = new WidgetSize(207, 40),
                MinWidgetSize = new WidgetSize(MaxWidth_P, 34),
                ThemeBackgroundColorChip = "CC_BG200",
                Weight = 453,
                ["layout_1_3_2_1"] = Create_Custom_Card_Button_Layout(registrationCard, readMoreBtn)
            };

            _template_BODY_Root_Child_0["Layout_1_3_3"] = new SSOLayout(SSOLayoutTypes.VERTICAL, SSOResizePolicy.RESIZE_WRAP_CONTENT, SSOResizePolicy.RESIZE_FILL_CONTENT, SSOAlignType.X_AXIS_CENTER, 1, new SSOPadding() { Top = 1 })
            {
                Weight = 133,
                MaxWidgetSize = new WidgetSize(207, 15),
                MinWidgetSize = new WidgetSize(110, 10),
                ["textBox"] = new SSOTextBox("C_TextBoxMultiLine_01", false)
                {
                    Name = "TextBox_Layout_1_3_3",
                    WidgetSize = new WidgetSize(195, 8),
                    MaxWidgetSize = new WidgetSize(195, 13),
                    MinWidgetSize = new WidgetSize(108, 8),
                    TextColorChip = OSDDefines.WHITE180,
                    TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                    PointSize = 20,
                    Text = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CS_MIX_CBMAR_WITHDRAW_CONSENT_PRODUCT_REG_BY_VISITING, sn_url),
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Top
                }
            };

            AddLayoutToTemplateBody(_template_BODY_Root_Child_0);

            SSOLogger.End();
        }

        /// <summary>
        /// Lays the card and the button side by side in a 205-unit row: the card column is 153 wide
        /// starting at 2 with weight 71, and the button column is 40 wide starting at 156 with
        /// weight 29.
        /// </summary>
        private SSOLayout Create_Custom_Card_Button_Layout(AgreementCard agreeCard, SSOButtonText button)
        {
            SSOLogger.Start();
            var _ret = new SSOLayout(SSOLayoutTypes.HORIZONTAL, SSOResizePolicy.RESIZE_WRAP_CONTENT, SSOResizePolicy.RESIZE_WRAP_CONTENT, SSOAlignType.CENTER, 2, new SSOPadding() { Left = 2, Right = 2 })
            {
                AutoResize = false,
                WidgetSize = new WidgetSize(205, 11),
                MaxWidgetSize = new WidgetSize(205, 11),
                MinWidgetSize = new WidgetSize(117, 11),
            };

            var layoutLeft = new SSOLayout(SSOLayoutTypes.VERTICAL, SSOResizePolicy.RESIZE_FILL_CONTENT, SSOResizePolicy.RESIZE_WRAP_CONTENT, SSOAlignType.Y_AXIS_CENTER, 1)
            {
                StartPoint = new WidgetSize(2, 0),
                WidgetSize = new WidgetSize(153, 11),
                MaxWidgetSize = new WidgetSize(153, 11),
                MinWidgetSize = new WidgetSize(79, 11),
                UnitSizeHeight = 11,
                Weight = 71,
                ["Registration_Card"] = agreeCard
            };
            _ret["layout_Left"] = layoutLeft;

            var layoutRight = new SSOLayout(SSOLayoutTypes.VERTICAL, SSOResizePolicy.RESIZE_FILL_CONTENT, SSOResizePolicy.RESIZE_WRAP_CONTENT, SSOAlignType.Y_AXIS_CENTER, 1)
            {
                StartPoint = new WidgetSize(156, 0),
                WidgetSize = new WidgetSize(40, 11),
                MaxWidgetSize = new WidgetSize(40, 11),
                MinWidgetSize = new WidgetSize(32, 11),
                UnitSizeHeight = 11,
                Weight = 29,
                ["buttonBasicText"] = button
            };
            _ret["layout_Right"] = layoutRight;

            // Children are laid out before the row so the row measures their final sizes; the card
            // column is then raised above its sibling in draw order.
            layoutLeft.UpdateLayout();
            layoutRight.UpdateLayout();
            _ret.UpdateLayout();

            layoutLeft.RaiseToTop();
            SSOLogger.End();
            return _ret;
        }

        /// <summary>
        /// In the wizard the left-key targets are the card plus whichever bottom button is active:
        /// R_Button while L_Button is disabled, otherwise L_Button.
        /// </summary>
        protected override System.Collections.Generic.List<View> ComponentLeftKeyHandleInOOBE()
        {
            var returnComponents = new System.Collections.Generic.List<View>();
            returnComponents.Add(registrationCard);
            if (L_Button.Disabled) //checkbox
            {
                returnComponents.Add(R_Button);
            }
            else
            {
                returnComponents.Add(L_Button);
            }

            return returnComponents;
        }

        /// <summary>
        /// Right-key targets in the wizard are always the read-more button and R_Button, whatever
        /// the card's state.
        /// </summary>
        protected override System.Collections.Generic.List<View> ComponentRightKeyHandleInOOBE()
        {
            return new System.Collections.Generic.List<View> { readMoreBtn, R_Button };
        }

        /// <summary>
        /// The exit key logs a page exit with tvregi=N only when the page was opened from MainView;
        /// other origins record nothing here.
        /// </summary>
        protected override void ExitKeyClickExtendHandler()
        {
            SSOLogger.Err("EXIT CASE >>>>>>>>>>>>>>>");
            if (isFromMyAccount)
            {
                SSOKPILog.Instance.OnExitPage(false, "tvregi=N;exit_by=O");
            }
        }
    }
}
