/*
 * Keeps a horizontal row of item views in step with a bridge. ReloadItems clears everything,
 * rebuilds the groups, asks the bridge for one view per item, and places each view from its item's
 * rect, mirrored when IsRTL. The focus lives in three index pairs: cur is the focused item, old is
 * the one before it, and tag is the target of the latest move. Key handling, SetFocusTo and
 * HandleFocusChange keep these pairs in step. In the Moving state, Left and Right swap the focused
 * item with a neighbour instead of moving the focus, and a small indicator bar follows the item
 * until FinishMoving or CancelMoving. Timers start the breathing reminder, and the finished
 * handlers of several animations put the views back at their rect places through PlaceItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The TV's horizontal list: groups of items in one row, shown through a
    /// <see cref="LinearBridge"/>. The list itself takes the focus and keeps a focused item: Left
    /// and Right move that focus (scrolling the row so the item and half of its neighbour show, a
    /// bounce at the ends), Up and Down report the focus leaving the list, Return reports a click on
    /// the focused item. The focused item grows to its focused size and breathes when the focus
    /// rests on it. In edit mode the focused item can be taken up (<see cref="StartMoving"/>),
    /// carried along its group with Left / Right, and put down (Return) or taken back (Back). What
    /// happens is told through <see cref="LinearEventHandlers"/>.
    /// </summary>
    public partial class LinearView
    {
        /// <summary>
        /// Durations in milliseconds. BASIC_DURATION is also the default focus in and out duration
        /// and the length of the appear fade.
        /// </summary>
        private const int BASIC_DURATION = 334;
        private const int DELETE_DURATION = 334;
        private const int TOHOME_DURATION = 500;
        private const float EPSINON = 0.0001f;
        /// <summary>How long the focus rests on an item before it first breathes (ms).</summary>
        private const uint RemindLeadTime = 3000;

        private Attributes attrs;
        private LinearBridge itemBridge;

        private View scrollArea;
        private View itemGroup;
        private ArrowArea arrowArea;
        private ScrollBar scrollBar;
        /// <summary>
        /// Set on every relayout to the list's width minus focusRangeWidth on each side. For
        /// example, a width of 1920 with focusRangeWidth 100 gives X 100 and W 1720.
        /// </summary>
        private Rect scrollRange;
        /// <summary>
        /// X is the row's current scroll position, kept by NotifyScrollState and reset to 0 by
        /// ReloadItems. W is the full content width (the largest group end plus listRightPadding).
        /// H follows the list's height.
        /// </summary>
        private Rect itemGroupRect;
        private float focusRangeWidth;
        private List<Group> groupList;
        /// <summary>
        /// The items that hold a view from the bridge right now. UnloadItem takes items out, and
        /// UpdateLoadedItems skips items already in the set.
        /// </summary>
        private HashSet<Item> loadedItemSet;
        /// <summary>
        /// (-1, -1, -1, -1) when nothing is loaded. Otherwise it spans from group 0, item 0 to the
        /// last item of the last non-empty group.
        /// </summary>
        private Range loadedItemsRange;
        private List<View> recycledDividers;
        /// <summary>
        /// Leads from a tapped view back to its item. Entries are added and removed together with
        /// the tap detector's attachments.
        /// </summary>
        private Dictionary<View, Item> viewItemMap;
        private Queue<Animation> animationQueue;

        private float groupSpace;
        private float itemSpace;
        /// <summary>
        /// Used instead of itemSpace between the items of group 0 when hasFixArea is set, but only
        /// while items are appended.
        /// </summary>
        private float fixAreaItemSpace;
        private float itemTopPad;
        private float listLeftPadding;
        private float listRightPadding;
        private string groupDividerURL;
        private string highContrastGroupDividerURL;
        private Size groupDividerSize;
        private float groupDividerPosY;
        private string itemDividerURL;
        private string highContrastItemDividerURL;
        private Size itemDividerSize;
        private float itemDividerPosY;
        /// <summary>
        /// When true, the first item of a group gets a divider too. Otherwise only items after the
        /// first get one.
        /// </summary>
        private bool isLastItemdividerEnable;
        private string leftArrowURL;
        private string rightArrowURL;
        private string highContrastLeftArrowURL;
        private string highContrastRightArrowURL;

        private int scrollAniDuration = 334;
        private int itemAniDuration = 334;
        private int bounceAniDelay;
        private int bounceAniDuration;
        private int floatingAniDuration = 1000;
        private uint remindTimerInterval = 5000;
        private int remindBreathOutDuration = 500;
        private int remindBreathInDuration = 500;
        private int remindIntervalDuration = 300;
        private float focusOffset;
        private int scrollBarOpacityAniDuration;
        private uint scrollBarTimerInterval;
        private int jumpFocusAniDuration;
        private int cancelMovingAniDuration;
        private float clipOffset;
        private float appearOffset;
        private int focusInDuration = BASIC_DURATION;
        private int focusOutDuration = BASIC_DURATION;
        private AlphaFunction focusInAlphaFunction;
        private AlphaFunction focusOutAlphaFunction;
        private TitleAnimationType titleAnimationType;

        private bool hasFixArea;
        private bool isFlagShoveItemEnable;
        private bool isFlagFocusInScrollBarEnable;
        private bool isBreathAniEnable = true;
        private bool isBounceAniEnable = true;
        private bool isAnimationEnable = true;
        private bool isBouncePlaying;
        private bool hasFakeFocus;
        private bool isFakeFocusEnable;
        private bool isAppearAnimationPlayed;
        private bool isClippingEnable;
        private bool isPageMoved;
        private bool isDisposed;

        private AnimationPlayer scrollAni;
        private Animation itemAni;
        private AnimationPlayer bounceAni;
        private AnimationPlayer remindAni;
        private AnimationPlayer leadFloatingAni;
        private AnimationPlayer floatingAni;
        private AnimationPlayer scrollBarOpacityAni;
        private AnimationPlayer jumpFocusAni;
        private AnimationPlayer appearAnimation;
        private AnimationPlayer ambientAppearAnimation;
        private AnimationPlayer cancelMovingAni;
        private AnimationPlayer pressFeedbackAni;
        private AnimationPlayer indicatorAni;
        private AnimationPlayer deleteAnimation;
        private AnimationPlayer toHomeAnimation;
        private AnimationPlayer parallaxAnimation;

        private Timer remindTimer;
        private Timer loopRemindTimer;
        private Timer longPressTimer;
        private ArrowArea.DirectionType longPressDirection;
        private PanGestureDetector panGestureDetector;
        private TapGestureDetector itemTapDetector;

        /// <summary>
        /// cur is the focused item. old is the item focused before the last focus change. tag is
        /// the latest requested target. ReloadItems, OnFocusGained and MoveItem set tag equal to
        /// cur.
        /// </summary>
        private int curFocusGroupIndex;
        private int curFocusItemIndex;
        private int oldFocusGroupIndex;
        private int oldFocusItemIndex;
        private int tagFocusGroupIndex;
        private int tagFocusItemIndex;
        /// <summary>
        /// Where the moved item was taken up. CancelMoving walks the item back to this index, and
        /// FinishMoving reports it as the origin.
        /// </summary>
        private int movingFromGroupIndex;
        private int movingFromItemIndex;
        /// <summary>
        /// Counts Left and Right presses. It goes back to 0 when the focus is gained and when a
        /// scroll animation ends.
        /// </summary>
        private int pressCount;
        private Item jumpToItem;
        /// <summary>
        /// A 4-pixel-high bar above the moved item, created and disposed by this list. It is
        /// non-null only in the Moving state.
        /// </summary>
        private View movingIndicator;

        public LinearView() : this(null)
        {
        }

        public LinearView(Attributes attributes)
        {
            // A null argument falls back to a fresh default Attributes. The attributes are applied
            // before Initialize runs.
            ApplyAttributes(attributes ?? new Attributes());
            Initialize();
            Focusable = true;
            KeyEvent += OnListKeyEvent;
            // Arrows are created only when at least one arrow image URL is set. A high-contrast
            // image replaces the normal one only when IsHighContrast is set and that URL is
            // non-null.
            if (!string.IsNullOrEmpty(leftArrowURL) || !string.IsNullOrEmpty(rightArrowURL))
            {
                CreateArrow();
                arrowArea.SetArrowImages(IsHighContrast && highContrastLeftArrowURL != null ? highContrastLeftArrowURL : leftArrowURL,
                    IsHighContrast && highContrastRightArrowURL != null ? highContrastRightArrowURL : rightArrowURL);
            }
        }

        /// <summary>What happens in the list: focus moves, clicks, scrolls, moved items.</summary>
        public event EventHandler<ListEventArgs> LinearEventHandlers;

        /// <summary>Raised when the UI direction (left to right or right to left) changes.</summary>
        public event EventHandler UIDirectionChangedEvent;

        /// <summary>
        /// Starts as Normal. Gaining the focus makes it Focused, StartMoving makes it Moving, and
        /// FinishMoving or CancelMoving returns it to Focused.
        /// </summary>
        public States CurrentState { get; protected set; } = States.Normal;

        public bool StateLeftCircularEnable { get; set; }
        public bool StateRightCircularEnable { get; set; }
        /// <summary>Whether the row bounces when the focus is at an end and the key pushes further.</summary>
        public bool StateBounceBackEnable { get; set; }
        public bool StateSelectEnable { get; set; }
        public bool StateMoveEnable { get; set; }
        public bool StatePressFeedbackEnable { get; set; }
        /// <summary>Whether the focused item may be taken up and moved (<see cref="StartMoving"/>).</summary>
        public bool EditModeEnable { get; set; }
        /// <summary>Whether group 0 is a header the focus does not go back into with Left.</summary>
        public bool HeaderEnableState { get; set; }
        public bool IsRTL { get; set; }
        public bool IsHighContrast { get; set; }
        public AppearAnimationType AppearAnimation { get; set; }
        public int PreloadFrontItemSize { get; set; }
        public int PreloadBackItemSize { get; set; }
        public float BounceBackOffset { get; set; }
        public float MoveOffset { get; set; }
        public float FloatingOffset { get; set; }

        /// <summary>How many items the list holds, over all groups.</summary>
        private int itemCount => groupList.Sum(g => g.ItemCount);

        /// <summary>
        /// Null whenever the current indexes do not name an item, so callers use it as an "anything
        /// to act on" guard.
        /// </summary>
        private Item curFocusItem => IsItemIndexValid(curFocusGroupIndex, curFocusItemIndex) ? GetItem(curFocusGroupIndex, curFocusItemIndex) : null;

        #region Public methods

        /// <summary>Shows the bridge's groups and items (again, when it is set anew).</summary>
        public void SetBridge(LinearBridge bridge)
        {
            // The old bridge loses its Owner before the new one is attached. ReloadItems then runs
            // even for a null bridge, which clears all groups and items.
            if (itemBridge != null)
            {
                itemBridge.Owner = null;
            }
            itemBridge = bridge;
            if (bridge != null)
            {
                bridge.Owner = this;
            }
            ReloadItems();
        }

        public LinearBridge GetBridge() => itemBridge;

        public int GetGroupCount() => groupList.Count;

        /// <summary>
        /// Returns 0 for a group index out of range rather than throwing.
        /// </summary>
        public int GetItemCount(int groupIndex) => IsGroupIndexValid(groupIndex) ? GetGroup(groupIndex).ItemCount : 0;

        /// <summary>The focused item (also while the list is not focused: where the focus comes back to).</summary>
        public void GetFocusedIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = curFocusGroupIndex;
            itemIndex = curFocusItemIndex;
        }

        /// <summary>The loaded view of an item, or null.</summary>
        public View GetItemView(int groupIndex, int itemIndex) => IsItemIndexValid(groupIndex, itemIndex) ? GetItem(groupIndex, itemIndex)?.itemView : null;

        /// <summary>Puts the list's focus on an item, scrolling to it; false for an item the list does not hold.</summary>
        public bool SetFocusTo(int groupIndex, int itemIndex, bool animation = false)
        {
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                return false;
            }
            // While focused, tag takes the new target and SetFocus receives the previous target as
            // its starting point. While unfocused, only the indexes change and the row jumps to
            // the item without any scaling.
            if (HasFocused())
            {
                int oldGroupIndex = tagFocusGroupIndex, oldItemIndex = tagFocusItemIndex;
                tagFocusGroupIndex = groupIndex;
                tagFocusItemIndex = itemIndex;
                SetFocus(oldGroupIndex, oldItemIndex, groupIndex, itemIndex);
            }
            else
            {
                curFocusGroupIndex = tagFocusGroupIndex = groupIndex;
                curFocusItemIndex = tagFocusItemIndex = itemIndex;
                ScrollToFocusNow();
            }
            return true;
        }

        /// <summary>Moves the focus as the key would (Left, Right; Up and Down report the focus leaving).</summary>
        public void MoveFocus(string keyName)
        {
            // Even with nothing to focus, Up and Down still report ListFocusOut so the focus can
            // leave the list. param1 is Out for Up and -1 for Down.
            if (itemBridge == null || groupList.Count == 0 || !IsItemIndexValid(curFocusGroupIndex, curFocusItemIndex))
            {
                if (keyName == "Up" || keyName == "Down")
                {
                    SendListEvent(ListEventType.ListFocusOut, curFocusGroupIndex, curFocusItemIndex, keyName == "Up" ? (int)ListFocusResType.Out : -1, 0);
                }
                return;
            }
            MoveFocus(keyName, curFocusGroupIndex, curFocusItemIndex);
        }

        /// <summary>The scroll bar that follows the row's scroll.</summary>
        public void AttachScrollBar(ScrollBar bar)
        {
            // The previous bar is removed from the list before the new one replaces it.
            if (scrollBar != null)
            {
                Remove(scrollBar);
            }
            scrollBar = bar;
            if (bar != null)
            {
                Add(bar);
                // The bar gets the scroll position (-X) and the maximum scroll (content width
                // minus visible width, floored at 0). For example, content 3000 wide in a 1920
                // view gives 1080, and content 1000 wide gives 0.
                bar.Update(-itemGroupRect.X, Math.Max(0, itemGroupRect.W - scrollArea.SizeWidth));
            }
        }

        /// <summary>Takes up the focused item to move it along its group; false when not focused or not editable.</summary>
        public bool StartMoving()
        {
            // Moving needs edit mode, the Focused state (so a second call while moving fails) and
            // a real focused item. The reminder stops so the carried item does not breathe.
            if (!EditModeEnable || CurrentState != States.Focused || curFocusItem == null)
            {
                return false;
            }
            StopRemindAni();
            StopRemindTimer();
            CurrentState = States.Moving;
            movingFromGroupIndex = curFocusGroupIndex;
            movingFromItemIndex = curFocusItemIndex;
            ShowMovingIndicator();
            SendListEvent(ListEventType.MoveStarted, curFocusGroupIndex, curFocusItemIndex);
            return true;
        }

        /// <summary>Puts the moved item down where it is now.</summary>
        public void FinishMoving()
        {
            if (CurrentState != States.Moving)
            {
                return;
            }
            CurrentState = States.Focused;
            RemoveMovingIndicator();
            // MoveFinished carries the new position in groupIndex and itemIndex and the origin in
            // param1 and param2.
            SendListEvent(ListEventType.MoveFinished, curFocusGroupIndex, curFocusItemIndex, movingFromGroupIndex, movingFromItemIndex);
            ResetRemindTimer();
        }

        /// <summary>Takes the moved item back to where it was taken up.</summary>
        public void CancelMoving()
        {
            if (CurrentState != States.Moving)
            {
                return;
            }
            // Walks back one swap at a time, and each swap sends its own ItemMoved. For example,
            // an item taken from index 2 and now at 5 makes three steps of -1: 5→4, 4→3, 3→2.
            // MoveItem never leaves the group, so the item index alone decides the way back.
            while (curFocusItemIndex != movingFromItemIndex)
            {
                MoveItem(curFocusItemIndex > movingFromItemIndex ? -1 : 1);
            }
            CurrentState = States.Focused;
            RemoveMovingIndicator();
            SendListEvent(ListEventType.MoveCanceled, curFocusGroupIndex, curFocusItemIndex);
            ResetRemindTimer();
        }

        /// <summary>Asks the bridge again for everything and builds the items anew, keeping the focus where it can.</summary>
        public void ReloadItems()
        {
            // Animations are stopped before the views they drive are unloaded. ToArray is needed
            // because UnloadItem removes entries from loadedItemSet during the loop.
            StopAnimation(ListAniType.All, Animation.EndActions.StopFinal);
            foreach (var item in loadedItemSet.ToArray())
            {
                UnloadItem(item);
            }
            // Group dividers are disposed, while titles are only unparented.
            foreach (var group in groupList)
            {
                if (group.divider != null)
                {
                    group.divider.Unparent();
                    group.divider.Dispose();
                }
                group.Title?.Unparent();
            }
            groupList.Clear();
            loadedItemSet.Clear();
            viewItemMap.Clear();
            loadedItemsRange = new Range(-1, -1, -1, -1);
            itemGroupRect = new Rect(0.0f, 0.0f, 0.0f, SizeHeight);
            // RequestLayout is called only when a bridge is set. Without a bridge groupList stays
            // empty, so W becomes 0 and FindValidFocus falls back to (0, 0).
            if (itemBridge != null)
            {
                RequestLayout();
            }
            // For example, groups ending at 800 and 1500 with listRightPadding 60 give a content
            // width of 1560.
            itemGroupRect.W = groupList.Count == 0 ? 0 : groupList.Max(g => g.EndPos) + listRightPadding;

            // The focus stays on its item when the list still holds it, else goes to the nearest.
            if (!IsItemIndexValid(curFocusGroupIndex, curFocusItemIndex))
            {
                FindValidFocus(out curFocusGroupIndex, out curFocusItemIndex);
            }
            tagFocusGroupIndex = curFocusGroupIndex;
            tagFocusItemIndex = curFocusItemIndex;
            // Views are loaded first, then the row is reset to scroll 0, then moved at once to
            // where the focused item shows.
            UpdateLoadedItems(new Position(0, 0, 0), false, false);
            itemGroupRect.X = 0;
            itemGroup.PositionX = GetViewPositionX(itemGroup, 0);
            ScrollToFocusNow();
            PlayAppearAnimation();
            // Every view is new after a reload, so the focused item has to be grown to its focused
            // size again, without animation.
            if (HasFocused() && CurrentState != States.Moving)
            {
                ScaleItem(curFocusGroupIndex, curFocusItemIndex, true, false);
            }
        }

        #endregion

        #region Focus and keys

        private bool OnListKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down is handled, so key-ups reach other handlers. Returning true consumes
            // the key.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            switch (e.Key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    pressCount++;
                    if (CurrentState == States.Moving)
                    {
                        // RTL flips the direction. For example, in RTL "Left" gives toLeft false
                        // and a step of +1, towards higher indexes.
                        bool toLeft = (e.Key.KeyPressedName == "Left") != IsRTL;
                        MoveItem(toLeft ? -1 : 1);
                    }
                    else
                    {
                        MoveFocus(IsRTL ? (e.Key.KeyPressedName == "Left" ? "Right" : "Left") : e.Key.KeyPressedName);
                    }
                    return true;
                // While moving, Up and Down are swallowed so the focus cannot leave. Otherwise the
                // focus-out event is sent and false still lets the key travel on.
                case "Up":
                case "Down":
                    if (CurrentState == States.Moving)
                    {
                        return true;
                    }
                    MoveFocus(e.Key.KeyPressedName);
                    return false;
                case "Return":
                    if (CurrentState == States.Moving)
                    {
                        FinishMoving();
                    }
                    else if (curFocusItem != null)
                    {
                        AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                        SendListEvent(ListEventType.ItemClicked, curFocusGroupIndex, curFocusItemIndex);
                    }
                    return true;
                // Back is consumed only while moving, where it cancels the move.
                case "XF86Back":
                    if (CurrentState == States.Moving)
                    {
                        CancelMoving();
                        return true;
                    }
                    return false;
            }
            return false;
        }

        private void OnFocusGained(object sourceObj, EventArgs args)
        {
            TNLog.I("[Name : " + Name + "] ----------------On focus in------------------");
            // Gaining the focus again while already Focused or Moving changes nothing, so
            // pressCount and the item scales are kept.
            if (CurrentState == States.Moving || CurrentState == States.Focused)
            {
                return;
            }
            CurrentState = States.Focused;
            pressCount = 0;
            // If the remembered indexes went stale (for example after the groups shrank), a valid
            // item is chosen and the tag is synced to it.
            if (!IsItemIndexValid(curFocusGroupIndex, curFocusItemIndex))
            {
                FindValidFocus(out curFocusGroupIndex, out curFocusItemIndex);
                tagFocusGroupIndex = curFocusGroupIndex;
                tagFocusItemIndex = curFocusItemIndex;
            }
            // With an empty list the state is Focused but nothing is grown.
            if (curFocusItem == null)
            {
                return;
            }
            ScaleItem(curFocusGroupIndex, curFocusItemIndex, true, isAnimationEnable);
            // The items after the focused one are pushed right by the focused item's growth so
            // they do not overlap it.
            if (isFlagShoveItemEnable)
            {
                MoveRightItems(curFocusGroupIndex, curFocusItemIndex, GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex), isAnimationEnable, false);
            }
            ResetRemindTimer();
        }

        private bool HasFocused()
        {
            // The Focused and Moving states count as focused even if the view itself no longer
            // holds key focus.
            return CurrentState == States.Focused || CurrentState == States.Moving || base.HasFocus();
        }

        /// <summary>The focus goes from one item to another: the old one shrinks, the new one grows.</summary>
        private void HandleFocusChange(int fromGroupIndex, int fromItemIndex, int toGroupIndex, int toItemIndex)
        {
            // A no-op only when the move goes from an item to itself and that item is already
            // current.
            if (fromGroupIndex == toGroupIndex && fromItemIndex == toItemIndex && curFocusGroupIndex == toGroupIndex && curFocusItemIndex == toItemIndex)
            {
                return;
            }
            StopRemindAni();
            // In Normal and Select the indexes still change and FocusChanged is still sent, but no
            // item is scaled or shoved.
            bool focused = CurrentState != States.Normal && CurrentState != States.Select;
            if (focused && IsItemIndexValid(curFocusGroupIndex, curFocusItemIndex))
            {
                ScaleItem(curFocusGroupIndex, curFocusItemIndex, false, isAnimationEnable);
            }
            oldFocusGroupIndex = curFocusGroupIndex;
            oldFocusItemIndex = curFocusItemIndex;
            curFocusGroupIndex = toGroupIndex;
            curFocusItemIndex = toItemIndex;
            if (focused)
            {
                ScaleItem(toGroupIndex, toItemIndex, true, isAnimationEnable);
                if (isFlagShoveItemEnable)
                {
                    // The old item's followers go back to their rect places (offset 0) before the
                    // new item's followers are pushed.
                    MoveRightItems(oldFocusGroupIndex, oldFocusItemIndex, 0.0f, isAnimationEnable, false);
                    MoveRightItems(toGroupIndex, toItemIndex, GetPositionMoveOffset(toGroupIndex, toItemIndex), isAnimationEnable, false);
                }
            }
            // param1 and param2 carry the previously focused item.
            SendListEvent(ListEventType.FocusChanged, toGroupIndex, toItemIndex, oldFocusGroupIndex, oldFocusItemIndex);
            ResetRemindTimer();
        }

        /// <summary>
        /// Only the first non-empty group is chosen. The current item index, clamped into that
        /// group, is kept if that group is the current focus group or the current group index is
        /// past the end. Otherwise the item index becomes 0. For example, with cur (3, 7) and two
        /// groups where group 0 is empty and group 1 holds 4 items, the result is (1, 3). With no
        /// items at all the result is (0, 0), which IsItemIndexValid rejects.
        /// </summary>
        private void FindValidFocus(out int groupIndex, out int itemIndex)
        {
            for (int g = 0; g < groupList.Count; g++)
            {
                if (groupList[g].ItemCount > 0)
                {
                    groupIndex = g;
                    itemIndex = Math.Min(Math.Max(curFocusItemIndex, 0), groupList[g].LastItemIndex);
                    if (g == curFocusGroupIndex || curFocusGroupIndex >= groupList.Count)
                    {
                        return;
                    }
                    itemIndex = 0;
                    return;
                }
            }
            groupIndex = 0;
            itemIndex = 0;
        }

        private void MoveToNextPage()
        {
            Item from = curFocusItem;
            if (from == null)
            {
                return;
            }
            // The next page starts one visible width after the focused item. For example, a
            // focused x of 400 in a 1920 view picks the first item whose x is at least 2320, or
            // else the list's last item. A non-null from means some group has items, so Last
            // cannot throw.
            float pageEnd = from.rect.X + scrollArea.SizeWidth;
            Item target = groupList.SelectMany(g => g.ItemList).FirstOrDefault(i => i.rect.X >= pageEnd) ?? groupList.Last(g => g.ItemCount > 0).LastItem;
            SetFocusTo(target.groupIndex, target.index, true);
        }

        private void MoveToPreviousPage()
        {
            Item from = curFocusItem;
            if (from == null)
            {
                return;
            }
            // Picks the leftmost item no more than one visible width before the focused item, in
            // list order.
            float pageStart = from.rect.X - scrollArea.SizeWidth;
            Item target = groupList.SelectMany(g => g.ItemList).FirstOrDefault(i => i.rect.X >= pageStart) ?? groupList.First(g => g.ItemCount > 0).FirstItem;
            SetFocusTo(target.groupIndex, target.index, true);
        }

        private void OnItemTapGestureDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            // A tap on a loaded item's view focuses that item and then reports a click, in that
            // order.
            if (e.View != null && viewItemMap.TryGetValue(e.View, out Item item))
            {
                SetFocusTo(item.groupIndex, item.index, true);
                SendListEvent(ListEventType.ItemClicked, item.groupIndex, item.index);
            }
        }

        #endregion

        #region Moving

        /// <summary>Swaps the moved item with its neighbour in the group (-1 left, 1 right).</summary>
        private void MoveItem(int step)
        {
            // A swap past either end of the group plays the bounce towards that side instead, so
            // an item never crosses into another group.
            Group group = GetGroup(curFocusGroupIndex);
            int from = curFocusItemIndex, to = curFocusItemIndex + step;
            if (group == null || to < 0 || to >= group.ItemCount)
            {
                PlayBounceBackAni(step < 0);
                return;
            }
            // The two items trade places in ItemList. RelayoutGroupItems then rewrites their
            // indexes and x positions from the new order.
            Item moved = group.ItemList[from];
            group.ItemList[from] = group.ItemList[to];
            group.ItemList[to] = moved;
            RelayoutGroupItems(group);
            // cur and tag follow the moved item, so the focus stays on it.
            curFocusItemIndex = tagFocusItemIndex = to;
            SendListEvent(ListEventType.ItemMoved, curFocusGroupIndex, to, curFocusGroupIndex, from);
            // Any scroll the move needs is applied at once, without animation.
            if (IsNeedScroll(step < 0, curFocusGroupIndex, to, out Position destPos, true))
            {
                itemGroup.PositionX = GetViewPositionX(itemGroup, destPos.X);
            }
            PlaceItems();
            // PlaceItems has just set the view's new x, which the indicator copies.
            if (movingIndicator != null && moved.itemView != null)
            {
                movingIndicator.PositionX = moved.itemView.PositionX;
            }
        }

        private void ShowMovingIndicator()
        {
            RemoveMovingIndicator();
            Item item = curFocusItem;
            // The bar sits MoveOffset above the item's top, clamped at 0, and is as wide as the
            // item. For example, item Y 40 with MoveOffset 30 gives 10, and MoveOffset 60 gives 0.
            movingIndicator = new View
            {
                Name = "MovingIndicator",
                PositionX = item?.itemView?.PositionX ?? 0,
                PositionY = Math.Max(0, (item?.rect.Y ?? 0) - MoveOffset),
                Size = new Size(item?.rect.W ?? 0, 4, 0),
            };
            itemGroup.Add(movingIndicator);
        }

        private void RemoveMovingIndicator()
        {
            if (movingIndicator != null)
            {
                movingIndicator.Unparent();
                movingIndicator.Dispose();
                movingIndicator = null;
            }
        }

        #endregion

        #region Layout

        private void AddItemToLast(float width, float height, int groupIndex, bool updateGroup)
        {
            Group group = GetGroup(groupIndex);
            if (group == null)
            {
                return;
            }
            // The new item's index is the group's count before the add, so indexes stay equal to
            // list positions.
            var item = new Item(this)
            {
                groupIndex = groupIndex,
                index = group.ItemCount,
            };
            float space = hasFixArea && groupIndex == 0 ? fixAreaItemSpace : itemSpace;
            // The first item starts at the group's start, and later items follow EndPos plus the
            // spacing. For example, an end of 300 with spacing 20 gives x 320.
            float x = group.ItemCount == 0 ? group.rect.X : group.EndPos + space;
            item.rect = new Rect(x, itemTopPad, width, height);
            group.ItemList.Add(item);
            // The group's width grows with the item only when updateGroup is true. Otherwise the
            // group rect is left as it was.
            if (updateGroup)
            {
                group.rect.W = x + width - group.rect.X;
            }
            // Only the divider's y is set here. PlaceItems later centres it in the gap before the
            // item.
            if (!string.IsNullOrEmpty(itemDividerURL) && (isLastItemdividerEnable || item.index > 0))
            {
                item.divider = new ImageView(IsHighContrast && highContrastItemDividerURL != null ? highContrastItemDividerURL : itemDividerURL)
                {
                    Size = itemDividerSize,
                    PositionY = itemDividerPosY,
                };
                itemGroup.Add(item.divider);
            }
        }

        private void AddGroupDivider(Group group)
        {
            if (group == null || group.divider != null || string.IsNullOrEmpty(groupDividerURL))
            {
                return;
            }
            group.divider = new ImageView(IsHighContrast && highContrastGroupDividerURL != null ? highContrastGroupDividerURL : groupDividerURL)
            {
                Size = groupDividerSize,
                PositionY = groupDividerPosY,
            };
            itemGroup.Add(group.divider);
        }

        private void AttachGroupTitle(int groupIndex, View title)
        {
            Group group = GetGroup(groupIndex);
            if (group == null || title == null)
            {
                return;
            }
            group.Title = title;
            itemGroup.Add(title);
            title.PositionX = GetElementPositionX(title, group.rect.X);
        }

        /// <summary>Whether the divider after the group stands to the right of it (there is one).</summary>
        private bool IsGroupDividerRight(int groupIndex)
        {
            return GetGroup(groupIndex)?.divider != null;
        }

        /// <summary>Lays the group's items out again one after another from the group's start, after a move.</summary>
        private void RelayoutGroupItems(Group group)
        {
            // Positions restart at group.rect.X with itemSpace between items. For example, widths
            // 200 and 300 with space 20 starting at 100 give x 100 and x 320.
            float x = group.rect.X;
            for (int i = 0; i < group.ItemCount; i++)
            {
                Item item = group.ItemList[i];
                item.index = i;
                item.rect.X = x;
                x += item.rect.W + itemSpace;
            }
        }

        /// <summary>Makes the views of the items the row shows (every item of the list) and places them.</summary>
        private void UpdateLoadedItems(Position destPos, bool animation, bool fromPan)
        {
            // Every item of every group is loaded, not just the visible ones. Already loaded items
            // are skipped, and an item for which the bridge returns null stays unloaded and is
            // asked for again on the next call.
            if (itemBridge == null)
            {
                return;
            }
            foreach (Group group in groupList)
            {
                foreach (Item item in group.ItemList)
                {
                    if (loadedItemSet.Contains(item))
                    {
                        continue;
                    }
                    item.itemView = itemBridge.GetItemView(item.groupIndex, item.index);
                    if (item.itemView == null)
                    {
                        continue;
                    }
                    // The bridge's view is sized from the item's rect.
                    item.itemView.Size = new Size(item.rect.W, item.rect.H, 0);
                    itemGroup.Add(item.itemView);
                    loadedItemSet.Add(item);
                    viewItemMap[item.itemView] = item;
                    // Each loaded view gets the tap detector, paired with the viewItemMap entry so
                    // a tap finds its item.
                    itemTapDetector.Attach(item.itemView);
                }
            }
            var last = groupList.LastOrDefault(g => g.ItemCount > 0);
            loadedItemsRange = last == null ? new Range(-1, -1, -1, -1) : new Range(0, 0, last.index, last.LastItemIndex);
            itemGroup.Size = new Size(itemGroupRect.W, SizeHeight, 0);
            PlaceItems();
        }

        private void UnloadItem(Item item)
        {
            // Animations stop before the view leaves. The view is handed back to the bridge
            // through DestroyItemView instead of being disposed here, while item dividers belong
            // to the list and are disposed.
            if (item.itemView != null)
            {
                item.StopAllAni(Animation.EndActions.StopFinal);
                itemTapDetector.Detach(item.itemView);
                viewItemMap.Remove(item.itemView);
                item.itemView.Unparent();
                itemBridge?.DestroyItemView(item.groupIndex, item.index, item.itemView);
                item.itemView = null;
            }
            if (item.divider != null)
            {
                item.divider.Unparent();
                item.divider.Dispose();
                item.divider = null;
            }
            loadedItemSet.Remove(item);
        }

        /// <summary>Puts every loaded view, divider and title where its rect (and the focus shove) says.</summary>
        private void PlaceItems()
        {
            foreach (Group group in groupList)
            {
                foreach (Item item in group.ItemList)
                {
                    if (item.itemView != null)
                    {
                        // The view's x is its rect x plus the item's position offset, then
                        // mirrored for RTL.
                        item.itemView.PositionX = GetElementPositionX(item.itemView, item.rect.X + GetItemPositionOffset(item));
                        item.itemView.PositionY = item.rect.Y;
                    }
                    if (item.divider != null)
                    {
                        // A divider sits in the middle of the gap before its item. For example, an
                        // item at 320 with itemSpace 20 puts it at 310.
                        item.divider.PositionX = GetElementPositionX(item.divider, item.rect.X - itemSpace / 2f);
                    }
                }
                if (group.divider != null)
                {
                    // The group divider sits in the middle of the gap after the group's end.
                    group.divider.PositionX = GetElementPositionX(group.divider, group.EndPos + groupSpace / 2f);
                }
                if (group.Title != null)
                {
                    group.Title.PositionX = GetElementPositionX(group.Title, group.rect.X);
                }
            }
        }

        /// <summary>Shifts the group's items after (groupIndex, itemIndex) by offset (the focused item's growth).</summary>
        private void MoveRightItems(int groupIndex, int itemIndex, float offset, bool animation, bool jump)
        {
            Group group = GetGroup(groupIndex);
            if (group == null)
            {
                return;
            }
            // Only loaded items after itemIndex move. An offset of 0 returns them to their rect
            // places.
            foreach (Item item in group.ItemList.Where(i => i.index > itemIndex && i.itemView != null))
            {
                float x = GetElementPositionX(item.itemView, item.rect.X + offset);
                // When animated, each item's own x animation is restarted towards the new x. A
                // jump or a disabled animation sets x at once.
                if (animation && !jump)
                {
                    item.itemPosXAni.Stop();
                    item.itemPosXAni.Clear();
                    item.itemPosXAni.AnimateTo(item.itemView, "PositionX", x);
                    item.itemPosXAni.Play();
                }
                else
                {
                    item.itemView.PositionX = x;
                }
            }
        }

        /// <summary>The x of the row of items in the list for a scroll to x (mirrored right to left).</summary>
        private float GetViewPositionX(View view, float x)
        {
            // In RTL the row's right edge lines up with the list's right edge at scroll 0. For
            // example, a view 1920 wide with content 3000 and x 0 gives -1080.
            return IsRTL ? scrollArea.SizeWidth - itemGroupRect.W - x : x;
        }

        /// <summary>The x of an element in the row for its place x (mirrored right to left).</summary>
        private float GetElementPositionX(View view, float x)
        {
            // In RTL the place is mirrored inside the row, counting the element's own width. For
            // example, W 3000, x 100 and width 200 give 2700. A null view counts as width 0.
            return IsRTL ? itemGroupRect.W - x - (view?.SizeWidth ?? 0) : x;
        }

        /// <summary>Puts the row at once where the focused item shows (no motion).</summary>
        private void ScrollToFocusNow()
        {
            if (curFocusItem == null)
            {
                return;
            }
            // The second check runs only when the first finds no scroll, and destPos comes from
            // whichever check succeeded.
            if (IsNeedScroll(false, curFocusGroupIndex, curFocusItemIndex, out Position destPos, true)
                || IsNeedScroll(true, curFocusGroupIndex, curFocusItemIndex, out destPos, true))
            {
                itemGroup.PositionX = GetViewPositionX(itemGroup, destPos.X);
            }
        }

        /// <summary>The row scrolls to destX: its place is kept, the scroll bar follows and listeners hear it.</summary>
        private void NotifyScrollState(float destX)
        {
            itemGroupRect.X = destX;
            scrollBar?.Update(-destX, Math.Max(0, itemGroupRect.W - scrollArea.SizeWidth));
            // param1 carries destX truncated to an int.
            SendListEvent(ListEventType.Scroll, curFocusGroupIndex, curFocusItemIndex, (int)destX, 0);
        }

        private void OnListRelayout(object source, EventArgs e)
        {
            scrollArea.Size = new Size(SizeWidth, SizeHeight, 0);
            // Keeps a margin of focusRangeWidth on both sides of the list.
            scrollRange = new Rect(focusRangeWidth, 0.0f, SizeWidth - focusRangeWidth * 2.0f, SizeHeight);
            itemGroupRect.H = SizeHeight;
            itemGroup.SizeHeight = SizeHeight;
            if (arrowArea != null)
            {
                arrowArea.Size = new Size(SizeWidth, SizeHeight, 0);
            }
            PlaceItems();
        }

        private void OnUIDirectionChangedEvent(object source, EventArgs e)
        {
            // The direction is read from the system, then every element and the row are placed
            // again at the current scroll.
            IsRTL = SystemProperty.Instance.UIDirection == UIDirection.RTL;
            PlaceItems();
            itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
        }

        #endregion

        #region Events and indexes

        protected void SendListEvent(ListEventType type, int groupIndex, int itemIndex, int param1 = 0, int param2 = 0)
        {
            OnListEvent(new ListEventArgs(type, groupIndex, itemIndex, param1, param2));
        }

        /// <summary>
        /// Null-safe, so it can be used before groupList exists.
        /// </summary>
        protected bool IsGroupIndexValid(int groupIndex) => groupList != null && groupIndex >= 0 && groupIndex < groupList.Count;

        protected bool IsItemIndexValid(int groupIndex, int itemIndex) => IsGroupIndexValid(groupIndex) && itemIndex >= 0 && itemIndex < groupList[groupIndex].ItemCount;

        /// <summary>Whether the item is the first of the list (no item before it).</summary>
        protected bool IsFirst(int groupIndex, int itemIndex)
        {
            var first = groupList.FirstOrDefault(g => g.ItemCount > 0);
            // Compares the group's own index with groupIndex, so empty groups before the first
            // item are skipped.
            return first != null && first.index == groupIndex && itemIndex == 0;
        }

        /// <summary>Whether the item is the last of the list (no item after it).</summary>
        protected bool IsLast(int groupIndex, int itemIndex)
        {
            var last = groupList.LastOrDefault(g => g.ItemCount > 0);
            return last != null && last.index == groupIndex && itemIndex == last.LastItemIndex;
        }

        #endregion

        #region Animations

        private void PlayAppearAnimation()
        {
            // Plays at most once per list. The flag is set here as well as in the finished
            // handler, so a reload during the fade does not start it again.
            if (isAppearAnimationPlayed || AppearAnimation == AppearAnimationType.None || loadedItemSet.Count == 0 || !isAnimationEnable)
            {
                return;
            }
            isAppearAnimationPlayed = true;
            // The Ambient type picks its own player, but both fade the whole row from 0 to 1 over
            // BASIC_DURATION.
            var player = AppearAnimation == AppearAnimationType.Ambient ? ambientAppearAnimation : appearAnimation;
            player.Clear();
            player.Duration = BASIC_DURATION;
            itemGroup.Opacity = 0;
            player.AnimateTo(itemGroup, "Opacity", 1.0f, 0, BASIC_DURATION);
            player.Play();
        }

        private void PlayTitleAnimation(int groupIndex, bool focusIn)
        {
            Group group = GetGroup(groupIndex);
            if (group?.Title == null || titleAnimationType == TitleAnimationType.None)
            {
                return;
            }
            // This shares itemAni, so raising a title stops anything else that itemAni was
            // playing.
            itemAni.Stop();
            itemAni.Clear();
            // The title rises by MoveOffset when its group gains the focus and returns to 0 when
            // the focus leaves.
            itemAni.AnimateTo(group.Title, "PositionY", focusIn ? -MoveOffset : 0.0f);
            itemAni.Play();
        }

        private void StopFloatingAni()
        {
            leadFloatingAni?.Stop(AnimationPlayer.EndActions.Discard);
            floatingAni?.Stop(AnimationPlayer.EndActions.Discard);
        }

        private void StopPressFeedbackAni()
        {
            pressFeedbackAni?.Stop(AnimationPlayer.EndActions.Discard);
        }

        private void StopDeleteAni()
        {
            deleteAnimation?.Stop(AnimationPlayer.EndActions.StopFinal);
        }

        /// <summary>
        /// Returning false makes this timer fire only once. After the first breath, the loop timer
        /// repeats it.
        /// </summary>
        private bool OnReminderTimer(object source, Timer.TickEventArgs e)
        {
            if (isDisposed || !HasFocused())
            {
                return false;
            }
            PlayRemindAni(curFocusItem);
            loopRemindTimer?.Start();
            return false;
        }

        /// <summary>
        /// Returning true keeps the loop ticking. It ends once the list is disposed, loses the
        /// focus or starts moving.
        /// </summary>
        private bool OnLoopReminderTimer(object source, Timer.TickEventArgs e)
        {
            if (isDisposed || !HasFocused() || CurrentState == States.Moving)
            {
                return false;
            }
            PlayRemindAni(curFocusItem);
            return true;
        }

        private void OnScrollAniFinished(object sender, EventArgs e)
        {
            // A finished scroll ends the page move and starts the press count afresh.
            isPageMoved = false;
            pressCount = 0;
        }

        private void OnItemAniFinished(object sender, EventArgs e)
        {
        }

        /// <summary>The bounce ended away from the items' places: they go back.</summary>
        private void OnBounceAniFinished(object sender, EventArgs e)
        {
            // The flag is cleared before placing, so a new bounce can start. The reminder restarts
            // only if the list still has the focus.
            isBouncePlaying = false;
            bounceAni.Clear();
            PlaceItems();
            if (HasFocused())
            {
                ResetRemindTimer();
            }
        }

        private void OnRemindAniFinished(object sender, EventArgs e)
        {
            remindAni.Clear();
        }

        private void OnLeadFloatingAniFinished(object sender, EventArgs e)
        {
            // The lead floating animation hands over to the main floating animation when it ends.
            floatingAni.Play();
        }

        private void OnFloatingAniFinished(object sender, EventArgs e)
        {
        }

        private void OnScrollBarOpacityAniFinished(object sender, EventArgs e)
        {
        }

        private void OnJumpFocusAniFinished(object sender, EventArgs e)
        {
            // The jump target is cleared once the jump animation ends.
            jumpToItem = null;
        }

        private void OnAppearAnimationFinished(object sender, EventArgs e)
        {
            isAppearAnimationPlayed = true;
        }

        private void OnCancelMovingAniFinished(object sender, EventArgs e)
        {
            // After a cancelled move animation, every view goes back to its rect place.
            PlaceItems();
        }

        private void OnDeleteAnimationFinished(object sender, EventArgs e)
        {
            PlaceItems();
        }

        private void OnToHomeAnimationFinished(object sender, EventArgs e)
        {
        }

        private void OnParallaxAnimationFinished(object sender, EventArgs e)
        {
        }

        #endregion

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            // Set first, so timer callbacks that still fire see it and stop. Timers and animations
            // end before the base class disposes the views.
            isDisposed = true;
            StopRemindTimer();
            longPressTimer?.Stop();
            StopAnimation(ListAniType.All);
            base.Dispose(type);
        }
    }
}
