/*
 * Builds the horizontal category bar of the multiview contextual menu and turns key presses and
 * touches on its entries into focus moves, mode-change requests and screen actions. Every category
 * view is created once in the constructor and kept in defaultCategoryViewList. ShowContextualMenu
 * copies these into categoryViewList and attaches them, UpdateCategoryList then prunes and
 * refreshes that visible list, and HideContextualMenu detaches everything again. currentIndex is
 * the shared cursor into categoryViewList: key, touch, voice and focus handlers all move or read
 * it before SetCategoryFocus focuses that entry and raises OnCateogyChange. curState must be set
 * through UpdateCategoryList before Enter is handled, because several actions read it.
 */
using MultiScreen.Views;
using MSView.Common;
using MSView.Controls.Common;
using MSView.Controls.ContextualMenu;
using MSView.Controls.KPI;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Controls.ScreenSwitch;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Controls.VirtualScreen;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;
using MSView.Utils;
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Layout = Tizen.TV.FLUX.Component.Layout;


namespace MSView.Views.MVLayout
{
    internal class ContextualMenuCategoryListView : Layout
    {
        /// <summary>
        /// Raised from SetCategoryFocus with the focused index, its category ID, whether the
        /// divider is attached and the entry's computed X position.
        /// </summary>
        public delegate void CateogyChage(int index, string categoryId, bool isDividerExist, int positionX);
        public event CateogyChage OnCateogyChange;

        /// <summary>
        /// Raised with true when the SoundDistribution entry gains focus and with false when it
        /// loses focus, in both cases only if dual sound is available.
        /// </summary>
        public delegate void DelegateSoundDistributionFocusChange(bool focus);
        public event DelegateSoundDistributionFocusChange OnSoundDistributionFocusChange;

        /// <summary>
        /// Receives the index of the screen other than currentScreen when SoundDistribution is
        /// entered.
        /// </summary>
        public delegate void DelegateSoundDistributionSelected(int screenIndex);
        public event DelegateSoundDistributionSelected OnSoundDistributionSelected;

        public delegate void RequestChangeMode(MVMode mode);
        public event RequestChangeMode OnRequestChangeMode;

        /// <summary>
        /// Screen whose top app and emptiness decide the default focus, the icons and the target of
        /// screen switching.
        /// </summary>
        private MVScreenPosition currentScreen = default(MVScreenPosition);
        private MVState curState = null;
        /// <summary>
        /// Entries currently attached and navigable. Its order is the on-screen order, and
        /// currentIndex points into it.
        /// </summary>
        private List<ContextualMenuCategoryView> categoryViewList = null;
        /// <summary>
        /// Every category view ever created. It is the source for each rebuild and the set that
        /// gets disposed.
        /// </summary>
        private List<ContextualMenuCategoryView> defaultCategoryViewList = null;
        /// <summary>
        /// Category ID saved by ResetCategory, so that the next UpdateDefaultFocusCategoryIndex can
        /// restore focus to the same entry by ID rather than by position.
        /// </summary>
        private string lastFocusCategory = null;
        /// <summary>
        /// Top app ID seen on the previous IsTopAppChanged call. Null after Terminate, so any top
        /// app found afterwards counts as a change.
        /// </summary>
        private string lastTopAppID = null;
        private int currentIndex = 0;
        private ImageBox divider = null;
        /// <summary>
        /// True while the divider is attached after the contents entry. It feeds the X offset in
        /// GetCurrentCategoryPositionX.
        /// </summary>
        private bool isDividerExist = false;

        public ContextualMenuCategoryListView() : base(LayoutTypes.Horizontal)
        {
            this.Name = "CategoryListView";
            this.UnitSize = new UnitSize(ViewDefine.CATEGORY_LIST_VIEW_W, ViewDefine.CATEGORY_LIST_VIEW_H);
            this.LayoutParam.Padding.Left = ViewDefine.CATEGORY_LIST_PADDING_LEFT;
            this.LayoutParam.ItemGap = ViewDefine.CATEGORY_LIST_GAB;
            this.LayoutParam.Align = Aligns.TopLeft;

            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            this.BackgroundColor = Color.Transparent;
            UpdateBackgroundImage(Singleton<AccessibilityManager>.GetInstance().IsHighContrast());
            this.Focusable = true;

            categoryViewList = new List<ContextualMenuCategoryView>();
            defaultCategoryViewList = new List<ContextualMenuCategoryView>();

            // The divider must exist before CreateDefaultCategoryList, because AddDivider attaches
            // it while the defaults are added.
            CreateDivider();
            CreateDefaultCategoryList();
            // Detaches the freshly added views so the bar starts empty until ShowContextualMenu.
            // ResetCategory saves the ID at index 0, which the next line discards.
            ResetCategory();
            lastFocusCategory = null;
        }

