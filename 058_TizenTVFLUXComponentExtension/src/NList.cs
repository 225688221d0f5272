/*
 * Runs a horizontally scrolling, grouped item list. A ScrollableView does the layout and
 * rendering, while this class keeps the main-thread model: MAIN.NItems holds one entry per item in
 * linear order, and GroupItemCount holds the per-group counts. Data changes from the bound
 * NListBridge arrive as ItemEvents, are turned into linear indexes and go to the ScrollableView as
 * RenderEvents. The ScrollableView queues MainEvents back through PutMainEvent, and ProcessEvent
 * drains them to bind or unbind item views, titles and dividers through recyclers. Focus is an
 * index that UpdateFocus applies to views. Binding or unbinding a bridge bumps MAIN.renderUID, so
 * events queued for an earlier binding are dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Divider = Tizen.TV.FLUX.Component.Extension.Divider;

namespace Tizen.TV.FLUX.Component.Extension
{
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX.Component.Extension.Internal;

    /// <summary>
    /// Items are addressed in two ways. Apps and the bridge use (group, item); internally there is
    /// one linear index, which is the item index plus the counts of all earlier groups.
    /// ConvertLinearIndex and ConvertMultigroupIndex convert between the two and must see the same
    /// GroupItemCount.
    /// </summary>
    public class NList : Component
    {
        /// <summary>
        /// Plain holder pairing an item view with its group and item indexes; the fields are public
        /// and nothing checks them.
        /// </summary>
        public class Item
        {
            public Component ItemView;
            public int GroupIndex;
            public int ItemIndex;
            public Item()
            {
            }
        }

        /// <summary>
        /// Payload of ItemClickEvent as DispatchItemClicked builds it. Type is "Click" for Return
        /// keys, "Execute" for taps and pointer Execute, and "LongPressExecute" for long presses.
        /// The indexes are -1 when the linear index maps to no item, and ItemView is left null.
        /// </summary>
        public class ItemClickEventArgs
        {
            public string Type;
            public int GroupIndex;
            public int ItemIndex;
            public Component ItemView;
        }

        /// <summary>
        /// Payload of ListEvent, where EventType says how to read param. FocusChange carries
        /// previous group, previous item, new group and new item. FocusMoveIn carries group, item,
        /// -1, -1, and FocusMoveOut carries group, item, 0, 0. ItemInserted carries group, item,
        /// count, -1, and ItemDeleted carries group, item, 1, -1. Touch scroll and touch edit exit
        /// events leave param as four zeros.
        /// </summary>
        public class ListEventArgs : global::System.EventArgs
        {
            public ListEventType EventType { get; set; }
            public int[] param = new int[4];
            public object[] data = new object[2];

        }

        /// <summary>
        /// Several names share a value, so a switch or comparison cannot tell the aliases apart. 0
        /// is FocusChange and FocusChanged. 1 is FocusMoveOut, CompFocusGained and FocusLost. 2 is
        /// FocusMoveIn, CompFocusLost and ComponentFocused. 3 is ItemMoved and ItemFocused.
        /// </summary>
        public enum ListEventType
        {
            FocusChange = 0,
            FocusMoveOut,
            FocusMoveIn,
            ItemMoved,
            ItemDeleted,
            ItemInserted,
            GroupInserted,
            GroupRemoved,
            TouchScrollStarted,
            TouchScrollFinished,
            TouchEditExit,
            // names the art UI (067) uses
            CompFocusGained = 1,
            CompFocusLost = 2,
            ItemFocused = 3,
            // names the Edenview page plug-in (036) uses: focus moved in the list, out of it, into it;
            // the list's edit mode and an item's sub menu (not raised by the list here)
            FocusChanged = 0,
            FocusLost = 1,
            ComponentFocused = 2,
            /// <summary>
            /// EditMode is 100 and SubMenu follows as 101, apart from every value above.
            /// </summary>
            EditMode = 100,
            SubMenu,
        };

        /// <summary>
        /// DISABLE and ELEMENT are aliases of OFF and AUTO. The mode is fixed at construction,
        /// where AUTO turns on ScrollableView.AutoLoop, and ListLoopMode reads it back.
        /// </summary>
        public enum LoopMode
        {
            OFF = 0,
            AUTO = 1,
            // names the Edenview page plug-in (036) uses
            DISABLE = OFF,
            ELEMENT = AUTO,
        }

        /// <summary>
        /// Backing delegate for ItemClickEvent. DispatchItemClicked is its only invoker, and
        /// OnGestureDetector skips dispatching when it is null.
        /// </summary>
        private EventHandler<ItemClickEventArgs> clickEventHandlers;
        /// <summary>
        /// Backing delegate for ListEvent, raised for focus moves, inserts, deletes, touch scroll
        /// start and finish, and touch edit exit.
        /// </summary>
        private EventHandler<ListEventArgs> listEventHandlers;
        /// <summary>
        /// 1x1 view centred in the ScrollableView whose ID is handed to FollowComponentID; views
        /// passed to AttachToFocusView are attached to it. It is null after Dispose.
        /// </summary>
        internal ComponentBase focusFollowingView = null;
        /// <summary>
        /// Parent of all group title views, placed inside viewArea under clipRoot.
        /// </summary>
        internal ComponentBase titleArea = null;
        /// <summary>
        /// Direct child of the list and parent of viewArea. Its ID is the key passed to MouseArrow
        /// for ownership checks, and it is handed to the visibility checker with the items.
        /// </summary>
        internal ComponentBase clipRoot;
        internal ComponentBase viewArea;
        /// <summary>
        /// Created lazily with zero extents by the ExpandingClippingArea getter; UpdateLayout
        /// applies it on every call.
        /// </summary>
        private ClippingArea expandingClippingArea;
        /// <summary>
        /// Horizontal-only pan detector attached to the list itself; it drives gesture scrolling in
        /// OnPanGestureDetected.
        /// </summary>
        private PanGestureDetector panGestureDetector;
        /// <summary>
        /// Created on the first mouse-arrow long press; it repeats every 80 ms until
        /// StopLongPressMode stops it.
        /// </summary>
        private Tizen.NUI.Timer mouseArrowLongPressTimer;
        /// <summary>
        /// Which arrow the running long press repeats; each timer tick reads it.
        /// </summary>
        private MouseArrowItemType longPressArrowItemType;

        /// <summary>
        /// Same as BindBridge: null or the already bound bridge is ignored. A different bridge
        /// while one is bound throws, so UnbindBridge must come first.
        /// </summary>
        public void SetBridge(NListBridge bridge)
        {
            BindBridge(bridge);
        }

        /// <summary>
        /// Null while no bridge is bound, including after UnbindBridge or Dispose.
        /// </summary>
        public NListBridge GetBridge()
        {
            return ownBridge;
        }

        public void SetFocusTo(int groupIndex, int itemIndex)
        {
            // ConvertLinearIndex clamps an item index past the group's end to the group size. With
            // groups of 3 and 2 items, SetFocusTo(0, 7) therefore focuses linear 3, the first item
            // of group 1. UpdateFocus then clamps into the focusable range and ignores a request
            // for the index already focused.
            if (!ConvertLinearIndex(out int index, groupIndex, itemIndex))
            {
                FluxExLogger.ErrorP("[%d1] Fail to Set Focus [%d2,%d3] -> No item ", this.scrollableView?.ID ?? ulong.MaxValue, groupIndex, itemIndex);
            }
            else
            {
                FluxExLogger.ErrorP("[%d1] SetFocusTo [%d2,%d3]", this.scrollableView?.ID ?? ulong.MaxValue, groupIndex, itemIndex);
                if (groupIndex == 0 && itemIndex == 0)
                {
                    UpdateFocus(0);
                }
                else
                    UpdateFocus(index);
            }
        }

        /// <summary>
        /// Reads the ScrollableView's focus index. Both outputs are -1 when no bridge is bound or
        /// the index lies outside the items.
        /// </summary>
        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out groupIndex, out itemIndex);
        }

        public Component GetLoadedItemView(int groupIndex, int itemIndex)
        {
            // Returns null for bad indexes, and also for items that have no view at the moment.
            if (!ConvertLinearIndex(out int index, groupIndex, itemIndex))
            {
                return null;
            }

            var item = MAIN.NItems.ElementAtOrDefault(index);
            return item?.comp;
        }

        [EditorBrowsable(EditorBrowsableState.Never)] // Apps shoudn't access this function.
        public bool GetLoadedItemIndexByID(uint componentID, out int groupIndex, out int itemIndex)
        {
            // FindIndex gives -1 when no item view has that ID, and ConvertMultigroupIndex then
            // reports false with -1/-1.
            var linearIndex = MAIN.NItems.FindIndex(item => item?.comp?.ID == componentID);
            return ConvertMultigroupIndex(linearIndex, out groupIndex, out itemIndex);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool GetLoadedItemIncludeTextBoxID(uint componentID, out int groupIndex, out int itemIndex)
        {
            FluxExLogger.DebugP("[%d1] Request %d2", ID, componentID);
            // Scans from the last item to the first and searches each item's view subtree, so the
            // ID may belong to a view nested inside an item, such as a text box. The first hit
            // from the end wins.
            for (var i = MAIN.NItems.Count - 1; i >= 0; i--)
            {
                var item = MAIN.NItems[i];
                if (SceneTreeTraverse.TraverseToFindID(item.comp, componentID))
                {
                    int linearIndex = i;
                    return ConvertMultigroupIndex(linearIndex, out groupIndex, out itemIndex);
                }
            }
            groupIndex = -1;
            itemIndex = -1;
            return false;
        }

        public bool MovePreviousPage()
        {
            // Returns true whenever the ScrollableView exists, whether or not a page move
            // happened, and keeps rendering for 1000 so the page scroll is drawn.
            bool ret = false;

            if (scrollableView != null)
            {
                scrollableView.MovePageScroll(moveToNext: false);
                UpdateRendering(1000);
                ret = true;
            }

            return ret;
        }

        public bool MoveNextPage()
        {
            bool ret = false;

            if (scrollableView != null)
            {
                scrollableView.MovePageScroll(moveToNext: true);
                UpdateRendering(1000);
                ret = true;
            }

            return ret;
        }
        public void GetFirstVisibleItemIndex(out int groupIndex, out int itemIndex)
        {
            // The checker receives MAIN.NItems, clipRoot and the list's world X scale. Here
            // half-visible items count and the scan runs from the first item. A negative result
            // gives -1/-1.
            int index = visibilityChecker.FindVisibleItemIndex(MAIN.NItems, clipRoot, WorldScale.X, ignoreHalfVisible: false, reverseCheckOrder: false);
            ConvertMultigroupIndex(index, out groupIndex, out itemIndex);
            FluxExLogger.ErrorP("[%d1], linearIndex:%d2, groupIndex:%d3, itemIndex:%d4", ID, index, groupIndex, itemIndex);
        }

        public void GetFirstCompleteVisibleItemIndex(out int groupIndex, out int itemIndex)
        {
            // Same scan from the front, but items only partly inside clipRoot are skipped.
            int index = visibilityChecker.FindVisibleItemIndex(MAIN.NItems, clipRoot, WorldScale.X, ignoreHalfVisible: true, reverseCheckOrder: false);
            ConvertMultigroupIndex(index, out groupIndex, out itemIndex);
            FluxExLogger.ErrorP("[%d1], linearIndex:%d2, groupIndex:%d3, itemIndex:%d4", ID, index, groupIndex, itemIndex);
        }

        public void GetLastVisibleItemIndex(out int groupIndex, out int itemIndex)
        {
            // Scans from the last item backwards, counting half-visible items.
            var index = visibilityChecker.FindVisibleItemIndex(MAIN.NItems, clipRoot, WorldScale.X, ignoreHalfVisible: false, reverseCheckOrder: true);
            ConvertMultigroupIndex(index, out groupIndex, out itemIndex);
            FluxExLogger.ErrorP("[%d1], linearIndex:%d2, groupIndex:%d3, itemIndex:%d4", ID, index, groupIndex, itemIndex);
        }

        public void GetLastCompleteVisibleItemIndex(out int groupIndex, out int itemIndex)
        {
            // Backward scan that skips partly visible items; SetFocusToClosestFromPrevious uses it
            // for the end of the visible range.
            var index = visibilityChecker.FindVisibleItemIndex(MAIN.NItems, clipRoot, WorldScale.X, ignoreHalfVisible: true, reverseCheckOrder: true);
            ConvertMultigroupIndex(index, out groupIndex, out itemIndex);
            FluxExLogger.ErrorP("[%d1], linearIndex:%d2, groupIndex:%d3, itemIndex:%d4", ID, index, groupIndex, itemIndex);
        }

        public event EventHandler<ItemClickEventArgs> ItemClickEvent
        {
            add
            {
                clickEventHandlers += value;
            }
            remove
            {
                clickEventHandlers -= value;
            }
        }

        public event EventHandler<ListEventArgs> ListEvent
        {
            add
            {
                listEventHandlers += value;
            }
            remove
            {
                listEventHandlers -= value;
            }
        }

        /// <summary>
        /// Invoked from ProcessEvent on each LANDING_FINISH event with the group and item indexes
        /// that event carries; Dispose clears it.
        /// </summary>
        public Action<int, int> LandingFinished { get => landingFinished; set => landingFinished = value; }

        /// <summary>
        /// It's deprecated API
        /// </summary>
        /// <returns> unused </returns>
        /// <since_tizen> 6 </since_tizen>
        [Obsolete("@Deprecated ColumnGap is deprecated. Please use ColumnUnitGap.")]
        [EditorBrowsable(EditorBrowsableState.Never)]  // Apps shoudn't access this property.
        public int ColumnGap
        {
            // Only logs. The value is neither stored nor applied, and the getter returns -1;
            // ColumnUnitGap holds the real gap.
            get
            {
                FluxExLogger.ErrorP("Deprecated api has been called");
                return -1;
            }
            set
            {
                FluxExLogger.ErrorP("Deprecated api has been called");
            }
        }

        /// <summary>
        /// It's deprecated API
        /// </summary>
        /// <returns> unused </returns>
        /// <since_tizen> 6 </since_tizen>
        [Obsolete("@Deprecated GroupGap is deprecated. Please use GroupUnitGap.")]
        [EditorBrowsable(EditorBrowsableState.Never)]  // Apps shoudn't access this property.
        public int GroupGap
        {
            // Only logs; GroupUnitGap holds the real value.
            get
            {
                FluxExLogger.ErrorP("Deprecated api has been called");
                return -1;
            }
            set
            {
                FluxExLogger.ErrorP("Deprecated api has been called");
            }
        }

        /// <summary>
        /// It's deprecated API
        /// </summary>
        /// <returns> unused </returns>
        /// <since_tizen> 6 </since_tizen>
        [Obsolete("@Deprecated TitleGap is deprecated. Please use TitleUnitGap.")]
        [EditorBrowsable(EditorBrowsableState.Never)]  // Apps shoudn't access this property.
        public int TitleGap
        {
            // Only logs; TitleUnitGap holds the real value.
            get
            {
                FluxExLogger.ErrorP("Deprecated api has been called");
                return -1;
            }
            set
            {
                FluxExLogger.ErrorP("Deprecated api has been called");
            }
        }

        /// <summary>
        /// The ColumnUnitGap property. (supported start from tizen 6.5)
        /// </summary>
        /// <value>Value of ColumnUnitGap.</value>
        public int ColumnUnitGap
        {
            // Stored only in pixels, as the ScrollableView's listGapPixel; the getter converts
            // that pixel value back to units.
            get
            {
                return DisplayMetrics.Instance.PixelToUnit(scrollableView.listGapPixel);
            }
            set
            {
                scrollableView.listGapPixel = DisplayMetrics.Instance.UnitToPixel(value);
            }
        }

        /// <summary>
        /// The GroupUnitGap property. (supported start from tizen 6.5)
        /// </summary>
        /// <value>Value of GroupUnitGap.</value>
        public int GroupUnitGap
        {
            // Stored in pixels as divideGapPixel. A non-zero gap is what lets BindComponentUID
            // create group dividers.
            get
            {
                return DisplayMetrics.Instance.PixelToUnit(scrollableView.divideGapPixel);
            }
            set
            {
                scrollableView.divideGapPixel = DisplayMetrics.Instance.UnitToPixel(value);
            }
        }

        /// <summary>
        /// The TitleUnitGap property. (supported start from tizen 6.5)
        /// </summary>
        /// <value>Value of TitleUnitGap.</value>
        public int TitleUnitGap
        {
            // Passed to ScrollableView.TitleGap as given, with no unit-to-pixel conversion here,
            // unlike the two gaps above.
            get
            {
                return scrollableView.TitleGap;
            }
            set
            {
                scrollableView.TitleGap = value;
            }
        }

        /// <summary>
        /// The EditModeEnabled property.
        /// </summary>
        /// <value>[true/false]</value>
        public bool EditModeEnabled
        {
            // True only between a successful EnterEditMode and ExitEditMode. An edit mode that is
            // prepared but not entered reads false.
            get
            {
                return editModeEnabled;
            }
        }

        /// <summary>
        /// The ListLoopMode property.
        /// </summary>
        /// <value>[OFF/AUTO]</value>
        public LoopMode ListLoopMode
        {
            // Reads AutoLoop, which is fixed at construction; reports OFF once Dispose has removed
            // the ScrollableView.
            get
            {
                var mode = LoopMode.OFF;
                if (scrollableView != null)
                {
                    mode = scrollableView.AutoLoop ? LoopMode.AUTO : LoopMode.OFF;
                }
                return mode;
            }
        }

        /// <summary>
        /// The EnableMouseArrow property. (supported start from tizen 8.0)
        ///
        /// The EnableMouseArrow property supports to show a scrollable view with mouse scroll arrows.
        /// - Items with a width no longer than the scrollable view will not show mouse scroll arrows.
        /// </summary>
        /// <value>[true/false]</value>
        public bool EnableMouseArrow
        {
            get
            {
                return scrollableView.MouseArrowEnabled;
            }
            set
            {
                // Turning arrows off also clears the shared MouseArrow if this list owns it, so
                // another list can take it. Turning them on shows nothing until a later
                // UpdateMouseArrow call.
                scrollableView.MouseArrowEnabled = value;
                if (!value)
                {
                    DestroyMouseArrow();
                }
            }
        }

        /// <summary>
        /// Created on first use with the current UIDirection. ApplyUIDirection updates an existing
        /// controller, and Dispose disposes it and resets the field.
        /// </summary>
        private EditModeArrowController EditModeArrowController
        {
            get
            {
                if (editModeArrowController == null)
                {
                    editModeArrowController = new EditModeArrowController() { UIDirection = UIDirection };
                }
                return editModeArrowController;
            }
        }

        /// <summary>
        /// Limits the focus to the given item range of a group.
        /// </summary>
        public void SetFocusableRange(int groupIndex, int fromIndex, int toIndex)
        {
            // Both ends are resolved in the same group. A bad group, a negative index or a missing
            // bridge returns without change. An end past the group's size clamps to the size,
            // which is the next group's first item.
            if (!ConvertLinearIndex(out int fromLinearIndex, groupIndex, fromIndex))
            {
                return;
            }

            if (!ConvertLinearIndex(out int toLinearIndex, groupIndex, toIndex))
            {
                return;
            }

            // Throws when either linear end lies outside [0, totalItemCount). With groups of 3 and
            // 2 items, SetFocusableRange(1, 0, 5) gives from 3 and to 3 + 2 = 5, which equals the
            // total and throws.
            if (!(fromLinearIndex < totalItemCount && fromLinearIndex >= 0 && toLinearIndex < totalItemCount) || toLinearIndex < 0)
            {
                throw new Exception($"Set Invalid Range fromIndex[{fromLinearIndex}] , toIndex[{toLinearIndex}]");
            }

            // Kept as linear indexes, so inserts or removes before the range do not shift it.
            // UpdateFocus clamps every later focus move into it.
            focusableFromIndex = fromLinearIndex;
            focusableToIndex = toLinearIndex;

            // The current focus is pulled to the nearest end at once; a focus already inside the
            // range is left alone.
            int currentFocusIndex = scrollableView.CurrentFocusIndex;
            if (currentFocusIndex < fromLinearIndex)
            {
                UpdateFocus(fromLinearIndex);
            }
            else if (currentFocusIndex > toLinearIndex)
            {
                UpdateFocus(toLinearIndex);
            }
        }

        public void ClearFocusableRange()
        {
            // Removes both limits. Focus is not moved, and UpdateFocus falls back to 0 and
            // totalItemCount - 1.
            focusableFromIndex = null;
            focusableToIndex = null;
        }

        /// <summary>
        /// Enables scrolling the list with the mouse wheel.
        /// </summary>
        public bool EnableWheelScroll
        {
            get
            {
                return enableWheelScroll;
            }
            set
            {
                // This guard keeps OnWheelEvent from being added twice. Dispose sets the property
                // to false to detach the handler.
                if (enableWheelScroll == value)
                {
                    return;
                }

                enableWheelScroll = value;
                if (value)
                {
                    WheelEvent += OnWheelEvent;
                }
                else
                {
                    WheelEvent -= OnWheelEvent;
                }
            }
        }

        public bool PrepareEditMode(int groupIndex, int startItemIndex = 0, int endItemIndex = -1)
        {
            // Once edit mode is prepared with a valid range, the call returns true at once. New
            // group or item arguments are then ignored until ExitEditMode clears the preparation.
            if (editModePrepared && editModeRangeStart >= 0 && editModeRangeEnd >= 0)
            {
                return true;
            }

            // -1 means through the group's last item, and an empty group discards the range and
            // fails. An unknown group makes the GroupItemCount lookup throw KeyNotFoundException.
            if (endItemIndex == -1)
            {
                if (GroupItemCount[groupIndex] > 0)
                {
                    endItemIndex = GroupItemCount[groupIndex] - 1;
                }
                else
                {
                    DiscardEditMode();
                    return false;
                }
            }

            // Either end failing conversion clears the range and returns false. As elsewhere, an
            // item index past the group's end maps to the next group's first item.
            if (ConvertLinearIndex(out int startLinearIndex, groupIndex, startItemIndex))
            {
                editModeRangeStart = startLinearIndex;
            }
            else
            {
                DiscardEditMode();
                return false;
            }

            if (ConvertLinearIndex(out int endLinearIndex, groupIndex, endItemIndex))
            {
                editModeRangeEnd = endLinearIndex;
            }
            else
            {
                DiscardEditMode();
                return false;
            }

            // EDIT_MODE_PREPARE carries the range and EditModeOpacity as they are now, so changing
            // EditModeOpacity later does not affect this preparation.
            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.EDIT_MODE_PREPARE, editModeStartIndex = editModeRangeStart, editModeEndIndex = editModeRangeEnd, editModeOpacity = EditModeOpacity };
            scrollableView.PutRenderEvent(eventinfo);
            FluxExLogger.DebugP("Send EDIT_MODE_PREPARE start[%d1] end[%d2]", editModeRangeStart, editModeRangeEnd);

            // While edit mode is prepared, UpdateMouseArrow hides the mouse arrows.
            editModePrepared = true;
            UpdateRendering(100);
            return true;
        }

        private void DiscardEditMode()
        {
            // Leaves editModePrepared as it is. With the range at -1, a later PrepareEditMode runs
            // its checks again instead of returning early.
            editModeRangeStart = -1;
            editModeRangeEnd = -1;
            editModeEnabled = false;
        }

        public void EnterEditMode(int groupIndex, int startItemIndex = 0, int endItemIndex = -1)
        {
            // Entering twice is ignored. The group and item arguments matter only when no
            // PrepareEditMode has run yet.
            if (editModeEnabled)
            {
                return;
            }

            if (!editModePrepared)
            {
                if (!PrepareEditMode(groupIndex, startItemIndex, endItemIndex))
                {
                    DiscardEditMode();
                    FluxExLogger.ErrorP("EditMode index was wrong >>> EnterEditMode was canceled automatically");
                    return;
                }
            }

            // Mouse arrows are hidden and the focus index is saved, so ExitEditMode(false) can put
            // the item back there.
            HideMouseArrow();
            editModeEnabled = true;
            backupFocusIndex = scrollableView.CurrentFocusIndex;
            this.EditModeArrowController.EditItemRangeStart = editModeRangeStart;
            this.EditModeArrowController.EditItemRangeEnd = editModeRangeEnd;

            var focusedComp = MAIN.NItems.ElementAtOrDefault(scrollableView.CurrentFocusIndex)?.comp;
            // Edit mode needs the focused item inside the range and with a view. On failure only
            // editModeEnabled is reset: the preparation stays, so ExitEditMode is still needed to
            // send EDIT_MODE_END.
            if (!(scrollableView.CurrentFocusIndex >= editModeRangeStart && scrollableView.CurrentFocusIndex <= editModeRangeEnd) || focusedComp == null)
            {
                editModeEnabled = false;
                FluxExLogger.DebugP("Return false start[%d1] end[%d2]", editModeRangeStart, editModeRangeEnd);
                return;
            }

            // The moved item is raised above its neighbours, and the arrow controller attaches the
            // prev and next arrows to it.
            focusedComp.RaiseToTop();
            this.EditModeArrowController.AttachArrows(focusedComp, scrollableView.CurrentFocusIndex);

            // Release the touched state of all items.
            var items = new List<NListItem>(MAIN.NItems);
            // OnTouchDetected ignores touches while in edit mode, so an item pressed at this
            // moment would never get its Up. Clearing Touched on every item view keeps any view
            // from staying pressed. The loop walks a copy of NItems.
            foreach (var item in items)
            {
                if (item.comp != null && item.comp.Touched)
                {
                    item.comp.Touched = false;
                }
            }

            // EDIT_MODE_START carries the group, the saved focus index and the focused item's gap
            // in pixels.
            var eventinfo = new RenderEvent
            {
                requestType = RenderEvent.EType.EDIT_MODE_START,
                indexGroup = groupIndex,
                linearIndex = backupFocusIndex,
                editModeGap = DisplayMetrics.Instance.UnitToPixel(this.EditModeArrowController.EditModeFocusedItemUnitGap)
            };
            scrollableView.PutRenderEvent(eventinfo);
            FluxExLogger.DebugP("Send EDIT_MODE_START start[%d1] end[%d2]", editModeRangeStart, editModeRangeEnd);

            // With auto exit on, a window-level touch interceptor ends edit mode when a touch
            // lands outside the arrows and the moved item. ExitEditMode reads the same flag again,
            // so the flag must not change in between or the handler is not removed.
            if (AutoEditModeExitEnabled)
            {
                if (scrollableView.window != null)
                {
                    FluxExLogger.DebugP("Added InterceptTouchEvent callback");
                    scrollableView.window.InterceptTouchEvent += OnWindowInterceptTouchEvent;
                }
            }
        }

        public void ExitEditMode(bool submit = true)
        {
            // Nothing to do when edit mode is neither entered nor prepared. A prepared-only state
            // still falls through to send EDIT_MODE_END and reset.
            if (!editModeEnabled && !editModePrepared)
            {
                return;
            }

            // Window interception and the saved focus exist only for an entered edit mode.
            if (editModeEnabled)
            {
                if (AutoEditModeExitEnabled)
                {
                    if (scrollableView.window != null)
                    {
                        FluxExLogger.DebugP("Removed InterceptTouchEvent callback");
                        scrollableView.window.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
                    }
                }

                // Submitting keeps the new order and forgets the saved focus.
                if (submit)
                {
                    backupFocusIndex = -1;
                }
                else
                {
                    // Move the item back to the position it had when edit mode was entered.
                    ConvertMultigroupIndex(backupFocusIndex, out var backupGroupIndex, out var backupItemIndex);
                    // Cancelling moves the item from its current item index back to the saved one.
                    // If the item was entered at 2 and now sits at 4, NotifiedMoveData(g, 4, 2)
                    // reorders NItems and the renderer, the bridge is told the same move, and
                    // focus returns to 2. NotifiedMoveData also refocuses, because edit mode is
                    // still on at this point.
                    ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out var currentGroupIndex, out var currentItemIndex);
                    NotifiedMoveData(currentGroupIndex, currentItemIndex, backupItemIndex);
                    ownBridge.OnItemMoved(backupGroupIndex, currentItemIndex, backupItemIndex);
                    UpdateFocus(backupFocusIndex);
                }
            }

            // EDIT_MODE_END is sent for both entered and prepared-only states before the flags are
            // cleared.
            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.EDIT_MODE_END };
            scrollableView.PutRenderEvent(eventinfo);

            editModeRangeStart = -1;
            editModeRangeEnd = -1;
            editModeEnabled = false;
            // The property getter creates the arrow controller if none exists, so detaching works
            // even when edit mode never started.
            this.EditModeArrowController.DetachArrows();
            editModePrepared = false;
        }

        /// <summary>
        /// The ItemFocusScaleValue property.
        /// </summary>
        /// <value>Value of ItemFocusScaleValue.</value>
        public float ItemFocusScaleValue
        {
            get
            {
                return scrollableView.FocusedScale;
            }
            set
            {
                scrollableView.FocusedScale = value;
            }
        }

        /// <summary>
        /// The ItemEditModeSelectedScale property.
        /// </summary>
        /// <value>Value of ItemEditModeSelectedScale</value>
        public float ItemEditModeSelectedScale
        {
            get
            {
                return scrollableView.EditModeSelectedScale;
            }
            set
            {
                scrollableView.EditModeSelectedScale = value;
            }
        }

        /// <summary>
        /// Gets or sets editModeArrowPrev.
        /// </summary>
        public Component EditModeArrowPrev
        {
            get
            {
                return this.EditModeArrowController.EditModeArrowPrev;
            }
            set
            {
                this.EditModeArrowController.EditModeArrowPrev = value;
            }
        }

        /// <summary>
        /// Gets or sets editModeArrowNext.
        /// </summary>
        public Component EditModeArrowNext
        {
            get
            {
                return this.EditModeArrowController.EditModeArrowNext;
            }
            set
            {
                this.EditModeArrowController.EditModeArrowNext = value;
            }
        }

        /// <summary>
        /// The EditModeFocusedItemUnitGap property. (supported start from tizen 6.5)
        /// </summary>
        /// <value>Value of EditModeFocusedItemUnitGap</value>
        public int EditModeFocusedItemUnitGap
        {
            get
            {
                return this.EditModeArrowController.EditModeFocusedItemUnitGap;
            }
            set
            {
                this.EditModeArrowController.EditModeFocusedItemUnitGap = value;
            }
        }

        public int EditModeIndicatorUnitGap
        {
            get
            {
                return this.EditModeArrowController.EditModeIndicatorUnitGap;
            }
            set
            {

                this.EditModeArrowController.EditModeIndicatorUnitGap = value;
            }
        }

        /// <summary>
        /// The list unit padding property.
        /// </summary>
        /// <value>[ExtentsType value]</value>
        /// <since_tizen> 7 </since_tizen>
        public Extents UnitPadding
        {
            get
            {
                return listUnitPadding;
            }
            set
            {
                // The Extents object is stored as given, and each side is converted to pixels once
                // here. Start becomes Left and End becomes Right, and NeedUpdate asks the
                // ScrollableView to lay out again.
                listUnitPadding = value;
                // If the padding is updated dynamically, left and right will be updated at the following code.
                scrollableView.ListPadding.Left = DisplayMetrics.Instance.UnitToPixel(listUnitPadding.Start);
                scrollableView.ListPadding.Right = DisplayMetrics.Instance.UnitToPixel(listUnitPadding.End);
                scrollableView.ListPadding.Top = DisplayMetrics.Instance.UnitToPixel(listUnitPadding.Top);
                scrollableView.ListPadding.Bottom = DisplayMetrics.Instance.UnitToPixel(listUnitPadding.Bottom);
                scrollableView.NeedUpdate = true;
            }
        }

        private Action<int, int> landingFinished = null;
        /// <summary>
        /// Read only when PrepareEditMode builds EDIT_MODE_PREPARE.
        /// </summary>
        public float EditModeOpacity { get; set; } = 1.0f;
        /// <summary>
        /// Checked in both EnterEditMode and ExitEditMode, to add and remove the window touch
        /// interceptor.
        /// </summary>
        public bool AutoEditModeExitEnabled { get; set; } = true;

        /// <summary>
        /// Used to focus position in Init.
        /// </summary>
        private int initGroupIndex = 0;
        /// <summary>
        /// Together with initGroupIndex, the focus position applied after binding. RestoreListInfo
        /// and InitListPosition load both from the bridge's ListInfo.
        /// </summary>
        private int initItemIndex = 0;

        /// <summary>
        /// 1x1 view handed to RenderingBehaviorManager by UpdateRendering to keep frames coming for
        /// a duration; Dispose detaches and disposes it.
        /// </summary>
        private Component renderRequestView = new Component();

        // Cached Item-count information about each group
        private Dictionary<int, int> GroupItemCount = null;
        /// <summary>
        /// Set only by the bulk UpdateItemsCount from the bridge; the per-group overload changes
        /// GroupItemCount and totalItemCount but not this. GroupItemCount stays null until the
        /// first bind.
        /// </summary>
        private int groupCount = 0;
        /// <summary>
        /// Sum of the cached group counts. UpdateFocus clamps to totalItemCount - 1, and
        /// ConvertMultigroupIndex rejects indexes at or above it.
        /// </summary>
        private int totalItemCount = 0;

        /// <summary>
        /// "List" is a main component of List container.
        /// The main body of process.
        /// </summary>
        private NListBridge ownBridge = null;

        /// <summary>
        /// Concurrent queue that the ScrollableView fills through PutEventAction. ProcessEvent
        /// drains it into listM2M, and ClearEvent drops everything in it.
        /// </summary>
        private readonly ConcurrentQueue<MainEvent> queueR2M = new ConcurrentQueue<MainEvent>();
        /// <summary>
        /// Staging list for ProcessEvent; bind events left when the 300 ms budget runs out stay
        /// here for the next call.
        /// </summary>
        private readonly List<MainEvent> listM2M = new List<MainEvent>();

        /// <summary>
        /// Per-list pool of item views keyed by view type, with its size taken from ListInfo. When
        /// LocalPush refuses a view, the bridge destroys it.
        /// </summary>
        private readonly Recycler localRecycler = new Recycler(Recycler.RecyclerType.ItemView);
        /// <summary>
        /// Per-list pool of group title views, keyed by the bridge's title type.
        /// </summary>
        private readonly Recycler titleTextRecycler = new Recycler(Recycler.RecyclerType.GroupTitle);

        private Extents listUnitPadding = new Extents(0, 0, 0, 0);

        /// <summary>
        /// Created in Initialize and set to null by Dispose. Most members use it without a null
        /// check, so they need a list that is not disposed.
        /// </summary>
        private ScrollableView scrollableView = null;
        private bool editModeEnabled = false;

        /// <summary>
        /// This field is saved data to back up the focus position
        /// when entering and exiting edit mode.
        /// </summary>
        private int backupFocusIndex = -1;

        /// <summary>
        /// Field to save from / to index to be the area that enables
        /// item selection with the left and right keys in edit mode.
        /// </summary>
        private int editModeRangeStart = -1;
        /// <summary>
        /// -1 at both ends means no range; start and end are linear indexes inside one group.
        /// </summary>
        private int editModeRangeEnd = -1;
        /// <summary>
        /// True from a successful PrepareEditMode until ExitEditMode, whether or not EnterEditMode
        /// followed.
        /// </summary>
        private bool editModePrepared = false;
        /// <summary>
        /// Built lazily through the EditModeArrowController property; code that must not create it
        /// reads this field directly.
        /// </summary>
        private EditModeArrowController editModeArrowController = null;

        /// <summary>
        /// This optin is for prevent unnecessary calls of OnFocusInternal.
        /// In touch mode, focus is moved before touch release timing.
        /// We already have moved focus to touch moved to focus view.
        /// There is no reason to handle OnfocusInternal.
        /// </summary>
        private bool needToMoveInFocus = false;

        /// <summary>
        /// Main-thread model. NItems is index-aligned with linear item indexes, each entry holding
        /// uid, type, view, and bind and focus flags. GroupItems maps a group index to its title
        /// and divider, and renderUID tags the current binding.
        /// </summary>
        private readonly MainThreadItems MAIN = new MainThreadItems();

        /// <summary>
        /// Decides item visibility for the four Get*VisibleItemIndex methods; set to null in
        /// Dispose.
        /// </summary>
        private IVisibilityChecker visibilityChecker = new ListHVisibilityChecker();
        /// <summary>
        /// Fires once after a short or refused flick, because its tick returns false.
        /// </summary>
        private Tizen.NUI.Timer panGestureFinishedTimer = new Tizen.NUI.Timer(100);
        /// <summary>
        /// Null means no limit; SetFocusableRange sets both as linear indexes.
        /// </summary>
        private int? focusableFromIndex = null;
        private int? focusableToIndex = null;

        private readonly static int tmp = debugIndex;
        /// <summary>
        /// Instance counter used only to give each list a distinct Name.
        /// </summary>
        private static int debugIndex = 0;
        /// <summary>
        /// Always false here, so removed or replaced views go to the local recycler; the global
        /// Recycler is still tried when a view is needed.
        /// </summary>
        private readonly bool GlobalRecyclerEnabled = false;
        /// <summary>
        /// Shared by all lists. GetUID pre-increments it, so uids are distinct across lists and the
        /// first one is 100001.
        /// </summary>
        private static int g_uid = 100000;

        /// <summary>
        /// Field for flick without user deceleration control
        /// </summary>
        private bool enableWheelScroll = false;
        /// <summary>
        /// Set to Started when a pan starts and back to Finished when it ends; Continuing does not
        /// change it. The focus handlers read it to detect a focus change during a drag.
        /// </summary>
        private Tizen.NUI.Gesture.StateType LastGestureStateType = Gesture.StateType.Finished;

        /// <summary>
        /// Indicates the flick speed:ScreenDisplacement etc.
        /// The duration and displaceMento follows various effects and actual behaviors.
        /// </summary>
        private static readonly (int, uint) FlickSpecForMouse = (50, 750);
        /// <summary>
        /// (multiplier, duration) for flicks from a touch source; the mouse pair above is smaller.
        /// CalculateFlickAmountAndDuration multiplies the pan velocity by the first value: a
        /// velocity of 2 gives 100 pixels over 750 for a mouse and 400 over 2000 for touch.
        /// </summary>
        private static readonly (int, uint) FlickSpecForTouch = (200, 2000);

        /// <summary>
        /// Computed by CheckArrowState from the focus position, and passed to MouseArrow inverted
        /// as disabled flags.
        /// </summary>
        private bool prevArrowVis = false;
        private bool nextArrowVis = true;
        /// <summary>
        /// True while the pointer is outside the list. It hides the arrows in UpdateMouseArrow and
        /// blocks offset updates.
        /// </summary>
        private bool hoverLeaved = true;

        /// <summary>
        /// Initialize NList.
        /// </summary>
        /// <since_tizen> 10 </since_tizen>
        public NList(string preset = "P_NListH_01", NListBridge bridge = null) : base(preset)
        {
            // The views and the ScrollableView must exist before binding, because BindBridge
            // resets and fills the ScrollableView.
            Initialize(LoopMode.OFF);
            BindBridge(bridge);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NList"/> class.
        /// </summary>
        /// <param name="mode">[OFF/AUTO]</param>
        /// <since_tizen> 10 </since_tizen>
        public NList(LoopMode mode, string preset = "P_NListH_01", NListBridge bridge = null) : base(preset)
        {
            Initialize(mode);
            BindBridge(bridge);
        }


        /// <summary>
        /// Detaches the bridge and returns it so it can be bound again later; returns null when
        /// none is bound.
        /// </summary>
        public NListBridge UnbindBridge()
        {

            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("[RECYCLER] UNBIND BRIDGE Name [%s1] Bridge is null", Name);
                return null;
            }
            // Bumping renderUID first makes ProcessEvent drop any MainEvent queued for this
            // binding.
            MAIN.renderUID++;

            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.UNBIND_BRIDGE };
            scrollableView.PutRenderEvent(eventinfo);

            // Unsubscribe the events subscribed by NList
            ownBridge.nListTouchGestureDetector.TapDetected -= OnTapGestureDetector;
            ownBridge.nListTouchGestureDetector.LongPressDetected -= OnLongPressGestureDetector;
            ownBridge.nListTouchGestureDetector.TouchDetected -= OnTouchDetected;

            FluxExLogger.ErrorP("UnbindBridge %s1 renderCallback.UpdateDelegator = null", Name);

            ownBridge.ItemEvent -= OnItemEvent;

            // The renderer is disconnected and queued events are dropped before the item views are
            // released.
            scrollableView.DisconnectRenderer();

            ClearEvent();
            FluxExLogger.InfoP("UnbindBridge : %s1", Name);

            NListBridge ret = null;
            FluxExLogger.DebugP("MODIFY UnbindBridge 1");
            // Every item view goes back through UnbindComponentUID with isRemove true, which also
            // unbinds the title of any group counted at one item or fewer. The loop walks a copy
            // of NItems.
            var tmp = new List<NListItem>(MAIN.NItems);
            foreach (var item in tmp)
            {
                if (item.comp == null) continue;
                UnbindComponentUID(item.uid, true);
            }

            // The local pools drop what they hold for this bridge, and then the titles and
            // dividers of all groups are released.
            localRecycler.LocalBridgeClear(ownBridge);
            FluxExLogger.DebugP("MODIFY UnbindBridge 2");

            foreach (var item in MAIN.GroupItems)
            {
                UnbindGroupTitle(item.Key, false);
                UnbindGroupDivider(item.Key);
            }
            MAIN.GroupItems.Clear();

            titleTextRecycler.LocalBridgeClear(ownBridge);

            SaveListInfo();

            // SizeChanged is cleared so the bridge stops calling SizeChangedCallback.
            ownBridge.SizeChanged = null;
            ret = ownBridge;
            ownBridge = null;
            FluxExLogger.DebugP("[RECYCLER] UNBIND BRIDGE Name [%s1] Make Own Bridge is null ",Name);

            return ret;
        }

        public void BindBridge(NListBridge bridge)
        {
            FluxExLogger.DebugP("BindBridge : %s1", this.Name);
            // Null or the same bridge is a no-op. For a different bridge, RestoreListInfo runs
            // first and resets the ScrollableView; a bridge that is still bound then makes this
            // throw.
            if (bridge == null || ownBridge == bridge)
            {
                FluxExLogger.DebugP("[NList] Name [%s1] Same Bridge was binded return !! %d1", Name, bridge == null ? -1 : bridge.GetHashCode());
                return;
            }
            FluxExLogger.DebugP("[NList] BindBridge START ");
            // A new renderUID invalidates MainEvents queued for any earlier binding.
            MAIN.renderUID++;
            FluxExLogger.DebugP("BindBridge bridge");
            RestoreListInfo(bridge);

            if (ownBridge != null) throw new Exception("Please check this ");
            ownBridge = bridge;
            ownBridge.ID = ID;
            // The bridge learns the list's ID and reports item view size changes through
            // SizeChangedCallback.
            ownBridge.SizeChanged = SizeChangedCallback;

            // Subscribe for ListBridge events.
            ownBridge.ItemEvent += OnItemEvent;

            // Register event subscription in advance for later use.
            // However, this subscription acts only when NList is focused.
            ownBridge.nListTouchGestureDetector.TapDetected += OnTapGestureDetector;
            ownBridge.nListTouchGestureDetector.LongPressDetected += OnLongPressGestureDetector;
            ownBridge.nListTouchGestureDetector.TouchDetected += OnTouchDetected;

            // Items are rebuilt from the bridge counts before the initial focus from ListInfo is
            // applied.
            RebindItems();
            SetFocusTo(initGroupIndex, initItemIndex);
        }

        /// <summary>
        /// Reset NList values before setting new focus.
        /// The focus moves accordingly when new data is inputted.
        /// </summary>
        public void InitListPosition()
        {
            // The scroll position resets first, and the initial indexes are then reread from
            // ListInfo when a bridge is bound. SetFocusTo does nothing if that index is already
            // focused.
            if (scrollableView != null)
            {
                scrollableView.InitScrollPosition();
            }

            if (ownBridge != null)
            {
                initGroupIndex = ownBridge.ListInfo.InitGroupIndex;
                initItemIndex = ownBridge.ListInfo.InitItemIndex;
            }

            SetFocusTo(initGroupIndex, initItemIndex);
        }

        /// <summary>
        /// Gets or sets the ExpandingClippingArea property.
        /// When some parts of the list needed to be unclipped such as morphing, use this values to provide the area that needs to be expanded.
        /// </summary>
        /// <value>[Clipping Area]</value>
        public ClippingArea ExpandingClippingArea
        {
            get
            {
                // The first read creates a Fixed area with zero extents, so UpdateLayout always
                // has one to apply.
                if (expandingClippingArea == null)
                    expandingClippingArea = new ClippingArea {ExpandingType = "Fixed", ClippingUnitArea = new Extents(0, 0, 0, 0)};
                return expandingClippingArea;
            }
            set => expandingClippingArea = value;
        }

        /// <summary>
        /// A direction change relays out the list, retargets the edit arrows and informs the
        /// renderer.
        /// </summary>
        internal override void UIDirectionChanged(object sender, FluxView.DirectionChangedEventArgs e)
        {
            ApplyUIDirection();
        }

        /// <summary>
        /// Morphing can be played.
        /// </summary>
        /// <param name="unitSizeWidth"> width of unitSizeWidth </param>
        /// <param name="unitSizeHeight"> height of unitSizeWidth </param>
        public void PlayMorphing(int? unitSizeWidth, int? unitSizeHeight)
        {
            // Morphing needs at least one size, and a null side is sent as -1. The UPDATE event
            // targets the focused linear index, and rendering is kept up for 4000.
            if(unitSizeWidth ==null && unitSizeHeight == null) { return; }
            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.UPDATE };
            eventinfo.linearIndex = scrollableView.CurrentFocusIndex;
            eventinfo.update.width = unitSizeWidth == null ? -1 : DisplayMetrics.Instance.UnitToPixel(unitSizeWidth.Value);
            eventinfo.update.height = unitSizeHeight == null ? -1 : DisplayMetrics.Instance.UnitToPixel(unitSizeHeight.Value);
            eventinfo.update.morphingOn = true;

            scrollableView.isDirty = true;
            scrollableView.PutRenderEvent(eventinfo);

            this.UpdateRendering(4000);
        }

        public void AttachToFocusView(ComponentBase attachingView)
        {
            if (attachingView != null)
            {
                // PositionUsesPivotPoint is set even when no focus-following view exists, as after
                // Dispose.
                attachingView.PositionUsesPivotPoint = true;
                focusFollowingView?.Attach(attachingView);
            }
        }

        public void DetachFromFocusView(ComponentBase attachingView)
        {
            if (attachingView != null)
            {
                focusFollowingView?.Detach(attachingView);
            }
        }

        private void ClearItems()
        {
            // An empty item list returns before titles, dividers or RESET_ITEMS are touched.
            if (MAIN.NItems.Count == 0) return;

            foreach (var item in MAIN.GroupItems)
            {
                UnbindGroupTitle(item.Key, false);
                UnbindGroupDivider(item.Key);
            }
            MAIN.GroupItems.Clear();

            // Focused views lose focus before release. UnbindComponentUID with isRemove true then
            // hides, detaches and pools or destroys each view, using the group counts still cached
            // from before the reset.
            foreach (var item in MAIN.NItems)
            {
                if (item != null && item.comp != null)
                {
                    if (item.comp.Focused)
                    {
                        FluxExLogger.DebugP("[KILLFOCUS] KillFocus is called Comp ID [%d1]", item.comp.ID);
                        item.comp.KillFocus();
                    }

                    UnbindComponentUID(item.uid, true);
                }
            }
            MAIN.NItems.Clear();

            // RESET_ITEMS carries the current renderUID.
            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.RESET_ITEMS };
            eventinfo.bridge.renderUID = MAIN.renderUID;
            scrollableView.PutRenderEvent(eventinfo);
        }

        /// <summary>
        /// Rebuilding all items helps creating new list because
        /// rebuilding item information should be processed
        /// whenever new items are bound to list.
        /// </summary>
        private void RebindItems()
        {
            // Idle events queued for this list, such as delayed title size updates, are cleared
            // first. ClearItems must run before UpdateItemsCount, because unbinding still reads
            // the old group counts.
            EventManager.ClearIdleEvents(ID);

            ClearItems();

            // create items
            UpdateItemsCount();
            InitializeItem();

            // BIND_BRIDGE, stamped with the current renderUID, follows the INSERT events that
            // InitializeItem sent.
            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.BIND_BRIDGE };
            eventinfo.bridge.renderUID = MAIN.renderUID;
            scrollableView.PutRenderEvent(eventinfo);
        }

        /// <summary>
        /// Save list info before unbinding.
        /// </summary>
        private void SaveListInfo()
        {
        }

        /// <summary>
        /// This function should be called after super.Init function is called.
        /// </summary>
        /// <param name="bridge"> Adapter to interworking between common part and customized part </param>
        private void RestoreListInfo(NListBridge bridge)
        {
            // Throws for a bridge without ListInfo. Otherwise it rebuilds the render core,
            // reconnects the renderer, and copies the focus, scroll, pushback and recycler
            // settings from ListInfo.
            if (bridge == null || bridge.ListInfo == null)
            {
                throw new Exception("bridge is abnormal");
            }

            FluxExLogger.InfoP("%s1 scrollableView.CurrentFocusIndex [%d1]", Name, scrollableView.CurrentFocusIndex);
            scrollableView.ResetRenderCore();
            scrollableView.ConnectRenderer();

            // Reset the values of list.
            localRecycler.LocalRecyclerCacheSize = bridge.ListInfo.LocalRecyclerCacheSize;
            scrollableView.FixedFocus = bridge.ListInfo.FixedFocus;
            scrollableView.ScrollDuration = (uint)bridge.ListInfo.MoveDurationTime;
            scrollableView.PushbackEnabled = bridge.ListInfo.PushBackEnabled;
            scrollableView.useLocalRecycler = bridge.ListInfo.UseLocalRecycler;

            // Set initial values
            initGroupIndex = bridge.ListInfo.InitGroupIndex;
            initItemIndex = bridge.ListInfo.InitItemIndex;
        }

        /// <summary>
        /// Hook given to the ScrollableView as PutEventAction; it only enqueues, and ProcessEvent
        /// does the work.
        /// </summary>
        private void PutMainEvent(MainEvent e)
        {
            queueR2M.Enqueue(e);
        }

        private void Initialize(LoopMode loopMode)
        {
            // Each instance gets a debug name from a static counter.
            Name = $"(DBG {debugIndex++})";

            EventManager.Initialize();

            // View tree: the list holds clipRoot, and clipRoot holds viewArea. viewArea holds
            // titleArea plus the attached ScrollableView and renderRequestView, and the
            // ScrollableView holds focusFollowingView.
            clipRoot = new ComponentBase() { Name = "clipRoot" };
            Add(clipRoot);

            viewArea = new ComponentBase {Name = "viewArea"};
            clipRoot.Add(viewArea);

            // Create nuiScrollableView
            titleArea = new ComponentBase() { Name = "NListTitleArea!!" };
            viewArea.Add(titleArea);

            // The ScrollableView calls back into ProcessEvent, PutMainEvent and OnFocusChanged;
            // Dispose clears these three hooks before disposing it.
            scrollableView = new ScrollableView(UIDirection)
            {
                ProcessEventAction = ProcessEvent,
                PutEventAction = PutMainEvent,
                FocusChangeAction = OnFocusChanged
            };
            scrollableView.AutoLoop = loopMode == LoopMode.AUTO;
            viewArea.Attach(scrollableView);

            // Create virtual view to follow the focus
            focusFollowingView = new ComponentBase() { Name = "FocusFollowingView" };
            focusFollowingView.UnitSizeWidth = 1;
            focusFollowingView.UnitSizeHeight = 1;
            focusFollowingView.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            focusFollowingView.PivotPoint = Tizen.NUI.ParentOrigin.Center;
            scrollableView.Attach(focusFollowingView);

            scrollableView.FollowComponentID = focusFollowingView.ID;

            renderRequestView.SizeWidth = 1;
            renderRequestView.SizeHeight = 1;
            viewArea.Attach(renderRequestView);

            Focusable = true;

            // The first five handlers here are removed again in Dispose.
            FocusGained += RTList_FocusGained;
            FocusLost += RTList_FocusLost;
            KeyEvent += ItemKeyEvent;
            Execute += OnTileExecute;
            LongPressExecute += OnTileLongPressExecute;
            AddedToWindow += OnAddedToWindow;
            RemovedFromWindow += OnRemovedFromWindow;

            // Pan gestures are detected on the whole list, horizontally only.
            panGestureDetector = new PanGestureDetector();
            panGestureDetector.Detected += OnPanGestureDetected;
            panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
            panGestureDetector.Attach(this);

            panGestureFinishedTimer.Tick += OnPanGestureFinishedTimerTick;

            HoverEvent += OnHovered;

            // Indicate that this item needs the leave event for mouse arrow operation.
            LeaveRequired = true;
        }

        private bool OnHovered(object source, View.HoverEventArgs e)
        {
            // Reads only the first point. Leave and Interrupted hide the arrows, while Started,
            // Finished and Motion show or update them. Returning false lets other handlers see the
            // hover too.
            var state = e.Hover.GetState(0);
            switch (state)
            {
                case PointStateType.Leave:
                case PointStateType.Interrupted:
                    // In this case, LeaveEvent does not occur.
                    hoverLeaved = true;
                    HideMouseArrow();
                    break;
                case PointStateType.Started:
                case PointStateType.Finished:
                case PointStateType.Motion:
                    hoverLeaved = false;
                    UpdateMouseArrow();
                    break;
            }

            return false;
        }

        private void UpdateMouseArrow()
        {
            if (!EnableMouseArrow) return;

            // Arrows hide for one item without fixed focus, for no items, while edit mode is
            // entered or prepared, while the pointer is outside, or when all pages fit the
            // container without fixed focus. && binds before ||, so each fixed-focus test applies
            // only to its own line. With a 1920-pixel container, 1500 pixels of pages and no fixed
            // focus, the arrows hide.
            bool isHideCondition =
                // not fixed focus && total one item
                // not fixed focus && total page size is not more than list width
                !scrollableView.FixedFocus && totalItemCount == 1 ||
                totalItemCount == 0 ||
                EditModeEnabled || editModePrepared ||
                hoverLeaved ||
                !scrollableView.FixedFocus && scrollableView.ContainerPixelWidth >= scrollableView.TotalPageWidth;

            if (isHideCondition)
            {
                HideMouseArrow();
            }
            else
            {
                ShowMouseArrow();
            }
        }

        private void HideMouseArrow()
        {
            // MouseArrow is a shared singleton; this acts only when CheckAvailable accepts this
            // list's clipRoot ID.
            if (!MouseArrow.CheckAvailable(clipRoot.ID)) return;

            MouseArrow.Instance.HideWithAnimation();
        }

        private void ShowMouseArrow()
        {
            if (!EnableMouseArrow && totalItemCount == 0) return;

            // This actually applies DisabledColorChip to MouseArrow.front property.
            // Refer to the as-supplied list mouse arrow.spec the key name is disabled_colorchip
            MouseArrow.Instance.SetDisabledProperty(!prevArrowVis, !nextArrowVis);

            // A different or missing previous parent means the arrow is not set up for this list.
            // It is reset to this clipRoot with this list's callbacks and offsets, then shown.
            if (MouseArrow.Instance.PreParent == null || MouseArrow.Instance.PreParent.ID != clipRoot.ID)
            {
                GetMouseArrowOffset(out float mouseArrowOffsetX, out float mouseArrowOffsetY);

                MouseArrow.Instance.ResetInfo(clipRoot, OnMouseArrowExecute, OnMouseCursorHiddenEvent, mouseArrowOffsetX, mouseArrowOffsetY, MouseArrowType.List);

                MouseArrow.Instance.ShowWithAnimation();
                MouseArrow.Instance.UpdateLayout();
            }
            else
            {
                // If the arrow is already visible, only the offsets change, and only while
                // hovered. If it is hidden, the offsets are updated and it is shown.
                if (MouseArrow.Instance.IsVisible)
                {
                    // Only size and location need to be updated if already visible.
                    // No need to update if we are mouseover an empty space, because the mouse arrow is not updating in that case.
                    if (!hoverLeaved)
                    {
                        GetMouseArrowOffset(out float mouseArrowOffsetX, out float mouseArrowOffsetY);
                        MouseArrow.Instance.UpdateOffset(mouseArrowOffsetX, mouseArrowOffsetY);
                        MouseArrow.Instance.UpdateLayout();
                    }
                }
                else
                {
                    GetMouseArrowOffset(out float mouseArrowOffsetX, out float mouseArrowOffsetY);
                    MouseArrow.Instance.UpdateOffset(mouseArrowOffsetX, mouseArrowOffsetY);
                    MouseArrow.Instance.UpdateLayout();
                    MouseArrow.Instance.ShowWithAnimation();
                }
            }
        }

        private void DestroyMouseArrow()
        {
            // Cleaning the shared arrow's info frees it for another list.
            if (!MouseArrow.CheckAvailable(clipRoot.ID)) return;

            // This allows other lists to create their mouse arrows during transition.
            MouseArrow.Instance.CleanInfo();
        }

        private void GetMouseArrowOffset(out float offsetX, out float offsetY)
        {
            // X always stays 0; Y is computed only when CheckAvailable accepts this list.
            offsetX = 0;
            offsetY = 0;

            if (!MouseArrow.CheckAvailable(clipRoot.ID)) return;

            // Item height in units comes from the first item's view, else the focused item's view,
            // else the bridge's expected size for (0, 0), else viewArea's height.
            int itemHeight;
            if (totalItemCount == 0 || ownBridge == null)
            {
                itemHeight = viewArea.UnitSizeHeight;
            }
            else
            {
                var comp = MAIN.NItems.ElementAtOrDefault(0)?.comp;
                if (comp == null)
                {
                    comp = MAIN.NItems.ElementAtOrDefault(scrollableView.CurrentFocusIndex)?.comp;
                }

                if (comp == null)
                {
                    itemHeight = ownBridge.ExpectedItemUnitSize(0, 0)?.Height ?? viewArea.UnitSizeHeight;
                }
                else
                {
                    itemHeight = comp.UnitSizeHeight;
                }
            }

            // Centres the arrow on the first item row below the top padding. If viewArea is at 0,
            // the padding is 0, the item height converts to 300 pixels and the arrow is 60 pixels
            // high, offsetY is 150 - 30 = 120.
            float itemCenterY = viewArea.PositionY + DisplayMetrics.Instance.UnitToPixel(listUnitPadding.Top) + DisplayMetrics.Instance.UnitToPixel(itemHeight) / 2;
            offsetY = itemCenterY - (MouseArrow.Instance.SizeHeight / 2);
        }

        /// <summary>
        /// The pointer being hidden ends any arrow long-press repeat.
        /// </summary>
        private void OnMouseCursorHiddenEvent(object sender, EventArgs e)
        {
            StopLongPressMode();
        }

        private void OnMouseArrowExecute(object sender, MouseArrowExecuteEventArgs e)
        {
            // Arrow use takes focus for the list first, so moves and focus events apply as they do
            // for key input.
            if (!HasFocus())
            {
                FocusManager.Instance.SetCurrentFocusView(this);
            }

            MouseArrowItemType type = e.MouseArrowItemType;

            switch (e.MouseArrowEventType)
            {
                case MouseArrowEventType.None:
                    break;

                case MouseArrowEventType.Click:
                    ProcessMouseArrowClick(type);
                    break;

                case MouseArrowEventType.Scroll:
                    // Move to page instead of list item on mouse scroll.
                    if (type == MouseArrowItemType.Prev)
                    {
                        MovePreviousPage();
                    }
                    else
                    {
                        MoveNextPage();
                    }
                    break;

                // A long press starts an 80 ms repeat of the click; LongPressEnd or the pointer
                // being hidden stops it.
                case MouseArrowEventType.LongPress:
                    StartLongPressMode(e);
                    break;

                case MouseArrowEventType.LongPressEnd:
                    StopLongPressMode();
                    break;
            }
        }

        private void ProcessMouseArrowClick(MouseArrowItemType itemType)
        {
            string keyPressedName;
            // Prev maps to Left in LTR and to Right in RTL. ProcessDirectionKey swaps Left and
            // Right again when the ScrollableView is RTL, so when both directions match, Prev
            // lowers the focus index.
            if (itemType == MouseArrowItemType.Prev)
            {
                keyPressedName = UIDirection == UIDirection.LTR ? "Left" : "Right";
            }
            else
            {
                keyPressedName = UIDirection == UIDirection.LTR ? "Right" : "Left";
            }

            // The key result is ignored; the arrow states are recomputed from the new focus right
            // after.
            ProcessDirectionKey(keyPressedName);

            // Item navigation can also be done with arrow keys on the TV remote control.
            // Update the mouse arrow visibility every time the focus changes.
            CheckArrowState();
            // This actually applies DisabledColorChip to MouseArrow.front property.
            // Refer to the as-supplied list mouse arrow.spec the key name is disabled_colorchip
            MouseArrow.Instance.SetDisabledProperty(!prevArrowVis, !nextArrowVis);
        }

        private void StartLongPressMode(MouseArrowExecuteEventArgs e)
        {
            if (mouseArrowLongPressTimer == null)
            {
                // Created once; later long presses reuse the same timer.
                mouseArrowLongPressTimer = new Tizen.NUI.Timer(80);
                mouseArrowLongPressTimer.Tick += OnArrowLongPressTimerTick;
            }

            longPressArrowItemType = e.MouseArrowItemType;
            mouseArrowLongPressTimer.Start();
        }

        private void StopLongPressMode()
        {
            if (mouseArrowLongPressTimer != null)
            {
                mouseArrowLongPressTimer.Stop();
            }
        }

        /// <summary>
        /// Returning true keeps the timer repeating, so holding for one second gives about 12
        /// steps.
        /// </summary>
        private bool OnArrowLongPressTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            ProcessMouseArrowClick(longPressArrowItemType);
            return true;
        }

        private bool OnTouchDetected(Component component, View.TouchEventArgs e)
        {
            FluxExLogger.DebugP("[%d1] [%s1].[%s2] touch [%s3], %s4", ID, GetTypeName(), Name, e.Touch.GetState(0).ToString(), e.Touch.GetMouseButton(0).ToString());

            // Always returns true. Touches in edit mode, without a component or from a non-primary
            // button leave Touched unchanged; otherwise Down sets it and Up clears it.
            if (editModeEnabled || component == null || e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return true;
            }

            var state = e.Touch.GetState(0);
            if (state == PointStateType.Down)
            {
                component.Touched = true;
            }
            else if (state == PointStateType.Up)
            {
                component.Touched = false;
            }

            return true;
        }

        /// <summary>
        /// Focus changes started by the ScrollableView pass moveIn, so UpdateFocus does not skip
        /// them even when the index is unchanged.
        /// </summary>
        private void OnFocusChanged(int focusIndex)
        {
            UpdateFocus(focusIndex, moveOut: false, moveIn: true);
        }

        private bool OnPanGestureFinishedTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            // Runs once after a flick too short to scroll or a scroll that was refused: it ends
            // gesture mode and refocuses on a visible item.
            scrollableView.GestureScrollMode = false;
            SetFocusToClosestFromPrevious();
            return false;
        }

        /// <summary>
        /// Changes the current focus index to the closest item from previous focus index
        /// in the UI area of view area (not clipping area)
        /// </summary>
        private void SetFocusToClosestFromPrevious()
        {
            scrollableView.NeedUpdate = true;

            // Only fully visible items count; a negative checker result ends as -1.
            GetFirstAndLastVisibleItemLinearIndex(out var visibleBegin, out var visibleEnd);

            int groupIndex;

            // With fixed focus, the first fully visible item takes focus. Otherwise the previous
            // focus is clamped into the visible range: with items 5 to 9 visible, a previous focus
            // of 2 moves to 5, 12 moves to 9, and 7 stays.
            if (scrollableView.FixedFocus)
            {
                // No move, or failed to catch bounding item.
                if (visibleBegin == -1)
                {
                    scrollableView.ResetFocus();
                }
                else
                {
                    UpdateFocus(visibleBegin, moveOut: false, moveIn: true);
                }
            }
            else
            {
                var item = MAIN.NItems.ElementAtOrDefault(scrollableView.PreviousFocusIndex);
                if (item == null)
                {
                    scrollableView.ResetFocus();
                }
                else
                {
                    if (visibleBegin == -1 || visibleEnd == -1)
                    {
                        scrollableView.ResetFocus();
                    }
                    else
                    {
                        int target;
                        if (scrollableView.PreviousFocusIndex < visibleBegin)
                        {
                            target = visibleBegin;
                        }
                        else if (visibleEnd < scrollableView.PreviousFocusIndex)
                        {
                            target = visibleEnd;
                        }
                        else
                        {
                            target = scrollableView.PreviousFocusIndex;
                        }

                        UpdateFocus(target, moveOut: false, moveIn: true);
                    }
                }
            }

            if (ownBridge.GetGroupCount() == 1)
            {
                groupIndex = 0;
            }
            // Make invalid Index to correct Index. etc. groupIndex = 3, itemIndex = 3
            else
            {
                ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out groupIndex, out _);
                ConvertLinearIndex(out groupIndex, groupIndex, 0);  // needed for title
            }
            // Rendering is kept up so the new focus is drawn.
            UpdateRendering(1000);
        }

        /// <summary>
        /// There is item visibility check function <see cref="Component.IsVisible(bool)"/>.
        /// However, there are some cases such as landing and morphing issues because of transition.
        /// In that case, visible condition is different from real current condition.
        /// So, we compare clippingArea and itemRootArea directly.
        /// </summary>
        private void GetFirstAndLastVisibleItemLinearIndex(out int firstVisibleItemLinearIndex, out int lastVisibleItemLinearIndex)
        {
            // beginGroup/beginItem receive the last complete visible item and endGroup/endItem the
            // first; the two conversions below swap them back into first and last.
            GetLastCompleteVisibleItemIndex(out int beginGroup, out int beginItem);
            GetFirstCompleteVisibleItemIndex(out int endGroup, out int endItem);

            ConvertLinearIndex(out firstVisibleItemLinearIndex, endGroup, endItem);
            ConvertLinearIndex(out lastVisibleItemLinearIndex, beginGroup, beginItem);
        }

        private void OnPanGestureDetected(object source, Tizen.NUI.PanGestureDetector.DetectedEventArgs e)
        {
            /* If edit mode is working, we don't allow user to use pan gesture */
            if (editModeEnabled) return;

            // Only primary-button pans scroll. Next, without fixed focus, the pan is ignored when
            // all pages fit inside the padded container: with a 1920-pixel container, 60-pixel
            // side padding and 1700 pixels of pages, 1700 < 1800 ends it here.
            if (!GestureDetector.Instance.IsPrimaryMouseButton(e.PanGesture)) return;

            // No scroll is needed when all items fit in the list.
            if (!scrollableView.FixedFocus && scrollableView.TotalPageWidth < scrollableView.ContainerPixelWidth - scrollableView.ListPadding.Left - scrollableView.ListPadding.Right) return;

            int customDisplacement = 0;
            uint customDuration = 0;
            switch (e.PanGesture.State)
            {
                case Gesture.StateType.Started:
                    FluxExLogger.DebugP("[%d1] - State : Started", ID);
                    // Recorded before the list takes focus, so RTList_FocusGained sees a drag in
                    // progress and enters gesture mode from there too.
                    LastGestureStateType = e.PanGesture.State;

                    if (!HasFocus())
                    {
                        FocusManager.Instance.SetCurrentFocusView(this);
                    }

                    EnterGestureScrollMode();

                    listEventHandlers?.Invoke(this, new ListEventArgs() { EventType = ListEventType.TouchScrollStarted });

                    break;

                case Gesture.StateType.Continuing:
                    // Moves by the horizontal screen displacement only, with a redraw request on
                    // each step; LastGestureStateType stays Started.
                    scrollableView.Scroll((int)(e.PanGesture.ScreenDisplacement.X), 0, true);
                    scrollableView.NeedUpdate = true;
                    UpdateRendering(10);
                    break;

                case Gesture.StateType.Finished:
                    FluxExLogger.DebugP("[%d1] - State : Finished", ID);
                    // A Finished without a recorded Started skips the flick and only resets the
                    // state and raises the event.
                    if (LastGestureStateType == Gesture.StateType.Started)
                    {
                        // Visual focus comes back only if the list still holds focus.
                        scrollableView.FlagFocus = HasFocus();

                        CalculateFlickAmountAndDuration(e, out customDisplacement, out customDuration);

                        // Flicks under 5 units, including zero velocity, skip the scroll and
                        // refocus after the timer; a refused scroll does the same.
                        if (Math.Abs(customDisplacement) < DisplayMetrics.Instance.UnitToPixel(5))
                        {
                            panGestureFinishedTimer.Start();
                        }
                        else
                        {
                            panGestureFinishedTimer.Stop();
                            if (!scrollableView.Scroll(customDisplacement, 0, false, customDuration))
                            {
                                panGestureFinishedTimer.Start();
                            }
                        }
                        UpdateRendering(100);
                    }

                    LastGestureStateType = Gesture.StateType.Finished;

                    listEventHandlers?.Invoke(this, new ListEventArgs() { EventType = ListEventType.TouchScrollFinished });

                    break;
            }
        }

        private void CalculateFlickAmountAndDuration(PanGestureDetector.DetectedEventArgs e, out int flickAmount, out uint duration)
        {
            flickAmount = 0;
            duration = 0;

            float vx = e.PanGesture.ScreenVelocity.X;
            // A near-zero velocity leaves 0 and 0, which the caller treats as a short flick.
            if (Math.Abs(vx) <= 1e-06f) return;

            // Every source other than Primary uses the touch multiplier and duration.
            switch (e.PanGesture.Source)
            {
                // For mouse
                case Gesture.SourceType.Primary:
                    flickAmount = (int)(vx * FlickSpecForMouse.Item1);
                    duration = FlickSpecForMouse.Item2;
                    break;

                default:
                    flickAmount = (int)(vx * FlickSpecForTouch.Item1);
                    duration = FlickSpecForTouch.Item2;
                    break;
            }
        }

        private void EnterGestureScrollMode()
        {
            // Remember the current focus index to scroll to.
            var changedFocusIndex = scrollableView.CurrentFocusIndex;

            // Remove visual focus.
            scrollableView.FlagFocus = false;
            // moveOut with the current index records it as previous and kills that item view's
            // focus, while the index stays for the later refocus. The title is left alone because
            // ignoreUpdateTitleFocus is set. This is skipped when the focus index maps to no item.
            this.needToMoveInFocus = false;
            if (ConvertMultigroupIndex(changedFocusIndex, out var groupIndex, out _))
            {
                UpdateFocus(changedFocusIndex, moveOut: true, ignoreUpdateTitleFocus: true);
            }

            // Gesture scroll is manually controlled by user so we do not need display fixed result.
            scrollableView.GestureScrollMode = true;
            // Any scroll animation in progress stops, and a pending refocus tick is cancelled so
            // it cannot fire mid-drag.
            scrollableView.StopScrollMotion();
            panGestureFinishedTimer.Stop();
        }

        private void OnLongPressGestureDetector(Component component, global::System.EventArgs eventArgs)
        {
            var longPressEventArgs = eventArgs as Tizen.NUI.LongPressGestureDetector.DetectedEventArgs;
            if (longPressEventArgs != null)
            {
                if (!GestureDetector.Instance.IsPrimaryMouseButton(longPressEventArgs.LongPressGesture))
                {
                    return;
                }

                // Only a single-touch long press in its Started state executes.
                if (longPressEventArgs.LongPressGesture.NumberOfTouches == 1 && longPressEventArgs.LongPressGesture.State == Gesture.StateType.Started)
                {
                    OnGestureDetector(component, "LongPressExecute");
                }
            }
        }

        private void OnGestureDetector(Component component, string type)
        {
            // The component must be an item view of this list; anything else returns.
            int idx = IndexFromComponentID(component.ID);

            if (idx == -1)
            {
                return;
            }

            // In an unfocused list the index is set directly before the list takes focus, so
            // RTList_FocusGained applies it. The gesture then dispatches only in ClickFirst mode.
            if (!HasFocus())
            {
                scrollableView.CurrentFocusIndex = idx;
                FocusManager.Instance.SetCurrentFocusView(this);

                if (PointingBehavior == PointingBehaviorMode.ClickFirst)
                {
                    if (clickEventHandlers != null)
                    {
                        DispatchItemClicked(type, idx);
                    }
                }
            }
            else
            {
                // In a focused list, a gesture on the already focused item dispatches; otherwise
                // it only moves focus unless the mode is ClickFirst.
                var focusAt = scrollableView.CurrentFocusIndex == idx;

                UpdateFocus(idx);

                if (focusAt || PointingBehavior == PointingBehaviorMode.ClickFirst)
                {
                    if (clickEventHandlers != null)
                    {
                        DispatchItemClicked(type, idx);
                    }
                }
            }
        }

        private void OnTapGestureDetector(Component component, global::System.EventArgs eventArgs)
        {
            var tapDetected = eventArgs as TapGestureDetector.DetectedEventArgs;
            if (tapDetected != null)
            {
                FluxExLogger.DebugP("[%d1] [%s1].[%s2] - TapGesture NumberOfTap : [%d2], SourceType : %s3", ID, GetTypeName(), Name, (int)tapDetected.TapGesture.NumberOfTaps, tapDetected.TapGesture.Source.ToString());

                // Non-primary taps and taps in edit mode do nothing.
                if (!GestureDetector.Instance.IsPrimaryMouseButton(tapDetected.TapGesture))
                {
                    return;
                }

                // Edit mode does not allow to pass 'Execute' event.
                if (editModeEnabled) return;

                OnGestureDetector(component, "Execute");
            }
        }

        /// <summary>
        /// Undoes OnAddedToWindow and expects the window set there.
        /// </summary>
        private void OnRemovedFromWindow(object sender, EventArgs e)
        {
            scrollableView.window.VisibilityChanged -= OnWindowVisibilityChanged;
            scrollableView.DisconnectRenderer();
            scrollableView.window = null;
            scrollableView.windowID = 0;
            FluxExLogger.InfoP("Removed from window");
        }

        private void OnAddedToWindow(object sender, EventArgs e)
        {
            scrollableView.window = Window.Get(this);
            scrollableView.window.VisibilityChanged += OnWindowVisibilityChanged;
            // The window's resource ID and the renderer connection are renewed each time the list
            // is added to a window.
            scrollableView.windowID = TVWindow.GetResourceID(scrollableView.window);
            scrollableView.ConnectRenderer();

            FluxExLogger.InfoP("Added to window : %d1", scrollableView.windowID);
        }

        private void OnWindowVisibilityChanged(object sender, Window.VisibilityChangedEventArgs e)
        {
            if (e.Visibility) // Call Show() or SetVisible(true) on a window
            {
                // A reset flagged on the ScrollableView runs when the window becomes visible,
                // before rendering resumes.
                if (scrollableView.IsResetRequired)
                {
                    FluxExLogger.InfoP("[%s1] Need to call Reset", Name);
                    scrollableView.IsResetRequired = false;
                    NotifiedResetData();
                }

                // Start rendering
                scrollableView.IsAppPaused = false;
            }
            else // Call Hide() or SetVisible(false) on a window
            {
                // Stop rendering
                scrollableView.IsAppPaused = true;
            }
        }

        public override void UpdateLayout()
        {
            FluxExLogger.InfoP("UpdateLayout is called new Unit width [%d1]", UnitSizeWidth);
            // The width goes to the ScrollableView in pixels, the clipping area is reapplied, and
            // viewArea takes the list's size before the base layout runs.
            scrollableView.ContainerPixelWidth = DisplayMetrics.Instance.UnitToPixel(UnitSizeWidth);

            ExpandingClippingArea.UpdateClippingArea(this, clipRoot, viewArea);

            viewArea.SizeWidth = this.SizeWidth;
            viewArea.SizeHeight = this.SizeHeight;

            base.UpdateLayout();
        }

        private void ApplyUIDirection()
        {
            if (editModeArrowController != null)
            {
                editModeArrowController.UIDirection = UIDirection;
            }
            UpdateLayout();

            // The renderer gets the new direction, and rendering is kept up so the flipped layout
            // is drawn.
            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.UI_DIRECTION_CHANGED};
            eventinfo.uiDirection = UIDirection;
            scrollableView.PutRenderEvent(eventinfo);

            FluxExLogger.InfoP("is called [%s1]", FluxExLogger.EnumToString(UIDirection));

            UpdateRendering(500);
        }

        /// <summary>
        /// Drops every pending event, staged or queued, and logs each queued one.
        /// </summary>
        private void ClearEvent()
        {
            var e = new MainEvent();
            listM2M.Clear();
            while (queueR2M.TryDequeue(out e))
            {
                FluxExLogger.InfoP("Remove Event TYPE:%s1 NAME:%s2 UID:%d1", FluxExLogger.EnumToString(e.type), Name, e.uid);
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            // Only explicit disposal releases resources; a second call returns at once.
            if (type == DisposeTypes.Explicit)
            {
                HoverEvent -= OnHovered;

                DestroyMouseArrow();

                // Window handlers are removed here, while the ScrollableView that holds the window
                // still exists.
                if (scrollableView.window != null)
                {
                    FluxExLogger.DebugP("Removed InterceptTouchEvent callback");
                    scrollableView.window.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
                    scrollableView.window.VisibilityChanged -= OnWindowVisibilityChanged;
                }

                if (editModeArrowController != null)
                {
                    editModeArrowController.Dispose();
                    editModeArrowController = null;
                }

                landingFinished = null;

                if (panGestureDetector != null)
                {
                    panGestureDetector.Detected -= OnPanGestureDetected;
                    panGestureDetector.Detach(this);
                    panGestureDetector = null;
                }

                if (panGestureFinishedTimer != null)
                {
                    panGestureFinishedTimer.Stop();
                    panGestureFinishedTimer.Tick -= OnPanGestureFinishedTimerTick;
                    panGestureFinishedTimer.Dispose();
                    panGestureFinishedTimer = null;
                }

                if (EnableWheelScroll)
                {
                    EnableWheelScroll = false;
                }

                // The bridge is unbound while the ScrollableView still exists, since unbinding
                // sends render events and detaches views from it.
                if (ownBridge != null)
                {
                    UnbindBridge();
                }

                FocusGained -= RTList_FocusGained;
                FocusLost -= RTList_FocusLost;
                KeyEvent -= ItemKeyEvent;
                Execute -= OnTileExecute;
                LongPressExecute -= OnTileLongPressExecute;

                if (renderRequestView != null)
                {
                    Detach(renderRequestView);
                    renderRequestView.Dispose();
                    renderRequestView = null;
                }

                if(scrollableView != null)
                {
                    if (focusFollowingView != null)
                    {
                        scrollableView.FollowComponentID = 0;
                        scrollableView.Detach(focusFollowingView);
                        focusFollowingView.Dispose();
                        focusFollowingView = null;
                    }
                    // The callbacks are cleared so the ScrollableView cannot call back into this
                    // list during or after its disposal.
                    scrollableView.ProcessEventAction = null;
                    scrollableView.PutEventAction = null;
                    scrollableView.FocusChangeAction = null;
                    Detach(scrollableView);
                    scrollableView.Dispose();
                    scrollableView = null;
                }

                DestroyUtility.DestroyView(ref viewArea);
                DestroyUtility.DestroyView(ref clipRoot);
                DestroyUtility.DestroyView(ref titleArea);
                visibilityChecker = null;
                // Idle events for this ID, such as delayed title updates, are dropped.
                EventManager.ClearIdleEvents(ID);
            }

            base.Dispose(type);
        }

        private void RTList_FocusLost(object sender, EventArgs e)
        {
            // Losing focus in edit mode cancels the edit and moves the item back.
            if (editModeEnabled)
            {
                ExitEditMode(false);
            }

            var focusAt = scrollableView.CurrentFocusIndex;
            scrollableView.FlagFocus = false;
            this.needToMoveInFocus = false;
            // If focus is lost mid-drag, the pending refocus is cancelled and a visible item is
            // picked right away.
            if (LastGestureStateType != Gesture.StateType.Finished)
            {
                scrollableView.FlagFocus = false;
                panGestureFinishedTimer.Stop();
                SetFocusToClosestFromPrevious();
                scrollableView.NeedUpdate = true;
            }

            FluxExLogger.InfoP("NLIST_FOCUS [%s1] - FocusLost is called - focusIndex [%d1]", Name, focusAt);

            // moveOut unfocuses the item view and its group title but keeps the index;
            // FocusMoveOut carries group and item with two zeros.
            if (ConvertMultigroupIndex(focusAt, out var groupIndex, out var itemIndex))
            {
                UpdateFocus(focusAt, moveOut: true);
                FluxExLogger.InfoP("NLIST_FOCUS [%s1] - Send MoveOut Event index: %d1 groupIndex:%d2 itemIndex:%d3", Name, focusAt, groupIndex, itemIndex);
                if (listEventHandlers != null)
                {
                    ListEventArgs eventArgs = new ListEventArgs
                    {
                        EventType = ListEventType.FocusMoveOut,
                        param = new int[4] { groupIndex, itemIndex, 0, 0 }
                    };
                    listEventHandlers?.Invoke(this, eventArgs);
                }
            }

            HideMouseArrow();
        }

        private void RTList_FocusGained(object sender, EventArgs e)
        {
            var focusAt = scrollableView.CurrentFocusIndex;

            // A drag in progress means the pan start focused the list, so gesture mode begins
            // here.
            if (LastGestureStateType != Gesture.StateType.Finished)
            {
                // Enter scroll gesture mode
                EnterGestureScrollMode();

                // Since the group title has no gesture event, we need to make it focused here.
                // If Enter gesture scroll mode then All group titles are unFocused.
                // So If gesture event Finished, need to set group title focus here.
                if (ConvertMultigroupIndex(focusAt, out var titleGroupIndex, out _))
                {
                    UpdateGroupTitleFocus(titleGroupIndex, true, true);
                }
            }

            // In gesture mode only FocusMoveIn is sent and visual focus stays off. Otherwise
            // visual focus turns on. If the focused item has no view yet, needToMoveInFocus is set
            // and BindComponentUID completes the move-in when the view arrives.
            if (scrollableView.GestureScrollMode)
            {
                // SendMoveInEvent can be delayed in scroll gesture case. (event timing mismatch for user)
                SendMoveInEvent(focusAt);
            }
            else
            {
                scrollableView.FlagFocus = true;
                FluxExLogger.InfoP("NLIST_FOCUS [%s1] - FocusGained is called - focusIndex [%d1]", Name, focusAt);

                if (ConvertMultigroupIndex(focusAt, out var groupIndex, out var itemIndex))
                {
                    SendMoveInEvent(focusAt);

                    var item = MAIN.NItems.ElementAtOrDefault(focusAt);
                    if (item?.comp != null)
                    {
                        UpdateFocus(focusAt, moveIn: true);
                    }
                    else
                    {
                        FluxExLogger.InfoP("NLIST_FOCUS [%s1] - Component is NULL - focusIndex [%d1] needToMove TRUE", Name, focusAt);
                        this.needToMoveInFocus = true;
                    }
                }
                else
                {
                    FluxExLogger.InfoP("NLIST_FOCUS [%s1] - Invalid Index :: focusIndex[%d1] needToMove TRUE", Name, focusAt);
                    this.needToMoveInFocus = true;
                }
            }
        }

        /// <summary>
        /// Sends group and item with -1, -1; does nothing without subscribers.
        /// </summary>
        private void SendMoveInEvent(int focusIndex)
        {
            if (listEventHandlers != null)
            {
                ConvertMultigroupIndex(focusIndex, out var groupIndexInEvent, out var itemIndexInEvent);
                FluxExLogger.InfoP("NLIST_FOCUS [%s1] - Send MoveIn Event index:%d1 groupIndex:%d2 itemIndex:%d3", Name, focusIndex, groupIndexInEvent, itemIndexInEvent);
                ListEventArgs eventArgs = new ListEventArgs
                {
                    EventType = ListEventType.FocusMoveIn,
                    param = new int[4] { groupIndexInEvent, itemIndexInEvent, -1, -1 }
                };
                listEventHandlers.Invoke(this, eventArgs);
            }
        }

        private void UpdateRendering(int duration)
        {
            // Asks the rendering manager, through renderRequestView, to keep frames coming for the
            // given duration, and marks the ScrollableView dirty.
            RenderingBehaviorManager.Instance.UpdateRendering(renderRequestView, duration);
            FluxExLogger.DebugP("isDirty = true");
            scrollableView.isDirty = true;
        }

        /// <summary>
        /// Returns true only when items already exist; it then flags a full relayout and redraw,
        /// and otherwise does nothing.
        /// </summary>
        private bool ApplyListInfo()
        {
            if (!(MAIN.NItems.Count > 0))
            {
                FluxExLogger.DebugP("[RECYCLER] Name [%s1] RETURN false MAIN.NItems.Count < 0", Name);
                return false;
            }

            FluxExLogger.DebugP("is called");
            scrollableView.isDirty = true;
            scrollableView.NeedUpdate = true;
            UpdateRendering(4000);
            return true;
        }

        /// <summary>
        /// Create and arranges the required number of items.
        /// The required number of items is determined by dataBridge.
        /// At the time the item is arranged, the focus is not determined.
        /// </summary>
        private void InitializeItem()
        {
            FluxExLogger.DebugP("[RTLIST] LayoutItems start : %d1", totalItemCount);

            int i = 0;
            // Existing items need only a redraw; otherwise items are built from the bridge. No
            // views are created here: they are bound later, when BIND_COMPONENT events reach
            // ProcessEvent.
            bool needUpdate = ApplyListInfo();

            // Items already exist, so only the rendering is updated.
            if (needUpdate) {
                UpdateRendering(4000);
                return;
            }

            i = 0;
            // Each non-empty group gets fresh uids, expected sizes, and one INSERT at its first
            // linear index. With groups of 3, 0 and 2 items, group 0 gets INSERT at 0 with count
            // 3, group 1 gets nothing, and group 2 gets INSERT at 3 with count 2.
            for (int groupIdx = 0; groupIdx < ownBridge.GetGroupCount(); groupIdx++)
            {
                int itemCount = ownBridge.GetItemCount(groupIdx);
                if (itemCount == 0)
                {
                    FluxExLogger.DebugP("[%d1] ItemCount is zero. ", ID);
                    continue;
                }

                int[] uidList = new int[itemCount];
                int[] ewList = new int[itemCount];
                int[] ehList = new int[itemCount];

                int startIndexOfGroup = i;
                for (var itemIndex = 0; itemIndex < itemCount; ++itemIndex)
                {
                    var item = new NListItem();
                    item.uid = GetUID();
                    uidList[itemIndex] = item.uid;

                    // Need to check item has fixed Width
                    UnitSize fixedSize = ownBridge.ExpectedItemUnitSize(groupIdx, itemIndex);

                    // A fixed unit size gives both sides in pixels. Otherwise the bridge's
                    // expected width is used as is and the height is sent as 0.
                    if (fixedSize != null)
                    {
                        ewList[itemIndex] = DisplayMetrics.Instance.UnitToPixel(fixedSize.Width);
                        ehList[itemIndex] = DisplayMetrics.Instance.UnitToPixel(fixedSize.Height);
                    }
                    else
                    {
                        ewList[itemIndex] = ownBridge.GetExpectedWidth(groupIdx, itemIndex);
                        ehList[itemIndex] = 0;
                    }

                    MAIN.NItems.Add(item);
                    ++i;
                }

                var eventinfo = new RenderEvent { requestType = RenderEvent.EType.INSERT, linearIndex = startIndexOfGroup, indexGroup = groupIdx, indexItem = 0, enableMotion = false };
                eventinfo.insert.count = itemCount;
                eventinfo.insert.uid = uidList;
                eventinfo.insert.width = ewList;
                eventinfo.insert.height = ehList;
                scrollableView.PutRenderEvent(eventinfo);
            }

            UpdateRendering(4000);
        }

        private void SizeChangedCallback(Component comp)
        {
            if(comp == null)
            {
                FluxExLogger.DebugP("comp is null");
                return;
            }
            FluxExLogger.InfoP("SizeChangedCallback is called  sizeWidth[%f1] comp.id[%d2]", comp.SizeWidth, comp.ID);
            // Sizes are truncated to whole pixels and sent as an UPDATE for that view ID.
            SendUpdateEvent(comp.ID, (int)comp.SizeWidth, (int)comp.SizeHeight);

            // Arrow offsets depend on item height, so they are recomputed while hovered.
            if (EnableMouseArrow)
            {
                if (MouseArrow.CheckAvailable(clipRoot.ID) && !hoverLeaved)
                {
                    GetMouseArrowOffset(out float mouseArrowOffsetX, out float mouseArrowOffsetY);
                    MouseArrow.Instance.UpdateOffset(mouseArrowOffsetX, mouseArrowOffsetY);
                    MouseArrow.Instance.UpdateLayout();
                }
            }

            // In edit mode, a size change of the moved item repositions its arrows.
            if (editModeEnabled)
            {
                // If the size changed(morphing) then we should recalculate the arrows position
                int compIndex = scrollableView.CurrentFocusIndex;
                var item = MAIN.NItems.ElementAtOrDefault(compIndex);
                if (item != null && item.comp != null && item.comp == comp)
                {
                    FluxExLogger.DebugP("focusedIndex[%d1] sizeWidth[%f1] comp.id[%d2]", compIndex, comp.SizeWidth, comp.ID);
                    editModeArrowController?.RePositionArrows(comp, compIndex);
                }
            }

            UpdateRendering(4000);
        }

        /// <summary>
        /// Communicate the change in the height of the item controller to the ScrollableView.
        /// Such communication channels are blocked between this thread and the render thread.
        /// Therefore, communication is made possible by using the event channel for message exchange between 2 threads.
        /// </summary>
        /// <param name="id"> Component ID </param>
        /// <param name="width"> ChangedWidth of unitSize </param>
        /// <param name="height"> ChangedHeight of unitSize </param>
        private void SendUpdateEvent(uint id, int width, int height)
        {
            FluxExLogger.DebugP("[%s1] COMP.ID:%d1, WH:%d2/%d3", Name, id, width, height);
            // morphingOn is false and the view is named by ID, unlike PlayMorphing, which
            // addresses the focused linear index.
            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.UPDATE };
            eventinfo.update.compId = id;
            eventinfo.update.width = width;
            eventinfo.update.height = height;
            eventinfo.update.morphingOn = false;
            scrollableView.isDirty = true;
            scrollableView.PutRenderEvent(eventinfo);
            this.UpdateRendering(4000);
        }

        private void UpdateGroupTitleFocus(int groupIndex, bool setFocus, bool render = false)
        {
            // Groups without an entry or a title are ignored.
            if (!MAIN.GroupItems.TryGetValue(groupIndex, out var groupItem))
                return;

            Component groupTitle = groupItem.groupTitle;
            if (groupTitle == null)
            {
                return;
            }

            // With fixed focus and more than one group, titles are never focused, only unfocused.
            if (scrollableView.FixedFocus && MAIN.GroupItems.Count > 1)
            {
                setFocus = false;
            }

            int height = groupTitle.Size2D.Height;
            int width = groupTitle.Size2D.Width;

            // Focus is given only while the list holds focus; unfocusing always happens.
            if (setFocus)
            {
                if (HasFocus())
                {
                    groupTitle.SetFocus();
                }
            }
            else
            {
                groupTitle.KillFocus();
                FluxExLogger.DebugP("Title Kill Focus");
            }

            // If Group title size is changed, need another Update
            // Unlikely to change size when giving focus
            int newHeight = groupTitle.Size2D.Height;
            int newWidth = groupTitle.Size2D.Width;

            // If the focus change resized the title, UPDATE_GROUPNAME with the new pixel size is
            // queued as an idle event. The sizes are read now, and RebindItems or Dispose can drop
            // the event before it runs.
            if (height != newHeight || width != newWidth)
            {
                if (render)
                {
                    UpdateRendering(4000);
                }
                RenderEvent req = new RenderEvent { requestType = RenderEvent.EType.UPDATE_GROUPNAME, indexGroup = groupIndex };
                req.update.compId = groupTitle.ID;
                req.update.width = groupTitle.Size2D.Width;
                req.update.height = groupTitle.Size2D.Height;

                EventManager.SendIdleEvent(ID, () => {
                    if (this == null || scrollableView == null)
                        return;
                    scrollableView.isDirty = true;
                    scrollableView.PutRenderEvent(req);
                });
            }
        }

        /// <summary>
        /// NList has focus index and focus state.
        /// UpdateFocus is a function to update focus index and focus state.
        /// The reason why it is an asynchronous processing function is
        /// to prevent non-smooth screen changes in frequent Ui-related situations.
        /// </summary>
        /// <param name="focusIndex">The index of the item to be focused.</param>
        private void UpdateFocus(int focusIndex, bool moveOut = false, bool moveIn = false, bool ignoreUpdateTitleFocus = false, bool bForceUpdate = false)
        {
            FluxExLogger.InfoP("UpdateFocus focusIndex:%d1, ItemCount: %d2, moveOut:%d3, moveIn:%d4, TitleFocus:%d5", focusIndex, totalItemCount, moveOut ? 1 : 0, moveIn ? 1 : 0, ignoreUpdateTitleFocus ? 1 : 0);

            // Clamping uses the focusable range when it is set, else [0, totalItemCount - 1]. With
            // 5 items, -3 becomes 0 and 9 becomes 4; with a range of 2 to 3, 0 becomes 2. With no
            // items the index ends as -1, because 0 then fails the upper check.
            if (focusableFromIndex != null && focusIndex < focusableFromIndex.Value)
            {
                focusIndex = focusableFromIndex.Value;
            }
            else if (focusIndex < 0) // there is no focusable item
            {
                focusIndex = 0;
            }

            if (focusableToIndex != null && focusIndex > focusableToIndex.Value)
            {
                focusIndex = focusableToIndex.Value;
            }
            else if (focusIndex >= totalItemCount) // there is no focusable item
            {
                focusIndex = totalItemCount - 1;
            }

            // Trying to focus the focused item with no other special conditions.
            if (!bForceUpdate && focusIndex == scrollableView.CurrentFocusIndex && !moveOut && !moveIn)
            {
                // Returning here sends no FocusChange and requests no redraw; OnFocusChanged and
                // the focus-gain paths pass moveIn, and NotifiedRemoveData passes bForceUpdate, to
                // get past this.
                FluxExLogger.InfoP("Skip update focus [%d1], [%d2], [%d3], [%d4]", scrollableView.CurrentFocusIndex, focusIndex, Convert.ToInt32(moveOut), Convert.ToInt32(moveIn));
                return;
            }

            // Update focus states and send focus event to view
            if (moveOut)
            {
                // moveOut keeps the current index and records it as previous, so the view at that
                // index loses focus below; its group title is unfocused unless
                // ignoreUpdateTitleFocus is set.
                scrollableView.PreviousFocusIndex = scrollableView.CurrentFocusIndex;
                scrollableView.FocusChanged = true;

                if (!ignoreUpdateTitleFocus)
                {
                    ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out var groupIndex, out _);
                    UpdateGroupTitleFocus(groupIndex, false, false);
                }
            }
            else
            {
                // Previous falls back to the new index when nothing was focused (-1).
                scrollableView.PreviousFocusIndex = scrollableView.CurrentFocusIndex != -1 ? scrollableView.CurrentFocusIndex : focusIndex;
                scrollableView.CurrentFocusIndex = focusIndex;
                scrollableView.FocusChanged = true;

                ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out var groupIndex, out var itemIndex);
                ConvertMultigroupIndex(scrollableView.PreviousFocusIndex, out var prevGroupIndex, out var prevItemIndex);

                // The new group's title is focused only while visual focus is on, and the old
                // group's title is unfocused when the group changed.
                if (!ignoreUpdateTitleFocus)
                {
                    if (scrollableView.FlagFocus == true)
                    {
                        UpdateGroupTitleFocus(groupIndex, true, false);
                    }

                    if (prevGroupIndex != -1 && prevGroupIndex != groupIndex)
                    {
                        UpdateGroupTitleFocus(prevGroupIndex, false, false);
                    }
                }

                // FocusChange fires on every move that is not skipped, including a move-in to the
                // same index, where the previous and new pairs are equal.
                ListEventArgs eventArgs = new ListEventArgs
                {
                    EventType = ListEventType.FocusChange,
                    param = new int[4] { prevGroupIndex, prevItemIndex, groupIndex, itemIndex }
                };

                listEventHandlers?.Invoke(this, eventArgs);

                // The focused view is raised above its neighbours, and any pending move-in is
                // settled.
                var item = MAIN.NItems.ElementAtOrDefault(scrollableView.CurrentFocusIndex);
                item?.comp?.RaiseToTop();
                needToMoveInFocus = false;
            }

            // To make clear Component FocusState
            bool killPreviousFocus = moveOut || scrollableView.FlagFocus != false;

            FluxExLogger.InfoP("[NList] Focus Index is changed current[%d1] ,  previous[%d2] , ItemCount [%d3] , focusIndex[%d4]",
                scrollableView.CurrentFocusIndex, scrollableView.PreviousFocusIndex, totalItemCount, focusIndex);

            // For NullReferenceException in SetFocus()
            if (killPreviousFocus && scrollableView.PreviousFocusIndex >= 0)
            {
                // Previous-view focus is killed for moveOut or while visual focus is on. When
                // previous and current are the same index, that view loses focus here and gets it
                // back below.
                if (MAIN.NItems.ElementAtOrDefault(scrollableView.PreviousFocusIndex) is NListItem compItem)
                {
                    if (compItem.comp != null)
                    {
                        FluxExLogger.DebugP("[KILLFOCUS] KillFocus is called Comp ID [%d1]", compItem.comp.ID);
                        compItem.comp.KillFocus();
                        compItem.needFocus = false;
                    }
                }
            }

            /*
             * In the normal case of binding, the needFocus of the item becomes true and then the item gains a Focus.
             * When binding is completed afterwards, the item with needFocus becomes Focus.SetFocus().
             * However, due to Asynchronous, if you do not get the UpdateComponentUID event, needFocus of that item remains pending.
             * This is because when resetting Asynchronous Event after Bind, UpdateComponentUID does not set SetFocus because it is Idle Event.
             * If Focus event occurs again here, duplicate focus will occur in RTList_FocusGained.
             */

            if (scrollableView.FlagFocus == true && scrollableView.CurrentFocusIndex >= 0)
            {
                // An item without a view, or one whose binding is not complete, is marked
                // needFocus so binding gives it focus later. A bound view gets SetFocus unless it
                // already has focus.
                if (MAIN.NItems.ElementAtOrDefault(scrollableView.CurrentFocusIndex) is NListItem footItem)
                {
                    if (footItem.comp == null || footItem.completeBind == false)
                    {
                        footItem.needFocus = true;
                        FluxExLogger.ErrorP("[%d1] Make needFocus is true , Focus Index [%d2] item's completeBind [%s1]",
                                            ID, scrollableView.CurrentFocusIndex, footItem.completeBind ? "true" : "false");
                    }
                    else
                    {
                        if (footItem.comp.Focused)
                        {
                            FluxExLogger.ErrorP("[%d1] [%d2]-Component.Focused is true but trying SetFocus", ID, footItem.comp.ID);
                        }
                        else
                        {
                            FluxExLogger.DebugP("[SETFOCUS] SetFocus is called Comp ID [%d1]", footItem.comp.ID);
                            footItem.comp.SetFocus();
                        }
                    }
                }
            }

            // The arrow states follow the new focus index.
            CheckArrowState();
            UpdateRendering(4000);
        }

        private void CheckArrowState()
        {
            prevArrowVis = true;
            nextArrowVis = true;
            // With 5 items, focus 0 gives prev off and next on, focus 4 gives prev on and next
            // off, and fewer than 2 items turns both off.
            if (totalItemCount < 2)
            {
                prevArrowVis = nextArrowVis = false;
            }
            else
            {
                // Up to the Last Position, The Left Arrow Buttons Will Be Remain
                prevArrowVis = scrollableView.CurrentFocusIndex >= 1;
                nextArrowVis = scrollableView.CurrentFocusIndex < totalItemCount - 1;
            }
        }

        private int UIDFromIndex(int index)
        {
            // -1 for an index outside NItems.
            var item = MAIN.NItems.ElementAtOrDefault(index);
            return item == null ? -1 : item.uid;
        }

        /// <summary>
        /// Find NListItem index with UID, if Can't return -1
        /// NListItem is saved info of comp and other additional information.
        /// And its have unique uid, so can find our comp item with UID.
        /// </summary>
        /// <param name="uid">uid of wanted from NListItem</param>
        /// <returns>return the index of MAIN.NItems, and If Can't return -1</returns>
        private int IndexFromUID(int uid)
        {
            int index;
            try
            {
                // Linear search by uid. A null entry throws inside the lambda; the exception is
                // logged and -1 is returned.
                index = MAIN.NItems.FindIndex(o => o.uid == uid);
                if (index >= 0)
                {
                    FluxExLogger.DebugP("RET: INDEX:%d1", index);
                    return index;
                }
            }
            catch (Exception e)
            {
                FluxExLogger.ErrorP(e.ToString());
            }
            return -1;
        }
        /// <summary>
        /// Find NListItem index with the ID of its component, if Can't return -1
        /// </summary>
        /// <param name="componentID">ID of the component of wanted NListItem</param>
        /// <returns>return the index of MAIN.NItems, and If Can't return -1</returns>
        private int IndexFromComponentID(uint componentID)
        {
            int index;
            try
            {
                // Null-safe: items without a view never match.
                index = MAIN.NItems.FindIndex(o => o?.comp?.ID == componentID);
                if (index >= 0)
                {
                    FluxExLogger.DebugP("RET: INDEX:%d1", index);
                    return index;
                }
            }
            catch (Exception e)
            {
                FluxExLogger.ErrorP(e.ToString());
            }
            return -1;
        }

        /// <summary>
        /// When the data of an item changes, UpdateComponentUID is called.
        /// In UpdateComponentUID, the index of the component UID is searched for,
        /// and the item view is rebound or re-created with the index.
        /// </summary>
        /// <param name="uid">Unique Id in Items</param>
        private void UpdateComponentUID(int uid)
        {
            // Rebinding for changed data happens only for items that have a view. Others return
            // early and are bound with their data later by BindComponentUID.
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("RECYCLER ownBridge is null return");
                return;
            }
            int index = IndexFromUID(uid);  // if invalid uid, It's automatically Rejected with Exception

            if (index < 0)
            {
                FluxExLogger.ErrorP("Cannot find UID[%d1]", uid);
                return;
            }
            Component oldComp = MAIN.NItems.ElementAtOrDefault(index)?.comp; // if invalid uid, It's automatically Rejected with Exception

            if (oldComp == null)
            {
                return;
            }

            if (!ConvertMultigroupIndex(index, out var groupIndex, out var itemIndex))
            {
                return;
            }

            var mainItem = MAIN.NItems.ElementAtOrDefault(index);

            if (mainItem == null)
            {
                return;
            }

            // Get new Type of component item.
            var newType = ownBridge.GetItemViewType(groupIndex, itemIndex);

            // With the same view type, the bridge may update the view in place; if it declines,
            // the same view is unbound and bound again.
            if (newType == mainItem.type)
            {
                if (!ownBridge.OnUpdateItemView(oldComp, groupIndex, itemIndex))
                {
                    ownBridge.OnUnBindComponent(newType, oldComp);
                    ownBridge.OnBindItemComponent(oldComp, groupIndex, itemIndex);
                }

                mainItem.completeBind = true;

                // Update Data after newData, Scroll Position Change
                scrollableView.NeedUpdate = true;

                // x/y : we don't need to update position, since scrollview will do the job.
                FluxExLogger.DebugP("isDirty = true");
                scrollableView.isDirty = true;
            } 
            else
            {
                // if the item view's type is not equal to new Type.
                //   we need to re-create the item view

                // Unbind & unparent the old item view.
                ownBridge.OnUnBindComponent(mainItem.type, oldComp);
                // With a different type, the old view is unbound and detached, then pooled
                // locally, or destroyed by the bridge when the pool refuses it.
                mainItem.completeBind = false;
                scrollableView.Remove(oldComp);

                // recycle the removed item view.
                if (GlobalRecyclerEnabled)
                {
                    Recycler.Instance.Push(mainItem.type, oldComp);
                }
                else
                {
                    if (!localRecycler.LocalPush(mainItem.type, oldComp))
                    {
                        ownBridge.OnDestroyItemComponent(oldComp);
                    }
                }

                // Get new item view with new Type or just re-usable one.
                oldComp = null;
                // A replacement comes from the local pool, then the global Recycler, then the
                // bridge; if all fail, the item is left without a view.
                if (!localRecycler.LocalPop(newType, ref oldComp))
                {
                    if (!Recycler.Instance.Pop(newType, ref oldComp))
                    {
                        FluxExLogger.DebugP("[%s1] CREATE NEW COMP!! After Pop FAILED %s2 Count : %d1", Name, newType, Recycler.Instance.Count(newType));
                        oldComp = ownBridge.OnCreateItemComponent(newType);
                    }
                }

                if (oldComp == null)
                {
                    FluxExLogger.ErrorP("ItemCreat Failed!!!!");
                    return;
                }

                mainItem.type = newType;
                mainItem.comp = oldComp;

                // Let the `Renderer` know about the new item-view.
                var eventinfo = new RenderEvent { requestType = RenderEvent.EType.COMPLETE_BIND_COMPONENT, linearIndex = index, uid = uid };
                // The renderer is told the new view ID before the bridge binds it, and the view is
                // added to the ScrollableView after binding.
                eventinfo.connectComponent.componentId = oldComp.ID;
                scrollableView.PutRenderEvent(eventinfo);

                // Binding the new item view.
                FluxExLogger.DebugP("[%s1] BIND ITEM >>>>>> Name %s2 groupIndex:%d1 , itemIndex:%d2 compID:%d3",Name, Name, groupIndex, itemIndex, oldComp.ID);
                ownBridge.OnBindItemComponent(oldComp, groupIndex, itemIndex);

                mainItem.completeBind = true;

                scrollableView.Add(oldComp);

                FluxExLogger.DebugP("editModeEnabled [%s1] index [%d1] focusIndex {%d2}", editModeEnabled ? "TRUE" : "FALSE", index, scrollableView.CurrentFocusIndex);
                // Replacing the moved item's view in edit mode puts the arrows onto the new view.
                if (editModeEnabled
                    && index == scrollableView.CurrentFocusIndex)
                {
                    editModeArrowController?.RePositionArrows(oldComp, index);
                }

                // similar logic like above compare "needFocus" and `Focused` states.

                if (scrollableView.FlagFocus == true
                    && (mainItem.needFocus || index == scrollableView.CurrentFocusIndex))
                {
                    // The new view takes focus when visual focus is on and it is the focused index
                    // or is marked needFocus; otherwise it is lowered beneath the rest.
                    FluxExLogger.DebugP("[SETFOCUS] SetFocus is called Comp ID [%d1]", mainItem.comp.ID);
                    mainItem.comp.SetFocus();
                    mainItem.comp.RaiseToTop();
                    mainItem.needFocus = false;
                }
                else
                {
                    mainItem.comp.LowerToBottom();
                }

                oldComp.Show();
            }
        }

        /// <summary>
        /// Gets an item view of the given type from the recyclers, or creates a new one.
        /// </summary>
        /// <param name="type">Type of the item view</param>
        private Component GetComponent(string type)
        {
            // The pool order is local, then global, then a new view from the bridge. Null is
            // possible and is only logged.
            Component comp = null;
            if (!localRecycler.LocalPop(type, ref comp))
            {
                if (!Recycler.Instance.Pop(type, ref comp))
                {
                    FluxExLogger.DebugP("[RECYCLER] BIND!! After Pop FAILED %s1 Count : %d1", type, Recycler.Instance.Count(type));
                    comp = ownBridge.OnCreateItemComponent(type);
                }
            }
            if (comp == null)
            {
                FluxExLogger.DebugP("ItemCreat Failed!!!!");
            }
            return comp;
        }


        /// <summary>
        /// This function is BindComponent.
        /// </summary>
        /// <param name="uid">Unique Id in Items</param>
        /// <param name="x">Component position X-axis</param>
        /// <param name="y">Component position Y-axis</param>
        /// <param name="scale">Component Scale</param>
        /// <param name="divider">Whether to use divider or not</param>
        private void BindComponentUID(int uid, int x, int y, float scale, bool divider, bool asyncBind = false)
        {
            // Runs for BIND_COMPONENT from ProcessEvent. The item is found by uid, not by index,
            // because inserts, removes and moves can shift indexes between queueing and
            // processing.
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("RECYCLER ownBridge is null return");
                return;
            }

            int index = IndexFromUID(uid);  // if invalid uid, It's automatically Rejected with Exception

            if (index < 0)
            {
                FluxExLogger.ErrorP("BindComponentUID EXCEPTION !! >>>>>>>>>> I can't find uid(%d1)", uid);
                return;
            }

            if (!ConvertMultigroupIndex(index, out var groupIndex, out var itemIndex))
            {
                FluxExLogger.ErrorP("Failed to convert index gi:%d1 ii:%d2", groupIndex, itemIndex);
                return;
            }

            var item = MAIN.NItems.ElementAtOrDefault(index);
            string logPrefix = "";

            // A view may already exist, for example one preloaded by an Insert; otherwise one is
            // taken from the pools or created for the item's current type.
            var comp = item.comp;

            // if comp is null, proceed to the comp value assignment (bind from recycler or by creating new comp)
            if (comp == null)
            {
                string type = ownBridge.GetItemViewType(groupIndex, itemIndex);
                item.type = type;
                FluxExLogger.DebugP("%s1 [BindComponent] Type %s2, UID:%d1, groupIndex:%d2, itemIndex:%d3", logPrefix, type, uid, groupIndex, itemIndex);

                comp = GetComponent(type);
            }

            // x and y come from the renderer's event.
            comp.PositionX = x;
            comp.PositionY = y;
            item.comp = comp;

            FluxExLogger.DebugP("%s1 [RECYCLER] BIND ITEM >>>>>>>>>>>>>> Name %s2, UID:%d1, groupIndex:%d2, itemIndex:%d3", logPrefix, Name, uid, groupIndex, itemIndex);

            // A group's title is bound the first time any of its items binds.
            if (!MAIN.GroupItems.TryGetValue(groupIndex, out NListGroupItem group) || group.groupTitle == null)
            {
                BindGroupTitle(groupIndex);
            }

            /* Bind Divider */
            if (scrollableView.divideGapPixel != 0 && divider)
            {
                // Dividers need a non-zero group gap and the divider flag from the event;
                // BindGroupDivider makes at most one per group.
                BindGroupDivider(uid, index, groupIndex, item);
            }

            // Let the `Renderer` know about the new item-view.
            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.COMPLETE_BIND_COMPONENT, linearIndex = index, uid = uid };
            // The order is fixed: the renderer learns the view ID, the bridge binds the data,
            // completeBind is set, and then the view joins the ScrollableView.
            eventinfo.connectComponent.componentId = comp.ID;
            scrollableView.PutRenderEvent(eventinfo);

            FluxExLogger.DebugP("%s1 RealUpdate ################ 1 ID:%d1", logPrefix, comp.ID);
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("ownBridge is null");
                return;
            }
            ownBridge.OnBindItemComponent(comp, groupIndex, itemIndex);
            item.completeBind = true;
            FluxExLogger.DebugP("RealUpdate ################ 2", logPrefix);
            scrollableView.Add(comp);

            // If flagFocus and need focus, set focus
            // flagFocus become true When (Focus gained by Remote key (or) Attach to window)
            // needFocus become true when
            // 1.RTList_FocusGained with null item.comp
            // 2.UpdateFocus when Focus index changed and item.comp is null
            if (scrollableView.FlagFocus == true && item.needFocus)
            {
                // Only the item at the focus index gets SetFocus, but any needFocus item is raised
                // and its flag cleared; other views go to the bottom.
                if (item.comp.Focused == true)
                {
                    FluxExLogger.ErrorP("[%d1] Component.Focused is true but trying SetFocus", item.comp.ID);
                }
                else
                {
                    // Only the item at the current focus index gets the focus.
                    if (index == scrollableView.CurrentFocusIndex)
                    {
                        FluxExLogger.DebugP("[SETFOCUS] SetFocus is called Comp ID [%d1]", item.comp.ID);
                        item.comp.SetFocus();
                    }
                }

                item.comp.RaiseToTop();
                item.needFocus = false;
            }
            else
            {
                item.comp.LowerToBottom();
            }

            comp.Show();
            int checkCurr = scrollableView.CurrentFocusIndex;

            FluxExLogger.DebugP("%s1 >>>>>>>> BINDED !!%d1/%d2 needToMoveInFocus:%d3", logPrefix, groupIndex ,itemIndex, needToMoveInFocus ? 1 : 0);
            // Completes a move-in that RTList_FocusGained postponed because the focused item had
            // no view. A NullReferenceException here is logged with the null state of the objects
            // involved and rethrown.
            if (checkCurr == index && needToMoveInFocus)
            {
                try
                {
                    UpdateFocus(checkCurr, false, true, false);
                }
                catch (NullReferenceException e)
                {
                    Tizen.Log.Error("TV.FLUX.Component", e.Message);
                    Tizen.Log.Error("TV.FLUX.Component", e.Source);
                    Tizen.Log.Error("TV.FLUX.Component", e.StackTrace);
                    string s = $"[CheckNullInstance] this:{this==null} comp:{comp==null} item:{item==null} item.comp:{item?.comp==null} scrollableView:{scrollableView==null}";
                    Tizen.Log.Error("TV.FLUX.Component", s);
                    throw new NullReferenceException(s, e);
                }
            }

            FluxExLogger.DebugP("PAIR BindComponemt %s1-%d1 UID:%d2, ComponentID:%d3 NAME:%s2", Name, index, uid, item.comp.ID, comp.Name);
        }

        private void UnbindComponentUID(int uid, bool isRemove = true)
        {
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("ownBridge is null. return");
                return;
            }

            // Find Item and Comp
            FluxExLogger.DebugP("uid:%d1 isRemove:%d2", uid, isRemove ? 1 : 0);
            // Unknown uids and items without a view return quietly. The NItems entry always stays
            // and only loses its view.
            int index = IndexFromUID(uid);

            if (index < 0 || index >= MAIN.NItems.Count)
            {
                FluxExLogger.ErrorP("MODIFY can't find uid:(%d1)", uid);
                return;
            }

            var item = MAIN.NItems.ElementAtOrDefault(index);

            if (item == null)
            {
                FluxExLogger.ErrorP("NListItem at (%d1) is null", index);
                return;
            }

            var comp = item.comp;
            ConvertMultigroupIndex(index, out var groupIndexForDebug, out var itemIndexForDebug);

            if (comp == null)
            {
                return;
            }

            FluxExLogger.DebugP("PAIR UnbindComponemt %s1-%d1 UID:%d2, ComponentID:%d3  isRemove:%d4 NAME:%s2", Name, index, uid, item.comp.ID, isRemove ? 1 : 0, comp.Name);

            item.comp = null;

            // isRemove marks an item leaving the list. If it is its group's only counted item, the
            // title is unbound with its GroupItems entry and UnbindGroupDivider is called for the
            // group. When group g + 1 is absent or empty, UnbindGroupDivider is also called for g
            // - 1. With isRemove false, titles and dividers stay.
            if (isRemove)
            {
                // When removing last item in group
                if (GroupItemCount[groupIndexForDebug] <= 1)
                {
                    // Remove GroupTitle.
                    UnbindGroupTitle(groupIndexForDebug, true);

                    // Remove Divider
                    UnbindGroupDivider(groupIndexForDebug);

                    // Remove below divider
                    if (GroupItemCount.ContainsKey(groupIndexForDebug + 1) == false
                        || GroupItemCount[groupIndexForDebug + 1] < 1)
                    {
                        UnbindGroupDivider(groupIndexForDebug - 1);
                    }
                }
                FluxExLogger.DebugP("Group/Item Index:%d1/%d2", groupIndexForDebug, itemIndexForDebug);
            }
            // Associate with bridge
            string type = item.type;

            ownBridge.OnUnBindComponent(type, comp);
            item.completeBind = false;

            // The scale resets to 1 so a pooled view starts unscaled.
            comp.Scale = new Vector3(1.0f, 1.0f, 1.0f);

            // Recycler
            if (isRemove && GlobalRecyclerEnabled)
            {
                // Global pooling needs both isRemove and GlobalRecyclerEnabled. Every other case
                // hides, detaches and pushes to the local pool, destroying the view through the
                // bridge when the pool refuses it.
                comp.Hide();
                scrollableView.Remove(comp);
                Recycler.Instance.Push(type, comp);
                FluxExLogger.DebugP("Recycler.Push:%d1", localRecycler.Count(type));
            }
            else
            {
                comp.Hide();
                scrollableView.Remove(comp);
                if (!localRecycler.LocalPush(type, comp))
                {
                    ownBridge.OnDestroyItemComponent(comp);
                }
                FluxExLogger.DebugP("localRecycler.Push:%s1, %d1", type, localRecycler.Count(type));
            }
        }

        private void BindGroupDivider(int uid, int linearIndex, int groupIndex, NListItem item)
        {
            // Bad input or an existing divider for the group returns. Divider views are created
            // here rather than taken from a pool.
            if (item == null || linearIndex < 0 || groupIndex < 0)
            {
                return;
            }

            NListGroupItem group = GetGroupItem(groupIndex);

            if (group.divider != null)
            {
                return;
            }

            Dictionary<string, Object> attribute = new Dictionary<string, Object>();
            ownBridge.GetGroupDividerProperty(groupIndex, attribute);

            // The height falls back to a fixed pixel value unless the bridge gives UnitSizeHeight;
            // the width is the ScrollableView's dividerWidth.
            int height = 205;
            if (attribute.TryGetValue("UnitSizeHeight", out Object value2))
            {
                height = DisplayMetrics.Instance.UnitToPixel((int)value2);
            }

            Divider comp = new Divider("DividerV") {Size2D = new Size2D(scrollableView.dividerWidth, height)};
            if (attribute.TryGetValue("MainColorChip", out Object value3))
            {
                comp.MainColorChip = value3 as string;
            }

            if (attribute.TryGetValue("SubColorChip", out Object value4))
            {
                comp.SubColorChip = value4 as string;
            }

            if (attribute.TryGetValue("UnitPadding", out Object value5))
            {
                // Start and End are zeroed on the Extents object taken from the attribute
                // dictionary itself before it is applied.
                if (value5 is Extents padding)
                {
                    padding.Start = 0;
                    padding.End = 0;
                    comp.UnitPadding = padding;
                }
            }

            scrollableView.Add(comp);
            comp.UpdateLayout();
            group.divider = comp;

            // The renderer gets the divider's ID and pixel size after its layout.
            RenderEvent eventinfo = new RenderEvent { requestType = RenderEvent.EType.COMPLETE_BIND_GROUPDIVIDER, linearIndex = linearIndex, uid = uid };
            eventinfo.indexGroup = groupIndex;
            eventinfo.divider.componentId = comp.ID;
            eventinfo.divider.width = comp.Size2D.Width;
            eventinfo.divider.height = comp.Size2D.Height;
            scrollableView.PutRenderEvent(eventinfo);
        }

        private bool ItemKeyEvent(object source, View.KeyEventArgs e)
        {
            string keyPressedName = e.Key.KeyPressedName;

            // Only key Down is handled; Up of any key returns false.
            if (e.Key.State == Key.StateType.Down)
            {
                FluxExLogger.InfoP("ItemKeyEvent : %s1", keyPressedName);
                // Left and Right return whatever ProcessDirectionKey decides, so at the list's
                // ends the key is left unconsumed.
                if (keyPressedName == "Right" || keyPressedName == "Left")
                {
                    HideMouseArrow();
                    return ProcessDirectionKey(keyPressedName);
                }

                // Return and KP_Enter click the focused item but still return false, so the key is
                // not consumed.
                if (keyPressedName == "Return" || keyPressedName == "KP_Enter")
                {
                    FluxExLogger.DebugP("[RTLIST] KEY INPUTTED %s1", keyPressedName);

                    HideMouseArrow();
                    DispatchItemClicked("Click", scrollableView.CurrentFocusIndex);
                }
                else
                {
                    FluxExLogger.DebugP("[RTLIST] KEY INPUTTED %s1", keyPressedName);
                }
            }

            FluxExLogger.InfoP("[RTLIST] Return false %s1", keyPressedName);
            return false;
        }

        private bool ProcessDirectionKey(string keyPressedName)
        {
            // Keys are ignored while a drag controls scrolling.
            if (scrollableView.GestureScrollMode)
            {
                return false;
            }

            int cFocusIndex = scrollableView.CurrentFocusIndex;

            // In RTL, Left and Right swap; after the swap, "Right" always means the next linear
            // index.
            if(scrollableView.UIDirection == UIDirection.RTL)
            {
                if(keyPressedName == "Right")
                {
                    keyPressedName = "Left";
                }
                else if(keyPressedName == "Left")
                {
                    keyPressedName = "Right";
                }
            }

            // An empty list, and a move past either end, return false without moving, leaving the
            // key unconsumed.
            if (totalItemCount <= 0)
            {
                return false;
            }
            else if (keyPressedName == "Left" && scrollableView.CurrentFocusIndex == 0)
            {
                return false;
            }
            else if (keyPressedName == "Right" && scrollableView.CurrentFocusIndex >= totalItemCount - 1)
            {
                return false;
            }

            cFocusIndex += keyPressedName == "Right" ? 1 : -1;
            cFocusIndex = (cFocusIndex + totalItemCount) % totalItemCount;

            // In edit mode the key moves the focused item instead of the focus. Outside the range
            // it is consumed with no effect. Inside the range, the bridge's TC_API receives MOVE
            // with group, from item and to item, and false is returned.
            if (editModeEnabled)
            {
                if (cFocusIndex < editModeRangeStart || cFocusIndex > editModeRangeEnd)
                {
                    return true;
                }

                this.EditModeArrowController.UpdateVisiblity(cFocusIndex);

                ConvertMultigroupIndex(cFocusIndex, out var groupIndex, out var toItemIndex);

                ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out _, out var fromItemIndex);

                // To set DestPos properly, itemIndex should be correct.
                ownBridge.TC_API("MOVE", new int[] { groupIndex, fromItemIndex, toItemIndex });
                return false;
            }

            GetFocusedItemIndex(out var group, out var item);
            FluxExLogger.InfoP("[NList] currentFocusIndex [%d1] , groupIndex [%d2] itemIndex[%d3]", scrollableView.CurrentFocusIndex, group, item);

            // Normal navigation moves focus by one and consumes the key.
            UpdateFocus(cFocusIndex);
            return true;
        }

        public static int GetUID()
        {
            // Pre-increment of the shared static counter.
            return ++g_uid;
        }

        private void NotifiedAddData(int groupIndex, int itemIndex)
        {
            var item = new NListItem();
            item.uid = GetUID();
            UpdateItemsCount(groupIndex, 1);

            if (!ConvertLinearIndex(out var linearIndex, groupIndex, itemIndex))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , itemIndex:[%d2]", groupIndex, itemIndex);
                return;
            }

            MAIN.NItems.Insert(linearIndex, item);
            FluxExLogger.InfoP("[%d1] NotifiedAddData is called group index %d2-%d3, linearIndex:%d4", ID, groupIndex, itemIndex, linearIndex);

            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.INSERT };
            eventinfo.indexGroup = groupIndex;
            eventinfo.indexItem = itemIndex;
            eventinfo.linearIndex = linearIndex;
            eventinfo.uid = g_uid;

            scrollableView.PutRenderEvent(eventinfo);
            UpdateRendering(3000);
        }

        /// <summary>
        /// Rebuilds everything from the bridge, then keeps focus at the old index clamped to the
        /// new last item: focus 7 with 5 items becomes 4. moveIn ensures the update is not skipped.
        /// </summary>
        private void NotifiedResetData()
        {
            FluxExLogger.InfoP("NotifiedResetData [%d1], total:[%d2], CurrentFocusIndex:[%d3]", ID, totalItemCount, scrollableView.CurrentFocusIndex);
            RebindItems();
            if (totalItemCount > 0)
            {
                var newFocusIndex = scrollableView.CurrentFocusIndex;
                if (!(newFocusIndex < totalItemCount)) newFocusIndex = totalItemCount - 1;

                UpdateFocus(newFocusIndex, moveIn: true);
            }
        }

        private void NotifiedInsertData(int groupIndex, int itemIndex, int count, bool preLoadingComp = false, bool enableMotion = false)
        {
            // A zero count is only logged; the rest runs with empty arrays.
            if (count == 0)
            {
                FluxExLogger.ErrorP("[%d1] ItemCount is zero. ", ID);
            }

            // Counts are raised before the conversion so that an append is valid: a group with 3
            // items inserting 2 at item 3 now has 5, and item 3 converts without clamping.
            UpdateItemsCount(groupIndex, count);

            if (!ConvertLinearIndex(out var linearIndex, groupIndex, itemIndex))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , itemIndex:[%d2]", groupIndex, itemIndex);
                return;
            }

            int[] uidList = new int[count];
            int[] ewList = new int[count];
            int[] ehList = new int[count];

            // Each new entry gets a uid and an expected size as in InitializeItem, and is inserted
            // in order at linearIndex plus its offset.
            for (var count_index = 0; count_index < count; count_index++)
            {
                var item = new NListItem();
                item.uid = GetUID();
                uidList[count_index] = item.uid;

                // Need to check if the item has fixed size or different size.
                // And pass width/height.
                UnitSize fixedSize = ownBridge.ExpectedItemUnitSize(groupIndex, itemIndex + count_index);

                if (fixedSize != null)
                {
                    ewList[count_index] = DisplayMetrics.Instance.UnitToPixel(fixedSize.Width);
                    ehList[count_index] = DisplayMetrics.Instance.UnitToPixel(fixedSize.Height);
                }
                else
                {
                    ewList[count_index] = ownBridge.GetExpectedWidth(groupIndex, itemIndex + count_index);
                    ehList[count_index] = 0;
                }

                MAIN.NItems.Insert(linearIndex + count_index, item);

                // Preloading
                if (preLoadingComp)
                {
                    // Preloading creates the view now; BindComponentUID later reuses it instead of
                    // taking one from the pools.
                    var type = ownBridge.GetItemViewType(groupIndex, itemIndex + count_index);
                    item.type = type;
                    item.comp = GetComponent(type);
                }
            }
            FluxExLogger.InfoP("NotifiedInsertData is called. groupIndex[%d1] , itemIndex[%d2] , count [%d3], group count[%d4], itemcount :[%d5]",
                groupIndex, itemIndex, count, groupCount, totalItemCount);

            // One INSERT carries all uids and sizes; enableMotion comes from the bridge's event.
            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.INSERT, indexGroup = groupIndex, indexItem = itemIndex, linearIndex = linearIndex, enableMotion = enableMotion };
            eventinfo.insert.uid = uidList;
            eventinfo.insert.count = count;
            eventinfo.insert.width = ewList;
            eventinfo.insert.height = ehList;
            scrollableView.PutRenderEvent(eventinfo);

            ListEventArgs eventArgs = new ListEventArgs
            {
                EventType = ListEventType.ItemInserted,
                param = new int[4] { groupIndex, itemIndex, count, -1 }
            };
            listEventHandlers?.Invoke(this, eventArgs);

            // Inserting at or before the focus shifts focus by count so the same item stays
            // focused: focus 4 with 2 items inserted at 2 becomes 6.
            if (linearIndex <= scrollableView.CurrentFocusIndex)
            {
                UpdateFocus(scrollableView.CurrentFocusIndex + count);
            }

            UpdateRendering(4000);
        }

        private bool CheckToRemove(int groupIndex, int itemIndex)
        {
            // Valid only for a known group with itemIndex below its count; negative indexes pass
            // here and fail in ConvertLinearIndex.
            if (!GroupItemCount.TryGetValue(groupIndex, out var ItemCount))
            {
                return false;
            }

            if (ItemCount <= itemIndex)
            {
                return false;
            }

            return true;
        }

        private void NotifiedRemoveData(int groupIndex, int itemIndex, bool enableMotion = false)
        {
            if (!CheckToRemove(groupIndex, itemIndex))
            {
                FluxExLogger.ErrorP("Exception !! Group Item number is not enough!! groupIndex:[%d1] , itemIndex:[%d2]", groupIndex, itemIndex);
                return;
            }


            int linearIndex;
            if (!ConvertLinearIndex(out linearIndex, groupIndex, itemIndex))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , itemIndex:[%d2]", groupIndex, itemIndex);
                return;
            }

            bool checkUpdate = false;
            var curFocusIndex = scrollableView.CurrentFocusIndex;
            var focusAt = scrollableView.CurrentFocusIndex;

            FluxExLogger.InfoP("NotifiedRemoveData is called. groupIndex[%d1] , itemIndex[%d2] , LinearIndex:%d3, curFocusIndex:%d4", groupIndex, itemIndex, linearIndex, curFocusIndex);

            // Preprocessing of removal
            if (linearIndex <= curFocusIndex)
            {
                // Removing before the focus lowers it by one. Removing the focused item keeps the
                // index, so the next item takes focus, unless it was the last item, which lowers
                // it. With 5 items and focus 2, removing 1 gives 1 and removing 2 gives 2; with
                // focus 4, removing 4 gives 3.
                if (linearIndex == totalItemCount - 1 || linearIndex < curFocusIndex)
                {
                    focusAt = curFocusIndex - 1;
                }
                checkUpdate = true;

                if (curFocusIndex == linearIndex)
                {
                    var removeMainItem = MAIN.NItems.ElementAtOrDefault(curFocusIndex);
                    // A focused view that is being removed loses focus first.
                    if (removeMainItem != null && removeMainItem.comp?.Focused == true && removeMainItem.comp != null)
                    {
                        FluxExLogger.DebugP("[KILLFOCUS] KillFocus is called Comp ID [%d1]", removeMainItem.comp.ID);
                        removeMainItem.comp?.KillFocus();
                        removeMainItem.needFocus = false;
                    }
                }
            }

            // Whether the group empties is read before the count drops.
            bool isRemoveGroup = false;

            if (GroupItemCount.ContainsKey(groupIndex))
                isRemoveGroup = GroupItemCount[groupIndex] <= 1;

            // The order matters. The uid is read first, and unbinding runs while GroupItemCount
            // still counts the item, since it checks for a group's last item. Only then are the
            // entry removed and the count lowered.
            var removeUID = UIDFromIndex(linearIndex);  // To get runtime uid, It should be put before UnbindComponent
            UnbindComponentUID(removeUID);  // In this function, Component can be removed and set null reference.
            MAIN.NItems.RemoveAt(linearIndex);

            UpdateItemsCount(groupIndex, -1);
            // Data handling of removal
            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.REMOVE, indexGroup = groupIndex, indexItem = itemIndex, linearIndex = linearIndex, uid = removeUID, enableMotion = enableMotion };
            // REMOVE tells the renderer whether the group vanished; ItemDeleted reports a count of
            // 1.
            eventinfo.remove.removeGroup = isRemoveGroup;
            scrollableView.PutRenderEvent(eventinfo);

            ListEventArgs eventArgs = new ListEventArgs
            {
                EventType = ListEventType.ItemDeleted,
                param = new int[4] { groupIndex, itemIndex, 1, -1 }
            };
            listEventHandlers?.Invoke(this, eventArgs);
            // bForceUpdate applies the adjusted focus even when its index equals the current one.
            if (checkUpdate)
            {
                // unclamping pivot
                UpdateFocus(focusAt, false, false, false, true);
            }

            UpdateRendering(4000);
        }

        private void NotifiedUpdateData(int groupIndex, int itemIndex)
        {
            if (!ConvertLinearIndex(out int linearIndex, groupIndex, itemIndex))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , itemIndex:[%d2]", groupIndex, itemIndex);
                return;
            }

            FluxExLogger.InfoP("[DATA TEST] NotifiedUpdateData is called. groupIndex[%d1] , itemIndex[%d2] , LinearIndex:%d3",
                groupIndex, itemIndex, linearIndex);

            // Rebinds or replaces the view only if the item has one; other items get the new data
            // when they bind.
            UpdateComponentUID(UIDFromIndex(linearIndex));
        }

        private void NotifiedMoveData(int groupIndex, int from, int to)
        {
            // Both item indexes are resolved in the same group.
            if (!ConvertLinearIndex(out var prevIndex, groupIndex, from))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , from:[%d2]", groupIndex, from);
                return;
            }

            if (!ConvertLinearIndex(out var nextIndex, groupIndex, to))
            {
                FluxExLogger.ErrorP("Exception !! Index invalid groupIndex:[%d1] , to:[%d2]", groupIndex, to);
                return;
            }

            FluxExLogger.InfoP("[DATA TEST] NotifiedSwapData is called group index %d1, prevIndex:%d2, next:%d3 // (%d4)->(%d5)", groupIndex, from, to, prevIndex, nextIndex);

            // from and to are item indexes in the group, so their linear indexes are used here.

            if (prevIndex < nextIndex)
            {
                // This is a rotation, not a swap. With A B C D E, moving 1 to 3 gives A C D B E,
                // and moving 3 to 1 gives A D B C E. Views stay bound to their entries.
                NListItem itemToMove = MAIN.NItems[prevIndex];
                for (int i = prevIndex; i < nextIndex; i++)
                {
                    MAIN.NItems[i] = MAIN.NItems[i + 1];
                }
                MAIN.NItems[nextIndex] = itemToMove;
            }
            else
            {
                NListItem itemToMove = MAIN.NItems[prevIndex];
                for (int i = prevIndex; i > nextIndex; i--)
                {
                    MAIN.NItems[i] = MAIN.NItems[i - 1];
                }
                MAIN.NItems[nextIndex] = itemToMove;
            }

            // We do NOT unbind/rebind item-view components for make them move.
            // Items' widths are properties variables so by changing item sizes the animations can be acted by Views & Renderer.

            var eventinfo = new RenderEvent { requestType = RenderEvent.EType.MOVE };
            // MOVE uses linear indexes.
            eventinfo.move.from = prevIndex;
            eventinfo.move.to = nextIndex;
            scrollableView.PutRenderEvent(eventinfo);

            // In edit mode, focus follows the moved item.
            if (editModeEnabled)
            {
                // Restore focus
                UpdateFocus(nextIndex);
            }
        }

        private void NotifiedTitleChange(int groupIndex)
        {
            // Only an existing title is refreshed here; other titles get their content when
            // BindGroupTitle runs.
            if (MAIN.GroupItems.TryGetValue(groupIndex, out var group))
            {
                if (group.groupTitle != null)
                {
                    int oldWidth = group.groupTitle.UnitSize.Width;
                    int oldHeight = group.groupTitle.UnitSize.Height;

                    ownBridge.OnBindGroupTitle(group.groupTitle, groupIndex);

                    // Sizes are compared in units; on a change, the renderer receives the new
                    // pixel size.
                    if (oldWidth != group.groupTitle.UnitSizeWidth || oldHeight != group.groupTitle.UnitSizeHeight)
                    {
                        RenderEvent req = new RenderEvent { requestType = RenderEvent.EType.UPDATE_GROUPNAME, indexGroup = groupIndex };
                        req.update.compId = group.groupTitle.ID;
                        req.update.width = group.groupTitle.Size2D.Width;
                        req.update.height = group.groupTitle.Size2D.Height;
                        scrollableView.PutRenderEvent(req);
                    }
                }
            }
        }

        private void OnItemEvent(object sender, NListBridge.ItemEventArgs e)
        {
            // param carries group and item first. For Insert, the third value is the count and a
            // fourth value of 1 requests preloading; for Move, the third is the target item.
            FluxExLogger.ErrorP("[%d1], EventType:%s1 - {%d2}, {%d3}, {%d4}, {%d5}", ID, e.EventType.ToString(), e.param[0], e.param[1], e.param[2], e.param[3]);
            switch (e.EventType)
            {
                case NListBridge.ItemEventTypes.Insert:
                    int insertGroupIndex = e.param[0];
                    int insertItemIndex = e.param[1];
                    int insertItemCount = e.param[2];
                    bool preLoadingComp = e.param[3] == 1 ? true : false;
                    NotifiedInsertData(insertGroupIndex, insertItemIndex, insertItemCount, preLoadingComp, e.MotionEnabled);
                    break;
                case NListBridge.ItemEventTypes.Remove:
                    int removeGroupIndex = e.param[0];
                    int removeItemIndex = e.param[1];
                    NotifiedRemoveData(removeGroupIndex, removeItemIndex, e.MotionEnabled);
                    break;
                case NListBridge.ItemEventTypes.Move:
                    int moveGroupIndex = e.param[0];
                    int moveFrom = e.param[1];
                    int moveTo = e.param[2];
                    NotifiedMoveData(moveGroupIndex, moveFrom, moveTo);
                    break;
                case NListBridge.ItemEventTypes.Change:
                    int changeGroupIndex = e.param[0];
                    int changeItemIndex = e.param[1];
                    NotifiedUpdateData(changeGroupIndex, changeItemIndex);
                    break;
                case NListBridge.ItemEventTypes.Reset:
                    NotifiedResetData();
                    break;
                case NListBridge.ItemEventTypes.TitleChange:
                    int titleIndex = e.param[0];
                    NotifiedTitleChange(titleIndex);
                    break;
                case NListBridge.ItemEventTypes.InsertGroup:
                    break;
                case NListBridge.ItemEventTypes.RemoveGroup:
                    break;
            }
        }

        /// <summary>
        /// For an unknown group, only a positive diff creates the entry. For a known group, a
        /// change that would go below zero is refused and false returned: count 2 with diff -3
        /// changes nothing. The arrows are refreshed either way.
        /// </summary>
        private bool UpdateItemsCount(int groupIndex, int diff)
        {
            bool ret = false;

            if (!GroupItemCount.TryGetValue(groupIndex, out var count))
            {
                if (diff > 0)
                {
                    totalItemCount += diff;
                    GroupItemCount[groupIndex] = diff;
                    ret = true;
                }
            }
            else
            {
                if ((count + diff) >= 0)
                {
                    totalItemCount += diff;
                    GroupItemCount[groupIndex] += diff;
                    ret = true;
                }
            }
            UpdateMouseArrow();

            FluxExLogger.ErrorP("[%d1], groupIndex:%d2, diff:%d3, count:{%d4}, totalItemCount:%d5", ID, groupIndex, diff, count, totalItemCount);
            return ret;
        }

        /// <summary>
        /// Reloads all counts from the bridge and returns 0 without a bridge. The cache is cleared
        /// when the group count changed, so stale groups vanish, and then each group is written.
        /// </summary>
        private int UpdateItemsCount()
        {
            if (ownBridge == null)
            {
                return 0;
            }

            int newTotalItemCount = 0;
            groupCount = ownBridge.GetGroupCount();

            if (GroupItemCount == null)
            {
                GroupItemCount = new Dictionary<int, int>();
            }

            if (GroupItemCount.Count != groupCount)
            {
                GroupItemCount.Clear();
            }

            for (int i = 0; i < groupCount; i++)
            {
                int cachedGroupItemCount = ownBridge.GetItemCount(i);
                GroupItemCount[i] = cachedGroupItemCount;
                FluxExLogger.InfoP("UpdateItemCount group[%d1] = %d2", i, GroupItemCount[i]);

                newTotalItemCount += cachedGroupItemCount;
            }

            // The ScrollableView gets the same total.
            scrollableView.TotalItemCount = newTotalItemCount;
            totalItemCount = newTotalItemCount;

            return totalItemCount;
        }

        /// <summary>
        /// Convert multigroup index to linear index
        /// </summary>
        /// <param name="index">linear index</param>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        /// <returns>If return index is -1 then convert fail</returns>
        private bool ConvertLinearIndex(out int index, int groupIndex, int itemIndex)
        {
            // Fails without a bridge, for negative indexes, or for a group at or beyond the cached
            // group count.
            if (ownBridge == null || !(groupIndex >= 0 && itemIndex >= 0) || !(groupIndex < GroupItemCount.Count))
            {
                index = -1;
                return false;
            }
            // The item index is clamped to the group size, then the earlier groups are added. With
            // groups of 3, 2 and 4, (2, 1) gives 1 + 3 + 2 = 6, and (1, 5) clamps to 2 and gives
            // 5, the first item of group 2.
            index = itemIndex < GroupItemCount[groupIndex] ? itemIndex : GroupItemCount[groupIndex];
            for (int tempGroupIndex = 0; tempGroupIndex < groupIndex; tempGroupIndex++)
            {
                index += GroupItemCount[tempGroupIndex];
            }
            return true;
        }

        /// <summary>
        /// Convert linear index to group index and item index
        /// </summary>
        /// <param name="linearIndex"> linear index </param>
        /// <param name="groupIndex"> group index </param>
        /// <param name="itemIndex"> item index </param>
        /// <returns></returns>
        private bool ConvertMultigroupIndex(int linearIndex, out int groupIndex, out int itemIndex)
        {
            // Both outputs start at -1 and stay so on failure.
            groupIndex = -1;
            itemIndex = -1;

            if (groupCount <= 0 || ownBridge == null || linearIndex < 0 || !(totalItemCount > linearIndex))
            {
                return false;
            }

            // Walks the groups, subtracting counts from linearIndex + 1 until one group holds it.
            // With groups 3, 2, 4 and linear 6, 7 becomes 4 after group 0 and 2 after group 1, and
            // group 2 holds it at item 1. Empty groups never match, since the counter stays at
            // least 1.
            int targetGroupIndex = 0;
            int targetItemIndex = linearIndex + 1;

            while (targetGroupIndex < groupCount)
            {
                if (GroupItemCount.TryGetValue(targetGroupIndex, out var itemCount))
                {
                    if (targetItemIndex - itemCount <= 0)
                    {
                        groupIndex = targetGroupIndex;
                        itemIndex = targetItemIndex - 1;
                        break;
                    }
                    else
                    {
                        targetItemIndex -= itemCount;
                    }
                }

                ++targetGroupIndex;
            }
            return true;
        }
        /// <summary>
        /// Create New GroupItem in Dictionary, if item is not exist
        /// </summary>
        /// <param name="groupIndex">group index </param>
        /// <returns>newly created MainThreadItems.GroupItems</returns>
        private NListGroupItem GetGroupItem(int groupIndex)
        {
            // Creates the entry on demand, so callers always get a group item.
            if (!MAIN.GroupItems.ContainsKey(groupIndex))
            {
                MAIN.GroupItems[groupIndex] = new NListGroupItem();
            }

            var groupItem = MAIN.GroupItems[groupIndex];
            return groupItem;
        }

        private void BindGroupTitle(int groupIndex)
        {
            FluxExLogger.DebugP("Bind GroupTitle GroupIndex:(%d1)", groupIndex);
            string type = ownBridge.GetGroupTitleType(groupIndex);
            Component comp = null;

            // Title views come from the title pool by the bridge's title type, else the bridge
            // creates one; a null result leaves the group without a title.
            if (!titleTextRecycler.LocalPop(type, ref comp))
            {
                comp = ownBridge.OnCreateGroupTitleComponent(type);
            }

            if (comp == null)
            {
                return;
            }

            GetGroupItem(groupIndex).groupTitle = comp;
            ownBridge.OnBindGroupTitle(comp, groupIndex);
            // Set position and Add
            titleArea.Add(comp);
            // Titles are lowered under their siblings in titleArea.
            comp.LowerToBottom();

            // The title of the focused item's group gets focus when the list has focus or a
            // move-in is pending.
            if (ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out var tmpGroupIndex, out var tmpItemIndex))
            {
                if (groupIndex == tmpGroupIndex && (needToMoveInFocus || HasFocus()))
                {
                    UpdateGroupTitleFocus(groupIndex, true, false);
                }
            }

            // notify
            RenderEvent req = new RenderEvent { requestType = RenderEvent.EType.COMPLETE_BIND_GROUP_NAME };
            // The renderer gets the title's ID and pixel size.
            req.indexGroup = groupIndex;
            req.connectComponent.componentId = comp.ID;
            req.connectComponent.width = comp.Size2D.Width;
            req.connectComponent.height = comp.Size2D.Height;
            scrollableView.PutRenderEvent(req);
        }

        private void UnbindGroupTitle(int groupIndex, bool remove = false)
        {
            if (!MAIN.GroupItems.TryGetValue(groupIndex, out var group))
            {
                return;
            }

            Component comp = group.groupTitle;
            if (comp == null)
            {
                return;
            }
            FluxExLogger.DebugP("Unbind GroupTitle ID:%d1 GroupIndex:(%d2)", comp.ID, groupIndex);
            // The title loses focus, leaves its parent and returns to the pool under the bridge's
            // current title type, so a bridge is needed.
            if (comp.Focused == true)
            {
                comp.KillFocus();
            }
            comp.Unparent();
            titleTextRecycler.Push(ownBridge.GetGroupTitleType(groupIndex), comp);
            group.groupTitle = null;

            //  This is for the removal of all title. Must need to be clearly deleted here.
            if (remove)
            {
                // remove also drops the GroupItems entry, which holds the group's divider
                // reference too.
                MAIN.GroupItems.Remove(groupIndex);
            }
        }

        private void UnbindGroupDivider(int groupIndex)
        {
            if (!MAIN.GroupItems.TryGetValue(groupIndex, out var group))
            {
                return;
            }

            if (group.divider == null)
            {
                return;
            }

            FluxExLogger.DebugP("Unbind GroupDivider ID:%d1 GroupIndex:(%d2)", group.divider.ID, groupIndex);

            // Dividers are disposed rather than pooled.
            group.divider.Unparent();
            group.divider.Dispose();
            group.divider = null;
        }

        private void OnTileExecute(object sender, ExecuteEventArgs e)
        {
            NList comp = sender as NList;
            // Return on the list also raises FLUX's Execute (with its key): the list's click for
            // Return comes from ItemKeyEvent, so only a pointer's Execute dispatches here.
            if (comp != null && e?.Key == null)
            {
                DispatchItemClicked("Execute", scrollableView.CurrentFocusIndex);
            }
        }

        private void OnTileLongPressExecute(object sender, LongPressExecuteEventArgs e)
        {
            // A long press on the list dispatches for the current focus index.
            NList comp = sender as NList;
            if (comp != null)
            {
                DispatchItemClicked("LongPressExecute", scrollableView.CurrentFocusIndex);
            }
        }

        private void DispatchItemClicked(string clickEventType, int linearIndex)
        {
            // The indexes are -1 when the linear index maps to no item; the click is still
            // dispatched.
            ConvertMultigroupIndex(linearIndex, out var groupIndex, out var itemIndex);
            FluxExLogger.DebugP("[ClickEvent] clickType %s1 is called group [%d1] itemIndex [%d2]", clickEventType, groupIndex, itemIndex);

            var tmpItemList = new ItemClickEventArgs
            {
                Type = clickEventType,
                GroupIndex = groupIndex,
                ItemIndex = itemIndex,
                ItemView = null
            };
            clickEventHandlers?.Invoke(this, tmpItemList);
        }

        [EditorBrowsable(EditorBrowsableState.Never)] // Apps shoudn't call this method.
        public void ProcessEvent()
        {
            if (this == null || listM2M == null || MAIN == null)
            {
                FluxExLogger.ErrorP("[NLIST-PROCESS] ProcessEvent Failed");
                return;
            }

            MainEvent e = new MainEvent();
            // The start time is taken here for the 300 ms processing budget checked after each
            // event.
            ulong ulBegin = SteadyClock.GetNanoseconds();

            // Modifying events
            while (queueR2M.TryDequeue(out e))
            {
                // Queued events are appended after any left over from the previous call.
                listM2M.Add(e);
            }

            if (listM2M.Count == 0)
            {// We don't need to process
                FluxExLogger.DebugP("[NLIST-PROCESS] >>>>>>>>>>>>> listM2M count is 0 return");
                return;
            }

            FluxExLogger.DebugP("[NLIST-PROCESS] >>>>>>>>>>>>> Process Event is called listM2M.Count: %d1", listM2M.Count);

            // Adjusting events
            for (int i = listM2M.Count - 1; i >= 0; i--)
            {
                // This pass runs from the end and cancels pairs with the same uid. A bind followed
                // later in the list by an unbind with a larger inc goes, as does an unbind listed
                // before a bind when the unbind's inc is larger. For example, BIND uid 5 inc 10
                // followed by UNBIND uid 5 inc 12 both go. RemoveAt(j) runs before RemoveAt(i),
                // since j > i, so i stays valid.
                MainEvent e1 = listM2M[i];
                for (int j = i + 1; j < listM2M.Count; j++)
                {
                    // Conflict-Pair : Bind<->Unbind
                    MainEvent e2 = listM2M[j];
                    if (e1.uid != e2.uid)
                    {
                        continue;
                    }

                    if (e1.type == MainEvent.EType.BIND_COMPONENT && e2.type == MainEvent.EType.UNBIND_COMPONENT)
                    {
                        if (e1.inc < e2.inc)
                        {
                            FluxExLogger.DebugP("[NLIST-PROCESS] Bind/ Unbind  UID:%d1", e2.uid);
                            listM2M.RemoveAt(j);
                            listM2M.RemoveAt(i);
                            break;
                        }
                    }

                    if (e1.type == MainEvent.EType.UNBIND_COMPONENT && e2.type == MainEvent.EType.BIND_COMPONENT)
                    {
                        if (e1.inc > e2.inc)
                        {
                            FluxExLogger.DebugP("[NLIST-PROCESS] Bind/ Unbind  UID:%d1", e2.uid);
                            listM2M.RemoveAt(j);
                            listM2M.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            // Processing events
            while (true) // re-use e
            {
                if (listM2M.Count == 0)
                {
                    FluxExLogger.DebugP("[NLIST-PROCESS] >>>>>>>>>>>>> listM2M count is 0 return 222");
                    break;
                }

                // First in, first out; events from an earlier binding (an older renderUID) are
                // skipped.
                e = listM2M[0];
                listM2M.RemoveAt(0);
                if(e.renderUID != MAIN.renderUID)
                {
                    continue;
                }
                switch (e.type)
                {
                    case MainEvent.EType.BIND_COMPONENT:
                        FluxExLogger.DebugP("[NLIST-PROCESS] >>>>>>>>>>>>> BindComponentUID is called");
                        BindComponentUID(e.uid, e.x, e.y, e.scale, e.divider, e.asyncBind);
                        break;

                    // Removal unbinds also mark the focus changed and the view dirty, so the
                    // renderer redraws.
                    case MainEvent.EType.UNBIND_COMPONENT:
                        UnbindComponentUID(e.uid, e.isRemove);

                        if (e.isRemove)
                        {
                            FluxExLogger.DebugP("isDirty = true");
                            scrollableView.FocusChanged = true;
                            scrollableView.isDirty = true;
                        }
                        break;

                    // A group title binds only for a group that already has an entry and no title.
                    case MainEvent.EType.BIND_GROUPNAME:
                        if (!MAIN.GroupItems.TryGetValue(e.groupIndex, out var group))
                        {
                            break;
                        }

                        if (group.groupTitle != null)
                        {
                            FluxExLogger.DebugP("Bind GroupTitle GroupIndex:(%d1) Failed. already binded", e.groupIndex);
                        }
                        else
                        {
                            BindGroupTitle(e.groupIndex);
                        }
                        break;

                    case MainEvent.EType.UNBIND_GROUPNAME:
                        UnbindGroupTitle(e.groupIndex);
                        break;

                    case MainEvent.EType.LANDING_FINISH:
                        // Arrow visibility is refreshed only when the state of either arrow
                        // changed.
                        if (MouseArrow.CheckAvailable(clipRoot.ID))
                        {
                            var isPrevArrowVisPrev = prevArrowVis;
                            var isNextArrowVisPrev = nextArrowVis;
                            CheckArrowState();

                            // Show arrow if the current arrow states are different.
                            if (isPrevArrowVisPrev != prevArrowVis || isNextArrowVisPrev != nextArrowVis)
                            {
                                UpdateMouseArrow();
                            }
                        }

                        // In case the gesture scroll has finished
                        if (scrollableView.GestureScrollMode && LastGestureStateType == Gesture.StateType.Finished)
                        {
                            // A finished drag whose scroll has landed ends gesture mode and
                            // refocuses on a visible item.
                            scrollableView.GestureScrollMode = false;
                            SetFocusToClosestFromPrevious();
                        }
                        landingFinished?.Invoke(e.groupIndex, e.itemIndex);
                        break;
                    case MainEvent.EType.PAGE_SIZE_CHANGED:
                        if (EnableMouseArrow)
                        {
                            CheckArrowState();
                            UpdateMouseArrow();
                        }
                        break;
                }

                // Past 300 ms the loop stops, and the remaining events stay in listM2M.
                if (SteadyClock.GetNanoseconds() - ulBegin > 300000000)
                {
                    FluxExLogger.DebugP("[NLIST-PROCESS] >>>>>>>>>>>>> CCLogger.GetTimeMS() - begin is over 300 ms return !");
                    break;
                }
            }

            // Modifying events - Group2 : Unbind
            for (int i = listM2M.Count - 1; i >= 0; i--)
            {
                // Unbinds still pending after the time box run now anyway, walking backwards so
                // RemoveAt skips no entries; leftover binds stay for the next call.
                e = listM2M[i];
                if (e.type == MainEvent.EType.UNBIND_COMPONENT)
                {
                    FluxExLogger.DebugP("[NLIST-PROCESS] >>>>>>>>>>>>> UnbindComponentUID is called!");
                    UnbindComponentUID(e.uid, e.isRemove);
                    if (e.isRemove)
                    {
                        scrollableView.FocusChanged = true;
                        scrollableView.isDirty = true;
                    }
                    listM2M.RemoveAt(i);
                }
            }
        }

        private bool OnWindowInterceptTouchEvent(object source, Window.TouchEventArgs e)
        {
            // Returns false on every path, so the touch is never consumed. Only a primary-button
            // Down during edit mode, with an arrow controller present, can end edit mode.
            if (!editModeEnabled)
            {
                return false;
            }

            if (e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return false;
            }

            if (editModeArrowController == null)
            {
                return false;
            }

            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                // When Interceptor View is Touched directly, this task is working in editmode too.
                // So Blocking logic is needed
                Tizen.NUI.BaseComponents.View target = e.Touch.GetHitView(0);
                if (target != null)
                {
                    // Touching an arrow or the moved item's own view keeps edit mode. Anything
                    // else, including no hit view, raises TouchEditExit and commits the edit.
                    if (target == editModeArrowController.EditModeArrowPrev || target == editModeArrowController.EditModeArrowNext)
                    {
                        // EditModeTab is touched so doesn't need to action.
                        return false;
                    }

                    // If target is this item
                    var compItem = MAIN.NItems.ElementAtOrDefault(scrollableView.CurrentFocusIndex)?.comp;
                    if (target == compItem)
                    {
                        return false;
                    }
                }

                FluxExLogger.FatalP("edit-mode save & exit");
                listEventHandlers?.Invoke(this, new ListEventArgs() { EventType = ListEventType.TouchEditExit });
                ExitEditMode(true);
            }

            return false; // default touch event
        }

        private bool OnWheelEvent(object source, View.WheelEventArgs e)
        {
            // The wheel is converted to a horizontal key name; null means no matching direction,
            // and the wheel is not consumed.
            string newKeyName = GestureDetector.Instance.ConvertWheelEventToHorizontal(e, false);
            if (newKeyName == null)
            {
                return false;
            }

            // A synthetic Down key goes through the base OnKey.
            Key keyEvent = new Key
            {
                KeyPressedName = newKeyName,
                State = Key.StateType.Down
            };
            return OnKey(keyEvent);
        }
    }
}
