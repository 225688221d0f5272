/*
 * Drives a step-by-step choice of one app or input source for each multi-view screen, from screen
 * 1 up to a limit read from the layout selected in MMOContext. Callers fill itemDataList through
 * the Add methods, then call Start. Each time the current screen changes (through
 * SelectItem/GoNext, UnSelectItem, Reset or a composition change), UpdateItemData recomputes every
 * candidate's Selectable and Selected flags from the picks on earlier screens. The context-change
 * and focus-change events then report the new screen. The picks live in selectedItemMap, keyed by
 * screen, and the whole sequence shares that map and CurrentScreen.
 */
using MultiViewSetupApp.Controls;
using System;
using System.Linq;
using System.Collections.Generic;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    class AppSourceSelectPageContext : Singleton<AppSourceSelectPageContext>
    {
        /// <summary>
        /// The bool is filled from SendFocusChangeEvent's byButton, which both GoNext and
        /// UnSelectItem pass, so it reports a button-driven move in either direction.
        /// </summary>
        public delegate void AppSourceSelectPageFocusChange(MVScreenPosition screen, string title, bool byPrevButton);
        public delegate void AppSourceSelectPageContextChanged(MVScreenPosition screen, ItemListType listType);
        public delegate void AppSourceSelectPageFinished(bool goNext);
        public delegate void AppSourceSelectFinished();
        public delegate void AppSourceSelectChangeComposition();

        /// <summary>
        /// Every event starts with an empty handler so it can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event AppSourceSelectPageFocusChange OnFocusChange = delegate { };
        public event AppSourceSelectPageContextChanged OnContextChange = delegate { };
        public event AppSourceSelectPageFinished OnStepFinished = delegate { };
        public event AppSourceSelectFinished OnSelectFinished = delegate { };
        public event AppSourceSelectChangeComposition OnChangeComposition = delegate { };

        /// <summary>
        /// This starting value is replaced by SetMaxScreen, which the constructor reaches through
        /// ClearData.
        /// </summary>
        private MVScreenPosition MaxScreen = MVScreenPosition.MV_SCREEN_POS_2;
        /// <summary>
        /// The screen whose pick is being made now. Picks on screens before it constrain the
        /// candidates, and picks on it or later screens are only shown as already selected.
        /// </summary>
        private MVScreenPosition CurrentScreen = MVScreenPosition.MV_SCREEN_POS_1;

        private List<ItemData> itemDataList = null;
        /// <summary>
        /// A null value means nothing is picked for that screen. The keys are created in ClearData
        /// because the code reads entries with the indexer, which throws for a missing key.
        /// </summary>
        private Dictionary<MVScreenPosition, ItemData> selectedItemMap = null;

        /// <summary>
        /// Placeholder title built with a count of 2; SetMaxScreen rebuilds it from the layout's
        /// real screen count.
        /// </summary>
        private string pageTitle = string.Format(Resources.TV_SID_MVIEW_MIX_CBJUL_MAKE_OWN_VIEW, 2, Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE);

        public AppSourceSelectPageContext()
        {
            itemDataList = new List<ItemData>();
            selectedItemMap = new Dictionary<MVScreenPosition, ItemData>();

            // ClearData writes into selectedItemMap, so it has to run after the map is created.
            ClearData();
        }

        private void ClearData()
        {
            // All five positions are written with null rather than removed, so later indexer reads
            // for any of them return null instead of throwing.
            selectedItemMap[MVScreenPosition.MV_SCREEN_POS_1] = null;
            selectedItemMap[MVScreenPosition.MV_SCREEN_POS_2] = null;
            selectedItemMap[MVScreenPosition.MV_SCREEN_POS_3] = null;
            selectedItemMap[MVScreenPosition.MV_SCREEN_POS_4] = null;
            selectedItemMap[MVScreenPosition.MV_SCREEN_POS_5] = null;

            // The screen limit and title are read again on every clear, so Reset picks up a layout
            // change made since the last run.
            SetMaxScreen();

            // Picking restarts at screen 1, with every earlier pick already cleared above.
            CurrentScreen = MVScreenPosition.MV_SCREEN_POS_1;
        }

        /// <summary>
        /// Leaves existing picks and CurrentScreen as they are. Flags are recomputed before the
        /// events fire, so listeners that read the items see the updated state.
        /// </summary>
        public void Start()
        {
            UpdateItemData();
            SendContextChangeEvent();
            SendFocusChangeEvent();
        }

        /// <summary>
        /// Same sequence as Start, but it first drops every pick, reloads the screen limit and
        /// returns to screen 1.
        /// </summary>
        public void Reset()
        {
            ClearData();
            UpdateItemData();
            SendContextChangeEvent();
            SendFocusChangeEvent();
        }

        public void SetMaxScreen()
        {
            // The layout's screen count is cast straight to MVScreenPosition, and the screen loops
            // run up to this value. The map only has keys for positions 1 to 5, so a larger value
            // would throw KeyNotFoundException in those loops.
            MaxScreen = (MVScreenPosition)MMOLayoutExtension.MaxScreen(Singleton<MMOContext>.GetInstance().SelectedMMOLayout);
            pageTitle = string.Format(Resources.TV_SID_MVIEW_MIX_CBJUL_MAKE_OWN_VIEW, (int)MaxScreen, Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE);
            FSLogger.Error(string.Format("SetMaxScreen() {0}", MaxScreen));
        }

        public string GetPageTitle()
        {
            return pageTitle;
        }

        public MVScreenPosition GetMaxScreen()
        {
            return MaxScreen;
        }

        public MVScreenPosition GetCurrentScreen()
        {
            return CurrentScreen;
        }

        /// <summary>
        /// Asking for a negative index or one past the end gives a fresh empty ItemData instead
        /// of throwing.
        /// </summary>
        public ItemData GetItemData(int index)
        {
            if (itemDataList.Count > index && index >= 0)
            {
                return itemDataList[index];
            }
            else
                return new ItemData();
        }

        /// <summary>
        /// Returns an empty ItemData when the screen has no pick. A position without a key in the
        /// map throws.
        /// </summary>
        public ItemData GetItemInScreen(MVScreenPosition zone)
        {
            ItemData itemData = selectedItemMap[zone];
            if(itemData != null)
            {
                return itemData;
            }
            else
                return new ItemData();
        }

        /// <summary>
        /// Returns the live list, so callers see and can change the same items this class flags.
        /// </summary>
        public List<ItemData> GetItemDataList()
        {
            return itemDataList;
        }

        /// <summary>
        /// Counts distinct choices and prunes the list as a side effect. All graphic apps together
        /// count as one. A non-graphic app counts only if it can launch on at least one screen up
        /// to MaxScreen, and otherwise it is removed from itemDataList. Sources count once per
        /// appID, and any other item type counts once per entry. For example, [graphic G1, graphic
        /// G2, launchable app A, unlaunchable app B, two sources with the same appID, PC] gives
        /// 1+1+1+1 = 4, and B is removed.
        /// </summary>
        public int GetAvailableItemDataCount()
        {
            int availableCount = 0;
            List<string> sourceItemList = new List<string>();
            List<ItemData> removeList = new List<ItemData>();

            bool hasGraphicApp = false;

            foreach (ItemData itemData in itemDataList)
            {
                if (itemData is AppsItemData && ((AppsItemData)itemData).isGraphicApp)
                {
                    if (!hasGraphicApp)
                    {
                        availableCount++;
                        hasGraphicApp = true;
                    }
                }
                else if (itemData is AppsItemData && !((AppsItemData)itemData).isGraphicApp)
                {
                    AppsItemData appsItemData = itemData as AppsItemData;

                    if (IsAppCanBeLaunchedAtLeastOneScreen(appsItemData))
                    {
                        availableCount++;
                    }
                    else
                    {
                        removeList.Add(appsItemData);
                    }
                }
                else if (itemData is SourceItemData)
                {
                    if (!sourceItemList.Contains(itemData.appID))
                    {
                        availableCount++;
                        sourceItemList.Add(itemData.appID);
                    }
                }
                else
                    availableCount++;
            }

            // Removal happens after the loop because changing a List while a foreach enumerates it
            // throws InvalidOperationException.
            foreach (var removeItemData in removeList)
            {
                FSLogger.Error("remove " + removeItemData.appID + " because it can not be launched on any screen");

                itemDataList.Remove(removeItemData);
            }

            return availableCount;
        }

        public bool IsItemSelectedInScreen(MVScreenPosition screen)
        {
            ItemData itemData = selectedItemMap[screen];
            if(itemData != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Walks screens 1 to MaxScreen by incrementing the enum value and stops at the first
        /// screen that ScreenResourceControl accepts. This is looser than CheckMinResource, which
        /// tests only CurrentScreen.
        /// </summary>
        private bool IsAppCanBeLaunchedAtLeastOneScreen(AppsItemData appItem)
        {
            for (MVScreenPosition screen = MVScreenPosition.MV_SCREEN_POS_1; screen <= MaxScreen; screen++)
            {
                if (Singleton<ScreenResourceControl>.GetInstance().IsAppCanBeLaunchedOnScreen(screen, appItem))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the picks on screens before CurrentScreen and summarises them into flags:
        /// whether a graphic app was picked, whether the first multi-HDMI source picked was PBP or
        /// non-PBP, and how many multi-HDMI sources were picked. It then applies those rules to
        /// every candidate. SetSelectedItem runs last because CheckNormalCase clears Selected.
        /// </summary>
        private void UpdateItemData()
        {
            FSLogger.Error(string.Format("UpdateItemData {0}", CurrentScreen));
            List<ItemData> alreadySelectedList = new List<ItemData>();

            bool isGraphicAppSelected = false;
            bool IsGraphicAppOnlySelectable = false;

            bool dtStepPBPCaseSelected = false;
            bool dtStepNonPBPCaseSelected = false;

            int hdmiCount = 0;
            for (MVScreenPosition screen = MVScreenPosition.MV_SCREEN_POS_1; screen < CurrentScreen; screen++)
            {
                if (selectedItemMap[screen] != null)
                {
                    alreadySelectedList.Add(selectedItemMap[screen]);
                    FSLogger.Error(string.Format("Add AlreadySelectedList {0} : {1} : {2}", screen, selectedItemMap[screen].appID, selectedItemMap[screen].title));

                    if (selectedItemMap[screen] is AppsItemData && ((AppsItemData)selectedItemMap[screen]).isGraphicApp)
                        isGraphicAppSelected = true;

                    if (selectedItemMap[screen] is SourceItemData)
                    {
                        // Only sources whose type supports multi-HDMI affect the PBP flags and the
                        // HDMI count. Other sources only join alreadySelectedList.
                        if (Singleton<MultiHDMIDataControl>.GetInstance().IsMultiHDMISupportSource(((SourceItemData)selectedItemMap[screen]).sourceType))
                        {
                            if (Singleton<MultiHDMIDataControl>.GetInstance().IsDevicePBPSupport())
                            {
                                // On a PBP-capable device, only the first multi-HDMI source picked
                                // decides the mode. Later ones are skipped here, although they are
                                // already in alreadySelectedList for the same-app checks.
                                if (dtStepPBPCaseSelected || dtStepNonPBPCaseSelected)
                                    continue;

                                if (Singleton<MultiHDMIDataControl>.GetInstance().IsPBPSource(((SourceItemData)selectedItemMap[screen]).sourceType))
                                    dtStepPBPCaseSelected = true;
                                else
                                    dtStepNonPBPCaseSelected = true;
                            }
                            else
                            {
                                // On a device without PBP, every multi-HDMI source picked sets the
                                // non-PBP flag. It also adds to hdmiCount when the device supports
                                // multi-HDMI: with HDMI sources on screens 1 and 2 and
                                // CurrentScreen 3, hdmiCount becomes 2.
                                if (Singleton<MultiHDMIDataControl>.GetInstance().IsDeviceMultiHDMISupport())
                                    hdmiCount++;

                                dtStepNonPBPCaseSelected = true;
                            }
                        }
                    }
                }
            }

            CheckIsGraphicAppOnlySelectable(isGraphicAppSelected, out IsGraphicAppOnlySelectable);
            UpdateSelectableInfo(alreadySelectedList, isGraphicAppSelected, IsGraphicAppOnlySelectable, dtStepPBPCaseSelected, dtStepNonPBPCaseSelected, hdmiCount);

            SetSelectedItem();
        }

        private void CheckIsGraphicAppOnlySelectable(bool isGraphicAppSelected, out bool isGraphicAppOnlySelectable)
        {
            // The restriction applies only to a five-screen layout, on its fifth step, when
            // screens 1 to 4 hold no graphic app. In that case CheckNormalCase dims every
            // non-graphic app.
            if (MaxScreen == MVScreenPosition.MV_SCREEN_POS_5 && CurrentScreen == MVScreenPosition.MV_SCREEN_POS_5 && !isGraphicAppSelected)
            {
                FSLogger.Error(string.Format("CurrentScreen[{0}] only can select GraphicApp", CurrentScreen));
                isGraphicAppOnlySelectable = true;
                return;
            }
            isGraphicAppOnlySelectable = false;
        }

        /// <summary>
        /// Flags each candidate in two stages. The first stage (same-app or normal case) sets a
        /// base Selectable and Selected. The later checks can only set Selectable to false, so a
        /// dimmed item stays dimmed. UpdatePreviewItem runs between the stages, so it reacts only
        /// to dimming decided by the first stage.
        /// </summary>
        private void UpdateSelectableInfo(List<ItemData> selectedItemList, bool IsGraphicAppSelected, bool IsGraphicAppOnlySelectable, bool IsPBPSourceSelected, bool IsNonPBPSourceSelected, int hdmiCount)
        {
            foreach (ItemData item in itemDataList)
            {
                FSLogger.Error(string.Format("Check[{0}] : {1}", item.appID, item.itemType));

                if (IsNeedToCheckSameAppIdCase(selectedItemList, item)) //can't select same app or source  (except source then mult hdmi supported )
                {
                    // A multi-HDMI source that shares an appID with an earlier pick but is not
                    // that same item goes through the normal rules. This lets different HDMI
                    // inputs be picked for several screens.
                    if (IsNotSelectedMultiHDMISupportSource(selectedItemList,item))
                    {
                        CheckNormalCase(IsGraphicAppSelected, IsGraphicAppOnlySelectable, IsPBPSourceSelected, IsNonPBPSourceSelected, hdmiCount, item);
                    }
                    else
                    {
                        CheckSameAppIdCase(selectedItemList, item);
                    }
                }
                else
                {
                    CheckNormalCase(IsGraphicAppSelected, IsGraphicAppOnlySelectable, IsPBPSourceSelected, IsNonPBPSourceSelected, hdmiCount, item);
                }
                
                // Runs before the support, resource and Android checks, so it sees only the
                // Selectable value from the first stage.
                UpdatePreviewItem(item);

                CheckSupportModel(item);
                CheckMinResource(item);
                CheckAndroidApp(item);
            }
        }

        /// <summary>
        /// True only for a source whose type supports multi-HDMI and that matches no earlier pick
        /// by CheckIsSameItemData. Non-source items and non-HDMI sources give false.
        /// </summary>
        private bool IsNotSelectedMultiHDMISupportSource(List<ItemData> selectedItemList, ItemData item)
        {
            SourceItemData sourceItem = item as SourceItemData;
            if(sourceItem != null)
            {
                if (!Singleton<MultiHDMIDataControl>.GetInstance().IsMultiHDMISupportSource(sourceItem.sourceType)) //check is source is not hdmi source
                {
                    return false;
                }
                else if (selectedItemList.Where(selectedItem => selectedItem.CheckIsSameItemData(item)).Count() > 0) // check is selected item is same source
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// True when any earlier pick has the same appID as the item, compared as strings.
        /// </summary>
        private bool IsNeedToCheckSameAppIdCase(List<ItemData> selectedItemList, ItemData item)
        {
            if(selectedItemList.Where(selectedItem => selectedItem.appID == item.appID).Count() == 0) //check is selected item is same app
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dims every entry sharing an earlier pick's appID. Only the entry that matches a pick by
        /// CheckIsSameItemData stays marked Selected, so the list shows the earlier choice as
        /// checked and its siblings as merely dimmed.
        /// </summary>
        private void CheckSameAppIdCase(List<ItemData> selectedItemList,  ItemData item)
        {
            FSLogger.Error(" " + item.title + "[" + item.appID + "] is already added ");
            item.Selectable = false;
            item.Selected = true;

            if (selectedItemList.Where(selectedItem => selectedItem.CheckIsSameItemData(item)).Count() == 0) //check is selected item is same app
            {
                item.Selected = false;
            }
            return;
        }

        /// <summary>
        /// Starts from selectable and unselected on every pass. The first branch that matches wins,
        /// so for example the HDMI limit is not checked when the graphic-only rule already applied.
        /// </summary>
        private void CheckNormalCase(bool IsGraphicAppSelected, bool IsGraphicAppOnlySelectable, bool IsPBPSourceSelected, bool IsNonPBPSourceSelected, int hdmiCount, ItemData item)
        {
            item.Selectable = true;
            item.Selected = false;

            // This branch affects only non-graphic AppsItemData. Sources and other item types fall
            // through to the later branches.
            if((IsGraphicAppOnlySelectable && item is AppsItemData && !((AppsItemData)item).isGraphicApp))
            {
                FSLogger.Error(string.Format("App[{0}][{1}] is not Selectable {2}", item.appID, item.title, ((AppsItemData)item).isGraphicApp));
                item.Selectable = false;
            }
            else if(IsGraphicAppSelected && item is AppsItemData && ((AppsItemData)item).isGraphicApp)
            {
                FSLogger.Error("App[" + item.appID + "][" + item.title + "] is not Selectable");
                item.Selectable = false;
            }
            else if(IsNonPBPSourceSelected && item is SourceItemData && Singleton<MultiHDMIDataControl>.GetInstance().IsMultiHDMISupportSource(((SourceItemData)item).sourceType))
            {
                if (Singleton<MultiHDMIDataControl>.GetInstance().IsDeviceMultiHDMISupport())
                {
                    if (hdmiCount >= Singleton<MultiHDMIDataControl>.GetInstance().GetNumOfSimultaneousSupportedHDMI())
                    {
                        FSLogger.Error(string.Format("App[{0}][{1}] is not Selectable because {2} Multi HDMIs already selected.", item.appID, item.title, Singleton<MultiHDMIDataControl>.GetInstance().GetNumOfSimultaneousSupportedHDMI()));
                        item.Selectable = false;
                    }
                }
                else
                {
                    FSLogger.Error("App[" + item.appID + "][" + item.title + "] is not Selectable because NonPBP source already selected.");
                    item.Selectable = false;
                }
            }
            else if (IsPBPSourceSelected && item is SourceItemData && Singleton<MultiHDMIDataControl>.GetInstance().IsMultiHDMISupportSource(((SourceItemData)item).sourceType))
            {
                if (!Singleton<MultiHDMIDataControl>.GetInstance().IsPBPSource(((SourceItemData)item).sourceType))
                {
                    FSLogger.Error("App[" + item.appID + "][" + item.title + "] is not Selectable because PBP source already selected and It's not a PBP Source.");
                    item.Selectable = false;
                }
            }
            else
            {
                item.Selectable = true;
            }
        }

        /// <summary>
        /// Applies only when MMOConfig.NUM_OF_VIEWS is 2. On screen 1 it dims mobile and PC items.
        /// On later screens it dims WEBAPP and SOURCE items when AppListData reports only apps
        /// left, and otherwise dims TV and TVPLUS sources.
        /// </summary>
        private void CheckSupportModel(ItemData item)
        {
            if (MMOConfig.NUM_OF_VIEWS == 2)
            {
                if (CurrentScreen == MVScreenPosition.MV_SCREEN_POS_1)
                {
                    if (item.itemType == ItemType.MOBILE || item.itemType == ItemType.PC)
                    {
                        FSLogger.Error(string.Format("2 view model. so dim {0} in screen1.", item.itemType));
                        item.Selectable = false;
                    }
                }
                else
                {
                    if(Singleton<AppListData>.GetInstance().IsAppsLeftOnly())
                    {
                        //this means only app items left.
                        if(item.itemType == ItemType.WEBAPP || item.itemType == ItemType.SOURCE)
                        {
                            // because TV HDMI App is included in ItemType.WEBAPP
                            FSLogger.Error(string.Format("2 view and tv hdmi app left only model. so dim {0} in screen2.", item.itemType));
                            item.Selectable = false;
                        }
                    }
                    else
                    {
                        //this means source items or app or android item left
                        if (item is SourceItemData)
                        {
                            SourceItemData sourceItem = item as SourceItemData;
                            if(sourceItem.sourceType == MVSourceType.TV || sourceItem.sourceType == MVSourceType.TVPLUS)
                            {
                                FSLogger.Error(string.Format("2 view model. so dim {0} in screen2.", sourceItem.sourceType));
                                item.Selectable = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Graphic apps skip this check. A non-graphic app is dimmed when ScreenResourceControl
        /// rejects it for CurrentScreen specifically, even if GetAvailableItemDataCount kept it
        /// because another screen would accept it.
        /// </summary>
        private void CheckMinResource(ItemData item)
        {
            if(item is AppsItemData && !((AppsItemData)item).isGraphicApp && !Singleton<ScreenResourceControl>.GetInstance().IsAppCanBeLaunchedOnScreen(CurrentScreen, (AppsItemData)item))
            {
                FSLogger.Error("Dim " + ((AppsItemData)item).appID + " because app does not meet minimum resource requirements");
                item.Selectable = false;
            }
        }

        /// <summary>
        /// Allows at most one Android app among the picks: once one sits on an earlier screen,
        /// every Android candidate is dimmed.
        /// </summary>
        private void CheckAndroidApp(ItemData item)
        {
            if (CheckIfNeedToCheckAndroidApp(item))
            {
                FSLogger.Error("Dim " + item.appID + " because it's android app and other android app is already selected.");
                item.Selectable = false;
            }
        }

        private bool CheckIfAndroidAppSelected()
        {
            // Only screens before CurrentScreen count. TryGetValue makes a missing key read as
            // "not selected" rather than throwing.
            for (MVScreenPosition screen = MVScreenPosition.MV_SCREEN_POS_1; screen < CurrentScreen; screen++)
            {
                ItemData selectedItem;
                if(selectedItemMap.TryGetValue(screen, out selectedItem) && selectedItem is AppsItemData && ((AppsItemData)selectedItem).isAndroidApp)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsAndroidApp(ItemData item)
        {
            return item is AppsItemData && ((AppsItemData)item).isAndroidApp;
        }

        private bool CheckIfNeedToCheckAndroidApp(ItemData item)
        {
            return IsAndroidApp(item) && CheckIfAndroidAppSelected();
        }

        /// <summary>
        /// Picks on CurrentScreen and later screens survive a step back (UnSelectItem with remove
        /// false, or a composition change), so they are shown as Selected. The map's item is
        /// matched to list items with CheckIsSameItemData rather than by reference.
        /// </summary>
        private void SetSelectedItem()
        {
            for(MVScreenPosition screen = CurrentScreen; screen <= MaxScreen; screen++)
            {
                if(selectedItemMap[screen] != null)
                {
                    var item = itemDataList.Find(data => data.CheckIsSameItemData(selectedItemMap[screen]));
                    if (item != null)
                    {
                        FSLogger.Error("set selected title : " + item.title);
                        item.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Compares against earlier screens only, skipping empty ones. A pick on CurrentScreen or
        /// later does not count.
        /// </summary>
        public bool IsAlreadySelectedItem(ItemData itemData)
        {
            for (MVScreenPosition screen = MVScreenPosition.MV_SCREEN_POS_1; screen < CurrentScreen; screen++)
            {
                if (selectedItemMap[screen] == null)
                    continue;

                if (itemData.CheckIsSameItemData(selectedItemMap[screen]))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// When an item ends up not selectable, a pick kept on CurrentScreen or a later screen
        /// becomes invalid. The first such screen whose pick matches the item, or holds an Android
        /// app while an earlier screen already has one, is cleared and announced. The return means
        /// at most one screen is cleared per call. The Android condition does not depend on the
        /// item, so any dimmed item can trigger it.
        /// </summary>
        private void UpdatePreviewItem(ItemData item)
        {
            if (item.Selectable)
                return;

            for (MVScreenPosition screen = CurrentScreen; screen <= MaxScreen; screen++)
            {
                if (selectedItemMap[screen] == null)
                    continue;

                if (selectedItemMap[screen].CheckIsSameItemData(item) || CheckIfNeedToCheckAndroidApp(selectedItemMap[screen]))
                {
                    FSLogger.Error("UpdatePreviewItem because " + item.title + ", " + item.appID  +" is not selectable");

                    selectedItemMap[screen] = null;
                    SendContextChangeEvent(screen);
                    return;
                }
            }
        }

        /// <summary>
        /// Appends without checking for an existing entry, so each call adds another mobile item.
        /// </summary>
        public void AddMobileItemData()
        {
            MobileItemData item = new MobileItemData();
            itemDataList.Add(item);
        }

        public void AddPCItemData()
        {
            PCItemData item = new PCItemData();
            itemDataList.Add(item);
        }

        /// <summary>
        /// Appends in the given order with no duplicate check. Calling it twice with the same list
        /// doubles the entries.
        /// </summary>
        public void AddItemList(List<AppsItemData> list)
        {
            foreach(var item in list)
            {
                itemDataList.Add(item);
            }
        }

        public void AddItemList(List<SourceItemData> list)
        {
            foreach (var item in list)
            {
                itemDataList.Add(item);
            }
        }

        /// <summary>
        /// Replaces rather than appends: existing USBCAM entries are dropped first, so repeated
        /// calls leave only the latest list. They are collected first because removing during the
        /// foreach would throw.
        /// </summary>
        public void AddItemList(List<USBCAMItemData> list)
        {
            List<ItemData> removeItemList = new List<ItemData>();
            foreach(ItemData item in itemDataList)
            {
                if(item.itemType == ItemType.USBCAM)
                {
                    removeItemList.Add(item);
                }
            }
            foreach (var item in removeItemList)
            {
                itemDataList.Remove(item);
            }

            foreach(var item in list)
            {
                itemDataList.Add(item);
            }
        }

        /// <summary>
        /// Moves every graphic app to the end, keeping their relative order, without changing the
        /// other items. For example, [G1, A, G2, B] becomes [A, B, G1, G2].
        /// </summary>
        public void RearrangeItemList()
        {
            List<ItemData> removeItemList = new List<ItemData>();
            foreach (ItemData item in itemDataList)
            {
                if (item is AppsItemData && ((AppsItemData)item).isGraphicApp)
                {
                    removeItemList.Add(item);
                }
            }
            foreach (var item in removeItemList)
            {
                itemDataList.Remove(item);
                itemDataList.Add(item);
            }
        }

        /// <summary>
        /// Records the pick for CurrentScreen and advances. If the screen already has this same
        /// item, it advances without recomputing. A null argument on a screen with a pick keeps
        /// that pick and advances as a button move. Otherwise the matching list instance, not the
        /// argument, is stored. If no list item matches, nothing is stored but GoNext still
        /// advances.
        /// </summary>
        public void SelectItem(ItemData itemData)
        {
            FSLogger.Error(string.Format("SelectItem[{0}] Curr : {1}", itemData?.title, CurrentScreen));

            // A screen beyond the limit has no step to fill, so the call does nothing.
            if (CurrentScreen > MaxScreen)
            {
                FSLogger.Error("Somethine wrong");
                return;
            }

            if (selectedItemMap[CurrentScreen] != null)
            {
                if(selectedItemMap[CurrentScreen].CheckIsSameItemData(itemData))
                {
                    GoNext(false);
                    return;
                }

                if(itemData == null)
                {
                    GoNext(true);
                    return;
                }
            }

            foreach (ItemData item in itemDataList)
            {
                if (item.CheckIsSameItemData(itemData))
                {
                    selectedItemMap[CurrentScreen] = item;
                    // Flags are refreshed right after storing the pick. On the last screen this is
                    // the only refresh before GoNext raises OnSelectFinished.
                    UpdateItemData();
                    break;
                }
            }

            GoNext(false);
        }

        /// <summary>
        /// Handles three cases. On screen 1 it leaves the page backward without touching state. On
        /// the last screen, when called from the save page with a pick present, it stays on that
        /// screen and only optionally clears the pick. In all other cases it steps back one screen
        /// and optionally clears that screen's pick. For example, from screen 3 with remove false,
        /// it moves to screen 2 and keeps the pick, which SetSelectedItem then shows as Selected.
        /// </summary>
        public void UnSelectItem(bool remove, bool fromSavePage = false, bool byPrevButton = false)
        {
            FSLogger.Error(string.Format("UnSelectItem Curr : {0}", CurrentScreen));
            if (CurrentScreen == MVScreenPosition.MV_SCREEN_POS_1)
            {
                OnStepFinished(false);
            }
            else if(CurrentScreen == MaxScreen && selectedItemMap[CurrentScreen] != null && fromSavePage)
            {
                if (remove)
                    selectedItemMap[CurrentScreen] = null;

                UpdateItemData();
                SendContextChangeEvent();
                SendFocusChangeEvent(byPrevButton);
            }
            else
            {
                CurrentScreen -= 1;

                if (remove)
                    selectedItemMap[CurrentScreen] = null;

                UpdateItemData();
                SendContextChangeEvent();
                SendFocusChangeEvent(byPrevButton);
            }
        }

        /// <summary>
        /// Allowed only from the last screen. It returns to screen 1 but keeps all picks, which
        /// then show as Selected previews. OnChangeComposition fires after the flags are recomputed
        /// and before the context and focus events.
        /// </summary>
        public void GoToFirstStateWhenChangeComposition()
        {
            FSLogger.Error("GoToFirstStateWhenChangeComposition");

            if(CurrentScreen != MaxScreen)
            {
                FSLogger.Error("Something is wrong.");
                return;
            }

            CurrentScreen = MVScreenPosition.MV_SCREEN_POS_1;
            UpdateItemData();
            
            OnChangeComposition();

            SendContextChangeEvent();
            SendFocusChangeEvent();
        }

        public void GoNextPage()
        {
            FSLogger.Error("GoNextPage");
            OnStepFinished(true);
        }

        /// <summary>
        /// On the last screen it raises OnSelectFinished and leaves CurrentScreen unchanged.
        /// Otherwise it moves one screen forward and refreshes flags before sending the events.
        /// </summary>
        private void GoNext(bool byNextButton)
        {
            FSLogger.Error(string.Format("GoNext CurrentScreen[{0}]", CurrentScreen));

            if (CurrentScreen == MaxScreen)
            {
                OnSelectFinished();
            }
            else
            {
                CurrentScreen += 1;
                FSLogger.Error(string.Format("GoNext NextScreen[{0}]", CurrentScreen));
                UpdateItemData();
                SendContextChangeEvent();
                SendFocusChangeEvent(byNextButton);
            }
        }

        /// <summary>
        /// The list type is always APP_LIST, whatever the screen holds.
        /// </summary>
        private void SendContextChangeEvent()
        {
            FSLogger.Error(string.Format("SendContextChangeEvent OnContextChange {0}", CurrentScreen));
            OnContextChange(CurrentScreen, ItemListType.APP_LIST);
        }

        /// <summary>
        /// Reports a screen other than CurrentScreen, which UpdatePreviewItem uses when it clears a
        /// later pick.
        /// </summary>
        private void SendContextChangeEvent(MVScreenPosition screen)
        {
            FSLogger.Error(string.Format("SendContextChangeEvent OnContextChange {0}", screen));
            OnContextChange(screen, ItemListType.APP_LIST);
        }


        /// <summary>
        /// Sends the current screen's pick title, or an empty title when the screen has no pick or
        /// no key in the map.
        /// </summary>
        private void SendFocusChangeEvent(bool byButton = false)
        {
            FSLogger.Error(string.Format("SendFocusChangeEvent {0}", CurrentScreen));
            if (selectedItemMap.ContainsKey(CurrentScreen) && selectedItemMap[CurrentScreen] != null)
            {
                OnFocusChange(CurrentScreen, selectedItemMap[CurrentScreen].title, byButton);
            }
            else
            {
                OnFocusChange(CurrentScreen, string.Empty, byButton);
            }
        }

        /// <summary>
        /// Writes one log line per screen from 1 to MaxScreen, with the title only where a pick
        /// exists.
        /// </summary>
        public void PrintSelectedItem()
        {
            FSLogger.Error("==================================================================");
            for (MVScreenPosition screen = MVScreenPosition.MV_SCREEN_POS_1; screen <= MaxScreen; screen++)
            {
                string title = string.Format("{0}: ", screen);
                if (selectedItemMap[screen] != null)
                {
                    title += selectedItemMap[screen].title + "\t:";
                }
                FSLogger.Error(title);
            }
            FSLogger.Error("==================================================================");
        }

        public void PrintItemData()
        {
            FSLogger.Error("==================================================================");
            itemDataList.ForEach(item =>
            {
                FSLogger.Error(string.Format("{0}:{1}",item.itemType, item.title));
            });
            FSLogger.Error("==================================================================");
        }
    }
}
