/*
 * Shows a remote-login screen where the TV displays a link and a one-time code that the user
 * enters on another device, with an expiry line that is rewritten as a countdown. The page plugs
 * into RemoteLoginCommon through overrides. ShowRemoteLoginView requests an SSO token and then a
 * user code from the view model. UpdateAndShowLayoutAfterGetAuthCode fills the four labels that
 * the constructor builds and RenderRemoteLoginContent places. Refreshing blanks the labels, while
 * the new-code and error-retry paths repeat the same view-model request with the same callback.
 * Leaving the page logs a KPI event, then either terminates the app or goes back to the previous
 * page.
 */
using System;
using System.Collections.Generic;
using CSAccount.Common_Util;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using Tizen.NUI.BaseComponents;
using MyAccountTextResources;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace CSAccount.RemoteLogin
{
    /// <summary>
    /// Web variant of the remote login page: shows the website link and a one-time code on the TV,
    /// with a live expiry countdown.
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eRemoteLoginWebPage, ModuleLauncher.RemoteLoginWeb_Signin, PageTemplateType.StackUp1_2)]
    class RemoteLoginWebPage : RemoteLoginCommon
    {
        /// <summary>
        /// These labels are built once in the constructor and start empty; they only get text when
        /// a code response arrives, and AddFirstInTts reads them back for speech.
        /// </summary>
        private readonly SSOTextBox label_GotoWebSite;
        private readonly SSOTextBox label_EnterCode;
        private readonly SSOTextBox label_Link;

        private readonly SSOTextBox label_AuthCode;

        /// <summary>
        /// Cached by RenderRemoteLoginTitle so AddFirstInTts can speak them later; they stay empty
        /// if the title was never rendered.
        /// </summary>
        private string titleText = string.Empty;
        private string subtitleText = string.Empty;

        public RemoteLoginWebPage() : base()
        {
            SSOLogger.Info("ID: " + viewID);

            // Instruction labels use 32pt, weight 400 and bottom alignment, while value labels use
            // 36pt, weight 700, the point colour, top alignment and side padding, so each
            // instruction sits directly above its value.
            label_GotoWebSite = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                Text = "",
                PointSize = 32,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                TextColorChip = OSDDefines.BASIC1100,
                WidgetSize = new WidgetSize(126, 12),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Bottom,
                MultiLine = true
            };

            label_Link = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                Text = "",
                PointSize = 36,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE700,
                TextColorChip = OSDDefines.POINT1100,
                WidgetSize = new WidgetSize(126, 12),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Top,
                MultiLine = true,
                UnitPadding = new Extents(4, 4, 0, 0),
            };

            label_EnterCode = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                Text = "",
                PointSize = 32,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                TextColorChip = OSDDefines.BASIC1100,
                WidgetSize = new WidgetSize(126, 14),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Bottom,
                MultiLine = true
            };

            label_AuthCode = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                Text = "",
                PointSize = 36,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE700,
                TextColorChip = OSDDefines.POINT1100,
                WidgetSize = new WidgetSize(126, 12),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Top,
                MultiLine = true,
                UnitPadding = new Extents(4, 4, 0, 0),
            };
        }

        /// <summary>
        /// Fills the localized format with "" as argument 0, "2" as argument 1 and the expiry text
        /// as argument 2; the "2" pairs with the "1" passed for the website line. Both the first
        /// fill and the countdown update go through here, so their wording matches.
        /// </summary>
        private static string GetTimeExpireInfo(string expireText)
        {
            return string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_MIX_CCMAR_NUM_ENTER_AUTHORIZATION_CDOE_EXPIRES, "", "2", expireText);
        }

        /// <summary>
        /// Logs CANCEL_U if cancel was clicked and EX otherwise, tagged SU for account creation or
        /// SI for sign-in.
        /// </summary>
        protected override void ActionWhenExitCurrentPage(bool isCancelClick, PageCode type)
        {
            SSOLogger.Start();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.RemoteLoginMode, isCancelClick ? KPIConst.CANCEL_U : KPIConst.EX,
                isForCreate ? KPIConst.SU : KPIConst.SI);
            // If the page was launched on its own in OOBE, the app is terminated. Otherwise the
            // back callback stops the polling timer, so it no longer runs after the page is left,
            // and then raises the refresh event.
            if (isLaunchAloneInOOBE)
            {
                BackToPrevPage(PageBack, ExitType.Terminate);
            }
            else
            {
                BackToPrevPage((_, __) =>
                {
                    StopPollingTimer();
                    EventMediator.Trigger(SSOEvent.EVENT_REMOGELOGIN_REFRESH);
                }, ExitType.VCP);
            }
        }

        protected override void RenderMainLayout()
        {
            SSOLogger.Start();
            // The base layout is built first; this override only replaces the cancel button text.
            base.RenderMainLayout();
            cancelButton.SetText(MyAccountTextResources.MyAccountTextResources.Resources.COM_TV_SID_CANCEL);
            SSOLogger.End();
        }

        protected override void RenderRemoteLoginTitle()
        {
            SSOLogger.Start();
            titleText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CCMAR_SIGN_IN_WEBSITE;
            subtitleText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CCMAR_VISIT_WEBSITE_BELOW_PHONE_PC;
            RenderLogoTitleArea(titleText, subtitleText);
        }

        /// <summary>
        /// The go-to-website line is set even when the response is null, but the link, code and
        /// expiry lines are set only when it is non-null. Expiry seconds are turned into text by
        /// SSOUtil, and its second output is discarded. The code is upper-cased invariantly, so
        /// "ab12cd" shows as "AB12CD".
        /// </summary>
        protected override void UpdateAndShowLayoutAfterGetAuthCode(Common_Util.SSOServerResponse.RemoteLoginUserCodeResponse userCodeResponse)
        {
            // 1. Refresh text
            label_GotoWebSite.SetText(string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_MIX_CCMAR_NUM_GO_TO_WEBSITE, "1"));
            if (userCodeResponse != null)
            {
                string _;
                label_EnterCode.SetText(GetTimeExpireInfo(SSOUtil.GetExpireTextString(userCodeResponse.Expiryinsec, out _)));
                label_Link.SetText(userCodeResponse.Url);
                label_AuthCode.SetText(userCodeResponse.UserCode.ToUpperInvariant());
            }
        }

        /// <summary>
        /// Called with each new expiry text; it rebuilds the whole sentence so only the time
        /// portion changes.
        /// </summary>
        protected override void UpdateRemoteLoginTimeExpireInfo(string expireText)
        {
            label_EnterCode.Text = GetTimeExpireInfo(expireText);
        }

        /// <summary>
        /// Blanks all four labels so the previous link and code are not left on screen while a new
        /// code is requested.
        /// </summary>
        protected override void HideRemoteLoginViewWhenRefresh()
        {
            label_Link.SetText("");
            label_AuthCode.SetText("");
            label_GotoWebSite.SetText("");
            label_EnterCode.SetText("");
        }

        /// <summary>
        /// Builds three nested layers. The outer column is centred at natural size. Inside it sits
        /// a 140x54 box with a 5% black background and padding. The innermost 126x50 column stacks
        /// the labels in reading order: the website instruction, the link, the code instruction and
        /// the code.
        /// </summary>
        protected override void RenderRemoteLoginContent()
        {
            SSOLogger.Start();

            // content
            SSOLayout ssoLayout0 = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.USE_NATURAL_SIZE, SSOResizePolicy.USE_NATURAL_SIZE, SSOAlignType.Center);
            {
                SSOLayout ssoLayout1 = new SSOLayout(SSOLayoutTypes.Vertical,
                    SSOResizePolicy.USE_ALL_ALLOCATED_SIZE_DIVIDED, SSOResizePolicy.USE_ALL_ALLOCATED_SIZE_DIVIDED,
                    SSOAlignType.Center, 1, new SSOPadding() { Top = 2, Bottom = 2, Left = 7, Right = 7 })
                {
                    BackgroundColor = new Color(.0f, .0f, .0f, 0.05f), // Add background
                    WidgetSize = new WidgetSize(140, 54), // Keep the default size
                    MaxWidgetSize = new WidgetSize(140, 54), // Limit the max size
                    MinWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_P, 54), // Limit the min size
                    ["layout_1_3_1"] = new SSOLayout(SSOLayoutTypes.Vertical, SSOResizePolicy.USE_ALL_ALLOCATED_SIZE_DIVIDED,
                        SSOResizePolicy.USE_ALL_ALLOCATED_SIZE_DIVIDED, SSOAlignType.Center)
                    {
                        WidgetSize = new WidgetSize(126, 50),
                        MaxWidgetSize = new WidgetSize(126, 50),
                        MinWidgetSize = new WidgetSize(105, 50),
                        ["label_GoToWebsite"] = label_GotoWebSite,
                        ["label_Link"] = label_Link,
                        ["label_EnterCode"] = label_EnterCode,
                        ["label_AuthCode"] = label_AuthCode
                    }
                };
                ssoLayout0["layout_1_3"] = ssoLayout1;
            }
            AddLayoutToTemplateBody(ssoLayout0);
            SSOLogger.End();
        }

        /// <summary>
        /// Runs only once, because firstShow is cleared. It joins the OOBE step text, title,
        /// subtitle and the four label texts with ", " and sets the result as the cancel button's
        /// play text. If no code has arrived yet, the label segments are empty.
        /// </summary>
        protected override void AddFirstInTts()
        {
            SSOLogger.Start();
            if (firstShow)
            {
                string text = GetStepsTextInOOBE();
                text += titleText;
                text = text + ", " + subtitleText;
                text = text + ", " + label_GotoWebSite.Text;
                text = text + ", " + label_Link.Text;
                text = text + ", " + label_EnterCode.Text;
                text = text + ", " + label_AuthCode.Text;
                firstShow = false;
                cancelButton.SetPlayText(text); // Set for first tts when press

            }
        }

        /// <summary>
        /// Bound by its attribute to the two listed popup types. Retry ignores its arguments and
        /// shows loading before requesting a fresh code.
        /// </summary>
        [ErrorPopupType(PopupType.AccountNotSignIn_retryWith_RemoteLogin, PopupType.NoNetworkUseRetry)]
        public void ErrorActionFor148(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Start("Select refresh user code..");
            PlayLoading();
            viewModel.GetUserAuthCode(OnUserCodeGetCB);
        }


        /// <summary>
        /// Only sets renderComplete; the base RenderFinish is not called.
        /// </summary>
        public override void RenderFinish()
        {
            renderComplete = true;
        }

        /// <summary>
        /// The code request sits inside the token callback, so it starts only after the token
        /// request finishes. The vconf records the web create or sign-in launcher name, and focus
        /// moves to cancel only when nothing else is focused.
        /// </summary>
        protected override void ShowRemoteLoginView()
        {
            SSOLogger.Start();
            PlayLoading();
            DeviceInfo.RequestSSOAtoken(() =>
            {
                viewModel?.GetUserAuthCode(OnUserCodeGetCB);
            });
            SSOUtil.SetSSOProcessVconf(isForCreate ? ModuleLauncher.RemoteLoginWeb_Create.ToString() : ModuleLauncher.RemoteLoginWeb_Signin.ToString());
            if (GetFocusItem() == null)
            {
                SetFocusItem(cancelButton);
            }
        }

        /// <summary>
        /// Uses the same request path as the error retry.
        /// </summary>
        protected override void ActionWhenGetNewCode()
        {
            PlayLoading();
            viewModel.GetUserAuthCode(OnUserCodeGetCB);
        }
        /// <summary>
        /// In OOBE, the left key always leads to the cancel button.
        /// </summary>
        protected override List<View> ComponentLeftKeyHandleInOOBE()
        {
            return new List<View>() { cancelButton };
        }

        /// <summary>
        /// The right key targets the new-code button only when it exists and is enabled; otherwise
        /// it targets cancel, so the list always holds exactly one view.
        /// </summary>
        protected override List<View> ComponentRightKeyHandleInOOBE()
        {
            List<View> viewList = new List<View>();
            if (getNewCodeButton != null && !getNewCodeButton.Disabled) // Refresh button can response
            {
                viewList.Add(getNewCodeButton);
            }
            else // Refresh button disabled
            {
                viewList.Add(cancelButton);
            }
            return viewList;
        }
    }
}
