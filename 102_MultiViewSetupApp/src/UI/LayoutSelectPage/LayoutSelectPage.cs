/*
 * Shows a page where the user picks a multiview layout from a grid and then moves on to the app
 * and source selection page. OnInitialize must run before OnShow, because the first OnInitialize
 * loads the source lists, builds a neck area (title, description and a background image) and
 * creates two grids that share one data bridge. Only one grid sits in the body at a time, chosen
 * by the rotation state. Rotation and high-contrast events from singletons swap the grid and the
 * background, while the shared group and item indices carry focus across swaps, shows and popups.
 * On show, a delete popup or a guide popup may take focus before the grid does, and OnTerminate
 * unhooks every handler and disposes the views.
 */
using MultiScreen.Controls;
using MultiViewSetupApp.Controls;
using System.Diagnostics;

using Tizen.NUI.BaseComponents;
using Tizen.TV.ContextAware;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using MultiViewSetupApp.Utils;
using Tizen.TV.Application.Utility;
using MultiViewSetupApp.UI;
using MultiViewSetupApp.UI.AppSourceSelectPage;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;
using Tizen.Uix.Tts;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.Settings;
using System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;

namespace MultiViewSetupApp.UI.LayoutSelectPage
{
    /// <summary>
    /// Page built on the "StackUp1" template of PageBase; its RootLayout holds NECK, BODY and
    /// BUTTONS areas, reached through GetAreaLayout.
    /// </summary>
    class LayoutSelectPage : PageBase
    {
        #region QueryData

        private NeckTitleTextBox neckTitleTextBox;
        private NeckDescriptionTextBox neckDescriptionBox;
        private BodyGridH landscapeBodyGridH;
        private BodyGridV portraitBodyGridH;
        /// <summary>
        /// One bridge feeds both grids, so item counts and names for speech come from the same
        /// source whichever grid is shown.
        /// </summary>
        private BodyGridHBridge bodyGridHBridge;
        /// <summary>
        /// A null value means the popup is not open; UpdateGridLayout checks both popups before it
        /// moves focus to the grid.
        /// </summary>
        private DeletePopupView deletePopup = null;
        private MultiHDMIGuidePopupView guidePopup = null;

        /// <summary>
        /// Last focused or clicked cell. Initiallze sets it to 0,0, OnListEvent and OnItemClicked
        /// update it, and OnShow, UpdateGridLayout and the speech methods read it.
        /// </summary>
        private int currentGroupIndex;
        private int currentItemIndex;

        /// <summary>
        /// Decides which grid is placed in BODY, which background image is used and which neck
        /// weight applies.
        /// </summary>
        private RotationState currentRotationState;
        private bool isHighContrast;

        /// <summary>
        /// Paths are resolved once per instance: .png on Tizen lite and .svg otherwise. There are
        /// three aspect variants, each with a high-contrast twin.
        /// </summary>
        private readonly string NECK_LAYOUT_16_9_BG = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_bg_mmo_16_9" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
        private readonly string NECK_LAYOUT_16_9_BG_HIGHCONTRAST = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_bg_mmo_16_9_highcontrast" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));

        private readonly string NECK_LAYOUT_16_9_BG_PORTRAIT = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_bg_mmo_9_16" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
        private readonly string NECK_LAYOUT_16_9_BG_PORTRAIT_HIGHCONTRAST = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_bg_mmo_9_16_highcontrast" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));

        private readonly string NECK_LAYOUT_21_9_BG = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_bg_mmo_21_9" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
        private readonly string NECK_LAYOUT_21_9_BG_HIGHCONTRAST = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_bg_mmo_21_9_highcontrast" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));

        /// <summary>
        /// Setting key that SetMultiHDMIGuidePopupShow writes false when the guide popup is closed.
        /// </summary>
        private readonly string VCONF_MULTI_HDMI_GUIDE_SHOW = "db/multiscreen/multi_hdmi_guide_show";

        public LayoutSelectPage(Layer layer) : base(layer, "StackUp1")
        {
            FSLogger.Error(".ctor");
            // set name
            this.name = "LayoutSelectPage";

            // The root stays hidden until OnShow, so nothing half-built is drawn during
            // initialization.
            this.GetAreaLayout("RootLayout").Hide();
        }

