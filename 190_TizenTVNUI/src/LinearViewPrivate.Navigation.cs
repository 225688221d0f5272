/*
 * Handles horizontal navigation for the LinearView list, where arrow clicks, double clicks, long
 * presses, pan gestures and key names either move focus or scroll the item group. MoveFocus works
 * out the target group and item, steps past disabled items by calling itself again, and passes the
 * result to SetFocus. SetFocus asks IsNeedScroll for a destination, animates itemGroup's PositionX
 * through scrollAni, and then calls HandleFocusChange. When focus cannot move, PlayBounceBackAni
 * plays staggered PositionX animations from one end of the list. ApplyAttributes copies the first
 * attribute set into fields, and AddItemListGroup and AddGroup build group rects in index order,
 * since each group's X depends on the group before it.
 */
using System;
using System.Linq;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Represents a container with specific layout information.
    /// It puts all of its children components into a single row, maintaining their aspect ratios.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    /// <exception cref="ArgumentException">Thrown when trying to set a name that already exists in the linearview.</exception>
    public partial class LinearView : Control
    {
        /// <summary>
        /// Counts nested MoveFocus calls made while skipping disabled items. It grows by one per
        /// nested call and is compared with the total item count to stop the skipping, and it is
        /// set back to 0 as each call returns.
        /// </summary>
        private int disabledSkipDepth;

        /// <summary>
        /// Builds an ArrowArea with 32 px of left and right padding that fills its parent, adds it
        /// to scrollArea, and routes its click, double click and long press events to the handlers
        /// below. scrollArea must already exist when this runs.
        /// </summary>
        private void CreateArrow()
        {
            arrowArea = new ArrowArea()
            {
                ArrowAreaPadding = new Tizen.NUI.Extents(32, 32, 0, 0),
                WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent,
                HeightResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent,
            };

            scrollArea.Add(arrowArea);
            arrowArea.Click += OnArrowClick;
            arrowArea.DoubleClick += OnArrowDoubleClick;
            arrowArea.LongPress += OnArrowLongPress;
        }

        /// <summary>
        /// Moves focus again and again while an arrow is held down. The 80 ms timer is created on
        /// the first long press and reused afterwards. A Started gesture starts it, and a Finished
        /// or Cancelled gesture stops it and shows the arrow again. The direction is stored on
        /// every event, so the timer always uses the latest one.
        /// </summary>
        private void OnArrowLongPress(object sender, ArrowArea.LongPressEventArgs e)
        {
            longPressDirection = e.Direction;
            if (longPressTimer == null)
            {
                longPressTimer = new Timer(80);
                longPressTimer.Tick += OnLongPressTimerTick;
            }

            if (e.DetectedEventArgs.LongPressGesture.State == Gesture.StateType.Started)
            {
                longPressTimer.Start();
            }
            else if (e.DetectedEventArgs.LongPressGesture.State == Gesture.StateType.Finished || e.DetectedEventArgs.LongPressGesture.State == Gesture.StateType.Cancelled)
            {
                longPressTimer.Stop();
                ShowArrow();
            }
        }

        /// <summary>
        /// Returns true so the timer keeps firing until OnArrowLongPress stops it. Previous maps to
        /// "Left" whatever the RTL setting is, as it does for a single click.
        /// </summary>
        private bool OnLongPressTimerTick(object source, Timer.TickEventArgs e)
        {
            if (longPressDirection == ArrowArea.DirectionType.Previous)
            {
                MoveFocus("Left");
            }
            else
            {
                MoveFocus("Right");
            }
            return true;
        }
        /// <summary>
        /// Moves a whole page on a double click. While isPageMoved is true the gesture is ignored,
        /// and the flag is set before the move so a second double click cannot start another page
        /// move. In RTL layouts the directions swap, so the Previous arrow goes to the next page.
        /// </summary>
        private void OnArrowDoubleClick(object sender, ArrowArea.DirectionType e)
        {
            if (isPageMoved)
            {
                return;
            }
            isPageMoved = true;
            if (e == ArrowArea.DirectionType.Previous)
            {
                if (IsRTL)
                {
                    MoveToNextPage();
                }
                else
                {
                    MoveToPreviousPage();
                }
            }
            else
            {
                if (IsRTL)
                {
                    MoveToPreviousPage();
                }
                else
                {
                    MoveToNextPage();
                }
            }
            ShowArrow();
        }

        /// <summary>
        /// Moves focus by one item. Unlike the double click handler, the direction is not swapped
        /// for RTL here.
        /// </summary>
        private void OnArrowClick(object sender, ArrowArea.DirectionType e)
        {
            if (e == ArrowArea.DirectionType.Previous)
            {
                MoveFocus("Left");
            }
            else
            {
                MoveFocus("Right");
            }
            ShowArrow();
        }

        /// <summary>
        /// Lets the user drag and fling the item group.
        /// </summary>
        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            if (e.PanGesture.State == Gesture.StateType.Started)
            {
                // Stopping with StopFinal and clearing scrollAni makes the drag start from a
                // settled position instead of fighting a running scroll.
                if (scrollAni.State == AnimationPlayer.States.Playing)
                {
                    scrollAni.Stop(AnimationPlayer.EndActions.StopFinal);
                }
                scrollAni.Clear();
            }
            else if (e.PanGesture.State == Gesture.StateType.Continuing)
            {
                // Dragging only works when the content is wider than the viewport.
                if (itemGroupRect.W > scrollArea.SizeWidth)
                {
                    // X is clamped to the range [SizeWidth - W, 0]. For example, with a viewport
                    // of 1920 and content 3000 wide the range is [-1080, 0], so a drag of -50 from
                    // -1060 gives -1110, which is clamped to -1080.
                    itemGroupRect.X += e.PanGesture.Displacement.X;
                    if (itemGroupRect.X > EPSINON)
                    {
                        itemGroupRect.X = 0;
                    }
                    else if (itemGroupRect.X < scrollArea.SizeWidth - itemGroupRect.W)
                    {
                        itemGroupRect.X = scrollArea.SizeWidth - itemGroupRect.W;
                    }
                    // Items for the new position are loaded before itemGroup is moved, and nothing
                    // is done when the clamped position did not change.
                    if (!itemGroup.PositionX.Equals(itemGroupRect.X))
                    {
                        UpdateLoadedItems(new Position(itemGroupRect.X, itemGroupRect.Y, 0), false, true);
                        itemGroup.PositionX = itemGroupRect.X;
                    }
                }
            }
            else if (e.PanGesture.State == Gesture.StateType.Finished)
            {
                Console.WriteLine(string.Format("===={0}, {1}", itemGroupRect.X, e.PanGesture.Velocity.X));
                // If the content is no wider than the viewport there is nothing to fling.
                if (itemGroupRect.W - scrollArea.SizeWidth < 1e-06f)
                {
                    return;
                }
                // The fling distance is the release velocity times 300. It is clamped to the same
                // range as a drag and animated over 300 ms.
                itemGroupRect.X += e.PanGesture.Velocity.X * 300;
                if (itemGroupRect.X > EPSINON)
                {
                    itemGroupRect.X = 0;
                }
                else if (itemGroupRect.X < scrollArea.SizeWidth - itemGroupRect.W)
                {
                    itemGroupRect.X = scrollArea.SizeWidth - itemGroupRect.W;
                }
                bool needPlay = false;
                if (!itemGroup.PositionX.Equals(itemGroupRect.X))
                {
                    UpdateLoadedItems(new Position(itemGroupRect.X, itemGroupRect.Y, 0), true, false);
                    scrollAni.AnimateTo(itemGroup, "PositionX", itemGroupRect.X, 0, 300);
                    needPlay = true;
                }
                if (needPlay)
                {
                    scrollAni.Play();
                }
            }

        }

        /// <summary>
        /// Applies only the first non-null attribute set. Once this.attrs is set, later calls
        /// return at once, so changing attributes afterwards has no effect here.
        /// </summary>
        private void ApplyAttributes(LinearView.Attributes attrs)
        {
            if (this.attrs != null || attrs == null)
            {
                return;
            }
            this.attrs = attrs;

            groupSpace = attrs.GroupSpacing;
            itemSpace = attrs.ItemSpacing;
            fixAreaItemSpace = attrs.FixAreaItemSpace;
            itemTopPad = attrs.ItemTopPad;
            listLeftPadding = attrs.ListLeftPadding;
            listRightPadding = attrs.ListRightPadding;

            groupDividerURL = attrs.GroupDividerURL;
            highContrastGroupDividerURL = attrs.HighContrastGroupDividerURL;
            groupDividerSize = attrs.GroupDividerSize;
            groupDividerPosY = attrs.GroupDividerPosY;

            itemDividerURL = attrs.ItemDividerURL;
            highContrastItemDividerURL = attrs.HighContrastItemDividerURL;
            itemDividerSize = attrs.ItemDividerSize;
            itemDividerPosY = attrs.ItemDividerPosY;

            scrollAniDuration = attrs.ScrollAniDuration;
            itemAniDuration = attrs.ItemPosXAniDuration;
            bounceAniDelay = attrs.BounceBackAniDelay;
            bounceAniDuration = attrs.BounceBackAniDuration;
            floatingAniDuration = attrs.FloatingAniDuration;

            remindTimerInterval = attrs.RemindTimerInterval;
            remindBreathOutDuration = attrs.RemindBreathOutDuration;
            remindBreathInDuration = attrs.RemindBreathInDuration;
            remindIntervalDuration = attrs.RemindIntervalDuration;

            isLastItemdividerEnable = attrs.StateLastItemDividerEnable;
            leftArrowURL = attrs.LeftArrowURL;
            rightArrowURL = attrs.RightArrowURL;
            highContrastLeftArrowURL = attrs.HighContrastLeftArrowURL;
            highContrastRightArrowURL = attrs.HighContrastRightArrowURL;

            // The focus offset already includes the item spacing, so code that uses focusOffset
            // should not add itemSpace again.
            focusOffset = attrs.FocusOffset + itemSpace;
            scrollBarOpacityAniDuration = attrs.ScrollBarOpacityAniDuration;
            scrollBarTimerInterval = attrs.ScrollBarTimerInterval;
            jumpFocusAniDuration = attrs.JumpFocusAniDuration;
            cancelMovingAniDuration = attrs.CancelMovingAniDuration;
            PreloadFrontItemSize = attrs.PreloadFrontItemSize;
            PreloadBackItemSize = attrs.PreloadBackItemSize;
            BounceBackOffset = attrs.BounceBackOffset;
            MoveOffset = attrs.MoveOffset;
            FloatingOffset = attrs.FloatingOffset;

            hasFixArea = attrs.HasFixArea;
            isFlagShoveItemEnable = attrs.FlagShoveItemEnable;
            isFlagFocusInScrollBarEnable = attrs.FlagFocusInScrollBarEnable;

            isBreathAniEnable = attrs.BreathAniEnable;
            isBounceAniEnable = attrs.BounceAniEnable;
            isAnimationEnable = attrs.AnimationEnable;
            isBouncePlaying = false;

            clipOffset = attrs.ClipOffset;
            hasFakeFocus = false;
            isFakeFocusEnable = attrs.FakeFocusEnable;
            isAppearAnimationPlayed = false;
            isClippingEnable = true;
            titleAnimationType = attrs.TitleAnimationType;

            // Circular moves, bounce back, selection and moving are all turned off at first, press
            // feedback is on, and the state starts as Normal.
            StateLeftCircularEnable = false;
            StateRightCircularEnable = false;
            StateBounceBackEnable = false;
            CurrentState = States.Normal;
            StateSelectEnable = false;
            StateMoveEnable = false;
            StatePressFeedbackEnable = true;
            appearOffset = attrs.AppearOffset;

            // Elastic uses the elastic curve for focus in and the out curve for focus out, each
            // with its own duration. Any other animation type uses BASIC_DURATION and the basic
            // curve for both.
            if (attrs.FocusAnimationType == FocusAnimationType.Elastic)
            {
                focusInDuration = Constants.DURATION_FOCUS_IN;
                focusInAlphaFunction = new AlphaFunction(Constants.CURVE_ELASTIC_V1, Constants.CURVE_ELASTIC_V2);
                focusOutDuration = Constants.DURATION_FOCUS_OUT;
                focusOutAlphaFunction = new AlphaFunction(Constants.CURVE_OUT_V1, Constants.CURVE_OUT_V2);
            }
            else
            {
                focusInDuration = BASIC_DURATION;
                focusInAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2);
                focusOutDuration = BASIC_DURATION;
                focusOutAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2);
            }
        }

        /// <summary>
        /// Turns a key name into a target position. Left picks the previous item, or the last item
        /// of the previous group if that group has items, or, when circular moves are on, the last
        /// item of the last group. Right works the same way forward. Up and Down only send
        /// ListFocusOut and return. For example, Left from (1,0) when group 0 has three items goes
        /// to (0,2).
        /// </summary>
        private void MoveFocus(string keyName, int fromGroupIndex, int fromItemIndex)
        {
            TNLog.I(string.Format(string.Format("[Name : {0}] groupIndex = {1} itemIndex = {2}, keyName = {3}.", Name, fromGroupIndex, fromItemIndex, keyName)));
            int toGroupIndex = fromGroupIndex, toItemIndex = fromItemIndex;
            switch (keyName)
            {
                case "Left":
                    {
                        if (fromItemIndex > 0)
                        {
                            toGroupIndex = fromGroupIndex;
                            toItemIndex = fromItemIndex - 1;
                        }
                        else
                        {
                            // Only the group just before is checked, so an empty previous group
                            // counts as the edge of the list.
                            if (fromGroupIndex > 0 && GetItemCount(fromGroupIndex - 1) > 0)
                            {
                                toGroupIndex = fromGroupIndex - 1;
                                toItemIndex = GetGroup(toGroupIndex).LastItemIndex;
                            }
                            else
                            {
                                if (StateLeftCircularEnable)
                                {
                                    toGroupIndex = groupList.Count - 1;
                                    toItemIndex = GetGroup(toGroupIndex).LastItemIndex;
                                }
                            }
                        }
                        break;
                    }
                case "Right":
                    {
                        int lastGroupItemIndex = GetGroup(fromGroupIndex).LastItemIndex;
                        int maxGroupIndex = groupList.Count - 1;
                        if (fromItemIndex < lastGroupItemIndex)
                        {
                            toGroupIndex = fromGroupIndex;
                            toItemIndex = fromItemIndex + 1;
                        }
                        else
                        {
                            if (fromGroupIndex < maxGroupIndex && GetItemCount(fromGroupIndex + 1) > 0)
                            {
                                toGroupIndex = fromGroupIndex + 1;
                                toItemIndex = 0;
                            }
                            else
                            {
                                if (StateRightCircularEnable)
                                {
                                    toGroupIndex = 0;
                                    toItemIndex = 0;
                                }
                            }
                        }
                        break;
                    }
                case "Up":
                    // Up reports the Out result, while Down reports -1. Neither changes focus.
                    SendListEvent(ListEventType.ListFocusOut, curFocusGroupIndex, curFocusItemIndex, (int)ListFocusResType.Out, 0);
                    return;
                case "Down":
                    SendListEvent(ListEventType.ListFocusOut, curFocusGroupIndex, curFocusItemIndex, -1, 0);
                    return;
                default:
                    break;
            }

            // The target is treated as blocked when it did not change, which also covers unknown
            // key names, or when Left reaches (0,0) while the header is enabled, since the header
            // item is then the edge.
            if (((toItemIndex == fromItemIndex) && (toGroupIndex == fromGroupIndex)) || ((keyName == "Left") && HeaderEnableState && (toGroupIndex == 0 && toItemIndex == 0)))
            {
                if (!StateBounceBackEnable)
                {
                    return;
                }
                // Only a Left move that is blocked at (0,0) bounces the left end. Every other
                // blocked case, including Left stuck at a non-zero group, bounces the right end.
                if (toGroupIndex == 0 && toItemIndex == 0 && keyName == "Left")
                {
                    PlayBounceBackAni(true);
                }
                else
                {
                    PlayBounceBackAni(false);
                }
            }
            else
            {
                // A disabled target is skipped by calling MoveFocus again from that item in the
                // same direction. For example, with item 3 disabled, Right from item 2 recurses
                // from 3 and lands on 4. The total item count limits the depth, so a list where
                // every item is disabled cannot recurse forever when circular moves are on.
                if (!itemBridge.IsItemEnabled(toGroupIndex, toItemIndex))
                {
                    if (disabledSkipDepth >= groupList.Sum(g => g.ItemCount))
                    {
                        disabledSkipDepth = 0;
                        return;
                    }
                    disabledSkipDepth++;
                    MoveFocus(keyName, toGroupIndex, toItemIndex);
                    disabledSkipDepth = 0;
                    return;
                }
                // While items are being moved, focus may not cross into another group.
                if (CurrentState == States.Moving)
                {
                    if (fromGroupIndex != toGroupIndex)
                    {
                        TNLog.I(string.Format("[Name : " + Name + "] Don't support move item in different group."));
                        return;
                    }
                }

                // The tag focus is updated before SetFocus runs. SetFocus gets the earlier tag
                // focus as its origin, not a disabled item that was skipped on the way.
                int oldGroupIndex = tagFocusGroupIndex, oldItemIndex = tagFocusItemIndex;
                tagFocusGroupIndex = toGroupIndex;
                tagFocusItemIndex = toItemIndex;
                SetFocus(oldGroupIndex, oldItemIndex, toGroupIndex, toItemIndex);
            }
        }

        /// <summary>
        /// Scrolls if needed and then moves focus. HandleFocusChange runs whether or not a scroll
        /// happened.
        /// </summary>
        private void SetFocus(int fromGroupIndex, int fromItemIndex, int toGroupIndex, int toItemIndex)
        {
            TNLog.I(string.Format(string.Format("[Name : {0}] Set focus groupIndex : {1} itemIndex : {2}", Name, toGroupIndex, toItemIndex)));
            bool left = IsFocusToLeft(fromGroupIndex, fromItemIndex, toGroupIndex, toItemIndex);

            if (IsNeedScroll(left, toGroupIndex, toItemIndex, out Position destPos, true))
            {
                bool needCancelScrolling = false;
                // A scroll that is still running is cancelled instead of finished, so the new
                // animation starts from the current position.
                if (scrollAni.State == AnimationPlayer.States.Playing)
                {
                    scrollAni.Stop(AnimationPlayer.EndActions.Cancel);
                    needCancelScrolling = true;
                }
                scrollAni.Clear();

                // Items around the destination are loaded before the animation starts.
                UpdateLoadedItems(destPos, false, false);
                // When a key is pressed repeatedly or a scroll was cut short, a 105 ms linear
                // scroll is used so fast navigation keeps up. Otherwise the configured duration
                // and the Basic curve are used.
                if (pressCount > 1 || needCancelScrolling)
                {
                    scrollAni.Duration = 105;
                    scrollAni.DefaultAnimationCurve = AnimationCurve.Linear;
                }
                else
                {
                    scrollAni.Duration = scrollAniDuration;
                    scrollAni.DefaultAnimationCurve = AnimationCurve.Basic;
                }
                scrollAni.AnimateTo(itemGroup, "PositionX", GetViewPositionX(itemGroup, destPos.X));
                scrollAni.Play();
            }
            HandleFocusChange(fromGroupIndex, fromItemIndex, toGroupIndex, toItemIndex);
        }

        /// <summary>
        /// Works out where itemGroup has to go so the target item is visible, and writes that into
        /// destGroupPos. By default it keeps the current position. An invalid index returns false
        /// with the position unchanged.
        /// </summary>
        private bool IsNeedScroll(bool bLeft, int groupIndex, int itemIndex, out Position destGroupPos, bool bNotifyScroll = true)
        {
            TNLog.I(string.Format(string.Format("[Name : {0}] bLeft : {1} , groupIndex : {2} itemIndex : {3}",
                this.Name, bLeft, groupIndex, itemIndex)));

            destGroupPos = new Position(itemGroupRect.X, itemGroupRect.Y, 0);
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                return false;
            }

            // With a fixed area, focusing group 0 always scrolls back to X = 0 unless the list is
            // already there.
            if (hasFixArea && groupIndex == 0)
            {
                if (Math.Abs(itemGroupRect.X) > EPSINON)
                {
                    destGroupPos.X = 0;
                    return true;
                }
                return false;
            }

            bool bNeedScroll = false;
            float dstOffset = 0;

            Group group = GetGroup(groupIndex);
            Item theItem = GetItem(groupIndex, itemIndex);
            // delta adds the item's move offset, plus its enlarged width in the Normal state. This
            // way the right edge check includes the space the focused item grows into.
            float delta = GetPositionMoveOffset(groupIndex, itemIndex);

            if (CurrentState == States.Normal)
            {
                delta += (float)GetEnlargeSize(groupIndex, itemIndex)?.Width;
            }

            float theItemPosX = 0, theItemPosRightX = 0;
            if (theItem != null)
            {
                // Positions are in viewport coordinates, which are the item's X within the content
                // plus the group's current X.
                theItemPosX = theItem.rect.X + itemGroupRect.X;
                theItemPosRightX = theItemPosX + theItem.rect.W + delta;
            }

            if (bLeft)
            {
                // When moving left, the left edge is checked first, and only if the list has
                // already scrolled (X < 0). The previous item's right end is placed at half its
                // width, so half of it shows. For example, with a previous rect at X 100, width
                // 200 and group X -400, its end is -100 and the offset is 100 - (-100) = 200. That
                // moves it to [-100, 100].
                if (theItemPosX < scrollRange.X && itemGroupRect.X < 0)
                {
                    Item prevItem = GetPrevItem(groupIndex, itemIndex);
                    bNeedScroll = true;
                    if (prevItem != null)
                    {
                        // center
                        float halfItemWidth = prevItem.rect.W / 2;
                        float prevItemPosEndX = prevItem.rect.X + prevItem.rect.W + itemGroupRect.X;
                        dstOffset = halfItemWidth - prevItemPosEndX;
                    }
                    else
                    {
                        // If there is no previous item, the item is aligned to the left padding.
                        // With a fixed area it goes to half the group spacing or to 0, depending
                        // on the first group's divider.
                        dstOffset = hasFixArea ? IsGroupDividerRight(0) ? groupSpace / 2f - theItemPosX : -theItemPosX : listLeftPadding - theItemPosX;
                    }
                }
                else if (theItemPosRightX > scrollRange.X + scrollRange.W && theItemPosRightX - itemGroupRect.X > scrollArea.SizeWidth)
                {
                    Item nextItem = GetNextItem(groupIndex, itemIndex);
                    bNeedScroll = true;
                    if (nextItem != null)
                    {
                        // center
                        float nextCenterX = nextItem.rect.X + nextItem.rect.W / 2 + itemGroupRect.X + delta;
                        // The next item's center is placed on the viewport's right edge. For
                        // example, a width of 1920 and a center of 2000 give an offset of -80.
                        dstOffset = scrollArea.SizeWidth - nextCenterX;
                    }
                    else
                    {
                        // If there is no next item, the item's right edge is aligned with the
                        // right padding.
                        float rightx = scrollArea.SizeWidth - listRightPadding;
                        dstOffset = rightx - theItemPosRightX;
                    }
                }
            }
            else
            {
                // When moving right, the right edge is checked first and the left edge second. The
                // order only matters when both edges are out of range.
                if (theItemPosRightX > scrollRange.X + scrollRange.W && theItemPosRightX - itemGroupRect.X > scrollArea.SizeWidth)
                {
                    Item nextItem = GetNextItem(groupIndex, itemIndex);
                    bNeedScroll = true;
                    if (nextItem != null)
                    {
                        float nextCenterX = nextItem.rect.X + nextItem.rect.W / 2 + itemGroupRect.X + delta;
                        dstOffset = scrollArea.SizeWidth - nextCenterX;
                    }
                    else
                    {
                        float rightx = scrollArea.SizeWidth - listRightPadding;
                        dstOffset = rightx - theItemPosRightX;
                    }
                }
                else if (theItemPosX < scrollRange.X && itemGroupRect.X < 0)
                {
                    Item prevItem = GetPrevItem(groupIndex, itemIndex);
                    bNeedScroll = true;
                    if (prevItem != null)
                    {
                        // center
                        float prevCenterX = prevItem.rect.W / 2;
                        float prevPosRightX = prevItem.rect.X + prevItem.rect.W + itemGroupRect.X;
                        dstOffset = prevCenterX - prevPosRightX;
                    }
                    else
                    {
                        dstOffset = hasFixArea ? IsGroupDividerRight(0) ? groupSpace / 2f - theItemPosX : -theItemPosX : listLeftPadding - theItemPosX;
                    }
                }
            }

            if (bNeedScroll)
            {
                destGroupPos.X += dstOffset;
            }

            // Moving left onto the first item after the header brings the list back to X = 0 so
            // the header is fully shown.
            if (hasFixArea && groupIndex == 0 || (HeaderEnableState && groupIndex == 1 && itemIndex == 0) & bLeft)
            {
                if (Math.Abs(itemGroupRect.X) > EPSINON)
                {
                    bNeedScroll = true;
                    destGroupPos.X = 0;
                }
            }


            TNLog.I(string.Format("bNotifyScroll {0} bNeedScroll {1}", bNotifyScroll, bNeedScroll));

            // Listeners are told the destination X only when a scroll is really needed and
            // notification was requested.
            if (bNotifyScroll && bNeedScroll)
            {
                NotifyScrollState(destGroupPos.X);
            }

            TNLog.I(string.Format(string.Format("[Name : {0}] bNeedScroll : {1} , destGroupPos.X : {2}", Name, bNeedScroll, destGroupPos.X)));
            return bNeedScroll;
        }

        /// <summary>
        /// Sends a bounce wave from the start of the list. Group titles, loaded items and dividers
        /// animate to their rest X plus BounceBackOffset, and each step is delayed by
        /// bounceAniDelay times cnt. For example, with a delay of 30 and a duration of 200, the
        /// third item (cnt 2) runs from 60 to 260. Only loaded items are counted, up to
        /// visualCount, and the header group is skipped.
        /// </summary>
        private void PlayBounceBackAniForLeft(int visualCount, int cnt)
        {
            float delta = GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
            foreach (Group group in groupList)
            {
                if (cnt >= visualCount)
                {
                    break;
                }
                if (HeaderEnableState && group.index == 0)
                {
                    continue;
                }
                if (group.Title != null && itemBridge.IsGroupTitleNeedBounce(group.index))
                {
                    // Group 0's title is not shifted by the focus offset, while later titles are.
                    float offset = group.index == 0 ? 0 : delta;
                    float bouncePosX = !IsRTL ? group.rect.X + offset + BounceBackOffset : -(group.rect.X + offset + BounceBackOffset);
                    bounceAni.AnimateTo(group.Title, "PositionX", bouncePosX, bounceAniDelay * cnt, bounceAniDelay * cnt + bounceAniDuration);
                }

                foreach (Item item in group.ItemList)
                {
                    if (!loadedItemSet.Contains(item))
                    {
                        continue;
                    }
                    if (item.itemView != null)
                    {
                        float bouncePosX = 0;
                        if (hasFixArea)
                        {
                            // The first item of group 0 gets no focus offset when there is a fixed
                            // area, and half of it otherwise, so it stays centered.
                            bouncePosX = group.index == 0 && item.index == 0 ? GetElementPositionX(item.itemView, item.rect.X + BounceBackOffset) : GetElementPositionX(item.itemView, item.rect.X + delta + BounceBackOffset);
                        }
                        else
                        {
                            //center
                            bouncePosX = group.index == 0 && item.index == 0 ? GetElementPositionX(item.itemView, item.rect.X + delta / 2 + BounceBackOffset) : GetElementPositionX(item.itemView, item.rect.X + delta + BounceBackOffset);
                        }
                        bounceAni.AnimateTo(item.itemView, "PositionX", bouncePosX, bounceAniDelay * cnt, bounceAniDelay * cnt + bounceAniDuration);
                    }

                    if (item.divider != null && itemBridge.IsItemDividerNeedBounce(item.groupIndex, item.index))
                    {
                        float bouncePosX = GetElementPositionX(item.divider, item.rect.X + item.rect.W + delta + BounceBackOffset);
                        bounceAni.AnimateTo(item.divider, "PositionX", bouncePosX, bounceAniDelay * cnt, bounceAniDelay * cnt + bounceAniDuration);
                    }

                    cnt++;
                    if (cnt >= visualCount)
                    {
                        break;
                    }
                }

                if (group.divider != null && itemBridge.IsGroupDividerNeedBounce(group.index))
                {
                    // A group divider starts with the last item that was animated before it, or at
                    // delay 0 if none was.
                    int tempCount = cnt - 1 < 0 ? 0 : cnt - 1;
                    float bouncePosX = GetElementPositionX(group.divider, group.rect.X + group.rect.W + delta + BounceBackOffset);
                    bounceAni.AnimateTo(group.divider, "PositionX", bouncePosX, bounceAniDelay * tempCount, bounceAniDelay * tempCount + bounceAniDuration);
                }
            }
        }

        /// <summary>
        /// Sends the bounce wave from the end of the list. It walks groups and items backwards and
        /// subtracts BounceBackOffset. Each group's divider animates before its items, and its
        /// title after them, with the delay of the last item.
        /// </summary>
        private void PlayBounceBackAniForNotLeft(int visualCount, int cnt)
        {
            float delta = GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
            int maxGroupIndex = GetGroupCount();
            for (int i = maxGroupIndex - 1; i >= 0; i--)
            {
                if (cnt >= visualCount)
                {
                    break;
                }
                Group group = GetGroup(i);
                if (group == null)
                {
                    continue;
                }

                if (group.divider != null && itemBridge.IsGroupDividerNeedBounce(group.index))
                {
                    float bouncePosX = GetElementPositionX(group.divider, group.rect.X + group.rect.W - BounceBackOffset);
                    bounceAni.AnimateTo(group.divider, "PositionX", bouncePosX, bounceAniDelay * cnt, bounceAniDelay * cnt + bounceAniDuration);
                }

                int visibleCount = group.ItemCount;
                for (int j = visibleCount - 1; j >= 0; j--)
                {
                    Item item = group.GetItem(j);
                    if (!loadedItemSet.Contains(item))
                    {
                        continue;
                    }
                    if (item.itemView != null)
                    {
                        // The focused item gets half the focus offset, and all other items get
                        // none.
                        float bouncePosX = curFocusGroupIndex == i && curFocusItemIndex == j ? GetElementPositionX(item.itemView, item.rect.X + delta / 2 - BounceBackOffset) : GetElementPositionX(item.itemView, item.rect.X - BounceBackOffset);
                        bounceAni.AnimateTo(item.itemView, "PositionX", bouncePosX, bounceAniDelay * cnt, bounceAniDelay * cnt + bounceAniDuration);
                    }

                    if (item.divider != null && itemBridge.IsItemDividerNeedBounce(item.groupIndex, item.index))
                    {
                        float bouncePosX = GetElementPositionX(item.divider, item.rect.X + item.rect.W - BounceBackOffset);
                        bounceAni.AnimateTo(item.divider, "PositionX", bouncePosX, bounceAniDelay * cnt, bounceAniDelay * cnt + bounceAniDuration);
                    }

                    cnt++;
                    if (cnt >= visualCount)
                    {
                        break;
                    }
                }

                if (group.Title != null && itemBridge.IsGroupTitleNeedBounce(group.index))
                {
                    int tempCount = cnt - 1 < 0 ? 0 : cnt - 1;
                    float bouncePosX = !IsRTL ? group.rect.X - BounceBackOffset : -(group.rect.X - BounceBackOffset);
                    bounceAni.AnimateTo(group.Title, "PositionX", bouncePosX, bounceAniDelay * tempCount, bounceAniDelay * tempCount + bounceAniDuration);
                }
            }
        }

        /// <summary>
        /// Plays the bounce at one end of the list. It is skipped when bounce or animation is
        /// turned off, a bounce is already playing, items are being moved, or a scroll is running.
        /// </summary>
        private void PlayBounceBackAni(bool bLeft)
        {
            TNLog.I(string.Format("[Name : " + Name + "] bounce back"));

            if (!isBounceAniEnable || isBouncePlaying)
            {
                return;
            }
            if (CurrentState == States.Moving || !isAnimationEnable)
            {
                return;
            }
            if (scrollAni.State == AnimationPlayer.States.Playing)
            {
                return;
            }

            isBouncePlaying = true;
            // Listeners are told which end bounced before the animation starts.
            SendListEvent(ListEventType.ListFocusOut, curFocusGroupIndex, curFocusItemIndex, bLeft ? (int)ListFocusResType.BounceLeft : (int)ListFocusResType.BounceRight, 0);
            StopBounceAni();

            StopAnimation(257, Animation.EndActions.StopFinal);
            int visibleCount = loadedItemSet.Count;
            if (visibleCount < 1)
            {
                return;
            }

            // The duration covers the staggered start of the last item. For example, 5 loaded
            // items, a delay of 30 and a duration of 200 give 200 + 4 × 30 = 320.
            bounceAni.Duration = bounceAniDuration + (visibleCount - 1) * bounceAniDelay;
            int cnt = 0;
            if (bLeft)
            {
                PlayBounceBackAniForLeft(visibleCount, cnt);
            }
            else
            {
                PlayBounceBackAniForNotLeft(visibleCount, cnt);
            }
            bounceAni.Play();
            // The remind timer is stopped so the breathing reminder does not overlap the bounce.
            StopRemindTimer();
        }

        /// <summary>
        /// Stops a running bounce with Discard. A bounce that has not started yet, or a null
        /// animation, is left alone.
        /// </summary>
        private void StopBounceAni()
        {
            if (bounceAni != null && bounceAni.State == AnimationPlayer.States.Playing)
            {
                bounceAni.Stop(AnimationPlayer.EndActions.Discard);
            }
        }

        /// <summary>
        /// Creates the lead and loop reminder timers only when both animation and the breathing
        /// animation are on. Each timer is created only once, so milliSec is ignored once the loop
        /// timer exists.
        /// </summary>
        private void InitRemindTimer(uint milliSec)
        {
            TNLog.I(string.Format(string.Format("[Name : {0}]isAnimationEnable : {1}  isBreathAniEnable : {2}", Name, isAnimationEnable, isBreathAniEnable)));

            if (remindTimer == null && isAnimationEnable && isBreathAniEnable)
            {
                remindTimer = new Timer(RemindLeadTime);
                remindTimer.Tick += OnReminderTimer;
            }

            if (loopRemindTimer == null && isAnimationEnable && isBreathAniEnable)
            {
                loopRemindTimer = new Timer(milliSec);
                loopRemindTimer.Tick += OnLoopReminderTimer;
            }
        }

        /// <summary>
        /// Groups must be added in index order, because AddGroup places each group after the EndPos
        /// of the group before it.
        /// </summary>
        private void RequestLayout()
        {
            for (int i = 0; i < itemBridge.GetGroupCount(); i++)
            {
                AddItemListGroup(i);
            }
        }

        /// <summary>
        /// Creates the group first and then appends its items at their normal sizes.
        /// </summary>
        private void AddItemListGroup(int groupIndex)
        {
            TNLog.I(string.Format(string.Format("[Name : {0}] groupIndex = {1}", Name, groupIndex)));

            if (itemBridge == null)
            {
                TNLog.E(string.Format("[Name : " + Name + "] itemBridge is null."));
                return;
            }

            int itemCount = itemBridge.GetItemCount(groupIndex);
            AddGroup(groupIndex);

            for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
            {
                Size normalSize = itemBridge.GetNormalSize(groupIndex, itemIndex);
                AddItemToLast(normalSize.Width, normalSize.Height, groupIndex, true);
            }

            // Dividers go on the left side of a group boundary. When this group is the last one,
            // the divider is added to the group before it. Otherwise it is added to this group,
            // and a single group gets none.
            int maxGroupIndex = GetGroupCount();
            if (groupIndex == maxGroupIndex - 1)
            {
                if (groupIndex != 0)
                {
                    Group prevGroup = GetGroup(groupIndex - 1);
                    AddGroupDivider(prevGroup);
                }
            }
            else
            {
                Group curGroup = GetGroup(groupIndex);
                AddGroupDivider(curGroup);
            }
            AttachGroupTitle(groupIndex, itemBridge.GetGroupTitleView(groupIndex));
        }

        /// <summary>
        /// Builds an empty group rect with width 0 and full height at groupIndex. The previous
        /// group must already exist for the EndPos lookup, because ElementAt throws on an index out
        /// of range.
        /// </summary>
        private void AddGroup(int groupIndex)
        {
            TNLog.I(string.Format(string.Format("[Name : {0}] AddGroup groupCount = {1}", Name, groupIndex)));
            var tempGroup = new Group()
            {
                index = groupIndex
            };

            int tempGroupCount = groupIndex; // group count is the same time default group index.
            // Group 0 starts at the left padding. With a fixed area, group 1 starts at half the
            // group spacing or at 0. Any other group starts at the previous group's EndPos plus
            // groupSpace, so 900 + 40 gives 940.
            float posX = tempGroupCount == 0 ? listLeftPadding :
                (hasFixArea && tempGroupCount == 1) ? (IsGroupDividerRight(0) ? groupSpace / 2 : 0) :
                groupSpace + groupList.ElementAt(groupIndex - 1).EndPos;
            tempGroup.rect.X = posX;
            tempGroup.rect.Y = 0;
            tempGroup.rect.W = 0;
            tempGroup.rect.H = SizeHeight;
            groupList.Insert(groupIndex, tempGroup);
        }
    }
}
