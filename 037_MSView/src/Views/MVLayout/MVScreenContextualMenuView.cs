/*
 * Runs a full-screen contextual menu overlay for one multiview screen. It has a background image
 * layer and a menu layer that holds guide text, a category list and a content list.
 * UpdateContextualMenu stores the current screen and refreshes the three child views. It then
 * places the menu at the top or bottom, which reorders the children, sets alignment and padding,
 * and resizes the background. ShowContextualMenuView registers key, focus and singleton handlers
 * and starts a 60-second inactivity timer, and HideContextualMenuView undoes both. Key presses,
 * timer expiry and app changes on the current screen end in a mode-change request to
 * ContextualMenuControl, mostly toward Viewing.
 */
using System;
using System.Linq;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;

using MSView.Common;
using MSView.Utils;
using MSView.Controls;
using MSView.Models.VirtualScreeen.VSInfo;
using MSView.Models.Layout;
using MSView.Controls.Layout;
using MSView.Controls.MVLayout;
using MSView.Models.Multiview;
using MSView.Controls.Screen;
using MSView.Models.MVLayout;
using MSView.Controls.ContextualMenu;
using MSView.Controls.StateChange;
using MSView.Controls.System;

using MultiScreen.Views;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MSView.Views.MVLayout
{
    /// <summary>
    /// Contextual menu view for normal multiview
    /// </summary>
    internal class MVScreenContextualMenuView : Layout
    {

        /// <summary>
        /// Null whenever no timer runs: StartViewTimer creates it when needed and StopViewTimer
        /// detaches, disposes and nulls it, so every restart builds a fresh timer with a full
        /// interval.
        /// </summary>
        private Timer viewTimer = null;
        private ImageBox backgroundImage;
        private Layout backgroundLayout;
        private Layout contextualMenuLayout;

        private ContextualMenuCategoryListView categoryListView;
        private ContextualMenuContentListView contentListView;
        private ContextualMenuGuideTextView guideTextView;

        private ContentEntityDataListManager contentEntityDataListManager;
        /// <summary>
        /// Set only by UpdateContextualMenu; alignment, overflow checks, category changes, guide
        /// text and screen-count handling all read it, so they see the screen from the last
        /// UpdateContextualMenu call.
        /// </summary>
        private MVScreenPosition currentScreen;
        /// <summary>
        /// Records which placement UpdateContextualMenuPosition chose last;
        /// OnContextualMenuKeyEvent uses it to decide whether Up or Down moves toward the content
        /// list.
        /// </summary>
        private bool isContextualMenuBottom = false;

        /// <summary>
        /// mv  contextual menu view for normal multiview.
        /// </summary>
        public MVScreenContextualMenuView() : base(Tizen.TV.FLUX.Component.LayoutTypes.Absolute) {
            // The entity data manager must be created before CreateContextualMenuUI, because the
            // content list view receives it in its constructor; UpdateLayout runs last, once both
            // layers are added.
            FSLogger.Error("Create");
            this.Name = "MVScreenContextualMenuView";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            this.Focusable = true;
            CreateBackgroundImage();
            CreateContentEntityDataListControl();
            CreateContextualMenuUI();
            UpdateLayout();
        }

        /// <summary>
        /// Only explicit disposal releases anything. The timer is stopped first so its tick handler
        /// is detached before the child views are disposed.
        /// </summary>
        internal void DisposeAll(DisposeTypes type) {
            FSLogger.Error("Dispose");
            if (type == DisposeTypes.Explicit) {
                StopViewTimer();
                contentListView.DisposeAll(type);
                categoryListView.DisposeAll(type);
                EraseUtil.DisposeAndErase(ref contextualMenuLayout);
                EraseUtil.DisposeAndErase(ref backgroundImage);
                EraseUtil.DisposeAndErase(ref backgroundLayout);            
            }
        }

        private void CreateContextualMenuUI() {

            // This alignment and padding are only starting values; UpdateContextualMenuPosition
            // overwrites both on every update.
            contextualMenuLayout = new Layout(LayoutTypes.Linear);
            contextualMenuLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contextualMenuLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            contextualMenuLayout.LayoutParam.Align = Aligns.CenterBottom;
            contextualMenuLayout.LayoutParam.Padding.Top = 0;
            contextualMenuLayout.LayoutParam.Padding.Bottom = 1;
            contextualMenuLayout.Focusable = true;
            this.Add(contextualMenuLayout);

            // The three children are created here but not added; UpdateContextualMenuPosition adds
            // them in an order that depends on placement. The content list gets the same manager
            // that was registered with the ContentEntityDataListControl singleton.
            contentListView = new ContextualMenuContentListView(contentEntityDataListManager);
            categoryListView = new ContextualMenuCategoryListView();
            guideTextView = new ContextualMenuGuideTextView();
        }

        private void CreateBackgroundImage() {

            backgroundLayout = new Layout(LayoutTypes.Linear);
            backgroundLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            backgroundLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            backgroundLayout.LayoutParam.Align = Aligns.CenterBottom;
            this.Add(backgroundLayout);

            // Height is fixed at 18 units. Width starts at 0 and, with FitToUnitSize, follows
            // whatever UnitSizeWidth UpdateContextualMenuPosition later sets: the screen width or
            // the category list width.
            backgroundImage = new ImageBox("C_ImageBox_01");
            backgroundImage.UnitSizeHeight = 18;
            backgroundImage.UnitSizeWidth = 0;
            backgroundImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToUnitSize;
            backgroundImage.ResourceUrl = MVLayoutConfig.ContextualMenuBottomBGImg;
            backgroundLayout.Add(backgroundImage);
        }

        private void UpdateContextualMenuPosition(MenuPositionType menuPosition, int screenWidth) {

            // Children are removed before being re-added so that repeated updates never add a view
            // twice and the new order fully replaces the old one.
            RemoveContextualMenu();
            int categoryWidth = categoryListView.GetCategoryListWidth();

            // Placement is chosen from the enum member's name: any MenuPositionType whose name
            // contains "Top" (for example InsideTop or OutsidePIPSmallTop) takes the top branch,
            // and every other value takes the bottom branch.
            if (menuPosition.ToString().Contains("Top")) {
                // The background spans the screen when the category list fits. For example,
                // screenWidth 900 and category width 700 give a 900-wide centered strip, while
                // screenWidth 600 and category width 700 give a 700-wide strip that GetMenuAlign
                // may pin to a corner.
                if (screenWidth >= categoryWidth) {
                    backgroundImage.UnitSizeWidth = screenWidth;
                    backgroundLayout.LayoutParam.Align = Aligns.CenterTop;
                } else {
                    backgroundLayout.LayoutParam.Align = GetMenuAlign(Aligns.CenterTop);
                    backgroundImage.UnitSizeWidth = categoryWidth;                
                }
                backgroundImage.ResourceUrl = MVLayoutConfig.ContextualMenuTopBGImg;

                contextualMenuLayout.LayoutParam.Align = GetMenuAlign(Aligns.CenterTop);
                contextualMenuLayout.LayoutParam.Padding.Bottom = GetMenuPadding(menuPosition);
                contextualMenuLayout.LayoutParam.Padding.Top = 0;
                // For top placement the guide text is the first child and the content list the
                // last; the bottom branch mirrors this. The category list stays in the middle in
                // both cases.
                contextualMenuLayout.Add(guideTextView);
                contextualMenuLayout.Add(categoryListView);
                contextualMenuLayout.Add(contentListView);
                isContextualMenuBottom = false;
            } else {
                if (screenWidth >= categoryWidth) {
                    backgroundImage.UnitSizeWidth = screenWidth;
                    backgroundLayout.LayoutParam.Align = Aligns.CenterBottom;
                } else {
                    backgroundLayout.LayoutParam.Align = GetMenuAlign(Aligns.CenterBottom);
                    backgroundImage.UnitSizeWidth = categoryWidth; 
                }
                backgroundImage.ResourceUrl = MVLayoutConfig.ContextualMenuBottomBGImg;

                contextualMenuLayout.LayoutParam.Align = GetMenuAlign(Aligns.CenterBottom);
                // Padding goes on the side opposite the guide text: top padding here and bottom
                // padding in the top branch. GetMenuPadding returns a non-zero value only for the
                // small-PIP positions.
                contextualMenuLayout.LayoutParam.Padding.Top = GetMenuPadding(menuPosition); ;
                contextualMenuLayout.LayoutParam.Padding.Bottom = 0;
                contextualMenuLayout.Add(contentListView);
                contextualMenuLayout.Add(categoryListView);
                contextualMenuLayout.Add(guideTextView);
                isContextualMenuBottom = true;
            }

            // The menu layer, background layer and image are each re-laid out after their
            // alignment, size or children changed.
            contextualMenuLayout.UpdateLayout();
            backgroundLayout.UpdateLayout();
            backgroundImage.UpdateLayout();
        }

        /// <summary>
        /// padding to make sure guide text is not overlapped with pip app
        /// </summary>
        private int GetMenuPadding(MenuPositionType menuPosition)
        {
            // Only the two OutsidePIPSmall positions reserve space, equal to the guide text
            // height; all other positions get 0.
            if (menuPosition == MenuPositionType.OutsidePIPSmallTop || menuPosition == MenuPositionType.OutsidePIPSmallBottom)
            {
                return guideTextView.UnitSizeHeight;
            }
            return 0;
        }

        /// <summary>
        /// Align should be changed if the layout can over the left(right) side of the top screen due to the center alignment.
        /// It is only for top case of menu position.
        /// ** Over the screen width : check if the layout is over the screen width
        /// ** Scrren Type : It is for landscape only
        /// ** Column type : It is for horizontal column case only
        /// * Left case example
        ///    -------------
        ///       [  | I ]
        ///    -------------
        ///  * Center case example
        ///     -----------
        ///       [ I ]
        ///     -----------
        ///  * Right case example
        ///     -------------
        ///          [ I | ]
        ///     -------------
        ///  * 'I' is indicator for layout
        /// </summary>
        private bool CheckIfNeedToChangeMenuAlign() {
            // Returns true only when all three tests pass: the menu overflows the column, rotation
            // is not portrait, and the column type is not Horizontal. Failing any one keeps the
            // centered default.
            if(IsMenuOverTheScreen() == false){
                return false;
            }
            if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                return false;
            }
            if (Singleton<ScreenColumnManager>.GetInstance().GetLayoutColumnType() == LayoutColumnType.Horizontal)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns a centered alignment into a corner alignment from the current screen's column and
        /// the UI direction. For example, with left-to-right UI, the first column and CenterTop
        /// give TopLeft, and any other column gives TopRight; right-to-left swaps the sides. Any
        /// default other than CenterBottom is treated as the top case.
        /// </summary>
        private Aligns GetMenuAlign(Aligns defaultAlign) {

            if (CheckIfNeedToChangeMenuAlign() == false) {
                return defaultAlign;
            }

            Column currentScreenInColumn = Singleton<ScreenSizeOrderControl>
                .GetInstance()
                .GetCurrentScreenColumn((ScreenInfo)currentScreen);
            FSLogger.Error($"GetMenuBottomAlign current column: {currentScreenInColumn}");

            if (defaultAlign == Aligns.CenterBottom) {
                if (IsUiDirectionRTL()) {
                    return currentScreenInColumn == Column.First ? Aligns.BottomRight : Aligns.BottomLeft;
                } else {
                    return currentScreenInColumn == Column.First ? Aligns.BottomLeft : Aligns.BottomRight;
                }
            } else {
                if (IsUiDirectionRTL()) {
                    return currentScreenInColumn == Column.First ? Aligns.TopRight : Aligns.TopLeft;
                } else {
                    return currentScreenInColumn == Column.First ? Aligns.TopLeft : Aligns.TopRight;
                }

            }
        }

        private bool IsUiDirectionRTL() {
            return UIDirection.RTL == SystemProperty.Instance.UIDirection;
        }

        /// <summary>
        /// Check if raise top case.
        /// 1) Screen height is less then threshold_height(did not calculate subtitle text height).
        /// 2) Screen width is less then category list view width.
        /// </summary>
        /// <param name="screenWidth"> List screen width</param>
        /// <param name="screenHeight"> List screen height</param>
        public bool IsRaiseTopCase(int screenWidth, int screenHeight) {

			// Checks the height threshold first. In UltraWide mode the category width is compared
			// with the passed screenWidth; otherwise it is compared with the column max width of
			// currentScreen, and screenWidth is not used.
			if (screenHeight <= ViewDefine.TOOLTIP_ALIGN_CHANGE_THRESHOLD) {
                return true;
            }
            if(MVLayoutFactory.LayoutDataManager.CurrentLayout.LayoutMode == LayoutMode.UltraWide)
            {
                if(categoryListView.UnitSizeWidth > screenWidth)
                {
                    return true;
                }
            }
            else if (categoryListView.UnitSizeWidth - Singleton<ScreenColumnManager>.GetInstance().GetColumnMaxWidth((ScreenInfo)currentScreen) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if the menu is over the screen width
        /// </summary>
        private bool IsMenuOverTheScreen()
        {
            // Overflow is the category list width minus the current column's maximum width. A
            // negative value means the list fits, so the menu is not over the screen.
            int languageListViewWidthExceptRealScreenWidth = categoryListView.UnitSizeWidth - Singleton<ScreenColumnManager>.GetInstance().GetColumnMaxWidth((ScreenInfo)currentScreen);
            if (languageListViewWidthExceptRealScreenWidth < 0)
            {
                return false;
            }

            // Blank space is half of the unused width across the layout, using integer division.
            // The centered menu spills half the overflow to each side. For example, overflow 200
            // spills 100 per side: blank space 150 absorbs it (returns false), while blank space
            // 50 does not (returns true).
            int blankSpaceWidth = (ResolutionConfig.MaximumUnitWidth - Singleton<ScreenColumnManager>.GetInstance().GetLayoutRealTotalWidth()) / 2;
            if(blankSpaceWidth > languageListViewWidthExceptRealScreenWidth / 2)
            {
                return false;
            }
            return true;
        }

        private void RemoveContextualMenu() {
            contextualMenuLayout.Remove(contentListView);
            contextualMenuLayout.Remove(categoryListView);
            contextualMenuLayout.Remove(guideTextView);        
        }

        /// <summary>
        /// Only the category list receives the terminate call.
        /// </summary>
        public void Terminate() {
            categoryListView.Terminate();
        }

        /// <summary>
        /// Child views are shown and handlers registered before the view itself is shown and the
        /// timer started. Each call adds every handler again, so calls must alternate with
        /// HideContextualMenuView.
        /// </summary>
        public void ShowContextualMenuView() {
            FSLogger.Error("ShowContextualMenuView");
            contentListView.ShowContextualMenu();
            categoryListView.ShowContextualMenu();
            RegisterCallBack();
            Show();
            StartViewTimer();
            this.UpdateLayout();
        }

        /// <summary>
        /// Removes handlers, clears the selected category and stops the timer, so a later show
        /// starts from an unselected category and a fresh 60-second timeout.
        /// </summary>
        public void HideContextualMenuView() {
            FSLogger.Error("HideContextualMenuView");
            contentListView.HideContextualMenu();
            categoryListView.HideContextualMenu();
            UnregisterCallBack();
            categoryListView.ResetCategory();
            Hide();
            StopViewTimer();
        }

        /// <summary>
        /// Pushes the screen and state into the CategoryListControl and
        /// ContentEntityDataListControl singletons only. It leaves the currentScreen field and the
        /// child views unchanged.
        /// </summary>
        public void UpdateContextualMenuControls(ScreenInfo currentScreen, MVState currentState) {
            UpdateCurrentScreen((MVScreenPosition)currentScreen);
            UpdateCurrentState(currentState);
        }

        private void UpdateCurrentScreen(MVScreenPosition currentScreen) {
            Singleton<CategoryListControl>.GetInstance().UpdateCurrentScreen(currentScreen);
            Singleton<ContentEntityDataListControl>.GetInstance().UpdateCurrentScreen(currentScreen);
        }

        private void UpdateCurrentState(MVState currentState) {
           Singleton<CategoryListControl>.GetInstance().UpdateCurrentState(currentState);
           Singleton<ContentEntityDataListControl>.GetInstance().UpdateCurrentState(currentState);
        }

        /// <summary>
        /// Order matters. currentScreen is stored first because the alignment checks inside
        /// UpdateContextualMenuPosition read it. The category list is updated before the guide
        /// text, which takes the category list's UnitSizeWidth. A top-case result replaces the
        /// given position with InsideTop.
        /// </summary>
        public void UpdateContextualMenu(ScreenInfo currentScreen, MVState currentState, int screenWidth, int screenHeight, MenuPositionType menuGuidePosition) {

            this.currentScreen = (MVScreenPosition)currentScreen;    
            categoryListView.UpdateCurrentZonePosition((MVScreenPosition)currentScreen);
            categoryListView.UpdateCategoryList(currentState);
            contentListView.UpdateCurrentZonePosition(currentState, (MVScreenPosition)currentScreen);
            guideTextView.UpdateGuideTextView(currentState, currentScreen, categoryListView.UnitSizeWidth, screenWidth);
            if (IsMenuAlignTopCase(screenHeight, currentScreen)) {
                UpdateContextualMenuPosition(MenuPositionType.InsideTop, screenWidth);
            } else {
                UpdateContextualMenuPosition(menuGuidePosition, screenWidth);
            }
        }

        /// <summary>
        /// Only screens in the top position can force top alignment. They do so when the height is
        /// at or below the menu threshold, or when the content has a tooltip and the height is at
        /// or below the tooltip threshold.
        /// </summary>
        private bool IsMenuAlignTopCase(int screenHeight, ScreenInfo screen) {

            if (Singleton<ScreenSizeOrderControl>.GetInstance().IsScreenTopPosition(screen) == false) {
                return false;
            }
            if (screenHeight <= ViewDefine.CONTEXTUAL_MENU_ALIGN_CHANGE_THRESHOLD) {
                return true;
            }
            if (Singleton<ContentEntityDataListControl>.GetInstance().CheckIfContainTooltipCase() && screenHeight <= ViewDefine.TOOLTIP_ALIGN_CHANGE_THRESHOLD) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same manager instance is shared by the ContentEntityDataListControl singleton and
        /// the content list view created afterward.
        /// </summary>
        private void CreateContentEntityDataListControl() {
            contentEntityDataListManager = new ContentEntityDataListManager();
            Singleton<ContentEntityDataListControl>.GetInstance().SetContentDataListManager(contentEntityDataListManager);
        }

        #region CallBack Register and handling

        /// <summary>
        /// Focus landing on the root view is redirected to the category list, so navigation always
        /// starts from the categories.
        /// </summary>
        private void OnFocusGained(object sender, System.EventArgs e) {
            FSLogger.Error("OnFocusGained");
            FocusManager.Instance.SetCurrentFocusView(categoryListView);
        }

        /// <summary>
        /// Every subscription here has an exact removal in UnregisterCallBack. The singletons
        /// outlive this view, so an unmatched handler would keep calling it after it is hidden.
        /// </summary>
        private void RegisterCallBack() {

            this.FocusGained += OnFocusGained;
            this.KeyEvent += OnBackgroundKeyEvent;
            contextualMenuLayout.KeyEvent += OnContextualMenuKeyEvent;

            Singleton<ScreenListManager>.GetInstance().OnCurrentSourceChange += OnChangeCurrentSource;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange += OnScreenCountChange;

            /// Event from category list view
            categoryListView.OnCateogyChange += OnCategoryChange;
            categoryListView.OnSoundDistributionFocusChange += OnSoundDistributionFocusChange;
            categoryListView.OnSoundDistributionSelected += OnSoundDistributionSelected;
            categoryListView.OnRequestChangeMode += OnRequestChangeMode;

            /// Event from content list view
            contentListView.OnSoundDistrbutionSelected += OnSoundDistributionSelected;
            contentListView.OnRequestChangeMode += OnRequestChangeMode;

            Singleton<ContextualMenuControl>.GetInstance().OnContextualMenuKeyChanged += OnContextualMenuKeyChanged;
        }

        private void UnregisterCallBack() {
            
            this.FocusGained -= OnFocusGained;
            this.KeyEvent -= OnBackgroundKeyEvent;
            contextualMenuLayout.KeyEvent -= OnContextualMenuKeyEvent;

            Singleton<ScreenListManager>.GetInstance().OnCurrentSourceChange -= OnChangeCurrentSource;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange -= OnScreenCountChange;

            categoryListView.OnCateogyChange -= OnCategoryChange;
            categoryListView.OnSoundDistributionFocusChange -= OnSoundDistributionFocusChange;
            categoryListView.OnSoundDistributionSelected -= OnSoundDistributionSelected;
            categoryListView.OnRequestChangeMode -= OnRequestChangeMode;

            contentListView.OnSoundDistrbutionSelected -= OnSoundDistributionSelected;
            contentListView.OnRequestChangeMode -= OnRequestChangeMode;
            
            Singleton<ContextualMenuControl>.GetInstance().OnContextualMenuKeyChanged -= OnContextualMenuKeyChanged;
        }

        /// <summary>
        /// Handles keys that reach the root, including ones the menu layer passes on by returning
        /// false. Up, Down and Back request Viewing, Exit asks the Exiter for an exit, and Home
        /// does nothing. Returning true consumes every key.
        /// </summary>
        private bool OnBackgroundKeyEvent(object source, KeyEventArgs e) {

            FSLogger.Info($"OnBackgroundKeyEvent [KeyCode] : {e.Key.KeyCode} [KeyPressedName] : {e.Key.KeyPressedName} [KeyState] : {e.Key.State} [KeyTime] : {e.Key.Time}");
            if (e.Key.State == Key.StateType.Down) {
                switch (e.Key.KeyPressedName) {
                    case "Up":
                    case "Down":
                    case "XF86Back":
                        OnRequestChangeMode(MVMode.Viewing);
                        break;
                    case "XF86Exit":
                        Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.RETURN_KEY, false);
                        break;
                    case "XF86Home":
                        break;

                }
            }
            return true;
        }

        /// <summary>
        /// Returning false lets the key propagate to OnBackgroundKeyEvent. Exit always propagates
        /// and becomes an exit request. Back from the content list moves focus to the categories,
        /// but Back with the categories focused propagates and requests Viewing.
        /// </summary>
        private bool OnContextualMenuKeyEvent(object sender, KeyEventArgs e) {
            FSLogger.Error($"OnContextualMenuKeyEvent [KeyCode] : {e.Key.KeyCode} [KeyPressedName] : {e.Key.KeyPressedName} [KeyState] : {e.Key.State} [KeyTime] : {e.Key.Time}");
            if (e.Key.State == Key.StateType.Down) {
                switch (e.Key.KeyPressedName) {
                    case "Up":
                        return MoveFocusWithCategoryPosition(isContextualMenuBottom);
                    case "Down":
                        return MoveFocusWithCategoryPosition(!isContextualMenuBottom);
                    case "XF86Back":
                        return MoveFocusToCategoryListView();
                    case "Return":
                        MoveFocusToContentListView();
                        return true;
                    case "XF86Exit":
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Toward the content list: if the content list already has focus, the menu is left for
        /// Viewing; otherwise focus moves into it. Away from the content list, the outcome depends
        /// on MoveFocusToCategoryListView.
        /// </summary>
        private bool MoveFocusWithCategoryPosition(bool isContextualMenuBottom) {
            if (isContextualMenuBottom) {
                if (HasFocusIncludeChild(contentListView)) {
                    OnRequestChangeMode(MVMode.Viewing);
                } else {
                    MoveFocusToContentListView();
                }
                return true;
            } else {
                return MoveFocusToCategoryListView();
            }
        }

        /// <summary>
        /// Returns true (consumed) when focus moves back from the content list or when neither list
        /// has focus. Returns false when the category list already has focus, so the key propagates
        /// and the root handler requests Viewing.
        /// </summary>
        private bool MoveFocusToCategoryListView() {
            if (HasFocusIncludeChild(contentListView)) {
                categoryListView.SetSelectedCategory(false);
                FocusManager.Instance.SetCurrentFocusView(categoryListView);
                return true;
            } else if (HasFocusIncludeChild(categoryListView)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// An empty content list ends the menu instead of focusing nothing. Otherwise the first
        /// item is selected, and the category is marked selected before focus moves.
        /// </summary>
        private void MoveFocusToContentListView() {
            if (contentListView.GetContentListCount() == 0) {
                OnRequestChangeMode(MVMode.Viewing);
            } else {
                contentListView.SetContentListIndex(0);
                categoryListView.SetSelectedCategory(true);
                FocusManager.Instance.SetCurrentFocusView(contentListView);
            }
        }

        /// <summary>
        /// Depth-first search over the view and all of its descendants, because focus usually sits
        /// on an item inside a list view rather than on the list itself.
        /// </summary>
        private bool HasFocusIncludeChild(View view) {
            if (view.HasFocus()) {
                return true;
            }
            foreach (View child in view.Children) {
                if (HasFocusIncludeChild(child)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The content list receives the menu layer's current alignment and the category count so
        /// it can position itself to match the placement. positionX is forwarded to the guide text.
        /// </summary>
        private void OnCategoryChange(int index, string categoryId, bool isDividerExist, int positionX) {
            FSLogger.Error("OnCategoryChange " + categoryId);
            contentListView.UpdateContentListView(index, categoryId, categoryListView.UnitSizeWidth, currentScreen, isDividerExist, contextualMenuLayout.LayoutParam.Align, categoryListView.GetCategoryListCount());
            contentListView.UpdateLayout();
            UpdateGuideText(categoryId, positionX);
            this.UpdateLayout();
        }

        /// <summary>
        /// Event handler for Sound distribution focus change
        /// Need to relay message to BG layout and MV applications.
        /// </summary>
        private void OnSoundDistributionFocusChange(bool focus) {
            FSLogger.Error("OnSoundDistrbutionFocusChange");
            Singleton<ContextualMenuControl>.GetInstance().OnSoundDistributionFcousChangeEvent(focus);
        }

        /// <summary>
        /// Event handler for Sound distribution selected.
        /// Need to relay message to multiview application.
        /// </summary>
        private void OnSoundDistributionSelected(int screenIndex) {
            FSLogger.Error($"OnSoundDistrbutionSelected {screenIndex}");
            Singleton<ContextualMenuControl>.GetInstance().OnSoundDistributionSelectedEvent(screenIndex);
        }

        /// <summary>
        /// Any menu key activity restarts the inactivity timeout: stopping disposes the timer, and
        /// starting creates a new one with a full 60-second interval.
        /// </summary>
        private void OnContextualMenuKeyChanged() {
            FSLogger.Error("OnContextualMenuKeyChanged");
            StopViewTimer();
            StartViewTimer();
        }

        private void OnRequestChangeMode(MVMode mode) {
            RequestChangeMode(mode);
        }

        private void RequestChangeMode(MVMode mode) {
            FSLogger.Error($"RequestChangeMode : {mode}");
            Singleton<ContextualMenuControl>.GetInstance().RequestModeChange(mode);
        }

        private void UpdateGuideText(string categoryId, int categoryPositionX) {
            guideTextView.UpdateGuideText(categoryId, currentScreen, categoryPositionX);
        }

        private void OnChangeCurrentSource(MVState curState, MVScreenPosition curZonePositon, string sourceType) {
            FSLogger.Info("OnChangeCurrentSource sourceType : " + sourceType);
            categoryListView.UpdateContentCategoryIcon();
        }
            
        private void OnScreenCountChange(MVScreenPosition screen, int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp) {
            // Returns early unless the current mode's numeric value is 0.
            if ((int)Singleton<ModeControl>.GetInstance().GetCurrentMode() != 0) {
                FSLogger.Error("no need to update anything in contextual menu because it's not edit mode.");
                return;
            }
            // A change on another screen only resets the content list data for the current screen.
            // A top-app change on the current screen closes the menu by requesting Viewing.
            if (screen != currentScreen) {
                FSLogger.Error($"update current content list because app of {screen} is changed.");
                contentListView.ResetEntityData(currentScreen);
            } 
            else if (preTopApp.AppID != curTopApp.AppID) {
                RequestChangeMode(MVMode.Viewing);
            }
        }
        #endregion

        private void StartViewTimer() {
            if (viewTimer != null) {
                viewTimer.Start();
                return;
            }

            // The interval is 60000 milliseconds, meaning one minute of inactivity before the menu
            // closes.
            viewTimer = new Timer(60000);
            viewTimer.Tick += OnExpiredTimer;
            viewTimer.Start();
        }

        private void StopViewTimer() {
            if (viewTimer != null) {
                viewTimer.Tick -= OnExpiredTimer;
                viewTimer.Stop();
                viewTimer.Dispose();
                viewTimer = null;
            }
        }

        /// <summary>
        /// Stops and disposes the timer from inside its own tick, then requests Viewing. Returning
        /// false also tells the timer not to fire again.
        /// </summary>
        private bool OnExpiredTimer(object source, Timer.TickEventArgs e) {
            StopViewTimer();
            RequestChangeMode(MVMode.Viewing);
            return false;
        }
    }
}