        /// <summary>
        /// It will be called in OnTerminate.
        /// In this method, remove event handler or release array or etc.
        /// </summary>
        private void Destroy()
        {
            FSLogger.Error("TemplateSelectPage Destroy()");

            // Grids are null if the page is terminated before OnInitialize ran, so each one is
            // checked before it is unhooked.
            if (landscapeBodyGridH != null)
            {
                this.landscapeBodyGridH.ItemClickEvent -= OnItemClicked;
            }

            if (portraitBodyGridH != null)
            {
                this.portraitBodyGridH.ItemClickEvent -= OnItemClicked;
            }

            if (deletePopup != null)
            {
                this.deletePopup.OnFinish -= OnFinishPopup;
                this.deletePopup.Dispose();
                this.deletePopup = null;
            }

            if (guidePopup != null)
            {
                this.guidePopup.Dispose();
                this.guidePopup = null;
            }

            // The singletons outlive this page; without removing these handlers they would keep
            // calling into views disposed just below.
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnCurrentRotationState;
            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged -= OnHighContrastChanged;

            // The fields are passed by ref so the helper can clear them as well as dispose them.
            EraseUtil.DisposeAndErase(ref neckTitleTextBox);
            EraseUtil.DisposeAndErase(ref neckDescriptionBox);
            EraseUtil.DisposeAndErase(ref landscapeBodyGridH);
            EraseUtil.DisposeAndErase(ref portraitBodyGridH);

            // The base is disposed last, after the child views held in fields have been released.
            base.Dispose();
        }

        #endregion

        #region public override fuction

        public override void OnInitialize()
        {
            // The isInitialized flag makes repeated OnInitialize calls build the page only once.
            FSLogger.Error(string.Format("OnInitialize() {0}", isInitialized));
            // check first initialtion or not.
            if (isInitialized == false)
            {
                Initiallze();
                isInitialized = true;
            }
        }

        public override void OnShow(bool needUpdateView)
        {
            FSLogger.Error("OnShow()");
            // show page layout

            this.GetAreaLayout("RootLayout").Show();
            // Subscribed on every show and removed in OnHide; the pair keeps a single subscription
            // only if shows and hides alternate.
            this.GetAreaLayout("RootLayout").KeyEvent += OnKeyEvent;

            // Restores the remembered cell in the grid that matches the current orientation.
            if (currentRotationState == RotationState.Portrait)
            {
                this.portraitBodyGridH.SetFocusTo(currentGroupIndex, currentItemIndex);
            }
            else
            {
                this.landscapeBodyGridH.SetFocusTo(currentGroupIndex, currentItemIndex);
            }

            // show delete popup
            if (Singleton<PresetSaver>.GetInstance().IsMaxSavedDataReached())
            {
                // Opened only when the preset saver reports that the saved limit is reached.
                // OnFinishPopup then either clears focus back to the grid or exits.
                this.deletePopup = new DeletePopupView();
                this.deletePopup.OnFinish += OnFinishPopup;
                this.deletePopup.Show();
            }

            // Spoken whether or not a popup is open.
            PlayTTSFirstEnter();

            // With a delete popup open, the guide is deferred; OnFinishPopup shows it after a
            // successful delete.
            if (this.deletePopup == null)
            {
                ShowMultiHDMIGuidePopup();
            }
        }

        public override void OnHide()
        {
            FSLogger.Error("OnHide()");
            // hide page layout
            this.GetAreaLayout("RootLayout").KeyEvent -= OnKeyEvent;
            // The key handler is removed before hiding so a hidden page does not react to Back or
            // Exit.
            this.GetAreaLayout("RootLayout").Hide();
        }

        public override void OnTerminate()
        {
            FSLogger.Error("OnTerminate()");
            Destroy();
        }

        #endregion

        #region private function
        /// <summary>
        /// Order matters here. The source list is refreshed before MakeContext reads it. Rotation
        /// and contrast are read before CreateNeckLayout, because UpdateNeckBG uses them. Event
        /// handlers are attached last, once the grids they touch exist.
        /// </summary>
        private void Initiallze()
        {
            FSLogger.Error("Initiallze()");

            Singleton<SourceListData>.GetInstance().UpdateSourceList();
            // Counts the items that MakeContext gathers and stores the count in the shared
            // MMOContext.
            Singleton<MMOContext>.GetInstance().MaxAvailableItems = GetMaxAvailableItem();
            currentRotationState = Singleton<AutoRotationControl>.GetInstance().GetRotationState();
            isHighContrast = Singleton<AccessibilityManager>.GetInstance().IsHighContrast();

            // set background theme
            this.GetAreaLayout("RootLayout").ThemeBackgroundColorChip = "CC_BG5100";
            this.GetAreaLayout("RootLayout").Name = "LayoutSelectPageRoot";
            // This page has no button row.
            this.GetAreaLayout("BUTTONS").Hide();

            //Neck
            CreateNeckLayout();
            //Body            
            CreateBodyLayout();

            // Focus starts on the first item of the first group.
            currentGroupIndex = 0;
            currentItemIndex = 0;

            Update();

            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnCurrentRotationState;
            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged += OnHighContrastChanged;
        }

