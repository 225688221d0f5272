/*
 * Builds the horizontal list of items shown under the focused contextual-menu category and turns a
 * selected item into a layout, PIP, app, source or sound change. The owner first calls
 * UpdateCurrentZonePosition to store the multiview state and zone, then UpdateContentListView to
 * record the category, rebuild the items and shift the list under its category, then
 * SetContentListIndex to place focus. The content-more category is filled with EntityData from
 * ContentEntityDataListControl and kept in sync through the manager's data events. PIP and sound
 * categories are filled with ContentData keyed by an image path. Focus changes are announced
 * through TTSControl, and Enter or touch selections end in OnEntityClick or OnContentClick, which
 * raise OnRequestChangeMode or OnSoundDistrbutionSelected. ShowContextualMenu and
 * HideContextualMenu attach and detach every handler, so they must be called in pairs.
 */
using System;
using System.Collections.Generic;
using MSView.Common;
using MSView.Controls.ContextualMenu;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using MSView.Controls.Voice;
using MSView.Models;
using MSView.Models.CoBAComponent;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using MultiScreen.Views;
using Tizen.TV.Application;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.AppData.RecentApps;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;

namespace MSView.Views.MVLayout
{
    /// <summary>
    /// MultiView Zone Content List View.
    /// </summary>
    internal class ContextualMenuContentListView : Tizen.TV.FLUX.Component.Layout
    {
        /// <summary>
        /// The argument is a screen position cast to int, or 0 for the sound-adjust item and -1 for
        /// the distribution-off item, as OnContentClick raises it.
        /// </summary>
        public delegate void DelegateSoundDistributionSelected(int screenIndex);

        /// <summary>
        /// This event contains parameters: int screenIndex.
        /// </summary>
        public event DelegateSoundDistributionSelected OnSoundDistrbutionSelected = delegate { };

        /// <summary>
        /// Invoke ChangeMode of FLUXMultiViewController.
        /// </summary>
        public delegate void RequestChangeMode(MVMode mode);
        /// <summary>
        /// Starts with an empty handler, so the unguarded Invoke in OnKeyEvent does not throw when
        /// nobody has subscribed.
        /// </summary>
        public event RequestChangeMode OnRequestChangeMode = delegate { };

        /// <summary>
        /// Current focused EntityData.
        /// </summary>
        private EntityData currentFocusedEntity;
        /// <summary>
        /// Last ContentData reached by a focus change; the Enter key acts on this cached value
        /// rather than asking the list.
        /// </summary>
        private ContentData currentFocusedContent;

        /// <summary>
        /// Created in CreateContentListView; every method here only ever uses group 0 of this list.
        /// </summary>
        private ListH contentList = null;
        /// <summary>
        /// Holds the items the list draws, either EntityData or ContentData, with EntityDataState
        /// telling which kind is loaded.
        /// </summary>
        private ContextualMenuContentListBridge contentListBridge = null;
        /// <summary>
        /// Comes from the constructor; its events are subscribed only between ShowContextualMenu
        /// and HideContextualMenu, and it is disposed with this view.
        /// </summary>
        private ContentEntityDataListManager contentDataListManager = null;

        /// <summary>
        /// Mirrors the entity items loaded into group 0 of the bridge, kept in the same order by
        /// the add, insert and remove handlers and replaced whole by ResetEntityData.
        /// </summary>
        List<EntityData> curEntityDataList = new List<EntityData>();
        /// <summary>
        /// UpdateContentList reads this with index (int)pos - 1, so the image order must follow the
        /// MVScreenPosition order; the key must match the literal category case there.
        /// </summary>
        private Dictionary<string, string[]> contentListDic = new Dictionary<string, string[]>
        {
            { "SoundDistribution",
                new string[]
                {
                    ResourcePath.ImageSoundDistribution1,
                    ResourcePath.ImageSoundDistribution2,
                    ResourcePath.ImageSoundDistribution3,
                    ResourcePath.ImageSoundDistribution4,
                    ResourcePath.ImageSoundDistribution5,
                    ResourcePath.ImageSoundDistributionOFF
                } },
        };

        /// <summary>
        /// Set by SetContentListIndex so the next focus change announces the whole list with its
        /// item count instead of only the focused item.
        /// </summary>
        private bool isFirstPlayTTS = false;
        /// <summary>
        /// Index last passed to SetFocusToContentList; only the first announcement after
        /// SetContentListIndex reads it.
        /// </summary>
        private int currentIndex = 0;

        /// <summary>
        /// Chooses the branch in UpdateContentList and also decides centring, ResetEntityData's
        /// guard and which moves OnMoveItem reacts to.
        /// </summary>
        private string curFocusedCategoryId = string.Empty;
        private MVScreenPosition currentScreen = default(MVScreenPosition);
        /// <summary>
        /// Screen whose sound is already distributed; UpdateContentList leaves it out of the
        /// per-screen items while mixing is on.
        /// </summary>
        private MVScreenPosition currentSoundDistributionPos = default(MVScreenPosition);
        /// <summary>
        /// Stays null until UpdateCurrentZonePosition runs; the sound branch, CheckCenterAlign and
        /// ResetEntityData all dereference it.
        /// </summary>
        private MVState curState = null;

