/*
 * A horizontally scrolling list that keeps its own layout model of items and groups, and drives
 * per-frame animation through a FrameRenderCallbackRT registered on the window. Callers enqueue
 * RenderEvents with PutRenderEvent. ProcessRenderEvent drains them on the frame-update side,
 * applies inserts, removals, moves, resizes, edit-mode changes and bind completions to RENDER, and
 * re-lays items out with RearrangeItemList. Each frame, RenderCallback works out the scroll
 * destination that keeps the focused item inside the padded container, and UpdateItemPos animates
 * item x, width and scale, group titles and dividers into their components. Items drifting past a
 * 700-pixel margin are unbound and items coming into range get bind requests; both go back as
 * MainEvents through PutEventAction and a low-priority EventManager callback. LTR and RTL are both
 * handled, with RTL items laid out at negative x measured from the right edge.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;

using Tizen.TV.FLUX.Component.Extension.Internal;
using FluxExLogger = Tizen.TV.FLUX.Component.Extension.Internal.FluxExLogger;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Layout state lives in RENDER and is changed only by the queued-event handlers and the frame
    /// callback. The flags isDirty, focusChanged and needUpdate are per-frame triggers: the first
    /// two ask RenderCallback for a full destination pass, and the last asks UpdateItemPos to push
    /// positions again.
    /// </summary>
    internal class ScrollableView : ComponentBase
    {
        /// <summary>
        /// Linear index into RENDER.Items. RenderCallback returns without work when it is at or
        /// past the item count. When it or PreviousFocusIndex is negative and needUpdate is false,
        /// the dirty flag is simply cleared.
        /// </summary>
        internal int CurrentFocusIndex { get; set; } = 0;
        internal int TotalItemCount { get; set; } = 0;
        internal bool AutoLoop { get; set; } = false;
        internal bool IsAppPaused { get; set; } = false;
        internal bool IsResetRequired { get; set; } = false;
        /// <summary>
        /// Duration handed to renderCore.UpdateDestination when RenderCallback scrolls to follow
        /// focus. Some branches use a literal 1000 instead.
        /// </summary>
        internal uint ScrollDuration { get; set; } = 1000;
        /// <summary>
        /// Component moved to followingFocusPos through renderCore.UpdatePosition whenever the
        /// focused item's destination centre changes.
        /// </summary>
        internal uint FollowComponentID { get; set; } = 0;
        internal Padding ListPadding { get; set; } = new Padding();

        /// <summary>
        /// Copied into each new item's ItemFocusScale in DoInsert, so a later change affects only
        /// items inserted afterwards. GetGroupNameScalePosition also uses it to lift group titles.
        /// </summary>
        internal float FocusedScale { get; set; } = 1.4f;

        /// <summary>
        /// Scale that UnbindFocusMotion shrinks an item to, instead of 1.0, when it is called with
        /// bSelect set (preEditMode).
        /// </summary>
        internal float EditModeSelectedScale { get; set; } = 1f;

        /// <summary>
        /// Scratch vector shared by CalculateGroupNamePosition and CalculateDividerPosition. Each
        /// call overwrites all three coordinates before handing it to UpdateComponentProperty.
        /// </summary>
        private readonly Vector3 vCalculatePos = new Vector3();

        /// <summary>
        /// Static, so the sequence number stamped onto MainEvents in SendEvent is shared by every
        /// ScrollableView instance, not counted per view.
        /// </summary>
        private static int inc = 0;
        /// <summary>
        /// Margin in pixels beyond both container edges inside which items stay bound. OutWindow
        /// and the bind check in UpdateItemPos both use it.
        /// </summary>
        private const int BufferSize = 700;
        /// <summary>
        /// Duration passed to SetDuration for focus scale, group-title and item-shift motions.
        /// </summary>
        private const int FocusDuration = 300;
        internal bool PushbackEnabled { get; set; } = false;
        internal bool MouseArrowEnabled { get; set; } = true;
        /// <summary>
        /// calcDest from the last full pass of UpdateItemDestination. GetFinalDestination adds it
        /// to the page width for LTR and subtracts it for RTL, so pushed-out items still count
        /// toward the scrollable extent.
        /// </summary>
        private float PushbackDelta = 0f;

        /// <summary>
        /// Shared timing for item x and width shifts. UpdateItemDestination and RearrangeItemList
        /// restart it, and UpdateItemPos reads its progress once per frame for every item.
        /// </summary>
        private SRatio shiftMotionRatio;

        /// <summary>
        /// Gate for UpdateItemPos. It is cleared at the start of each pass and set again by any
        /// calculation that is still mid-animation or any component update that fails, so the work
        /// repeats on the next frame.
        /// </summary>
        private bool needUpdate = false;

        private const float normalOpacity = 1f;
        private FrameRenderCallbackRT renderCore = null;
        internal Tizen.NUI.Window window;
        private float backgroundViewPos = 0f;
        internal int windowID;
        /// <summary>
        /// Holds the linear Items list, the GroupItems entries keyed by group index, and the
        /// renderUID that outgoing MainEvents carry.
        /// </summary>
        private readonly RenderThreadItems RENDER = new RenderThreadItems();
        /// <summary>
        /// The left edge stays 0, so ContainerPixelWidth equals containerRight and only the right
        /// edge moves when the width changes.
        /// </summary>
        private readonly int containerLeft = 0;
        private int containerRight = 1920;
        public int listGapPixel = 70;
        public int divideGapPixel = 50;
        public int dividerWidth = 20;
        public int titleGapPixel = 8;
        public bool flagLooping = true;
        public bool useLocalRecycler = true;

        /// <summary>
        /// Together with focusChanged, makes the next RenderCallback recompute item destinations
        /// and the scroll target.
        /// </summary>
        public bool isDirty = false;
        private int preFocusIndex = 0;
        private bool focusChanged = false;
        private bool fixedFocus = false;
        /// <summary>
        /// true means the list holds focus: the focused item is scaled up and the geometry uses
        /// scaled sizes. false makes UpdateItemDestination shrink the item at MotionUpIndex. null
        /// does neither.
        /// </summary>
        private bool? flagFocus = null;
        /// <summary>
        /// Receives a linear item index whenever this view wants focus moved, for example after a
        /// page scroll or in ResetFocus.
        /// </summary>
        internal global::System.Action<int> FocusChangeAction = null;
        private readonly bool looping = false;

        /// <summary>
        /// Invoked later through EventManager at low priority, once for each MainEvent that
        /// SendEvent handed to PutEventAction.
        /// </summary>
        internal Action ProcessEventAction = null;
        internal Action<MainEvent> PutEventAction = null;
        /// <summary>
        /// Inbound events, drained by ProcessRenderEvent. PutRenderEvent may replace it with an
        /// empty queue on overflow.
        /// </summary>
        private ConcurrentQueue<RenderEvent> queueM2R = new ConcurrentQueue<RenderEvent>();

        /// <summary>
        /// While set, RenderCallback skips its focus-follow scrolling, group titles never rise, and
        /// with FixedFocus the title opacity follows scroll position instead of motion progress.
        /// </summary>
        internal bool GestureScrollMode = false;
        private readonly Vector3 posVector = new Vector3();
        private readonly Vector3 sizeVector = new Vector3();

        /// <summary>
        /// Extra offset in edit mode. UpdateItemDestination adds it before the focused item, and
        /// CalculateDividerPosition adds it to dividers of groups at or after editModeGroupIndex.
        /// </summary>
        private int editModeGap = 0;
        private bool outEditMode = false; //<! Goto NORMAL mode
        private bool inEditMode = false;  //<! Goto Edit mode
        private bool preEditMode = false; //<! IN READY EDIT-MODE

        private Tizen.TV.FLUX.UIDirection uiDirection = Tizen.TV.FLUX.UIDirection.LTR;
        internal Tizen.TV.FLUX.UIDirection ListUIDirection
        {
            get
            {
                return uiDirection;
            }
            private set
            {
                // Flipping direction swaps the side paddings so the leading padding stays on the
                // leading edge (Left 100, Right 40 becomes Left 40, Right 100), then the scroll
                // baseline moves to the matching container edge. Setting the same direction does
                // nothing.
                bool directionChanged = (uiDirection != value);
                uiDirection = value;

                if (directionChanged)
                {
                    int paddingR = ListPadding.Right;
                    ListPadding.Right = ListPadding.Left;
                    ListPadding.Left = paddingR;

                    ApplyDirection();
                }
            }
        }
        /// <summary>
        /// Linear index of the item whose scale motion was last started toward focus, or -1.
        /// UpdateItemDestination sets it on every pass, and RearrangeItemList moves it to wherever
        /// the item with an "up" motion ends up.
        /// </summary>
        private int MotionUpIndex = -1;
        private bool frameUpdateCallbackAdded = false;

        /// <summary>
        /// Bounding rectangle of all laid-out items. Its width feeds GetFinalDestination and
        /// TotalPageWidth, and any change to it raises PAGE_SIZE_CHANGED.
        /// </summary>
        private readonly NListItemRect pageRect = new NListItemRect();

        /// <summary>
        /// Edit-mode range from DoEditModePrepare. In UpdateItemPos, items outside
        /// [editModeStartIndex, editModeEndIndex] other than the focused one are drawn with
        /// editModeOpacity.
        /// </summary>
        private int editModeGroupIndex = -1;
        private int editModeStartIndex = -1;
        private int editModeEndIndex = -1;
        private float editModeOpacity = normalOpacity;

        /// <summary>
        /// Forces the full pass in UpdateItemDestination while a width morph set up by DoMorphing
        /// is pending.
        /// </summary>
        private bool onGoingMorphing = false;


        /// <summary>
        /// Pending destination centre for FollowComponentID. focusPosChanged is cleared only when
        /// UpdatePosition succeeds, so a failed update is retried on the next pass.
        /// </summary>
        private Vector3 followingFocusPos = new Vector3();
        private bool focusPosChanged = false;

        public ScrollableView(Tizen.TV.FLUX.UIDirection direction)
        {
            // Assigned to the field directly, not through ListUIDirection, so the initial paddings
            // are not swapped. Initialize must run after this because ApplyDirection reads the
            // direction.
            uiDirection = direction;
            Initialize();
        }

        /// <summary>
        /// Only explicit disposal touches the renderer. The frame callback is detached from the
        /// window first, so the window no longer calls into renderCore, and only then is renderCore
        /// disposed.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                DisconnectRenderer();
                renderCore.Dispose();
                renderCore = null;
                window = null;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Re-applies the scroll baseline for the current direction and container width. It does
        /// nothing before Initialize has created renderCore.
        /// </summary>
        internal void ResetRenderCore()
        {
            if (renderCore == null)
            {
                return;
            }
            ApplyDirection();
        }

        /// <summary>
        /// Requires window to be set, and the flag keeps a second call from registering twice. The
        /// three delegates route the per-frame scroll step to RenderCallback, scroll-landing to
        /// LandingFinished and event draining to ProcessRenderEvent.
        /// </summary>
        internal void ConnectRenderer()
        {
            if (frameUpdateCallbackAdded == false && window != null)
            {
                FluxExLogger.DebugP("ConnectRenderer");
                window.AddFrameUpdateCallback(renderCore);

                renderCore.ProcessScroll = RenderCallback;
                renderCore.FinishDelegator = LandingFinished;
                renderCore.ProcessRenderer = ProcessRenderEvent;
                frameUpdateCallbackAdded = true;
            }
        }

        /// <summary>
        /// Clears the scroll and landing delegates, removes the callback from the window and resets
        /// the flag so ConnectRenderer can attach again. ProcessRenderer stays assigned.
        /// </summary>
        internal void DisconnectRenderer()
        {
            if (frameUpdateCallbackAdded == true && window != null)
            {
                FluxExLogger.DebugP("DisconnectRenderer");

                renderCore.ProcessScroll = null;
                renderCore.FinishDelegator = null;
                window.RemoveFrameUpdateCallback(renderCore);
                frameUpdateCallbackAdded = false;
            }
        }

        internal int PreviousFocusIndex
        {
            get
            {
                return preFocusIndex;
            }

            set
            {
                preFocusIndex = value;
            }
        }

        internal bool NeedUpdate
        {
            get
            {
                return needUpdate;
            }

            set
            {
                needUpdate = value;
            }
        }

        internal bool FocusChanged
        {
            get
            {
                return focusChanged;
            }

            set
            {
                focusChanged = value;
            }
        }

        internal bool FixedFocus
        {
            get
            {
                return fixedFocus;
            }

            set
            {
                fixedFocus = value;
            }
        }

        internal bool? FlagFocus
        {
            get => flagFocus;
            set
            {
                flagFocus = value;
            }
        }

        /// <summary>
        /// Mirrors renderCore.PauseRender, reading false and ignoring writes when there is no
        /// renderCore.
        /// </summary>
        internal bool Pause
        {
            get
            {
                return renderCore != null ? renderCore.PauseRender : false;
            }

            set
            {
                if (renderCore != null)
                {
                    renderCore.PauseRender = value;
                }
            }
        }

        /// <summary>
        /// Stored in pixels as titleGapPixel and converted through DisplayMetrics both ways.
        /// Setting it schedules a repaint because GetGroupNameScalePosition uses the pixel value
        /// for title Y.
        /// </summary>
        internal int TitleGap
        {
            get
            {
                return Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(titleGapPixel);
            }
            set
            {
                titleGapPixel = Tizen.TV.FLUX.DisplayMetrics.Instance.UnitToPixel(value);
                needUpdate = true;
            }
        }

        /// <summary>
        /// Because containerLeft is fixed at 0, the width becomes the right edge. The setter keeps
        /// the old right edge in left and, only on a change, moves the RTL baseline and marks the
        /// layout dirty. For example, 1920 to 1280 sets containerRight to 1280.
        /// </summary>
        internal int ContainerPixelWidth
        {
            get
            {
                return containerRight - containerLeft;
            }
            set
            {
                FluxExLogger.DebugP("[%s1] containerLeft [%d1] containerRight [%d2] new width [%d3]",
                    containerLeft, containerRight, value, s1: Name);
                int left = containerRight;

                containerRight = containerLeft + value;

                if (left != containerRight)
                {
                    ApplyDirection();
                    isDirty = true;
                }
            }
        }

        internal float TotalPageWidth
        {
            get
            {
                return pageRect == null ? 0.0f : pageRect.Width;
            }
        }
#region Public Method
        /// <summary>
        /// Only the horizontal amount is used. diffX is relative and ClampScrollAmount turns it
        /// into an absolute destination. The method returns false when diffX is 0, there is no
        /// renderCore, or the clamped destination is within 1e-6 of the current one. For example,
        /// LTR with dest -500 and diffX -300 aims at -800 unless the last item would pass the right
        /// padding.
        /// </summary>
        internal bool Scroll(int diffX = 0, int diffY = 0, bool jump = true, uint? duration = null)
        {
            if(diffX == 0 || renderCore == null)
            {
                return false;
            }

            float newPosX = ClampScrollAmount(diffX);

            if ((Math.Abs(renderCore.scrollPosition.dest - newPosX)) < 1e-6f)
            {
                return false;
            }

            SetScrollPosition(newPosX, jump, duration);
            return true;
        }

        internal void StopScrollMotion()
        {

        }

        /// <summary>
        /// Scrolls one container width. For LTR, moving next means a more negative position, so
        /// with width 1920, deltaPos starts at -1920. After ClampScrollAmount it holds an absolute
        /// destination, not a delta. When CanScroll refuses, focus jumps to the last or first item
        /// instead.
        /// </summary>
        internal void MovePageScroll(bool moveToNext)
        {
            int windowWidth = containerRight - containerLeft;
            int deltaPos;

            if (moveToNext)
            {
                deltaPos = (UIDirection == Tizen.TV.FLUX.UIDirection.LTR) ? -windowWidth : windowWidth;
            }
            else
            {
                deltaPos = (UIDirection == Tizen.TV.FLUX.UIDirection.LTR) ? windowWidth : -windowWidth;
            }
            deltaPos = (int)ClampScrollAmount(deltaPos);

            int toIndex = -1;

            if (!CanScroll(deltaPos))
            {
                FocusChangeAction?.Invoke(moveToNext ? RENDER.Items.Count - 1 : 0);
                return;
            }

            if (moveToNext)
            {
                // Computed before the new destination is set, so it picks the last item that is
                // visible at the current scroll destination.
                toIndex = GetLastVisibleItemIndex();
                SetScrollPosition(deltaPos, false);
            }
            else
            {
                SetScrollPosition(deltaPos, false);
                // With free focus after a backward page, the last visible item is kept fully in
                // view when it lies before the current focus. The first item gets focus when it is
                // completely visible, otherwise the last visible one does. With FixedFocus,
                // toIndex stays -1 and ResetFocus chooses.
                if (fixedFocus == false)
                {
                    int lastIndex = GetLastVisibleItemIndex();
                    if (lastIndex != -1 && lastIndex < CurrentFocusIndex)
                    {
                        float adjustPosition = GetAdjustedScrollDestPositionOnScale(RENDER.Items.ElementAtOrDefault(lastIndex));
                        if (renderCore.scrollPosition.dest != adjustPosition)
                        {
                            SetScrollPosition(adjustPosition, false);
                        }
                    }
                    if (IsItemVisible(RENDER.Items.FirstOrDefault(), true))
                    {
                        toIndex = 0;
                    }
                    else
                    {
                        toIndex = lastIndex;
                    }
                }
            }

            if (toIndex != -1)
            {
                FocusChangeAction?.Invoke(toIndex);
            }
            else
            {
                ResetFocus();
            }
        }

        /// <summary>
        /// Finds a scroll destination that brings focusItem's scaled box inside the padded
        /// container. LTR: when the point dest.X + (ScaledWidth + Width) / 2 + scroll is past
        /// containerRight - Right padding, the scaled right edge is aligned to it. For example,
        /// right 1920, padding 60, ScaledX 1940, ScaledDestWidth 420 gives 1860 - 2360 = -500. When
        /// the left edge is at or before the left padding, dest.X is aligned to it. A null item
        /// returns the current destination.
        /// </summary>
        private float GetAdjustedScrollDestPositionOnScale(ScrollableItem focusItem)
        {
            if (focusItem == null)
            {
                return renderCore.scrollPosition.dest;
            }

            float adjustedXPosition;


            if (base.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                adjustedXPosition = (int)focusItem.ItemRect.ScaledX + renderCore.scrollPosition.dest;

                if (adjustedXPosition <= containerLeft + ListPadding.Left)
                {
                    adjustedXPosition = containerLeft + ListPadding.Left - focusItem.ItemRect.ScaledX;
                }
                else
                {
                    adjustedXPosition = (int)(containerLeft + focusItem.ItemRect.dest.X + (focusItem.ItemRect.ScaledWidth + focusItem.ItemRect.Width) / 2 + renderCore.scrollPosition.dest);

                    if (adjustedXPosition > containerRight - ListPadding.Right)
                    {
                        float standardx = (FlagFocus == true) ? focusItem.ItemRect.ScaledX + focusItem.ItemRect.ScaledDestWidth : focusItem.ItemRect.dest.X + focusItem.ItemRect.Width;

                        adjustedXPosition = (int)(containerRight - ListPadding.Right - standardx);
                    }
                }
            }
            else
            {
                adjustedXPosition = (int)(containerLeft + focusItem.ItemRect.dest.X + (focusItem.ItemRect.ScaledWidth + focusItem.ItemRect.Width) / 2 + renderCore.scrollPosition.dest);

                if (adjustedXPosition > containerRight - ListPadding.Right)
                {
                    float standardx = (float)(focusItem.ItemRect.ScaledX + focusItem.ItemRect.ScaledDestWidth);

                    adjustedXPosition = (int)(containerRight - ListPadding.Right - standardx);
                }
                else
                {
                    adjustedXPosition = (int)(focusItem.ItemRect.dest.X + renderCore.scrollPosition.dest);

                    if (adjustedXPosition <= containerLeft + ListPadding.Left)
                    {
                        adjustedXPosition = (int)(containerLeft + ListPadding.Left - focusItem.ItemRect.dest.X);
                    }
                }
            }
            FluxExLogger.DebugP("CHECK Index:%d1 scrollPosition.dest:%f1 newDest:%f2",
                                focusItem.LinearIndex, f1: renderCore.scrollPosition.dest, f2: adjustedXPosition);
            return adjustedXPosition;
        }

        /// <summary>
        /// Gives focus to the first item whose leading edge is inside the view at the view's
        /// PositionX: left edge past 0 for LTR, right edge before containerRight for RTL. index
        /// counts null slots too, so it stays a linear index. When no item qualifies,
        /// FocusChangeAction is not called.
        /// </summary>
        internal void ResetFocus()
        {
            int index = 0;
            foreach (ScrollableItem item in RENDER.Items)
            {
                if (item != null)
                {
                    if (base.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
                    {
                        if (item.ItemRect.Right() + base.PositionX < containerRight)
                        {
                            FocusChangeAction?.Invoke(index);
                            break;
                        }
                    }
                    else
                    {
                        if (item.ItemRect.X + base.PositionX > 0)
                        {
                            FocusChangeAction?.Invoke(index);
                            break;
                        }
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// Jumps the scroll without animation to the baseline edge (right for RTL, left for LTR)
        /// and mirrors it into PositionX.
        /// </summary>
        internal void InitScrollPosition()
        {
            if (renderCore == null)
            {
                return;
            }

            if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                FluxExLogger.DebugP("[%s1] SetCurrent to containerRight [%d1]", containerRight, s1: Name);
                renderCore.SetCurrent(containerRight);
                base.PositionX = containerRight;
            }
            else
            {
                FluxExLogger.DebugP("[%s1] SetCurrent to containerLeft [%d1]", containerLeft, s1: Name);
                renderCore.SetCurrent(containerLeft);
                base.PositionX = containerLeft;
            }
        }

#endregion


        private void Initialize()
        {
            // renderCore must exist before ApplyDirection. The view takes the same Name, which the
            // log lines use as their prefix.
            renderCore = new FrameRenderCallbackRT
            {
                ContainerID = ID,
                Name = "NList-sView-" + ID
            };

            Name = renderCore.Name;
            ApplyDirection();
        }

        /// <summary>
        /// The baseline is the scroll origin: the left edge for LTR, the right edge for RTL.
        /// GetFinalDestination returns it when the whole page fits inside the container.
        /// </summary>
        private void ApplyDirection()
        {
            FluxExLogger.DebugP("[%s1] ApplyDirection is called UIDirection [%s2]",
                s1: Name, s2: FluxExLogger.EnumToString(uiDirection));

            if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                FluxExLogger.DebugP("[%s1] SetBaseline to containerRight [%d1]", containerRight, s1: Name);
                renderCore.PositionBaseline = containerRight;
            }
            else
            {
                FluxExLogger.DebugP("[%s1] SetBaseline to containerLeft [%d1]", containerLeft, s1: Name);
                renderCore.PositionBaseline = containerLeft;
            }
        }

        private void StopRendering()
        {
            EventManager.Send<EventManager.Object>((o) =>
            {
                window.RenderingBehavior = RenderingBehaviorType.IfRequired;
                FluxExLogger.DebugP("RenderingBehaviorType.IfRequired");
            }, null, EventManager.Priority.Low);
        }

        /// <summary>
        /// Per-frame scroll step, with currentPos being the scroll position the renderer reports.
        /// When nothing changed, it only advances the animations through UpdateItemPos. After an
        /// insert, remove, resize or focus change, it retargets item destinations, then picks a
        /// scroll destination that keeps the focused item inside the padding, and finally clamps it
        /// with GetFinalDestination.
        /// </summary>
        private void RenderCallback(float currentPos)
        {
            int focusIndex = CurrentFocusIndex;

            if (isDirty || focusChanged)
            {
                if ( (focusIndex < 0 || PreviousFocusIndex < 0) && !needUpdate)
                {
                    isDirty = false;
                    return;
                }

                // isDirty is left set here, so the work is retried every frame until the focus
                // index is valid again.
                if (focusIndex >= RENDER.Items.Count)
                {
                    return;
                }

                // Destinations must be updated before the scroll target is chosen, because the
                // branches below read dest.X and the scaled sizes that this call just set.
                UpdateItemDestination(focusIndex, FlagFocus);
                UpdateItemPos(focusIndex);

                ScrollableItem focus = RENDER.Items.ElementAtOrDefault(focusIndex);
                if (focus == null)
                {
                    FluxExLogger.ErrorP("[%s1] focusIndex[%d1] is not in RENER.Items count[%d2]", focusIndex, RENDER.Items.Count, s1: Name);
                    return;
                }

                float newDestPosition = 0.0f;

                // While a gesture drives the scroll, no scroll destination is computed and isDirty
                // is still cleared below.
                if (GestureScrollMode)
                {
                    UpdateItemPos(focusIndex);
                }
                else if (fixedFocus)
                {
                    // With FixedFocus the focused item is always pinned to the leading padding.
                    // With pushback and focus, the scaled left edge (ScaledX) is aligned to the
                    // left padding, so the grown item is not clipped. For example, ScaledX 900 and
                    // padding 60 give -840.
                    if (FlagFocus == true && PushbackEnabled)
                    {
                        if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
                        {
                            float standardx = (FlagFocus == true) ? focus.ItemRect.ScaledX + focus.ItemRect.ScaledDestWidth : focus.ItemRect.dest.X + focus.ItemRect.Width;
                            newDestPosition = containerRight -(int)standardx - ListPadding.Right;
                        }
                        else
                        {
                            newDestPosition = - (focus.ItemRect.ScaledX - ListPadding.Left);
                        }
                    }
                    else
                    {
                        // Without pushback, the unscaled dest.X is pinned for LTR. For example,
                        // dest.X 1200 and padding 60 give -1140. RTL aligns the item's right edge,
                        // scaled when focused, to containerRight - Right padding.
                        if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
                        {
                            float standardx = (FlagFocus == true) ? focus.ItemRect.ScaledX + focus.ItemRect.ScaledDestWidth : focus.ItemRect.dest.X + focus.ItemRect.Width;
                            newDestPosition = containerRight - (int)standardx - ListPadding.Right;
                        }
                        else
                        {
                            newDestPosition = (int)(-(focus.ItemRect.dest.X - ListPadding.Left));
                        }
                    }
                    FluxExLogger.DebugP("[%s1] XPos [%f1]=>[%d1] Fixed Focus",
                        s1: Name, f1: currentPos, f2: newDestPosition);
                    renderCore.UpdateDestination(currentPos, newDestPosition, ScrollDuration, CurveType.Normal);

                    backgroundViewPos = newDestPosition;
                }
                else
                {
                    // Free focus: the view scrolls only when the focused item would cross a padded
                    // edge, and otherwise keeps its position. needShift records whether a new
                    // destination was issued.
                    bool needShift = false;

                    if (UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
                    {
                        // RTL first checks the left edge. When it is at or before the left
                        // padding, the scroll moves right to align the scaled left edge; otherwise
                        // the right-side check below runs.
                        newDestPosition = (int)((FlagFocus == true) ? focus.ItemRect.ScaledX : focus.ItemRect.dest.X) + renderCore.scrollPosition.dest;
                        if (newDestPosition <= containerLeft + ListPadding.Left)
                        {
                            newDestPosition = containerLeft + ListPadding.Left - focus.ItemRect.ScaledX;
                            FluxExLogger.DebugP($"item {focus.LinearIndex} The left side is outside the screen. need to move the scroll to Right");
                            renderCore.UpdateDestination(currentPos, (int)newDestPosition, 1000u, CurveType.Normal);
                            backgroundViewPos = newDestPosition;
                            needShift = true;
                        }
                        else
                        {
                            newDestPosition = (int)(containerLeft + focus.ItemRect.dest.X + (focus.ItemRect.ScaledWidth + focus.ItemRect.Width) / 2 + renderCore.scrollPosition.dest);

                            if (newDestPosition > containerRight - ListPadding.Right)
                            {
                                newDestPosition = (int)(containerRight - ListPadding.Right -
                                    ((FlagFocus == true) ? focus.ItemRect.ScaledX + focus.ItemRect.ScaledDestWidth : focus.ItemRect.dest.X + focus.ItemRect.Width));

                                FluxExLogger.DebugP("[%s1] XPos [%f1]=>[%f2] Moved Focus to LEFT~~",
                                    s1: Name, f1: currentPos, f2: newDestPosition);
                                renderCore.UpdateDestination(currentPos, newDestPosition, ScrollDuration, CurveType.Normal);
                                backgroundViewPos = newDestPosition;
                                needShift = true;
                            }
                        }
                    }
                    else
                    {
                        // LTR tests a point halfway between the unscaled and scaled right extents.
                        // For example, dest.X 1700, Width 300, ScaledWidth 420 and scroll -100
                        // give 1700 + 360 - 100 = 1960. That is more than 1920 - 60 = 1860, so the
                        // scaled right edge is aligned to 1860.
                        newDestPosition = (int)(containerLeft + focus.ItemRect.dest.X + (focus.ItemRect.ScaledWidth + focus.ItemRect.Width) / 2 + renderCore.scrollPosition.dest);
                        FluxExLogger.DebugP("[%s1] dst[%d1] P.Left[%d2] DestX[%f1],Width[%f2] curPos[%d5]",
                                            (int)newDestPosition, ListPadding.Left, d5: (int)currentPos, s1: Name, f1: focus.ItemRect.dest.X, f2: focus.ItemRect.Width);
                        if (newDestPosition > containerRight - ListPadding.Right)
                        {
                            newDestPosition = (int)(containerRight - ListPadding.Right -
                                ((FlagFocus == true)? focus.ItemRect.ScaledX + focus.ItemRect.ScaledDestWidth : focus.ItemRect.dest.X + focus.ItemRect.Width));

                            FluxExLogger.DebugP("[%s1] XPos [%f1]=>[%f2] Moved Focus to LEFT",
                                s1: Name, f1: currentPos, f2: newDestPosition);
                            renderCore.UpdateDestination(currentPos, newDestPosition, ScrollDuration, CurveType.Normal);
                            backgroundViewPos = newDestPosition;
                            needShift = true;
                        }
                        else
                        {
                            // Otherwise it checks the left edge. An item scrolled past the left
                            // padding brings the scroll back, so dest.X lands at the padding.
                            newDestPosition = (int)(focus.ItemRect.dest.X + renderCore.scrollPosition.dest);
                            if (newDestPosition <= containerLeft + ListPadding.Left)
                            {
                                newDestPosition = (int)(containerLeft + ListPadding.Left - focus.ItemRect.dest.X);
                                FluxExLogger.DebugP("[%s1] XPos [%f1]=>[%f2] Moved Focus to RIGHT",
                                    s1: Name, f1: currentPos, f2: newDestPosition);
                                // When the required move is larger than containerRight + 500 (2420
                                // at width 1920), the position is set at once instead of animating
                                // a long sweep.
                                if (global::System.Math.Abs(newDestPosition - renderCore.scrollPosition.dest) > (containerRight + 500))
                                {
                                    renderCore.SetCurrent((int)newDestPosition);
                                }
                                else
                                {
                                    renderCore.UpdateDestination(currentPos, newDestPosition, ScrollDuration, CurveType.Normal);
                                }
                                backgroundViewPos = newDestPosition;
                                needShift = true;
                            }
                        }
                    }
                    // The value to clamp is the new destination when one was issued, otherwise the
                    // current position.
                    int setKeepPos = (int)currentPos;
                    if (needShift)
                    {
                        setKeepPos = (int)newDestPosition;
                    }

                    // Half the focused item's growth is added to the page width, so a scaled last
                    // item can still be brought fully into view.
                    int FinalDestination = GetFinalDestination(setKeepPos, (int)((focus.ItemRect.ScaledDestWidth - focus.ItemRect.Width) / 2));

                    // When clamping changed the value, the scroll is set directly to the clamped
                    // position.
                    if (FinalDestination != setKeepPos)
                    {
                        renderCore.SetCurrent(FinalDestination);
                    }
                }
                isDirty = false;
            }
            else
            {
                // Without a layout change, only the running animations advance.
                UpdateItemPos(focusIndex);
            }
        }

        /// <summary>
        /// Clamps a scroll position to the page's scrollable range. Example LTR: list 1920, page
        /// 3000, pushback 0, paddings 60 + 60 and focusScaleDiff 60 give pageWidth 3180. Then 100
        /// becomes 0, -1500 becomes 1920 - 3180 = -1260, and -800 is kept. When pageWidth is below
        /// the list width, the baseline is returned. RTL uses the range [containerRight,
        /// containerLeft + pageWidth].
        /// </summary>
        private int GetFinalDestination(int candidateDest, int focusScaleDiff = 0)
        {
            int finalDestination = candidateDest;
            int listWidth = containerRight - containerLeft;

            int pageWidth = (int)(pageRect.Width + (uiDirection == Tizen.TV.FLUX.UIDirection.LTR ? PushbackDelta : -PushbackDelta) + ListPadding.Left + ListPadding.Right) + focusScaleDiff;

            if (pageWidth < listWidth)
            {
                finalDestination = renderCore.PositionBaseline;
            }
            else
            {
                if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
                {
                    if (candidateDest < containerRight)
                    {
                        finalDestination = containerRight;
                    }
                    else if(candidateDest > containerLeft + pageWidth)
                    {
                        finalDestination = containerLeft + pageWidth;
                    }
                }
                else
                {
                    if (candidateDest > containerLeft)
                    {
                        finalDestination = containerLeft;
                    }
                    else if (candidateDest < containerRight - pageWidth)
                    {
                        finalDestination = containerRight - pageWidth;
                    }
                }
            }
            int paddings = ListPadding.Left + ListPadding.Right;
            FluxExLogger.DebugP("[%s1] FINAL[%d5] dest[%d1] page.w[%f1] list.w[%d3] paddings[%d4] pushback[%f2]",
                candidateDest, d3: containerRight - containerLeft, d4: paddings, d5: finalDestination, s1: Name, f1: pageRect.Width, f2: PushbackDelta);
            return finalDestination;
        }

        /// <summary>
        /// x is in content coordinates and is shifted by the current scroll. An item is out when
        /// its left edge is past containerRight + 700, or its right edge is before containerLeft -
        /// 700. For example, right 1920, scroll -1000, x 3700 gives 2700 &gt; 2620, so it is out.
        /// </summary>
        private bool OutWindow(float x, float width)
        {
            bool ret = ((x + renderCore.scrollPosition.curr > (containerRight + BufferSize))
                            || ((containerLeft - BufferSize) > (x + width + renderCore.scrollPosition.curr)));
            return ret;
        }

        private bool IsItemVisible(ScrollableItem item, bool completelyVisible)
        {
            if (item == null || renderCore == null)
            {
                return false;
            }

            float left = item.ItemRect.dest.X;
            float width = item.ItemRect.Width;
            float itemRectLeftX = left + renderCore.scrollPosition.dest;
            float itemRectRightX = left + width + renderCore.scrollPosition.dest;

            // Full visibility is tested with the target scroll destination and the unscaled width:
            // both edges must lie inside the padded container.
            if (completelyVisible)
            {
                return containerLeft + ListPadding.Left <= itemRectLeftX &&
                        itemRectRightX <= containerRight - ListPadding.Right;
            }

            return containerLeft + ListPadding.Left <= itemRectRightX ||
            itemRectLeftX <= containerRight - ListPadding.Right;
        }

        /// <summary>
        /// Moves curr.X from sour.X toward dest.X along the shared shift curve. Exact float
        /// equality with dest.X ends the work. When progress reaches 1, sour is moved to dest, so
        /// the next shift starts from there. needUpdate is raised while progress is below 1, so the
        /// next frame continues the motion.
        /// </summary>
        private void CalculateX(ScrollableItem item, float progress)
        {
            if (item.ItemRect.curr.X == item.ItemRect.dest.X)
            {
                return;
            }

            float newX = item.ItemRect.sour.X;

            if (progress <= 0.0f)
            {
                newX = item.ItemRect.sour.X;
                needUpdate = true;
            }
            else if (progress >= 1.0f)
            {
                newX = item.ItemRect.dest.X;
                item.ItemRect.sour.X = newX;
            }
            else
            {
                newX = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.X, item.ItemRect.dest.X, progress, shiftMotionRatio.curveType);
                needUpdate = true;
            }

            item.ItemRect.curr.X = newX;
        }

        /// <summary>
        /// Same scheme as CalculateX for width, used by morphing items. On completion, dest width
        /// is written into both sour and curr.
        /// </summary>
        private void CalculateWidth(ScrollableItem item, float progress)
        {
            if (item.ItemRect.curr.Width == item.ItemRect.dest.Width)
            {
                return;
            }

            float newWidth = item.ItemRect.sour.Width;

            if (progress <= 0.0f)
            {
                newWidth = item.ItemRect.sour.Width;
                needUpdate = true;
            }
            else if (progress >= 1.0f)
            {
                newWidth = item.ItemRect.sour.Width = item.ItemRect.dest.Width;
            }
            else
            {
                newWidth = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Width, item.ItemRect.dest.Width, progress, shiftMotionRatio.curveType);
                needUpdate = true;
            }

            item.ItemRect.curr.Width = newWidth;
        }

        /// <summary>
        /// Scale runs on each item's own FocusMotion, not on the shared shift ratio, so focus-in
        /// and focus-out animate independently. Only a value exactly equal to dest minus 1e-6 is
        /// snapped to dest and stops the motion. Otherwise progress is read every frame and
        /// needUpdate stays raised until progress reaches 1.
        /// </summary>
        private void CalculateScale(ScrollableItem item)
        {
            if (item.ItemRect.curr.Scale == (item.ItemRect.dest.Scale - 1e-6f))
            {
                item.ItemRect.curr.Scale = item.ItemRect.dest.Scale;
                item.FocusMotion.SetDuration(0, CurveType.Normal);
                return;
            }

            float progress = CurveFunction.CurrentProgress(ref item.FocusMotion);

            float newScale = item.ItemRect.sour.Scale;

            if (progress <= 0.0f)
            {
                newScale = item.ItemRect.sour.Scale;
                needUpdate = true;
            }
            else if (progress >= 1.0f)
            {
                newScale = item.ItemRect.dest.Scale;
            }
            else
            {
                newScale = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Scale, item.ItemRect.dest.Scale, progress, item.FocusMotion.curveType);
                needUpdate = true;
            }

            item.ItemRect.curr.Scale = newScale;
        }

        /// <summary>
        /// Only the first item of a group (ItemIndex 0) places that group's title. The title rises
        /// and shifts by the focused item's growth while its motion is "up", and eases back
        /// otherwise. For example, Top 100, title height 40 and gap 8 give sourY 52; an item height
        /// of 300 at FocusedScale 1.4 gives destY 52 - 60 = -8.
        /// </summary>
        private void CalculateGroupNamePosition(ScrollableItem item)
        {
            if (item.ItemIndex != 0)
            {
                return;
            }

            if (RENDER.GroupItems.TryGetValue(item.GroupIndex, out ScrollableItem groupName) == false)
            {
                return;
            }

            float progress = CurveFunction.CurrentProgress(ref groupName.GroupNameMotion);
            float newY = 0;
            float newX = 0;

            ScrollableItem focusedItem = RENDER.Items.ElementAtOrDefault(CurrentFocusIndex);
            GetGroupNameScalePosition(focusedItem == null ? item : focusedItem, groupName.groupTitleHeight, out float sourY, out float destY, out float sourX, out float destX);

            // A missing or "down" motion reverses the direction, so the title returns to its
            // resting Y and its x offset eases back to 0.
            if (groupName.GroupNameMotion.motionName == null || groupName.GroupNameMotion.motionName == "down" )
            {
                (sourY, destY) = (destY, sourY);
                sourX = destX;
                destX = 0;
            }

            if (progress <= 0.0f)
            {
                newX = sourX;
                newY = sourY;
                needUpdate = true;
            }
            else if (progress >= 1.0f)
            {
                newX = destX;
                newY = destY;
            }
            else
            {
                newX = CurveFunction.CalculateCurrentFloatFixed(sourX, destX, progress, CurveType.Normal);
                newY = CurveFunction.CalculateCurrentFloatFixed(sourY, destY, progress, CurveType.Normal);
                needUpdate = true;
            }

            // The title is pinned at the leading padding while fixed focus sits in its group, or
            // when there is only one group.
            bool isFixedPositionX = (FixedFocus && (focusedItem?.GroupIndex == item.GroupIndex)) ||
                                     RENDER.GroupItems.Count == 1;

            float adjustedPosXGroupName = GetGroupNamePositionX(groupName, isFixedPositionX);

            float finalXposition = adjustedPosXGroupName;
            float alpha = 1.0f;

            if (FixedFocus)
            {
                alpha = GetGroupTitleOpacitiyForPosition(groupName, focusedItem);
            }

            // With pushback across several groups, delta is how far the group's first item is
            // currently displaced from its layout x, and titles that follow the push move with it.
            // The result is never placed before the pinned position.
            if (PushbackEnabled && RENDER.GroupItems.Count > 1)
            {
                float delta = item.ItemRect.curr.X - item.ItemRect.X;

                if (focusedItem != null && (((!(isFixedPositionX || focusedItem.GroupIndex == item.GroupIndex))) || FixedFocus))
                {
                    finalXposition += delta;
                    if (focusedItem.ItemIndex == 0)
                        finalXposition -= newX;
                }

                if ((base.UIDirection == Tizen.TV.FLUX.UIDirection.LTR) ? (finalXposition < adjustedPosXGroupName) : (finalXposition > adjustedPosXGroupName))
                {
                    finalXposition = adjustedPosXGroupName;
                }
                // For push
                groupName.ItemRect.curr.X = delta;
            }
            vCalculatePos.X = finalXposition;
            vCalculatePos.Y = newY;
            vCalculatePos.Z = 0f;
            renderCore?.UpdateComponentProperty(groupName.GroupNameComponentID, vCalculatePos, null, 1.0f, alpha);
        }

        /// <summary>
        /// Only fixed focus with more than one group fades titles. In gesture mode (LTR), a title
        /// fades as the next group's left edge moves from padding + titleWidth to padding. For
        /// example, padding 60 and width 200 give start 260 and end 60, so a next group at 160
        /// yields 1 - (-100 / -200) = 0.5. RTL mirrors this against containerRight.
        /// </summary>
        private float GetGroupTitleOpacitiyForPosition(ScrollableItem groupName, ScrollableItem curFocusedItem)
        {
            if (!FixedFocus || RENDER.GroupItems.Count == 1)
            {
                return normalOpacity;
            }

            float alpha = normalOpacity;

            if (GestureScrollMode)
            {
                if (base.UIDirection == Tizen.TV.FLUX.UIDirection.LTR)
                {
                    float newPosX = (groupName.ItemRect.X + groupName.ItemRect.Width + renderCore.scrollPosition.curr);
                    if (newPosX < containerLeft)
                    {
                        alpha = 0;
                    }
                    else
                    {
                        if (RENDER.GroupItems.TryGetValue(groupName.GroupIndex + 1, out ScrollableItem nextGroup))
                        {
                            float nextGroupX = (nextGroup.ItemRect.X + renderCore.scrollPosition.curr);
                            float startX = ListPadding.Left + groupName.groupTitleWidth;
                            float endX = ListPadding.Left;

                            float fullLength = endX - startX;

                            float diffLength = nextGroupX - startX;
                            float percentage = diffLength / fullLength;

                            alpha = 1.0f - percentage;
                        }
                    }
                }
                else
                {
                    float newPosX = (groupName.ItemRect.X + renderCore.scrollPosition.curr);
                    int contentW = containerRight;
                    if (newPosX > contentW)
                    {
                        alpha = 0;
                    }
                    else
                    {
                        if (RENDER.GroupItems.TryGetValue(groupName.GroupIndex + 1, out ScrollableItem nextGroup))
                        {
                            float nextGroupX = (nextGroup.ItemRect.X + nextGroup.ItemRect.Width + renderCore.scrollPosition.curr);
                            float startX = contentW - groupName.groupTitleWidth;
                            float endX = contentW;

                            float fullLength = endX - startX;

                            float diffLength = nextGroupX - startX;
                            float percentage = diffLength / fullLength;

                            alpha = 1.0f - percentage;
                        }
                    }
                }

                return alpha;
            }

            if(curFocusedItem == null)       //entrance
            {
                return normalOpacity;
            }

            // Titles of earlier groups fade three times faster than the "down" motion (progress
            // 0.2 gives 0.4), floored at 0, then stay hidden.
            if (groupName.GroupIndex < curFocusedItem.GroupIndex)
            {
                if (groupName.GroupNameMotion.FlagDone() == false && groupName.GroupNameMotion.motionName == "down")
                {
                    float progress = CurveFunction.CurrentProgress(ref groupName.GroupNameMotion);
                    alpha = 1.0f - (progress * 3.0f);
                    if (alpha < 0) alpha = 0;
                }
                else
                {
                    alpha = 0;
                }
            }
            else if (groupName.GroupIndex == curFocusedItem.GroupIndex)
            {
                // When moving backward into this group, its title fades in with its motion
                // progress.
                if ((CurrentFocusIndex < PreviousFocusIndex) && groupName.GroupNameMotion.motionName != "down")
                {
                    alpha = CurveFunction.CurrentProgress(ref groupName.GroupNameMotion);
                }
            }
            else if (groupName.GroupIndex == curFocusedItem.GroupIndex + 1)
            {
                if (groupName.GroupNameMotion.motionName == "down")
                {
                    alpha = 1.0f;
                }
            }
            return alpha;
        }

        /// <summary>
        /// Screen x of a group title. LTR starts at the group's left edge plus the current scroll
        /// and is clamped to ListPadding.Left when pinned, or also when FixedFocus is on. RTL
        /// aligns the title's right edge with the group's right edge and clamps it to
        /// containerRight - ListPadding.Left - titleWidth.
        /// </summary>
        private float GetGroupNamePositionX(ScrollableItem groupName, bool isFixedPositionX)
        {
            float adjustedPosXGroupName = 0.0f;

            if (base.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                float startX = groupName.ItemRect.X + groupName.ItemRect.Width - groupName.groupTitleWidth + renderCore.scrollPosition.curr;
                int contentRight = containerRight - ListPadding.Left - groupName.groupTitleWidth;
                if (isFixedPositionX)
                {
                    adjustedPosXGroupName = startX > contentRight ? contentRight : startX;
                }
                else
                {
                    adjustedPosXGroupName = (FixedFocus && contentRight < startX) ? contentRight : startX;
                }
            }
            else
            {
                float startX = groupName.ItemRect.X + renderCore.scrollPosition.curr;
                if (isFixedPositionX)
                {
                    adjustedPosXGroupName = startX < ListPadding.Left ? ListPadding.Left : startX;
                }
                else
                {
                    adjustedPosXGroupName = (FixedFocus && (startX < ListPadding.Left)) ? ListPadding.Left : startX;
                }
            }

            return adjustedPosXGroupName;
        }

        /// <summary>
        /// Out values are the title's rest and raised offsets. Y uses the constant FocusedScale,
        /// and X uses the reference item's dest scale: width 400 at scale 1.4 gives destX -80. In
        /// edit mode the focused item is the reference instead of the group's first item.
        /// </summary>
        private void GetGroupNameScalePosition(ScrollableItem item, int groupTitleHeight,
                                       out float sourY, out float destY,
                                       out float sourX, out float destX)
        {
            ScrollableItem focus = null;
            if (inEditMode)
            {
                focus = RENDER.Items.ElementAtOrDefault(CurrentFocusIndex);
            }

            if (focus == null)
            {
                focus = item;
            }

            sourY = ListPadding.Top - groupTitleHeight - titleGapPixel;
            destY = (ListPadding.Top - groupTitleHeight - titleGapPixel) - ((focus.ItemRect.Height * (FocusedScale - 1)) / 2.0f);
            sourX = 0.0f;
            destX = -(focus.ItemRect.Width * (focus.ItemRect.dest.Scale - 1) / 2.0f);
        }

        /// <summary>
        /// Centres a divider in the gap after a group. With the defaults (gap 70, divider 20, extra
        /// group gap 50), LTR places it at right + 35 - 10 + 25 = right + 50. That centres 20
        /// pixels inside the 120-pixel gap that RearrangeItemList leaves between groups. RTL
        /// mirrors this from the group's left edge. Integer division truncates odd values.
        /// </summary>
        private void CalculateDividerPosition(int groupIndex, ScrollableItem groupItem)
        {
            float adjustedXPosition = 0.0f;

            if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                adjustedXPosition = groupItem.ItemRect.X - ((listGapPixel / 2) + (dividerWidth / 2) + (divideGapPixel / 2));
                if (inEditMode && (groupIndex >= editModeGroupIndex)) adjustedXPosition -= editModeGap;
            }
            else
            {
                adjustedXPosition = groupItem.ItemRect.X + groupItem.ItemRect.Width + (listGapPixel / 2) - (dividerWidth / 2) + (divideGapPixel / 2);
                if (inEditMode && (groupIndex >= editModeGroupIndex)) adjustedXPosition += editModeGap;
            }

            // With pushback, dividers of the focused group and later groups follow the next
            // group's push delta, which CalculateGroupNamePosition stores in that group's curr.X.
            if (PushbackEnabled)
            {
                bool hasNextGroup = RENDER.GroupItems.TryGetValue(groupIndex + 1, out ScrollableItem nextGroup) && nextGroup != null;

                ScrollableItem focus = RENDER.Items.ElementAtOrDefault(CurrentFocusIndex);
                if (hasNextGroup && focus != null && groupIndex >= focus.GroupIndex)
                {
                    float delta = nextGroup.ItemRect.curr.X;
                    adjustedXPosition += delta;
                }
            }

            vCalculatePos.X = adjustedXPosition;
            vCalculatePos.Y = groupItem.ItemRect.Y;
            vCalculatePos.Z = 0f;
            renderCore?.UpdateComponentProperty(groupItem.groupDividerID, vCalculatePos, null, 1.0f, 1.0f);
        }

        /// <summary>
        /// Recomputes dest positions and scale motions after a focus or layout change. It returns
        /// when this focus index was already handled and no focus change is pending, or when the
        /// index is past the end. The full pass runs with pushback, while entering or leaving edit
        /// mode, or during a morph. Otherwise only the scale motions change and items keep their
        /// layout x.
        /// </summary>
        private void UpdateItemDestination(int focusIndex, bool? flagFocus)
        {
            if ((MotionUpIndex == focusIndex && !focusChanged) || focusIndex >= RENDER.Items.Count)
            {
                FluxExLogger.DebugP("RETURN FocusIndex : [%d1] FocusChanged [%s1] ItemCount [%d2]",
                    focusIndex, RENDER.Items.Count, s1: FocusChanged ? "TRUE" : "FALSE");

                return;
            }

            if (!(!PushbackEnabled && !inEditMode && !outEditMode) || onGoingMorphing)
            {
                float newDestPosition = 0.0f;
                float calcDest = 0.0f;
                int index = 0;
                // Items before the focused one keep calcDest 0, so they return to their layout X.
                // The focused item moves by half the extra width and every later item by all of
                // it. For example, LTR Width 300 and ScaledWidth 420 give adjust 120: focus X +
                // 60, later items X + 120.
                foreach (ScrollableItem item in RENDER.Items)
                {
                    if (item != null)
                    {
                    NListItemRect destItem = item.ItemRect;

                    // Animation restarts from where each item is now, so an interrupted shift
                    // continues smoothly.
                    item.ItemRect.sour.X = item.ItemRect.curr.X;
                    item.ItemRect.sour.Width = item.ItemRect.curr.Width;

                    // The focused item gets the offset only while focus is held or edit mode is
                    // being prepared. Otherwise every item, including the focused one, goes back
                    // to calcDest 0.
                    if ((flagFocus == true || preEditMode == true) && index == focusIndex)
                    {
                        FluxExLogger.DebugP("RETURN FocusIndex [%d1] UID [%d2] inEditMode[%s1] editModeExit[%s2]",
                        focusIndex, item.UID, s1: inEditMode ? "TRUE" : "FALSE", s2: outEditMode ? "TRUE" : "FALSE");
                        float adjustDest = 0.0f;
                        if (inEditMode || outEditMode)
                        {
                            newDestPosition += editModeGap;
                        }
                        float ogAddon = 0f;
                        // A morphing item adds its coming width change, so items after it make
                        // room for the new width.
                        if (item.ongoingMorphing)
                        {
                            ogAddon = (destItem.dest.Width - destItem.Width);
                        }
                        if (PushbackEnabled)
                        {
                            float adjust = 0f;
                            if (item.ongoingMorphing)
                            {
                                adjust = destItem.ScaledDestWidth - destItem.dest.Width;
                            }
                            else
                            {
                                adjust = destItem.ScaledWidth - destItem.Width;
                            }

                            newDestPosition += adjust;

                            if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
                            {
                                calcDest = -(newDestPosition + ogAddon);
                                adjustDest = -(newDestPosition / 2.0f + ogAddon);
                            }
                            else
                            {
                                adjustDest = newDestPosition / 2.0f;
                                calcDest = newDestPosition + ogAddon;
                            }
                        }
                        else if (item.ongoingMorphing)
                        {
                            newDestPosition += ogAddon;
                            if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
                            {
                                calcDest = -(newDestPosition);
                                adjustDest = calcDest;
                            }
                            else
                            {
                                calcDest = newDestPosition;
                            }
                        }
                        else
                        {
                            calcDest = newDestPosition;
                            adjustDest = newDestPosition / 2.0f;
                        }

                        item.ItemRect.dest.X = item.ItemRect.X + adjustDest;

                        item.ItemRect.DestCenter(ref followingFocusPos);
                        this.focusPosChanged = true;
                        FluxExLogger.DebugP("[%s1]-item[%d1] CHANGE followingView PosX [%d2] ",
                            item.LinearIndex, (int)this.followingFocusPos.X, s1: Name);

                        BindFocusMotion(item, focusIndex);
                    }
                    else
                    {
                        item.ItemRect.dest.X = item.ItemRect.X + calcDest;
                        // A morphing item reached outside the focus branch commits its target
                        // width to dest and ends the morph, so the next pass leaves the full path.
                        if(item.ongoingMorphing)
                        {
                            item.ItemRect.dest.Width = item.ItemRect.Width;
                            item.ongoingMorphing = false;
                            onGoingMorphing = false;
                        }
                    }
                }
                    index++;
                }
                // Kept for GetFinalDestination, so the range accounts for how far later items were
                // pushed.
                PushbackDelta = calcDest;

                if (flagFocus == false && MotionUpIndex >= 0)
                {
                    ScrollableItem itemD = RENDER.Items.ElementAtOrDefault(MotionUpIndex);
                    if (itemD == null)
                    {
                        FluxExLogger.ErrorP("[%s1] MotionUpIndex[%d1] is not in RENER.Items count[%d2]", MotionUpIndex, RENDER.Items.Count, s1: Name);
                    }
                    else
                    {
                        UnbindFocusMotion(itemD, preEditMode);
                    }
                }

                // outEditMode lasts for a single pass: the exit layout is applied once and the
                // shift motion restarts.
                outEditMode = false;
                shiftMotionRatio.SetDuration(FocusDuration, CurveType.Basic);
            }
            else
            {
                // Lightweight path with no x shifts: only scale motions and the follower position
                // change.
                if (flagFocus == true)
                {
                    ScrollableItem item = RENDER.Items.ElementAtOrDefault(focusIndex);
                    if (item == null)
                    {
                        FluxExLogger.ErrorP("[%s1] focusIndex[%d1] is not in RENER.Items count[%d2]", focusIndex, RENDER.Items.Count, s1: Name);
                    }
                    else
                    {
                        item.ItemRect.DestCenter(ref followingFocusPos);
                        this.focusPosChanged = true;
                        FluxExLogger.DebugP("[%s1]-item[%d1] CHANGE followingView PosX [%d2] ",
                            item.LinearIndex, (int)this.followingFocusPos.X, s1: Name);
                        BindFocusMotion(item, focusIndex);
                    }
                }
                else if ((flagFocus == false) && (MotionUpIndex >= 0))
                {
                    ScrollableItem prevfocus = RENDER.Items.ElementAtOrDefault(MotionUpIndex);
                    if (prevfocus == null)
                    {
                        FluxExLogger.ErrorP("[%s1] MotionUpIndex[%d1] is not in RENER.Items count[%d2]", MotionUpIndex, RENDER.Items.Count, s1: Name);
                    }
                    else
                    {
                        prevfocus.ItemRect.DestCenter(ref followingFocusPos);
                        this.focusPosChanged = true;
                        FluxExLogger.DebugP("[%s1]-item[%d1] CHANGE followingView PosX [%d2] ",
                            prevfocus.LinearIndex, (int)this.followingFocusPos.X, s1: Name);
                        UnbindFocusMotion(prevfocus, false);
                    }
                }
            }

            // Remembering the index lets the early return skip repeated passes for the same focus
            // until another change arrives.
            MotionUpIndex = focusIndex;
            needUpdate = true;
            focusChanged = false;
        }

        /// <summary>
        /// Starts an "up" scale toward ItemFocusScale from the current scale, unless the item is
        /// already there or already rising. The group title is handled next. Then the previously
        /// raised item, when it differs, starts a "down" motion to 1.0 from wherever its scale is.
        /// </summary>
        private void BindFocusMotion(ScrollableItem item, int focusIndex)
        {
            if (item.ItemRect.curr.Scale != item.ItemRect.ItemFocusScale)
            {
                if (item.FocusMotion.motionName != "up")
                {
                    item.ItemRect.sour.Scale = item.ItemRect.curr.Scale;
                    item.ItemRect.dest.Scale = item.ItemRect.ItemFocusScale;
                    item.FocusMotion.SetDuration(FocusDuration, CurveType.FocusIn);
                    item.FocusMotion.motionName = "up";
                    FluxExLogger.DebugP("MOTION UP sour[%f1] , dest[%f2]", f1: item.ItemRect.sour.Scale, f2: item.ItemRect.dest.Scale);
                }
            }

            BindGroupNameFocusMotion(item.GroupIndex, focusIndex);
            if (MotionUpIndex >= 0 &&
                MotionUpIndex != focusIndex)
            {
                ScrollableItem prevItem = RENDER.Items.ElementAtOrDefault(MotionUpIndex);
                if (prevItem == null) return;

                if (prevItem.ItemRect.dest.Scale != 1.0f)
                {
                    if (prevItem.FocusMotion.motionName != "down")
                    {
                        prevItem.ItemRect.sour.Scale = prevItem.ItemRect.curr.Scale;
                        prevItem.ItemRect.dest.Scale = 1.0f;
                        prevItem.FocusMotion.SetDuration(FocusDuration, CurveType.FocusOut);
                        prevItem.FocusMotion.motionName = "down";
                        FluxExLogger.DebugP("MOTION DOWN sour[%f1] , dest[%f2]", f1: item.ItemRect.sour.Scale, f2: item.ItemRect.dest.Scale);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the focused group's title "up" when it is bound and CheckGroupNameMoveUp says it
        /// should rise. The previous focus's group title goes "down" when focus left that group or
        /// this title should not rise.
        /// </summary>
        private void BindGroupNameFocusMotion(int groupIndex, int focusIndex)
        {
            ScrollableItem groupItem = RENDER.GroupItems[groupIndex];
            bool flagMoveDir = (groupItem.GroupNameComponentID != 0) ? CheckGroupNameMoveUp(focusIndex, groupItem) : false;

            // New focus GroupName is not showing yet. Or New focus group move to Up
            if (groupItem.GroupNameMotion.motionName != "up" && flagMoveDir)
            {
                groupItem.GroupNameMotion.SetDuration(FocusDuration, CurveType.Normal);
                groupItem.GroupNameMotion.motionName = "up";
            }

            if (MotionUpIndex >= 0 && MotionUpIndex != focusIndex)
            {
                ScrollableItem prevItem = RENDER.Items.ElementAtOrDefault(MotionUpIndex);
                if (prevItem == null)
                {
                    return;
                }

                if (RENDER.GroupItems.TryGetValue(prevItem.GroupIndex, out ScrollableItem item) == true)
                {
                    if (prevItem.GroupIndex != groupIndex || !flagMoveDir)
                    {
                        if (item.GroupNameMotion.motionName != "down")
                        {
                            item.GroupNameMotion.SetDuration(FocusDuration, CurveType.Normal);
                            item.GroupNameMotion.motionName = "down";
                            FluxExLogger.DebugP("GroupNameMotion down");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a title must rise to clear the focused item. With FixedFocus, that is
        /// whenever focus is in the group; in gesture mode, never. Otherwise, LTR checks whether
        /// the title's right end overlaps the item's scaled left edge, and RTL whether the item's
        /// right edge passes the title's left.
        /// </summary>
        private bool CheckGroupNameMoveUp(int focusIndex, ScrollableItem groupItem)
        {
            if (GestureScrollMode)
            {
                return false;
            }

            ScrollableItem focus = RENDER.Items.ElementAtOrDefault(focusIndex);
            if (focus == null)
            {
                return false;
            }

            if (fixedFocus)
            {
                return (focus.GroupIndex == groupItem.GroupIndex);
            }

            float adjustedPosXGroupName = GetGroupNamePositionX(groupItem, (RENDER.GroupItems.Count == 1));
            float right = adjustedPosXGroupName + groupItem.groupTitleWidth;
            float posX = focus.ItemRect.ScaledX + renderCore.scrollPosition.curr;
            float rightList = posX + focus.ItemRect.Width;

            return base.UIDirection == Tizen.TV.FLUX.UIDirection.LTR ? right > posX : rightList > adjustedPosXGroupName;
        }

        /// <summary>
        /// Shrinks an item back from focus. bSelect uses EditModeSelectedScale and the
        /// "selected_down" name. The group-title checks index RENDER.Items with MotionUpIndex, so
        /// both callers reach it only when that index is 0 or more.
        /// </summary>
        private void UnbindFocusMotion(ScrollableItem item, bool bSelect = false)
        {
            if (item.ItemRect.dest.Scale != 1.0f)
            {
                if (item.FocusMotion.motionName != "down")
                {
                    item.ItemRect.sour.Scale = item.ItemRect.curr.Scale;
                    item.ItemRect.dest.Scale = (bSelect) ?  EditModeSelectedScale : 1.0f;
                    item.FocusMotion.SetDuration(FocusDuration,CurveType.FocusOut);
                    item.FocusMotion.motionName = (bSelect) ? "selected_down" : "down";
                    FluxExLogger.DebugP("MOTION DOWN sour[%f1] , dest[%f2]", f1: item.ItemRect.sour.Scale, f2: item.ItemRect.dest.Scale);
                }
            }

            if (item.GroupNameMotion.motionName != "down")
            {
                if (RENDER.Items[MotionUpIndex].GroupIndex != item.GroupIndex)
                {
                    item.GroupNameMotion.SetDuration(FocusDuration, CurveType.FocusOut);
                    item.GroupNameMotion.motionName = "down";
                    FluxExLogger.DebugP("GroupNameMotion down");
                }
            }

            if (RENDER.GroupItems[item.GroupIndex].GroupNameMotion.motionName != "down")
            {
                if (RENDER.Items[MotionUpIndex].GroupIndex == item.GroupIndex)
                {
                    RENDER.GroupItems[item.GroupIndex].GroupNameMotion.SetDuration(FocusDuration, CurveType.FocusOut);
                    RENDER.GroupItems[item.GroupIndex].GroupNameMotion.motionName = "down";
                }
            }
        }

        /// <summary>
        /// Per-frame push of animated geometry to components, plus the bind and unbind bookkeeping.
        /// An unfinished scroll animation forces a pass, because scrolling moves items in and out
        /// of the bind margin.
        /// </summary>
        private void UpdateItemPos(int focusIndex)
        {
            if (renderCore == null)
            {
                return;
            }

            if (renderCore.scrollPosition.ratio.FlagDone() == false)
            {
                FluxExLogger.DebugP("scrollPosition.ratio is FALSE make needUpdate true");
                needUpdate = true;
            }

            if (needUpdate == false)
            {
                return;
            }

            // Cleared before the work; calculations and failed component updates below raise it
            // again when another frame is needed.
            needUpdate = false;


            if (RENDER.Items.Count <= 0)
            {
                FluxExLogger.DebugP("[%s1] RENDER.Items.Count is zero return false", s1: Name);
                return;
            }

            // The follower move is retried on every pass until UpdatePosition reports success.
            if (focusPosChanged)
            {
                bool result = renderCore.UpdatePosition(this.FollowComponentID,this.followingFocusPos);
                if (result)
                {
                    focusPosChanged = false;
                    FluxExLogger.DebugP("[%s1] UPDATE followingView PosX [%d1] ",
                        (int) this.followingFocusPos.X, s1: Name);
                }
            }

            // outCount is raised only for non-null slots, so it equals the linear index while no
            // null slot precedes the item. It is compared with focusIndex to keep the focused item
            // bound and undimmed.
            int outCount = 0;

            float shiftProgress = CurveFunction.CurrentProgress(ref shiftMotionRatio);

            FluxExLogger.DebugP("[%s1] shiftProgress [%f1]", s1: Name, f1: shiftProgress);

            int index = 0;
            while (index < RENDER.Items.Count)
            {
                ScrollableItem item = RENDER.Items.ElementAtOrDefault(index);
                if (item == null)
                {
                    index++;
                    continue;
                }

                // Items without a component skip the animation and jump straight to their
                // destination x and width.
                if (item.ComponentID == 0)
                {
                    item.ItemRect.sour.X = item.ItemRect.curr.X = item.ItemRect.dest.X;
                    item.ItemRect.sour.Width = item.ItemRect.curr.Width = item.ItemRect.dest.Width;
                }
                else
                {
                    CalculateX(item, shiftProgress);
                    CalculateWidth(item, shiftProgress);
                }
                CalculateScale(item);
                CalculateGroupNamePosition(item);

                ScrollableItem dest = RENDER.Items.ElementAtOrDefault(item.LinearIndex + 1);
                if (item.ComponentID != 0)
                {
                    bool isOut = OutWindow(item.ItemRect.curr.X, item.ItemRect.Width);
                    // A bound item far outside the view releases its component, unless it is
                    // focused or recycling is off. Its divider id is cleared with it, and the
                    // owner is told to unbind through a MainEvent.
                    if (isOut && outCount != focusIndex && useLocalRecycler)
                    {
                        item.ComponentID = 0;

                        // Inform Need Delete
                        item.groupDividerID = 0;

                        FluxExLogger.InfoP("%s1 Request UnbindComponent UID:%d1", item.UID, s1: Name);

                        MainEvent me = new MainEvent(RENDER.renderUID, MainEvent.EType.UNBIND_COMPONENT, item.UID);
                        SendEvent(me);
                    }
                    else
                    {
                        posVector.X = item.ItemRect.curr.X;
                        posVector.Y = item.ItemRect.Y;
                        posVector.Z = 0f;

                        sizeVector.Width = item.ItemRect.curr.Width;
                        sizeVector.Height = item.ItemRect.Height;

                        float opacity = normalOpacity;
                        // Edit mode dims items outside the start-end range, except the focused
                        // one. For example, start 3, end 7 and opacity 0.3 dim item 2 and leave
                        // item 5 at 1.0.
                        if ((inEditMode || preEditMode) && focusIndex != outCount && editModeStartIndex != -1 && editModeEndIndex != -1)
                        {
                            if (editModeStartIndex > outCount || outCount > editModeEndIndex)
                                opacity = editModeOpacity;
                        }
                        // A failed property update sets needUpdate, so the same values are sent
                        // again next frame.
                        if (!renderCore.UpdateComponentProperty(item.ComponentID, posVector, sizeVector, item.ItemRect.curr.Scale, opacity))
                        {
                            needUpdate = true;
                        }
                    }
                }

                if (item.ComponentID == 0)
                {
                    item.ItemRect.curr.X = item.ItemRect.dest.X;
                    // Unbound items far to the right are skipped without logging or a request.
                    if (item.ItemRect.curr.X + renderCore.scrollPosition.curr >= containerRight + BufferSize)
                    {
                        FluxExLogger.InfoP("[%s1] ANIMATION UID: [%d1] IGNORE!00", item.UID, s1: Name);
                        outCount++;
                        index++;
                        continue;
                    }
                    FluxExLogger.DebugP("[%s1] ANIMATION UID:[%d1] , ItemRect current[%f1,%f2,%f3,%f4]",
                        item.UID, s1: Name, f1: item.ItemRect.curr.X, f2: item.ItemRect.Y, f3: item.ItemRect.Width, f4: item.ItemRect.Height);
                    if (((containerLeft - BufferSize) < (item.ItemRect.curr.X + item.ItemRect.Width + renderCore.scrollPosition.curr)) &&
                        ((item.ItemRect.curr.X + renderCore.scrollPosition.curr) < containerRight + BufferSize))
                    {
                        // it is visible, so make a BindComponent event
                        if (item.requestBindComponent == false)
                        {
                            int itemUID = item.UID;
                            FluxExLogger.InfoP("[%s1] Request BindComponent uid [%d1]", item.UID, s1: Name);
                            item.requestBindComponent = true;

                            bool hasGroupChanged = false;
                            if (dest != null && (dest.GroupIndex != item.GroupIndex))
                            {
                                hasGroupChanged = true;
                            }

                            MainEvent me = new MainEvent(RENDER.renderUID, MainEvent.EType.BIND_COMPONENT,
                                                                itemUID, (int)item.ItemRect.curr.X,
                                                                item.ItemRect.Y, item.ItemRect.curr.Scale, hasGroupChanged);
                            SendEvent(me);
                        }
                        else
                        {
                            FluxExLogger.InfoP("[%s1] ANIMATION UID: [%d1] IGNORE! 11" , item.UID, s1: Name);
                        }
                    }
                    else
                    {
                        FluxExLogger.InfoP("[%s1] ANIMATION UID: [%d1] IGNORE! 22" , item.UID, s1: Name);
                        // A bind was requested but the item left the margin before it completed,
                        // so the request is cancelled with an unbind.
                        if ((item.requestBindComponent && useLocalRecycler) == true)
                        {
                            item.requestBindComponent = false;
                            item.ComponentID = 0;

                            FluxExLogger.InfoP("[%s1] Need UnbindComponent. Request UnbindComponent [%d1] " , item.UID, s1: Name);

                            MainEvent me = new MainEvent(RENDER.renderUID, MainEvent.EType.UNBIND_COMPONENT, item.UID);
                            SendEvent(me);
                        }
                    }
                }
                outCount++;
            index++;
            }

            // Dividers and group-title binding are handled after all items, so they use this
            // frame's item positions.
            foreach (var value in RENDER.GroupItems)
            {
                int groupIndex = value.Key;
                ScrollableItem groupItem = value.Value;
                if (groupItem == null)
                {
                    continue;
                }

                CalculateDividerPosition(groupIndex, groupItem);
                CheckGroupNameInOut(groupIndex, groupItem);
            }
        }

        /// <summary>
        /// Binds a group's title when the group enters the margin and unbinds it when the group
        /// leaves. A single group draws no title. A pinned title of the focused group under
        /// FixedFocus stays bound even when its group is out.
        /// </summary>
        private void CheckGroupNameInOut(int groupIndex, ScrollableItem groupItem)
        {
            if (groupItem == null)
                return;
            if(RENDER.GroupItems.Count <= 1)    // Do not draw groupName.
                return;

            bool isOut = OutWindow(groupItem.ItemRect.X, groupItem.ItemRect.Width);

            ScrollableItem cur_focused_item = RENDER.Items.ElementAtOrDefault(CurrentFocusIndex);
            if (isOut == false && groupItem.GroupNameComponentID == 0 && (groupItem.requestBindComponent == false))
            {
                FluxLogger.DebugP("SendEvent BIND_GROUPNAME comp:%d1 groupIndex:%d2",groupItem.GroupNameComponentID,groupIndex);
                groupItem.requestBindComponent = true;
                SendEvent(new MainEvent(RENDER.renderUID, MainEvent.EType.BIND_GROUPNAME) { groupIndex = groupItem.GroupIndex });
            } else
            if (isOut == true && groupItem.GroupNameComponentID != 0)
            {
                if (FixedFocus && cur_focused_item != null && groupIndex == cur_focused_item.GroupIndex)
                {
                    return;
                }

                FluxLogger.DebugP("SendEvent UNBIND_GROUPNAME comp:%d1 groupIndex:%d2",groupItem.GroupNameComponentID,groupIndex);
                groupItem.GroupNameComponentID = 0;
                groupItem.requestBindComponent = false;
                SendEvent(new MainEvent(RENDER.renderUID, MainEvent.EType.UNBIND_GROUPNAME, (int)groupItem.GroupNameComponentID) { groupIndex = groupIndex });
            }
        }

        /// <summary>
        /// Runs when the scroll lands and reports the focused item's group and item index.
        /// </summary>
        private void LandingFinished()
        {
            ScrollableItem current = RENDER.Items.ElementAtOrDefault(CurrentFocusIndex);
            if (current != null)
            {
                SendEvent(new MainEvent(RENDER.renderUID, MainEvent.EType.LANDING_FINISH, current.GroupIndex, current.ItemIndex));
            }
        }

        /// <summary>
        /// Each MainEvent is stamped with the next shared sequence number, handed over through
        /// PutEventAction, and followed by one low-priority EventManager call to
        /// ProcessEventAction, so each event schedules its own processing call.
        /// </summary>
        private void SendEvent(MainEvent e)
        {
            inc++;
            e.inc = inc;
            PutEventAction?.Invoke(e);
            FluxExLogger.DebugP("Send Event >> ");
            EventManager.Send<EventManager.Object>((obj) => { ProcessEventAction?.Invoke(); }, null, EventManager.Priority.Low);
        }

        /// <summary>
        /// Recomputes x for items from checkLinearIndex to the end, renumbers them, and rebuilds
        /// group and page rectangles. LTR: left = previous right + listGapPixel, plus
        /// divideGapPixel at a group boundary, so previous right 500 gives 570, or 620 across
        /// groups. RTL: left = previous left - (gaps + own width).
        /// </summary>
        private void RearrangeItemList(int checkLinearIndex, int requestGroupIndex, int requestItemIndex,
            float diffWidth = 0, bool enableMotion = true)
        {
            if (checkLinearIndex < 0 || checkLinearIndex >= RENDER.Items.Count)
            {
                return;
            }

            FluxExLogger.DebugP("[%s1] Rearrange START linear[%d1] GROUP[%d2] ITEM[%d3] enableMotion[%s2]",
                checkLinearIndex, requestGroupIndex, requestItemIndex, s1: Name, s2: enableMotion ? "TRUE" : "FALSE");

            ScrollableItem prev = RENDER.Items.ElementAtOrDefault(checkLinearIndex);
            int i = checkLinearIndex;
            int newItemIndex = requestItemIndex;
            int newGroupIndex = requestGroupIndex;
            float maxHeight = (prev == null) ? 0 : prev.ItemRect.Height;
            int left = ListPadding.Left;
            if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                // In RTL the first item's right edge sits at -ListPadding.Right, so the content
                // grows leftward from the baseline.
                if (checkLinearIndex == 0)
                {
                    left = -ListPadding.Right - prev.ItemRect.Width;
                }
            }

            while (i < RENDER.Items.Count)
            {
                bool groupChanged = false;
                ScrollableItem curr = RENDER.Items.ElementAtOrDefault(i);
                if (curr == null)
                {
                    FluxExLogger.DebugP("[%d1] curr is null", ID);
                    i++;
                    continue;
                }

                if (i != 0)
                {
                    prev = RENDER.Items.ElementAtOrDefault(i - 1);

                    int prevIndex = prev.GroupIndex;
                    int currIndex = curr.GroupIndex;

                    int divderGapPixel = 0;
                    if (prevIndex != currIndex)
                    {
                        divderGapPixel = divideGapPixel;
                        groupChanged = true;

                        // On entering a new group, item numbering restarts at 0 for that group.
                        if (newGroupIndex != currIndex) // change group
                        {
                            newGroupIndex = currIndex;
                            newItemIndex = 0;
                        }
                    }
                    if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
                    {
                        left = prev.ItemRect.Left() - (listGapPixel + divderGapPixel + curr.ItemRect.Width);
                    }
                    else
                    {
                        left = prev.ItemRect.Right() + listGapPixel + divderGapPixel;
                    }

                    if (groupChanged)
                    {
                        ScrollableItem prevGroup = GetGroupItem(prevIndex);
                        ScrollableItem currGroup = GetGroupItem(currIndex);

                        // Group 0's rectangle always starts at the first item. In LTR the finished
                        // group's width runs to its last item's right edge, and the new group
                        // starts at this item's left.
                        if (prevGroup.GroupIndex == 0)
                        {
                            ScrollableItem firstItem = RENDER.Items.ElementAtOrDefault(0);
                            if (firstItem != null)
                            {
                                prevGroup.ItemRect.X = firstItem.ItemRect.Left();
                            }
                        }

                        if (uiDirection != Tizen.TV.FLUX.UIDirection.RTL)
                        {
                            prevGroup.ItemRect.SetChanges(null, null, prev.ItemRect.Right() - prevGroup.ItemRect.X, maxHeight);
                            currGroup.ItemRect.SetChanges(left, null, null, null);
                        }
                    }
                }

                // A pure resize shifts neighbours by the width change instead of recomputing them.
                // LTR moves only the items after the resized one, for example +100 each. RTL moves
                // the resized item too, by -diff, so its right edge stays where it was.
                if (diffWidth != 0)
                {
                    if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
                    {
                        FluxExLogger.DebugP("UPDATE DIFF RTL >>>>>>>> item-[%d1] diffWidth [%f1]", curr.LinearIndex, f1: diffWidth);
                        curr.ItemRect.ApplyDiff(-diffWidth, 0.0f);
                    }
                    else
                    {
                        if (i != checkLinearIndex)
                        {
                            FluxExLogger.DebugP("UPDATE DIFF LTR >>>>>>>> item-[%d1] diffWidth [%f1]", curr.LinearIndex, f1: diffWidth);
                            curr.ItemRect.ApplyDiff(diffWidth, 0.0f);
                        }
                    }
                }
                else
                {
                    // With motion, the layout x and destination change while sour keeps the
                    // on-screen x, so CalculateX animates the move. Without motion, SetChanges is
                    // used instead.
                    if (enableMotion)
                    {
                        curr.ItemRect.X = left;
                        curr.ItemRect.dest.X = left;
                        curr.ItemRect.sour.X = curr.ItemRect.curr.X;
                    }
                    else
                    {
                        curr.ItemRect.SetChanges(left, null, null, null);
                    }
                }
                // Keeps MotionUpIndex on the raised item after indices shift.
                if (curr.FocusMotion.motionName == "up")
                {
                    MotionUpIndex = i;
                }

                if (curr.GroupIndex == newGroupIndex)
                {
                    curr.ItemIndex = newItemIndex++;
                }

                // maxHeight is a running maximum over all visited items. It gives the height of
                // each group rectangle and of the page.
                if (curr.ItemRect.Height > maxHeight)
                {
                    maxHeight = curr.ItemRect.Height;
                }

                curr.LinearIndex = i;
                prev = curr;
                i++;
            }

            // The last group's width is closed at the last item. In RTL all group rectangles are
            // instead rebuilt by UpdateGroupRect.
            if (prev != null)
            {
                ScrollableItem GroupItem = GetGroupItem(prev.GroupIndex);
                if (GroupItem != null)
                {
                    if (uiDirection != Tizen.TV.FLUX.UIDirection.RTL)
                    {
                        GroupItem.ItemRect.SetChanges(null, null, (prev.ItemRect.Right() - GroupItem.ItemRect.X), maxHeight);
                    }
                }
            }
            if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                UpdateGroupRect();
            }

            ScrollableItem first = RENDER.Items.ElementAtOrDefault(0);
            UpdatePageRect(first, prev);

            pageRect.SetChanges(null, null, null, maxHeight);

            // The shift motion restarts so items glide to their new layout x.
            shiftMotionRatio.SetDuration(FocusDuration, CurveType.Basic);
        }

        private void NotifyPageWidthChange()
        {
            MainEvent me = new MainEvent(RENDER.renderUID, MainEvent.EType.PAGE_SIZE_CHANGED);
            SendEvent(me);
        }

        /// <summary>
        /// Expects non-null first and last items. LTR spans from the first item's left to the last
        /// item's right. RTL starts at the first item's right and measures leftward to the last
        /// item's left. A width change notifies the owner.
        /// </summary>
        private void UpdatePageRect(ScrollableItem first, ScrollableItem last)
        {
            float oldWidth = pageRect.Width;
            if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                pageRect.InitRect(first.ItemRect.Right(), first.ItemRect.Y, (first.ItemRect.Right() - last.ItemRect.X), 0);
            }
            else
            {
                pageRect.InitRect(first.ItemRect.X, first.ItemRect.Y, (last.ItemRect.Right() - first.ItemRect.X), 0);
            }
            if (pageRect.Width != oldWidth)
            {
                NotifyPageWidthChange();
            }
        }

        /// <summary>
        /// RTL group rectangles. currentPos holds the current group's right edge, starting at
        /// -ListPadding.Right where the first item ends. At each boundary, the finished group spans
        /// from its last item's left to currentPos, and the next group's right edge becomes the
        /// current item's right.
        /// </summary>
        private void UpdateGroupRect()
        {
            int currentPos = -ListPadding.Right;

            ScrollableItem prev = null;
            ScrollableItem curr = null;

            prev = RENDER.Items.ElementAtOrDefault(0);
            float maxHeight = (prev == null) ? 0.0f : prev.ItemRect.Height;

            for (int i = 0; i < RENDER.Items.Count; i++)
            {
                curr = RENDER.Items.ElementAtOrDefault(i);

                if (prev != null && curr != null)
                {
                    if (prev.GroupIndex != curr.GroupIndex)
                    {
                        ScrollableItem currGroup = GetGroupItem(prev.GroupIndex);
                        currGroup.ItemRect.SetChanges(prev.ItemRect.Left(), null, (currentPos - prev.ItemRect.Left()), maxHeight);
                        currentPos = curr.ItemRect.Right();
                    }

                    if (curr.ItemRect.Height > maxHeight)
                    {
                        maxHeight = curr.ItemRect.Height;
                    }
                }

                prev = curr;
            }

            if (prev != null)
            {
                ScrollableItem groupItem = GetGroupItem(prev.GroupIndex);
                groupItem.ItemRect.SetChanges(prev.ItemRect.Left(), null, (currentPos - prev.ItemRect.Left()), maxHeight);
            }
        }

        /// <summary>
        /// Inserts count items at req.linearIndex, or appends them when it equals the count; an
        /// index past the end is rejected. A count of zero or less is treated as 1. New items start
        /// at the leading padding, and RearrangeItemList places them afterwards. focusChanged then
        /// triggers a new destination pass.
        /// </summary>
        private void DoInsert(RenderEvent req)
        {
            int count = req.insert.count;

            FluxExLogger.DebugP("INSERT ITEM %s1 - %d1 insertCount[%d2]",
                req.linearIndex, req.insert.count, s1: Name);

            if (req.linearIndex > RENDER.Items.Count)
            {
                FluxExLogger.ErrorP("Exception !! - req.linearIndex [%d1] is greater than Items.Count [%d2]",
                    req.linearIndex, RENDER.Items.Count);
                return;
            }

            if (count <= 0)
            {
                count = 1;
                FluxExLogger.ErrorP("Exception !! - Insert Count is zero");
            }

            for (int i = 0; i < count; i++)
            {
                ScrollableItem item = new ScrollableItem
                {
                    UID = req.insert.uid[i],
                    GroupIndex = req.indexGroup,
                    ItemIndex = req.indexItem + i,
                    LinearIndex = req.linearIndex + i
                };

                item.ItemRect.ItemFocusScale = FocusedScale;
                if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
                {
                    item.ItemRect.InitRect((-ListPadding.Right - req.insert.width[i]), ListPadding.Top,
                        req.insert.width[i], req.insert.height[i]);
                }
                else
                {
                    item.ItemRect.InitRect(ListPadding.Left, ListPadding.Top,
                       req.insert.width[i], req.insert.height[i]);
                }

                int linearCount = RENDER.Items.Count;
                if (item.LinearIndex == linearCount)
                {
                    RENDER.Items.Add(item);
                }
                else if (item.LinearIndex < linearCount)
                {
                    RENDER.Items.Insert(item.LinearIndex, item);
                }
            }
            focusChanged = true;
        }

        /// <summary>
        /// Removes one item. When the next item is in the same group, it takes over the removed
        /// ItemIndex. With removeGroup, the group's entry is dropped. isDirty always triggers a
        /// destination pass, and pushback also requests one through focusChanged.
        /// </summary>
        private void DoRemove(RenderEvent req)
        {
            int removeLinearIndex = req.linearIndex;

            FluxExLogger.DebugP("ProcessUpdateEvent : %s1, index:%d1, dicItemCount:%d2, removeGroup:%d3",
                removeLinearIndex, RENDER.Items.Count, Convert.ToInt32(req.@remove.removeGroup),
                s1: FluxExLogger.EnumToString(req.requestType));

            ScrollableItem curRemoveItem = RENDER.Items.ElementAtOrDefault(removeLinearIndex);
            if (curRemoveItem == null)
            {
                FluxExLogger.DebugP("RENDER.Items[%d1] is null", removeLinearIndex);
                return;
            }

            RENDER.Items.RemoveAt(removeLinearIndex);
            isDirty = true;

            ScrollableItem newAdjacentItem = RENDER.Items.ElementAtOrDefault(removeLinearIndex);
            if (newAdjacentItem != null)
            {
                if (newAdjacentItem.GroupIndex == curRemoveItem.GroupIndex)
                {
                    newAdjacentItem.ItemIndex = curRemoveItem.ItemIndex;
                }
            }

            if (req.@remove.removeGroup == true && RENDER.GroupItems.TryGetValue(req.indexGroup, out ScrollableItem item))
            {
                item.GroupNameComponentID = 0;
                item.requestBindComponent = false;
                RENDER.GroupItems.Remove(req.indexGroup);
            }

            if (PushbackEnabled)
            {
                focusChanged = true;
            }
        }

        /// <summary>
        /// Moves an item by rotating the slots between from and to. Each shifted item takes the
        /// group, item and linear indices of the slot it moves into, and the moved item takes the
        /// target's. For example, moving 1 to 3 places old 2 and 3 at 1 and 2. The out values are
        /// the lower slot's indices, for RearrangeItemList to start from.
        /// </summary>
        private bool DoMove(RenderEvent req, out int sLinearIndex, out int sGroupIndex, out int sItemIndex)
        {
            int fromIndex = req.move.from;
            int toIndex = req.move.to;

            ScrollableItem toItem = RENDER.Items.ElementAtOrDefault(toIndex);
            ScrollableItem fromItem = RENDER.Items.ElementAtOrDefault(fromIndex);

            if (toItem == null || fromItem == null)
            {
                FluxExLogger.ErrorP("DoMove failed. , MOVE:[%d1]->[%d2] Items.COUNT[%d3]",
                    req.move.from, req.move.to, RENDER.Items.Count, s1: Name);
                sItemIndex = sGroupIndex = sLinearIndex = -1;
                return false;
            }

            int sToGroupIndex = toItem.GroupIndex;
            int sToItemIndex = toItem.ItemIndex;
            int sToLinearIndex = toItem.LinearIndex;

            if (fromIndex < toIndex)
            {
                sLinearIndex = fromItem.LinearIndex;
                sGroupIndex = fromItem.GroupIndex;
                sItemIndex = fromItem.ItemIndex;
                for (int i = fromIndex; i < toIndex; i++)
                {
                    ScrollableItem item = RENDER.Items.ElementAtOrDefault(i + 1);
                    if (item != null)
                    {
                        item.GroupIndex = RENDER.Items[i].GroupIndex;
                        item.ItemIndex = RENDER.Items[i].ItemIndex;
                        item.LinearIndex = RENDER.Items[i].LinearIndex;
                        RENDER.Items[i] = item;
                    }
                }
            }
            else
            {
                sLinearIndex = toItem.LinearIndex;
                sGroupIndex = toItem.GroupIndex;
                sItemIndex = toItem.ItemIndex;
                for (int i = fromIndex; i > toIndex; i--)
                {
                    ScrollableItem item = RENDER.Items.ElementAtOrDefault(i - 1);
                    if (item != null)
                    {
                        item.GroupIndex = RENDER.Items[i].GroupIndex;
                        item.ItemIndex = RENDER.Items[i].ItemIndex;
                        item.LinearIndex = RENDER.Items[i].LinearIndex;
                    }
                    RENDER.Items[i] = item;
                }
            }

            fromItem.GroupIndex = sToGroupIndex;
            fromItem.ItemIndex = sToItemIndex;
            fromItem.LinearIndex = sToLinearIndex;
            RENDER.Items[toIndex] = fromItem;
            focusChanged = true;
            return true;
        }

        /**
            * Check that the Morphing is possible.
            */
        private bool DoMorphing(RenderEvent req)
        {
            // A morph is accepted only for the focused item. Only the target width is stored;
            // UpdateItemDestination makes room for it, and CalculateWidth animates it.
            int linearIndex = req.linearIndex;

            if (linearIndex != CurrentFocusIndex)
            {
                return false;
            }

            int newWidth = req.update.width;

            FluxExLogger.DebugP("Enter MORPHING index[%d1] WH[%d2,%d3]",
                linearIndex, req.update.width, req.update.height);

            ScrollableItem item = RENDER.Items.ElementAtOrDefault(linearIndex);
            item.ItemRect.sour.Width = item.ItemRect.Width;
            item.ItemRect.dest.Width = newWidth;
            onGoingMorphing = true;
            item.ongoingMorphing = true;
            focusChanged = true;
            return true;
        }

        /// <summary>
        /// Finds the item bound to req.update.compId, so only items with a component can be
        /// resized. The first match whose size differs is updated, its group's width grows by
        /// diffW, and true is returned. Height-only changes return true with diffW 0, and the
        /// caller skips re-layout for them.
        /// </summary>
        private bool DoUpdate(RenderEvent req, out int updateLinearIndex, out int groupIndex,
            out int itemIndex, out float outDiffW)
        {
            FluxExLogger.DebugP("Enter UPDATE ComponentID[%d1] WH[%d2,%d3]",
                req.update.compId, req.update.width, req.update.height);

            float diffW = 0;


            foreach (ScrollableItem item in RENDER.Items)
            {
                if(item == null)
                {
                    continue;
                }
                if (item.ComponentID == req.update.compId)
                {
                    if (item.ItemRect.Width != req.update.width || item.ItemRect.Height != req.update.height)
                    {
                        diffW = req.update.width - item.ItemRect.Width;

                        item.ItemRect.SetChanges(null, null, req.update.width, req.update.height);

                        outDiffW = diffW;

                        updateLinearIndex = item.LinearIndex;
                        groupIndex = item.GroupIndex;
                        itemIndex = item.ItemIndex;
                        ScrollableItem groupItem = RENDER.GroupItems[groupIndex];
                        if (groupItem != null)
                        {
                            groupItem.ItemRect.Width = (int)(groupItem.ItemRect.Width + diffW);
                        }

                        FluxExLogger.DebugP("UPDATE index[%d1] diffW[%f1]", item.LinearIndex, f1: diffW);
                        needUpdate = true;
                        if (PushbackEnabled)
                        {
                            focusChanged = true;
                        }
                        return true;
                    }
                }
            }

            outDiffW = 0;
            updateLinearIndex = groupIndex = itemIndex = -1;
            return false;
        }

        /// <summary>
        /// Creates a group entry lazily, at the leading padding with zero size, so layout and bind
        /// handlers can refer to any group index.
        /// </summary>
        private ScrollableItem GetGroupItem(int groupIndex)
        {
            if (RENDER.GroupItems.TryGetValue(groupIndex, out ScrollableItem value) != true)
            {
                RENDER.GroupItems[groupIndex] = new ScrollableItem { GroupIndex = groupIndex };
                int left = (uiDirection == Tizen.TV.FLUX.UIDirection.RTL) ? -ListPadding.Right : ListPadding.Left;
                RENDER.GroupItems[groupIndex].ItemRect.InitRect(left, ListPadding.Top, 0, 0);
            }

            return RENDER.GroupItems[groupIndex];
        }

        /// <summary>
        /// Matched by UID, because the component id is unknown until this event. The pending flag
        /// is cleared, and a repaint is requested even when no item matches.
        /// </summary>
        private void ProcessEventCompleteBindComponent(RenderEvent req)
        {
            FluxExLogger.DebugP("[%s1] ProcessEventCompleteBindComponent uid[%d1], compID[%d2]",
                             req.uid, req.connectComponent.componentId, s1: this.Name);

            ScrollableItem item = RENDER.Items.FirstOrDefault(o => o.UID == req.uid);
            if(item == null)
            {
                FluxExLogger.ErrorP("[%s1] UID[%d1]'s item in REDNER.Items not found", req.uid, s1: this.Name);
            }
            else
            {
                item.ComponentID = req.connectComponent.componentId;
                item.requestBindComponent = false;
            }
            needUpdate = true;
        }

        /// <summary>
        /// Stores the title component and its measured size, which layout and opacity use. A group
        /// entry whose FocusMotion name is null (new, or reset by ClearGroupItem) starts its title
        /// motion at once while focus is held.
        /// </summary>
        private void ProcessEventCompleteBindGroupName(RenderEvent req)
        {
            FluxExLogger.DebugP("[%s1] ProcessEventCompleteBindGroupName uid[%d1], compID[%d2]",
                             req.uid, req.connectComponent.componentId, s1: this.Name);
            ScrollableItem groupItem = GetGroupItem(req.indexGroup);

            groupItem.GroupNameComponentID = req.connectComponent.componentId;
            groupItem.groupTitleHeight = req.connectComponent.height;
            groupItem.groupTitleWidth = req.connectComponent.width;
            groupItem.requestBindComponent = false;

            needUpdate = true;

            if(groupItem.FocusMotion.motionName == null && FlagFocus == true)
            {
                BindGroupNameFocusMotion(req.indexGroup, CurrentFocusIndex);
            }
        }

        /// <summary>
        /// A new bridge invalidates every binding. Clearing all component ids and pending flags
        /// makes UpdateItemPos request new binds for items in range on the next pass.
        /// </summary>
        private void ProcessEventBindBridge(RenderEvent req)
        {
            FluxExLogger.DebugP("[%s1] ProcessEventBindBridge requestUID[%d1], renderUID[%d2]",
                                req.bridge.renderUID, RENDER.renderUID, s1: this.Name);
            RENDER.renderUID = req.bridge.renderUID;
            foreach (ScrollableItem item in RENDER.Items)
            {
                item.ComponentID = 0;
                item.requestBindComponent = false;
            }
            foreach (ScrollableItem groupItem in RENDER.GroupItems.Values)
            {
                ClearGroupItem(groupItem);
            }

            needUpdate = true;
        }

        /// <summary>
        /// Drops all bindings and the renderUID. ProcessRenderEvent returns false for a batch that
        /// contains this event.
        /// </summary>
        private void ProcessEventUnbindBridge(RenderEvent req)
        {
            FluxExLogger.DebugP("[%s1] ProcessEventUnbindBridge ", s1: this.Name);
            foreach (ScrollableItem item in RENDER.Items)
            {
                item.ComponentID = 0;
                item.requestBindComponent = false;
            }
            foreach (ScrollableItem groupItem in RENDER.GroupItems.Values)
            {
                ClearGroupItem(groupItem);
            }
            RENDER.renderUID = 0;
        }

        private void ProcessResetItems()
        {
            FluxExLogger.DebugP("[%s1] ProcessResetItems ", s1: this.Name);
            RENDER.Items.Clear();
            RENDER.GroupItems.Clear();
            RENDER.renderUID = 0;
            MotionUpIndex = -1;
        }

        /// <summary>
        /// Drains queued events for about 10 ms (10*1000*1000 ns) per call; the rest wait for the
        /// next call. Each event type is applied to RENDER in arrival order. The result is false
        /// when an UNBIND_BRIDGE was handled.
        /// </summary>
        private bool ProcessRenderEvent()
        {
            bool result = true;

            ulong startTime = SteadyClock.GetNanoseconds();
            do
            {
                if (queueM2R.Count == 0)
                {
                    break;
                }

                if (this.queueM2R.TryDequeue(out RenderEvent req) == false)
                {
                    break;
                }
                if (req == null)
                {
                    FluxExLogger.InfoP("queueM2R.Get(ref req) returns true but req is null");
                    break;
                }

                switch(req.requestType)
                {
                    case RenderEvent.EType.INSERT:
                        DoInsert(req);
                        // New items are placed from the insertion point onward, with renumbering,
                        // and animate when the request asks for motion.
                        RearrangeItemList(req.linearIndex, req.indexGroup, req.indexItem, 0, req.enableMotion);
                        break;
                    case RenderEvent.EType.REMOVE:
                        DoRemove(req);

                        // After a removal every following item shifts, and group boundaries may
                        // have merged or vanished, so the whole list is laid out again from index
                        // 0. This also runs when the last item was removed, so the page and group
                        // rectangles shrink.
                        if (req.linearIndex <= RENDER.Items.Count)
                        {
                            RearrangeItemList(0, 0, 0, 0, req.enableMotion);
                            if (req.enableMotion)
                            {
                                needUpdate = true;
                            }
                        }
                    break;
                    case RenderEvent.EType.MOVE:
                        int sLinearIndex, sGroupIndex, sItemIndex;
                        if (DoMove(req, out sLinearIndex, out sGroupIndex, out sItemIndex))
                        {
                            // Re-layout starts at the lower of the two slots, because only items
                            // from there on change place.
                            RearrangeItemList(sLinearIndex, sGroupIndex, sItemIndex, 0, true);
                        }
                        break;
                    case RenderEvent.EType.UPDATE:
                        // A morph only marks the target width; a plain update changes the size
                        // right away and re-lays out only when the width changed.
                        if (req.update.morphingOn)
                        {
                            DoMorphing(req);
                        }
                        else
                        {
                            int updateLinearIndex, groupIndex, itemIndex;
                            float outDiffW;
                            if (DoUpdate(req, out updateLinearIndex, out groupIndex, out itemIndex, out outDiffW))
                            {
                                if (outDiffW != 0)
                                {
                                    FluxExLogger.DebugP(">>>>> UPDATE is called Item[%d1] diffW[%f1]", updateLinearIndex, f1: outDiffW);
                                    RearrangeItemList(updateLinearIndex, groupIndex, itemIndex, outDiffW);
                                }
                            }
                        }
                        break;
                    case RenderEvent.EType.UI_DIRECTION_CHANGED:
                        FluxExLogger.DebugP("UI_DIRECTION_CHANGED is called [%s1]",
                            s1: FluxExLogger.EnumToString(req.uiDirection));
                        // Uses the property so paddings swap and the baseline moves, then lays
                        // everything out again without motion.
                        ListUIDirection = req.uiDirection;
                        RearrangeItemList(0, 0, 0, 0, false);
                        if (PushbackEnabled)
                        {
                            focusChanged = true;
                        }
                        needUpdate = true;
                        break;
                    case RenderEvent.EType.COMPLETE_BIND_COMPONENT:
                        ProcessEventCompleteBindComponent(req);
                        break;
                    case RenderEvent.EType.COMPLETE_BIND_GROUP_NAME:
                        ProcessEventCompleteBindGroupName(req);
                        break;
                    case RenderEvent.EType.BIND_BRIDGE:
                        ProcessEventBindBridge(req);
                        break;
                    case RenderEvent.EType.UNBIND_BRIDGE:
                        ProcessEventUnbindBridge(req);
                        result = false;
                        break;
                    case RenderEvent.EType.UPDATE_GROUPNAME:
                        ProcessEventUpdateGroupName(req);
                        break;
                    case RenderEvent.EType.COMPLETE_BIND_GROUPDIVIDER:
                        ProcessEventUpdateGroupDivider(req);
                        break;
                    case RenderEvent.EType.RESET_ITEMS:
                        ProcessResetItems();
                        break;
                    case RenderEvent.EType.EDIT_MODE_PREPARE:
                        DoEditModePrepare(req);
                        break;
                    case RenderEvent.EType.EDIT_MODE_START:
                        DoEditMode(req, true);
                        break;
                    case RenderEvent.EType.EDIT_MODE_END:
                        DoEditMode(req, false);
                        break;

                }
                // When the clock read 0 at the start, the batch timing begins here instead.
                if (startTime == 0)
                {
                    startTime = SteadyClock.GetNanoseconds();
                }
            } while ((SteadyClock.GetNanoseconds() - startTime) < 10 * 1000 * 1000);

            return result;
        }

        /// <summary>
        /// Stores the dimming range and opacity. preEditMode also lets UpdateItemDestination treat
        /// the focused item specially and makes UnbindFocusMotion use the selected scale.
        /// </summary>
        private void DoEditModePrepare(RenderEvent req)
        {
            this.preEditMode = true;
            this.editModeStartIndex = req.editModeStartIndex;
            this.editModeEndIndex = req.editModeEndIndex;
            this.editModeOpacity = req.editModeOpacity;
            FluxExLogger.DebugP("is called start[%d1] end[%d2] opacity[%f1]",
                this.editModeStartIndex, this.editModeEndIndex, f1: this.editModeOpacity);
        }

        /// <summary>
        /// Starting edit mode takes the gap and group only after a prepare. Ending it resets all
        /// edit state and sets outEditMode, so the next destination pass runs once on the full
        /// path. Both directions set focusChanged.
        /// </summary>
        private void DoEditMode(RenderEvent req, bool enableEditMode)
        {
            if (enableEditMode)
            {
                if (this.preEditMode)
                {
                    editModeGap = req.editModeGap;
                    inEditMode = true;
                    outEditMode = false;
                    editModeGroupIndex = req.indexGroup;
                    FluxExLogger.DebugP("is called start[%d1] end[%d2] opacity[%f1]",
                        this.editModeStartIndex, this.editModeEndIndex, f1: this.editModeOpacity);
                }
                focusChanged = true;
            }
            else
            {
                editModeGap = 0;
                inEditMode = false;
                outEditMode = true;
                preEditMode = false;
                editModeGroupIndex = -1;
                editModeStartIndex = -1;
                editModeEndIndex = -1;
                editModeOpacity = normalOpacity;
                focusChanged = true;
            }
        }

        /// <summary>
        /// Records the divider component. CalculateDividerPosition then positions it from the group
        /// rectangle on each UpdateItemPos pass.
        /// </summary>
        private void ProcessEventUpdateGroupDivider(RenderEvent req)
        {
            ScrollableItem groupItem = GetGroupItem(req.indexGroup);
            groupItem.groupDividerID = req.divider.componentId;
            groupItem.groupDividerWidth = req.divider.width;
            groupItem.groupDividerHeight = req.divider.height;
        }

        /// <summary>
        /// Saves the new title size, and repaints only when the width or height changed.
        /// </summary>
        private void ProcessEventUpdateGroupName(RenderEvent req)
        {
            ScrollableItem groupItem = GetGroupItem(req.indexGroup);
            bool sizeChanged = groupItem.groupTitleWidth != req.update.width || groupItem.groupTitleHeight != req.update.height;

            groupItem.groupTitleWidth = req.update.width;
            groupItem.groupTitleHeight = req.update.height;

            if (sizeChanged)
            {
                needUpdate = true;
            }
        }

        /// <summary>
        /// Queues an event for ProcessRenderEvent. Past 2048 queued events while the app is paused,
        /// the whole queue is discarded and IsResetRequired is set. From then on, every event is
        /// dropped until IsResetRequired is cleared, which this class never does itself.
        /// </summary>
        internal void PutRenderEvent(RenderEvent e)
        {
            if (IsResetRequired)
            {
                return;
            }

            queueM2R.Enqueue(e);

            if (queueM2R.Count > (2 * 1024))
            {
                if (IsAppPaused)
                {
                    FluxExLogger.ErrorP("[%s1] The number of events in QueueM2R has exceed the capacity!! (%d1)",
                        queueM2R.Count, s1: Name);
                    queueM2R = new ConcurrentQueue<RenderEvent>();
                    IsResetRequired = true;
                }
            }
        }

        /// <summary>
        /// Debug dump of item and group rectangles. The group loop looks up keys 0 to Count-1, so
        /// gaps in group numbering show up as "not found".
        /// </summary>
        private void PrintItemInfo()
        {
            int itemIndex = 0;
            if(RENDER.Items.Count != 0)
            {
                foreach (ScrollableItem item in RENDER.Items)
                {
                    if (item != null && item.ItemRect != null)
                    {
                        FluxExLogger.DebugP("[%s1] ITEM-[%d1]  GROUP[%d2] Item.X[%f1]/Width[%f2]",
                            itemIndex, item.GroupIndex, s1: Name, f1: item.ItemRect.X, f2: item.ItemRect.Width);
                    }
                    else
                    {
                        FluxExLogger.DebugP("[%s1] ITEM-[%d1] is NULL", itemIndex, s1: Name);
                    }
                    itemIndex++;
                }
            }
            if (RENDER.GroupItems.Count != 0)
            {
                for (int i=0;i<RENDER.GroupItems.Count; i++)
                {
                    if (RENDER.GroupItems.TryGetValue(i, out ScrollableItem item))
                    {
                        FluxExLogger.DebugP("[%s1] GroupItem[%d1] Rect[%f1,%f2,%f3,%f4]",
                                            i, s1: Name, f1: item.ItemRect.X, f2: item.ItemRect.Y, f3: item.ItemRect.Width, f4: item.ItemRect.Height);
                    }
                    else
                    {
                        FluxExLogger.DebugP("[%s1] GroupItem[%d1] is not found", i, s1: Name);
                    }
                }
            }
            FluxExLogger.DebugP("[%s1] >>>>>>>>>>>>> ITEMS Rect[%f1,%f2,%f3,%f4]", s1: Name,
                f1: pageRect.X, f2: pageRect.Y, f3: pageRect.Width, f4: pageRect.Height);
        }

        /// <summary>
        /// Forgets the title binding and size, and resets the motion name that
        /// ProcessEventCompleteBindGroupName checks.
        /// </summary>
        private void ClearGroupItem(ScrollableItem groupItem)
        {
            groupItem.GroupNameComponentID = 0;
            groupItem.requestBindComponent = false;
            groupItem.groupTitleWidth = 0;
            groupItem.groupTitleHeight = 0;
            groupItem.FocusMotion.motionName = null;
        }

        // duration in ms
        private void SetScrollPosition(float x, bool jump = true, uint? duration = null)
        {
            base.PositionX = x;
            if (jump)
            {
                renderCore.SetCurrent((int)x);
            }
            else
            {
                if (duration != null)
                {
                    renderCore.UpdateDestination(renderCore.scrollPosition.curr, (int)x, (uint)duration, CurveType.Normal);
                }
                else
                {
                    renderCore.UpdateDestination(renderCore.scrollPosition.curr, (int)x, 1000u, CurveType.Normal);
                }
            }
        }

        /// <summary>
        /// destX is absolute. It is refused when it equals the current destination or lies beyond
        /// either end. Example LTR with max -1200: -1300 is past the end, 100 is before the start,
        /// and -600 passes. RTL mirrors this with containerRight as the start.
        /// </summary>
        private bool CanScroll(float destX)
        {
            float maxScroll = GetMaxScroll();

            if (renderCore.scrollPosition.dest == destX)
            {
                return false;
            }

            if (base.UIDirection == Tizen.TV.FLUX.UIDirection.LTR ? maxScroll > destX : maxScroll < destX)
            {
                FluxLogger.InfoP("Reached the end of the scroll");
                return false;
            }
            else if (base.UIDirection == Tizen.TV.FLUX.UIDirection.LTR ? destX > 0 : destX < containerRight)
            {
                FluxLogger.InfoP("Reaced the beginning of the scroll");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns a relative amount into a clamped absolute destination. LTR never goes past 0. With
        /// FixedFocus, the last item's left edge may not pass the left padding. Otherwise, when
        /// moving forward, its right edge may not pass the right padding: right 1920, padding 60,
        /// last item 3000 + 300, and dest -1000 with -1920 gives -2920, clamped to 1860 - 3300 =
        /// -1440.
        /// </summary>
        private float ClampScrollAmount(int scrollAmount)
        {
            ScrollableItem lastItem = RENDER.Items.LastOrDefault();
            float currentPosition = renderCore.scrollPosition.dest;
            float newPos = currentPosition + scrollAmount;

            if (base.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                if (newPos < containerRight)
                {
                    newPos = containerRight;
                }

                if (lastItem != null)
                {
                    if (FixedFocus)
                    {
                        if (lastItem.ItemRect.dest.X + lastItem.ItemRect.Width + newPos > containerRight - ListPadding.Right)
                        {
                            newPos = containerRight - ListPadding.Right - lastItem.ItemRect.dest.X - lastItem.ItemRect.Width;
                        }
                    }
                    else
                    {
                        if ((containerLeft + ListPadding.Left) <= (lastItem.ItemRect.dest.X + newPos))
                        {
                            newPos = containerLeft + ListPadding.Left - lastItem.ItemRect.dest.X;
                        }
                    }
                }
            }
            else
            {
                if (newPos > 0)
                {
                    newPos = 0;
                }

                if (lastItem != null)
                {
                    if (FixedFocus)
                    {
                        if ((lastItem.ItemRect.dest.X + newPos) < ListPadding.Left)
                        {
                            newPos = ListPadding.Left - lastItem.ItemRect.dest.X;
                        }
                    }
                    else
                    {
                        if (scrollAmount < 0)
                        {
                            if ((lastItem.ItemRect.dest.X + lastItem.ItemRect.Width + newPos) <= (containerRight - ListPadding.Right))
                            {
                                newPos = (containerRight - ListPadding.Right) - (lastItem.ItemRect.dest.X + lastItem.ItemRect.Width);
                            }
                        }
                    }
                }
            }
            return newPos;
        }

        /// <summary>
        /// Furthest valid scroll position, using the same edge rules as ClampScrollAmount. An empty
        /// list gives 0 for LTR and containerRight for RTL.
        /// </summary>
        private float GetMaxScroll()
        {
            ScrollableItem lastItem = RENDER.Items.LastOrDefault();

            float maxWidth;

            if (base.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                if (lastItem != null)
                {
                    if (FixedFocus)
                    {
                        maxWidth = (containerRight - ListPadding.Right) - lastItem.ItemRect.dest.X - lastItem.ItemRect.Width;
                    }
                    else
                    {
                        maxWidth = (containerLeft + ListPadding.Left) - lastItem.ItemRect.dest.X;
                    }
                }
                else
                {
                    maxWidth = containerRight;
                }
            }
            else
            {
                if (lastItem != null)
                {
                    if (FixedFocus)
                    {
                        maxWidth = ListPadding.Left - lastItem.ItemRect.dest.X;
                    }
                    else
                    {
                        maxWidth = (containerRight - ListPadding.Right) - (lastItem.ItemRect.dest.X + lastItem.ItemRect.Width);
                    }
                }
                else
                {
                    maxWidth = 0;
                }
            }

            return maxWidth;
        }

        /// <summary>
        /// Searches from the end for the last item that is at least partly inside the padded area
        /// at the target scroll destination: LTR tests the left edge against the right padding, RTL
        /// the right edge against the left padding. Returns -1 when none qualifies or the list is
        /// empty.
        /// </summary>
        private int GetLastVisibleItemIndex()
        {
            for (int i = RENDER.Items.Count - 1; i >= 0; i--)
            {
                ScrollableItem item = RENDER.Items[i];
                if (item != null)
                {
                    if (base.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
                    {
                        if (item.ItemRect.dest.X + item.ItemRect.Width + renderCore.scrollPosition.dest > containerLeft + ListPadding.Left)
                        {
                            return i;
                        }
                    }
                    else
                    {
                        if (item.ItemRect.dest.X + renderCore.scrollPosition.dest < containerRight - ListPadding.Right)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }
    }
}
