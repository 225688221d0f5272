/*
 * Builds the Main Benefit page: a title, a row with an image beside three header/description
 * pairs, and two buttons that hand off to the sign-in or account-creation launchers. The
 * constructor creates both buttons. _RenderView reads the navigation parameters, wires OOBE back
 * handling and calls RenderMainLayout, which renders the title, content and buttons in that order.
 * ShowView then builds the spoken text from guideMessage, which GetDescriptionItem fills during
 * rendering, and writes this page's name to the SSO process vconf. Each click, key and back path
 * reports an exit reason through SSOKPILog before leaving, and AccountStatusChangeCB closes the
 * page in OOBE easy-setup mode while the vconf still names this page.
 */
using System;
using System.Collections.Generic;
using CSAccount.Common_Util;
using static CSAccount.Common_Util.ActionHandler;
using static CSAccount.Common_Util.PageManager;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using MyAccountTextResources;

namespace CSAccount.MainBenefit
{
    /// <summary>
    /// defines page layout of Main Benefit Page
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eMainBenefitPage, ModuleLauncher.MainBenefit, PageTemplateType.StackUp1_2)]
    public class MainBenefitPage : FluxBaseView
    {
        /// <summary>The KPI page event's input when the page is destroyed.</summary>
        private static readonly string DestroyPageKey = "destroy";

        /// <summary>
        /// Every ShowView sets this back to true and InitTtsText clears it, so the spoken text is
        /// rebuilt on each show, not only the first.
        /// </summary>
        private bool firstShow = true;

        /// <summary>
        /// Created once in the constructor and kept for the page's life. RenderBottom later
        /// attaches its click handler and places it in the template, and MainBenefitPageBack checks
        /// whether it has focus.
        /// </summary>
        private readonly SSOButtonText signInButton;
        private readonly SSOButtonText createButton;
        /// <summary>
        /// GetDescriptionItem appends each benefit header and description here, each followed by ",
        /// ". InitTtsText reads it, so it stays empty until RenderContentLayout has run.
        /// </summary>
        private string guideMessage = string.Empty;

        /// <summary>
        /// Starts true and changes only in _RenderView in OOBE when Param1 is a ModulePages value:
        /// it becomes false for LifeTimeAccountScreen and true for any other page.
        /// </summary>
        private bool isFirstLaunchInOOBE = true;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MainBenefitPage() : base()
        {
            SSOLogger.Info("ID: " + viewID);
            // The label depends on bIsWizardOOBE at construction time: in the wizard it uses the
            // use-existing-account string, otherwise the plain sign-in string. No ClickAction is
            // set yet; RenderBottom attaches it.
            signInButton = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                Name = "signInButton",
                Text = bIsWizardOOBE ? MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_USE_EXIST_ACCOUNT :
                    MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_ACCOUNT_CCNOV_SIGN_IN,
                WidgetSize = new WidgetSize(49, 9),
                MaxWidgetSize = new WidgetSize(49, 9),
                FocusAction = new FocusHandler(SetFocusGained)
            };

            // Same style as the sign-in button, with the same SetFocusGained handler and a size
            // fixed at (49, 9) because WidgetSize and MaxWidgetSize are equal. Only the text
            // differs between OOBE and normal mode.
            createButton = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                Name = "createButton",
                Text = bIsWizardOOBE ? MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_CREATE_NEW_ACCOUNT :
                    MyAccountTextResources.MyAccountTextResources.Resources.SID_CREATE_ACCOUNT,
                WidgetSize = new WidgetSize(49, 9),
                MaxWidgetSize = new WidgetSize(49, 9),
                FocusAction = new FocusHandler(SetFocusGained)
            };
        }

        /// <summary>
        /// _RenderView
        /// </summary>
        /// <param name="navigateInfo">navigateInfo</param>
        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start("");

            // A null navigateInfo or PageParam skips all OOBE setup, including the back-key hook,
            // and goes straight to rendering.
            var pageParams = navigateInfo?.PageParam;
            if (pageParams != null)
            {
                SSOLogger.Info($"is OOBE {bIsWizardOOBE}");
                if (bIsWizardOOBE == true)
                {
                    // The type test guards the cast: if Param1 is null or not a ModulePages,
                    // isFirstLaunchInOOBE keeps its previous value. For example, Param1 =
                    // LifeTimeAccountScreen gives false, and Param1 = MainBenefitPage gives true.
                    if (pageParams.Param1 is ModulePages)
                    {
                        var ret = (ModulePages)pageParams.Param1;
                        isFirstLaunchInOOBE = ret != ModulePages.LifeTimeAccountScreen;
                    }

                    SSOLogger.Info($"isFirstLaunchInOOBE {isFirstLaunchInOOBE}");
                    // Registers MainBenefitPageBack for the back key. Outside OOBE nothing is
                    // registered here.
                    SetOperationWhenClickBackKey(MainBenefitPageBack);
                }
            }

            RenderMainLayout();

            // Stores the easy-setup flag in the shared SSOUtil property after rendering.
            // AccountStatusChangeCB reads it later to decide whether to close the page.
            SSOUtil.IsTypeEasySetupMobileSSO = SSOUtil.IsTypeEasySetupMobileOOBESSO();
        }

        /// <summary>
        /// _DestroyView
        /// </summary>
        protected override void _DestroyView()
        {
            SSOLogger.Info();
            // Reports the page-destroy event, with no extra data, each time the view is destroyed.
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.Page, DestroyPageKey, null);
        }

        /// <summary>
        /// ShowView
        /// </summary>
        public override void ShowView()
        {
            SSOLogger.Info();
            firstShow = true;
            // Must come after the firstShow reset. Otherwise InitTtsText would skip building the
            // text on every show after the first.
            InitTtsText();
            // Writes this page's launcher name, the same string AccountStatusChangeCB compares
            // against. That callback acts only while this value is still the one last written.
            SSOUtil.SetSSOProcessVconf(ModuleLauncher.MainBenefit.ToString());

            // A default focus is chosen only when nothing holds focus, so an existing focus item
            // is left as it is.
            if (GetFocusItem() == null)
            {
                SetFocusItem(signInButton);
            }
        }

        /// <summary>
        /// HideView
        /// </summary>
        public override void HideView()
        { }

        /// <summary>
        /// Render Main Layout of View
        /// </summary>
        protected override void RenderMainLayout()
        {
            SSOLogger.Info();

            // RenderContentLayout has to run before InitTtsText reads guideMessage, because it is
            // what fills it. The buttons are placed last by RenderBottom.
            RenderTitle();
            RenderContentLayout();
            RenderBottom();
        }

        /// <summary>
        /// Back-key operation, registered only in OOBE. It acts only when one of the two buttons
        /// has focus; otherwise nothing happens here. It logs an ETC exit, destroys the view, and
        /// then sends PREV_KEY.
        /// </summary>
        private void MainBenefitPageBack(ExitType type, string value)
        {
            SSOLogger.Start();
            if (bIsWizardOOBE)
            {
                if ((signInButton != null && signInButton.HasFocus()) ||
                    (createButton != null && createButton.HasFocus()))
                {
                    SSOLogger.Info("OOBE: Main Benefit Page back");

                    SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.ETC));
                    this.DestroyView();
                    SendResponseToSSOUGInOOBE("PREV_KEY");
                }
            }
        }

        /// <summary>
        /// While renderComplete is false the press is only logged and nothing is launched.
        /// </summary>
        private void SigninButton_OnClickEvent(Tizen.NUI.BaseComponents.View sender)
        {
            SSOLogger.Start();
            if (renderComplete)
            {
                SSOKPILog.Instance.OnExitPage(false, 
                                              KPIConst.SetExitBy(KPIConst.SI));
                // Moves focus to the pressed button and calls DisableFocus on the result before
                // the launcher starts.
                SetFocusItem(sender).DisableFocus();
                // The null-conditional call means nothing is launched if no launcher is returned
                // for RemoteLoginQR_Signin. ExtInfo is false here and true in
                // CreateButton_OnClickEvent; Page names this page in both.
                Modules.GetLauncher(ModuleLauncher.RemoteLoginQR_Signin)?.LauncherInner(new ModuleLauncherInput
                {
                    Page = ModulePages.MainBenefitPage,
                    ExtInfo = false
                });
            }
            else
            {
                SSOLogger.Info("Seems animation is not finished");
            }
        }

        /// <summary>
        /// Mirrors SigninButton_OnClickEvent with exit reason SU, the RemoteLoginQR_Create
        /// launcher, and ExtInfo set to true.
        /// </summary>
        private void CreateButton_OnClickEvent(Tizen.NUI.BaseComponents.View sender)
        {
            SSOLogger.Start();
            if (renderComplete)
            {
                SSOKPILog.Instance.OnExitPage(false, 
                                              KPIConst.SetExitBy(KPIConst.SU));
                SetFocusItem(sender).DisableFocus();
                Modules.GetLauncher(ModuleLauncher.RemoteLoginQR_Create)?.LauncherInner(new ModuleLauncherInput
                {
                    Page = ModulePages.MainBenefitPage,
                    ExtInfo = true
                });
            }
            else
            {
                SSOLogger.Info("Seems animation is not finished");
            }
        }

        /// <summary>
        /// RenderTitle
        /// </summary>
        private void RenderTitle()
        {
            // The subnote comes from GetSubnoteText, which returns an empty string, so the title
            // area gets empty subnote text.
            RenderTitleArea(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBJUL_SIGN_IN_ACOUNT_RANGE_QUAVILOR_SERVICES, GetSubnoteText());
        }

        /// <summary>
        /// RenderContentLayout
        /// </summary>
        private void RenderContentLayout()
        {
            SSOLogger.Start();
            // GetDescriptionItem always returns exactly three items, so data[0] to data[2] are in
            // range. It also appends to guideMessage as a side effect.
            var data = GetDescriptionItem();
            var adviceLayout = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.SizeFixedOffsetFromParent, SSOResizePolicy.SizeFixedOffsetFromParent,
                SSOAlignType.HCenter, 1)
            {
                Name = "layout1_3And4",
                ["1_3"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.FillToParent, SSOResizePolicy.SizeRelativeToParent,
                                        SSOAlignType.HCenter, 0)
                {
                    WidgetSize = new WidgetSize(MaxWidth_L, 74),
                    MaxWidgetSize = new WidgetSize(MaxWidth_L, 137),
                    MinWidgetSize = new WidgetSize(MaxWidth_P, 74),
                    ["1_3_1"] = new SSOLayout(SSOLayoutTypes.Horizontal, SSOResizePolicy.FillToParent,
                                                  SSOResizePolicy.SizeRelativeToParent, SSOAlignType.VCenter, 0)
                    {
                        WidgetSize = new WidgetSize(MaxWidth_L, 63),
                        MaxWidgetSize = new WidgetSize(MaxWidth_L, 126),
                        MinWidgetSize = new WidgetSize(MaxWidth_P, 63),
                        ["1_3_1_1"] = new SSOLayout(SSOLayoutTypes.Horizontal, SSOResizePolicy.UseNaturalSize,
                                                        SSOResizePolicy.UseNaturalSize, SSOAlignType.VCenter, 0, new SSOPadding
                                                        {
                                                            Top = 5
                                                        })
                        {
                            // The image cell is 129 by 63 and can shrink to 119 wide. It has 5 of
                            // top padding around a 118 by 56 image.
                            WidgetSize = new WidgetSize(129, 63),
                            MaxWidgetSize = new WidgetSize(129, 63),
                            MinWidgetSize = new WidgetSize(119, 63),
                            ["Image"] = new SSOImageBox(false)
                            {
                                ResourceUrl = SSOUtil.GetImageUrlInSSOResource("account_benefit.svg"),
                                WidgetSize = new WidgetSize(118, 56)
                            }
                        },
                        ["1_3_1_2"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.FillToParent,
                                                        SSOResizePolicy.UseNaturalSize, SSOAlignType.VCenter, 4)
                        {
                            WidgetSize = new WidgetSize(90, 63),
                            MaxWidgetSize = new WidgetSize(90, 63),
                            MinWidgetSize = new WidgetSize(90, 63),
                            ["1_3_1_2_1"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.FillToParent,
                                                              SSOResizePolicy.UseNaturalSize,
                                                              SSOAlignType.Left, 1)
                            {
                                WidgetSize = new WidgetSize(84, 16),
                                MaxWidgetSize = new WidgetSize(84, 16),
                                MinWidgetSize = new WidgetSize(84, 16),
                                ["Label1"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
                                {
                                    WidgetSize = new WidgetSize(84, 7),
                                    Text = data[0]?.Header,
                                    TextColorChip = OSDDefines.BASIC1100,
                                    PointSize = 32,
                                    TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                                    VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                                    OverflowOption = SSOTextOverflow.Ellipsis,
                                },
                                ["Label2"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
                                {
                                    WidgetSize = new WidgetSize(84, 8),
                                    Text = data[0]?.Description,
                                    TextColorChip = OSDDefines.WHITE180,
                                    PointSize = 20,
                                    TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                                    VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                                    MultiLine = true
                                }
                            },
                            ["1_3_1_2_2"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.FillToParent,
                                                              SSOResizePolicy.UseNaturalSize,
                                                              SSOAlignType.Left, 1)
                            {
                                WidgetSize = new WidgetSize(84, 16),
                                MaxWidgetSize = new WidgetSize(84, 16),
                                MinWidgetSize = new WidgetSize(84, 16),
                                ["Label1"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
                                {
                                    WidgetSize = new WidgetSize(84, 7),
                                    Text = data[1]?.Header,
                                    TextColorChip = OSDDefines.BASIC1100,
                                    PointSize = 32,
                                    TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                                    VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                                    OverflowOption = SSOTextOverflow.Ellipsis,
                                },
                                ["Label2"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
                                {
                                    WidgetSize = new WidgetSize(84, 8),
                                    Text = data[1]?.Description,
                                    TextColorChip = OSDDefines.WHITE180,
                                    PointSize = 20,
                                    TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                                    VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                                    MultiLine = true
                                }
                            },
                            ["1_3_1_2_3"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.FillToParent,
                                                              SSOResizePolicy.UseNaturalSize,
                                                              SSOAlignType.Left, 1)
                            {
                                WidgetSize = new WidgetSize(84, 16),
                                MaxWidgetSize = new WidgetSize(84, 16),
                                MinWidgetSize = new WidgetSize(84, 16),
                                ["Label1"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
                                {
                                    WidgetSize = new WidgetSize(84, 7),
                                    Text = data[2]?.Header,
                                    TextColorChip = OSDDefines.BASIC1100,
                                    PointSize = 32,
                                    TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                                    VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                                    OverflowOption = SSOTextOverflow.Ellipsis,
                                },
                                ["Label2"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
                                {
                                    WidgetSize = new WidgetSize(84, 8),
                                    Text = data[2]?.Description,
                                    TextColorChip = OSDDefines.WHITE180,
                                    PointSize = 20,
                                    TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                                    VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                                    MultiLine = true
                                }
                            }
                        }
                    }
                }
            };
            // The content tree goes into the template body. The buttons are added separately in
            // RenderBottom through the template button area.
            AddLayoutToTemplateBody(adviceLayout);
            SSOLogger.End();
        }

        /// <summary>
        /// RenderBottom
        /// </summary>
        private void RenderBottom()
        {
            SSOLogger.Start();
            // Handlers are attached here, not in the constructor, so the buttons have no
            // ClickAction until the page has rendered.
            signInButton.ClickAction = new ClickHandler(SigninButton_OnClickEvent);
            createButton.ClickAction = new ClickHandler(CreateButton_OnClickEvent);
            // The sign-in button is passed first and the create button second.
            AddButtonInTemplateButton(signInButton, createButton);
            SSOLogger.End();
        }

        private void InitTtsText()
        {
            // The text is built from the GetStepsTextInOOBE text, then the title, subtitle and
            // guideMessage, each followed by ", ". For example, with empty steps text and
            // subtitle, title T and guideMessage "H, D, ", the result is "T, , H, D, , ".
            var ret = string.Empty;
            if (firstShow == true)
            {
                firstShow = false;
                ret += GetStepsTextInOOBE();
                ret = ret + TemplateTitleText + ", " + TemplateSubTitle1Text + ", ";
                ret = ret + guideMessage + ", ";

                // Only signInButton gets the play text. This is the button ShowView focuses when
                // nothing else has focus.
                signInButton?.SetPlayText(ret);
            }
        }

        private List<BenefitMsg> GetDescriptionItem()
        {
            var item1 = new BenefitMsg(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBAUG_USE_VARIOUS_APPS, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBAUG_DISCOVER_DOWNLOAD_VARIOUS_APPS_IN_APP_STORE);
            var item2 = new BenefitMsg(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBAUG_KEEP_YOUR_SETTINGS_SMART, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBAUG_USE_SETTINGS_ON_SCREEN_AUTOMATIC_BACKUP);
            // Empty header and description keep the list at three entries when
            // RegistrationSerialSupport is false. In that case the third layout block shows empty
            // labels.
            var item3 = new BenefitMsg("", "");
            if (DeviceInfo.RegistrationSerialSupport == true)
            {
                item3 = new BenefitMsg(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBAUG_SIMPLE_WARRANTY_SUPPORT, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBAUG_GET_EASIER_WARRANTY_SUPPORT_REGISTERING_PRODUCT);
            }

            var ret = new List<BenefitMsg>
            {
                item1,
                item2,
                item3
            };

            // guideMessage is not cleared here, so each call appends six more strings. For
            // example, it appends "H1, D1, H2, D2, , , " when the third item is empty.
            foreach (var item in ret)
            {
                guideMessage = guideMessage + item.Header + ", ";
                guideMessage = guideMessage + item.Description + ", ";
            }

            return ret;
        }

        /// <summary>
        /// Always returns an empty string; apart from the Start log it has no effect.
        /// </summary>
        private static string GetSubnoteText()
        {
            SSOLogger.Start();
            var ret = string.Empty;
            return ret;
        }

        /// <summary>
        /// Supplies signInButton as the only entry of the list for the base class's OOBE left-key
        /// handling.
        /// </summary>
        protected override List<Tizen.NUI.BaseComponents.View> ComponentLeftKeyHandleInOOBE()
        {
            return new List<Tizen.NUI.BaseComponents.View>
            {
                signInButton
            };
        }

        /// <summary>
        /// Supplies createButton as the only entry of the list for OOBE right-key handling.
        /// </summary>
        protected override List<Tizen.NUI.BaseComponents.View> ComponentRightKeyHandleInOOBE()
        {
            return new List<Tizen.NUI.BaseComponents.View>
            {
                createButton
            };
        }

        /// <summary>
        /// The left key in OOBE reports an ETC exit and sends PREV_KEY without calling DestroyView,
        /// unlike MainBenefitPageBack.
        /// </summary>
        protected override void LeftKeyClickHandlerInOOBE()
        {
            SSOLogger.Start();

            SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.ETC));
            SendResponseToSSOUGInOOBE("PREV_KEY");
        }

        /// <summary>
        /// Records the ETC exit before handing over to the base right-key behaviour.
        /// </summary>
        protected override void RightKeyClickHandlerInOOBE()
        {
            SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.ETC));

            base.RightKeyClickHandlerInOOBE();
        }

        /// <summary>
        /// Adds only the ETC exit report to exit-key handling.
        /// </summary>
        protected override void ExitKeyClickExtendHandler()
        {
            SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.ETC));
        }

        /// <summary>
        /// Reports exit reason RETURN, then runs the base back-key handling.
        /// </summary>
        protected override void BackKeyEventHandler()
        {
            SSOKPILog.Instance.OnExitPage(false, KPIConst.SetExitBy(KPIConst.RETURN));

            base.BackKeyEventHandler();
        }

        /// <summary>
        /// Callback passed to BackToPrevPage by AccountStatusChangeCB. Only for
        /// EasySetupMobileCancel does it hide and destroy the page and start RemoteLoginQR_Signin
        /// with null input; any other exit type is only logged.
        /// </summary>
        private void EasySetupToSignInDoneHandler(ExitType type, string value)
        {
            SSOLogger.Start();

            if (type == ExitType.EasySetupMobileCancel)
            {
                HideView();
                DestroyView();
                Modules.GetLauncher(ModuleLauncher.RemoteLoginQR_Signin)?.LauncherInner(null);
            }

            SSOLogger.End();
        }

        /// <summary>
        /// Account status change callback function.
        /// </summary>
        /// <param name="isLogin">Whether login.</param>
        /// <param name="accountId">Account Id.</param>
        protected override void AccountStatusChangeCB(bool isLogin, string accountId)
        {
            SSOLogger.Start($"isLogin: {isLogin}, bIsWizardOOBE: {bIsWizardOOBE}");

            var vconf = SSOUtil.GetSSOProcessVconf();
            var checkvconf = ModuleLauncher.MainBenefit.ToString();
            // Exact string match against ModuleLauncher.MainBenefit.ToString(), the value ShowView
            // writes. Any other stored value makes this callback do nothing.
            var bIsMainBenefitPage = vconf == checkvconf;
            SSOLogger.Info($"bIsMainBenefitPage: {bIsMainBenefitPage}, IsTypeEasySetupMobileSSO: {SSOUtil.IsTypeEasySetupMobileSSO}");

            // All three flags must be true. For example, in OOBE with the easy-setup flag true and
            // vconf still set to MainBenefit, the page goes back; with bIsWizardOOBE false nothing
            // happens. isLogin is only logged and does not affect the decision.
            if ((SSOUtil.IsTypeEasySetupMobileSSO && bIsWizardOOBE) == true && bIsMainBenefitPage == true)
            {
                try
                {
                    // Any exception from going back is logged with its message and stack trace and
                    // not rethrown, so the callback still returns normally.
                    BackToPrevPage(EasySetupToSignInDoneHandler, ExitType.EasySetupMobileCancel, "");
                }
                catch (Exception exception)
                {
                    SSOLogger.Err(exception.Message + " : " + exception.StackTrace);
                }
            }

            SSOLogger.End();
        }
    }
}