        /// <summary>
        /// The list and bridge are built before the manager is stored, which is fine because the
        /// manager is not used until ShowContextualMenu.
        /// </summary>
        public ContextualMenuContentListView(ContentEntityDataListManager contentDataListManager)
            : base(LayoutTypes.LayoutRelativeLayout)
        {
            Name = "ContentListView";
            UnitSize = new UnitSize(ViewDefine.CONTENT_LIST_VIEW_W, ViewDefine.CONTENT_LIST_VIEW_H);
            UnitPosition = new UnitPosition(0, 0);
            BackgroundColor = Tizen.NUI.Color.Transparent;
            // No gap and left alignment; horizontal placement is later done only through
            // LayoutParam.Padding.Left in UpdateContentListViewPosition.
            LayoutParam.ItemGap = 0;
            LayoutParam.Align = Aligns.HL;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZABLE;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZABLE;

            // After this call contentList and contentListBridge are non-null, which every other
            // method assumes.
            CreateContentListView();
            this.contentDataListManager = contentDataListManager;
        }

        /// <summary>
        /// Dispose
        /// FLUX Widgets related codes call Dispose at app termination time
        /// to guarantee ordered termination compared with Tizen.NUI internal resources
        /// </summary>
        /// <param name="type"> Dispose type </param>
        internal void DisposeAll(Tizen.NUI.DisposeTypes type)
        {
            // Lets the owner force an explicit dispose through the protected override below.
            this.Dispose(type);
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            FSLogger.Error();
            // Only an explicit dispose releases the members; afterwards the fields are null, so
            // Show, Hide or any update call on this view would throw.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                curEntityDataList.Clear();
                curEntityDataList = null;
                // The manager received in the constructor is disposed here as well, so the caller
                // must not keep using it after this view is disposed.
                contentDataListManager.Dispose();
                contentListBridge.Dispose();
                contentListBridge = null;
                contentList = null;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// C# events add a handler on every subscription, so a second call without
        /// HideContextualMenu in between would make each event fire twice.
        /// </summary>
        public void ShowContextualMenu()
        {
            FSLogger.Error();
            RegisterCallBack();
            contentList.ListEvent += OnContentListEvent;
            contentList.KeyEvent += OnKeyEvent;
            contentListBridge.OnEntityTouchEvent += OnEntityClick;
            contentListBridge.OnContentTouchEvent += OnContentClick;
        }

        /// <summary>
        /// Removes exactly the handlers ShowContextualMenu added; removing a handler that was never
        /// added is a no-op for C# events.
        /// </summary>
        public void HideContextualMenu()
        {
            FSLogger.Error();
            UnregisterCallBack();
            contentList.ListEvent -= OnContentListEvent;
            contentList.KeyEvent -= OnKeyEvent;
            contentListBridge.OnEntityTouchEvent -= OnEntityClick;
            contentListBridge.OnContentTouchEvent -= OnContentClick;
        }

        /// <summary>
        /// Creates content list view.
        /// </summary>
        private void CreateContentListView()
        {
            contentList = new ListH(ResourcePath.ListH)
            {
                Name = UIDefine.UI_CONTENT_LIST,
                BackgroundColor = Tizen.NUI.Color.Transparent,
            };

            contentList.UnitSize = new UnitSize(ViewDefine.CONTENT_LIST_VIEW_W, ViewDefine.CONTENT_LIST_VIEW_H);
            // Left padding equals the category list's left padding; top padding is 10.
            contentList.Padding = new Tizen.NUI.Extents((ushort)ViewDefine.CATEGORY_LIST_PADDING_LEFT, 10, 0, 0);
            contentList.MouseArrowEnabled = false;
            contentList.Focusable = true;
            contentList.ClippingOffset = new Tizen.NUI.Extents(112, 0, 300, 300);
            contentListBridge = new ContextualMenuContentListBridge();

            (contentList.GetElement(UIDefine.UI_SCROLL_BAR))?.Hide();

            // Both scroll shadows are kept but made fully transparent; unlike the scroll bar
            // above, these lookups have no null guard.
            contentList.GetElement(UIDefine.UI_SCROLL_SHADOW_LEFT).Opacity = 0.0f;
            contentList.GetElement(UIDefine.UI_SCROLL_SHADOW_RIGHT).Opacity = 0.0f;

            // The bridge is attached before the list is added to this layout.
            contentList.SetBridge(contentListBridge);
            Add(contentList);
        }

        /// <summary>
        /// These manager events keep the list and curEntityDataList in step with data changes while
        /// the menu is open.
        /// </summary>
        private void RegisterCallBack()
        {
            contentDataListManager.OnAddItemData += OnAddItem;
            contentDataListManager.OnUpdateItemData += OnUpdateItem;
            contentDataListManager.OnRemoveItemData += OnRemoveItem;
            contentDataListManager.OnInsertItemData += OnInsertItem;
            contentDataListManager.OnMoveEntityData += OnMoveItem;
        }

        private void UnregisterCallBack()
        {
            contentDataListManager.OnAddItemData -= OnAddItem;
            contentDataListManager.OnUpdateItemData -= OnUpdateItem;
            contentDataListManager.OnRemoveItemData -= OnRemoveItem;
            contentDataListManager.OnInsertItemData -= OnInsertItem;
            contentDataListManager.OnMoveEntityData -= OnMoveItem;
        }

        /// <summary>
        /// Two filters apply: the entity's class must be one ContentEntityDataListControl reports
        /// as added, and the entity must be visible and marked to show; only then is it appended to
        /// group 0 and to the mirror list.
        /// </summary>
        private void OnAddItem(EntityData entityData)
        {
            if (Singleton<ContentEntityDataListControl>.GetInstance().IsContentDataAdded(entityData.Entity.ClassID) == false)
            {
                return;
            }

            if (entityData.Entity.Visible && Singleton<ContentEntityDataListControl>.GetInstance().IsContentShouldShow(entityData) == true)
            {
                contentListBridge.AddData(0, entityData);
                curEntityDataList.Add(entityData);
            }
        }

        /// <summary>
        /// Removal is not filtered; List.Remove returns false without throwing when the entity is
        /// not in the mirror list.
        /// </summary>
        private void OnRemoveItem(EntityData entityData)
        {
            contentListBridge.RemoveData(0, entityData);
            curEntityDataList.Remove(entityData);
        }

        private void OnUpdateItem(EntityData newEntityData)
        {
            // Entities are matched by Entity.ID, not by reference, so a new object with the same
            // ID replaces the old one.
            var findIndex = curEntityDataList.FindIndex(item => item.Entity.ID.Equals(newEntityData.Entity.ID));

            // FindIndex returns -1 when no entry matches, and the update is then ignored.
            if (findIndex < 0 || findIndex > curEntityDataList.Count)
            {
                return;
            }

            curEntityDataList[findIndex] = newEntityData;

            contentListBridge.UpdateData(0, newEntityData);
        }

        /// <summary>
        /// Uses the same two filters as OnAddItem, then inserts at the given index in the bridge
        /// and in the mirror list.
        /// </summary>
        private void OnInsertItem(EntityData entityData, int index)
        {
            if (Singleton<ContentEntityDataListControl>.GetInstance().IsContentDataAdded(entityData.Entity.ClassID) == false)
            {
                return;
            }

            if (entityData.Entity.Visible && Singleton<ContentEntityDataListControl>.GetInstance().IsContentShouldShow(entityData) == true)
            {
                contentListBridge.InsertData(0, index, entityData);
                InsertEntityDataToList(curEntityDataList, entityData, index);
            }
        }

        /// <summary>
        /// Reacts only when the moved entity belongs to the focused category, either directly or
        /// through a PICInPIC parent, and rebuilds the list while keeping focus on the same entity.
        /// </summary>
        private void OnMoveItem(EntityData current)
        {
            if (current.Parent.Entity.ID.Equals(curFocusedCategoryId) ||
                current.Parent.Parent.Entity.ID.Equals(curFocusedCategoryId))  // If select number other zone, Parent is PICInPIC, parent's parent is Zone
            {
                // This local hides the currentIndex field; the field changes only when
                // SetFocusToContentList runs below.
                int currentIndex = -1;
                int categoryIndex = -1;
                contentList.GetFocusedItemIndex(out currentIndex, out categoryIndex);

                // With no focused item there is nothing to keep focus on, so the list is just
                // rebuilt.
                if (currentIndex < 0 || categoryIndex < 0)
                {
                    UpdateContentList(curFocusedCategoryId, currentScreen);
                    return;
                }

                // The entity is read before the rebuild because UpdateContentList replaces the
                // bridge data and the old indexes stop being valid.
                EntityData targetEntityData = contentListBridge.GetEntityData(currentIndex, categoryIndex);

                UpdateContentList(curFocusedCategoryId, currentScreen);

                // The same entity is looked up in the rebuilt group 0 so focus follows it to its
                // new position.
                int movedIndex = contentListBridge.GetItemIndex(0, targetEntityData);
                SetFocusToContentList(movedIndex);
            }
        }

        /// <summary>
        /// Inserts the entity data at the given index, or appends it
        /// when the index is not inside the list.
        /// </summary>
        /// <param name="list"> Entity data list </param>
        /// <param name="entityData"> Entity data for insert </param>
        /// <param name="index"> target position index for insert </param>
        private void InsertEntityDataToList(List<EntityData> list, EntityData entityData, int index)
        {
            // Example with 3 items: index 3 appends, as Insert would, and index 5 also appends
            // instead of failing; a negative index still reaches List.Insert, which throws.
            if (list.Count <= index)
            {
                FSLogger.Error($"Need to Add !!! : {list.Count}, {index}");
                list.Add(entityData);
            }
            else
            {
                list.Insert(index, entityData);
            }
        }

        /// <summary>
        /// Update content list.
        /// </summary>
        /// <param name="categoryId">The category ID.</param>
        /// <param name="currentScreen">The <see cref="MVScreenPosition"/>.</param>
        private void UpdateContentList(string categoryId, MVScreenPosition currentScreen)
        {
            // Each branch ends in a ResetData call on the bridge, so the previous items are always
            // replaced, with an empty group when nothing applies.
            switch (categoryId)
            {
                case ContextualMenuConstants.CATEGORY_CONTENT_MORE:
                    // A mobile zone shows no items in the content-more category.
                    if (Singleton<ContentEntityDataListControl>.GetInstance().IsMobileScreen(currentScreen))
                    {
                        ResetDataToBridge(new List<ContentData>());
                    }
                    else
                    {
                        // ResetEntityData repeats the category check, which passes here because
                        // this branch is CATEGORY_CONTENT_MORE.
                        ResetEntityData(currentScreen);
                    }

                    break;

                case ContextualMenuConstants.CATEGORY_PIP:
                    List<ContentData> pipContentList = new List<ContentData>();
                    // Actions are kept in the order ContentActionListControl returns them, and any
                    // action without a PIPActionMap entry is dropped.
                    List<string> pipActionList = Singleton<ContentActionListControl>.GetInstance().GetPIPActionList();
                    foreach (string action in pipActionList)
                    {
                        if (ContextualMenuContentConstants.PIPActionMap.ContainsKey(action))
                        {
                            pipContentList.Add(new ContentData(ContextualMenuContentConstants.PIPActionMap[action]));
                        }
                    }

                    ResetDataToBridge(pipContentList);
                    
                    break;

                // This literal must match the key in contentListDic, which the per-screen lookup
                // below relies on.
                case "SoundDistribution":
                    List<ContentData> contentList = new List<ContentData>();
                    ////Audio Adjust
                    if (Singleton<ContentEntityDataListControl>.GetInstance().IsDualSoundAvailable() == false)
                    {
                        FSLogger.Error("Mixing is not available. Do not show content list.");
                        ResetDataToBridge(new List<ContentData>());
                        break;
                    }

                    // A no-sound model also gets an empty list; contentList is still empty at this
                    // point.
                    if (CommonConfig.IsNoSoundModel() == true)
                    {
                        FSLogger.Error("Mixing is not available. Do not show content list.");
                        ResetDataToBridge(contentList);
                        break;
                    }

                    if (Singleton<ContentEntityDataListControl>.GetInstance().IsMultiviewMixingModeOn() == true)
                    {
                        // With mixing mode on, the sound-adjust item comes first and the
                        // distribution-off item is added last below.
                        contentList.Add(new ContentData(ResourcePath.ImageSoundAdjust));
                    }

                    // Per-screen distribution items are offered only outside PIP mode.
                    if (curState.IsPIPMode() == false)
                    {
                        //S Source Distribution
                        var topApp = String.Empty;
                        // Walks every screen position in use; with a screen count of 3 it visits
                        // First, Second and Third.
                        for (MVScreenPosition pos = MVScreenPosition.First; pos <= MVScreenPosition.First + (curState.GetScreenCount() - 1); pos++)
                        {
                            // Skips the zone the menu is on, the already distributed screen while
                            // mixing, and, because the Screen2 test does not depend on pos, every
                            // position when the screen type is Screen2.
                            if (pos == currentScreen
                               || (pos == currentSoundDistributionPos
                               && Singleton<ContentEntityDataListControl>.GetInstance().IsMixingMode() == true)
                               || curState.GetScreenType() == ScreenType.Screen2)
                                {
                                    continue;
                                }

                                // topApp is null when the zone has no top-app info, and that null
                                // is what the graphic-app list is then checked for.
                                topApp = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(pos)?.CurTopApp.AppID;
                                if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(pos) == true
                                    || Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList().Contains(topApp) == true)
                                {
                                    continue;
                                }

                            // OnContentClick maps each of these image paths back to a screen
                            // position, so the image path is the item's identity.
                            contentList.Add(new ContentData(contentListDic[categoryId][(int)pos - 1]));
                        }
                    }

                    //Source Distribution OFF
                    if (Singleton<ContentEntityDataListControl>.GetInstance().IsMultiviewMixingModeOn() == true)
                    {
                        contentList.Add(new ContentData(ResourcePath.ImageSoundDistributionOFF));
                    }

                    ResetDataToBridge(contentList);
                    break;

                default:
                    ResetDataToBridge(new List<ContentData>());
                    break;
            }
        }

