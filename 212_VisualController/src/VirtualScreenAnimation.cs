/*
 * Drives the main virtual screen's scale and move animations and keeps the shared view model,
 * indicator and saved geometry in step with them. A scale request changes the view model's scale
 * type, then animates the size and a pivot-centred position. A move request animates a clamped
 * step, or a short bounce when the screen already touches an edge. Each animation is queued on the
 * component manager after earlier ones are cleared. The manager's AnimationFinished event then
 * reaches OnFinishedAnimation, which saves the geometry, clears the motion flags and raises
 * OnFinishedAnimationEvent. While a bounce runs, DownScale, UpScale and MoveScreen return early.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Debug = VisualController.LOG;

namespace VisualController
{
    internal class VirtualScreenAnimation
    {
        #region field
        public delegate void FinishedAnimationEvent();

        /// <summary>
        /// Raised from OnFinishedAnimation each time an animation, or an immediate SetSizePosition,
        /// completes.
        /// </summary>
        public event FinishedAnimationEvent OnFinishedAnimationEvent = null;

        private readonly AlphaFunction BasicCurve = new AlphaFunction(Constant.CURVE_BASIC_V2, Constant.CURVE_BASIC_V2);
        /// <summary>
        /// The view model and indicator singletons are captured once when the object is built, so
        /// all later reads and writes go to those instances.
        /// </summary>
        private IScreenViewModel screenViewModel = ScreenViewModel.Instance;
        private IndicatorView indicatorView = IndicatorView.Instance;
        private VirtualScreenComponent mainVSComponent;
        private Dictionary<int, VirtualScreenComponent> componentMap;
        /// <summary>
        /// Set by every bounce and cleared only in OnFinishedAnimation or SetBounceBack. While it
        /// is true, scale and move requests return without effect.
        /// </summary>
        private bool isBouncingBack = false;
        /// <summary>
        /// Set after a scale animation is queued and cleared together with isBouncingBack when it
        /// finishes. It blocks nothing by itself; it is only reported through IsMotionInProgress.
        /// </summary>
        private bool isScalingMotion = false;
        private readonly bool EnableOutline = false;   //outline feature Disabled by a request to TA stratum
        /// <summary>
        /// Number of units an edge bounce pushes the screen past its position before it springs
        /// back, along the axis of the pressed key.
        /// </summary>
        private readonly int BounceMoveUnit = 6;
        #endregion field

        #region property
        public bool IsMotionInProgress
        {
            get
            {
                return isBouncingBack || isScalingMotion;
            }
        }
        #endregion property

        #region public interface
        /// <summary>
        /// The map must hold VirtualScreenId.MAIN, or the dictionary indexer throws. FOREGROUND,
        /// BACKGROUND and AOV are read only by immediate updates. Subscribing here routes each
        /// manager animation end to OnFinishedAnimation, and the first save stores the starting
        /// geometry before any animation runs.
        /// </summary>
        public VirtualScreenAnimation(Dictionary<int, VirtualScreenComponent> componentMap)
        {
            this.componentMap = componentMap;
            mainVSComponent = componentMap[VirtualScreenId.MAIN];
            VirtualScreenComponentManager.Instance.AnimationFinished += OnFinishedAnimation;

            SetOutline();
            SaveViewInfoVconf();
        }




        /// <summary>
        /// The checks run in order. A running bounce or a fixed scale mode ignores the request, and
        /// at the smallest scale the screen only bounces inward while the indicator shows a
        /// scale-down.
        /// </summary>
        public void DownScale()
        {
            if (isBouncingBack)
            {
                return;
            }

            if (screenViewModel.IsFixedScaleMode())
            {
                return;
            }

            if (screenViewModel.IsCurrentMinScale())
            {
                DownScaleBounce();
                UpdateIndicator(Direction.LeftWheel, false);
                return;
            }

            if(DEFINE.SolutionScaling)
            {
                QuickSettingView.Instance?.ShowBackground();
            }

            ScreenScaleType prevType = screenViewModel.GetScreenScaleType();
            // Scale types are stepped as consecutive enum values, so one step down is the previous
            // member. The min-scale check above keeps this line from running at the first member.
            ScreenScaleType scaleType = screenViewModel.GetScreenScaleType() - 1;
            Debug.E($"DownScale: {prevType} -> {scaleType}");
            screenViewModel.SetScreenScaleType(scaleType);

            //change focus image
            indicatorView.SetFocus(Direction.LeftWheel);

            HideOutline();

            var size = screenViewModel.GetViewSizeByType(scaleType);
            var pos = GetCalculatedPositionByPivot();
            // The size comes from the new scale type. The top-left is the pivot minus half the
            // view model's screen unit size, clamped inside the maximum bounds.
            StartFlexMoveAnimation(pos.X, pos.Y, size.Width, size.Height);
            isScalingMotion = true;
        }

        /// <summary>
        /// Mirrors DownScale. At the largest scale it bounces outward instead; otherwise it moves
        /// one scale type up and animates to that size.
        /// </summary>
        public void UpScale()
        {
            if (isBouncingBack)
            {
                return;
            }

            if (screenViewModel.IsFixedScaleMode())
            {
                return;
            }

            if (screenViewModel.IsCurrentMaxScale())
            {
                UpScaleBounce();
                UpdateIndicator(Direction.RightWheel, false);
                return;
            }

            if (DEFINE.SolutionScaling)
            {
                QuickSettingView.Instance?.ShowBackground();
            }

            ScreenScaleType prevType = screenViewModel.GetScreenScaleType();
            ScreenScaleType scaleType = screenViewModel.GetScreenScaleType() + 1;
            Debug.E($"UpScale: {prevType} -> {scaleType}");
            screenViewModel.SetScreenScaleType(scaleType);

            //change focus image
            indicatorView.SetFocus(Direction.RightWheel);

            HideOutline();

            var size = screenViewModel.GetViewSizeByType(scaleType);
            var pos = GetCalculatedPositionByPivot();
            StartFlexMoveAnimation(pos.X, pos.Y, size.Width, size.Height);
            isScalingMotion = true;
        }

        /// <summary>
        /// Shrinks the screen by 8 by 4 units (4 by 8 for portrait output) and shifts it by half
        /// that amount so the centre stays put, then springs back. For example, a 100 by 56 screen
        /// at 10,10 dips to 92 by 52 at 14,12.
        /// </summary>
        private void DownScaleBounce()
        {
            int baseWidth = 8;
            int baseHeight = 4;

            if (screenViewModel.GetScreenOutputType() == ScreenOutputType.Portrait)
            {
                baseWidth = 4;
                baseHeight = 8;
            }

            var pos = GetCalculatedPositionByPivot();
            var size = new UnitSize(screenViewModel.ScreenViewInfo.width, screenViewModel.ScreenViewInfo.height);

            UnitPosition bouncingPos = new UnitPosition(pos.X + (baseWidth / 2), pos.Y + (baseHeight / 2));
            UnitSize bouncingSize = new UnitSize(size.Width - baseWidth, size.Height - baseHeight);
            StartBounceAnimation(pos, size, bouncingPos, bouncingSize);
        }

        /// <summary>
        /// Grows the screen by 16 by 9 units, or 9 by 16 in portrait, and moves the corner back by
        /// half that amount. Integer division drops the odd half, so a 100 by 56 screen at 10,10
        /// bounces to 116 by 65 at 2,6, and its vertical centre moves down by half a unit.
        /// </summary>
        private void UpScaleBounce()
        {
            int baseWidth = 16;
            int baseHeight = 9;

            if (screenViewModel.GetScreenOutputType() == ScreenOutputType.Portrait)
            {
                baseWidth = 9;
                baseHeight = 16;
            }

            var pos = GetCalculatedPositionByPivot();
            var size = new UnitSize(screenViewModel.ScreenViewInfo.width, screenViewModel.ScreenViewInfo.height);

            UnitPosition bouncingPos = new UnitPosition(pos.X - (baseWidth / 2), pos.Y - (baseHeight / 2));
            UnitSize bouncingSize = new UnitSize(size.Width + baseWidth, size.Height + baseHeight);
            StartBounceAnimation(pos, size, bouncingPos, bouncingSize);
        }

        /// <summary>
        /// Only the exact strings Left, Right, Up and Down move the screen. Any other key leaves
        /// the screen in place but still updates the indicator with Direction.None.
        /// </summary>
        public void MoveScreen(string key)
        {
            if (isBouncingBack)
            {
                return;
            }

            Debug.E($"Move Screen to " + key);

            Direction direction = Direction.None;

            int moveUnitX, moveUnitY;
            GetMoveUnit(out moveUnitX, out moveUnitY);

            switch (key)
            {
                case "Left":
                    OnMoveLeft(moveUnitX);
                    direction = Direction.Left;
                    break;
                case "Right":
                    OnMoveRight(moveUnitX);
                    direction = Direction.Right;
                    break;
                case "Up":
                    OnMoveUp(moveUnitY);
                    direction = Direction.Up;
                    break;
                case "Down":
                    OnMoveDown(moveUnitY);
                    direction = Direction.Down;
                    break;
            }

            UpdateIndicator(direction, false);
        }

        /// <summary>
        /// A move toward an edge the screen already touches becomes a bounce. The bottom edge
        /// counts as reached only when position plus height equals the maximum unit height exactly.
        /// The other three directions use the same test against zero or the maximum width.
        /// </summary>
        private void OnMoveDown(int moveUnitY)
        {
            if (mainVSComponent.UnitPositionY + mainVSComponent.UnitSizeHeight == screenViewModel.GetMaxUnitHeight())
            {
                BounceMove(0, BounceMoveUnit);
            }
            else
            {
                MoveAnimation(0, moveUnitY);
            }
        }

        private void OnMoveUp(int moveUnitY)
        {
            if (mainVSComponent.UnitPositionY == 0)
            {
                BounceMove(0, -BounceMoveUnit);
            }
            else
            {
                MoveAnimation(0, -moveUnitY);
            }
        }

        private void OnMoveRight(int moveUnitX)
        {
            if (mainVSComponent.UnitPositionX + mainVSComponent.UnitSizeWidth == screenViewModel.GetMaxUnitWidth())
            {
                BounceMove(BounceMoveUnit, 0);
            }
            else
            {
                MoveAnimation(moveUnitX, 0);
            }
        }

        private void OnMoveLeft(int moveUnitX)
        {
            if (mainVSComponent.UnitPositionX == 0)
            {
                BounceMove(-BounceMoveUnit, 0);
            }
            else
            {
                MoveAnimation(-moveUnitX, 0);
            }
        }

        /// <summary>
        /// The step is the free space divided by the scale move step, rounded up. For example, a
        /// max width of 120, a screen width of 100 and a step of 6 give 20 / 6 = 3 with remainder
        /// 2, so moveX becomes 4.
        /// </summary>
        private void GetMoveUnit(out int moveX, out int moveY)
        {
            int maxWidth = screenViewModel.GetMaxUnitWidth();
            int maxHeight = screenViewModel.GetMaxUnitHeight();

            int sizeX = screenViewModel.GetScreenUnitSize().Width;
            int sizeY = screenViewModel.GetScreenUnitSize().Height;

            int stepX = screenViewModel.GetScaleMoveStep().Width;
            int stepY = screenViewModel.GetScaleMoveStep().Height;

            moveX = (maxWidth - sizeX) / stepX;
            moveY = (maxHeight - sizeY) / stepY;

            if ((maxWidth - sizeX) % stepX != 0)
            {
                moveX = moveX + 1;
            }

            if ((maxHeight - sizeY) % stepY != 0)
            {
                moveY = moveY + 1;
            }
        }

        /// <summary>
        /// Clears queued animations, then animates the main screen's position and size together.
        /// The view model receives the target geometry right away, before the animation ends, so
        /// reads made during the motion already see the destination.
        /// </summary>
        private void StartFlexMoveAnimation(int toX, int toY, int width, int height, bool immediate = false)
        {
            int animationTime = DEFINE.DURATION_VSC_ANIMATION;
            VirtualScreenComponentManager.Instance.ClearAnimation();

            // An immediate update runs with zero duration and also returns the foreground,
            // background and AOV screens to the origin.
            if (immediate)
            {
                animationTime = 0;
                VirtualScreenComponentManager.Instance.AnimateTo(componentMap[VirtualScreenId.FOREGROUND], "UnitPosition",
                    new UnitPosition(0, 0), 0, animationTime, BasicCurve);
                VirtualScreenComponentManager.Instance.AnimateTo(componentMap[VirtualScreenId.BACKGROUND], "UnitPosition",
                    new UnitPosition(0, 0), 0, animationTime, BasicCurve);
                VirtualScreenComponentManager.Instance.AnimateTo(componentMap[VirtualScreenId.AOV], "UnitPosition",
                    new UnitPosition(0, 0), 0, animationTime, BasicCurve);
            }

            Debug.E($"Start move MainVSC Position to X: {toX}, Y: {toY}, width: {width}, height: {height}");
            VirtualScreenComponentManager.Instance.AnimateTo(mainVSComponent, "UnitPosition",
                new UnitPosition(toX, toY), 0, animationTime, BasicCurve);
            VirtualScreenComponentManager.Instance.AnimateTo(mainVSComponent, "UnitSize",
                new UnitSize(width, height), 0, animationTime, BasicCurve);
            VirtualScreenComponentManager.Instance.PlayAnimation();

            screenViewModel.SetViewInfo(toX, toY, width, height);
            // The indicator is always told Direction.Wheel here, with the immediate flag passed
            // through.
            UpdateIndicator(Direction.Wheel, immediate);
        }

        /// <summary>
        /// Only the position is animated, and unlike the flex move, its time arguments are offset
        /// by DURATION_APPEAR.
        /// </summary>
        private void StartMoveAnimation(UnitPosition pos)
        {
            HideOutline();
            int animationTime = DEFINE.DURATION_VSC_ANIMATION;
            int appearTime = DEFINE.DURATION_APPEAR;
            VirtualScreenComponentManager.Instance.ClearAnimation();
            VirtualScreenComponentManager.Instance.AnimateTo(mainVSComponent, "UnitPosition",
                pos, appearTime, animationTime + appearTime, BasicCurve);
            VirtualScreenComponentManager.Instance.PlayAnimation();
        }

        /// <summary>
        /// Queues an outward leg from the resting geometry to the bounce geometry, then a return
        /// leg with bounceAnimationTime as its start argument, so one play runs both legs.
        /// isBouncingBack then holds until the manager reports the end.
        /// </summary>
        private void StartBounceAnimation(UnitPosition pos, UnitSize size, UnitPosition bouncePos, UnitSize bounceSize)
        {
            int bounceAnimationTime = DEFINE.DURATION_BOUNCE_01;
            int backAnimationTime = DEFINE.DURATION_BOUNCE_02;
            VirtualScreenComponentManager.Instance.ClearAnimation();
            VirtualScreenComponentManager.Instance.AnimateTo(mainVSComponent, "UnitPosition",
                bouncePos, 0, bounceAnimationTime, BasicCurve);
            VirtualScreenComponentManager.Instance.AnimateTo(mainVSComponent, "UnitSize",
                bounceSize, 0, bounceAnimationTime, BasicCurve);
            VirtualScreenComponentManager.Instance.AnimateTo(mainVSComponent, "UnitPosition",
                pos, bounceAnimationTime, backAnimationTime, BasicCurve);
            VirtualScreenComponentManager.Instance.AnimateTo(mainVSComponent, "UnitSize",
                size, bounceAnimationTime, backAnimationTime, BasicCurve);
            VirtualScreenComponentManager.Instance.PlayAnimation();
            isBouncingBack = true;

            QuickSettingView.Instance?.ShowBackground();
        }

        /// <summary>
        /// The target is clamped by GetCalculatedPosition and passed through
        /// AdjustToDefaultViewCenter before both the animation and the view model use its
        /// coordinates.
        /// </summary>
        private void MoveAnimation(int x, int y)
        {
            var newPos = GetCalculatedPosition(x, y);
            AdjustToDefaultViewCenter(newPos);
            StartMoveAnimation(new UnitPosition(newPos.X, newPos.Y));
            screenViewModel.SetViewPosition(newPos.X, newPos.Y);
        }

        /* Adjust virtual screen center to the default view center if there is only small difference from default center. */
        private void AdjustToDefaultViewCenter(UnitPosition pos)
        {
            // Snapping applies only at the default scale type, and each axis is handled on its
            // own. With a default x of 20, a target x of 22 becomes 20, while 24 stays 24.
            if (screenViewModel.GetScreenScaleType() != screenViewModel.GetDefaultViewInfo().scaleType) return;

            const int CenterMargin = 3;

            if (Math.Abs(screenViewModel.GetDefaultViewInfo().y - pos.Y) <= CenterMargin)
            {
                pos.Y = screenViewModel.GetDefaultViewInfo().y;
            }
            if (Math.Abs(screenViewModel.GetDefaultViewInfo().x - pos.X) <= CenterMargin)
            {
                pos.X = screenViewModel.GetDefaultViewInfo().x;
            }
        }

        /// <summary>
        /// Applies a scale type at once, with no animation. The size comes from the requested type,
        /// and the top-left is centred on the pivot and clamped, then passed through the centre
        /// snap.
        /// </summary>
        public void SetSizePositionByScale(ScreenScaleType nextScale)
        {
            HideOutline();
            var size = screenViewModel.GetViewSizeByType(nextScale);
            var pos = GetCalculatedPositionByPivot(size);
            AdjustToDefaultViewCenter(pos);
            SetSizePosition(size, pos);
        }

        /* This method is used when virtual screen should be changed immediately. */
        private void SetSizePosition(UnitSize size, UnitPosition position)
        {
            Debug.E($"SetSizePosition X: {position.X}, Y: {position.Y}, width: {size.Width}, height: {size.Height}");
            // When nothing changes, the method returns before the finish handler runs, so no save
            // or event happens.
            if (IsCurrentSizePosition(size, position))
            {
                Debug.E($"[SKIP] Same size and position with current");
                return;
            }

            // Both values are written directly and then clamped into bounds. The direct call to
            // OnFinishedAnimation then saves the geometry, clears the flags and raises the event,
            // as a real animation end would.
            mainVSComponent.UnitSize = size;
            mainVSComponent.UnitPosition = position;
            OnChangedMainVSComponent();
            CheckPositionInScreen();

            OnFinishedAnimation(null, null);
        }

        private void OnChangedMainVSComponent()
        {
            UnitPosition pos = mainVSComponent.UnitPosition;
            UnitSize size = mainVSComponent.UnitSize;
            Debug.E($"Updated mainVSComponent to X: {pos.X}, Y: {pos.Y}, Width: {size.Width}, Height: {size.Height}");
        }

        /// <summary>
        /// Pulls the main screen back inside the bounds by moving it, never resizing it. Left and
        /// top are clamped to zero first, then the right and bottom edges. If the screen is wider
        /// than the maximum, the right clamp wins and X ends negative.
        /// </summary>
        public void CheckPositionInScreen()
        {
            bool isPosChanged = false;
            var mainVSC = mainVSComponent;
            var maxWidth = screenViewModel.GetMaxUnitWidth();
            var maxHeight = screenViewModel.GetMaxUnitHeight();

            if (mainVSC.UnitPositionX < 0)
            {
                mainVSC.UnitPositionX = 0;
                isPosChanged = true;
            }

            if (mainVSC.UnitPositionY < 0)
            {
                mainVSC.UnitPositionY = 0;
                isPosChanged = true;
            }

            if (mainVSC.UnitSizeWidth + mainVSC.UnitPositionX > maxWidth)
            {
                mainVSC.UnitPositionX = maxWidth - mainVSC.UnitSizeWidth;
                isPosChanged = true;
            }

            if (mainVSC.UnitSizeHeight + mainVSC.UnitPositionY > maxHeight)
            {
                mainVSC.UnitPositionY = maxHeight - mainVSC.UnitSizeHeight;
                isPosChanged = true;
            }

            if (isPosChanged)
            {
                OnChangedMainVSComponent();
            }
        }
        #endregion public interface

        #region private method
        /// <summary>
        /// Re-applies the component's current geometry through the immediate path, which also
        /// resets the three other screens to the origin and syncs the view model.
        /// </summary>
        public void UpdateScreen()
        {
            var size = mainVSComponent.UnitSize;
            var pos = mainVSComponent.UnitPosition;
            Debug.E($"UpdateScreen X: {pos.X}, Y: {pos.Y}, width: {size.Width}, height: {size.Height}");
            StartFlexMoveAnimation(pos.X, pos.Y, size.Width, size.Height, true);
        }

        private bool IsCurrentSizePosition(UnitSize size, UnitPosition position)
        {
            if (mainVSComponent.UnitSize.Width != size.Width) {
                return false;
            }

            if (mainVSComponent.UnitSize.Height != size.Height) {
                return false;
            }

            if (mainVSComponent.UnitPosition.X != position.X) {
                return false;
            }

            if (mainVSComponent.UnitPosition.Y != position.Y) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds the offset to the current position, then clamps it using the width and height of
        /// the current scale type rather than the component's own size. For example, with a max
        /// width of 120 and a width of 100, a target X of 30 is pulled back to 20, and a negative X
        /// becomes 0.
        /// </summary>
        private UnitPosition GetCalculatedPosition(int x, int y)
        {
            int posX = mainVSComponent.UnitPositionX + x;
            int posY = mainVSComponent.UnitPositionY + y;

            var pivot = screenViewModel.GetPivotPosition();
            var size = screenViewModel.GetViewSizeByType(screenViewModel.GetScreenScaleType());
            var width = size.Width;
            var height = size.Height;
            var maxWidth = screenViewModel.GetMaxUnitWidth();
            var maxHeight = screenViewModel.GetMaxUnitHeight();

            if (posX < 0)
            {
                posX = 0;
            }

            if (width + posX > maxWidth)
            {
                posX = maxWidth - width;
            }

            if (posY < 0)
            {
                posY = 0;
            }

            if (height + posY > maxHeight)
            {
                posY = maxHeight - height;
            }

            return new UnitPosition(posX, posY);
        }

        /// <summary>
        /// Nudges the screen by the given offset from its clamped current position and returns it
        /// there, without touching its size or the view model.
        /// </summary>
        private void BounceMove(int bounceX, int bounceY)
        {
            HideOutline();

            isBouncingBack = true;
            int bounceAnimationTime = DEFINE.DURATION_BOUNCE_01;
            int backAnimationTime = DEFINE.DURATION_BOUNCE_02;

            var currentPos = GetCalculatedPosition(0, 0);

            VirtualScreenComponentManager.Instance.ClearAnimation();

            VirtualScreenComponentManager.Instance.AnimateTo(componentMap[VirtualScreenId.MAIN],
                "UnitPosition", new UnitPosition(currentPos.X + bounceX, currentPos.Y + bounceY),
                0, bounceAnimationTime, BasicCurve);

            VirtualScreenComponentManager.Instance.AnimateTo(componentMap[VirtualScreenId.MAIN],
                "UnitPosition", new UnitPosition(currentPos.X, currentPos.Y),
                bounceAnimationTime, backAnimationTime, BasicCurve);

            VirtualScreenComponentManager.Instance.PlayAnimation();
        }

        /// <summary>
        /// Runs for both animation ends and immediate updates. It applies EnableOutline to the
        /// outline, saves the geometry, clears both motion flags and raises the event. Under
        /// solution scaling, it then hides the quick-setting background in quicksetting mode, or
        /// the whole quick-setting view in edit mode.
        /// </summary>
        private void OnFinishedAnimation(object sender, EventArgs e)
        {
            ShowOutline();

            SaveViewInfoVconf();
            isBouncingBack = false;
            isScalingMotion = false;
            OnFinishedAnimationEvent();

            if(DEFINE.SolutionScaling)
            {
                if(IsQuickSettingMode())
                {
                    QuickSettingView.Instance?.HideBackground();
                }
                else if(IsEditMode())
                {
                    QuickSettingView.Instance?.HideAll();
                }
            }
        }

        private bool IsQuickSettingMode()
        {
            return screenViewModel.CurrentMode == RunningState.quicksetting;
        }

        private bool IsEditMode()
        {
            return screenViewModel.CurrentMode == RunningState.edit;
        }

        /// <summary>
        /// Converts the main screen's units to pixels with DEFINE.PIXEL_UNIT, serialises them to
        /// JSON and writes the vconf key on a worker thread. The component values are read when the
        /// task runs, not when this method is called.
        /// </summary>
        void SaveViewInfoVconf()
        {
            Task.Run(() =>
            {
                ViewInfoJson viewInfoJson = new ViewInfoJson()
                {
                    x = mainVSComponent.UnitPositionX * DEFINE.PIXEL_UNIT,
                    y = mainVSComponent.UnitPositionY * DEFINE.PIXEL_UNIT,
                    width = mainVSComponent.UnitSizeWidth * DEFINE.PIXEL_UNIT,
                    height = mainVSComponent.UnitSizeHeight * DEFINE.PIXEL_UNIT
                };

                string newState = JsonConvert.SerializeObject(viewInfoJson);
                Debug.E("save json: " + newState);
                Utils.SetVconfString(VconfKeys.VIRTUAL_SCREEN_INFO, newState);
            });
        }

        private UnitPosition GetCalculatedPositionByPivot()
        {
            return GetCalculatedPositionByPivot(screenViewModel.GetScreenUnitSize());
        }

        /// <summary>
        /// The pivot is turned into an offset from the current position, because
        /// GetCalculatedPosition adds that position back. The result is the pivot minus half the
        /// size, before clamping. For example, a pivot of 60,38 with a size of 100 by 56 gives
        /// 10,10.
        /// </summary>
        private UnitPosition GetCalculatedPositionByPivot(UnitSize size)
        {
            var pivot = screenViewModel.GetPivotPosition();
            pivot.X = pivot.X - size.Width / 2 - mainVSComponent.UnitPositionX;
            pivot.Y = pivot.Y - size.Height / 2 - mainVSComponent.UnitPositionY;
            return GetCalculatedPosition(pivot.X, pivot.Y);
        }
        #endregion private method

        /// <summary>
        /// Lets outside code set or clear the bounce lock, which otherwise only OnFinishedAnimation
        /// releases.
        /// </summary>
        public void SetBounceBack(bool isBounce)
        {
            isBouncingBack = isBounce;
        }

        public void HideOutline()
        {
            mainVSComponent.InnerLineVisible = false;
        }

        /// <summary>
        /// While EnableOutline is false, this always hides the line.
        /// </summary>
        public void ShowOutline()
        {
            //outline feature Disabled by a request to TA stratum
            if(EnableOutline)
            {
                mainVSComponent.InnerLineVisible = true;
            }
            else
            {
                HideOutline();
            }
        }

        /// <summary>
        /// Only edit and done modes choose a colour chip and refresh the outline; any other mode
        /// leaves the outline unchanged.
        /// </summary>
        public void SetOutline()
        {
            switch (screenViewModel.CurrentMode)
            {
                case RunningState.edit:
                    mainVSComponent.InnerLineColorChip = "CC_Point2100";
                    ShowOutline();
                    break;
                case RunningState.done:
                    mainVSComponent.InnerLineColorChip = "CC_Point5100";
                    ShowOutline();
                    break;
                default:
                    break;
            }
        }

        private void UpdateIndicator(Direction direction, bool immediate)
        {
            indicatorView.UpdateIndicatorWithAnimation(direction, immediate);
        }
    }
}
