/*
 * Implements a recycling, focus-driven scrolling list for a TV UI. It wires a recycler, a view
 * pool, a child helper and an item manager together, hands placement and scrolling to a pluggable
 * ScrollableLayoutManager, and gets item counts, views and titles from a Bridge. Remote keys,
 * wheel ticks (turned into synthetic key presses on idle), pan gestures, scroll bar drags and
 * on-screen mouse arrows all end in either a focus move between loaded items or a layout scroll
 * call. The item focus callbacks keep the shared state in step: the focused item, the stored item,
 * long-press mode and focusInfo. They also raise ListEvent notifications and update group titles
 * and the scroll bar. Both SetLayoutManager and SetBridge must have run before UpdateLayout does
 * any work, and an explicit Dispose unhooks the subscriptions made here and drops the helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json.Serialization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Constants;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX.HAL;
using Tizen.TV.FLUX.Component.ScrollableBaseInternal;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Keeps at most one focused ScrollableItem in itemManager.FocusedItem and mirrors its indices
    /// into info. Many operations quietly return while layout or bridge is still null, so the order
    /// in which they are set matters.
    /// </summary>
    internal class ScrollableBase : Component, IFocusManageable
    {
        /// <summary>
        /// Payload for ItemClickEvent, built by DispatchItemClicked. Type is the click kind string;
        /// this class itself reacts to "Click" (press feedback) and "LongPressExecute" (hides the
        /// mouse arrow).
        /// </summary>
        public class ItemClickEventArgs : EventArgs
        {
            public string Type;
            public int GroupIndex;
            public int ItemIndex;
            public Component ItemView;
        }

        /// <summary>
        /// Kinds carried by ListEvent. This class raises focus, move, touch scroll and touch edit
        /// exit kinds itself; NotifyListEvent lets other code raise any kind.
        /// </summary>
        public enum ListEventType
        {
            FocusChange,
            FocusMoveOut,
            FocusMoveIn,
            ItemMoved,
            ItemDeleted,
            ItemInserted,
            TouchScrollStarted,
            TouchScrollFinished,
            TouchEditExit,
        };

        /// <summary>
        /// Plain data holder. Each event built in this class replaces param and data with fresh
        /// arrays, so the defaults below only show through for events created without them, such as
        /// the touch scroll notifications.
        /// </summary>
        public class ListEventArgs : EventArgs
        {
            /// <summary>
            /// For TouchEditExit, param follows the ItemMoved order: edit group, original index,
            /// edit group, final index. The values are read from the arrow manager as edit mode
            /// ends by touch.
            /// </summary>
            public ListEventType EventType
            {
                get;
                set;
            } = ListEventType.FocusChange;

            /* EventType == FocusChange:
                   param[0]: PrevFocusItemIndex
                   param[1]: PrevFocusIndexInGroup
                   param[2]: NextFocusItemIndex
                   param[3]: NextFocusIndexInGroup

                EventType == FocusMoveOut:
                   param[0]: FocusedItemIndex
                   param[1]: FocusedIndexInGroup
                   param[2]: FocusDirection
                   param[3]:  -

                EventType == FocusMoveIn:
                   param[0]: FocusedItemIndex
                   param[1]: FocusedIndexInGroup
                   param[2]: FocusedByPointing
                   param[3]: -

             * EventType == ItemMoved:
                   param[0]: FromItemIndex
                   param[1]: FromIndexInGroup
                   param[2]: ToItemIndex
                   param[3]: ToIndexInGroup

                data[0]:
                   - EventType == FocusChange : PrevFocusItem
                */
            public int[] param = new int[4];
            /// <summary>
            /// data[0] holds the moved or focused item view for ItemMoved, FocusMoveIn and
            /// TouchEditExit. For FocusChange, data[0] is the previously focused view (null on
            /// first focus) and data[1] is the newly focused one.
            /// </summary>
            public object[] data = new object[2];
        }

        /// <summary>
        /// Window whose InterceptTouchEvent is hooked while edit mode runs with
        /// AutoTouchEditModeExit. It is kept so the handler can be removed from the same window in
        /// MovingExit and Dispose, even if the list has since moved.
        /// </summary>
        private Window currentWindow;

        /// <summary>
        /// Floating group title used by the "PushKeep" subtitle motion. It is created by
        /// CheckAndCreateAttachedTitle and destroyed when the motion type changes or on Dispose.
        /// </summary>
        internal AttachTitle AttachedTitle;

        // internal
        private Bridge bridge;
        /// <summary>
        /// Null until SetLayoutManager runs and again after Dispose; most entry points check it
        /// before use.
        /// </summary>
        private ScrollableLayoutManager layout;
        /// <summary>
        /// The recycler, its pool, the child helper and the item manager are created and linked
        /// once in the constructor. The item manager owns the focused item that nearly all focus
        /// logic reads and writes.
        /// </summary>
        private Recycler recycler;
        private RecycledViewPool recyclerPool;
        private ChildHelper childHelper;
        private ItemManager itemManager;

        /// <summary>
        /// Drives speed-based long-press scrolling. Each successful step replaces it with a fresh
        /// one-shot timer at the layout's repeat interval.
        /// </summary>
        private Timer repeatKeyTimer;
        /// <summary>
        /// Backing delegates for the ItemClickEvent and ListEvent accessors; raising them with ?.
        /// keeps a list with no listeners silent.
        /// </summary>
        private EventHandler<ItemClickEventArgs> clickEventHandlers;
        private EventHandler<ListEventArgs> listEventHandlers;
        /// <summary>
        /// Created once in SetLayoutManager with a single direction matching the scroll axis. It is
        /// detached while edit mode runs so drags do not scroll the list.
        /// </summary>
        private PanGestureDetector panGestureDetector;
        /// <summary>
        /// Screen position where the current pan began. It decides the scroll bar reference side
        /// and the focus side when a pan ends with zero velocity.
        /// </summary>
        private Vector2 startScreenPosition;
        /// <summary>
        /// Starting X of the dragged item plus the X limits it may be dragged between; all are set
        /// when an edit drag starts.
        /// </summary>
        private float startItemPosition;
        private float minItemPosition;
        private float maxItemPosition;
        /// <summary>
        /// A 350 ms timer that keeps shifting the dragged item one slot while it is held against a
        /// list edge. It is created on first need and destroyed in Dispose.
        /// </summary>
        private Timer dragHoldTimer;

        // wheel event
        private string wheelCoventPressedKeyName;
        /// <summary>
        /// Idle callback that replays a converted wheel tick as a key press. It is created lazily
        /// and queued at most once while wheelEventAddIdler is set.
        /// </summary>
        private Delegate WheelEventDelegate;

        // mouse arrow
        private Timer mouseArrowLongPressTimer;
        /// <summary>
        /// While a mouse arrow is held down, the focus move is repeated every 80 ms.
        /// </summary>
        private static readonly uint MOUSE_ARROW_LONG_PRESS_TIMER_DURATION = 80; /* ms */
        /// <summary>
        /// Arrow direction remembered at long-press start, so the repeating timer keeps moving the
        /// same way.
        /// </summary>
        private MouseArrowItemType mouseArrowItemTypeForLongPress;

        /// <summary>
        /// Minimum milliseconds between two presses of the same arrow key; values below 1 turn the
        /// throttle off in CheckKeySkipIntervalTime.
        /// </summary>
        public double KeySkipIntervalTime { get; set; } = 0;
        /// <summary>
        /// Tick count and key name of the last arrow key seen by CheckKeySkipIntervalTime. They are
        /// updated even for dropped keys.
        /// </summary>
        private int previousKeyTime = 0;
        private string previousKeyName = "";
        /// <summary>
        /// Result of the last MoveFocus. OnKey reads it during speed-based long press: when it is
        /// false, keys go straight to ProcessKeyEvent instead of being left to the repeat timer.
        /// </summary>
        private bool ListFocusMovable = true;

        // public
        public bool WheelBounceBackEnabled { get; set; } = false;

        /// <summary>
        /// When set, a "Click" outside edit mode plays the item's press feedback animation.
        /// </summary>
        public bool PressFeedbackEnabled { get; set; } = false;

        /// <summary>
        /// When set, MoveFocus asks AutoFocusAlgorithm for the next view, so focus can land on a
        /// view inside an item rather than only on item views.
        /// </summary>
        public bool AutoFocusEnabled { get; set; } = false;

        /// <summary>
        /// Lets long-press key repeats enter LongPressMode, which flags every loaded item view as
        /// long pressed; the constructor turns it on.
        /// </summary>
        public bool LongPressMotionEnabled { get; set; } = false;

        /// <summary>
        /// Gates key and arrow driven item moves in edit mode, and makes EditModeExit without
        /// submit revert the layout move.
        /// </summary>
        public bool AutoEditModeEnabled { get; set; } = false;

        // internal
        internal bool AutoTouchEditModeExit { get; set; } = true;

        /// <summary>
        /// Copied to the bridge only inside SetBridge, so changes made afterwards do not reach an
        /// already set bridge; the same holds for ItemDividerEnabled.
        /// </summary>
        internal bool GroupDividerEnabled { get; set; } = true;

        internal bool ItemDividerEnabled { get; set; } = false;

        /// <summary>
        /// Supplies the arrows, group titles and mouse-arrow roots; the mouse arrow and edit arrow
        /// paths read it without a null check.
        /// </summary>
        internal ListPresetBase Preset { get; set; } = null;

        internal bool ScrollBarEnabled { get; set; } = true;

        /// <summary>
        /// When set, the layout builds its page info before scroll bar updates, and gesture-driven
        /// updates use the focused item as reference.
        /// </summary>
        internal bool PageBasedScrollBarEnabled { get; set; } = false;

        /// <summary>
        /// Edit mode cannot be turned on while this is set; the EditModeEnabled setter throws.
        /// </summary>
        internal bool LoopEnabled { get; set; } = false;

        /// <summary>
        /// When set, bounce-back is skipped if another focusable view outside the list lies in the
        /// key direction, so focus can leave instead.
        /// </summary>
        internal bool BounceBackWithFocusMovementEnabled { get; set; } = false;

        /// <summary>
        /// Copied into the layout by SetLayoutScrollType only when SetLayoutManager runs, together
        /// with FixedFocusType and LastPageBlankEnabled.
        /// </summary>
        internal bool FixedFocusScrollEnabled { get; set; } = false;

        internal bool LastPageBlankEnabled { get; set; } = true;

        internal ScrollableLayoutManager.FixedFocusTypes FixedFocusType { get; set; } = ScrollableLayoutManager.FixedFocusTypes.Fixed;

        /// <summary>
        /// Shared state handed to the layout, item manager and title code: padding, gaps, focused
        /// and pending indices, long-press and editing flags, focus hint side.
        /// </summary>
        private ScrollableInfo info = new ScrollableInfo();
        private ScrollBarManager scrollBarManager = new ScrollBarManager();
        /// <summary>
        /// True between a FocusMoveIn and the matching FocusMoveOut, so each is raised once per
        /// visit of focus to the list.
        /// </summary>
        private bool isListFocused = false;
        /// <summary>
        /// One-shot flag: OnChildFocusGained clears it. When focus leaves while it is set, the item
        /// that lost focus is shown as Selected.
        /// </summary>
        private bool stateSelectEnabled = false;
        private bool editModeEnabled = false;
        private RemindAnimaion remindAnimaion = new RemindAnimaion();
        private GroupTitleAnimation groupTitleAnimation = new GroupTitleAnimation();
        /// <summary>
        /// Records whether focus is about to leave the list and in which key direction.
        /// OnChildFocusLost reads it to decide whether to run the full focus-out handling.
        /// </summary>
        private FocusInfo focusInfo = new FocusInfo();
        /// <summary>
        /// Created on first need by the EditModeEnabled setter, SetEditableRange or SetEditArrow.
        /// editGroupIndex of -1 means no editable range has been set yet.
        /// </summary>
        private ArrowManager arrowManager = null;
        /// <summary>
        /// Item that most recently lost focus. RestoreFocus returns focus to it, and it is cleared
        /// when that item is destroyed.
        /// </summary>
        private ScrollableItem storedFocusItem = null;
        /// <summary>
        /// Item the dragged item currently overlaps during an edit drag; it is dimmed until the
        /// overlap ends or a move happens.
        /// </summary>
        private ScrollableItem dragEnterItem = null;
        private ScrollableInfo.SideType dragToSide = ScrollableInfo.SideType.NONE;

        /// <summary>
        /// IDs of queued scroll bar drag tasks. Older ones are removed before each new one is
        /// queued, so only the latest drag value is applied.
        /// </summary>
        private List<uint> taskList = new List<uint>();
        /// <summary>
        /// Passed to RemoveAndRecycleScraps during UpdateLayout. It is true only between scroll bar
        /// drag start and drop.
        /// </summary>
        private bool forceRecycle = false;

        private bool enableWheelScroll = false;
        private bool wheelEventAddIdler = false;
        /// <summary>
        /// Wheel ticks seen since the last conversion to a key press. Only the first tick schedules
        /// the idle conversion, which resets this back to 0.
        /// </summary>
        private int wheelEventCount = 0;

        /// <summary>
        /// Set once the arrow has been shown for a hover sequence, so further hover motion does not
        /// re-show it. It is cleared when the mouse cursor hides.
        /// </summary>
        private bool isMouseHoverStartedOrMotionHandled = false;
        /// <summary>
        /// Set when a scroll was started by a mouse arrow double click or a flick.
        /// TouchScrollFinish then refreshes the arrows' disabled state once and clears it.
        /// </summary>
        private bool isScrollAniByMouse = false;
        /// <summary>
        /// Set after a "LongPressExecute" click to keep the mouse arrow hidden. A focus change, an
        /// edit mode exit or any non-move item event clears it.
        /// </summary>
        private bool isListItemEventWillBeHandled = false;

        /// <summary>
        /// The pool is built before the recycler so it can be attached to it, and the item manager
        /// needs the child helper, recycler and pool. The RepeatKeyManager subscription is to a
        /// singleton, so Dispose must remove it.
        /// </summary>
        public ScrollableBase()
        {
            recyclerPool = new RecycledViewPool(this);
            recycler = new Recycler(this);
            recycler.SetRecycledViewPool(recyclerPool);
            childHelper = new ChildHelper(this);
            itemManager = new ItemManager(childHelper, recycler, recyclerPool);

            VisibilityChanged += OnVisibilityChanged;
            RepeatKeyManager.Instance.RepeatKeyEvent += OnRepeatKeyEvent;

            EnablePropagateState = false;
            LongPressMotionEnabled = true;
        }

        /// <summary>
        /// A null bridge is ignored and the previous one stays. Divider flags are copied into the
        /// bridge at this point.
        /// </summary>
        public void SetBridge(Bridge bridge)
        {
            if (bridge == null)
            {
                return;
            }

            this.bridge = bridge;
            this.bridge.ItemEvent += OnItemEvent;
            this.bridge.ItemDividerEnabled = ItemDividerEnabled;
            this.bridge.GroupDividerEnabled = GroupDividerEnabled;

            // PushKeep needs one title over a vertical flow. With more than one group in a
            // horizontally scrolling, non fixed-focus list, it falls back to "Push"; otherwise the
            // attached title is created now that the bridge can supply it.
            if (info.SubtitleMotionType == "PushKeep")
            {
                if (bridge.GetGroupCount() > 1 && (layout?.CanScrollHorizontally() ?? false) && !FixedFocusScrollEnabled)
                {
                    SubtitleMotionType = "Push";
                }
                else
                {
                    CheckAndCreateAttachedTitle();
                }
            }
        }

        public Bridge GetBridge()
        {
            return bridge;
        }

        /// <summary>
        /// Always sets both the focus and the pending focus index, unlike the public ScrollTo.
        /// </summary>
        public void SetFocusTo(int groupIndex, int itemIndex)
        {
            ScrollTo(groupIndex, itemIndex, true, true);
        }

        /// <summary>
        /// Moves focus to the target only if the list is focused now, and records a pending focus
        /// only for fixed-focus scrolling.
        /// </summary>
        public void ScrollTo(int groupIndex, int itemIndex)
        {
            ScrollTo(groupIndex, itemIndex, IsFocused, IsFocused && FixedFocusScrollEnabled);
        }

        /// <summary>
        /// Pages by one screen: "next" puts the next unseen item at the start side, "previous" puts
        /// the previous unseen item at the end side. Returns false at either end of the data or
        /// when nothing is loaded.
        /// </summary>
        public bool PageMove(bool next)
        {
            if (layout == null)
            {
                return false;
            }

            // Running scroll motions are stopped first so the visible-item queries below see
            // settled positions.
            layout.StopMotion("All");

            if (next)
            {
                ScrollableItem item = layout.FindLastVisibleItem();
                if (item == null)
                {
                    return false;
                }

                // If the last visible item is only partly shown, it is the next unseen content and
                // goes to the start. Otherwise the item after it is used, or item 0 of the next
                // group. For example, with items 0–5 fully visible in a 10-item group, item 6 is
                // scrolled to the start.
                ScrollableItem lastCompleteVisibleItem = layout.FindLastCompleteVisibleItem();
                if (lastCompleteVisibleItem != item)
                {
                    ShowItemOnSide(item.GroupIndex, item.ItemIndex, true);
                    return true;
                }
                else if (item.ItemIndex < bridge.GetItemCount(item.GroupIndex) - 1)
                {
                    ShowItemOnSide(item.GroupIndex, item.ItemIndex + 1, true);
                    return true;
                }
                else if (item.GroupIndex < bridge.GetGroupCount() - 1)
                {
                    ShowItemOnSide(item.GroupIndex + 1, 0, true);
                    return true;
                }
            }
            else
            {
                ScrollableItem item = layout.FindFirstCompleteVisibleItem();
                if (item == null)
                {
                    return false;
                }

                // Mirror of the next case: a partly shown first item is moved to the end side.
                // Otherwise the item before the first complete one is used, or the last item of
                // the previous group.
                ScrollableItem firstVisibleItem = layout.FindFirstVisibleItem();
                if (firstVisibleItem != item)
                {
                    ShowItemOnSide(item.GroupIndex, item.ItemIndex, false);
                    return true;
                }
                else if (firstVisibleItem?.ItemIndex > 0)
                {
                    ShowItemOnSide(item.GroupIndex, item.ItemIndex - 1, false);
                    return true;
                }
                else if (firstVisibleItem?.GroupIndex > 0)
                {
                    ShowItemOnSide(item.GroupIndex - 1, bridge.GetItemCount(item.GroupIndex - 1) - 1, false);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reports -1,-1 unless the focused item's view really has focus, so a stale FocusedItem
        /// after focus has left the list is not reported.
        /// </summary>
        public void GetFocusItemIndex(ref int groupIndex, ref int itemIndex)
        {
            FluxLogger.FatalP("[{0}][{1}] itemManager.FocusedItem:{2} IsFocused: {3} {4},{5}", ID, Name, itemManager.FocusedItem?.ItemView?.Name, Convert.ToInt32(itemManager.FocusedItem?.ItemView?.HasFocus()), itemManager.FocusedItem?.GroupIndex??-1, itemManager.FocusedItem?.ItemIndex??-1);

            if (itemManager.FocusedItem != null && itemManager.FocusedItem.ItemView != null && itemManager.FocusedItem.ItemView.HasFocus())
            {
                groupIndex = itemManager.FocusedItem.GroupIndex;
                itemIndex = itemManager.FocusedItem.ItemIndex;
            }
            else
            {
                groupIndex = -1;
                itemIndex = -1;
            }
        }

        /// <summary>
        /// The list's pixel width is passed along with direction and axis, so the item manager can
        /// turn the item's position into an offset for RTL layouts too.
        /// </summary>
        public int GetItemOffset(int groupIndex, int itemIndex)
        {
            return itemManager.GetItemOffset(groupIndex, itemIndex, layout.CanScrollHorizontally(),
                layout.UIDirection, (int)SizeWidth);
        }

        /// <summary>
        /// The refs are left unchanged when the child is not inside a loaded item, so callers
        /// should preset them, for example to -1.
        /// </summary>
        public void GetChildIndex(Component child, ref int groupIndex, ref int itemIndex)
        {
            ScrollableItem item = childHelper.FindContainingItem(child);
            if (item != null)
            {
                groupIndex = item.GroupIndex;
                itemIndex = item.ItemIndex;
            }
        }

        /// <summary>
        /// Returns (0,0) when the item view is not loaded; otherwise it adds the view's local
        /// position to the list's screen position.
        /// </summary>
        public Vector2 GetItemScreenPosition(int groupIndex, int itemIndex)
        {
            Vector2 pos = new Vector2(0, 0);
            Component view = GetLoadedItemView(groupIndex, itemIndex);
            if (view != null)
            {
                pos.X = ScreenPosition.X + view.PositionX;
                pos.Y = ScreenPosition.Y + view.PositionY;
            }
            return pos;
        }

        /// <summary>
        /// Does nothing until a bridge and layout are set and the list has a non-zero size. After
        /// that, the layout places children, scraps are recycled, and the title, shadows and mouse
        /// arrow are refreshed.
        /// </summary>
        public override void UpdateLayout()
        {
            if (bridge == null || layout == null || SizeWidth.Equals(0) || SizeHeight.Equals(0))
            {
                FluxLogger.InfoP("[{0}] bridge:{1} layout: {2} SizeWidth: {3} SizeHeight: {4}",
                    ID, bridge == null ? null : "Bridge", layout == null ? null : "ScrollableLayoutManager", (int)SizeWidth, (int)SizeHeight);
                return;
            }

            // Direction is pushed into the layout before base.UpdateLayout and OnLayoutChildren,
            // so placement uses the current LTR/RTL setting.
            layout.UIDirection = UIDirection;
            FluxLogger.InfoP("[{0}][{1}] UpdateLayout, UIDirection:{2}", ID, Name, FluxLogger.EnumToString(UIDirection));
            base.UpdateLayout();

            // A clone is stored so later changes to this view's size object do not silently change
            // the size the layout computed with.
            info.Size2D = (Size2D)Size2D.Clone();
            // Any running group title animation is jumped to its end state before positions are
            // recomputed, so titles do not animate from stale places.
            groupTitleAnimation.Reset(FluxAnimationPlayer.EndActions.StopFinal);
            itemManager.ClearOldPositions();

            layout.OnLayoutChildren(recycler);
            // Views scrapped by the layout pass are recycled; forceRecycle is true during scroll
            // bar dragging.
            childHelper.RemoveAndRecycleScraps(recycler, forceRecycle);

            if (AttachedTitle != null && AttachedTitle.TitleView != null)
            {
                AttachedTitle.TitleView.UpdateLayout();
            }

            UpdateScrollShadow();

            RefreshMouseArrow();

            FluxLogger.InfoP("[{0}][{1}]  ------- End --------------", ID, Name);
        }

        /// <summary>
        /// Key and arrow driven move of the focused item in edit mode. It returns true whenever
        /// AutoEditModeEnabled is set, even if nothing moved, so arrow keys are consumed rather
        /// than moving focus.
        /// </summary>
        private bool MoveItem(string keyPressedName)
        {
            if (!AutoEditModeEnabled)
            {
                return false;
            }

            if (itemManager.FocusedItem != null)
            {
                // The source index is captured before layout.MoveItem, and editToItemIndex is read
                // after it, so the event carries the from and to slots of this step.
                int indexfrom = itemManager.FocusedItem.ItemIndex;
                if (layout.MoveItem(itemManager.FocusedItem, keyPressedName, recycler, arrowManager))
                {
                    var e = new ListEventArgs()
                    {
                        EventType = ListEventType.ItemMoved,
                        param = new int[] { itemManager.FocusedItem.GroupIndex, indexfrom, itemManager.FocusedItem.GroupIndex, arrowManager.editToItemIndex },
                        data = new object[] { itemManager.FocusedItem.ItemView, null }
                    };

                    listEventHandlers?.Invoke(this, e);
                }
            }

            return true;
        }

        /// <summary>
        /// Picks the next focus target for an arrow key. Returns true when focus moved inside the
        /// list, or when the end-of-list handling in MoveFocusForFirstOrLastItem handled the key.
        /// False lets focus leave the list.
        /// </summary>
        private bool MoveFocus(Key key)
        {
            View currentfocused = FocusManager.Instance.GetCurrentFocusView();
            ScrollableItem nextFocusItem;

            bool ret;
            if (currentfocused == null)
            {
                FluxLogger.FatalP("[{0}][{1}] Exception case !!! currentfocused cann't be null", ID, Name);
                ret = false;
            }
            else
            {
                nextFocusItem = null;
                if (AutoFocusEnabled)
                {
                    string keypress = key.KeyPressedName;
                    // Wheel ticks are mapped to vertical key names, so one wheel direction works
                    // the same whatever axis it came from.
                    if (key.IsWheelEvent())
                    {
                        keypress = key.KeyPressedNameInVerticalDirection();
                    }
                    View.FocusDirection direction = ScrollableUtil.GetFocusDirection(keypress);
                    View nextFocused = AutoFocusAlgorithm.Instance.FindNextFocusableView(this, currentfocused,
                        direction);

                    FluxLogger.FatalP("[{0}][{1}] ----------->>> CurrentFocused:{2} {3}  nextFocused:{4} {5}, direction {6}",
                        ID, Name, currentfocused.ID, currentfocused.Name, nextFocused?.ID, nextFocused?.Name, FluxLogger.EnumToString(direction));

                    // If the found view sits inside an item but is not the item view itself, focus
                    // goes straight to that inner view and the item becomes FocusedItem. An item
                    // view found this way falls through to the shared path below.
                    nextFocusItem = childHelper.FindContainingItem(nextFocused as Component);
                    if (nextFocusItem != null && nextFocused != nextFocusItem.ItemView)
                    {
                        itemManager.FocusedItem = nextFocusItem;
                        layout.RequestChildOnScreen(this, nextFocusItem, recycler);
                        FocusManager.Instance.SetCurrentFocusView(nextFocused);
                        return true;
                    }
                }
                else
                {
                    // Without auto focus, the layout decides the next item from the current
                    // FocusedItem and the key.
                    nextFocusItem = layout.FindNextFocusableItem(itemManager.FocusedItem, key);

                    if (currentfocused != null)
                    {
                        FluxLogger.FatalP("[{0}][{1}] ----------->>> CurrentFocused:{2} {3}  nextFocusItem:{4} {5}",
                            ID, Name, currentfocused.ID, currentfocused.Name, nextFocusItem?.ItemView?.ID, nextFocusItem?.ItemView?.Name);
                    }
                }

                // A null next item means the edge of the loaded or total content was reached.
                if (nextFocusItem != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(nextFocusItem.ItemView);
                    ret = true;
                }
                else
                {
                    ret = MoveFocusForFirstOrLastItem(key, currentfocused);
                }
            }
            return ret;
        }

        /// <summary>
        /// Handles a key that found no next item. The layout may load and return an adjacent item;
        /// if it cannot be brought on screen, a long press enters LongPressMode, and otherwise a
        /// bounce-back may play. Returns false only when focus should leave, after recording the
        /// direction in focusInfo.
        /// </summary>
        private bool MoveFocusForFirstOrLastItem(Key key, View currentfocused)
        {
            StartReminderMotion();

            ScrollableItem nextFocusItem = layout.OnFocusSearchFailed(currentfocused as Component, key, recycler);
            FluxLogger.InfoP("[{0}][{1}]----------->>> item:{2} {3} BounceBackEnabled: {4} WheelBounceBackEnabled: {5}",
                ID, Name, nextFocusItem?.ItemView?.ID, nextFocusItem?.ItemView?.Name, Convert.ToInt32(BounceBackEnabled), Convert.ToInt32(WheelBounceBackEnabled));
            if (nextFocusItem != null && nextFocusItem.ItemType == ScrollableItem.Type.TYPE_ADJACENT_ITEM
                && !BounceBackEnabled && key.KeyPressedName == "Right")
            {
                //This is the work-around solution for New Home(RtL). If you met this log, please let component team know
                FluxLogger.FatalP("This is the work-around solution for New Home(RtL). If you met this log, please let component team know");
                focusInfo.UpdateFocusInfo(true, (int)View.FocusDirection.Right);
                return false;
            }

            // The right-hand side runs only for a non-null item, so ret is false both when nothing
            // was found and when the layout could not bring the item on screen.
            bool ret = nextFocusItem != null && layout.RequestChildOnScreen(this, nextFocusItem, recycler);
            if (!ret)
            {
                bool isRepeatKeyMotionStarted = false;
                // LongPressMode is entered once per long press: LongPressedForScrollBase comes
                // from the repeat key manager, and the mode flag stops re-entry on later repeats.
                if (LongPressMotionEnabled
                    && RepeatKeyManager.Instance.LongPressedForScrollBase
                    && !info.LongPressMode)
                {
                    info.LongPressMode = true;

                    Component itemView = itemManager.FocusedItem?.ItemView;
                    if (itemView != null)
                    {
                        if (itemManager.FocusedItem.Rect.Width > itemView.SizeWidth) /* FocusedItem has scale animation*/
                        {
                            UpdateLayout();
                            // A re-layout was just done to drop the focus scale, so the
                            // bounce-back below is skipped for this key to avoid two motions at
                            // once.
                            isRepeatKeyMotionStarted = true;
                        }
                    }

                    LongPressStart();
                    UpdateGroupTitle(itemManager.FocusedItem, null);
                };

                // check focus bounce back
                View.FocusDirection direction = ScrollableUtil.GetFocusDirection((layout.CanScrollVertically()) ? key.KeyPressedNameInVerticalDirection() : key.KeyPressedName);
                // The first flag covers non-wheel keys with BounceBackEnabled, the second wheel
                // keys with WheelBounceBackEnabled.
                bool bounceBackWithMouseWheel = !key.IsWheelEvent() && BounceBackEnabled;
                bool wheelBounceBack = key.IsWheelEvent() && WheelBounceBackEnabled;

                // Bounce-back plays only if the layout can scroll in that direction and no
                // focusable view outside the list is waiting there. Otherwise the key is reported
                // unhandled so focus may leave.
                if ((bounceBackWithMouseWheel || wheelBounceBack)
                    && ScrollableUtil.IsScrollable(layout, direction) && !VerifyFocusMoveOutOfList(currentfocused, direction))
                {
                    if (!isRepeatKeyMotionStarted)
                    {
                        layout.PlayBounceBackMotion(direction);
                    }
                }
                else
                {
                    focusInfo.UpdateFocusInfo(true, (int)direction);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Marks every loaded view or folder item as long pressed; LongPressEnd clears the same
        /// flag. Items without a view are skipped.
        /// </summary>
        private void LongPressStart()
        {
            FluxLogger.InfoP("[{0}][{1}]", ID, Name);

            int childCount = childHelper.GetChildCount();
            for (int i = 0; i < childCount; ++i)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                if (child == null || !child.IsViewOrFolder || child.ItemView == null)
                {
                    continue;
                }

                child.ItemView.LongPressed = true;
            }
        }

        private void LongPressEnd()
        {
            FluxLogger.InfoP("[{0}][{1}]", ID, Name);

            int childCount = childHelper.GetChildCount();
            for (int i = 0; i < childCount; ++i)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                if (child == null || !child.IsViewOrFolder || child.ItemView == null)
                {
                    continue;
                }

                child.ItemView.LongPressed = false;
            }
        }

        /// <summary>
        /// Returns true when focus has a target outside this list's item views in the given
        /// direction, which suppresses bounce-back. It always returns false unless
        /// BounceBackWithFocusMovementEnabled is set.
        /// </summary>
        private bool VerifyFocusMoveOutOfList(View currentfocused, View.FocusDirection direction)
        {
            if (!BounceBackWithFocusMovementEnabled)
            {
                return false;
            }

            View nextFocused = AutoFocusAlgorithm.Instance.GetNextFocusableView(currentfocused, null, direction);
            ScrollableItem nextFocusItem = childHelper.FindContainingItem(nextFocused as Component);
            FluxLogger.DebugP("[{0}][{1}] current {2}:{3}", ID, Name, currentfocused.GetType()?.Name, currentfocused.Name);
            FluxLogger.DebugP("nextFocused:{0} {1}, nextFocusItem.ItemView:{2} {3}", nextFocused?.GetType()?.Name, nextFocused?.Name,
                nextFocusItem?.ItemView?.GetTypeName(), nextFocusItem?.ItemView?.Name);

            // A next view that is not an item view of this list counts as outside, including a
            // view nested inside an item.
            if (nextFocused != null && nextFocused != nextFocusItem?.ItemView)
            {
                FluxLogger.DebugP("[{0}][{1}] current :{2}:{3}, nextFocused:{4} {5}",
                    ID, Name, currentfocused.GetType()?.Name, currentfocused.Name, nextFocused?.GetTypeName(), nextFocused?.Name);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Throttles repeats of the same arrow key. With an interval of 150: "Down" at t=1000
        /// passes; "Down" at 1100 is dropped (delta 100); "Down" at 1300 passes (delta 200). "Up"
        /// at 1310 passes because the name differs.
        /// </summary>
        private bool CheckKeySkipIntervalTime(Key key)
        {
            if (KeySkipIntervalTime < 1)
            {
                return true;
            }

            bool ret = true;
            // Masking with Int32.MaxValue keeps the tick count non-negative after it wraps, and
            // Math.Abs keeps the delta positive across that wrap.
            int curTime = Environment.TickCount & Int32.MaxValue;
            int deltaTime = Math.Abs(curTime - previousKeyTime);
            if(((double)deltaTime < KeySkipIntervalTime) && previousKeyName.Equals(key.KeyPressedName))
            {
                FluxLogger.DebugP("[{0}][{1}] skip keyDropTime:{2}, delta: {3}, key {4} -> {5}",
                    ID, Name, KeySkipIntervalTime, deltaTime, previousKeyName, key.KeyPressedName);
                ret = false;
            }

            // The time is stored even for dropped keys, so presses arriving faster than the
            // interval keep being dropped until a gap at least as long appears.
            previousKeyTime = curTime;
            previousKeyName = key.KeyPressedName;

            return ret;
        }

        private void DisposeRepeatTimer()
        {
            if (repeatKeyTimer != null)
            {
                repeatKeyTimer.Stop();
                repeatKeyTimer.Tick -= OnRepeatKeyTimeTick;
                repeatKeyTimer = null;
            }
        }

        /// <summary>
        /// One step of speed-based long press. It feeds a synthetic Down of the held key through
        /// ProcessKeyEvent, and only if that moved focus schedules the next step at the layout's
        /// repeat interval. The chain therefore stops at the list's end or when focus leaves.
        /// </summary>
        private void StartLongPressMoveFocus()
        {
            FluxLogger.InfoP("[{0}][{1}] StartLongPressMoveFocus by Timer", ID, Name);

            if (layout == null)
            {
                return;
            }

            var key = new Key
            {
                State = Key.StateType.Down,
                KeyPressedName = RepeatKeyManager.Instance.KeyPressedName
            };

            if (ProcessKeyEvent(key))
            {
                DisposeRepeatTimer();

                // The tick handler returns false, so each timer fires once; continuing relies on
                // this method creating a new one after every successful step.
                repeatKeyTimer = new Timer((uint)layout.LayoutRepeatKeyInterval);
                repeatKeyTimer.Tick += OnRepeatKeyTimeTick;
                repeatKeyTimer.Start();
            }
        }

        private bool OnRepeatKeyTimeTick(object source, Timer.TickEventArgs e)
        {
            StartLongPressMoveFocus();
            return false;
        }

        /// <summary>
        /// Parameterless signature needed to hand WheelConvertToKeyEvent to the application's
        /// AddIdle.
        /// </summary>
        private delegate void IdleCallbackFunctionDelegate();
        /// <summary>
        /// Runs on idle and replays the converted wheel direction as a Down then Up key pair
        /// through the window. The wheel thus goes through the normal OnKey path, including
        /// throttling and bounce-back.
        /// </summary>
        private void WheelConvertToKeyEvent()
        {
            // Cleared first so a wheel tick arriving during the fed keys can queue a new idle
            // callback.
            wheelEventAddIdler = false;
            Key key = new Key()
            {
                KeyPressedName = wheelCoventPressedKeyName,
                State = Key.StateType.Down
            };

            Window.Instance.FeedKey(key);

            key.State = Key.StateType.Up;
            Window.Instance.FeedKey(key);

            // Clear the accmulate WheelEvent count after feedKey of wheelEventName.
            wheelEventCount = 0;
        }

        /// <summary>
        /// Converts a wheel tick to a key name by scroll axis and queues one idle replay. Later
        /// ticks arriving before the replay runs return false without queuing more.
        /// </summary>
        private bool OnWheelEvent(object source, WheelEventArgs e)
        {
            wheelEventCount ++;
            if(wheelEventCount > 1)
            {
                return false;
            }

            if (layout.CanScrollHorizontally() == true)
            {
                wheelCoventPressedKeyName = GestureDetector.Instance.ConvertWheelEventToHorizontal(e, false);
            }
            else
            {
                wheelCoventPressedKeyName = GestureDetector.Instance.ConvertWheelEventToVertical(e);
            }

            // The gesture helper returns null when the tick maps to no key, and the counter is
            // reset so the next tick is tried again.
            if (wheelCoventPressedKeyName == null)
            {
                wheelEventCount = 0;
                return false;
            }

            FluxApplication fluxApplication = Tizen.Applications.Application.Current as FluxApplication;
            if (fluxApplication != null)
            {
                if (WheelEventDelegate == null)
                {
                    WheelEventDelegate = new IdleCallbackFunctionDelegate(WheelConvertToKeyEvent);
                }

                // wheelEventAddIdler keeps more than one pending idle callback from being queued.
                if(!wheelEventAddIdler)
                {
                    fluxApplication.AddIdle(WheelEventDelegate);
                    wheelEventAddIdler = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Handles only Down events, and only once a layout is set. During speed-based long press,
        /// repeats while the repeat timer is running are swallowed so the timer alone drives
        /// movement.
        /// </summary>
        public override bool OnKey(Key key)
        {
            FluxLogger.InfoP("[{0}][{1}], {2}, {3}", ID, Name, key.KeyPressedName, FluxLogger.EnumToString(key.State));

            if (layout == null || key.State != Key.StateType.Down)
            {
                return false;
            }

            View.FocusDirection direction = ScrollableUtil.GetFocusDirection(key.KeyPressedName);
            if (SpeedBasedLongPressEnabled && RepeatKeyManager.Instance.LongPressed && !key.IsWheelEvent())
            {
                FluxLogger.InfoP("[{0}][{1}] ListFocusMovable:{2}", ID, Name, Convert.ToInt32(ListFocusMovable));
                if (ListFocusMovable && ScrollableUtil.IsScrollable(layout, direction))
                {
                    // Expected frequency of key hit from Remote Control is less than 100ms.
                    // But, in some case, It received from middleware that about 80ms later when the user releases key button.
                    // Therefore, in this component, when the 'Up' key arrived, Adjusts the list focus immediately,
                    // Doesn't Move list focus continuously.
                    if (repeatKeyTimer == null || repeatKeyTimer.IsRunning() == false)
                    {
                        FluxLogger.InfoP("[{0}][{1}] Process Key Event by force:{2}", ID, Name, Convert.ToInt32(ListFocusMovable));
                        return ProcessKeyEvent(key);
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return ProcessKeyEvent(key);
        }

        /// <summary>
        /// Handles only the four arrow names; any other key returns false.
        /// </summary>
        public bool ProcessKeyEvent(Key key)
        {
            switch (key.KeyPressedName)
            {
                case "Left":
                case "Right":
                case "Up":
                case "Down":
                    // A throttled key returns true so it is consumed rather than passed on to
                    // other views.
                    if (!CheckKeySkipIntervalTime(key))
                    {
                        return true;
                    }
                    focusInfo.Reset();

                    if (!key.IsWheelEvent())
                    {
                        View.FocusDirection direction = ScrollableUtil.GetFocusDirection(key.KeyPressedName);
                        // When the layout does not handle this direction, focus is allowed to
                        // leave and the direction is recorded for the FocusMoveOut event.
                        bool resolve = ScrollableUtil.ShouldResolve(layout, direction);
                        if (!resolve)
                        {
                            focusInfo.UpdateFocusInfo(true, (int)direction);
                            return false;
                        }
                    }

                    // In edit mode, arrow keys move the focused item instead of the focus.
                    if (editModeEnabled)
                    {
                        bool ret = MoveItem(key.KeyPressedName);
                        return ret;
                    }

                    // The result is saved so OnKey can decide how to treat the next long-press
                    // repeat.
                    ListFocusMovable = MoveFocus(key);
                    return ListFocusMovable;
            }

            return false;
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
        /// Write-only. Each side is converted from units to pixels and stored in info for the
        /// layout; the results are cast to ushort.
        /// </summary>
        public Extents Padding
        {
            set
            {
                info.Padding.Start = (ushort)DisplayMetrics.Instance.UnitToPixel(value.Start);
                info.Padding.End = (ushort)DisplayMetrics.Instance.UnitToPixel(value.End);
                info.Padding.Top = (ushort)DisplayMetrics.Instance.UnitToPixel(value.Top);
                info.Padding.Bottom = (ushort)DisplayMetrics.Instance.UnitToPixel(value.Bottom);
            }
        }

        /// <summary>
        /// Same conversion as Padding; GestureEditHandler also reads the start and end margins as
        /// drag limits.
        /// </summary>
        public Extents Margin
        {
            set
            {
                info.Margin.Start = (ushort)DisplayMetrics.Instance.UnitToPixel(value.Start);
                info.Margin.End = (ushort)DisplayMetrics.Instance.UnitToPixel(value.End);
                info.Margin.Top = (ushort)DisplayMetrics.Instance.UnitToPixel(value.Top);
                info.Margin.Bottom = (ushort)DisplayMetrics.Instance.UnitToPixel(value.Bottom);
            }
        }

        /// <summary>
        /// This and the following gap properties store pixels in info and convert back to units on
        /// read, so the layout works in pixels while callers use units.
        /// </summary>
        public int ColumnGap
        {
            set => info.ColumnGap = DisplayMetrics.Instance.UnitToPixel(value);
            get => DisplayMetrics.Instance.PixelToUnit(info.ColumnGap);
        }

        public int RowGap
        {
            set => info.RowGap = DisplayMetrics.Instance.UnitToPixel(value);
            get => DisplayMetrics.Instance.PixelToUnit(info.RowGap);
        }

        public int GroupLayoutGap
        {
            set => info.GroupLayoutGap = DisplayMetrics.Instance.UnitToPixel(value);
            get => DisplayMetrics.Instance.PixelToUnit(info.GroupLayoutGap);
        }

        public int GroupDividerSpace
        {
            set => info.GroupDividerSpace = DisplayMetrics.Instance.UnitToPixel(value);
            get => DisplayMetrics.Instance.PixelToUnit(info.GroupDividerSpace);
        }

        public int ItemDividerSpace
        {
            set => info.ItemDividerSpace = DisplayMetrics.Instance.UnitToPixel(value);
            get => DisplayMetrics.Instance.PixelToUnit(info.ItemDividerSpace);
        }

        public int TitleGap
        {
            set => info.TitleGap = DisplayMetrics.Instance.UnitToPixel(value);
            get => DisplayMetrics.Instance.PixelToUnit(info.TitleGap);
        }

        public int EditItemGap
        {
            set => info.EditItemGap = DisplayMetrics.Instance.UnitToPixel(value);
            get => DisplayMetrics.Instance.PixelToUnit(info.EditItemGap);
        }

        public int EditIndicatorGap
        {
            set => info.EditIndicatorGap = DisplayMetrics.Instance.UnitToPixel(value);
            get => DisplayMetrics.Instance.PixelToUnit(info.EditIndicatorGap);
        }

        /// <summary>
        /// Read on focus loss, gain and long-press end to decide whether the layout re-runs
        /// MoveFocus to push neighbours back.
        /// </summary>
        public bool PushedBackEnabled
        {
            set => info.PushedBackEnabled = value;
            get => info.PushedBackEnabled;
        }

        public bool BounceBackEnabled
        {
            set => info.BounceBackEnabled = value;
            get => info.BounceBackEnabled;
        }

        public bool RemindEnabled
        {
            set => remindAnimaion.RemindEnabled = value;
            get => remindAnimaion.RemindEnabled;
        }

        /// <summary>
        /// Updates the edit arrows. The default Int32.MaxValue means "at the current index" and
        /// also repositions the arrows next to the item; an explicit destination only refreshes the
        /// arrows' enabled state for that slot.
        /// </summary>
        private void UpdateMovingArrow(int destItemIndex = Int32.MaxValue)
        {
            ScrollableItem editingitem = itemManager.FocusedItem;
            if (editingitem != null && editingitem.ItemView != null)
            {
                if (destItemIndex == Int32.MaxValue)
                {
                    destItemIndex = editingitem.ItemIndex;
                    arrowManager.UpdatePosition(editingitem, info.EditIndicatorGap, layout.CanScrollHorizontally());
                }

                bool isReversed = false;
                // Horizontal RTL layouts reverse the arrows, since "previous" is then on the
                // right.
                if (layout.CanScrollHorizontally() && layout.IsLayoutRTL())
                {
                    isReversed = true;
                }
                arrowManager.UpdateMovingArrows(editingitem, destItemIndex,
                    bridge.GetItemCount(editingitem.GroupIndex), isReversed);
            }
        }

        /// <summary>
        /// Entering edit mode needs a layout and a focused item in a group with at least two items.
        /// Leaving runs MovingExit with submit, so any pending move is committed through the
        /// bridge.
        /// </summary>
        public bool EditModeEnabled
        {
            get => editModeEnabled;
            set
            {
                if (value && LoopEnabled )
                {
                    throw new Exception("Doesn't support Edit mode when Loop on !!!");
                }

                // Setting the current value again is a no-op and skips the setup and exit code
                // below.
                if (editModeEnabled == value)
                {
                    return;
                }

                if (layout == null)
                {
                    throw new InvalidOperationException("layout is null.");
                }
                editModeEnabled = value;

                if (arrowManager == null)
                {
                    CreateArrowManager();
                }

                // This return happens after editModeEnabled is stored, so the flag reads as true
                // without the arrow, input and touch setup below.
                if (editModeEnabled && (itemManager.FocusedItem == null || bridge.GetItemCount(itemManager.FocusedItem.GroupIndex) <= 1))
                {
                    FluxLogger.FatalP("[{0}][{1}] If the focused group has only 1 item, then don't support moving.", ID, Name);
                    return;
                }

                if (editModeEnabled)
                {
                    if (MouseArrow.CheckAvailable(Preset.MainRoot.ID))
                    {
                        HideMouseArrow();
                    }
                    remindAnimaion.Stop();

                    if (IsFocused)
                    {
                        // When no range was set through SetEditableRange, the whole focused group
                        // becomes editable; for a 5-item group that is indexes 0 to 4.
                        if (arrowManager.editGroupIndex == -1)
                        {
                            arrowManager.SetEditableRange(itemManager.FocusedItem.GroupIndex, 0, bridge.GetItemCount(itemManager.FocusedItem.GroupIndex) - 1);
                        }
                        // The from and to indexes both start at the focused item, so an exit with
                        // no move calls no bridge move.
                        arrowManager.editFromItemIndex = itemManager.FocusedItem.ItemIndex;
                        arrowManager.editToItemIndex = itemManager.FocusedItem.ItemIndex;
                        UpdateMovingArrow(Int32.MaxValue);

                        layout.MoveFocus(null, itemManager.FocusedItem, recycler);
                    }

                    // Intercepts any pan gesture for dragging.
                    panGestureDetector.Detach(this);

                    // disable all items
                    int cnt = childHelper.GetChildCount();
                    for (int i = 0; i < cnt; ++i)
                    {
                        ScrollableItem child = childHelper.GetChildAt(i);
                        if (child == null || !child.IsViewOrFolder || child.ItemView == null) // InputEnabled is not valid with Item-view folder component (DALI issue)
                        {
                            continue;
                        }

                        child.ItemView.InputEnabler["Touch"] = false;
                        child.ItemView.InputEnabler["Tap"] = false;
                        child.ItemView.InputEnabler["TouchLongPress"] = false;
                    }

                    // While editing, any primary press outside the arrows and the edited item ends
                    // edit mode with submit. The handler is first removed from a previous window
                    // so it is never attached twice.
                    if (AutoTouchEditModeExit)
                    {
                        if (currentWindow != null)
                        {
                            currentWindow.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
                        }
                        currentWindow = Window.Get(this);
                        currentWindow.InterceptTouchEvent += OnWindowInterceptTouchEvent;
                        itemManager.FocusedItem.ItemView.TouchEvent += OnEditingItemTouchEvent;
                    }
                }
                else
                {
                    MovingExit(arrowManager.editGroupIndex, arrowManager.editFromItemIndex, arrowManager.editToItemIndex, true);
                }
            }
        }

        /// <summary>
        /// The equality guard keeps the WheelEvent handler from being added twice; turning it off
        /// also drops the idle delegate.
        /// </summary>
        internal bool EnableWheelScroll
        {
            get => enableWheelScroll;
            set
            {
                if (enableWheelScroll == value )
                {
                    return;
                }

                enableWheelScroll = value;
                if(value)
                {
                    this.WheelEvent += OnWheelEvent;
                }
                else
                {
                    this.WheelEvent -= OnWheelEvent;
                    if(WheelEventDelegate != null)
                    {
                        WheelEventDelegate = null;
                    }
                }
            }
        }
        private bool OnEditingItemTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Always returns false, so the touch still reaches its target even when it ends edit mode.
        /// </summary>
        private bool OnWindowInterceptTouchEvent(object source, Window.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return false;
            }

            if (arrowManager == null || itemManager.FocusedItem == null)
            {
                return false;
            }

            // Only the press starting a touch is checked; presses on either edit arrow or on the
            // edited item keep edit mode on.
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                View targetView = e.Touch.GetHitView(0);
                if (targetView != null && (targetView == arrowManager.arrowPrev
                    || targetView == arrowManager.arrowNext || targetView == itemManager.FocusedItem.ItemView))
                {
                    return false;
                }

                FluxLogger.FatalP("edit-mode save & exit");
                // The exit args are built before EditModeExit, so they hold the indices as they
                // were when the touch arrived.
                var exitWhenTouchOutOfEdit = new ListEventArgs()
                {
                    EventType = ListEventType.TouchEditExit,
                    param = new int[] { arrowManager.editGroupIndex, arrowManager.editFromItemIndex, arrowManager.editGroupIndex, arrowManager.editToItemIndex },
                    data = new object[] { itemManager.FocusedItem.ItemView, null }
                };

                EditModeExit(true);
                listEventHandlers?.Invoke(this, exitWhenTouchOutOfEdit);
            }

            return false;
        }

        /// <summary>
        /// Edit arrows reuse the key path: the arrow's name, such as "Left" or "Down", is passed on
        /// like a key name.
        /// </summary>
        private void OnArrowExecute(object sender, ArrowManager.ArrowExecuteEventArgs e)
        {
            MoveItem(e.ArrowName);
        }

        /// <summary>
        /// Ends a move. With submit and a real change, the bridge is told so the data follows the
        /// layout. Without submit, the layout move is undone by moving toIndex back to fromIndex;
        /// for example, a move from 2 to 5 is reversed by MoveItem(group, 5, 2). Pan scrolling and
        /// touch input are then restored.
        /// </summary>
        private void MovingExit(int groupIndex, int fromIndex, int toIndex, bool submit)
        {
            if (AutoTouchEditModeExit)
            {
                if (currentWindow != null)
                {
                    currentWindow.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
                    currentWindow = null;
                }
                if (itemManager.FocusedItem?.ItemView != null)
                {
                    itemManager.FocusedItem.ItemView.TouchEvent -= OnEditingItemTouchEvent;
                }
            }

            StartReminderMotion();
            arrowManager?.Reset(itemManager.FocusedItem);

            // move item
            if (fromIndex != toIndex)
            {
                if (submit)
                {
                    bridge.OnItemMoved(groupIndex, fromIndex, toIndex);
                    layout.MoveFocus(null, itemManager.FocusedItem, recycler);
                }
                else
                {
                    layout.MoveItem(groupIndex, toIndex, fromIndex, recycler);
                }
            }
            else
            {
                layout.MoveFocus(null, itemManager.FocusedItem, recycler);
            }
            // Recycles views the move left off screen before input is re-enabled, so only
            // remaining children get their input flags set again.
            layout.RecycleViews(recycler);

            // Allow any pan gesture for dragging.
            panGestureDetector.Attach(this);

            // re-enable all items
            int cnt = childHelper.GetChildCount();
            for (int i = 0; i < cnt; ++i)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                if (child == null || !child.IsViewOrFolder || child.ItemView == null) // InputEnabled is not valid with Item-view folder component (DALI issue)
                {
                    continue;
                }

                child.ItemView.InputEnabler["Touch"] = true;
                child.ItemView.InputEnabler["Tap"] = true;
                child.ItemView.InputEnabler["TouchLongPress"] = true;
            }
            isListItemEventWillBeHandled = false;
        }

        /// <summary>
        /// Turning this off clears the Selected look of the last focus-lost item and gives it the
        /// Focused or Normal state, whichever matches its focus.
        /// </summary>
        public bool StateSelectEnabled
        {
            set
            {
                stateSelectEnabled = value;
                if (!value && storedFocusItem != null && storedFocusItem.ItemView != null
                    && storedFocusItem.ItemView.Selected)
                {
                    storedFocusItem.ItemView.Selected = false;
                    storedFocusItem.CurrentState = storedFocusItem.ItemView.HasFocus() ? StateUtility.Focused : StateUtility.Normal;
                }
            }

            get => stateSelectEnabled;
        }

        /// <summary>
        /// "PushKeep" creates the floating title. Switching away from it makes the in-list title of
        /// the attached group visible again before the floating title is destroyed.
        /// </summary>
        public string SubtitleMotionType
        {
            set
            {
                if (SubtitleMotionType == value)
                {
                }
                else
                {
                    FluxLogger.InfoP("[{0}][{1}] subtitle motion type: {2}", ID, Name, value);

                    info.SubtitleMotionType = value;
                    if (info.SubtitleMotionType == "PushKeep")
                    {
                        CheckAndCreateAttachedTitle();
                    }
                    else if (AttachedTitle != null)
                    {
                        layout?.MakeGroupTitleVisible(AttachedTitle.GroupIndex, true);
                        CleanAndDestroyAttachedTitle();
                    }
                }
            }
            get => info.SubtitleMotionType;
        }

        /// <summary>
        /// Only an explicit dispose releases the helpers and unhooks events; base.Dispose runs in
        /// both cases. DeinitMouseArrow runs first because it reads Preset, which is only cleared
        /// at the very end.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FluxLogger.FatalP("[{0}][{1}]~~~~~~~~~~~~~~", ID, Name);

            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                DeinitMouseArrow();

                VisibilityChanged -= OnVisibilityChanged;
                RepeatKeyManager.Instance.RepeatKeyEvent -= OnRepeatKeyEvent;
                FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;

                if (currentWindow != null)
                {
                    currentWindow.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
                    currentWindow = null;
                }

                if (arrowManager != null)
                {
                    arrowManager.ArrowExecute -= OnArrowExecute;
                    arrowManager.Dispose();
                    arrowManager = null;
                }

                if (scrollBarManager != null)
                {
                    // The scroll bar's pan handler is removed before the manager is disposed,
                    // because DetachScrollBar reaches the bar through the manager.
                    DetachScrollBar();
                    scrollBarManager?.Dispose();
                    scrollBarManager = null;
                }

                remindAnimaion?.Dispose();
                remindAnimaion = null;

                groupTitleAnimation?.Dispose();
                groupTitleAnimation = null;

                CleanAndDestroyAttachedTitle();

                layout?.Dispose();
                layout = null;

                recyclerPool?.Clear();
                recyclerPool = null;
                recycler?.Clear();
                recycler = null;

                info = null;

                itemManager.Dispose();
                itemManager = null;

                focusInfo = null;

                childHelper?.Destroy();
                childHelper = null;

                if (bridge != null)
                {
                    bridge.ItemEvent -= OnItemEvent;
                    bridge = null;
                }

                storedFocusItem = null;
                // Going through the property removes the WheelEvent subscription as well as the
                // flag.
                EnableWheelScroll = false;

                if (panGestureDetector != null)
                {
                    panGestureDetector.Detected -= OnPanGestureDetected;
                    panGestureDetector.DetachAll();
                    panGestureDetector.Dispose();
                    panGestureDetector = null;
                }

                taskList.Clear();
                taskList = null;

                if (dragHoldTimer != null)
                {
                    dragHoldTimer.Tick -= OnDragHoldTimerTick;
                }
                DestroyUtility.DestroyTimer(ref dragHoldTimer);
            }
            base.Dispose(type);

            Preset = null;
        }

        /// <summary>
        /// With fixed-focus scrolling, focus coming from outside the list lands on the first
        /// completely visible item. Otherwise a sibling search runs from the list's first child in
        /// the given direction.
        /// </summary>
        public View GetNextFocusableFluxView(View originView, View.FocusDirection direction)
        {
            View view = null;

            if (FixedFocusScrollEnabled && originView != null && originView.GetParent() != this)
            {
                view = layout?.FindFirstCompleteVisibleItem()?.ItemView;
            }
            else
            {
                view = AutoFocusAlgorithm.Instance.FindFocusableSiblingsFluxView(Children[0], direction, originView);
            }

            return view;
        }

        /* Internal */
        internal void SetLayoutManager(ScrollableLayoutManager layoutManager)
        {
            // A null layout is ignored. The pan detector is created only once, so its single
            // scroll direction comes from the first layout set.
            if (layoutManager == null)
            {
                return;
            }

            layout = layoutManager;
            layout.UIDirection = UIDirection;
            // Pushes the fixed-focus settings into the new layout before it is bound to this list.
            SetLayoutScrollType();
            layout.SetRecyclerView(this);

            if (panGestureDetector == null)
            {
                panGestureDetector = new PanGestureDetector();
                panGestureDetector.Detected += OnPanGestureDetected;
                if (layout.CanScrollVertically())
                {
                    panGestureDetector.AddDirection(PanGestureDetector.DirectionVertical);
                }
                else
                {
                    panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
                }
                panGestureDetector.Attach(this);
            }
        }

        internal ScrollableLayoutManager GetLayoutManager()
        {
            return layout;
        }

        /// <summary>
        /// Returns null without a bridge or for a negative group. Otherwise the item manager looks
        /// up the loaded view, given the group's item count.
        /// </summary>
        internal Component GetLoadedItemView(int groupIndex, int itemIndex)
        {
            if (bridge == null || groupIndex < 0 || groupIndex > bridge.GetGroupCount())
            {
                return null;
            }

            return itemManager.GetLoadedItemView(groupIndex, itemIndex, bridge.GetItemCount(groupIndex));
        }

        internal Recycler GetRecycler()
        {
            return recycler;
        }

        internal ChildHelper GetChildHelper()
        {
            return childHelper;
        }

        internal ScrollableInfo GetScrollableInfo()
        {
            return info;
        }

        // ItemEvent
        internal void OnChildFocusLost(ScrollableItem child)
        {
            if (child == null)
            {
                return;
            }

            // Pairs with the subscription in OnChildFocusGained, so the global handler is attached
            // only while an item holds focus.
            FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;

            child.CurrentState = StateUtility.Normal;
            // Only real item views update the focused index in info; titles and folders do not.
            if (child.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
            {
                info.SetFocusedIndex(-1, -1);
            }
            storedFocusItem = child;

            FluxLogger.FatalP("[{0}][{1}] child:[{2}]{3} FocusPendingLost:{4} StateSelectEnabled:{5}",
                ID, Name, child.ItemView?.ID ?? 0, child.ItemView?.Name, Convert.ToInt32(focusInfo.FocusPendingLost), Convert.ToInt32(stateSelectEnabled));

            remindAnimaion.Stop();

            // The full focus-out handling runs only when focus really left the list.
            // FocusPendingLost is set by OnInstanceFocusChanged or by a failed key move, and moves
            // between this list's items keep it clear.
            if (focusInfo.FocusPendingLost)
            {
                var param = new ListEventArgs()
                {
                    EventType = ListEventType.FocusChange,
                    param = new int[] { child.GroupIndex, child.ItemIndex, -1, -1 },
                    data = new object[] { child.ItemView, null }
                };
                listEventHandlers?.Invoke(this, param);

                // KeyDirection is kept before focusInfo is reset here, for the FocusMoveOut event
                // below.
                int keyDirection = focusInfo.KeyDirection;
                focusInfo.Reset();
                // Leaving the list ends any long press and edit mode. Edit mode exits with submit,
                // so a pending move is saved.
                if (info.LongPressMode)
                {
                    info.LongPressMode = false;
                    LongPressEnd();
                }

                if (editModeEnabled)
                {
                    info.EditingMode = false;
                    EditModeExit(true);
                }

                // A one-shot select shows the item that lost focus as Selected. Otherwise, with
                // push-back, the layout restores neighbours moved aside for the focused item.
                if (stateSelectEnabled)
                {
                    if (child.ItemView != null)
                    {
                        child.ItemView.Selected = true;
                    }
                    child.CurrentState = StateUtility.Selected;
                }
                else if (PushedBackEnabled)
                {
                    layout.MoveFocus(child, null, recycler);
                }

                // Titles are updated with the old focused item as the previous item and null as
                // the new one, before FocusedItem is cleared.
                UpdateTitleState(itemManager.FocusedItem, null);
                UpdateGroupTitle(itemManager.FocusedItem, null);
                itemManager.FocusedItem = null;

                // Raised once per visit to the list. param[2] carries the key direction captured
                // above, or -1 when focus was cleared or taken by another view.
                if (isListFocused)
                {
                    isListFocused = false;
                    param = new ListEventArgs()
                    {
                        EventType = ListEventType.FocusMoveOut,
                        param = new int[] { child.GroupIndex, child.ItemIndex, keyDirection, 0 }
                    };
                    listEventHandlers?.Invoke(this, param);
                    HideMouseArrow();
                }
            }
        }

        internal void OnChildFocusGained(ScrollableItem child)
        {
            if (child == null)
            {
                return;
            }

            // The global focus handler watches whether the next focus change leaves the list;
            // OnChildFocusLost removes it again.
            FocusManager.Instance.FocusChanged += OnInstanceFocusChanged;

            focusInfo.Reset();

            if (storedFocusItem != null && storedFocusItem.ItemView != null
                && storedFocusItem.ItemView.Selected && stateSelectEnabled)
            {
                storedFocusItem.ItemView.Selected = false;
                storedFocusItem.CurrentState = StateUtility.Normal;
            }
            // Selection is one-shot: any new focus inside the list cancels it.
            stateSelectEnabled = false;
            info.FocusHintSide = ScrollableInfo.SideType.NONE;

            // The previous FocusedItem is kept for the FocusChange event, the push-back motion and
            // the title updates below.
            ScrollableItem preFocusItem = itemManager.FocusedItem;
            itemManager.FocusedItem = child;
            if (child.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
            {
                info.SetFocusedIndex(child.GroupIndex, child.ItemIndex);
            }

            // Focus arriving during a held key may switch the list into LongPressMode.
            if (RepeatKeyManager.Instance.LongPressedForScrollBase)
            {
                HandleLongPress();
            }

            FluxLogger.FatalP("[{0}][{1}] child:[{2}]{3} CurrentState:{4}, PushedBackEnabled:{5}",
                ID, Name, child?.ItemView?.ID ?? 0, child?.ItemView?.Name, child?.CurrentState, Convert.ToInt32(PushedBackEnabled));
            // Items already in the Focused state skip this, so a repeated focus callback does not
            // restart push-back or scrolling.
            if (child.CurrentState != StateUtility.Focused)
            {
                child.CurrentState = StateUtility.Focused;
                if (editModeEnabled)
                {
                    UpdateMovingArrow(Int32.MaxValue);
                }

                // Push-back layouts and group folders animate neighbours from the old focus to the
                // new one; other layouts just scroll the item on screen.
                if (PushedBackEnabled || child.ItemType == ScrollableItem.Type.TYPE_GROUP_FOLDER)
                {
                    layout.MoveFocus(preFocusItem, itemManager.FocusedItem, recycler);
                    UpdateScrollShadow();
                }
                else
                {
                    layout.RequestChildOnScreen(this, child, recycler);
                }
            }

            // Raising the focused view keeps its focus scale drawn above its neighbours.
            itemManager.FocusedItem?.ItemView?.RaiseToTop();

            if (itemManager.FocusedItem != null)
            {
                var param = new ListEventArgs()
                {
                    EventType = ListEventType.FocusChange,
                    param = new int[] { preFocusItem != null ? preFocusItem.GroupIndex : -1, preFocusItem != null ? preFocusItem.ItemIndex : -1, itemManager.FocusedItem.GroupIndex, itemManager.FocusedItem.ItemIndex },
                    data = new object[] { preFocusItem?.ItemView, itemManager.FocusedItem.ItemView }
                };

                listEventHandlers?.Invoke(this, param);

                isListItemEventWillBeHandled = false;
                FluxLogger.InfoP("[MouseArrow] FocusChange: {{{0}}}+{{{1}}} FocusedByPointing={{{2}}}", child.ItemView?.ID, child.ItemView?.Name, child.ItemView?.FocusedByPointing ?? false ? 1 : 0);
                if (child.ItemView?.FocusedByPointing ?? false)
                {
                    SetMouseArrowDisabledProperty();
                }

                // FocusMoveIn fires only when focus enters from outside: no previous item, the
                // list not yet flagged focused, and a valid item index recorded. Group titles and
                // folders leave the index at -1, so focusing one raises no FocusMoveIn.
                if (!isListFocused && preFocusItem == null && info.FocusGroupIndex != -1 && info.FocusItemIndex != -1)
                {
                    isListFocused = true;
                    param = new ListEventArgs()
                    {
                        EventType = ListEventType.FocusMoveIn,
                        param = new int[] { itemManager.FocusedItem.GroupIndex, itemManager.FocusedItem.ItemIndex, child.ItemView?.FocusedByPointing??false ? 1 : 0, -1 },
                        data = new object[] { itemManager.FocusedItem.ItemView, null }
                    };
                    listEventHandlers?.Invoke(this, param);
                }
            }

            UpdateTitleState(preFocusItem, itemManager.FocusedItem);
            UpdateGroupTitle(preFocusItem, itemManager.FocusedItem);

            // The scroll bar follows focus on every gain.
            UpdateScrollBar();

            StartReminderMotion();
        }

        /// <summary>
        /// Enters LongPressMode for focus arriving during a held key. Edit mode and an already
        /// active mode are skipped; for directions the layout does not handle, the mode is entered
        /// only for fast-scroll items.
        /// </summary>
        private void HandleLongPress()
        {
            if (info.LongPressMode)
            {
                return;
            }

            if (editModeEnabled)
            {
                return;
            }

            if (ScrollableUtil.ShouldResolve(layout, ScrollableUtil.GetFocusDirection(RepeatKeyManager.Instance.KeyPressedName)))
            {
                if (LongPressMotionEnabled)
                {
                    info.LongPressMode = true;
                    LongPressStart();
                    UpdateGroupTitle(itemManager.FocusedItem, null);
                }
            }
            else if (IsItemForFastScroll)
            {
                info.LongPressMode = true;
                LongPressStart();
            }
        }

        /// <summary>
        /// The bridge may supply a separate view for the reminder animation; otherwise the focused
        /// item view itself is used.
        /// </summary>
        private void StartReminderMotion()
        {
            if (itemManager.FocusedItem == null)
            {
                return;
            }

            Component reminderView = bridge.GetReminderView(itemManager.FocusedItem.GroupIndex, itemManager.FocusedItem.ItemIndex, itemManager.FocusedItem.ItemView);
            if (reminderView == null)
            {
                reminderView = itemManager.FocusedItem.ItemView;
            }
            remindAnimaion.StartRemindTimer(reminderView);
        }

        /// <summary>
        /// Does nothing when no children are loaded. Otherwise focus returns to the last item that
        /// lost focus, or to group 0, item 0.
        /// </summary>
        internal void RestoreFocus()
        {
            if (childHelper.GetChildCount() == 0)
            {
                return;
            }

            if (storedFocusItem != null)
            {
                SetFocusTo(storedFocusItem.GroupIndex, storedFocusItem.ItemIndex);
            }
            else
            {
                this.SetFocusTo(0, 0);
            }
        }

        /// <summary>
        /// Builds the two edit arrows. Any arrow passed in is used as it is; missing ones come from
        /// the Preset, named by the scroll axis, and get the optional property maps.
        /// </summary>
        private void CreateArrowManager(Component editArrowPrev = null, Component editArrowNext = null)
        {
            Component arrowPrev = editArrowPrev;
            Component arrowNext = editArrowNext;

            if (layout.CanScrollHorizontally())
            {
                if (arrowPrev == null)
                {
                    arrowPrev = Preset.CreateMovingArrow("Left");
                    if (EditArrow1PropertyMap != null)
                    {
                        arrowPrev.SetProperty(EditArrow1PropertyMap);
                    }
                }
                if (arrowNext == null)
                {
                    arrowNext = Preset.CreateMovingArrow("Right");
                    if (EditArrow2PropertyMap != null)
                    {
                        arrowNext.SetProperty(EditArrow2PropertyMap);
                    }

                }
            }
            else
            {
                if (arrowPrev == null)
                {
                    arrowPrev = Preset.CreateMovingArrow("Up");
                    if (EditArrow1PropertyMap != null)
                    {
                        arrowPrev.SetProperty(EditArrow1PropertyMap);
                    }
                }

                if (arrowNext == null)
                {
                    arrowNext = Preset.CreateMovingArrow("Down");
                    if (EditArrow2PropertyMap != null)
                    {
                        arrowNext.SetProperty(EditArrow2PropertyMap);
                    }
                }
            }

            arrowManager = new ArrowManager(arrowPrev, arrowNext);
            arrowManager.ArrowExecute += OnArrowExecute;
        }

        /// <summary>
        /// Creates the arrow manager if needed. Setting a range here makes EditModeEnabled keep it
        /// instead of defaulting to the whole group.
        /// </summary>
        internal void SetEditableRange(int groupIndex, int itemIndex1, int itemIndex2)
        {
            if (arrowManager == null)
            {
                CreateArrowManager();
            }

            arrowManager.SetEditableRange(groupIndex, itemIndex1, itemIndex2);
        }

        /// <summary>
        /// Before the manager exists the given views are used to create it; afterwards they replace
        /// its arrow views.
        /// </summary>
        internal void SetEditArrow(Component editArrowPrev, Component editArrowNext)
        {
            if (arrowManager == null)
            {
                CreateArrowManager(editArrowPrev, editArrowNext);
            }
            else
            {
                arrowManager.SetArrowView(editArrowPrev, editArrowNext);
            }
        }

        public Dictionary<string, object> EditArrow1PropertyMap
        {
            get; set;
        }

        public Dictionary<string, object> EditArrow2PropertyMap
        {
            get; set;
        }

        /// <summary>
        /// editModeEnabled is cleared before MovingExit, so a later EditModeEnabled = false is a
        /// no-op. Without submit, the layout move is only reverted when AutoEditModeEnabled is set;
        /// otherwise only the flag changes.
        /// </summary>
        internal void EditModeExit(bool submit)
        {
            if (!editModeEnabled)
            {
                return;
            }

            editModeEnabled = false;

            if (submit)
            {
                MovingExit(arrowManager.editGroupIndex, arrowManager.editFromItemIndex, arrowManager.editToItemIndex, true);
            }
            else if (AutoEditModeEnabled)
            {
                MovingExit(arrowManager.editGroupIndex, arrowManager.editFromItemIndex, arrowManager.editToItemIndex, false);
            }
        }

        internal void AttachShadow1(ScrollShadow scrollShadow)
        {
            scrollBarManager.ScrollShadow1 = scrollShadow;
        }

        internal void AttachShadow2(ScrollShadow scrollShadow)
        {
            scrollBarManager.ScrollShadow2 = scrollShadow;
        }

        /// <summary>
        /// A null bar is ignored. The bar starts hidden and is shown by UpdateScrollBar when the
        /// content can scroll.
        /// </summary>
        internal void AttachScrollBar(ScrollBar scrollBar)
        {
            if (scrollBar == null)
            {
                return;
            }

            scrollBarManager.ScrollBar = scrollBar;
            scrollBarManager.Hide();

            scrollBarManager.ScrollBar.PanGestureEvent += OnScrollBarPanGestureEvent;
        }

        internal void DetachScrollBar()
        {
            if (scrollBarManager.ScrollBar != null)
            {
                scrollBarManager.ScrollBar.PanGestureEvent -= OnScrollBarPanGestureEvent;
            }
        }

        /// <summary>
        /// Handles dragging the scroll bar. Start clears focus held in the list and forces
        /// recycling. Each drag step cancels pending tasks and queues only the newest value. Drop
        /// clears the pool and lets the layout pick focus from the start side. A tap scrolls at
        /// once.
        /// </summary>
        private void OnScrollBarPanGestureEvent(object sender, ScrollBar.PanGestureArgs e)
        {
            if (e.DragAndDropMode == PanGestureState.DragAndDropMode.Started)
            {
                if (IsActivated())
                {
                    FocusManager.Instance.ClearFocus();
                }
                forceRecycle = true;
            }
            else if (e.DragAndDropMode == PanGestureState.DragAndDropMode.Dragging)
            {
                if (!e.CurrentValue.HasValue)
                {
                    return;
                }

                foreach (uint taskId in taskList)
                {
                    UITaskManager.Instance.Remove(taskId);
                }
                taskList.Clear();

                uint uiTaskId = UITaskManager.Instance.Add(ScrollToByScrollBarValue, e.CurrentValue.Value, UITaskManager.Priority.High);
                taskList.Add(uiTaskId);
            }
            else if (e.DragAndDropMode == PanGestureState.DragAndDropMode.Dropped)
            {
                forceRecycle = false;
                recyclerPool.Clear();

                info.FocusHintSide = ScrollableInfo.SideType.START;
                layout.UpdateFocusHandler();
            }
            else if (e.DragAndDropMode == PanGestureState.DragAndDropMode.Tapped)
            {
                if (e.CurrentValue.HasValue)
                {
                    ScrollToByScrollBarValue(e.CurrentValue.Value);
                }
            }
        }
        /// <summary>
        /// Mirrors the value for horizontal RTL lists, where the bar runs the other way. For
        /// example, with a max of 1000, a value of 200 becomes 800.
        /// </summary>
        private uint MakesureScrollBarValue(uint currentValue, uint maxValue)
        {
            if (UIDirection == UIDirection.Rtl && (layout?.CanScrollHorizontally()??false))
            {
                return maxValue - currentValue;
            }
            else
            {
                return currentValue;
            }
        }

        /// <summary>
        /// Converts a bar value into a group, item and pixel offset through the layout's index
        /// info, then scrolls there without a recycler.
        /// </summary>
        private void ScrollToByScrollBarValue(uint currentValue)
        {
            if (layout.scrollableLayoutInfo != null && scrollBarManager.ScrollBar != null)
            {
                currentValue = MakesureScrollBarValue(currentValue, scrollBarManager.ScrollBar.MaxValue);
                layout.scrollableLayoutInfo.GetItem((int)currentValue, out int groupIndex, out int itemIndex, out int offset);
                layout.ScrollToPositionWithOffset(groupIndex, itemIndex, offset, null, false);
            }
        }

        /// <summary>
        /// Type picks the reference item when the focused item is not fully visible. 0 keeps the
        /// focused item; negative uses the first completely visible item, positive the last. A
        /// rightward LTR drag passes 1, so the bar follows the trailing edge.
        /// </summary>
        internal void UpdateScrollBar(bool flagAni = false, int type = 0)
        {
            if (layout == null)
            {
                return;
            }

            // The bar is hidden when disabled or when all content fits.
            if (!ScrollBarEnabled || !layout.ComputeScrollable())
            {
                scrollBarManager.Hide();
                return;
            }

            if (PageBasedScrollBarEnabled)
            {
                layout.MakeScrollableLayoutInfoReady();
            }

            float scrollRange = layout.ComputeScrollRange();

            ScrollableItem referenceItem = itemManager.FocusedItem;
            if (type != 0 && !layout.IsItemVisible(itemManager.FocusedItem, true))
            {
                ScrollableItem item = ((type < 0)
                    ? layout.FindFirstCompleteVisibleItem()
                    : layout.FindLastCompleteVisibleItem());
                referenceItem = item;
            }

            FluxLogger.InfoP("[{0}] scrollbar current value refer to :{1} {2},{3}", ID, referenceItem?.ItemView?.ID, referenceItem?.GroupIndex??-1, referenceItem?.ItemIndex??-1);
            float scrollOffset = (layout.ComputeScrollOffset(referenceItem));
            float scrollExtent = layout.ComputeScrollExtent();

            scrollBarManager.UpdateScrollBar(scrollRange, scrollOffset, scrollExtent,
                (UIDirection == UIDirection.Rtl && (layout?.CanScrollHorizontally() ?? false)), flagAni);
        }

        /// <summary>
        /// Shadows mark which ends have more content; horizontal RTL lists swap the first and last
        /// page sides.
        /// </summary>
        internal void UpdateScrollShadow()
        {
            if (layout != null)
            {
                scrollBarManager.UpdateScrollShadow(UIDirection == UIDirection.Rtl && layout.CanScrollHorizontally(),
                    layout.IsFirstPage(), layout.IsLastPage());
            }
            FluxLogger.InfoP("[{0}] Updated scroll shadow", ID);
        }

        //ItemManager.ItemEvent
        internal void DispatchChildAttached(ScrollableItem item)
        {
            // Passes attach notices for loaded item views on to the bridge.
            Component view = item?.ItemView;
            if (view != null)
            {
                FluxLogger.InfoP("[{0}] dispatch item {1} attached", ID, view.ID);
                view.Disabled = view.Disabled; // for the state of item to be kept. A dispatch of the Attach event will not reset.
                bridge?.OnViewAttachedToWindow(view);
                FluxLogger.InfoP("[{0}] dispatch item {1} attached End", ID, view.ID);
            }
        }

        internal void DispatchChildDetached(ScrollableItem item)
        {
            Component view = item?.ItemView;
            if (view != null)
            {
                FluxLogger.InfoP("[{0}] dispatch item {1} detached", ID, view.ID);
                // A view leaving the window while focused takes the global focus handler with it,
                // matching the loss handling.
                if (view.HasFocus())
                {
                    FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;
                }
                bridge?.OnViewDetachedFromWindow(view);
                FluxLogger.InfoP("[{0}] dispatch item {1} detached End", ID, view.ID);
            }
        }

        /// <summary>
        /// Clears any references to the item so focus state never points at a destroyed item. Item
        /// views are handed back to the bridge; views of other item types are disposed here.
        /// </summary>
        internal void DispatchChildDestroyed(ScrollableItem item)
        {
            FluxLogger.InfoP("[{0}] destroy {1}, type: {2} Name :{3}", ID, item?.ItemView?.ID, item?.ItemView?.GetType()?.Name, item?.ItemView?.Name);
            Component view = item?.ItemView;
            if (view != null)
            {
                if (view.HasFocus())
                {
                    FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;
                }

                if (item == itemManager?.FocusedItem)
                {
                    itemManager.FocusedItem = null;
                }

                if (item == storedFocusItem)
                {
                    storedFocusItem = null;
                }

                // Unparenting happens before disposal or hand-back, so the view is no longer a
                // child of the list either way.
                view.Unparent();

                if (item.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW)
                {
                    view.Dispose();
                }
                else
                {
                    bridge?.OnDestroyItemView(view);
                }

                item.Destroy();
                FluxLogger.InfoP("[{0}] dispatch item destroy End", ID);
            }
        }

        /// <summary>
        /// ItemClickEvent listeners run before the press feedback. After "LongPressExecute", the
        /// mouse arrow is hidden and kept hidden until focus changes or an item event clears the
        /// flag.
        /// </summary>
        internal void DispatchItemClicked(string type, ScrollableItem item)
        {
            ItemClickEventArgs e = new ItemClickEventArgs()
            {
                Type = type,
                GroupIndex = item.GroupIndex,
                ItemIndex = item.ItemIndex,
                ItemView = item.ItemView
            };

            clickEventHandlers?.Invoke(this, e);

            if (!editModeEnabled && PressFeedbackEnabled && type == "Click")
            {
                item.ItemView?.PlayPressFeedbackAnimation();
            }

            if (type == "LongPressExecute")
            {
                HideMouseArrow();
                isListItemEventWillBeHandled = true;
            }
        }

        internal void NotifyListEvent(ListEventArgs args)
        {
            listEventHandlers?.Invoke(this, args);
        }

        internal void StopRemindAni()
        {
            remindAnimaion.Stop();
        }

        /// <summary>
        /// The width is converted from units to pixels while the view's current pixel height is
        /// kept. Any reminder animation is stopped first so it does not act on the old size.
        /// </summary>
        internal void ChangeFocusedItemWidth(int unitWidth)
        {
            if (itemManager.FocusedItem == null || itemManager.FocusedItem.ItemView == null)
            {
                return;
            }

            remindAnimaion.Stop();

            layout.ChangeItemSize(itemManager.FocusedItem,
                new Size((float)DisplayMetrics.Instance.UnitToPixel(unitWidth), (int)itemManager.FocusedItem.ItemView.SizeHeight, 0), recycler);
        }

        /// <summary>
        /// Shows the arrow once per hover sequence; Leave always hides it.
        /// </summary>
        internal void HandleHoveredEvent(PointStateType hoverState)
        {
            if ((hoverState == PointStateType.Started || hoverState == PointStateType.Motion || hoverState == PointStateType.Finished) && !isMouseHoverStartedOrMotionHandled)
            {
                ShowMouseArrow();
            }
            else if(hoverState == PointStateType.Leave)
            {
                HideMouseArrow();
            }
        }

        /// <summary>
        /// Only acts if the mouse arrow belongs to this list's main root.
        /// </summary>
        private void DeinitMouseArrow()
        {
            if (!MouseArrow.CheckAvailable(Preset.MainRoot.ID))
            {
                return;
            }

            FluxLogger.InfoP("[MouseArrow]{{{0}}}+{{{1}}} MouseArrow.Instance.DeInitialize", ID, Name);
            MouseArrow.Instance.CleanInfo();
            DisposeMouseArrowLongPressTimer();
        }

        /// <summary>
        /// Re-checks after each layout pass whether the arrows are still needed, and otherwise
        /// refreshes their enabled state.
        /// </summary>
        private void RefreshMouseArrow()
        {
            if (Preset == null || !Preset.MouseArrowEnabled)
            {
                return;
            }

            if (MouseArrow.CheckAvailable(Preset.MainRoot.ID))
            {
                FluxLogger.InfoP("[MouseArrow] will RefreshMouseArrow");
                if (!NeedMouseArrow())
                {
                    HideMouseArrow();
                }
                else
                {
                    SetMouseArrowDisabledProperty();
                }
            }
        }

        /// <summary>
        /// ResetInfo runs only when the arrow last belonged to another root, so the offset and
        /// callbacks are rebuilt only when ownership changes.
        /// </summary>
        private void ShowMouseArrow()
        {
            if (!NeedMouseArrow())
            {
                return;
            }

            isMouseHoverStartedOrMotionHandled = true;
            if (MouseArrow.Instance.PreParent == null || MouseArrow.Instance.PreParent.ID != Preset.MainRoot.ID)
            {
                float offsetX, offsetY;
                GetMouseArrowItemOffset(out offsetX, out offsetY);
                MouseArrow.Instance.ResetInfo(Preset.MainRoot, OnMouseArrowExecute, OnMouseCursorHiddenEvent, offsetX, offsetY, MouseArrowType.Horizontal);
            }
            MouseArrow.Instance.ShowWithAnimation();

            SetMouseArrowDisabledProperty();
        }

        private void HideMouseArrow()
        {
            if (!MouseArrow.CheckAvailable(Preset.MainRoot.ID))
            {
                return;
            }

            MouseArrow.Instance.HideWithAnimation();
        }

        /// <summary>
        /// No arrows when the preset disables them, when there is one item or fewer, during edit
        /// mode or a pending long-press action. Without fixed focus there are none either when the
        /// first and last items are both completely visible, since there is nowhere to scroll.
        /// </summary>
        private bool NeedMouseArrow()
        {
            if (Preset == null || !Preset.MouseArrowEnabled || bridge == null || bridge.GetTotalCount() <= 1 || layout == null || editModeEnabled || isListItemEventWillBeHandled)
            {
                return false;
            }

            if (!FixedFocusScrollEnabled)
            {
                ScrollableItem firstCompleteVisibleItem = layout.FindFirstCompleteVisibleItem();
                ScrollableItem lastCompleteVisibleItem = layout.FindLastCompleteVisibleItem();
                if (firstCompleteVisibleItem == null || lastCompleteVisibleItem == null
                    || (firstCompleteVisibleItem.GroupIndex == 0 && firstCompleteVisibleItem.ItemIndex == 0
                    && lastCompleteVisibleItem.GroupIndex == layout.GetGroupCount() - 1
                    && lastCompleteVisibleItem.ItemIndex == layout.GetItemCount(layout.GetGroupCount() - 1) - 1))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Centres the arrows vertically on the first completely visible block of rows. For a root
        /// 1080 high, clip 0, list 100, item Y 50, item height 200, span 2 and row gap 20: item
        /// centre is 150 + (400 + 20)/2 = 360, so offsetY = 360 − 540 = −180.
        /// </summary>
        private void GetMouseArrowItemOffset(out float offsetX, out float offsetY)
        {
            offsetX = 0;
            offsetY = 0;
            if (layout == null)
            {
                return;
            }

            ScrollableItem firstCompleteVisibleItem = layout?.FindFirstCompleteVisibleItem();
            if (firstCompleteVisibleItem != null && firstCompleteVisibleItem.ItemView != null)
            {
                float mouseCursorOffsetY = Preset.MainRoot.SizeHeight / 2;
                float itemOffsetY = Preset.ClipRoot.PositionY + Preset.List.PositionY + firstCompleteVisibleItem.ItemView.PositionY
                        + (firstCompleteVisibleItem.ItemView.SizeHeight * layout.SpanCount + info.RowGap * (layout.SpanCount - 1)) / 2;
                offsetY = itemOffsetY - mouseCursorOffsetY;
            }
        }

        /// <summary>
        /// Both arrows start disabled and are enabled only where a loaded, focusable neighbour row
        /// exists.
        /// </summary>
        private void SetMouseArrowDisabledProperty()
        {
            if (!MouseArrow.CheckAvailable(Preset.MainRoot.ID))
            {
                return;
            }

            bool shouldDisablePrevious = true, shouldDisableNext = true;
            ShouldDisableMouseArrow(ref shouldDisablePrevious, ref shouldDisableNext);
            MouseArrow.Instance.SetDisabledProperty(shouldDisablePrevious, shouldDisableNext);
        }

        /// <summary>
        /// The timer is created once and reused; Start is called for every long press.
        /// </summary>
        private void StartMouseArrowLongPressTimer()
        {
            if (mouseArrowLongPressTimer == null)
            {
                mouseArrowLongPressTimer = new Timer(MOUSE_ARROW_LONG_PRESS_TIMER_DURATION);
                mouseArrowLongPressTimer.Tick += OnMouseArrowLongPressTimerTick;
            }
            mouseArrowLongPressTimer.Start();
        }

        /// <summary>
        /// Returning true keeps the timer repeating until StopMouseArrowLongPressTimer runs.
        /// </summary>
        private bool OnMouseArrowLongPressTimerTick(object source, Timer.TickEventArgs e)
        {
            MoveFocusToNextItem(mouseArrowItemTypeForLongPress);
            return true;
        }

        private void StopMouseArrowLongPressTimer()
        {
            mouseArrowLongPressTimer?.Stop();
        }

        private void DisposeMouseArrowLongPressTimer()
        {
            if (mouseArrowLongPressTimer != null)
            {
                mouseArrowLongPressTimer.Tick -= OnMouseArrowLongPressTimerTick;
                DestroyUtility.DestroyTimer(ref mouseArrowLongPressTimer);
            }
        }

        /// <summary>
        /// Works in rows of spanCount items. With span 3 and focus on item 4 of a group: row 1, so
        /// the previous target is item 1. For an 8-item group the last row is 7/3 = 2, so the next
        /// target is 4 − 1 + 3 = 6. A target that is not loaded leaves its arrow disabled.
        /// </summary>
        private void ShouldDisableMouseArrow(ref bool shouldDisablePrevious, ref bool shouldDisableNext)
        {
            if(bridge == null || !(bridge.GetGroupCount() > 0))
            {
                return;
            }

            int focusGroupIndex = -1, focusItemIndex = -1;
            GetFocusItemIndex(ref focusGroupIndex, ref focusItemIndex);
            // Without a focused item, the first completely visible item is used as the reference
            // position.
            if (focusGroupIndex == -1 || focusItemIndex == -1)
            {
                ScrollableItem firstCompleteVisibleItem = layout.FindFirstCompleteVisibleItem();
                if (firstCompleteVisibleItem == null)
                {
                    return;
                }
                focusGroupIndex = firstCompleteVisibleItem.GroupIndex;
                focusItemIndex = firstCompleteVisibleItem.ItemIndex;
            }

            int spanCount = layout.SpanCount;
            if (!(focusGroupIndex == 0 && (focusItemIndex / spanCount) == 0))
            {
                ScrollableItem adjacentPrevItem = null;
                // In the group's first row the previous target is the last item of the previous
                // group; this branch is not reached for group 0.
                if ((focusItemIndex / spanCount) == 0)
                {
                    adjacentPrevItem = itemManager.GetItem(focusGroupIndex - 1, bridge.GetItemCount(focusGroupIndex - 1) - 1, ScrollableItem.Type.TYPE_ITEM_VIEW);
                }
                else
                {
                    adjacentPrevItem = itemManager.GetItem(focusGroupIndex, focusItemIndex - spanCount, ScrollableItem.Type.TYPE_ITEM_VIEW);
                }

                if (adjacentPrevItem != null && adjacentPrevItem.ItemView?.Focusable == true)
                {
                    shouldDisablePrevious = false;
                }
            }

            if (!(focusGroupIndex == bridge.GetGroupCount() - 1 && (focusItemIndex / spanCount) == (bridge.GetItemCount(focusGroupIndex) - 1) / spanCount))
            {
                ScrollableItem adjacentNextItem = null;
                if ((focusItemIndex / spanCount) == (bridge.GetItemCount(focusGroupIndex) - 1) / spanCount)
                {
                    adjacentNextItem = itemManager.GetItem(focusGroupIndex + 1, 0, ScrollableItem.Type.TYPE_ITEM_VIEW);
                }
                else
                {
                    adjacentNextItem = itemManager.GetItem(focusGroupIndex, focusItemIndex - focusItemIndex % spanCount + spanCount, ScrollableItem.Type.TYPE_ITEM_VIEW);
                }

                if (adjacentNextItem != null && adjacentNextItem.ItemView?.Focusable == true)
                {
                    shouldDisableNext = false;
                }
            }
        }

        /// <summary>
        /// Moves focus as a "Left" or "Right" key would. NEXT means right in LTR and left in RTL.
        /// The same throttle as keys applies. When nothing is focused, the first visible item is
        /// flagged as focused only for the search, then unflagged.
        /// </summary>
        private void MoveFocusToNextItem(MouseArrowItemType mouseArrowItemType)
        {
            layout?.StopMotion(ScrollableLayoutManager.MOTION_SCROLL);
            string keyName = "Left";
            if ((SystemProperty.Instance.UIDirection == UIDirection.Ltr && mouseArrowItemType == MouseArrowItemType.NEXT)
                || (SystemProperty.Instance.UIDirection == UIDirection.Rtl && mouseArrowItemType == MouseArrowItemType.PREVIOUS))
            {
                keyName = "Right";
            }

            Key key = new Key() { KeyPressedName = keyName, State = Key.StateType.Down };
            if (!CheckKeySkipIntervalTime(key))
            {
                return;
            }
            focusInfo?.Reset();

            ScrollableItem nextFocusItem = null;
            View currentfocused = null;

            int focusGroupIndex = -1, focusItemIndex = -1;
            GetFocusItemIndex(ref focusGroupIndex, ref focusItemIndex);
            if (focusGroupIndex == -1 || focusItemIndex == -1)
            {
                ScrollableItem firstCompleteVisibleItem = layout.FindFirstCompleteVisibleItem();
                if (firstCompleteVisibleItem == null)
                {
                    return;
                }
                currentfocused = firstCompleteVisibleItem.ItemView;

                firstCompleteVisibleItem.ItemView.UpdateFocusedFlagOnly(true);
                nextFocusItem = layout.FindNextFocusableItem(firstCompleteVisibleItem, key);
                firstCompleteVisibleItem.ItemView.UpdateFocusedFlagOnly(false);
            }
            else
            {
                currentfocused = itemManager.FocusedItem.ItemView;
                nextFocusItem = layout.FindNextFocusableItem(itemManager.FocusedItem, key);
            }

            if (nextFocusItem != null)
            {
                FluxLogger.FatalP("[{0}] nextFocusItem: [{1}][{2}] {3},{4}", ID, nextFocusItem.ItemView?.ID, nextFocusItem.ItemView?.Name, nextFocusItem.GroupIndex, nextFocusItem.ItemIndex);
                FocusManager.Instance.SetCurrentFocusView(nextFocusItem.ItemView);
            }
            else
            {
                MoveFocusForFirstOrLastItem(key, currentfocused);
            }
        }

        /// <summary>
        /// Maps the arrow type onto the page move; other arrow types do nothing.
        /// </summary>
        private void PageMove(MouseArrowItemType mouseArrowItemType)
        {
            if (mouseArrowItemType == MouseArrowItemType.PREVIOUS)
            {
                PageMove(false);
            }
            else if (mouseArrowItemType == MouseArrowItemType.NEXT)
            {
                PageMove(true);
            }
        }

        /// <summary>
        /// Double-click paging. isScrollAniByMouse makes the end of the scroll refresh the arrows.
        /// When nothing is focused, the list is flagged focused only during the page move.
        /// </summary>
        private void ScrollPage(MouseArrowItemType mouseArrowItemType)
        {
            isScrollAniByMouse = true;
            int focusGroupIndex = -1, focusItemIndex = -1;
            GetFocusItemIndex(ref focusGroupIndex, ref focusItemIndex);
            if (focusGroupIndex == -1 || focusItemIndex == -1)
            {
                ScrollableItem firstCompleteVisibleItem = layout.FindFirstCompleteVisibleItem();
                if (firstCompleteVisibleItem == null)
                {
                    return;
                }
                UpdateFocusedFlagOnly(true);
                PageMove(mouseArrowItemType);
                UpdateFocusedFlagOnly(false);
            }
            else
            {
                PageMove(mouseArrowItemType);
            }
        }

        /// <summary>
        /// Sets the same flags a held remote key would, so focus and title code treat arrow repeats
        /// as a long press.
        /// </summary>
        private void PrepareForLongPressStarted()
        {
            // mimic RepeatKeyEvent.LongPressStart
            RepeatKeyManager.Instance.LongPressed = true;
            RepeatKeyManager.Instance.LongPressedForScrollBase = true;
            info.LongPressMode = true;
            LongPressStart();
        }

        /// <summary>
        /// Clears the long-press flags only if they are still set. Ending LongPressMode then
        /// restores push-back and titles, as on a key release.
        /// </summary>
        private void PrepareForLongPressFinished()
        {
            if (RepeatKeyManager.Instance.LongPressed)
            {
                RepeatKeyManager.Instance.LongPressed = false;
                RepeatKeyManager.Instance.LongPressedForScrollBase = false;
                if (info.LongPressMode)
                {
                    info.LongPressMode = false;
                    LongPressEnd();
                    if (IsActivated() && PushedBackEnabled)
                    {
                        layout?.MoveFocus(null, itemManager.FocusedItem, recycler);
                    }
                    UpdateGroupTitle(null, itemManager.FocusedItem);
                }
            }
        }

        /// <summary>
        /// Click moves one step. A long press moves once and then starts the 80 ms repeat timer,
        /// storing the direction for it. Release stops the repeat. Double-click pages. The arrows'
        /// disabled state is refreshed after each change.
        /// </summary>
        private void HandleMouseArrowEvent(MouseArrowEventType mouseArrowEventType, MouseArrowItemType mouseArrowItemType)
        {
            switch (mouseArrowEventType)
            {
                case MouseArrowEventType.Click:
                    MoveFocusToNextItem(mouseArrowItemType);
                    SetMouseArrowDisabledProperty();
                    break;
                case MouseArrowEventType.LongPressStarted:
                    PrepareForLongPressStarted();
                    MoveFocusToNextItem(mouseArrowItemType);

                    // according to moving speed, support LongPress again
                    StartMouseArrowLongPressTimer();
                    mouseArrowItemTypeForLongPress = mouseArrowItemType;
                    break;
                case MouseArrowEventType.LongPressFinished:
                    PrepareForLongPressFinished();
                    StopMouseArrowLongPressTimer();
                    SetMouseArrowDisabledProperty();
                    break;
                case MouseArrowEventType.DoubleClick:
                    ScrollPage(mouseArrowItemType);
                    SetMouseArrowDisabledProperty();
                    break;
            }
        }

        private void OnMouseArrowExecute(object sender, MouseArrowExecuteEventArgs e)
        {
            HandleMouseArrowEvent(e.MouseArrowEventType, e.MouseArrowItemType);
        }

        private void CleanMouseArrowRelatedFlag()
        {
            isMouseHoverStartedOrMotionHandled = false;
            isScrollAniByMouse = false;
        }

        private void OnMouseCursorHiddenEvent(object sender, EventArgs e)
        {
            CleanMouseArrowRelatedFlag();
        }

        /// <summary>
        /// The list counts as focused when it holds focus itself or its focused item view does.
        /// </summary>
        internal bool IsFocused
        {
            get => base.IsFocused || (itemManager.FocusedItem != null
                && itemManager.FocusedItem.ItemView != null && itemManager.FocusedItem.ItemView.HasFocus());
        }

        internal bool ScrollShadowEnabled
        {
            get => scrollBarManager.ScrollShadowEnabled;
            set => scrollBarManager.ScrollShadowEnabled = value;
        }

        internal bool TextEnlargeEnabled
        {
            // Reads false and ignores writes once the recycler is gone after Dispose.
            get => (recycler != null) ? recycler.TextEnlargeEnabled : false;
            set
            {
                if (recycler != null)
                {
                    recycler.TextEnlargeEnabled = value;
                }
            }
        }

        internal override LongPressMotionTypes LongPressMotionType
        {
            get => info.LongPressMotionType;
            set => info.LongPressMotionType = value;
        }

        internal bool SpeedBasedLongPressEnabled
        {
            get => info.SpeedBasedLongPressEnabled;
            set => info.SpeedBasedLongPressEnabled = value;
        }

        internal bool IsFirstPage { get => layout != null && layout.IsFirstPage(); }

        internal bool IsLastPage { get => layout != null && layout.IsLastPage(); }

        /// <summary>
        /// Only copies the settings when fixed-focus scrolling is on; the fixed offset always
        /// starts at 0.
        /// </summary>
        private void SetLayoutScrollType()
        {
            if (FixedFocusScrollEnabled && layout != null)
            {
                layout.FixedFocusScrollEnabled = FixedFocusScrollEnabled;
                layout.FixedFocusType = FixedFocusType;
                layout.FixedFocusOffset = 0;
                layout.LastPageBlankEnabled = LastPageBlankEnabled;
            }
        }

        /// <summary>
        /// Sets the fast-scroll flag on every loaded view or folder item; items without a view are
        /// skipped.
        /// </summary>
        private void UpdateItemsFastScrollProperty(bool isItemForFastScroll)
        {
            FluxLogger.FatalP("[{0}][{1}] isItemForFastScroll: {2}", ID, Name, Convert.ToInt32(isItemForFastScroll));
            int cnt = childHelper.GetChildCount();
            for (int i = 0; i < cnt; ++i)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                if (child == null || !child.IsViewOrFolder || child.ItemView == null) // InputEnabled is not valid with Item-view folder component (DALI issue)
                {
                    continue;
                }

                child.ItemView.IsItemForFastScroll = isItemForFastScroll;
            }
        }

        /// <summary>
        /// Long-press start clears the fast-scroll flag when long-press motion is off, and starts
        /// speed-based stepping when the list is focused. Long-press end stops stepping and leaves
        /// LongPressMode, or restores the fast-scroll flag when long-press motion is off.
        /// </summary>
        private void OnRepeatKeyEvent(object sender, RepeatKeyManager.RepeatKeyEventArgs e)
        {
            if (e.EventType == RepeatKeyManager.EventType.LongPressStart)
            {
                if (IsActivated() && ScrollableUtil.ShouldResolve(layout, ScrollableUtil.GetFocusDirection(RepeatKeyManager.Instance.KeyPressedName)) && !LongPressMotionEnabled)
                {
                    UpdateItemsFastScrollProperty(false);
                }

                if (SpeedBasedLongPressEnabled && !e.IsWheelEvent && IsFocused)
                {
                    StartLongPressMoveFocus();
                }
            }
            else if (e.EventType == RepeatKeyManager.EventType.LongPressEnd)
            {
                DisposeRepeatTimer();
                if(info.LongPressMode)
                {
                    info.LongPressMode = false;
                    LongPressEnd();
                    // With push-back, leaving long-press mode re-applies the focus motion that was
                    // skipped during fast movement.
                    if (IsActivated() && PushedBackEnabled)
                    {
                        layout?.MoveFocus(null, itemManager.FocusedItem, recycler);
                    }
                    UpdateGroupTitle(null, itemManager.FocusedItem);
                }
                else if (IsActivated() && ScrollableUtil.ShouldResolve(layout, ScrollableUtil.GetFocusDirection(RepeatKeyManager.Instance.KeyPressedName)) && !LongPressMotionEnabled)
                {
                    UpdateItemsFastScrollProperty(IsItemForFastScroll);
                }
            }
        }

        /// <summary>
        /// True only when the focused view is a direct child of this list; views nested inside
        /// items do not count.
        /// </summary>
        internal bool IsActivated()
        {
            View current = FocusManager.Instance.GetCurrentFocusView();
            return (current?.GetParent()) == this;
        }

        /// <summary>
        /// Only primary-button pans scroll the list, and not while edit mode is on.
        /// </summary>
        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            if (!GestureDetector.Instance.IsPrimaryMouseButton(e.PanGesture))
            {
                return;
            }

            if (!editModeEnabled)
            {
                GestureScrollHandler(e);
            }
        }

        /// <summary>
        /// A focused item with a RevertSize is shown scaled. Re-running MoveFocus on itself and
        /// stopping motions settles it before the finger scrolls the list.
        /// </summary>
        internal void TouchScrollStart()
        {
            ListEventArgs e = new ListEventArgs() { EventType = ListEventType.TouchScrollStarted };
            listEventHandlers?.Invoke(this, e);

            if (itemManager.FocusedItem != null && itemManager.FocusedItem.RevertSize != null)
            {
                layout.MoveFocus(itemManager.FocusedItem, itemManager.FocusedItem, recycler);
                layout.StopMotion("All");
            }
        }

        internal void TouchScrollFinish()
        {
            ListEventArgs e = new ListEventArgs() { EventType = ListEventType.TouchScrollFinished };
            listEventHandlers?.Invoke(this, e);

            if (isScrollAniByMouse) {
                SetMouseArrowDisabledProperty();
                isScrollAniByMouse = false;
            }
        }

        /// <summary>
        /// Started stops motions, records the start point and hides the floating title so in-list
        /// titles scroll. Continuing scrolls by the frame's displacement. Finished flicks by
        /// velocity times FLICK_WEIGHT; with weight 200, a velocity of 2.5 scrolls 500 pixels.
        /// </summary>
        private void GestureScrollHandler(PanGestureDetector.DetectedEventArgs e)
        {
            if (e.PanGesture.State == Gesture.StateType.Started)
            {
                layout.StopMotion(ScrollableLayoutManager.MOTION_ALL);

                startScreenPosition = e.PanGesture.ScreenPosition;

                if (SubtitleMotionType == "PushKeep" && AttachedTitle != null)
                {
                    if (bridge != null && bridge.GetGroupCount() > 1 && !bridge.IsGroupTitleShowOnlyFocused(0))
                    {
                        AttachedTitle.SetVisibility(false);
                        layout.MakeGroupTitleVisible(AttachedTitle.GroupIndex, true);
                    }
                }

                TouchScrollStart();
            }
            else if (e.PanGesture.State == Gesture.StateType.Continuing)
            {
                if (layout.CanScrollVertically())
                {
                    layout.ScrollVerticallyBy(e.PanGesture.ScreenDisplacement.Y, recycler, true, false);
                }
                else if (layout.CanScrollHorizontally())
                {
                    layout.ScrollHorizontallyBy(e.PanGesture.ScreenDisplacement.X, recycler, true, false);
                }
                // Scroll bar updates are queued as high-priority UI tasks instead of run inside
                // the gesture callback.
                UITaskManager.Instance.Add(UpdateScrollBarByGesture, (e.PanGesture.ScreenPosition.X, e.PanGesture.ScreenPosition.Y, false), UITaskManager.Priority.High);
            }
            else if (e.PanGesture.State == Gesture.StateType.Finished)
            {
                UpdateFocusSideByGesture(e);

                float scrolled = 0;
                if (layout.CanScrollVertically())
                {
                    scrolled = layout.ScrollVerticallyBy(e.PanGesture.ScreenVelocity.Y * FLICK_WEIGHT, recycler, false, true);
                }
                else if (layout.CanScrollHorizontally())
                {
                    scrolled = layout.ScrollHorizontallyBy(e.PanGesture.ScreenVelocity.X * FLICK_WEIGHT, recycler, false, true);
                }

                // A flick that scrolled nothing lets the layout choose focus and recycle at once;
                // otherwise a timer sets focus after the scroll settles.
                if (scrolled.Equals(0))
                {
                    layout.UpdateFocusHandler();
                    layout.RecycleViews(recycler);
                }
                else
                {
                    isScrollAniByMouse = true;
                    layout.StartFocusSetTimer();
                    UITaskManager.Instance.Add(UpdateScrollBarByGesture, (e.PanGesture.ScreenPosition.X, e.PanGesture.ScreenPosition.Y, true), UITaskManager.Priority.High);
                }

                // The arrow is hidden when the gesture ends outside the root layout's bounds.
                if (e.PanGesture.Position.X < 0 || e.PanGesture.Position.Y < 0 || e.PanGesture.Position.X > Preset.RootLayout.SizeWidth || e.PanGesture.Position.Y > Preset.RootLayout.SizeHeight)
                {
                    HideMouseArrow();
                }
            }
        }

        /// <summary>
        /// Picks the scroll bar reference side from the pan direction. Dragging up or toward the
        /// start (Y or X below the start point) passes −1, the first visible item; the opposite
        /// passes 1. RTL mirrors the X test.
        /// </summary>
        private void UpdateScrollBarByGesture((float X, float Y, bool Ani) param)
        {
            if (PageBasedScrollBarEnabled)
            {
                UpdateScrollBar(param.Ani, 0);
            }
            else
            {
                if (FixedFocusScrollEnabled)
                {
                    UpdateScrollBar(param.Ani, -1);
                }
                else
                {
                    if (layout.CanScrollVertically())
                    {
                        UpdateScrollBar(param.Ani, (param.Y - startScreenPosition.Y < 0) ? -1 : 1);
                    }
                    else
                    {
                        if (UIDirection == UIDirection.Ltr)
                        {
                            UpdateScrollBar(param.Ani, (param.X - startScreenPosition.X < 0) ? -1 : 1);
                        }
                        else
                        {
                            UpdateScrollBar(param.Ani, (param.X - startScreenPosition.X > 0) ? -1 : 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides from which side the layout picks focus after a flick. Negative velocity means
        /// START, positive END, and RTL horizontal swaps them. At zero velocity, the total
        /// displacement since the pan began decides.
        /// </summary>
        private void UpdateFocusSideByGesture(PanGestureDetector.DetectedEventArgs e)
        {
            if (layout.CanScrollVertically())
            {
                if (e.PanGesture.ScreenVelocity.Y < 0)
                {
                    info.FocusHintSide = ScrollableInfo.SideType.START;
                }
                else if (e.PanGesture.ScreenVelocity.Y > 0)
                {
                    info.FocusHintSide = ScrollableInfo.SideType.END;
                }
                else
                {
                    info.FocusHintSide = (e.PanGesture.ScreenPosition.Y - startScreenPosition.Y < 0)
                        ? ScrollableInfo.SideType.START
                        : ScrollableInfo.SideType.END;
                }
            }
            else
            {
                if (UIDirection == UIDirection.Ltr)
                {
                    if (e.PanGesture.ScreenVelocity.X < 0)
                    {
                        info.FocusHintSide = ScrollableInfo.SideType.START;
                    }
                    else if (e.PanGesture.ScreenVelocity.X > 0)
                    {
                        info.FocusHintSide = ScrollableInfo.SideType.END;
                    }
                    else
                    {
                        info.FocusHintSide = (e.PanGesture.ScreenPosition.X - startScreenPosition.X < 0)
                            ? ScrollableInfo.SideType.START
                            : ScrollableInfo.SideType.END;
                    }
                }
                else
                {
                    if (e.PanGesture.ScreenVelocity.X < 0)
                    {
                        info.FocusHintSide = ScrollableInfo.SideType.END;
                    }
                    else if (e.PanGesture.ScreenVelocity.X > 0)
                    {
                        info.FocusHintSide = ScrollableInfo.SideType.START;
                    }
                    else
                    {
                        info.FocusHintSide = (e.PanGesture.ScreenPosition.X - startScreenPosition.X < 0)
                            ? ScrollableInfo.SideType.END
                            : ScrollableInfo.SideType.START;
                    }
                }
            }
        }

        /// <summary>
        /// Drag-to-reorder for a horizontal edit. The item follows the finger between −Margin.Start
        /// and width + Margin.End − item width. With width 1000, margins 20 and item width 200, X
        /// stays within −20 to 820, and hitting a limit sets dragToSide.
        /// </summary>
        private void GestureEditHandler(PanGestureDetector.DetectedEventArgs e)
        {
            if (itemManager.FocusedItem == null || itemManager.FocusedItem.ItemView == null)
            {
                return;
            }

            if (e.PanGesture.State == Gesture.StateType.Started)
            {
                arrowManager.editFromItemIndex = itemManager.FocusedItem.ItemIndex;
                arrowManager.editToItemIndex = itemManager.FocusedItem.ItemIndex;
                info.EditingMode = true;

                startScreenPosition = e.PanGesture.ScreenPosition;
                startItemPosition = itemManager.FocusedItem.ItemView.PositionX;
                minItemPosition = -info.Margin.Start;
                maxItemPosition = SizeWidth + info.Margin.End - itemManager.FocusedItem.ItemView.SizeWidth;
            }
            else if (e.PanGesture.State == Gesture.StateType.Continuing)
            {
                float diff = e.PanGesture.ScreenPosition.X - startScreenPosition.X;

                // RTL swaps the side names, so START always means toward lower item indexes.
                if (startItemPosition + diff <= minItemPosition)
                {
                    itemManager.FocusedItem.ItemView.PositionX = minItemPosition;
                    dragToSide = UIDirection == UIDirection.Ltr ? ScrollableInfo.SideType.START : ScrollableInfo.SideType.END;
                }
                else if (startItemPosition + diff >= maxItemPosition)
                {
                    itemManager.FocusedItem.ItemView.PositionX = maxItemPosition;
                    dragToSide = UIDirection == UIDirection.Ltr ? ScrollableInfo.SideType.END : ScrollableInfo.SideType.START;
                }
                else
                {
                    itemManager.FocusedItem.ItemView.PositionX = startItemPosition + diff;
                    dragToSide = ScrollableInfo.SideType.NONE;
                    dragHoldTimer?.Stop();
                }
                UpdateDragEnterItem(itemManager.FocusedItem);

                if (dragEnterItem != null)
                {
                    // The swap happens only once the dragged item's centre is inside the
                    // overlapped item, not on first touch.
                    if (SwapCheck(itemManager.FocusedItem, dragEnterItem))
                    {
                        MoveItem(itemManager.FocusedItem, dragEnterItem.ItemIndex);
                        return;
                    }
                }

                if (dragToSide >= ScrollableInfo.SideType.NONE)
                {
                    if (dragHoldTimer == null)
                    {
                        dragHoldTimer = new Timer(350);
                        dragHoldTimer.Tick += OnDragHoldTimerTick;
                    }

                    if (!dragHoldTimer.IsRunning())
                    {
                        dragHoldTimer.Start();
                    }
                }
            }
            else if (e.PanGesture.State == Gesture.StateType.Finished)
            {
                // Ending the drag restores the dimmed item, stops edge repeats, and saves the move
                // through EditModeExit before listeners get the TouchEditExit event.
                if (dragEnterItem != null && dragEnterItem.ItemView != null)
                {
                    dragEnterItem.ItemView.Opacity = Constant.OPACITY_ORIGINAL;
                }
                dragHoldTimer?.Stop();

                ListEventArgs exit = new ListEventArgs()
                {
                    EventType = ListEventType.TouchEditExit,
                    param = new int[] { arrowManager.editGroupIndex, arrowManager.editFromItemIndex, arrowManager.editGroupIndex, arrowManager.editToItemIndex },
                    data = new object[] { itemManager.FocusedItem.ItemView, null}
                };

                info.EditingMode = false;
                EditModeExit(true);
                listEventHandlers?.Invoke(this, exit);
            }
        }

        /// <summary>
        /// Shifts the dragged item one slot toward the edge it is held against. Returning
        /// EditingMode keeps the timer repeating until the drag ends.
        /// </summary>
        private bool OnDragHoldTimerTick(object source, Timer.TickEventArgs e)
        {
            if (dragToSide == ScrollableInfo.SideType.NONE || itemManager.FocusedItem == null)
            {
                return false;
            }

            if (dragToSide == ScrollableInfo.SideType.START)
            {
                MoveItem(itemManager.FocusedItem, itemManager.FocusedItem.ItemIndex - 1);
            }
            else
            {
                MoveItem(itemManager.FocusedItem, itemManager.FocusedItem.ItemIndex + 1);
            }
            return info.EditingMode;
        }

        /// <summary>
        /// Moves only within the editable range, and only when that range covers more than one
        /// index. With range 2..6, a target of 7 is ignored. The arrows are redrawn first, then the
        /// layout moves, then listeners are told.
        /// </summary>
        private void MoveItem(ScrollableItem editingItem, int toIndex)
        {
            if (editingItem == null || editingItem.ItemView == null)
            {
                return;
            }

            if (arrowManager.editItemIndex1 != arrowManager.editItemIndex2
                && toIndex >= arrowManager.editItemIndex1 && toIndex <= arrowManager.editItemIndex2)
            {
                // Draw indication first
                UpdateMovingArrow(toIndex);

                var param = new ListEventArgs()
                {
                    EventType = ListEventType.ItemMoved,
                    param = new int[] { editingItem.GroupIndex, editingItem.ItemIndex, editingItem.GroupIndex, toIndex },
                    data = new object[] { editingItem.ItemView, null}
                };

                layout.MoveItem(editingItem.GroupIndex, editingItem.ItemIndex, toIndex, recycler);
                arrowManager.editToItemIndex = toIndex;
                listEventHandlers?.Invoke(this, param);

                if (dragEnterItem != null && dragEnterItem.ItemView != null)
                {
                    dragEnterItem.ItemView.Opacity = Constant.OPACITY_ORIGINAL;
                }
            }
        }

        /// <summary>
        /// Horizontal overlap test. The current item is dropped once the dragged item no longer
        /// overlaps it. A new one is the first loaded item view of the same group that overlaps,
        /// and it is dimmed.
        /// </summary>
        private void UpdateDragEnterItem(ScrollableItem draggingItem)
        {
            if (dragEnterItem != null && dragEnterItem.ItemView != null)
            {
                if (draggingItem.ItemView.PositionX + draggingItem.ItemView.SizeWidth < dragEnterItem.Rect.Left()
                    || draggingItem.ItemView.PositionX > dragEnterItem.Rect.Right())
                {
                    dragEnterItem.ItemView.Opacity = Constant.OPACITY_ORIGINAL;
                    dragEnterItem = null;
                }
            }

            if (dragEnterItem == null)
            {
                int count = childHelper.GetChildCount();
                for (int i = 0; i < count; i++)
                {
                    ScrollableItem item = childHelper.GetChildAt(i);
                    if (item == null || item.ItemView == null)
                    {
                        continue;
                    }

                    if (item.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW)
                    {
                        continue;
                    }

                    if (item.GroupIndex != draggingItem.GroupIndex)
                    {
                        continue;
                    }

                    if (item == draggingItem)
                    {
                        continue;
                    }

                    if (draggingItem.ItemView.PositionX + draggingItem.ItemView.SizeWidth < item.Rect.Left()
                        || draggingItem.ItemView.PositionX > item.Rect.Right())
                    {
                        continue;
                    }

                    dragEnterItem = item;
                    dragEnterItem.ItemView.Opacity = Constant.OPACITY_DIM;
                    break;
                }
            }
        }

        /// <summary>
        /// The dragged item's centre must lie strictly inside the other item's rect. For rect
        /// 300..500, a 200-wide item at X 250 has centre 350 and swaps.
        /// </summary>
        private bool SwapCheck(ScrollableItem draggingItem, ScrollableItem enterItem)
        {
            float draggingItemCenter = draggingItem.ItemView.PositionX + draggingItem.ItemView.SizeWidth / 2;
            if (draggingItemCenter > enterItem.Rect.Left() && draggingItemCenter < enterItem.Rect.Right())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies bridge data changes. The layout's index info is updated first, then the item
        /// manager adjusts loaded items; param[0] is the group index for range events.
        /// </summary>
        private void OnItemEvent(object sender, Bridge.ItemEventArgs e)
        {
            switch (e.EventType)
            {
                case Bridge.ItemEventTypes.Insert:
                    FluxLogger.InfoP("[{0}][{1}] total group count: {2} total item count : {3} of group {4}",
                        ID, Name, bridge?.GetGroupCount() ?? 0, bridge?.GetItemCount(e.param[0]) ?? 0, e.param[0]);
                    layout?.ScrollableLayoutInfo?.Insert(e.param[0], e.param[1], e.param[2]);
                    itemManager.OnItemRangeInserted(this, layout, e.param[0], e.param[1], e.param[2], Convert.ToBoolean(e.param[3]));
                    break;
                case Bridge.ItemEventTypes.Remove:
                    FluxLogger.InfoP("[{0}][{1}] total group count: {2} total item count : {3} of group {4}",
                        ID, Name, bridge?.GetGroupCount() ?? 0, bridge?.GetItemCount(e.param[0]) ?? 0, e.param[0]);
                    layout?.ScrollableLayoutInfo?.Remove(e.param[0], e.param[1], e.param[2]);
                    itemManager.OnItemRangeRemoved(this, layout, info, e.param[0], e.param[1], e.param[2], Convert.ToBoolean(e.param[3]));
                    UpdateScrollShadow();
                    break;
                case Bridge.ItemEventTypes.Move:
                    OnItemMoved(e.param[0], e.param[1], e.param[2]);
                    break;
                case Bridge.ItemEventTypes.Change:
                    itemManager.OnItemRangeChanged(this, e.param[0], e.param[1], e.param[2]);
                    break;
                case Bridge.ItemEventTypes.Reset:
                    layout?.ScrollableLayoutInfo?.ResetGroupInfos();
                    // A full reset reloads from group 0, item 0 with no stored offset. ResetTo
                    // uses the bridge's group, item and offset instead.
                    int itemCount = bridge?.GetItemCount(0) ?? -1;
                    itemManager.OnItemReset(this, layout, 0, 0, itemCount, LinearLayoutManagerinternal.INVALID_OFFSET, Convert.ToBoolean(e.param[0]));
                    break;
                case Bridge.ItemEventTypes.ResetTo:
                    layout?.ScrollableLayoutInfo?.ResetGroupInfos();
                    int ic = bridge?.GetItemCount(0) ?? -1;
                    itemManager.OnItemReset(this, layout, e.param[0], e.param[1], ic, e.param[2], false);
                    break;
                case Bridge.ItemEventTypes.TitleChange:
                    itemManager.OnTitleChanged(this, e.param[0]);
                    break;
                case Bridge.ItemEventTypes.AddNewGroup:
                    // A second group makes PushKeep unusable on a horizontal, non fixed-focus
                    // list, the same rule as in SetBridge.
                    if (info.SubtitleMotionType == "PushKeep" && bridge.GetGroupCount() > 1
                        && (layout?.CanScrollHorizontally() ?? false) && !FixedFocusScrollEnabled)
                    {
                        SubtitleMotionType = "Push";
                    }
                    layout?.ScrollableLayoutInfo?.AddGroup(e.param[0]);
                    itemManager.OnGroupAdded(this, e.param[0]);
                    break;
                case Bridge.ItemEventTypes.RemoveGroup:
                    itemManager.OnGroupRemoved(this, layout, e.param[0], e.param[1]);
                    break;
            }

            // Move events are skipped here, so a pending long-press action keeps the mouse arrow
            // hidden while items move.
            if (e.EventType != Bridge.ItemEventTypes.Move)
            {
                isListItemEventWillBeHandled = false;
            }
        }

        /// <summary>
        /// In edit mode, a move from the data side updates the arrows and the layout. Otherwise it
        /// goes through MovingExit's revert path with the indexes swapped: a bridge move 1→3
        /// becomes MovingExit(g, 3, 1, false), which calls layout.MoveItem(g, 1, 3).
        /// </summary>
        private void OnItemMoved(int groupStart, int itemFrom, int itemTo)
        {
            FluxLogger.FatalP("[{0}][{1}] groupStart:{2} itemFrom:{3} itemTo:{4}", ID, Name, groupStart, itemFrom, itemTo);
            if (editModeEnabled)
            {
                // Moving an item onto its own slot is ignored.
                if (Math.Abs(itemTo - itemFrom) == 0)
                {
                    return;
                }

                UpdateMovingArrow(itemTo);
                layout.MoveItem(groupStart, itemFrom, itemTo, recycler);
            }
            else
            {
                MovingExit(groupStart, itemTo, itemFrom, false);
            }
        }

        /// <summary>
        /// Sets FocusPendingLost when focus goes from a direct child of this list to a view outside
        /// it or is cleared, with -1 as direction. Focus moving between two children resets the
        /// info.
        /// </summary>
        private void OnInstanceFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            if (!HasBody())
            {
                FluxLogger.WarnP("[{0}] It seems list's native dali object is already disposed !!", ID);
                return;
            }

            if (e.CurrentView == null)
            {
                FluxLogger.WarnP("[{0}] CurrentView is null, should notice FLUX.Component team !! ", ID);
                return;
            }

            if (e.NextView == null)
            {
                FluxLogger.InfoP("[{0}] CurrentView:[{1}] {2}, NextView is null, maybe someone called FocusManager.Instance.clearFocus() !! ",
                    ID, e.CurrentView.ID, e.CurrentView.Name);

                if (!focusInfo.FocusPendingLost)
                {
                    focusInfo.UpdateFocusInfo(true, -1);
                }
            }
            else
            {
                FluxLogger.InfoP("[{0}][{1}] CurrentView:[{2}] {3} NextView:[{4}]{5}",
                    ID, Name, e.CurrentView.ID, e.CurrentView.Name, e.NextView.ID, e.NextView.Name);
                if (e.CurrentView.GetParent() == null || e.NextView.GetParent() == null)
                {
                    FluxLogger.WarnP("[{0}] CurrentView or NextView's parent is null, should notice FLUX.Component team !! ", ID);
                    return;
                }

                if (e.CurrentView.GetParent() == this)
                {
                    if (e.NextView.GetParent() != this)
                    {
                        if (!focusInfo.FocusPendingLost)
                        {
                            focusInfo.UpdateFocusInfo(true, -1);
                        }
                    }
                    else
                    {
                        focusInfo.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Hiding the list drops the Selected look of the focused item, so it is not shown selected
        /// when the list returns.
        /// </summary>
        private void OnVisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            FluxLogger.FatalP("[{0}][{1}] Visibility: {2}", ID, Name, Convert.ToInt32(e.Visibility));
            if(e.Visibility == false)
            {
                if(itemManager != null && itemManager.FocusedItem != null
                    && itemManager.FocusedItem.ItemView != null && itemManager.FocusedItem.ItemView.Selected == true)
                {
                    itemManager.FocusedItem.CurrentState = StateUtility.Normal;
                    itemManager.FocusedItem.ItemView.Selected = false;
                }
            }
        }

        /* Support PushKeep Type */
        internal void CheckAndCreateAttachedTitle()
        {
            // Needs a bridge. A missing layout counts as supporting the title, so it can be
            // created before SetLayoutManager. The view comes from the bridge for group 0's title
            // type, else from the Preset; with neither, no title is made.
            if (bridge == null || !(layout?.SupportAttachedTitle() ?? true))
            {
                return;
            }

            if (AttachedTitle == null)
            {
                Component view = bridge.OnCreateGroupTitle(bridge.GetGroupTitleType(0));
                Component titleView = (view != null) ? view : Preset?.OnCreateGroupTitle();
                if (titleView == null)
                {
                    return;
                }
                AttachedTitle = new AttachTitle(titleView, layout);
                AttachedTitle.GroupChanged += OnAttachedGroupChanged;

                Add(AttachedTitle.TitleView);
                // Placed at the top padding, where the in-list titles begin.
                AttachedTitle.TitleView.PositionY = (float)info.Padding.Top;
            }
        }

        internal void CleanAndDestroyAttachedTitle()
        {
            if (AttachedTitle != null)
            {
                AttachedTitle.GroupChanged -= OnAttachedGroupChanged;
                AttachedTitle.Dispose();
                AttachedTitle = null;
            }
        }

        /// <summary>
        /// Hides the in-list title of the group the floating title now shows. On a one-step change
        /// that wraps, such as 3→0 with four groups, group 0's in-list title is made visible again.
        /// </summary>
        private void OnAttachedGroupChanged(object sender, AttachTitle.GroupChangedEventArgs e)
        {
            FluxLogger.InfoP("CurrentGroupIndex: {0}, NextGroupIndex: {1}", e.CurrentGroupIndex, e.NextGroupIndex);
            if ((e.NextGroupIndex + 1) % bridge.GetGroupCount() == e.CurrentGroupIndex)
            {
                layout.MakeGroupTitleVisible(e.CurrentGroupIndex, true);
            }
            layout.MakeGroupTitleVisible(e.NextGroupIndex, false);
        }

        /// <summary>
        /// Fading is used only when animation is supported, no long press is running, and the
        /// target group's title is not shown only on focus.
        /// </summary>
        private bool AttachedTitleMotionEnabled(int prevGroupIndex, int newGroupIndex)
        {
            return FeatureManager.IsSupportFluxAnimation
                    && !info.LongPressMode
                    && !bridge.IsGroupTitleShowOnlyFocused(newGroupIndex);
        }

        private void UpdateAttachedTitle(ScrollableItem preFocusItem, ScrollableItem newFocusItem)
        {
            FluxLogger.InfoP("[{0}][{1}] preFocus: [{2}]{3},{4}", ID, Name, preFocusItem?.ItemView?.ID, preFocusItem?.GroupIndex??-1, preFocusItem?.ItemIndex??-1);
            FluxLogger.InfoP("newFocus: [{0}]{1},{2}", newFocusItem?.ItemView?.ID, newFocusItem?.GroupIndex??-1, newFocusItem?.ItemIndex??-1);

            if (AttachedTitle == null || layout == null || bridge == null)
            {
                return;
            }

            if (!layout.SupportAttachedTitle())
            {
                return;
            }

            ScrollableItem attachTitleItem = layout.GetTitleAttachItem(preFocusItem, newFocusItem);
            if (attachTitleItem == null)
            {
                return;
            }

            // Pending title animations finish first so the targets below are computed from settled
            // positions.
            groupTitleAnimation.Reset(FluxAnimationPlayer.EndActions.StopFinal);

            // AttachedTitle style
            if (preFocusItem != null && preFocusItem.ItemView != null &&
                newFocusItem != null && newFocusItem.ItemView != null)
            {
                // With a single group the title never changes, so nothing is animated.
                if (bridge.GetGroupCount() == 1)
                {
                    return;
                }

                if (attachTitleItem.GroupIndex != AttachedTitle.GroupIndex)
                {
                    if (AttachedTitleMotionEnabled(AttachedTitle.GroupIndex, attachTitleItem.GroupIndex))
                    {
                        // A step to the next group (with wrap) fades the old title out; any other
                        // jump re-attaches to the new group and fades in.
                        if ((AttachedTitle.GroupIndex + 1) % bridge.GetGroupCount() == attachTitleItem.GroupIndex)
                        {
                            AttachedTitle.FadeOut();
                        }
                        else
                        {
                            AttachedTitle.AttachTo(attachTitleItem, newFocusItem, bridge, info, false);
                            AttachedTitle.FadeIn();
                        }
                    }
                    else
                    {
                        AttachedTitle.AttachTo(attachTitleItem, newFocusItem, bridge, info, !info.LongPressMode);
                    }
                }
                else
                {
                    AttachedTitle.AttachTo(attachTitleItem, newFocusItem, bridge, info, !info.LongPressMode);
                }
            }
            else if (preFocusItem != null && newFocusItem == null)
            {
                // When focus leaves, the title is re-attached without focus only under push-back,
                // animating only if the group is unchanged.
                if (PushedBackEnabled)
                {
                    AttachedTitle.AttachTo(attachTitleItem, null, bridge, info,
                        attachTitleItem.GroupIndex == AttachedTitle.GroupIndex);
                }
            }
            else if (preFocusItem == null && newFocusItem != null)
            {
                if (info.LongPressMode)
                {
                    return;
                }
                else if (PushedBackEnabled)
                {
                    if (attachTitleItem.GroupIndex > AttachedTitle.GroupIndex
                        && AttachedTitleMotionEnabled(AttachedTitle.GroupIndex, attachTitleItem.GroupIndex))
                    {
                        AttachedTitle.FadeOut();
                    }
                    else
                    {
                        AttachedTitle.AttachTo(attachTitleItem, newFocusItem, bridge, info,
                            attachTitleItem.GroupIndex == AttachedTitle.GroupIndex);
                    }
                }
            }

            bool needToPlayAnimation = false;

            // Animation for AttachedTitle
            float scUnitY = AttachedTitle.GetDestinationYByFocus(newFocusItem, attachTitleItem, info);
            if (!scUnitY.Equals(AttachedTitle.TitleView.PositionY))
            {
                groupTitleAnimation.ConfigureAnimation(AttachedTitle.TitleView, "Push", false, scUnitY);
                needToPlayAnimation = true;
            }

            // Animation for Old GroupTitle
            if (preFocusItem != null && (newFocusItem == null || preFocusItem.GroupIndex != newFocusItem.GroupIndex))
            {
                ScrollableItem preItem = itemManager.GetItem(preFocusItem.GroupIndex,
                    ScrollableItem.NO_INDEX, ScrollableItem.Type.TYPE_GROUP_TITLE);
                if (preItem != null)
                {
                    if (preItem.Padding.Top != 0)
                    {
                        preItem.Padding.Top = 0;
                        groupTitleAnimation.ConfigureAnimation(preItem.ItemView, "Push", false, preItem.Rect.Y);
                        needToPlayAnimation = true;
                    }
                }
            }

            // Animation for New GroupTitle
            if (newFocusItem != null && (preFocusItem == null || newFocusItem.GroupIndex != preFocusItem.GroupIndex))
            {
                ScrollableItem newItem = itemManager.GetItem(newFocusItem.GroupIndex,
                    ScrollableItem.NO_INDEX, ScrollableItem.Type.TYPE_GROUP_TITLE);
                if (newItem != null)
                {
                    float offsetY = GetGroupTitleOffsetY(newItem, newFocusItem);
                    if (newItem.Padding.Top != (int)offsetY)
                    {
                        newItem.Padding.Top = (int)offsetY;

                        // remove animation
                        if (attachTitleItem.GroupIndex == newItem.GroupIndex
                            && attachTitleItem.GroupIndex > AttachedTitle.GroupIndex)
                        {
                            newItem.ItemView.PositionY = newItem.Rect.Y + newItem.Padding.Top;
                        }
                        else
                        {
                            groupTitleAnimation.ConfigureAnimation(newItem.ItemView, "Push", false,
                                newItem.Rect.Y + newItem.Padding.Top);
                            needToPlayAnimation = true;
                        }
                    }
                }
            }

            if (needToPlayAnimation)
            {
                groupTitleAnimation.Play();
            }
        }

        /// <summary>
        /// Shifts a focused title up by half the focused item's extra height. For an item 200 high
        /// with focus scale 1.1, that is −200 × 0.1 / 2 = −10. It is 0 during long press or when
        /// the title is not focused.
        /// </summary>
        private float GetGroupTitleOffsetY(ScrollableItem groupTitleItem, ScrollableItem focusedItem)
        {
            if (groupTitleItem.ItemView.Focused && !info.LongPressMode)
            {
                return -focusedItem.ItemView.SizeHeight * (layout.GetItemScaleFactorByState(focusedItem, StateUtility.Focused).Y - 1) / 2;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Title motion is needed for "Hide", and for "Push" on horizontal lists, without
        /// push-back, or on grids that push back horizontally.
        /// </summary>
        private bool CheckTitleMotionNeeded()
        {
            if (SubtitleMotionType == "Hide")
            {
                return true;
            }
            else if (SubtitleMotionType == "Push")
            {
                if (layout?.CanScrollHorizontally() ?? false)
                {
                    return true;
                }

                if (!PushedBackEnabled)
                {
                    return true;
                }

                if (layout is GridLayoutManager grid && grid.GridVPushBackHorizontally)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unfocuses a title and resizes its rect to the view's new height while keeping the bottom
        /// edge fixed. Bottom 300 and new height 60 give Y 240.
        /// </summary>
        private void KillGroupTitleFocus(ScrollableItem titleItem)
        {
            if (titleItem == null || titleItem.ItemView == null || !titleItem.ItemView.Focused)
            {
                return;
            }

            titleItem.ItemView.KillFocus();
            float titleBottom = titleItem.Rect.Y + titleItem.Rect.Height;
            titleItem.Rect.Height = titleItem.ItemView.SizeHeight;
            titleItem.Rect.Y = titleBottom - titleItem.Rect.Height;
            titleItem.ItemView.PositionY = titleItem.Rect.Y + titleItem.Padding.Top;
        }

        /// <summary>
        /// Same bottom-anchored resize as KillGroupTitleFocus, used after giving the title focus.
        /// </summary>
        private void SetGroupTitleFocus(ScrollableItem titleItem)
        {
            if (titleItem == null || titleItem.ItemView == null || titleItem.ItemView.Focused)
            {
                return;
            }

            titleItem.ItemView.SetFocus();
            float titleBottom = titleItem.Rect.Y + titleItem.Rect.Height;
            titleItem.Rect.Height = titleItem.ItemView.SizeHeight;
            titleItem.Rect.Y = titleBottom - titleItem.Rect.Height;
            titleItem.ItemView.PositionY = titleItem.Rect.Y + titleItem.Padding.Top;
        }

        /// <summary>
        /// The floating title takes focus only when it belongs to the newly focused group. In-list
        /// titles change focus only when the group changes.
        /// </summary>
        private void UpdateTitleState(ScrollableItem preFocusItem, ScrollableItem newFocusItem)
        {
            if (AttachedTitle != null)
            {
                ScrollableItem attachTitleItem = layout?.GetTitleAttachItem(preFocusItem, newFocusItem);
                if (attachTitleItem != null)
                {
                    if (newFocusItem != null && attachTitleItem.GroupIndex == newFocusItem.GroupIndex)
                    {
                        AttachedTitle.SetFocus();
                    }
                    else
                    {
                        AttachedTitle.KillFocus();
                    }
                }
            }

            FluxLogger.InfoP("[{0}][{1}] preFocus: [{2}] {3},{4}", ID, Name, preFocusItem?.ItemView?.ID, preFocusItem?.GroupIndex??-1, preFocusItem?.ItemIndex??-1);
            FluxLogger.InfoP("newFocus: [{0}] {1},{2}", newFocusItem?.ItemView?.ID, newFocusItem?.GroupIndex??-1, newFocusItem?.ItemIndex??-1);

            // Kill old GroupTitle focus
            if (preFocusItem != null && (newFocusItem == null || preFocusItem.GroupIndex != newFocusItem.GroupIndex))
            {
                ScrollableItem preItem = itemManager.GetItem(preFocusItem.GroupIndex,
                    ScrollableItem.NO_INDEX, ScrollableItem.Type.TYPE_GROUP_TITLE);
                KillGroupTitleFocus(preItem);
            }

            // Set new GroupTitle focus
            if (newFocusItem != null && (preFocusItem == null || newFocusItem.GroupIndex != preFocusItem.GroupIndex))
            {
                ScrollableItem newItem = itemManager.GetItem(newFocusItem.GroupIndex,
                    ScrollableItem.NO_INDEX, ScrollableItem.Type.TYPE_GROUP_TITLE);
                SetGroupTitleFocus(newItem);
            }
        }

        /// <summary>
        /// "PushKeep" delegates to the floating title. Other types animate a title only when the
        /// focused item overlays or stops overlaying it; "Push" also changes the padding so the
        /// title clears the item's focus scale.
        /// </summary>
        private void UpdateGroupTitle(ScrollableItem preFocusItem, ScrollableItem newFocusItem)
        {
            FluxLogger.InfoP("[{0}][{1}] preFocus: [{2}] {3},{4}", ID, Name,
                preFocusItem?.ItemView?.ID, preFocusItem?.GroupIndex??-1, preFocusItem?.ItemIndex??-1);
            FluxLogger.InfoP("newFocus: [{0}] {1},{2} {3} LongPressMode:{4}", newFocusItem?.ItemView?.ID,
                newFocusItem?.GroupIndex??-1, newFocusItem?.ItemIndex??-1, SubtitleMotionType, Convert.ToInt32(info.LongPressMode));
            if (SubtitleMotionType == "PushKeep")
            {
                UpdateAttachedTitle(preFocusItem, newFocusItem);
                return;
            }

            if (layout == null || !CheckTitleMotionNeeded())
            {
                return;
            }

            groupTitleAnimation.Reset(FluxAnimationPlayer.EndActions.StopFinal);

            if (preFocusItem != null && newFocusItem != null)
            {
                ScrollableItem preItem = itemManager.GetItem(preFocusItem.GroupIndex, ScrollableItem.NO_INDEX, ScrollableItem.Type.TYPE_GROUP_TITLE);
                ScrollableItem newItem = itemManager.GetItem(newFocusItem.GroupIndex, ScrollableItem.NO_INDEX, ScrollableItem.Type.TYPE_GROUP_TITLE);

                bool isPreItemOverlaid = layout.IsOverlaidOnTitle(preFocusItem, preItem);
                bool isNewItemOverlaid = layout.IsOverlaidOnTitle(newFocusItem, newItem);

                if (preFocusItem.GroupIndex == newFocusItem.GroupIndex)
                {
                    if (isPreItemOverlaid && !isNewItemOverlaid)
                    {
                        if (SubtitleMotionType == "Push")
                        {
                            preItem.Padding.Top = 0;
                        }
                        groupTitleAnimation.ConfigureAnimation(preItem.ItemView, SubtitleMotionType, false,
                            preItem.Rect.Y + preItem.Padding.Top);
                        groupTitleAnimation.Play();
                    }
                    else if (!isPreItemOverlaid && isNewItemOverlaid && info != null && !info.LongPressMode)
                    {
                        if (SubtitleMotionType == "Push")
                        {
                            float unitHeightFocus = newFocusItem.ItemView.SizeHeight;
                            newItem.Padding.Top = (int)(-unitHeightFocus * (layout.GetItemScaleFactorByState(newFocusItem, StateUtility.Focused).Y - 1) / 2);
                        }
                        groupTitleAnimation.ConfigureAnimation(newItem.ItemView, SubtitleMotionType, true,
                            newItem.Rect.Y + newItem.Padding.Top);
                        groupTitleAnimation.Play();
                    }
                }
                else
                {
                    if (isPreItemOverlaid || isNewItemOverlaid)
                    {
                        if (isPreItemOverlaid)
                        {
                            if (SubtitleMotionType == "Push")
                            {
                                preItem.Padding.Top = 0;
                            }
                            groupTitleAnimation.ConfigureAnimation(preItem.ItemView, SubtitleMotionType, false,
                                preItem.Rect.Y + preItem.Padding.Top);
                        }
                        if (isNewItemOverlaid && info != null && !info.LongPressMode)
                        {
                            if (SubtitleMotionType == "Push")
                            {
                                float unitHeightFocus = newFocusItem.ItemView.SizeHeight;
                                newItem.Padding.Top = (int)(-unitHeightFocus * (layout.GetItemScaleFactorByState(newFocusItem, StateUtility.Focused).Y - 1) / 2);
                            }
                            groupTitleAnimation.ConfigureAnimation(newItem.ItemView, SubtitleMotionType, true,
                                newItem.Rect.Y + newItem.Padding.Top);
                        }
                        groupTitleAnimation.Play();
                    }
                }
            }
            else if (preFocusItem != null && newFocusItem == null)
            {
                ScrollableItem preItem = itemManager.GetItem(preFocusItem.GroupIndex, ScrollableItem.NO_INDEX, ScrollableItem.Type.TYPE_GROUP_TITLE);
                bool isPreItemOverlaid = layout.IsOverlaidOnTitle(preFocusItem, preItem);
                if (isPreItemOverlaid)
                {
                    if (SubtitleMotionType == "Push")
                    {
                        preItem.Padding.Top = 0;
                    }
                    groupTitleAnimation.ConfigureAnimation(preItem.ItemView, SubtitleMotionType, false,
                        preItem.Rect.Y + preItem.Padding.Top);
                    groupTitleAnimation.Play();
                }
            }
            else if (newFocusItem != null && preFocusItem == null)
            {
                ScrollableItem newItem = itemManager.GetItem(newFocusItem.GroupIndex, ScrollableItem.NO_INDEX, ScrollableItem.Type.TYPE_GROUP_TITLE);
                bool isNewItemOverlaid = layout.IsOverlaidOnTitle(newFocusItem, newItem);
                if (isNewItemOverlaid)
                {
                    if (SubtitleMotionType == "Push")
                    {
                        float unitHeightFocus = newFocusItem.ItemView.SizeHeight;
                        newItem.Padding.Top = (int)(-unitHeightFocus * (layout.GetItemScaleFactorByState(newFocusItem, StateUtility.Focused).Y - 1) / 2);
                    }
                    groupTitleAnimation.ConfigureAnimation(newItem.ItemView, SubtitleMotionType, true,
                        newItem.Rect.Y + newItem.Padding.Top);
                    groupTitleAnimation.Play();
                }
            }

        }

        /// <summary>
        /// Start side puts the item at offset 0. End side puts it at one full list size, so the
        /// item ends at the far edge. A focused list also sets where the layout's focus timer picks
        /// the new focus.
        /// </summary>
        private void ShowItemOnSide(int groupIndex, int itemIndex, bool startSide)
        {
            if (layout == null)
            {
                return;
            }

            layout.StopMotion(ScrollableLayoutManager.MOTION_SCROLL);

            bool isItemFocused = IsFocused;
            int offset = 0;
            if (layout.CanScrollHorizontally())
            {
                if (!startSide)
                {
                    offset = (int)SizeWidth;
                }
            }
            else
            {
                if (!startSide)
                {
                    offset = (int)SizeHeight;
                }
            }
            if (isItemFocused)
            {
                info.FocusHintSide = (!startSide && !FixedFocusScrollEnabled)
                    ? ScrollableInfo.SideType.END
                    : ScrollableInfo.SideType.START;

                layout.StartFocusSetTimer();
            }

            layout.ScrollToPositionWithOffset(groupIndex, itemIndex, offset, recycler, true);
        }

        /// <summary>
        /// Ignores out-of-range indexes. A loaded item is focused or scrolled into view. An
        /// unloaded one inside a collapsed folder focuses the folder; otherwise the layout scrolls
        /// there and the newly loaded view is focused.
        /// </summary>
        private void ScrollTo(int groupIndex, int itemIndex, bool focused, bool focusSet)
        {
            if (layout == null || groupIndex < 0 || groupIndex >= layout.GetGroupCount() || itemIndex < 0 || itemIndex >= layout.GetItemCount(groupIndex))
            {
                return;
            }

            layout.StopMotion(ScrollableLayoutManager.MOTION_ALL);

            Component visibleView = null;
            ScrollableItem targetItem = itemManager.GetItem(groupIndex, itemIndex, ScrollableItem.Type.TYPE_ITEM_VIEW);
            if (focusSet)
            {
                // The pending index lets the layout focus the target once it is laid out.
                info.SetPendingFocusIndex(groupIndex, itemIndex);
            }

            if (targetItem == null )
            {
                ScrollableItem folder = itemManager.GetItem(groupIndex, -1, ScrollableItem.Type.TYPE_GROUP_FOLDER);
                if (folder != null)
                {
                    visibleView = focused ? folder.ItemView : null;
                }
                else
                {
                    layout.ScrollToPosition(groupIndex, itemIndex);
                    visibleView = focused ? GetLoadedItemView(groupIndex, itemIndex) : null;
                }

                if (visibleView != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(visibleView);
                }
            }
            else
            {
                if (focusSet)
                {
                    FocusManager.Instance.SetCurrentFocusView(targetItem.ItemView);
                }
                else
                {
                    layout.RequestChildOnScreen(this, targetItem, recycler);
                }
            }

            FluxLogger.InfoP("[{0}][{1}] groupIndex: {2} itemIndex: {3}, focused:{4}, focusSet:{5}", ID, Name, groupIndex, itemIndex, Convert.ToInt32(focused), Convert.ToInt32(focusSet));
            FluxLogger.InfoP("targetView:[{0}]{1} focusedView:[{2}]{3}", targetItem?.ItemView?.ID, targetItem?.ItemView?.Name, visibleView?.ID, visibleView?.Name);
        }

        /// <summary>
        /// Flick distance per unit of pan velocity: 60 on a touchpad pointing mode, 200 otherwise.
        /// </summary>
        private int FLICK_WEIGHT
        {
            get => UIConfig.SupportPointingMode == UIConfig.PointingMode.TouchPad ? 60 : 200;
        }
    }
}