        /// <summary>
        /// Reset entity data.
        /// </summary>
        /// <param name="currentScreen">The <see cref="MVScreenPosition"/>.</param>
        public void ResetEntityData(MVScreenPosition currentScreen)
        {
            // Rebuilds the list from the control's full entity list only while the content-more
            // category is focused; otherwise it only logs and returns.
            if (CheckIsFocusedToContent() == false)
            {
                FSLogger.Error("It's not currently focused to content so no need to update");
                return;
            }
            FSLogger.Error($"ResetEntityData {currentScreen}");
            curEntityDataList = Singleton<ContentEntityDataListControl>.GetInstance().GetEntityDataList();
            // The tooltip direction depends on the zone and on curState, so
            // UpdateCurrentZonePosition must have run first.
            contentListBridge.ResetData(new List<List<EntityData>>() { curEntityDataList }, MenuGuidePosition.GetContentTooltipDirection(currentScreen, curState));
        }

        private bool CheckIsFocusedToContent()
        {
            return curFocusedCategoryId == ContextualMenuConstants.CATEGORY_CONTENT_MORE;
        }

        /// <summary>
        /// Reset data to bridge.
        /// </summary>
        /// <param name="dataList">The <see cref="ContentData"/> list.</param>
        private void ResetDataToBridge(List<ContentData> dataList)
        {
            // Wraps the items as a single group so they land in group 0, the only group read
            // anywhere in this class.
            contentListBridge.ResetData(new List<List<ContentData>>() { dataList });
        }