        private void CreateNeckLayout()
        {
            FSLogger.Error("CreateNeckLayout()");

            this.GetAreaLayout("NECK").Name = "LayoutSelectNeck";

            UpdateNeckBG();

            // set layout item area's param.
            this.GetAreaLayout("NECK").LayoutParam.ExpandWidthToUIArea = true;
            this.GetAreaLayout("NECK").LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.GetAreaLayout("NECK").LayoutParam.HeightResizePolicy = ResizePolicyTypes.FULL_SPACE;

            // Neck weight 21 in portrait and 37 otherwise, set against the body's weight of 63;
            // UpdateNeckBG applies the same values again on every change.
            this.GetAreaLayout("NECK").LayoutParam.Weight = Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait ? 21 : 37;
            this.GetAreaLayout("NECK").LayoutParam.ItemGap = 0;
            this.GetAreaLayout("NECK").LayoutParam.Align = Aligns.CENTER_HORIZONTAL;
            this.GetAreaLayout("NECK").LayoutParam.Padding.Top = 14;


            // Existing text boxes are reused rather than recreated.
            if (this.neckTitleTextBox == null)
                this.neckTitleTextBox = new NeckTitleTextBox("C_TextBoxMultiLine_01");

            if (this.neckDescriptionBox == null)
                this.neckDescriptionBox = new NeckDescriptionTextBox("C_TextBoxMultiLine_01");

            this.AddItem("NECK", this.neckTitleTextBox);
            this.AddItem("NECK", this.neckDescriptionBox);
            this.GetAreaLayout("NECK").UpdateLayout();
        }

        private void CreateBodyLayout()
        {
            FSLogger.Error("CreateBodyLayout() Start");

            this.GetAreaLayout("BODY").Name = "LayoutSelectBody";
            // set layout item area's param.
            this.GetAreaLayout("BODY").LayoutParam.HeightResizePolicy = ResizePolicyTypes.FULL_SPACE;
            this.GetAreaLayout("BODY").LayoutParam.Weight = 63;
            this.GetAreaLayout("BODY").LayoutParam.ItemGap = 0;
            this.GetAreaLayout("BODY").LayoutParam.Align = Aligns.BOTTOM_HORIZONTAL;

            // The bridge must exist before CreateGridLayout, because both grids receive it there.
            this.bodyGridHBridge = new BodyGridHBridge();

            CreateGridLayout();

            FSLogger.Error("CreateBodyLayout() End");
        }

        /// <summary>
        /// Picks the background from rotation, panel ratio and contrast. Example: landscape, a
        /// panel that is not 16:9, and high contrast on gives NECK_LAYOUT_21_9_BG_HIGHCONTRAST with
        /// weight 37. Portrait ignores the panel ratio. Any ratio other than 16:9 falls to the 21:9
        /// images.
        /// </summary>
        private void UpdateNeckBG()
        {
            FSLogger.Error(string.Format("UpdateNeckBG() {0} : {1}", currentRotationState, isHighContrast));

            if (currentRotationState == RotationState.Portrait)
            {
                this.GetAreaLayout("NECK").BackgroundImage = isHighContrast ? NECK_LAYOUT_16_9_BG_PORTRAIT_HIGHCONTRAST : NECK_LAYOUT_16_9_BG_PORTRAIT;
                this.GetAreaLayout("NECK").LayoutParam.Weight = 21;
            }
            else
            {
                if (ResolutionConfig.PanelResolutionRatioType == ResolutionRatioType.Ratio_16_9)
                {
                    this.GetAreaLayout("NECK").BackgroundImage = isHighContrast ? NECK_LAYOUT_16_9_BG_HIGHCONTRAST : NECK_LAYOUT_16_9_BG;
                }
                else
                {
                    this.GetAreaLayout("NECK").BackgroundImage = isHighContrast ? NECK_LAYOUT_21_9_BG_HIGHCONTRAST : NECK_LAYOUT_21_9_BG;
                }
                this.GetAreaLayout("NECK").LayoutParam.Weight = 37;
            }

            // Relayouts the page so the new image and weight take effect.
            Update();
        }

