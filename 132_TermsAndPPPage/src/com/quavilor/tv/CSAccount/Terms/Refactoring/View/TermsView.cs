/*
 * Shows a bottom popup that lists the terms and conditions and the privacy policy entries, each
 * with a details button, inside one vertical container. _RenderView builds the container, its rows
 * and the popup, then may move focus to the button matching a DetailViewType passed in the page
 * parameters. A details button goes back one page and relaunches the terms launcher with the
 * chosen type. The first button's first focus speaks the popup title and item count before its own
 * text, driven by isFirstIn, which _RenderView sets true again. Closing the popup or pressing back
 * runs the back handler, and _DestroyView unhooks and disposes the popup and container.
 */
using static CSAccount.Common_Util.ActionHandler;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using CSAccount.Common_Util;
using MyAccountTextResources;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using static com.quavilor.tv.CSAccount.Terms.Refactoring.Common.Common_Component;
using static CSAccount.Common_Util.Common_Data;
using static CSAccount.Common_Util.NavigateInfo;

namespace com.quavilor.tv.CSAccount.Terms.Refactoring.View
{
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eTermsView, ModuleLauncher.Terms, PageTemplateType.Partial)]
    class TermsView : FluxPartialView
    {
        /// <summary>
        /// Vertical container placed in the popup's custom area; the TermsContentLayout fields
        /// below are its rows, added in creation order.
        /// </summary>
        private SSOLayout Layout_1_2_3 = null;
        private TermsContentLayout Layout_1_2_3_1 = null;
        private TermsContentLayout Layout_1_2_3_2 = null;
        private TermsContentLayout Layout_1_2_3_3 = null;

        private SSOPopupBottom TermsView_LargePopup = null;
        /// <summary>
        /// Stays true until the first button is focused once, so the spoken prefix is added only on
        /// that first focus.
        /// </summary>
        private bool isFirstIn = true;
        /// <summary>
        /// Spoken prefix built in CreateTermsView from the popup title and the number of rows.
        /// </summary>
        private string firstInTts = string.Empty;

        public TermsView() : base() { }

        public override void ShowView()
        {
            SSOLogger.Start();
            // Focus is turned back on here because the detail handlers call DisableFocus before
            // navigating away.
            EnableAndSetLastFocus();
            base.ShowView();
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();
            var strCountryDefault = DeviceInfo.CountryDefault;
            CreateTermsView(strCountryDefault);

            // If Param1 is missing or not a DetailViewType, the focus chosen in CreateTermsView
            // stays as it is.
            if (navigateInfo?.PageParam?.Param1 is DetailViewType detailViewType)
            {
                if (detailViewType == DetailViewType.TNC)
                {
                    var button = Layout_1_2_3_1?.GetButton();
                    if (button != null)
                    {
                        SetFocusItem(button);
                    }
                }
                else if (detailViewType == DetailViewType.PP)
                {
                    var button = Layout_1_2_3_2?.GetButton();
                    if (button != null)
                    {
                        SetFocusItem(button);
                    }
                }
            }

            // Set after CreateTermsView so the focus action attached there adds the spoken prefix
            // on the next focus.
            isFirstIn = true;
        }

        protected override void _DestroyView()
        {
            SSOLogger.Start();
            DisposeAll();
        }

        public void DisposeAll()
        {
            SSOLogger.Start();
            // The popup may be null if the view is destroyed before it was built; the handler is
            // removed before Dispose so the popup no longer calls into this view.
            if (TermsView_LargePopup != null)
            {
                TermsView_LargePopup.ButtonEvent -= TermsView_LargePopup_ButtonEvent;
                TermsView_LargePopup.Hide();
                TermsView_LargePopup.Dispose();
            }
            Layout_1_2_3?.DisposeAll();
            SSOLogger.End();
        }

        private void CreateTermsView(string strCountryDefault)
        {
            SSOLogger.Start(strCountryDefault);
            // Starts at 2 for the two fixed rows and becomes 3 only when the custom row is
            // created.
            var itemCount = 2;
            // The container must exist first: each row creator adds itself through a
            // null-conditional call and would be skipped silently otherwise.
            Create_Layout_1_2_3();
            Create_Layout_1_2_3_1();
            Create_Layout_1_2_3_2();

            if (Create_Layout_1_2_3_3())
            {
                itemCount++;
                if (Layout_1_2_3_3?.GetButton() != null)
                {
                    if (Layout_1_2_3_2?.GetButton() != null)
                    {
                        // Pressing up from the third row's button moves focus to the privacy
                        // policy button.
                        Layout_1_2_3_3.GetButton().UpFocusableView = Layout_1_2_3_2.GetButton();
                    }
                }
            }

            // Built after the rows so AddToCustom receives the filled container.
            Create_TermsView_LargePopup();
            // With two rows this yields "<popup title>, 2, <items text>, ", which later precedes
            // the first button's own text.
            firstInTts += TermsView_LargePopup?.TitleText + ", " + itemCount.ToString() + ", " + MyAccountTextResources.MyAccountTextResources.Resources.COM_TV_SID_ITEMS_KR_TTS_ACCESSIBILITY + ", ";

            // The focus action is attached only when no focus item was set before; otherwise the
            // first button speaks just its own text.
            if (GetFocusItem() == null)
            {
                var chkButton = Layout_1_2_3_1?.GetButton();
                if (chkButton is SSOButtonText btn)
                {
                    string itemText = btn.PlayText;
                    // The original text is captured once, so every later focus restores it instead
                    // of stacking the prefix again.
                    btn.FocusAction = (o) =>
                    {
                        if (isFirstIn == true)
                        {
                            isFirstIn = false;
                            btn.PlayText = firstInTts + itemText;
                        }
                        else
                        {
                            btn.PlayText = itemText;
                        }

                    };
                    SetFocusItem(btn);
                }
            }

            Partial_RootLayout?.Show();
            Partial_RootLayout?.Add(TermsView_LargePopup);
            Partial_RootLayout?.UpdateLayout();
            SSOLogger.End();
        }

        public void TermsView_LargePopup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            SSOLogger.Start();
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                // The focused component at click time is stored as the focus item before the page
                // goes back.
                var chkFoucs = FocusManager.Instance.GetCurrentFocusView();
                if (chkFoucs is ComponentBase focus)
                {
                    SetFocusItem(focus);
                }
                // Speaks the close label followed by the button word before leaving.
                Common_Data.StartTts(MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CLOSE + ", " + MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON); // close BUTTON
                BackKeyEventHandler();
            }
            else if (e.EventType == PopupBase.EventTypes.Back)
            {
                // Back leaves the page the same way as Close, without the extra speech.
                BackKeyEventHandler();
            }
            SSOLogger.End();
        }

        private void Create_TermsView_LargePopup()
        {
            SSOLogger.Start();
            // The container is 149 by 61 with padding, sized to sit inside this 161 by 97 popup.
            TermsView_LargePopup = new SSOPopupBottom("P_PopupLargeBottom_01")
            {
                Name = "TermsView_LargePopup",
                WidgetSize = new WidgetSize(161, 97),
                ButtonCount = 1,
                TitleText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_LOGIN_QUAVILOR_ACCOUNT_TERMS_CONDITIONS_PRIVACY_POLICY,
            };

            TermsView_LargePopup.ButtonEvent += TermsView_LargePopup_ButtonEvent;
            TermsView_LargePopup.SetButtonText(0, MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CLOSE);

            // Without the container the popup shows only its title and close button.
            if (Layout_1_2_3 != null)
            {
                TermsView_LargePopup.AddToCustom(Layout_1_2_3);
                TermsView_LargePopup.UpdateLayout();


            }

            SSOLogger.End();
        }

        #region Layout View

        private void Create_Layout_1_2_3()
        {
            SSOLogger.Start();
            Layout_1_2_3 = new SSOLayout(LayoutTypes.VerticalLayout)
            {
                Name = "Layout_1_2_3",
                WidgetSize = new WidgetSize(149, 61)
                ,
                LayoutParam = { Align = Aligns.Center },

            };
            // Both policies are fixed, so the rows do not resize the container; rows are spaced by
            // ItemGap 2.
            Layout_1_2_3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            Layout_1_2_3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            Layout_1_2_3.LayoutParam.ItemGap = 2;
            Layout_1_2_3.LayoutParam.Padding.Left = 3;
            Layout_1_2_3.LayoutParam.Padding.Right = 3;
            Layout_1_2_3.LayoutParam.Padding.Top = 3;
            Layout_1_2_3.UpdateLayout();
            SSOLogger.End();
        }

        private void Create_Layout_1_2_3_1()
        {
            SSOLogger.Start();
            Layout_1_2_3_1 = new TermsContentLayout();
            // Arguments are the row name, title text, button text, focus callback and click
            // callback.
            Layout_1_2_3_1.CreateContentLayout("Layout_1_2_3_1",
                MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_QUAVILOR_ACCOUNT_TERMS_AND_CONDITIONS,
                MyAccountTextResources.MyAccountTextResources.Resources.COM_VIEW_DETAILS,
                SetFocusGained, ShowTNCDetailView);
            Layout_1_2_3_1.UpdateLayout();
            Layout_1_2_3?.Add(Layout_1_2_3_1.GetContentLayout());
            Layout_1_2_3?.UpdateLayout();
            SSOLogger.End();
        }

        private void Create_Layout_1_2_3_2()
        {
            SSOLogger.Start();
            Layout_1_2_3_2 = new TermsContentLayout();
            Layout_1_2_3_2.CreateContentLayout("Layout_1_2_3_2",
                MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_PRIVACY_POLICY,
                MyAccountTextResources.MyAccountTextResources.Resources.COM_VIEW_DETAILS,
                SetFocusGained, ShowPPDetailView);
            Layout_1_2_3_2.UpdateLayout();
            Layout_1_2_3?.Add(Layout_1_2_3_2.GetContentLayout());
            Layout_1_2_3?.UpdateLayout();
            SSOLogger.End();
        }

        private bool Create_Layout_1_2_3_3()
        {
            SSOLogger.Start();
            bool chkCustom = false;

            CountryDefaultResponse response = CountryDefaultResponse.Get();
            // A null response gives bCustom false and an empty URL; only a CustomYN of exactly "Y"
            // counts as enabled.
            bool bCustom = response?.CustomYN == "Y";
            string strURL = response?.CustomURL ?? "";

            SSOLogger.Info("strURL:" + strURL + ".");
            SSOLogger.Err("bCustom is : " + bCustom.ToString());

            // Disable legacy 
            bCustom = false;

            SSOLogger.Err("Disable legacy! bCustom is : " + bCustom.ToString());

            // Because bCustom is set to false just above, this block is skipped and the method
            // returns false, so itemCount stays 2.
            if (bCustom == true)
            {
                Layout_1_2_3_3 = new TermsContentLayout();
                Layout_1_2_3_3.CreateContentLayout("Layout_1_2_3_3",
                    MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CAFEB_CUSTOMIZATION_SERVICE,
                    MyAccountTextResources.MyAccountTextResources.Resources.COM_VIEW_DETAILS,
                    SetFocusGained, ShowRunstoneView, strURL);
                Layout_1_2_3_3.UpdateLayout();
                Layout_1_2_3?.Add(Layout_1_2_3_3.GetContentLayout());
                Layout_1_2_3?.UpdateLayout();
                chkCustom = true;
                SSOLogger.End();
                return chkCustom;
            }

            SSOLogger.End();
            return chkCustom;
        }
        #endregion

        #region ButtonEvent
        private void ShowDetailView(DetailViewType type)
        {
            DisableFocus();
            // The current page is popped first; the launch runs in the Back callback, passing the
            // type as Param1 so the terms page can pick what to show.
            PageManager.Instance.Back((o, v) => { PageManager.Instance.Launch(ModulePages.TERMS_LAUNCHER, new PageParams { Param1 = type, Param3 = ModulePages.MY_ACCOUNT_HOME }); });
        }

        public void ShowTNCDetailView()
        {
            SSOLogger.Start();
            ShowDetailView(DetailViewType.TNC);
            SSOLogger.End();
        }

        public void ShowPPDetailView()
        {
            SSOLogger.Start();
            ShowDetailView(DetailViewType.PP);
            SSOLogger.End();
        }

        public void ShowRunstoneView()
        {
            SSOLogger.Start();
            DisableFocus();
            // Param1 is null when the third row was never created.
            PageManager.Instance.Launch(ModulePages.EXTERNAL_TERMS_CONTENT, new PageParams { Param1 = Layout_1_2_3_3?.GetURL() });
            SSOLogger.End();
        }

        #endregion
    }
}