        /// <summary>
        /// Changes the current screen to the mobile or PC screen.
        /// </summary>
        /// <param name="instanceId">The instance ID of the selected entity.</param>
        private void ChangeToMobileScreen(string instanceId)
        {
            // The PC-screen change is chosen only for the MiniRemotePC class ID; every other
            // instance ID gets the mobile change, both for the current zone.
            if (instanceId == ContentListConstants.MiniRemotePCClassId)
            {
                Singleton<StateChangeFacade>.GetInstance().ChangeToPCScreen(currentScreen);
            }
            else
            {
                Singleton<StateChangeFacade>.GetInstance().ChangeToMobileScreen(currentScreen);
            }
        }

        /// <summary>
        /// Changes the side by side layout.
        /// </summary>
        /// <param name="type">The <see cref="LayoutChangeAction"/> value.</param>
        private void ChangeSideBySideMode(LayoutChangeAction type)
        {
            // When the facade refuses the change, the menu is still closed by requesting Viewing
            // mode.
            if (Singleton<StateChangeFacade>.GetInstance().ChangeSideBySideMode(type, RequestReason.ByApp) == false)
            {
                OnRequestChangeMode?.Invoke(MVMode.Viewing);
            }
        }

        private void ChangePIPMode(PIPPositionType pipPositionType)
        {
            // Any result other than Success requests Viewing mode here; on success the caller
            // decides whether to request a mode.
            var changeLayout = Singleton<StateChangeFacade>.GetInstance().ChangePIPMode(pipPositionType);
            if (changeLayout != ChangeLayoutResult.Success)
            {
                OnRequestChangeMode?.Invoke(MVMode.Viewing);
            }
        }