        /// <summary>
        /// Both grids are built up front and share the bridge, so a rotation only swaps which one
        /// is attached instead of rebuilding it.
        /// </summary>
        private void CreateGridLayout()
        {
            this.landscapeBodyGridH = new BodyGridH("P_GridH_01");

            this.portraitBodyGridH = new BodyGridV("P_GridV_01", 2);
            this.portraitBodyGridH.CellHorizontalAlignment = HorizontalAlignmentType.Begin;

            this.landscapeBodyGridH.SetBridge(this.bodyGridHBridge);
            this.landscapeBodyGridH.UpdateLayout();

            this.portraitBodyGridH.SetBridge(this.bodyGridHBridge);
            this.portraitBodyGridH.UpdateLayout();

            UpdateGridLayout();
        }

        /// <summary>
        /// Puts the grid for the current orientation into BODY and moves the click and list
        /// handlers to it, so only the visible grid updates the indices, speaks or navigates.
        /// Removing a handler that was never added does nothing, which makes the first call and
        /// repeated calls harmless.
        /// </summary>
        private void UpdateGridLayout()
        {
            if (currentRotationState == RotationState.Portrait)
            {
                this.GetAreaLayout("BODY").LayoutParam.ExpandWidthToUIArea = true;

                this.RemoveItem("BODY", landscapeBodyGridH);
                this.AddItem("BODY", portraitBodyGridH);

                this.landscapeBodyGridH.ItemClickEvent -= OnItemClicked;
                this.landscapeBodyGridH.ListEvent -= OnListEvent;

                this.portraitBodyGridH.ItemClickEvent += OnItemClicked;
                this.portraitBodyGridH.ListEvent += OnListEvent;

                // Focus moves to the grid only when no popup is open and this page is current;
                // otherwise it would take focus from a popup or another page.
                if (this.guidePopup == null && this.deletePopup == null && Singleton<PageControl>.GetInstance().GetCurrentPage() is LayoutSelectPage)
                {
                    this.portraitBodyGridH.SetFocusTo(currentGroupIndex, currentItemIndex);
                }
            }
            else
            {
                // The landscape grid keeps to the UI area width, while the portrait grid expands
                // to it.
                this.GetAreaLayout("BODY").LayoutParam.ExpandWidthToUIArea = false;

                this.RemoveItem("BODY", portraitBodyGridH);
                this.AddItem("BODY", landscapeBodyGridH);

                this.portraitBodyGridH.ItemClickEvent -= OnItemClicked;
                this.portraitBodyGridH.ListEvent -= OnListEvent;

                this.landscapeBodyGridH.ItemClickEvent += OnItemClicked;
                this.landscapeBodyGridH.ListEvent += OnListEvent;

                if (this.guidePopup == null && this.deletePopup == null && Singleton<PageControl>.GetInstance().GetCurrentPage() is LayoutSelectPage)
                {
                    this.landscapeBodyGridH.SetFocusTo(currentGroupIndex, currentItemIndex);
                }
            }

            Update();
        }

        private void UpdateLayoutDataSet()
        {
            // The null-conditional covers a rotation event arriving before the body, and with it
            // the bridge, exists.
            bodyGridHBridge?.UpdateData();
        }

        /// <summary>
        /// Fills the shared context first, then asks it for the count of available items.
        /// </summary>
        private int GetMaxAvailableItem()
        {
            MakeContext();
            int maxItemCount = Singleton<AppSourceSelectPageContext>.GetInstance().GetAvailableItemDataCount();
            FSLogger.Error(string.Format("GetMaxAvailableItem {0}", maxItemCount));
            return maxItemCount;
        }

