/*
 * Manages focus, scaling and animation for a horizontal list of items arranged in groups. Focus
 * loss, hover and pointer events shrink the focused item back, hide the navigation arrows and stop
 * running animations. ScaleItem, GetFocusScale, GetSelectScale, GetEnlargeSize and
 * GetPositionMoveOffset turn the item bridge's normal, focused and selected sizes into scale
 * factors or position offsets. GetItem and GetGroup resolve group and item indices against
 * groupList, returning null when an index is invalid. Initialize builds the view tree, the
 * animation players, the gesture detectors and the event subscriptions. Most other methods expect
 * those objects to exist, so it must run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using TvSystem = Tizen.TV.System;

namespace Tizen.TV.NUI
{
    public partial class LinearView
    {
        #region EventHandlers
        //OnFocusLost
        protected virtual void OnFocusLost(object sourceObj, EventArgs args)
        {
            TNLog.I($"[Name : " + Name + "] ----------------On focus out------------------");
            // A list in Normal or Select state has no focus visuals to undo, so a repeated
            // focus-out returns here before any animation is touched.
            if (CurrentState == States.Normal || CurrentState == States.Select)
            {
                TNLog.I($"[Name : " + Name + "] Already focused out.");
                return;
            }

            // Stopping the long-press timer and hiding both arrows first keeps a scroll started
            // from an arrow press from running after focus has left the list.
            if (longPressTimer != null) longPressTimer.Stop();
            if (arrowArea != null) arrowArea.ArrowPrev?.HideWithAnimation();
            if (arrowArea != null) arrowArea.ArrowNext?.HideWithAnimation();

            // StopFinal ends the scroll at its destination rather than its start, so the item
            // positions the rest of this method works from are the final ones.
            if (scrollAni.State == AnimationPlayer.States.Playing)
            {
                scrollAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }

            // If the stored focus indices no longer point at an item (for example after the data
            // shrank), there is nothing to scale back, so only the state is reset.
            Item focusItem = GetItem(curFocusGroupIndex, curFocusItemIndex);
            if (focusItem == null)
            {
                TNLog.I($"[Name : " + Name + "] Focus item is null, do nothing.");
                CurrentState = States.Normal;
                return;
            }

            // These run before the scale-down below so that floating, bounce, press, delete and
            // remind motions cannot overwrite the focus-out scale and position.
            StopFloatingAni();
            StopBounceAni();
            StopPressFeedbackAni();
            StopDeleteAni();
            StopRemindAni();
            StopRemindTimer();

            // Without select mode the list returns fully to Normal. With it, the focused item
            // stays marked as selected and keeps a select scale instead of returning to 1.
            if (!StateSelectEnable)
            {
                // The position animation is switched to the focus-out timing and curve so the
                // neighbours slide back with the focus-out motion rather than the focus-in one.
                if (focusItem.itemPosXAni != null)
                {
                    focusItem.itemPosXAni.Duration = focusOutDuration;
                    focusItem.itemPosXAni.DefaultAlphaFunction = focusOutAlphaFunction;
                }

                // A running parallax animation moves the items on its own, so the items to the
                // right are moved back to offset 0 only when no parallax animation is playing.
                if(parallaxAnimation.State != AnimationPlayer.States.Playing) {
                    MoveRightItems(curFocusGroupIndex, curFocusItemIndex, 0.0f, isAnimationEnable, false);
                }
                CurrentState = States.Normal;
            }
            else
            {
                CurrentState = States.Select;
                PlaySelectAni(true);
            }

            // Scaling down is skipped during parallax for the same reason. ScaleItem with bScaleUp
            // false also applies the select scale when StateSelectEnable is set.
            if(parallaxAnimation.State != AnimationPlayer.States.Playing) {
                ScaleItem(curFocusGroupIndex, curFocusItemIndex, false, isAnimationEnable);
            }
            RemoveMovingIndicator();

            // The focus indices are kept so that the next focus-in can restore the same item.
            oldFocusGroupIndex = curFocusGroupIndex;
            oldFocusItemIndex = curFocusItemIndex;
        }
        #endregion //EventHandlers

        #region private Method
        /// <summary>
        /// Scales one item up or down in one of two ways. When the bridge says the item needs
        /// scaling (or select mode is on), the view's Scale property is changed. Otherwise the view
        /// is resized to the focused or normal size and moved vertically so it grows about its
        /// centre. bJumpFocus marks a focus that jumps away, which also leaves select mode.
        /// </summary>
        protected virtual void ScaleItem(int groupIndex, int itemIndex, bool bScaleUp, bool bAni = true, bool bJumpFocus = false)
        {
            TNLog.I($"[Name : {Name}] Scale bUp: {bScaleUp}, group : {groupIndex}, item : {itemIndex}, bAni : {bAni}, bJumpFocus : {bJumpFocus}");
            Item item = GetItem(groupIndex, itemIndex);
            if (item == null || item.itemView == null)
            {
                TNLog.E($"[Name : " + Name + "] invalid item");
                return;
            }

            if (itemBridge == null)
            {
                TNLog.E($"[Name : " + Name + "] itemBridge = null");
                return;
            }

            // Only a repeated scale-up is ignored. A scale-down always runs, so it can also reset
            // an item that was never marked as scaled.
            if (bScaleUp && item.IsScaled == bScaleUp)
            {
                TNLog.I($"[Name : {Name}] scale state : {bScaleUp}, ignore it.");
                return;
            }
            // A press feedback animation also changes the item's scale, so it is stopped before a
            // new scale is applied.
            StopPressFeedbackAni();

            // The identity scale is the default target for a plain scale-down.
            Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
            if (bScaleUp)
            {
                AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);

                SendListEvent(ListEventType.ItemFocusInStart, groupIndex, itemIndex);

                // Scale mode: the target is focusedSize/normalSize, taken from GetFocusScale.
                if (itemBridge.IsNeedScale(groupIndex, itemIndex) || StateSelectEnable)
                {
                    scale = GetFocusScale(groupIndex, itemIndex);
                    if (bAni)
                    {
                        item.PlayScaleAni(bScaleUp, scale);
                    }
                    else
                    {
                        // Without animation the scale is set at once, so ItemFocusInEnd is sent
                        // right here.
                        item.StopScaleAni();
                        item.itemView.Scale = scale;
                        SendListEvent(ListEventType.ItemFocusInEnd, groupIndex, itemIndex);
                    }
                }
                else
                {
                    // Resize mode: the view gets its real focused size and is moved up by half the
                    // height gained. Example: normal height 100 and focused height 140 give an
                    // enlargement of 40, so PositionY becomes rect.Y - 20 and the item grows
                    // evenly above and below.
                    item.itemView.Size = itemBridge.GetFocusedSize(groupIndex, itemIndex);
                    item.itemView.PositionY = item.rect.Y - (float)GetEnlargeSize(groupIndex, itemIndex)?.Height / 2.0f;
                    item.PlayScaleAni(bScaleUp, scale);
                }
                // Raising the view keeps the enlarged item drawn over the neighbours it overlaps.
                item.itemView.RaiseToTop();
            }
            else
            {
                SendListEvent(ListEventType.ItemFocusOutStart, groupIndex, itemIndex);

                if (itemBridge.IsNeedScale(groupIndex, itemIndex) || StateSelectEnable)
                {
                    // In select mode the item shrinks only to the select scale, unless focus is
                    // jumping away, in which case it goes back to identity.
                    if (!bJumpFocus && StateSelectEnable)
                    {
                        scale = GetSelectScale(groupIndex, itemIndex);
                    }
                }
                else
                {
                    // Resize mode undoes the focus-in resize: normal size and the original Y from
                    // the item's layout rect.
                    item.itemView.Size = itemBridge.GetNormalSize(groupIndex, itemIndex);
                    item.itemView.PositionY = item.rect.Y;
                }

                // A jump of focus ends select mode. The size is reset here, and the flag is
                // cleared before FocusChange below reports it.
                if (bJumpFocus && StateSelectEnable)
                {
                    item.itemView.Size = itemBridge.GetNormalSize(groupIndex, itemIndex);
                    StateSelectEnable = false;
                }

                if (bAni)
                {
                    item.PlayScaleAni(bScaleUp, scale);
                }
                else
                {
                    item.StopScaleAni();
                    item.itemView.Scale = scale;
                }
            }

            // Only the first item of a group triggers the group title animation.
            if (itemIndex == 0 && titleAnimationType != TitleAnimationType.None)
            {
                PlayTitleAnimation(groupIndex, bScaleUp);
            }

            // IsScaled must be updated after every path so the repeated scale-up check above sees
            // the new state.
            item.IsScaled = bScaleUp;
            itemBridge.FocusChange(groupIndex, itemIndex, item.itemView, bScaleUp, StateSelectEnable);
        }

        /// <summary>
        /// Plays the "remind" breathing motion on an item: two cycles of shrinking to the select
        /// scale and growing back to the focus scale. It then stops remindTimer so the motion is
        /// not queued again while it plays.
        /// </summary>
        protected virtual void PlayRemindAni(Item item)
        {
            TNLog.I($"[Name : " + Name + "] Play remind motion");

            if (itemBridge == null || itemBridge.GetGroupCount() == 0)
            {
                return;
            }

            if (item == null || !IsItemIndexValid(item.groupIndex, item.index) || item?.itemView == null)
            {
                TNLog.I($"[Name : " + Name + "] Item or item view is null");
                return;
            }

            // The bridge can supply a separate view to animate. When it returns null, the item
            // view itself breathes.
            View remindView = itemBridge.GetRemindView(item.groupIndex, item.index, item.itemView) ?? item.itemView;

            var normalScale = GetFocusScale(item.groupIndex, item.index);
            var zoomOutScale = GetSelectScale(item.groupIndex, item.index);
            // A separate remind view breathes around identity instead. Its shrink target is the
            // reciprocal of the select scale, so a select scale of 0.9 gives about 1.11.
            if (remindView != item.itemView)
            {
                normalScale = new Vector3(1.0f, 1.0f, 1.0f);
                zoomOutScale = new Vector3((float)1.0 / zoomOutScale[0], (float)1.0 / zoomOutScale[1], 1.0f);
            }

            // Each AnimateTo starts where the previous phase ended, in milliseconds from the start
            // of remindAni, so the four phases run one after another with a pause between the two
            // breaths.
            int startTime = 0;
            if (remindAni != null)
            {
                remindAni.AnimateTo(remindView, "Scale", zoomOutScale, startTime, startTime + remindBreathOutDuration, AnimationCurve.BreathOut);
                startTime += remindBreathOutDuration + 1;

                remindAni.AnimateTo(remindView, "Scale", normalScale, startTime, startTime + remindBreathInDuration, AnimationCurve.BreathIn);
                startTime += remindBreathOutDuration + remindIntervalDuration;

                remindAni.AnimateTo(remindView, "Scale", zoomOutScale, startTime, startTime + remindBreathOutDuration, AnimationCurve.BreathOut);
                startTime += remindBreathOutDuration + 1;

                remindAni.AnimateTo(remindView, "Scale", normalScale, startTime, startTime + remindBreathInDuration, AnimationCurve.BreathIn);

                remindAni.Play();
            }

            if (remindTimer != null)
            {
                remindTimer.Stop();
            }
        }

        /// <summary>
        /// Stops the remind motion with Cancel, or with Discard when the focused item has a
        /// separate remind view from the bridge.
        /// </summary>
        protected virtual void StopRemindAni()
        {
            AnimationPlayer.EndActions action = AnimationPlayer.EndActions.Cancel;
            if (HasFocused() && curFocusItem?.itemView != null)
            {
                View remindView = itemBridge.GetRemindView(curFocusGroupIndex, curFocusItemIndex, curFocusItem.itemView);
                if (remindView != null)
                {
                    action = AnimationPlayer.EndActions.Discard;
                }
            }
            remindAni.Stop(action);
        }

        protected virtual void PlaySelectAni(bool bSelected)
        {
        }

        protected virtual void StopSelectAni()
        {
        }

        /// <summary>
        /// Forwards a list event to any subscribers of LinearEventHandlers. With no subscribers the
        /// call does nothing.
        /// </summary>
        protected void OnListEvent(ListEventArgs e)
        {
            LinearEventHandlers?.Invoke(this, e);

        }

        /// <summary>
        /// Returns the item before the given one in list order, crossing into the previous group's
        /// last item when needed. Returns null for invalid indices or the first item.
        /// </summary>
        protected Item GetPrevItem(int curGroupIndex, int curItemIndex)
        {
            Item prevItem = null;
            if (!IsItemIndexValid(curGroupIndex, curItemIndex) || IsFirst(curGroupIndex, curItemIndex))
            {
                return null;
            }

            Group curGroup = GetGroup(curGroupIndex);
            if (curItemIndex > 0)
            {
                prevItem = curGroup.GetItem(curItemIndex - 1);
            }
            else
            {
                // With a fixed area, group 0 is never stepped into from group 1, so moving back
                // from the first item of group 1 yields null.
                if (hasFixArea && curGroupIndex > 1 ||
                    !hasFixArea && curGroupIndex > 0)
                {
                    prevItem = GetGroup(curGroupIndex - 1).LastItem;
                }
            }

            return prevItem;
        }

        /// <summary>
        /// Mirror of GetPrevItem: returns the next item, moving on to the next group's first item
        /// after a group's last item, or null at the end.
        /// </summary>
        protected Item GetNextItem(int curGroupIndex, int curItemIndex)
        {
            Item nextItem = null;
            if (!IsItemIndexValid(curGroupIndex, curItemIndex) || IsLast(curGroupIndex, curItemIndex))
            {
                return null;
            }

            Group curGroup = GetGroup(curGroupIndex);
            if (curItemIndex != curGroup.LastItemIndex)
            {
                nextItem = curGroup.GetItem(curItemIndex + 1);
            }
            else
            {
                // The last item of the last group has no next item, so nextItem stays null.
                if (curGroupIndex < groupList.Count - 1)
                {
                    nextItem = GetGroup(curGroupIndex + 1).FirstItem;
                }
            }

            return nextItem;
        }

        /// <summary>
        /// Returns how far an item is shoved to make room for the focused item. Only items after
        /// the focused item in the same group move, and in Normal state nothing moves.
        /// </summary>
        protected float GetItemPositionOffset(Item item)
        {
            float offset = 0.0f;

            if (CurrentState == States.Normal)
            {
                return offset;
            }

            if (curFocusGroupIndex == item.groupIndex && curFocusItemIndex < item.index)
            {
                offset = GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
            }

            return offset;
        }

        /// <summary>
        /// Returns how much larger the focused size is than the normal size, e.g. normal 200x100
        /// and focused 240x120 give 40x20. Invalid input or a missing bridge returns Size.Zero.
        /// </summary>
        protected Size GetEnlargeSize(int groupIndex, int itemIndex)
        {
            if (!IsGroupIndexValid(groupIndex) || !IsItemIndexValid(groupIndex, itemIndex))
            {
                TNLog.E($"[Name : {Name}] Invalid index : {groupIndex},{itemIndex}");
                return Size.Zero;
            }

            if (itemBridge == null)
            {
                TNLog.E($"[Name : " + Name + "] itemBridge = null");
                return Size.Zero;
            }

            Size normalSize = itemBridge.GetNormalSize(groupIndex, itemIndex);
            Size focusedSize = itemBridge.GetFocusedSize(groupIndex, itemIndex);

            float width = 0.0f;
            float height = 0.0f;
            // If either size from the bridge is null, the enlargement stays 0x0.
            if (normalSize != null && focusedSize != null)
            {
                width = focusedSize.Width - normalSize.Width;
                height = focusedSize.Height - normalSize.Height;
            }

            return new Size(width, height, 0.0f);
        }

        /// <summary>
        /// Computes the shove distance for neighbours of the given item. It is zero unless shoving
        /// is enabled and the list is not in Normal state.
        /// </summary>
        protected float GetPositionMoveOffset(int groupIndex, int itemIndex)
        {
            float offset = 0.0f;

            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                TNLog.I($"[Name : " + Name + "] Index is invalid");
                return offset;
            }

            Size enlargeSize = GetEnlargeSize(groupIndex, itemIndex);
            if (isFlagShoveItemEnable && CurrentState != States.Normal && enlargeSize != null)
            {
                float enlargeWidth = enlargeSize.Width;
                // While moving, twice MoveOffset is added to the enlargement. Otherwise twice
                // focusOffset is taken away. Example: enlargement 40 and focusOffset 5 give 30.
                if (CurrentState == States.Moving)
                {
                    offset = enlargeWidth + 2.0f * (MoveOffset);
                }
                else
                {
                    offset = enlargeWidth - 2.0f * (focusOffset);
                }
            }

            return offset;
        }

        /// <summary>
        /// A move is "to the left" when it goes to a lower group, or to a lower item index within
        /// the same group. Equal indices count as not to the left.
        /// </summary>
        protected bool IsFocusToLeft(int fromGroupIndex, int fromItemIndex, int toGroupIndex, int toItemIndex)
        {
            bool isToLeft = false;

            if (toGroupIndex == fromGroupIndex)
            {
                if (toItemIndex < fromItemIndex)
                {
                    isToLeft = true;
                }
                else
                {
                    isToLeft = false;
                }
            }
            else if (toGroupIndex < fromGroupIndex)
            {
                isToLeft = true;
            }
            else
            {
                isToLeft = false;
            }

            return isToLeft;
        }

        /// <summary>
        /// Returns the focus scale as focused/normal per axis. Example: normal 200x100 and focused
        /// 240x120 give (1.2, 1.2, 1). It stays at 1 when the item does not need scaling or a size
        /// is missing.
        /// </summary>
        protected Vector3 GetFocusScale(int groupIndex, int itemIndex)
        {
            Size normalSize = itemBridge.GetNormalSize(groupIndex, itemIndex);
            Size focusedSize = itemBridge.GetFocusedSize(groupIndex, itemIndex);
            float scaleX = 1.0f;
            float scaleY = 1.0f;

            if (itemBridge.IsNeedScale(groupIndex, itemIndex) && normalSize != null && focusedSize != null)
            {
                scaleX = focusedSize.Width / normalSize.Width;
                scaleY = focusedSize.Height / normalSize.Height;
            }

            return new Vector3(scaleX, scaleY, 1.0f);
        }

        /// <summary>
        /// Returns the select scale. In scale mode it is relative to the normal size. In resize
        /// mode the view already has the focused size, so the ratio is taken against the focused
        /// size instead.
        /// </summary>
        protected Vector3 GetSelectScale(int groupIndex, int itemIndex)
        {
            Size normalSize = itemBridge.GetNormalSize(groupIndex, itemIndex);
            Size selectedSize = itemBridge.GetSelectedSize(groupIndex, itemIndex);
            Size focusedSize = itemBridge.GetFocusedSize(groupIndex, itemIndex);
            float scaleX = 1.0f;
            float scaleY = 1.0f;

            if (itemBridge.IsNeedScale(groupIndex, itemIndex) && normalSize != null && selectedSize != null)
            {
                scaleX = selectedSize.Width / normalSize.Width;
                scaleY = selectedSize.Height / normalSize.Height;
            }
            else if (!itemBridge.IsNeedScale(groupIndex, itemIndex) && focusedSize != null && selectedSize != null)
            {
                scaleX = selectedSize.Width / focusedSize.Width;
                scaleY = selectedSize.Height / focusedSize.Height;
            }

            return new Vector3(scaleX, scaleY, 1.0f);
        }

        /// <summary>
        /// Returns the group at groupIndex, or null with a log entry when the index is out of
        /// range.
        /// </summary>
        protected Group GetGroup(int groupIndex)
        {
            if (!IsGroupIndexValid(groupIndex))
            {
                TNLog.I($"[Name : " + Name + "] Invalid group index");
                return null;
            }

            return groupList.ElementAt(groupIndex);
        }

        /// <summary>
        /// Returns the item at the given group and item index, or null when either index is
        /// invalid.
        /// </summary>
        protected Item GetItem(int groupIndex, int itemIndex)
        {
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                TNLog.I($"[Name : " + Name + "] Invalid index");
                return null;
            }

            var group = GetGroup(groupIndex);
            return group?.GetItem(itemIndex);
        }

        /// <summary>
        /// Stops every animation family whose bit is set in aniType, using the given end action.
        /// Only animations that are currently playing are stopped, apart from item and floating
        /// animations, which are always told to stop.
        /// </summary>
        protected void StopAnimation(int aniType, Animation.EndActions action = Animation.EndActions.Cancel)
        {
            // In this method AllWithoutChildren stops exactly what All stops.
            if (aniType == ListAniType.AllWithoutChildren)
            {
                aniType = ListAniType.All;
            }

            if ((ListAniType.Scroll & aniType) != 0)
            {
                if (scrollAni != null && scrollAni.State == AnimationPlayer.States.Playing)
                {
                    scrollAni.Stop(action);
                }
            }

            // Item animations live both on the groups and on every loaded item, so both
            // collections are walked.
            if ((ListAniType.Item & aniType) != 0)
            {
                foreach (Group group in groupList)
                {
                    group?.StopAllAni(action);
                }

                foreach (Item item in loadedItemSet)
                {
                    item?.StopAllAni(action);
                }
            }

            if ((ListAniType.Floating & aniType) != 0)
            {
                StopFloatingAni();
            }

            if ((ListAniType.Remind & aniType) != 0)
            {
                if (remindAni != null && remindAni.State == AnimationPlayer.States.Playing)
                {
                    remindAni.Stop(action);
                }
            }

            if ((ListAniType.JumpFocus & aniType) != 0)
            {
                if (jumpFocusAni != null && jumpFocusAni.State == AnimationPlayer.States.Playing)
                {
                    jumpFocusAni.Stop(action);
                }
            }

            if ((ListAniType.ScrollBar & aniType) != 0)
            {
                if (scrollBarOpacityAni != null && scrollBarOpacityAni.State == AnimationPlayer.States.Playing)
                {
                    scrollBarOpacityAni.Stop(action);
                }
            }
            if(( ListAniType.CancelMoving & aniType) != 0)
            {
                if(cancelMovingAni != null && cancelMovingAni.State == AnimationPlayer.States.Playing)
                {
                    cancelMovingAni.Stop(action);
                }
            }

            if((ListAniType.PressFeedback & aniType) != 0)
            {
                if(pressFeedbackAni != null && pressFeedbackAni.State == AnimationPlayer.States.Playing)
                {
                    pressFeedbackAni.Stop(action);
                }
            }
        }

        /// <summary>
        /// Restarts the remind countdown so the remind motion plays only after focus has stayed
        /// idle for remindTimerInterval. It does nothing while moving, when animations or breathing
        /// are off, or when nothing has focus.
        /// </summary>
        protected void ResetRemindTimer()
        {
            TNLog.I($"[Name : {Name}]isAnimationEnable : {isAnimationEnable}  isBreathAniEnable : {isBreathAniEnable}");
            if ((CurrentState == States.Moving || !isAnimationEnable) || isBreathAniEnable == false)
            {
                return;
            }

            if (!HasFocused())
            {
                TNLog.E($"[Name : " + Name + "] don't have focus, ignore!!");
                return;
            }

            // The timer is created on first use, so a later call only restarts it.
            if (remindTimer == null)
            {
                remindTimer = new Timer(remindTimerInterval);
                remindTimer.Tick += OnReminderTimer;
            }

            // Stopping both timers first restarts the countdown from zero rather than continuing
            // an earlier one.
            StopRemindTimer();

            if (remindTimer != null)
            {
                remindTimer.Start();
            }
        }

        /// <summary>
        /// Stops both the single remind timer and the looping one. Either may be null.
        /// </summary>
        protected void StopRemindTimer()
        {
            if (remindTimer != null)
            {
                remindTimer.Stop();
            }

            if (loopRemindTimer != null)
            {
                loopRemindTimer.Stop();
            }
        }
        #endregion //private Method

        #region internal Method

        /// <summary>
        /// Stops a plain Animation only while it is playing, and ignores null.
        /// </summary>
        internal static void StopAnimation(Animation animation, Animation.EndActions action = Animation.EndActions.Cancel)
        {
            if (animation != null && animation.State == Animation.States.Playing)
            {
                animation.Stop(action);
            }
        }
        #endregion //internal Method

        /// <summary>
        /// Builds the list's view tree: scrollArea clips to its bounds and holds itemGroup, which
        /// holds the items and takes pan gestures. It also creates all animation players, resets
        /// the focus indices and subscribes to focus, relayout and direction events.
        /// </summary>
        private void Initialize()
        {
            IsRTL = SystemProperty.Instance.UIDirection == UIDirection.RTL ? true : false;
            IsHighContrast = SystemProperty.Instance.HighContrast;
            AppearAnimation = AppearAnimationType.FirstScreen;
            scrollArea = new View
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.CenterLeft,
                PivotPoint = PivotPoint.CenterLeft,
                ClippingMode = ClippingModeType.ClipToBoundingBox
            };
            this.Add(scrollArea);
            scrollArea.LeaveRequired = true;
            scrollArea.HoverEvent += OnScrollAreaHoverEvent;

            focusRangeWidth = 0.0f;
            // With a focusRangeWidth of 0, the scroll range covers the whole width and height of
            // the list.
            scrollRange = new Rect(focusRangeWidth, 0.0f, Size.Width - focusRangeWidth * 2.0f, Size.Height);
            groupList = new List<Group>();

            itemGroup = new View
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.CenterLeft,
                PivotPoint = PivotPoint.CenterLeft
            };
            scrollArea.Add(itemGroup);
            itemGroupRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
            loadedItemSet = new HashSet<Item>();
            // -1 values mark that no items are loaded yet.
            loadedItemsRange = new Range(-1, -1, -1, -1);

            recycledDividers = new List<View>();
            scrollBar = null;

            animationQueue = new Queue<Animation>();
            scrollAni = new AnimationPlayer(scrollAniDuration, AnimatorType.NUIAnimator);
            scrollAni.Finished += OnScrollAniFinished;
            itemAni = new Animation(BASIC_DURATION)
            {
                DefaultAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2)
            };
            itemAni.Finished += OnItemAniFinished;

            bounceAni = new AnimationPlayer(AnimatorType.PhysicsAnimator)
            {
                DefaultAnimationCurve = hasFixArea == true ? AnimationCurve.BounceInRight : AnimationCurve.Back
            };
            bounceAni.Finished += OnBounceAniFinished;
            // The remind player lasts long enough for two breath-outs, one pause and one
            // breath-in.
            remindAni = new AnimationPlayer(2 * remindBreathOutDuration + remindIntervalDuration + remindBreathInDuration, AnimatorType.NUIAnimator);
            remindAni.Finished += OnRemindAniFinished;
            // The floating motion is split 1:4: a lead-in of one fifth of floatingAniDuration,
            // then a looping part of four fifths.
            leadFloatingAni = new AnimationPlayer(floatingAniDuration / 5, AnimatorType.NUIAnimator)
            {
                DefaultAnimationCurve = AnimationCurve.Airy
            };
            leadFloatingAni.Finished += OnLeadFloatingAniFinished;

            floatingAni = new AnimationPlayer(4 * floatingAniDuration / 5, AnimatorType.NUIAnimator)
            {
                Looping = true
            };
            floatingAni.Finished += OnFloatingAniFinished;

            scrollBarOpacityAni = new AnimationPlayer(scrollBarOpacityAniDuration, AnimatorType.NUIAnimator);
            scrollBarOpacityAni.Finished += OnScrollBarOpacityAniFinished;

            jumpFocusAni = new AnimationPlayer(jumpFocusAniDuration, AnimatorType.NUIAnimator)
            {
                DefaultAnimationCurve = AnimationCurve.Basic
            };
            jumpFocusAni.Finished += OnJumpFocusAniFinished;

            appearAnimation = new AnimationPlayer(AnimatorType.PhysicsAnimator);
            appearAnimation.Finished += OnAppearAnimationFinished;

            ambientAppearAnimation = new AnimationPlayer(1000, AnimatorType.NUIAnimator)
            {
                DefaultAnimationCurve = AnimationCurve.SinInOut
            };
            ambientAppearAnimation.Finished += OnAppearAnimationFinished;
            
            cancelMovingAni = new AnimationPlayer(cancelMovingAniDuration, AnimatorType.NUIAnimator);
            cancelMovingAni.Finished += OnCancelMovingAniFinished;

            pressFeedbackAni = new AnimationPlayer(584, AnimatorType.NUIAnimator)
            {
                DefaultAnimationCurve = AnimationCurve.Basic
            };
            indicatorAni = new AnimationPlayer(BASIC_DURATION, AnimatorType.NUIAnimator);

            deleteAnimation = new AnimationPlayer(DELETE_DURATION, AnimatorType.NUIAnimator);
            deleteAnimation.Finished += OnDeleteAnimationFinished;

            toHomeAnimation = new AnimationPlayer(TOHOME_DURATION, AnimatorType.NUIAnimator);
            toHomeAnimation.Finished += OnToHomeAnimationFinished;

            parallaxAnimation = new AnimationPlayer(AnimatorType.NUIAnimator);
            parallaxAnimation.Finished += OnParallaxAnimationFinished;

            // Focus starts at group 0, item 0, with no jump target pending.
            curFocusGroupIndex = 0;
            curFocusItemIndex = 0;
            oldFocusGroupIndex = 0;
            oldFocusItemIndex = 0;
            pressCount = 0;
            isDisposed = false;
            jumpToItem = null;
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            Relayout += OnListRelayout;
            UIDirectionChangedEvent += OnUIDirectionChangedEvent;

            // Only horizontal pans are detected, and only on itemGroup, which must already exist
            // at this point.
            panGestureDetector = new PanGestureDetector();
            panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
            panGestureDetector.Attach(itemGroup);
            panGestureDetector.Detected += OnPanGestureDetected;

            itemTapDetector = new TapGestureDetector();
            itemTapDetector.Detected += OnItemTapGestureDetected;
            viewItemMap = new Dictionary<View, Item>();

            // Sets up the remind timer with the same interval that ResetRemindTimer uses.
            InitRemindTimer(remindTimerInterval);
        }

        /// <summary>
        /// On pointer down, arrows and the long-press timer are cleared as on focus loss.
        /// </summary>
        private void OnPointerStateChange(int state)
        {
            if (state == (int)PointStateType.Down)
            {
                if (longPressTimer != null) longPressTimer.Stop();
                if (arrowArea != null) arrowArea.ArrowPrev?.HideWithAnimation();
                if (arrowArea != null) arrowArea.ArrowNext?.HideWithAnimation();
            }
        }

        /// <summary>
        /// Shows the arrows while the focused list is hovered and hides them when the pointer
        /// leaves. It returns false so the hover event is not consumed.
        /// </summary>
        private bool OnScrollAreaHoverEvent(object source, View.HoverEventArgs e)
        {
            if (arrowArea == null)
            {
                return false;
            }

            // Any hover state other than Leave on a focused list shows the arrows, and a Leave
            // hides them whether or not the list has focus.
            if (base.HasFocus() && e.Hover.GetState(0) != PointStateType.Leave)
            {
                ShowArrow();
            }
            else if (e.Hover.GetState(0) == PointStateType.Leave)
            {
                if (longPressTimer != null) longPressTimer.Stop();
                if (arrowArea.ArrowPrev != null) arrowArea.ArrowPrev?.HideWithAnimation();
                if (arrowArea.ArrowNext != null) arrowArea.ArrowNext?.HideWithAnimation();
            }

            return false;
        }

        /// <summary>
        /// Shows both arrows and disables the one pointing past the end. With RTL the roles swap:
        /// at the first item the next arrow is disabled, and at the last item the previous arrow is
        /// disabled.
        /// </summary>
        private void ShowArrow()
        {
            if (arrowArea == null) return;

            // With zero or one item there is nowhere to scroll, so the arrows are hidden instead.
            if (itemCount <= 1)
            {
                if (longPressTimer != null) longPressTimer.Stop();
                if (arrowArea.ArrowPrev != null) arrowArea.ArrowPrev?.HideWithAnimation();
                if (arrowArea.ArrowNext != null) arrowArea.ArrowNext?.HideWithAnimation();
                return;
            }

            if (longPressTimer != null) longPressTimer.Stop();
            if (arrowArea.ArrowPrev != null) arrowArea.ArrowPrev?.ShowWithAnimation();
            if (arrowArea.ArrowNext != null) arrowArea.ArrowNext?.ShowWithAnimation();

            // Left to right: next is disabled on the last item. Right to left: it is disabled on
            // the first item.
            if (arrowArea.ArrowNext != null)
            {
                if ((IsFirst(curFocusGroupIndex, curFocusItemIndex) && IsRTL) ||
                    (IsLast(curFocusGroupIndex, curFocusItemIndex) && !IsRTL))
                    arrowArea.ArrowNext.Disabled = true;
                else
                    arrowArea.ArrowNext.Disabled = false;
            }

            if (arrowArea.ArrowPrev != null)
            {
                if ((IsFirst(curFocusGroupIndex, curFocusItemIndex) && !IsRTL) ||
                    (IsLast(curFocusGroupIndex, curFocusItemIndex) && IsRTL))
                    arrowArea.ArrowPrev.Disabled = true;
                else
                    arrowArea.ArrowPrev.Disabled = false;
            }
        }

    }
}