        /// <summary>
        /// Requests the PIP setting mode.
        /// </summary>
        private void ChangePIPModeSetting()
        {
            OnRequestChangeMode?.Invoke(MVMode.PIPSetting);
        }

        /// <summary>
        /// Called when content list event is received.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ListBase.ListEventArgs"/> instance containing the event data.</param>
        private void OnContentListEvent(object sender, ListBase.ListEventArgs e)
        {
            // param[2] is the group index and param[3] the item index, as the log shows; only
            // FOCUS_CHANGED events from a ListH with both indexes non-negative are handled.
            FSLogger.Error($"OnContentListEvent [GroupIndex] : {e.param[2]} [ItemIndex] : {e.param[3]}");
            ListH list = sender as ListH;
            if (!(list == null || e.EventType != ListBase.ListEventType.FOCUS_CHANGED) &&
                (e.param[2] >= 0 && e.param[3] >= 0))
            {
                // The first event after SetContentListIndex announces the item at the stored
                // currentIndex together with the group's item count, ignores the event's indexes
                // and then clears the flag.
                if (isFirstPlayTTS)
                {
                    if (contentListBridge.EntityDataState && contentListBridge.GetEntityData(0, currentIndex) != null)
                    {
                        currentFocusedEntity = contentListBridge.GetEntityData(0, currentIndex);
                        Singleton<TTSControl>.GetInstance().NotifyCategorySelected(contentListBridge.GetItemCount(0), currentFocusedEntity);
                    }
                    else
                    {
                        // A null image means no content item is there, so nothing is announced and
                        // currentFocusedContent keeps its old value.
                        string imagePath = contentListBridge.GetContentData(0, currentIndex)?.ContentImage;
                        if (imagePath != null)
                        {
                            currentFocusedContent = contentListBridge.GetContentData(0, currentIndex);
                            Singleton<TTSControl>.GetInstance().NotifyCategorySelected(contentListBridge.GetItemCount(0),
                                                    ContextualMenuContentConstants.ContentIdConvertSID[imagePath]);
                        }
                    }

                    isFirstPlayTTS = false;
                    return;
                }

                // Later focus changes announce only the newly focused item and update the cached
                // entity or content that the Enter key uses.
                if (contentListBridge.EntityDataState && contentListBridge.GetEntityData(e.param[2], e.param[3]) != null)
                {
                    currentFocusedEntity = contentListBridge.GetEntityData(e.param[2], e.param[3]);

                    Singleton<TTSControl>.GetInstance().NotifyComponentEvent(currentFocusedEntity);
                }
                else
                {
                    string imagePath = contentListBridge.GetContentData(e.param[2], e.param[3])?.ContentImage;
                    if (imagePath != null)
                    {
                        currentFocusedContent = contentListBridge.GetContentData(e.param[2], e.param[3]);
                        Singleton<TTSControl>.GetInstance().NotifyContextualMenuFocused(ContextualMenuContentConstants.ContentIdConvertSID[imagePath]);
                    }
                }
            }
        }

        /// <summary>
        /// Enter selects whatever the last handled focus event cached, choosing the entity or
        /// content path by what the bridge currently holds.
        /// </summary>
        private void OnContentListClickEvent()
        {
            FSLogger.Error($"OnContentListClickEvent [EntityDataState] : {contentListBridge.EntityDataState}");
            if (contentListBridge.EntityDataState)
            {
                OnEntityClick(currentFocusedEntity);
            }
            else
            {
                OnContentClick(currentFocusedContent);
            }
        }