        private void MakeContext()
        {
            FSLogger.Error("MakeContext()");
            // Items are added in this order: sources, apps, mobile, PC, cameras. RearrangeItemList
            // then reorders the combined list.
            Singleton<AppSourceSelectPageContext>.GetInstance().AddItemList(Singleton<SourceListData>.GetInstance().GetDataList());
            Singleton<AppSourceSelectPageContext>.GetInstance().AddItemList(Singleton<AppListData>.GetInstance().GetDataList());
            Singleton<AppSourceSelectPageContext>.GetInstance().AddMobileItemData();
            Singleton<AppSourceSelectPageContext>.GetInstance().AddPCItemData();
            Singleton<AppSourceSelectPageContext>.GetInstance().AddItemList(Singleton<CamListData>.GetInstance().GetDataList());
            Singleton<AppSourceSelectPageContext>.GetInstance().RearrangeItemList();
        }

        private void PlayTTSFirstEnter()
        {
            string contents = "";

            // Builds title, description, total count and current item, separated by commas.
            // Example: with 6 items it reads "<title>, <description>, 6 <items text>,<current item
            // name>".
            contents += neckTitleTextBox.Text + ", ";
            contents += neckDescriptionBox.Text + ", ";
            contents += string.Format("{0} {1},", bodyGridHBridge.GetTotalCount(), Resources.COM_LFD_SID_ITEMS_S);
            contents += bodyGridHBridge.GetItemName(currentGroupIndex, currentItemIndex);

            Singleton<TTSWraper>.GetInstance().Play(contents, TTSWraper.ContentPosition.Total);
        }

        private void PlayTTSCurrentLayout()
        {
            // A missing name becomes an empty string, so nothing is read out.
            string contents = bodyGridHBridge.GetItemName(currentGroupIndex, currentItemIndex) ?? "";

            // set TTSPage read data.
            Singleton<TTSWraper>.GetInstance().Play(contents, TTSWraper.ContentPosition.Total);
        }

        #endregion private function

        #region event handler

        private void OnCurrentRotationState(RotationState CurrentStateSensorAPI)
        {
            FSLogger.Error(string.Format("OnCurrentRotationState  {0}", isHighContrast));
            // The data is refreshed before the grid swap so the newly attached grid shows data for
            // the new orientation; the background follows.
            currentRotationState = CurrentStateSensorAPI;
            UpdateLayoutDataSet();
            UpdateGridLayout();
            UpdateNeckBG();
        }

        private void OnHighContrastChanged(bool isHighContrast)
        {
            FSLogger.Error(string.Format("OnHighContrastChanged  {0}", isHighContrast));
            // Only the background depends on contrast, so the grids are left as they are.
            this.isHighContrast = isHighContrast;
            UpdateNeckBG();
        }

        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            // The event is expected to carry at least four params: old group and item, then new
            // group and item.
            FSLogger.Error(string.Format("OnListEvent {0}, {1} {2} {3} {4} [{5}]", e.EventType, e.param[0], e.param[1], e.param[2], e.param[3], e.param.Length));

            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                FSLogger.Error(string.Format("FocusChange [{0},{1}] -> [{2},{3}]", e.param[0], e.param[1], e.param[2], e.param[3]));

