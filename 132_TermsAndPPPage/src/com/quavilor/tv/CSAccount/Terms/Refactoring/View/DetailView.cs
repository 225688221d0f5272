using System;
using System.Collections.Generic;
using CSAccount.Common_Util;
using static CSAccount.Common_Util.ActionHandler;
using static CSAccount.Common_Util.Common_Data;
using static CSAccount.Common_Util.PageManager;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using com.quavilor.tv.CSAccount.Terms.Refactoring.Common;
using static com.quavilor.tv.CSAccount.Terms.Refactoring.Common.Common_Component;
using com.quavilor.tv.CSAccount.Terms.Refactoring.Event;
using TermsAndPPPage;
using TermsAndPPPage.Models;
using TermsAndPPPage.Presenters;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using View = Tizen.NUI.BaseComponents.View;
using DetailViewHeight = com.quavilor.tv.CSAccount.Terms.Refactoring.Common.DetailViewHeight;

namespace com.quavilor.tv.CSAccount.Terms.Refactoring.View
{
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eDetailView, ModuleLauncher.Terms, PageTemplateType.VTab)]
    internal class DetailView : FluxPartialView
    {

        #region fields

        // Layouts which Root Layout has
        private SSOLayout Layout_1_2_3;
            /// <summary>
            /// Checkbox row; built only when Param2 is a bool, so otherwise it stays null.
            /// </summary>
            private SSOLayout Layout_1_2_3_2;
            /// <summary>
            /// Left pane that hosts titleList.
            /// </summary>
            private SSOLayout Layout_1_2_3_1_1;
            /// <summary>
            /// Right pane that hosts the text box and its scrollbar.
            /// </summary>
            private SSOLayout Layout_1_2_3_1_2;

        /// <summary>
        /// Static, so every DetailView shares these two presenters; GetViewPresenter picks one by
        /// currentViewType.
        /// </summary>
        private static readonly PPViewsPresenter ppViewsPresenter = new PPViewsPresenter();
        private static readonly TermViewsPresenter termViewsPresenter = new TermViewsPresenter();

        /// <summary>
        /// Taken from PageParam.ParamCB and invoked with the exit type after the page has popped.
        /// </summary>
        private PageExitCB returnCB;

        /// <summary>
        /// Static and also handed to DetailView_Event.detailView_Popup; DisposeLayouts unsubscribes
        /// it and sets it back to null.
        /// </summary>
        public static SSOPopupBottom DetailView_LargePopup;

        // Contents which List has
        private ListV titleList;
        private TextBoxContents textBoxContents;

        /// <summary>
        /// Static so the static GetViewPresenter and CheckInvalidResponse can read it; each render
        /// overwrites it.
        /// </summary>
        private static DetailViewType currentViewType;
        /// <summary>
        /// Null unless the checkbox row was built; every exit path treats null as unchecked.
        /// </summary>
        private SSOCheckBox checkBoxTile;
        private ButtonBasicText popupCloseButton;
        /// <summary>
        /// Keeps the enum default when Param3 is null.
        /// </summary>
        private ModulePages fromPages;
        #endregion

        public DetailView()
        {
        }

        #region Override DefaultView.cs
        /// <summary>
        /// Ignores res and type. The exit type is computed before Back and captured by the
        /// callback, so the checkbox state at key press is what gets reported.
        /// </summary>
        public override void BackKeyEventHandlerWithRes(string res, ExitType type = ExitType.Back)
        {
            SSOLogger.Start();

            // Checkbox built and checked gives AgreeTerms; no checkbox row, or an unchecked box,
            // gives Back.
            var exitType = checkBoxTile != null && checkBoxTile.Checked ? ExitType.AgreeTerms : ExitType.Back;

            PageManager.Instance.Back((ExitType o, string v) =>
            {
                returnCB?.Invoke(exitType, "XF86Back");

                // When opened from TermsUpdate_Page, that page is relaunched after the pop with
                // the same view type and Welcome_Page as its source.
                if  (fromPages == ModulePages.TermsUpdate_Page)
                {
                    PageManager.Instance.Launch(ModulePages.TermsUpdate_Page, new PageParams() { Param1 = currentViewType }, ModulePages.Welcome_Page);
                }

            }, ExitType.Pop);

        }

        /// <summary>
        /// When opened from Welcome_Page, pausing this view exits the app instead of leaving it in
        /// the background.
        /// </summary>
        public override void PauseView()
        {
            SSOLogger.Start();
            base.PauseView();

            if (fromPages == ModulePages.Welcome_Page)
            {
                SSOUtil.AppExit(false);
            }
        }

        public override void ShowView()
        {
            // The null-conditional covers a ShowView that arrives before CreateDetailView has
            // built the list.
            titleList?.SetFocusTo(0);
            EnableAndSetLastFocus();
            base.ShowView();
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();

            // If Param1 is not a DetailViewType, nothing is read or built.
            if (navigateInfo?.PageParam?.Param1 is DetailViewType)
            {
                currentViewType = (DetailViewType)navigateInfo?.PageParam?.Param1;

                SSOLogger.Info($"currentViewType : {currentViewType}");

                if (navigateInfo !=  null)
                {
                    if (navigateInfo.PageParam?.Param3 != null)
                    {
                        fromPages = (ModulePages) navigateInfo.PageParam.Param3;
                    }
                }

                returnCB = navigateInfo?.PageParam?.ParamCB;

                // Raised again on every render, before any view exists.
                DetailView_Event.isFirstEnter = true;
                
                // Only the type of Param2 is tested, so Param2 = false still builds the checkbox
                // row.
                if (navigateInfo?.PageParam?.Param2 is bool)
                {
                    CreateDetailView(true);
                }
                else
                {
                    CreateDetailView(false);
                }

                // CreateDetailView returns at its first await, so this can run before titleList
                // exists; CreateDetailView sets focus again once the views are built.
                SetFocusItem(titleList);
            }
        }

        protected override void _DestroyView()
        {
            DisposeAll();
        }

        /// <summary>
        /// Content widgets are released before the layouts that contain them.
        /// </summary>
        public void DisposeAll()
        {
            SSOLogger.Start();

            DisposeContentsData();
            DisposeLayouts();

            SSOLogger.End();
        }

        private void DisposeContentsData()
        {
            SSOLogger.Start();

            DisposeTitleList();
            DisposeTextBoxContents();

            SSOLogger.End();
        }

        private void DisposeLayouts()
        {
            SSOLogger.Start();

            Layout_1_2_3?.DisposeAll();

            // Handlers are removed before Dispose, and the static field is cleared so a later
            // instance does not see a disposed popup.
            if (DetailView_LargePopup != null)
            {
                DetailView_LargePopup.FocusGained -= OnLargePopupFocusGained;
                DetailView_LargePopup.ButtonEvent -= DetailView_LargePopup_ButtonEvent;
                DetailView_LargePopup.Dispose();
                DetailView_LargePopup = null;
            }

            SSOLogger.End();
        }

        private void DisposeTitleList()
        {
            SSOLogger.Start();

            // If titleList is null the unsubscribe throws; the exception is logged and the dispose
            // step is skipped.
            try
            {
                titleList.ListEvent -= DetailView_Event.OnTitleListEvent;
                EraseUtil.DisposeAndErase(ref titleList);
            }
            catch (Exception e)
            {
                SSOLogger.Err("Disposetitlelist exception!!! : " + e.Message);
            }

            SSOLogger.End();
        }

        private void DisposeTextBoxContents()
        {
            SSOLogger.Start();

            if (textBoxContents != null)
            {
                textBoxContents.FocusGained -= DetailView_Event.TextBoxContents_FocusGained;
                textBoxContents.FocusLost -= DetailView_Event.TextBoxContents_FocusLosted;
                textBoxContents.KeyEvent -= DetailView_Event.TextBoxContents_KeyEvent;
                // The text box and scrollbar were added to the layout one by one, so they are
                // disposed one by one.
                Component textBox = textBoxContents.GetTextBox();
                Component scrollbar = textBoxContents.GetScrollBar();
                EraseUtil.DisposeAndErase(ref textBox);
                EraseUtil.DisposeAndErase(ref scrollbar);
            }

            SSOLogger.End();
        }

        #endregion

        /// <summary>
        /// async void, so callers cannot await it. The loading view covers the fetch. Layout_1_2_3
        /// must exist before Create_Layout_1_2_3_2 adds to it, and the popup is made after the
        /// layouts so they can be placed in its custom area.
        /// </summary>
        public async void CreateDetailView(bool isNeedCheck)
        {
            SSOLogger.Start();

            TermsAndPPPage.IViewPresenter viewPresenter = GetViewPresenter();
            
            SSOLoading.ShowLoadingView();
            await viewPresenter.GetData();
            
            // On a server error or a rejected response, the page has already been popped and
            // nothing is built.
            if (CheckInvalidResponse())
            {
                return;
            }

            SSOLoading.HideLoadingView();
            
            // The chosen value is cast to int and used as the pane heights, and that height less 3
            // for the list and text box.
            DetailViewHeight detailViewHeight = isNeedCheck ? DetailViewHeight.Height48 : DetailViewHeight.Height61;
            
            Create_Layout_1_2_3(detailViewHeight);

            if (isNeedCheck)
            {
                Create_Layout_1_2_3_2();
            }

            Create_DetailView_LargePopup();

            DetailView_LargePopup?.AddToCustom(Layout_1_2_3);
            DetailView_LargePopup?.UpdateLayout();

            Partial_RootLayout?.Show();
            Partial_RootLayout?.Add(DetailView_LargePopup);
            Partial_RootLayout?.UpdateLayout();

            SetFocusItem(titleList);
            // titleList is not null here, because Create_Layout_1_2_3 has just built it.
            titleList.SetFocusTo(0);

            SSOLogger.End();
        }

        /// <summary>
        /// Any type other than Terms, including the default, falls to the privacy policy presenter.
        /// </summary>
        public static TermsAndPPPage.IViewPresenter GetViewPresenter()
        {
            TermsAndPPPage.IViewPresenter viewPresenter;
            if (currentViewType == DetailViewType.Terms)
            {
                viewPresenter = termViewsPresenter;
            }
            else
            {
                viewPresenter = ppViewsPresenter;
            }

            return viewPresenter;
            
        }
        
        /// <summary>
        /// Builds the checkbox row and appends it to Layout_1_2_3 after Layout_1_2_3_1, so it comes
        /// after the two panes.
        /// </summary>
        private void Create_Layout_1_2_3_2()
        {
            SSOLogger.Start();
            Layout_1_2_3_2 = new SSOLayout(LayoutTypes.LAYOUT_LINEAR)
            {
                Name = "Layout_1_2_3_2",
                WidgetSize = new WidgetSize(149, 10),
                MinWidgetSize = new WidgetSize(109 , 10),
                MaxWidgetSize = new WidgetSize(149 , 10),
                LayoutParam =
                {
                    Padding = {Top = 2},
                }
            };
                
            // The indexer adds the checkbox to the row, and the same object is kept in
            // checkBoxTile for the exit paths.
            Layout_1_2_3_2["checkBoxTile"] = checkBoxTile = new SSOCheckBox(new WidgetSize(68, 10),
                MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_I_AGREE, false, "C_TextTileSingleLine_02")
            {
                ClickAction = o =>
                {
                    if (o is SSOCheckBox checkBox)
                    {
                        // Only a change to checked moves focus, to the popup's Close button;
                        // unchecking leaves focus where it is. popupCloseButton is set later by
                        // Create_DetailView_LargePopup, so the null check covers a click before
                        // that.
                        if (checkBox.Checked && popupCloseButton != null)
                        {
                            SetFocusItem(popupCloseButton).EnableAndSetLastFocus();
                        }
                    }
                },
            };

            Layout_1_2_3_2.LayoutParam.Padding.Top = 2;
            Layout_1_2_3_2.UpdateLayout();

            Layout_1_2_3.Add(Layout_1_2_3_2);

            Layout_1_2_3.UpdateLayout();


            SSOLogger.End();
        }

        /// <summary>
        /// Builds the one-button bottom popup titled by view type and takes its Close button from
        /// the "Button1" element for focus moves.
        /// </summary>
        private void Create_DetailView_LargePopup()
        {
            SSOLogger.Start();

            string titleText = currentViewType == DetailViewType.Terms
                ? MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_QUAVILOR_ACCOUNT_TERMS_AND_CONDITIONS
                : MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_PRIVACY_POLICY;

            DetailView_LargePopup = new SSOPopupBottom("P_PopupLargeBottom_01")
            {
                Name = "DetailView_LargePopup",
                WidgetSize = new WidgetSize(161, 97),
                ButtonCount = 1,
                TitleText = titleText,
            };
            DetailView_LargePopup.ButtonEvent += DetailView_LargePopup_ButtonEvent;
            DetailView_LargePopup.SetButtonText(0, MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CLOSE);
            // A transparent custom area lets the layouts' own theme backgrounds show.
            DetailView_LargePopup.GetElement("Custom").BackgroundColor = Tizen.NUI.Color.Transparent;

            DetailView_Event.detailView_Popup = DetailView_LargePopup;
            DetailView_LargePopup.FocusGained += OnLargePopupFocusGained;

            popupCloseButton = DetailView_LargePopup.GetElement("Button1") as ButtonBasicText;
            SSOLogger.End();
        }

        /// <summary>
        /// A focus event syncs the tracked focus item and reads the button label plus a resource
        /// string through TTS. A click runs the same pop-and-callback flow as the back key, but it
        /// reports Close rather than Back and passes "Return".
        /// </summary>
        private void DetailView_LargePopup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            SSOLogger.Start();

            if (sender is PopupBottom popup)
            {
                if (e.EventType == PopupBase.EventTypes.Focus)
                {
                    if (FocusManager.Instance.GetCurrentFocusView() is ComponentBase component)
                    {
                        SetFocusItem(component);
                    }

                    var ttsText = popup.GetButtonText(e.ButtonIndex) + ", " + MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
                    TtsWrapper.GetInstance().Play(ttsText);
                }
                else if (e.EventType == PopupBase.EventTypes.Clicked)
                {
                    var exitType = checkBoxTile != null && checkBoxTile.Checked ? ExitType.AgreeTerms : ExitType.Close;

                    PageManager.Instance.Back((ExitType o, string v) =>
                    {
                        returnCB?.Invoke(exitType, "Return");

                        if (fromPages == ModulePages.TermsUpdate_Page)
                        {
                            PageManager.Instance.Launch(ModulePages.TermsUpdate_Page, new PageParams() { Param1 = currentViewType }, ModulePages.Welcome_Page);
                        }

                    }, ExitType.Pop);
                }
            }

            SSOLogger.End();
        }

        /// <summary>
        /// Whenever the popup itself takes focus, focus is passed on to its Button1 element, the
        /// same Close button kept in popupCloseButton.
        /// </summary>
        private void OnLargePopupFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start();

            if (sender is PopupBottom popup)
            {
                FocusManager.Instance.SetCurrentFocusView(
                    popup.GetElement(PopupButtonType.Button1.ToString()) as ButtonBasicText);
            }
        }




        /// <summary>
        /// Layout_1_2_3 (149 by 61) holds the stack Layout_1_2_3_1, which holds the left and right
        /// panes, each 74 wide and as tall as detailViewHeight. The panes must exist before the
        /// list and text box are added to them, and AddDataToList needs both widgets.
        /// </summary>
        private void Create_Layout_1_2_3(DetailViewHeight detailViewHeight)
        {
            SSOLogger.Start();

            Layout_1_2_3 = new SSOLayout(LayoutTypes.LAYOUT_LINEAR)
            {
                Name = "Layout_1_2_3",
                WidgetSize = new WidgetSize(149, 61),
                LayoutParam =
                {
                    Align = Aligns.Center,
                    WidthResizePolicy = ResizePolicyTypes.ResizeChildren,
                    ItemGap = 2,
                    Padding = {Left = 3, }
                }
            };

            Layout_1_2_3["Layout_1_2_3_1"] = new SSOLayout(LayoutTypes.LAYOUT_STACK)
            {
                WidgetSize = new WidgetSize(149, (int)detailViewHeight),
                MaxWidgetSize = new WidgetSize(149, (int)detailViewHeight),
                MinWidgetSize = new WidgetSize(109, (int)detailViewHeight),
                ThemeBackgroundColorChip = "CC_BG200",
            };

            ((SSOLayout)Layout_1_2_3["Layout_1_2_3_1"])["Layout_1_2_3_1_1"] = Layout_1_2_3_1_1 = new SSOLayout(LayoutTypes.LAYOUT_LINEAR)
            {
                WidgetSize = new WidgetSize(74, (int)detailViewHeight),
                MaxWidgetSize = new WidgetSize(74, (int)detailViewHeight),
                MinWidgetSize = new WidgetSize(48, (int)detailViewHeight),
                ThemeBackgroundColorChip = "CC_BG210",
                LayoutParam =
                {
                    Padding = {Left = 3, Right = 3},
                }
            };

            ((SSOLayout)Layout_1_2_3["Layout_1_2_3_1"])["Layout_1_2_3_1_2"] = Layout_1_2_3_1_2 = new SSOLayout(LayoutTypes.LAYOUT_STACK)
            {
                WidgetSize = new WidgetSize(74, (int)detailViewHeight),
                MaxWidgetSize = new WidgetSize(74, (int)detailViewHeight),
                MinWidgetSize = new WidgetSize(59, (int)detailViewHeight),
                ThemeBackgroundColorChip = "CC_BG210",
                LayoutParam =
                {
                    Padding = {Left = 3, Top = 3},
                }
            };

            CreateTitleList(detailViewHeight);
            CreateCustomTextContents(detailViewHeight);
            AddDataToList();

            titleList.UpdateLayout();

            SSOLogger.End();
        }

        /// <summary>
        /// The list is 68 wide and 3 shorter than the pane; for a height value of 61 it would be 68
        /// by 58.
        /// </summary>
        public void CreateTitleList(DetailViewHeight detailViewHeight)
        {
            SSOLogger.Start();

            titleList = new SSOListV("P_ListV_01")
            {
                Name = "TitleList",
                WidgetSize = new WidgetSize(68, (int)detailViewHeight - 3),
                MaxWidgetSize = new WidgetSize(68, (int)detailViewHeight - 3),
                MinWidgetSize = new WidgetSize(42, (int)detailViewHeight - 3),
                CellHorizontalAlignment = HorizontalAlignmentType.Center,
                CellVerticalAlignment = VerticalAlignmentType.Center,
                BounceBackEnabled = false
            };

            titleList.ListEvent += DetailView_Event.OnTitleListEvent;
            // DetailView_Event keeps this reference for its list handlers.
            DetailView_Event.titleList = titleList;
            Layout_1_2_3_1_1.Add(titleList);
            Layout_1_2_3_1_1.UpdateLayout();

            SSOLogger.End();
        }

        /// <summary>
        /// Starts with empty text; SetBodyData in AddDataToList fills it later.
        /// </summary>
        public void CreateCustomTextContents(DetailViewHeight detailViewHeight)
        {
            SSOLogger.Start();

            // Its height is 3 less than the pane, which matches the pane's top padding of 3.
            textBoxContents = new TextBoxContents(true)
            {
                Name = "CustomTextBox",
                WidgetSize = new WidgetSize(68, (int)detailViewHeight - 3),
                PointSize = Constant.T24,
                Text = "",
                MultiLine = true,
                Weight = 500f,
                MaxWidgetSize = new WidgetSize(68, (int)detailViewHeight - 3),
                MinWidgetSize = new WidgetSize(53, (int)detailViewHeight - 3),
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
            };

            textBoxContents.CreateTextBoxContents(detailViewHeight);
            TouchSupport.EnableTextBoxTouchEvent(textBoxContents);
            textBoxContents.FocusGained += DetailView_Event.TextBoxContents_FocusGained;
            textBoxContents.FocusLost += DetailView_Event.TextBoxContents_FocusLosted;
            textBoxContents.KeyEvent += DetailView_Event.TextBoxContents_KeyEvent;
            textBoxContents.ClickAction = DetailView_Event.TextBoxContents_MouseExecute;
            textBoxContents.WheelEvent += DetailView_Event.TextBoxContents_MouseWheelEvent;
            // DetailView_Event keeps this reference so its focus, key, click and wheel handlers
            // can act on the text box.
            DetailView_Event.textBoxContents = textBoxContents;

            // The text box and scrollbar are separate components placed side by side in the stack
            // pane.
            Layout_1_2_3_1_2.Add(textBoxContents.GetTextBox());
            Layout_1_2_3_1_2.Add(textBoxContents.GetScrollBar());
            Layout_1_2_3_1_2.UpdateLayout();

            SSOLogger.End();
        }

        /// <summary>
        /// Returns true after starting a back navigation whose callback shows either the network
        /// error popup or the invalid request popup, so the caller stops building. Returns false
        /// when there is no presenter or neither case applies.
        /// </summary>
        public static bool CheckInvalidResponse()
        {
            SSOLogger.Start();
            
            TermsAndPPPage.IViewPresenter viewPresenter = GetViewPresenter();
            if (viewPresenter is not null)
            {
                // Server down is tested first, so the response codes below are read only when the
                // server answered.
                if (viewPresenter.IsServerDown())
                {
                    PageManager.Instance.Back((o,ev) =>
                    {
                        SSOPopupUtil.HandleNetworkError(Common_Component.backFocusView);
                    }, ExitType.Back);
                    return true;
                }

                // Either of these two response codes counts as an invalid request.
                if (viewPresenter.GetRspData().Equals("116") || viewPresenter.GetRspData().Equals("186"))
                {
                    PageManager.Instance.Back((o,ev) =>
                    {
                        Common_Component.CreateInvalidRequestPopup();
                    }, ExitType.Back);
                    return true;
                }
            }
            SSOLogger.End();
            return false;
        }

        /// <summary>
        /// Builds one list row per presenter title for indices 0 to count-1 (a count of 3 gives
        /// three rows), then passes the same count and the bodies to the text box. Any exception,
        /// such as a count larger than the titles list, is logged and the list stays empty.
        /// </summary>
        private void AddDataToList()
        {
            SSOLogger.Start();

            try 
            {
                TermsAndPPPage.IViewPresenter viewPresenter = GetViewPresenter();
                if (viewPresenter is not null)
                {
                    List<ListItemData> listData = new List<ListItemData>();
                    for (int i = 0; i < viewPresenter.GetPresenterCount(); i++)
                    {
                        listData.Add(new ListItemData(viewPresenter.GetPresenterTitles()[i]));
                    }

                    ListVBridge listVBridge = new ListVBridge(listData);
                    titleList.SetBridge(listVBridge);

                    textBoxContents.SetBodyData(viewPresenter.GetPresenterCount(), viewPresenter.GetPresenterBody());
                }
                // Runs even when there is no presenter, so the empty list is still laid out.
                titleList.UpdateLayout();                
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " " + e.StackTrace);
            }
            SSOLogger.End();
        }
    }
}