        /// <summary>
        /// Called when entity is clicked.
        /// </summary>
        /// <param name="entityData">The <see cref="EntityData"/>.</param>
        private void OnEntityClick(EntityData entityData)
        {
            // The selection is announced first, then the top app of the menu's zone is looked up
            // to decide how an app entity is treated.
            Singleton<TTSControl>.GetInstance().NotifyComponentEvent(entityData, true);

            string appId = "";

            FSLogger.Error($"{curEntityDataList.Count}");
            appId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.AppID;
            FSLogger.Error($"MVScreenPosition : {currentScreen}, ZoneTopAppID : {appId}");

            // Cleared for every entity; only the app-launch branch below sets it back to the
            // current zone.
            Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone = default(MVScreenPosition);
            switch (entityData.Entity.ClassID)
            {
                // For sources the parsed title is only logged when the zone shows a TV viewer; the
                // KPI source ID is sent in every case.
                case EntityClassID.SourceL:
                case EntityClassID.SourceHDMI:
                    if (MVConfig.TvViewerList.Contains(appId))
                    {
                        JObject jsonObject = JObject.Parse(entityData.Entity.CurrentElement.UIJson);
                        object nativeIdValue = jsonObject["title"];
                        string nativeIdId = nativeIdValue != null ? nativeIdValue.ToString() : null;
                        FSLogger.Error("nativeIdId : " + Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.AppName + ", appId : " + nativeIdId);
                    }
                    SendKPISourceId(entityData.Entity.InstanceID);
                    break;

                case EntityClassID.MVContentsApp:
                    JObject json = JObject.Parse(entityData.Entity.CurrentElement.UIJson);
                    // The native ID and app ID are read from the entity's UI JSON extension so
                    // they can be compared with the zone's top app.
                    object value = json[ContentListConstants.Extension][ContentListConstants.NativeId];
                    string nativeId = value != null ? value.ToString() : null;
                    string appIdValue = json[ContentListConstants.Extension][ContentListConstants.AppId]?.ToString();
                    FSLogger.Error("nativeIdId : " + nativeId + ", appId : " + appIdValue);

                    // If the zone already runs this app, the menu only switches that zone to
                    // control mode and returns without calling OnSelected or requesting Viewing
                    // mode.
                    if (!string.IsNullOrEmpty(appId) && (appId == nativeId || appId == appIdValue))
                    {
                        Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOnByContextualMenu(currentScreen);
                        return;
                    }
                    // Open the app and set the appID to be focused.
                    else
                    {
                        // Marks the zone that should receive the app being opened before the
                        // selection is fired below.
                        Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone = currentScreen;
                        Singleton<RecentAppsManager>.GetInstance().SetRecentApp(entityData.Entity.InstanceID, null);
                        SendKPIAppId(appIdValue);
                    }
                    break;

                // Mobile requests Viewing mode before changing the screen and returns early, so
                // OnSelected and the shared tail below are skipped.
                case EntityClassID.MVMobile:
                    FSLogger.Error("Mobile Icon Clicked. Change Layout.");
                    OnRequestChangeMode?.Invoke(MVMode.Viewing);

                    ChangeToMobileScreen(entityData.Entity.InstanceID);
                    SendKPIAppId("org.tizen.ScreenMirroring-app-tv");
                    SendKPIContentId(ContextualMenuConstants.CATEGORY_CONTENT_MORE);
                    return;

                default:
                    // Other entity classes report their instance ID as the app or source ID.
                    SendKPIAppId(entityData.Entity.InstanceID);
                    break;
            }

            // Shared tail for sources, apps and other classes: report the content-more category,
            // fire the entity's own selection handler, then close the menu with Viewing mode.
            SendKPIContentId(ContextualMenuConstants.CATEGORY_CONTENT_MORE);

            // Only the Entity have the constructor that can set the Select event
            entityData.Entity.OnSelected(entityData.Entity.CurrentElement);

            OnRequestChangeMode?.Invoke(MVMode.Viewing);
        }

        private void SendKPIContentId(string contentId)
        {
            MSView.Controls.KPI.KPIManager.API.SendKPIContextualMenu(contentId);
        }

        private void SendKPISourceId(string sourceId)
        {
            // Only the part before the first slash is sent; "a/b" gives "a", and a string without
            // a slash is sent whole.
            string sourceSetId = sourceId.Split('/')?[0];
            MSView.Controls.KPI.KPIManager.API.SendKPIChangeAppOrSourceId(sourceSetId);
        }

        private void SendKPIAppId(string appId)
        {
            MSView.Controls.KPI.KPIManager.API.SendKPIChangeAppOrSourceId(appId);
        }