                // Skip event from SetFocusTo
                if (e.param[3] != -1)
                {
                    // Example: [0,1]->[0,2] stores 0,2 and speaks it. [0,-1]->[0,2] stores 0,2
                    // silently. [x,y]->[0,-1] changes nothing.
                    currentGroupIndex = e.param[2];
                    currentItemIndex = e.param[3];

                    // Skip event from refresh list and SetFocusTo
                    if (e.param[1] != -1)
                    {
                        PlayTTSCurrentLayout();
                    }
                }
            }
        }

        private void OnItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            // Save selected index
            currentGroupIndex = e.GroupIndex;
            currentItemIndex = e.ItemIndex;

            if (e.ItemView is BodyGridHItem selectedItem)
            {
                FSLogger.Error(string.Format("OnItemClicked({0}) {1}", e.ItemIndex, selectedItem.MMOLayout));
                // Only a BodyGridHItem carries a layout. For any other view, navigation still
                // happens and the previously selected layout is kept.
                Singleton<MMOContext>.GetInstance().SelectedMMOLayout = selectedItem.MMOLayout;
            }

            Singleton<PageControl>.GetInstance().GoAppSourceSelectPage();
        }

        private void OnFinishPopup(bool deleted)
        {
            // deleted true means the user freed a slot, so focus returns to the grid and the guide
            // may follow; false exits the whole application.
            FSLogger.Error(string.Format("OnFinishPopup DeletePopup {0}", deleted));

            if (this.deletePopup != null)
            {
                this.deletePopup.OnFinish -= OnFinishPopup;
                this.deletePopup.Hide();
                this.deletePopup.Dispose();
                this.deletePopup = null;
            }

            if (deleted == true)
            {
                if (currentRotationState == RotationState.Portrait)
                {
                    this.portraitBodyGridH.SetFocus();
                }
                else
                {
                    this.landscapeBodyGridH.SetFocus();
                }

                ShowMultiHDMIGuidePopup();
            }
            else
            {
                Tizen.Applications.Application.Current.Exit();
            }
        }

        private void ShowMultiHDMIGuidePopup()
        {
            // The guide is shown only if all three gates pass: a specific caller id, MLED
            // multiview with PBP support, and the config flag.
            if (Singleton<MMOContext>.GetInstance().CallerId != "com.quavilor.tv.csfs")
            {
                return;
            }

            // Only MLED multiview devices with PBP support show this guide.
            if (false == (SupportConfig.IsSupportMLEDMultiview && Singleton<MultiHDMIDataControl>.GetInstance().IsDevicePBPSupport()))
            {
                return;
            }

            if (!CommonConfig.IsMultiHDMIGuideShow)
            {
                return;
            }

            FSLogger.Error("ShowMultiHDMIGuidePopup");

            // Storing the popup keeps UpdateGridLayout from taking focus while it is open.
            this.guidePopup = new MultiHDMIGuidePopupView();
            this.guidePopup.KeyEvent = OnMultiHDMIGuidePopupKeyEvent;
            this.guidePopup.ButtonEvent = OnMultiHDMIGuidePopupButtonEvent;
            this.guidePopup.ShowPopup();
        }

        private bool OnMultiHDMIGuidePopupKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Error(string.Format("OnMultiHDMIGuidePopupKeyEvent " +
                "[KeyCode] : {0} [KeyPressedName] : {1} [KeyState] : {2} [KeyTime] : {3}",
                e.Key.KeyCode, e.Key.KeyPressedName, e.Key.State, e.Key.Time));

            // While the guide is open, every key-down is consumed so the grid underneath does not
            // react. Back closes the guide, Exit quits, and key-up events are passed on.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        FinishMultiHDMIGuidePopup();
                        return true;
                    case "XF86Exit":
                        Tizen.Applications.Application.Current.Exit();
                        return true;
                    default:
                        return true;
                }
            }

            return false;
        }

        private void OnMultiHDMIGuidePopupButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            FSLogger.Debug(string.Format("Focused Button Index : {0}, e : {1}",
                e.ButtonIndex, e));

            // Only a click on the first button closes the guide; focus changes are ignored.
            if (e.EventType == PopupBase.EventTypes.Clicked && e.ButtonIndex == 0)
            {
                FinishMultiHDMIGuidePopup();
            }
        }

        private void FinishMultiHDMIGuidePopup()
        {
            if (guidePopup != null)
            {
                // The flag is persisted before the popup is torn down. The grid is refocused even
                // when no popup was open.
                SetMultiHDMIGuidePopupShow();

                guidePopup.HidePopup();
                guidePopup.Dispose();
                guidePopup = null;
            }

            if (currentRotationState == RotationState.Portrait)
            {
                this.portraitBodyGridH.SetFocus();
            }
            else
            {
                this.landscapeBodyGridH.SetFocus();
            }
        }

        private void SetMultiHDMIGuidePopupShow()
        {
            try
            {
                // Writing false records the close; a -1 result or an exception is only logged, so
                // closing the popup goes ahead either way.
                int errorCode = Vconf.SetBool(VCONF_MULTI_HDMI_GUIDE_SHOW, false);

                FSLogger.Error("SetMultiHDMIGuidePopupShow");

                if (errorCode == -1)
                {
                    FSLogger.Error(string.Format("Fail to set SetMultiHDMIGuidePopupShow Error = {0}", errorCode));
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error("Fail to set SetMultiHDMIGuidePopupShow. Error : " + exception.Message);
            }
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Error(string.Format("e.Key.KeyPressedName: + {0} e.Key.State {1}", e.Key.KeyPressedName, e.Key.State));

            // Back and Exit both quit the application on key-down; other keys return false and
            // reach the grid.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                    case "XF86Exit":
                        Tizen.Applications.Application.Current.Exit();
                        return true;
                }
            }

            return false;
        }

        #endregion
    }
}
