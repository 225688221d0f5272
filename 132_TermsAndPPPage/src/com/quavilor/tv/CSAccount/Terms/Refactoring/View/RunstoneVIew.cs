/*
 * Builds a bottom popup that shows an explanation text with two buttons, and handles its button
 * events. _RenderView stores the URL passed as the page parameter, builds the popup and adds it to
 * the partial root layout. ShowView re-enables focus before the base show, and ShowRunstoneView
 * hides the loading view and speaks the popup by TTS. Button 0 goes through the back-key handler,
 * while button 1 disables focus and asks the browser app to open the stored URL. _DestroyView
 * unhooks the handler and disposes the popup and its layout.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.Binding;

using com.quavilor.tv.CSAccount.Terms.Refactoring.Common;
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using CSAccount.Common_Util.Views;
using TermsAndPPPage;

using MyAccountTextResources;
using MyAccountTextResources.MyAccountTextResources;

namespace com.quavilor.tv.CSAccount.Terms.Refactoring.View
{
    /// <summary>
    /// Popup view for the customization service: shows its explanation text and offers Close or
    /// opening the service's web page in the browser.
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eRunstoneView, ModuleLauncher.Terms, PageTemplateType.Partial)]
    internal class RunstoneView:FluxPartialView
    {
        /// <summary>
        /// Stays empty unless the navigation parameter carried a string, in which case the browser
        /// launch uses an empty Uri.
        /// </summary>
        string strURL = string.Empty;

        SSOLayout Layout_1_2_3;
        PopupBottom RunstoneView_LargePopup;

        public RunstoneView()
        {
        }

        public override void ShowView()
        {
            SSOLogger.Start();
            EnableAndSetLastFocus();
            base.ShowView();
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();
            // The type check means a null or non-string Param1 leaves strURL unchanged rather than
            // setting it to null.
            if (navigateInfo?.PageParam?.Param1 is string)
            {
                strURL = navigateInfo?.PageParam?.Param1 as string;
            }
            CreateRunstoneView();
        }

        protected override void _DestroyView()
        {
            DisposeAll();
        }
        /// <summary>
        /// The handler is removed before Hide and Dispose so that no button event reaches this view
        /// during teardown.
        /// </summary>
        public void DisposeAll()
        {
            SSOLogger.Start();
            Layout_1_2_3?.DisposeAll();
            if(RunstoneView_LargePopup!=null)
            {
                RunstoneView_LargePopup.ButtonEvent -= RunstoneView_LargePopup_ButtonEvent;
                RunstoneView_LargePopup.Hide();
                RunstoneView_LargePopup.Dispose();
            }
            SSOLogger.End();
        }
        public void CreateRunstoneView()
        {
            SSOLogger.Start();
            Create_RunstoneView_LargePopup();
            SSOLogger.End();
        }
        public void ShowRunstoneView()
        {
            SSOLogger.Start();
            SSOLoading.HideLoadingView();
            // Must run after Create_RunstoneView_LargePopup, since it reads the popup's title.
            // With a title T, the spoken text is "T, page 0 of 1" followed by the explanation and
            // both button labels, comma-separated.
            Common_Component.ttsText = RunstoneView_LargePopup.TitleText + ", page 0 of 1";
            Common_Component.ttsText += Resources.TV_SID_ACCOUNT_CAFEB_CUSTOMIZATION_SERVICE_EXPLAIN + ", " + Resources.COM_SID_CLOSE + ", " + Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
            Common_Data.StartTts(Common_Component.ttsText);
            // The shared TTS field is cleared after speaking, so the next text built on it does
            // not start with this popup's text.
            Common_Component.ttsText = string.Empty;
            SSOLogger.End();
        }
        private void Create_RunstoneView_LargePopup()
        {
            SSOLogger.Start();

            // Sized to fit its children, this vertical layout holds only the explanation text
            // area, which goes into the popup's custom area.
            Layout_1_2_3 = new SSOLayout(LayoutTypes.LinearVertical)
            {
                Name = "Layout_1_2_3",
                WidgetSize = new WidgetSize(149, 61),
                LayoutParam = { Align = Aligns.Center, WidthResizePolicy = ResizePolicyTypes.FitToChildren, HeightResizePolicy = ResizePolicyTypes.FitToChildren, ItemGap = 2, Padding = {Left = 3,Top = 2}}
            };
            Layout_1_2_3["TextBox"] = TermsAndPPPage.Utils.CreateComponent.CreateTextArea(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CAFEB_CUSTOMIZATION_SERVICE_EXPLAIN);
            RunstoneView_LargePopup = new SSOPopupBottom("P_PopupLargeBottom_01")
            {
                Name = "RunstoneView_LargePopup",
                WidgetSize = new WidgetSize(161, 97),
                ButtonCount = 2,
                Focusable = true,
                FocusedButtonIndex = 0,
                TitleText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CAFEB_CUSTOMIZATION_SERVICE
            };
            RunstoneView_LargePopup.SetButtonText(0, Resources.COM_SID_CLOSE);
            RunstoneView_LargePopup.SetButtonText(1, Resources.TV_SID_GO_TO_WEBSITE);
            RunstoneView_LargePopup.ButtonEvent += RunstoneView_LargePopup_ButtonEvent;

            // Only if the popup has an element named "Button1" of type ButtonBasicText does it
            // become the initial focus item; otherwise none is set here.
            if (RunstoneView_LargePopup.GetElement("Button1") is ButtonBasicText btn)
            {
                SetFocusItem(btn);
            }
            RunstoneView_LargePopup.AddToCustom(Layout_1_2_3);
            RunstoneView_LargePopup.UpdateLayout();
            // Both calls are null-conditional, so without a root layout the popup is built but
            // never attached or shown.
            Partial_RootLayout?.Add(RunstoneView_LargePopup);
            Partial_RootLayout?.UpdateLayout();
            SSOLogger.End();
        }

        public void RunstoneView_LargePopup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            SSOLogger.Start();
            // On a focus change, the view's focus item is set to whatever FocusManager reports as
            // focused, if that view is a ComponentBase.
            if (e.EventType == PopupBase.EventTypes.FocusChanged)
            {
                if (FocusManager.Instance.GetCurrentFocusView() is ComponentBase component)
                {
                    SetFocusItem(component);
                }
            }
            else if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                if (e.ButtonIndex == 0)
                {
                    BackKeyEventHandler();
                }
                else if (e.ButtonIndex == 1)
                {
                    // Focus stays disabled while the browser is in front; ShowView calls
                    // EnableAndSetLastFocus to restore it when this view is shown again.
                    DisableFocus();
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = "org.tizen.browser";
                    appControl.Uri = strURL;
                    appControl.LaunchMode = AppControlLaunchMode.Group;
                    appControl.Operation = "http://tizen.org/appcontrol/operation/default";
                    appControl.ExtraData.Add("__K_RELOCATE_BELOW", " ");
                    
                    SSOLogger.Info("set config!!!");
                    //exception by app existance
                    try
                    {
                        // A failed launch is only logged: the exception is caught here, and the
                        // reply callback merely logs the result, so the popup stays open without
                        // further action.
                        AppControl.SendLaunchRequest(appControl, (launchRequest, replyRequest, result) =>
                        {
                            SSOLogger.Info("SendLaunchRequest CALLBACK!"+result.ToString());
                        });
                    }
                    catch (Exception ex)
                    {
                        SSOLogger.Info(ex.Message);
                    }
                }
            }
            SSOLogger.End();
        }
    }
}