        /// <summary>
        /// The image path acts as the item's ID: it is sent as the KPI content ID, converted for
        /// TTS and used to choose the action, and an image that no case lists does nothing else.
        /// </summary>
        private void OnContentClick(ContentData contentData)
        {
            SendKPIContentId(contentData.ContentImage);
            Singleton<TTSControl>.GetInstance().NotifyContentSelected(ContextualMenuContentConstants.ContentIdConvertSID[contentData.ContentImage]);
            FSLogger.Error("SelectedContent:" + contentData.ContentImage);
            switch (contentData.ContentImage)
            {
                case ResourcePath.ImageLayoutPIP:
                    // With a remote PC present, PIP always opens bottom-right and Viewing is
                    // requested; a failed change can make ChangePIPMode request Viewing once
                    // before this does it again.
                    if (Singleton<ContentActionListControl>.GetInstance().IsContainedRemotePC())
                    {
                        ChangePIPMode(PIPPositionType.BottomRight);
                        OnRequestChangeMode?.Invoke(MVMode.Viewing);
                    }
                    else
                    {
                        ChangePIPModeCheckingSavedData();
                    }
                    break;

                case ResourcePath.ImageLayoutPIPPosition:
                    ChangePIPModeSetting();
                    break;

                case ResourcePath.ImageLayoutPIPSwitch:
                    // Viewing mode is requested before the screen switch is started.
                    OnRequestChangeMode?.Invoke(MVMode.Viewing);
                    Singleton<StateChangeFacade>.GetInstance().ChangePIPScreenSwitch(currentScreen);
                    break;

                case ResourcePath.ImageLayoutPIPOFF:
                    // PIP off requests no mode change from this view.
                    Singleton<StateChangeFacade>.GetInstance().ChangePIPModeOff(false);
                    break;

                case ResourcePath.ImageSoundAdjust:
                    // 0 marks the sound-adjust item rather than a screen position.
                    OnSoundDistrbutionSelected?.Invoke(0);
                    break;

                case ResourcePath.ImageSoundDistribution1:
                    OnSoundDistrbutionSelected?.Invoke((int)MVScreenPosition.First);
                    break;

                case ResourcePath.ImageSoundDistribution2:
                    OnSoundDistrbutionSelected?.Invoke((int)MVScreenPosition.Second);
                    break;

                case ResourcePath.ImageSoundDistribution3:
                    OnSoundDistrbutionSelected?.Invoke((int)MVScreenPosition.Third);
                    break;

                case ResourcePath.ImageSoundDistribution4:
                    OnSoundDistrbutionSelected?.Invoke((int)MVScreenPosition.Fourth);
                    break;

                case ResourcePath.ImageSoundDistribution5:
                    OnSoundDistrbutionSelected?.Invoke((int)MVScreenPosition.Fifth);
                    break;

                case ResourcePath.ImageSoundDistributionOFF:
                    // -1 marks turning sound distribution off.
                    OnSoundDistrbutionSelected?.Invoke(-1);
                    break;
            }
        }

        /// <summary>
        /// Changes to PIP mode using the saved PIP position.
        /// </summary>
        private void ChangePIPModeCheckingSavedData()
        {
            // The saved PIP position is applied whether or not the layout changed; Viewing is
            // requested when the control reports no change, and ChangePIPMode also requests it on
            // failure.
            Singleton<ContentActionListControl>.GetInstance().CheckSavedPIPPositionType(out PIPPositionType type, out bool changedLayout);

            ChangePIPMode(type);
            if (!changedLayout)
            {
                OnRequestChangeMode?.Invoke(MVMode.Viewing);
            }
        }

        /// <summary>
        /// Called when key event is received.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="View.KeyEventArgs"/> instance containing the event data.</param>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            FSLogger.Error($"OnKeyEvent [KeyCode] : {e.Key.KeyCode} [KeyPressedName] : {e.Key.KeyPressedName} [KeyState] : {e.Key.State} [KeyTime] : {e.Key.Time}");
            // Every key event, pressed or released, is reported to ContextualMenuControl before
            // anything else.
            Singleton<ContextualMenuControl>.GetInstance().InvokeContextualMenuKeyChanged();

            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {

                switch (e.Key.KeyPressedName)
                {
                    // Returning false reports these keys as not handled, so other handlers can act
                    // on them.
                    case XFKeyDefine.TVKeyUp:
                    case XFKeyDefine.TVKeyDown:
                    case XFKeyDefine.TVKeyExit:
                        return false;

                    case XFKeyDefine.TVKeyBack:
                        // Back closes the menu by requesting Viewing mode and reports the key as
                        // handled.
                        OnRequestChangeMode.Invoke(MVMode.Viewing);
                        return true;

                    case XFKeyDefine.TVKeyEnter:
                        OnContentListClickEvent();
                        return true;

                    default:
                        break;
                }
            }

            // All other keys, and every key release, are reported as handled.
            return true;
        }

        /// <summary>
        /// With a divider present, the first category's list moves left by one category gap and
        /// every later one moves right by one gap.
        /// </summary>
        private void UpdateContentListPositionWithDivider(ref int listPadding, int index)
        {
            if (index == 0)
            {
                listPadding = listPadding - ViewDefine.CATEGORY_LIST_GAB;
            }
            else
            {
                listPadding = listPadding + ViewDefine.CATEGORY_LIST_GAB;
            }
        }

        /// <summary>
        /// Order matters: the category and zone are stored first because UpdateContentList and
        /// CheckCenterAlign read them, and the items are rebuilt before positioning because the
        /// offset depends on the new item count.
        /// </summary>
        public void UpdateContentListView(int index, string categoryId, int categoryWidth, MVScreenPosition currentZone, bool isDividerExist, Aligns align, int categorylistCount)
        {
            FSLogger.Error($"{categoryId}, index : {index}");
            UpdateCurrentCategoryInfos(categoryId, currentZone);
            UpdateCurrentContentInfos(categoryId, categoryWidth, currentZone);
            UpdateContentListViewPosition(index, isDividerExist, align, categorylistCount);
        }