        internal void DisposeAll(DisposeTypes type)
        {
            Dispose(type);
        }

        /// <summary>
        /// Only explicit disposal releases the owned views, the divider and the subscriptions.
        /// Iterating defaultCategoryViewList covers every view, including those currently detached.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error("Dispose");
            if (type == DisposeTypes.Explicit)
            {
                foreach (ContextualMenuCategoryView item in defaultCategoryViewList)
                {
                    item.DisposeAll(type);
                }

                EraseUtil.DisposeAndErase(ref divider);

                UnregisterCallback();
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Clears the remembered focus, top app and index, so the next show computes its focus from
        /// defaults instead of restoring the old entry.
        /// </summary>
        public void Terminate()
        {
            HideContextualMenu();
            lastFocusCategory = null;
            lastTopAppID = null;
            currentIndex = 0;
        }

        /// <summary>
        /// Attaches the defaults, picks an initial index and subscribes to focus, key and contrast
        /// events. UpdateCategoryList is what prunes the list and registers the touch handlers.
        /// </summary>
        public void ShowContextualMenu()
        {
            SetCategoryList();
            SetDefaultFocusCategoryIndex();
            RegisterCallback();
        }

        public void HideContextualMenu()
        {
            // ResetCategory empties the view list so that the next SetCategoryList can
            // rebuild it from the defaults.
            if (categoryViewList.Count != 0)
            {
                ResetCategory();
            }

            UnregisterCallback();
        }

        public int GetCategoryListCount()
        {
            if (categoryViewList == null)
            {
                return 0;
            }
            return categoryViewList.Count;
        }

        /// <summary>
        /// Returns the width set most recently, either the fixed constant from SetCategoryList or
        /// the computed width from UpdateCategoryListView.
        /// </summary>
        public int GetCategoryListWidth()
        {
            return UnitSizeWidth;
        }

        /// <summary>
        /// Clears the highlight on each entry and subscribes to its touch event. ResetCategory
        /// undoes this before the list is cleared.
        /// </summary>
        private void RegisterTouchEvent()
        {
            FSLogger.Error($"RegisterTouchEvent {categoryViewList.Count}");
            foreach (ContextualMenuCategoryView categoryView in categoryViewList)
            {
                categoryView.Selected = false;
                categoryView.OnCategoryTouchEvent += this.OnCategoryTouchEvent;
            }
        }

        /// <summary>
        /// Has to run while categoryViewList still holds the entries, otherwise their handlers
        /// could not be reached to remove them.
        /// </summary>
        private void UnregisterTouchEvent()
        {
            FSLogger.Error($"UnregisterTouchEvent {categoryViewList.Count}");
            foreach (ContextualMenuCategoryView categoryView in categoryViewList)
            {
                categoryView.Selected = false;
                categoryView.OnCategoryTouchEvent -= this.OnCategoryTouchEvent;
            }
        }

        /// <summary>
        /// When the bar itself receives focus, focus is passed on to the entry at currentIndex and
        /// that entry's selected highlight is cleared.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            FSLogger.Error("OnFocusGained");
            SetCategoryFocus();

            if (categoryViewList.Count != 0 && currentIndex >= 0 && currentIndex < categoryViewList.Count)
            {
                categoryViewList[currentIndex].Selected = false;
            }
        }

        private void RegisterCallback()
        {
            this.FocusGained += OnFocusGained;
            this.KeyEvent += OnKeyEvent;
            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged += OnHighContrastChangedCallback;
        }

        private void UnregisterCallback()
        {
            this.FocusGained -= OnFocusGained;
            this.KeyEvent -= OnKeyEvent;
            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged -= OnHighContrastChangedCallback;
        }

        /// <summary>
        /// Reloads both image resources for the new contrast mode, then refocuses the current entry
        /// and clears its highlight so the entry redraws in the new style.
        /// </summary>
        private void OnHighContrastChangedCallback(bool isHighContrast)
        {
            UpdateDividerResource(isHighContrast);
            UpdateBackgroundImage(isHighContrast);
            SetCategoryFocus();
            SetSelectedCategory(false);
        }