        private void UpdateContentListViewPosition(int index, bool isDividerExist, Aligns menuAlign, int categorylistCount)
        {
            // Starts under the index-th category button; index 2 gives CONTENT_LIST_PADDING_LEFT +
            // 2 × (CATEGORY_MENU_W + CATEGORY_LIST_GAB).
            var contentListpaddingLeft = ViewDefine.CONTENT_LIST_PADDING_LEFT + (index * (ViewDefine.CATEGORY_MENU_W + ViewDefine.CATEGORY_LIST_GAB));

            // True when the focused category is the last one in the category list.
            var isCenterFocusedItem = categorylistCount - 1 == index;
            var contentCount = GetContentListCount();
            if (CheckCenterAlign() && !(isCenterFocusedItem && IsRightAligned(menuAlign)))
            {
                // Centres the items under the category: n items span n × W + (n − 1) × gap, so the
                // list moves left by half of that minus 3, with integer division; for 3 items that
                // is (3W + 2 gap) / 2 − 3.
                contentListpaddingLeft -= (ViewDefine.CATEGORY_MENU_W * contentCount + ViewDefine.CATEGORY_LIST_GAB * contentCount - ViewDefine.CATEGORY_LIST_GAB) / 2 - 3;
            }

            if (isDividerExist)
            {
                UpdateContentListPositionWithDivider(ref contentListpaddingLeft, index);
            }

            // Left-aligned menus drop the base padding and right-aligned ones add it again; centre
            // alignment leaves it as is.
            if (IsLeftAligned(menuAlign))
            {
                contentListpaddingLeft -= ViewDefine.CONTENT_LIST_PADDING_LEFT;
            }
            else if (IsRightAligned(menuAlign))
            {
                contentListpaddingLeft += ViewDefine.CONTENT_LIST_PADDING_LEFT;

                if (isCenterFocusedItem)
                {
                    // For the last category of a right-aligned menu the list moves left by (n − 1)
                    // item widths plus gaps, so its last item lines up with the category.
                    contentListpaddingLeft -= (contentCount - 1) * (ViewDefine.CATEGORY_MENU_W + ViewDefine.CATEGORY_LIST_GAB);
                }
            }

            // The padding is written into the layout parameters and only takes effect after
            // UpdateLayout.
            LayoutParam.Padding.Left = contentListpaddingLeft;
            UpdateLayout();
        }

        private static bool IsLeftAligned(Aligns menuAlign)
        {
            return menuAlign == Aligns.BL || menuAlign == Aligns.HL;
        }

        private static bool IsRightAligned(Aligns menuAlign)
        {
            return menuAlign == Aligns.BR || menuAlign == Aligns.HR;
        }

        private void UpdateCurrentContentInfos(string categoryId, int categoryWidth, MVScreenPosition currentZone)
        {
            // The view is as wide as the category plus the base padding on both sides.
            UnitSizeWidth = categoryWidth + (ViewDefine.CONTENT_LIST_PADDING_LEFT * 2);
            UpdateContentList(categoryId, currentZone);
        }

        private void UpdateCurrentCategoryInfos(string categoryId, MVScreenPosition currentZone)
        {
            curFocusedCategoryId = categoryId;
            currentScreen = currentZone;
        }

        /// <summary>
        /// Arms the first-focus announcement and picks the start item: a centred list focuses the
        /// middle, 4 items give index 1 and 5 items give 2, while 0 items and any non-centred list
        /// give index 0.
        /// </summary>
        public void SetContentListIndex(int index)
        {
            isFirstPlayTTS = true;
            var contentListCount = GetContentListCount();
            if (CheckCenterAlign())
            {
                if (contentListCount % 2 == 0)
                {
                    if ((contentListCount / 2) - 1 < 0)
                    {
                        SetFocusToContentList(0);
                    }
                    else
                    {
                        SetFocusToContentList((contentListCount / 2) - 1);
                    }
                }
                else
                {
                    SetFocusToContentList(contentListCount / 2);
                }
            }
            else
            {
                SetFocusToContentList(0);
            }
        }

        private void SetFocusToContentList(int index)
        {
            // Stored so the first focus announcement in OnContentListEvent can read the item that
            // was focused.
            currentIndex = index;
            contentList.SetFocusTo(0, index);
        }

        /// <summary>
        /// Centring is off for the content-more category and for the zone that is the PIP sub
        /// position; curState must already be set.
        /// </summary>
        private bool CheckCenterAlign()
        {
            // 1. Content Category is Left Aligned.
            // 2. Sub Aligned Zone(Picture in Picture) is Left Aligned.
            if (curFocusedCategoryId == ContextualMenuConstants.CATEGORY_CONTENT_MORE || curState.GetPIPSubPosition() == currentScreen)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Must run before UpdateContentListView, since the sound list, centring and tooltip
        /// direction read curState; currentScreen is later overwritten by
        /// UpdateCurrentCategoryInfos.
        /// </summary>
        public void UpdateCurrentZonePosition(MVState currentState, MVScreenPosition currentZone)
        {
            curState = currentState;
            currentScreen = currentZone;
            currentSoundDistributionPos = Singleton<ContentEntityDataListControl>.GetInstance().GetSoundDistributionPosition();
        }

        /// <summary>
        /// Counts only group 0, the single group every reset loads.
        /// </summary>
        public int GetContentListCount()
        {
            return contentListBridge.GetItemCount(0);
        }
    }
}