        /// <summary>
        /// The highlight-contrast variant is picked first, then the extension: PNG on Tizen lite
        /// and SVG otherwise. The URL is assigned only when it differs, so an unchanged mode does
        /// not reset the image.
        /// </summary>
        private void UpdateDividerResource(bool isHighContrast)
        {
            string dividerResource = isHighContrast ?
                "contextual_menu/multiview_img_contextual_divider_highcontrast" :
                "contextual_menu/multiview_img_contextual_divider";
            dividerResource += FSSystemProperty.IsTizenLite ? ".png" : ".svg";
            if (divider.ResourceUrl != ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", dividerResource))
            {
                divider.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", dividerResource);
            }
        }

        /// <summary>
        /// Picks the 4K nine-patch folder on high-dimension displays and then the contrast variant.
        /// As with the divider, the image is assigned only when the path actually changes.
        /// </summary>
        private void UpdateBackgroundImage(bool isHighContrast)
        {
            string background;
            if (ResourceUtility.IsHighDimension)
            {
                background = isHighContrast ?
                    "contextual_menu/4k/multiview_img_bg_contextual_highcontrast.9.png" :
                    "contextual_menu/4k/multiview_img_bg_contextual.9.png";
            }
            else
            {
                background = isHighContrast ?
                    "contextual_menu/multiview_img_bg_contextual_highcontrast.9.png" :
                    "contextual_menu/multiview_img_bg_contextual.9.png";
            }
            if (this.BackgroundImage != ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", background))
            {
                this.BackgroundImage = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", background);
            }
        }

        private void CreateDivider()
        {
            divider = new ImageBox("C_ImageBox_01")
            {
                Name = "Divider",
                UnitSize = new UnitSize(ViewDefine.CATEGORY_DIVIDER_VIEW_W, ViewDefine.CATEGORY_DIVIDER_VIEW_H)
            };
            UpdateDividerResource(Singleton<AccessibilityManager>.GetInstance().IsHighContrast());
        }

        /// <summary>
        /// An out-of-range index is first reset to the default. A pending voice command then
        /// overrides it: the matching entry is chosen, or entry 0 if no ID matches, and the command
        /// is cleared so it applies once. Finally the entry is focused and OnCateogyChange is
        /// raised.
        /// </summary>
        private void SetCategoryFocus()
        {
            FSLogger.Error($"SetCategoryFocus!!! currentIndex:[{currentIndex}]");
            if (categoryViewList.Count == 0)
            {
                FSLogger.Error("categoryViewList is empty");
                return;
            }

            if (currentIndex < 0 || (currentIndex >= categoryViewList.Count))
            {
                FSLogger.Error("currentIndex is invalid.");
                SetDefaultFocusCategoryIndex();
            }

            if (Singleton<VirtualScreenContext>.GetInstance().VoiceCategoryMove != null)
            {
                currentIndex = categoryViewList.FindIndex(item => item.CategoryID.Equals(Singleton<VirtualScreenContext>.GetInstance().VoiceCategoryMove));
                Singleton<VirtualScreenContext>.GetInstance().VoiceCategoryMove = null;

                // If not found, select first category
                if (currentIndex == -1)
                {
                    currentIndex = 0;
                }
            }

            string currentCategory = categoryViewList[currentIndex].CategoryID;

            FocusManager.Instance.SetCurrentFocusView(categoryViewList[currentIndex]);
            OnCateogyChange?.Invoke(currentIndex, currentCategory, isDividerExist, GetCurrentCategoryPositionX());
        }

        /// <summary>
        /// X = index × (CATEGORY_MENU_W + CATEGORY_LIST_GAB) + CATEGORY_LIST_PADDING_LEFT, plus the
        /// divider width for any index above 0 while the divider is attached. With assumed values
        /// W=100, gap=10, padding=20 and divider=4, index 2 gives 2×110+20=240, and 244 with the
        /// divider.
        /// </summary>
        private int GetCurrentCategoryPositionX()
        {
            int currentCategoryPosiotionX = currentIndex * (ViewDefine.CATEGORY_MENU_W + ViewDefine.CATEGORY_LIST_GAB) + ViewDefine.CATEGORY_LIST_PADDING_LEFT;
            return isDividerExist && (currentIndex > 0) ? currentCategoryPosiotionX += ViewDefine.CATEGORY_DIVIDER_VIEW_W : currentCategoryPosiotionX;
        }

        /// <summary>
        /// Creates one view per entry of the category map, in the map's enumeration order. Each
        /// view is added both to this layout and to both lists. Only SoundDistribution gets focus
        /// handlers, which drive OnSoundDistributionFocusChange.
        /// </summary>
        private void CreateDefaultCategoryList()
        {
            foreach (KeyValuePair<string, string> categoryPair in ContextualMenuCategoryConstants.CategoryIdToImageMap)
            {
                ContextualMenuCategoryView categoryView = new ContextualMenuCategoryView(categoryPair.Key, categoryPair.Value);

                if (categoryPair.Key == "SoundDistribution")
                {
                    categoryView.FocusGained += OnCateogyFocusGaind;
                    categoryView.FocusLost += OnCateogyFocusLost;
                }

                this.Add(categoryView);
                AddDivider(categoryView);

                categoryViewList.Add(categoryView);
                defaultCategoryViewList.Add(categoryView);
            }
        }

        /// <summary>
        /// In the PIP sub position only, swaps the positions of Exit and the move-window entry.
        /// This changes the order in which SetCategoryList attaches them. If either entry is
        /// absent, nothing changes.
        /// </summary>
        private void SwapData(ref List<ContextualMenuCategoryView> categoryList)
        {
            if (!Singleton<CategoryListControl>.GetInstance().IsPIPSubPosition())
            {
                return;
            }

            int exitCategoryIndex = categoryList.FindIndex(item => item.CategoryID.Equals("Exit"));
            int moveWindowCategoryIndex = categoryList.FindIndex(item => item.CategoryID.Equals("s/mvpictureinpicture@Left"));
            if (exitCategoryIndex == -1 || moveWindowCategoryIndex == -1)
            {
                return;
            }

            CommonUtil.Swap(categoryList, exitCategoryIndex, moveWindowCategoryIndex);
        }

        /// <summary>
        /// Appends the defaults to the list, which is expected to be empty after ResetCategory. It
        /// reorders them for PIP, then attaches them in list order with the divider after the
        /// contents entry.
        /// </summary>
        private void SetCategoryList()
        {
            categoryViewList.AddRange(defaultCategoryViewList);

            SwapData(ref categoryViewList);

            foreach (ContextualMenuCategoryView categoryView in categoryViewList)
            {
                // Restores the default icon of the contents entry each time the menu is shown.
                if (categoryView.CategoryID == "s/mvcontents@Left")
                {
                    categoryView.SetCategoryImage("contextual_menu/multiview_icon_contents");
                }

                this.Add(categoryView);
                AddDivider(categoryView);
            }

            // Resets to the fixed width. UpdateCategoryListView later sets the width from the
            // remaining entry count.
            this.UnitSize.Width = ViewDefine.CATEGORY_LIST_VIEW_W;
            this.UpdateLayout();
        }

        private void OnCateogyFocusGaind(object sender, EventArgs e)
        {
            if (Singleton<CategoryListControl>.GetInstance().IsDualSoundAvailable())
            {
                OnSoundDistributionFocusChange?.Invoke(true);
            }
        }

        /// <summary>
        /// MoveFocus changes currentIndex before focusing the new entry, so this check tells a move
        /// onto another entry apart from focus leaving while SoundDistribution is still current. In
        /// the second case false is not raised.
        /// </summary>
        private void OnCateogyFocusLost(object sender, EventArgs e)
        {
            if (Singleton<CategoryListControl>.GetInstance().IsDualSoundAvailable())
            {
                if (categoryViewList[currentIndex].CategoryID != "SoundDistribution")
                {
                    OnSoundDistributionFocusChange?.Invoke(false);
                }
            }
        }

        /// <summary>
        /// Left and Right trade roles in right-to-left UI. At either end the method returns without
        /// changing focus.
        /// </summary>
        private void MoveFocus(string KeyPressedName)
        {
            int previousIndex = currentIndex;
            switch (KeyPressedName)
            {
                case "Left":
                    if (SystemProperty.Instance.UIDirection != UIDirection.RightToLeft)
                    {
                        if (currentIndex > 0)
                        {
                            currentIndex--;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (currentIndex < categoryViewList.Count - 1)
                        {
                            currentIndex++;
                        }
                        else
                        {
                            return;
                        }
                    }
                    break;
                case "Right":
                    if (SystemProperty.Instance.UIDirection != UIDirection.RightToLeft)
                    {
                        if (currentIndex < categoryViewList.Count - 1)
                        {
                            currentIndex++;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (currentIndex > 0)
                        {
                            currentIndex--;
                        }
                        else
                        {
                            return;
                        }
                    }
                    break;
            }

            // A disabled target is skipped by repeating the move in the same direction. If that
            // recursion stops at the end while still on a disabled entry, the original index is
            // restored. Example: [A, B(disabled)] at 0 with Right gives 1, the recursion stops at
            // the end, and the index goes back to 0. The recursion has already called
            // SetCategoryFocus when it succeeds.
            if (categoryViewList[currentIndex].Disabled)
            {
                MoveFocus(KeyPressedName);
                if (categoryViewList[currentIndex].Disabled)
                {
                    currentIndex = previousIndex;
                }
            }
            else
            {
                SetCategoryFocus();
            }
        }

        /// <summary>
        /// A touch focuses the touched entry and runs it as a mouse action. If the ID is not in the
        /// visible list, only the default index is recomputed and focus does not move.
        /// </summary>
        private void OnCategoryTouchEvent(string categoryId)
        {
            FSLogger.Error("OnCategoryTouchEvent " + categoryId);
            Singleton<ContextualMenuControl>.GetInstance().InvokeContextualMenuKeyChanged();

            currentIndex = categoryViewList.FindIndex(view => view.CategoryID.Equals(categoryId));
            if (currentIndex != -1)
            {
                SetCategoryFocus();
                OnKeyEnter(categoryId, true);
            }
            else
            {
                SetDefaultFocusCategoryIndex();
            }
        }

        /// <summary>
        /// Returning false lets the parent handle the key. Key-up events and keys not listed below
        /// return true and are consumed here.
        /// </summary>
        private bool OnKeyEvent(object sender, KeyEventArgs e)
        {
            FSLogger.Error(string.Format("OnKeyEvent [KeyCode] : {0} [KeyPressedName] : {1} [KeyState] : {2} [KeyTime] : {3}", e.Key.KeyCode, e.Key.KeyPressedName, e.Key.State, e.Key.Time));

            if (e.Key.State == Key.StateType.Down)
            {
                // Reported on every key-down before dispatch, including keys that are passed on to
                // the parent.
                Singleton<ContextualMenuControl>.GetInstance().InvokeContextualMenuKeyChanged();

                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                    case "Down":
                    case "XF86Back":
                    case "XF86Exit":
                        {
                            // Handle this event at parent component
                            return false;
                        }
                    case "Left":
                    case "Right":
                        MoveFocus(e.Key.KeyPressedName);
                        return true;
                    case "Return":
                        if (categoryViewList.Count == 0)
                        {
                            return true;
                        }
                        return OnKeyEnter(categoryViewList[currentIndex].CategoryID);
                }
            }
            return true;
        }

        private void SendKPICategoryId(string categoryId)
        {
            KPIManager.API.SendKPIContextualMenu(categoryId);
        }

        /// <summary>
        /// Runs the action for a category and returns whether the key was consumed. byMouse is
        /// forwarded only to ChangeToControlMode.
        /// </summary>
        private bool OnKeyEnter(string categoryId, bool byMouse=false)
        {
            switch (categoryId)
            {
                case "Exit":
                    {
                        Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.CONTEXTUAL_MENU_EXIT);
                        SendKPICategoryId("Exit");
                        return true;
                    }
                case "SelectionMode":
                    {
                        // A USB camera app with no camera connected shows the mobile camera guide
                        // where mobile camera is supported. Otherwise control mode is entered.
                        if (Singleton<CategoryListControl>.GetInstance().IsCurrentScreenUSBCamApp()
                            && !CommonConfig.IsUSBCamConnected
                            && CommonConfig.IsMobileCameraSupport)
                        {
                            Singleton<CategoryListControl>.GetInstance().LaunchMobileCameraConnectionGuide();
                        }
                        else
                        {
                            Singleton<CategoryListControl>.GetInstance().ChangeToControlMode(byMouse);
                        }
                        SendKPICategoryId("SelectionMode");
                        return true;
                    }
                case "s/mvcontents@Left":
                    {
                        //Currently focusing content list so this event is not needed
                        return false;
                    }
                case "s/mvsound@Left":
                    {
                        //Launch BT Audio list
                        Singleton<CategoryListControl>.GetInstance().LaunchBTAudioListApp();
                        SendKPICategoryId("s/mvsound@Left");
                        return true;
                    }
                case "Remove":
                    {
                        Singleton<CategoryListControl>.GetInstance().RemoveCurrentScreen();
                        SendKPICategoryId("Remove");
                        return true;
                    }
                // Acts only in a two-screen state without mixing mode, and selects the screen that
                // is not currentScreen. In other states the key is not consumed.
                case "SoundDistribution":
                    {
                        if (curState.GetScreenType() == ScreenType.Screen2
                            && !Singleton<ContentEntityDataListControl>.GetInstance().IsMultiviewMixingModeOn())
                        {
                            if (currentScreen == MVScreenPosition.Screen1)
                            {
                                OnSoundDistributionSelected?.Invoke((int)MVScreenPosition.Screen2);
                            }
                            else
                            {
                                OnSoundDistributionSelected?.Invoke((int)MVScreenPosition.Screen1);
                            }
                            SendKPICategoryId("SoundDistribution");
                            return true;
                        }
                        return false;
                    }
                // In portrait, two screens swap their positions directly and other counts open the
                // position setting mode. Outside portrait, the ultra-wide top/bottom placement is
                // toggled.
                case "ScreenSwitchVertical":
                    {
                        if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
                        {
                            if (curState.GetScreenCount() == 2)
                            {
                                ChangeScreenPosition();
                            }
                            else
                            {
                                ChangeToScreenPositionSettingMode();
                            }
                        }
                        else
                        {
                            SwitchUltraWideScreenPosition();
                        }
                        return true;
                    }
                // Two screens are switched immediately. Other counts first clear the last focused
                // screen and then open the switch setting mode.
                case "ScreenSwitchHorizontal":
                    {
                        if (curState.GetScreenCount() == 2)
                        {
                            ScreenSwitch();
                        }
                        else
                        {
                            Singleton<ScreenSwitchControl>.GetInstance().ClearLastFocusScreen();
                            ChangeToScreenSwitchSettingMode();
                        }
                        return true;
                    }
                case "s/mvscreensize@Left":
                    {
                        ChangeToScreenSizeSettingMode();
                        return true;
                    }
                // On a PC source this shows the Windows connection guide, otherwise it requests
                // reversed mirroring mode.
                case "WindowPC":
                    {
                        if (Singleton<CategoryListControl>.GetInstance().IsCurrentScreenPC())
                        {
                            Singleton<CategoryListControl>.GetInstance().LaunchWindowPCConnectionGuide();
                        }
                        else
                        {
                            OnRequestChangeMode?.Invoke(MVMode.ReversedMirroring);
                        }
                        return true;
                    }
                // Consumed only when the current screen is a PC source.
                case "MacPC":
                    {
                        if (Singleton<CategoryListControl>.GetInstance().IsCurrentScreenPC())
                        {
                            Singleton<CategoryListControl>.GetInstance().LaunchMacPCConnectionGuide();
                            return true;
                        }
                        return false;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Toggles between Top and Bottom. Any other position type leaves the layout unchanged.
        /// </summary>
        private void SwitchUltraWideScreenPosition()
        {
            if (curState.GetUltraWidePositionType() == UltraWidePositionType.Top)
            {
                ChangeUltraWidePosition(UltraWidePositionType.Bottom);
            }
            else if (curState.GetUltraWidePositionType() == UltraWidePositionType.Bottom)
            {
                ChangeUltraWidePosition(UltraWidePositionType.Top);
            }
        }

        /// <summary>
        /// Detaches the view and, for the contents or SelectionMode entry, the divider.
        /// currentIndex is not adjusted here: UpdateDefaultFocusCategoryIndex bounds-checks it
        /// afterwards.
        /// </summary>
        private void RemoveCategory(string categoryId)
        {
            int index = categoryViewList.FindIndex(item => item.CategoryID.Equals(categoryId));
            if (index != -1)
            {
                this.Remove(categoryViewList[index]);
                RemoveDivider(categoryViewList[index]);

                categoryViewList.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removing either the contents entry or SelectionMode detaches the divider.
        /// </summary>
        private void RemoveDivider(ContextualMenuCategoryView categoryView)
        {
            if (categoryView.CategoryID == "s/mvcontents@Left" ||
                categoryView.CategoryID == "SelectionMode")
            {
                this.Remove(divider);
                isDividerExist = false;
            }
        }

        /// <summary>
        /// The layout is horizontal in insertion order, so adding the divider right after the
        /// contents entry places it to that entry's right.
        /// </summary>
        private void AddDivider(ContextualMenuCategoryView categoryView)
        {
            if (categoryView.CategoryID == "s/mvcontents@Left")
            {
                this.Add(divider);
                isDividerExist = true;
            }
        }

        /// <summary>
        /// On an empty list this returns immediately. Otherwise currentIndex must be in range,
        /// because the focused ID is saved for later restoration before everything is detached.
        /// </summary>
        public void ResetCategory()
        {
            if (categoryViewList.Count == 0)
            {
                return;
            }
            lastFocusCategory = categoryViewList[currentIndex].CategoryID;

            foreach (ContextualMenuCategoryView categoryView in categoryViewList)
            {
                this.Remove(categoryView);
            }
            this.Remove(divider);
            UnregisterTouchEvent();
            categoryViewList.Clear();
        }

        /// <summary>
        /// Indexes with currentIndex directly, so it needs a non-empty list and a valid index.
        /// </summary>
        public void SetSelectedCategory(bool Selected)
        {
            categoryViewList[currentIndex].Selected = Selected;
        }

        /// <summary>
        /// Changes icons only when the current screen is empty and is a mobile screen. PC sources
        /// get the Windows and Mac icons; otherwise the WindowPC entry shows the mobile preset
        /// image.
        /// </summary>
        private void UpdateContentCategoryMobileIcon()
        {
            if (!Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(currentScreen))
            {
                return;
            }
            if (!Singleton<CategoryListControl>.GetInstance().IsCurrentScreenMobile())
            {
                return;
            }

            if (Singleton<CategoryListControl>.GetInstance().IsCurrentScreenPC())
            {
                UpdateCategoryImage("WindowPC", "contextual_menu/multiview_icon_contents_windows");
                UpdateCategoryImage("MacPC", "contextual_menu/multiview_icon_contents_mac");
            }
            else
            {
                UpdateCategoryImage("WindowPC", "multiview_img_preset_mobile");
            }
        }

        /// <summary>
        /// The mobile preset name is turned into a full resource path with a PNG or SVG extension
        /// and set as a content image. Other names are passed on as relative category icons.
        /// </summary>
        private void UpdateCategoryImage(string categoryId, string iconPath)
        {
            int index = categoryViewList.FindIndex(item => item.CategoryID.Equals(categoryId));
            if (index != -1)
            {
                if (iconPath == "multiview_img_preset_mobile")
                {
                    string path = iconPath + (FSSystemProperty.IsTizenLite ? ".png" : ".svg");
                    categoryViewList[index].SetContentCategoryImage(ResourceUtility.GetResourcePath(
                        "com.quavilor.tv.multiscreen", path));
                }
                else
                {
                    categoryViewList[index].SetCategoryImage(iconPath);
                }
            }
        }

        /// <summary>
        /// The order matters. A screen change first drops the remembered ID. IsTopAppChanged is
        /// called once because it also records the current app. A changed app uses the default
        /// entry; otherwise the remembered ID is looked up and then consumed. The final check
        /// catches an index left beyond the end after removals.
        /// </summary>
        private void UpdateDefaultFocusCategoryIndex()
        {
            if (Singleton<CategoryListControl>.GetInstance().IsScreenChanged())
            {
                lastFocusCategory = null;
            }

            if (IsTopAppChanged())
            {
                SetDefaultFocusCategoryIndex();
            }
            else if (!string.IsNullOrEmpty(lastFocusCategory))
            {
                currentIndex = categoryViewList.FindIndex(item => item.CategoryID.Equals(lastFocusCategory));
                lastFocusCategory = null;
                if (currentIndex == -1)
                {
                    SetDefaultFocusCategoryIndex();
                }
            }

            if (categoryViewList.Count - 1 < currentIndex)
            {
                SetDefaultFocusCategoryIndex();
            }
        }

        /// <summary>
        /// Refreshes the icons (which may remove SelectionMode) before choosing focus, so that the
        /// index is computed against the final list. It then clears all highlights and sizes the
        /// bar.
        /// </summary>
        private void UpdateCategoryListView()
        {
            UpdateContentCategoryMobileIcon();
            UpdateSelectionCategoryIcon();
            UpdateDefaultFocusCategoryIndex();
            for (int i = 0; i < categoryViewList.Count; i++)
            {
                categoryViewList[i].Selected = false;
            }
            // Width = (W + gap) × count − gap + 2 × padding. With the same assumed values (W=100,
            // gap=10, padding=20) and 3 entries, this gives 330−10+40 = 360. The divider width is
            // not included.
            this.UnitSize.Width = (ViewDefine.CATEGORY_MENU_W + ViewDefine.CATEGORY_LIST_GAB) * categoryViewList.Count
                - ViewDefine.CATEGORY_LIST_GAB + ViewDefine.CATEGORY_LIST_PADDING_LEFT * 2;
            this.UpdateLayout();
        }

        private void UpdateCategoryList()
        {
            // Removes every ID reported for removal. IDs that are not in the list are ignored by
            // RemoveCategory.
            foreach (string categoryId in Singleton<CategoryListControl>.GetInstance().GetCategoryToRemoveList())
            {
                RemoveCategory(categoryId);
            }
        }

        /// <summary>
        /// Stores the state first, because OnKeyEnter and the screen actions read curState. The
        /// list is then pruned, refreshed and made touchable.
        /// </summary>
        public void UpdateCategoryList(MVState curState)
        {
            this.curState = curState;
            UpdateCategoryList();
            UpdateCategoryListView();
            RegisterTouchEvent();
        }

        /// <summary>
        /// An empty screen or a graphic top app defaults to the contents entry, otherwise to
        /// SelectionMode. Index 0 is the fallback when that entry is absent.
        /// </summary>
        private void SetDefaultFocusCategoryIndex()
        {
            if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(currentScreen) || IsTopGraphicApp())
            {
                currentIndex = categoryViewList.FindIndex(item => item.CategoryID.Equals("s/mvcontents@Left"));
            }
            else
            {
                currentIndex = categoryViewList.FindIndex(item => item.CategoryID.Equals("SelectionMode"));
            }

            if (currentIndex == -1)
            {
                currentIndex = 0;
            }
        }

        /// <summary>
        /// Has a side effect: it records the current top app, so a second call with no app change
        /// in between returns false.
        /// </summary>
        private bool IsTopAppChanged()
        {
            string topAppID = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.AppID;
            bool isChanged = lastTopAppID != topAppID;

            FSLogger.Error("IsTopAppChanged, last: " + lastTopAppID + ", current: " + topAppID);
            lastTopAppID = topAppID;
            return isChanged;
        }

        private bool IsTopGraphicApp()
        {
            List<string> graphicAppList = Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList();
            string topAppID = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.AppID;
            return graphicAppList.Contains(topAppID);
        }

        /// <summary>
        /// Refocusing only when the contents entry is current re-raises OnCateogyChange for it
        /// after the icon refresh.
        /// </summary>
        public void UpdateContentCategoryIcon()
        {
            UpdateSelectionCategoryIcon();
            if (categoryViewList.Count != 0 && currentIndex >= 0 && currentIndex < categoryViewList.Count)
            {
                if (categoryViewList[currentIndex].CategoryID == "s/mvcontents@Left")
                {
                    SetCategoryFocus();
                }
            }
        }

        /// <summary>
        /// A top app without an icon removes the SelectionMode entry. Otherwise that entry shows
        /// the app's icon.
        /// </summary>
        private void UpdateSelectionCategoryIcon()
        {
            FSLogger.Error("SetContentCategoryIcon zone : " + Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.AppID);
            string iconPath = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.AppIconPath;
            int index = categoryViewList.FindIndex(item => item.CategoryID.Equals("SelectionMode"));

            if (index != -1)
            {
                FSLogger.Error(iconPath ?? "");
                if (string.IsNullOrEmpty(iconPath))
                {
                    RemoveCategory("SelectionMode");
                }
                else
                {
                    categoryViewList[index].SetContentCategoryImage(iconPath);
                }
            }
        }

        /// <summary>
        /// Acts only on an actual change: the remembered focus belongs to the old screen, so it is
        /// dropped and the default is recomputed for the new one.
        /// </summary>
        public void UpdateCurrentZonePosition(MVScreenPosition currentZone)
        {
            if (currentScreen != currentZone)
            {
                lastFocusCategory = null;
                currentScreen = currentZone;
                SetDefaultFocusCategoryIndex();
            }
        }

        /// <summary>
        /// A failed change raises OnRequestChangeMode with Viewing, whereas ChangeScreenPosition
        /// requests Viewing through ModeControl directly.
        /// </summary>
        private void ChangeUltraWidePosition(UltraWidePositionType type)
        {
            FSLogger.Error(string.Format("ChangeUltraWidePosition : currentUltraType: {0}, currentScreen: {1}, change to: {2}",
                curState.GetUltraWidePositionType(), currentScreen, type));
            ChangeLayoutResult result = Singleton<StateChangeFacade>.GetInstance().ChangeUltraWidePosition(type);
            if (result != ChangeLayoutResult.Success)
            {
                OnRequestChangeMode?.Invoke(MVMode.Viewing);
            }
        }

        private void ScreenSwitch()
        {
            if (currentScreen == MVScreenPosition.Screen1)
            {
                Singleton<StateChangeFacade>.GetInstance().ChangeScreenSwitch(currentScreen, MVScreenPosition.Screen2);
            }
            else
            {
                Singleton<StateChangeFacade>.GetInstance().ChangeScreenSwitch(currentScreen, MVScreenPosition.Screen1);
            }
        }

        /// <summary>
        /// On game monitors or bottom ultra-wide layouts Screen1 moves ToTop; otherwise Screen1
        /// moves ToBottom. Every other screen takes the opposite direction.
        /// </summary>
        private void ChangeScreenPosition()
        {
            ChangeScreenPositionAction type = ChangeScreenPositionAction.ToBottom;
            if (CommonConfig.IsGameScreenMonitor || IsUltraWideBottomLayout())
            {
                type = currentScreen == MVScreenPosition.Screen1 ?
                    ChangeScreenPositionAction.ToTop : ChangeScreenPositionAction.ToBottom;
            }
            else
            {
                type = currentScreen == MVScreenPosition.Screen1 ?
                    ChangeScreenPositionAction.ToBottom : ChangeScreenPositionAction.ToTop;
            }

            ChangeScreenPosition(type);
        }

        private void ChangeScreenPosition(ChangeScreenPositionAction type)
        {
            FSLogger.Error(string.Format("ChangeScreenPosition type:[{0}]", type));
            ChangeLayoutResult result = Singleton<StateChangeFacade>.GetInstance().ChangeScreenPosition(type);
            if (result != ChangeLayoutResult.Success)
            {
                Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing);
            }
        }

        private void ChangeToScreenPositionSettingMode()
        {
            FSLogger.Error(string.Format("ChangeToScreenPositionSettingMode : currentScreen: {0}", currentScreen));
            OnRequestChangeMode?.Invoke(MVMode.ScreenPositionSetting);
        }

        private void ChangeToScreenSizeSettingMode()
        {
            FSLogger.Error(string.Format("ChangeToScreenSizeSettingMode : currentScreen: {0}", currentScreen));
            OnRequestChangeMode?.Invoke(MVMode.ScreenSizeSetting);
        }

        private void ChangeToScreenSwitchSettingMode()
        {
            FSLogger.Error(string.Format("ChangeToScreenSwitchSettingMode : currentScreen: {0}", currentScreen));
            OnRequestChangeMode?.Invoke(MVMode.ScreenSwitchSetting);
        }

        /// <summary>
        /// Any ultra-wide position other than Top counts as bottom.
        /// </summary>
        private bool IsUltraWideBottomLayout()
        {
            return curState.IsUltraWideMode()
                && curState.GetUltraWidePositionType() != UltraWidePositionType.Top;
        }
    }
}
