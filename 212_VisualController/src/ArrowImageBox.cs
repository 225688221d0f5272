/*
 * Draws one arrow or wheel icon around a base view rectangle and swaps its image among normal,
 * focus and dim resources. The constructor picks the three resource paths for its direction, then
 * sizes and places the icon around the rectangle given by ViewInfo. SetFocus turns a requested
 * direction into focus or dim through SetStatus, and focusing the wheel starts a timer that spins
 * the icon in small steps. Each step is added to totalRotation, so stopping a non-guide animation
 * can turn the icon on to a whole turn and leave it upright.
 */
using System;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

using Timer = Tizen.NUI.Timer;
using Degree = Tizen.NUI.Degree;
using Vector3 = Tizen.NUI.Vector3;

namespace VisualController
{
    class ArrowImageBox : ImageBox
    {
        private readonly Direction direction;

        /// <summary>
        /// Only RightWheel gives positive steps; any other value, including the default before one
        /// is recorded, spins the wheel the other way.
        /// </summary>
        private Direction wheelDirection;

        private readonly string normalResourceUrl;
        private readonly string focusResourceUrl;
        private readonly string dimResourceUrl;

        private Timer timer;
        /// <summary>
        /// Counts timer ticks since the last stop; AnimationTick rotates on only the first 60 of
        /// them.
        /// </summary>
        private uint tick = 0;

        /// <summary>
        /// Set on every start; when true, steps are halved and StopAnimationTimer leaves the
        /// rotation and its total as they are.
        /// </summary>
        private bool isGuideAnimation = false;

        /// <summary>
        /// Degrees per tick; 60 ticks of 6 make exactly one 360-degree turn.
        /// </summary>
        private int baseDegree = 6;
        /// <summary>
        /// Signed sum of degrees rotated since the last reset, for example 10 right ticks give 60
        /// and 10 left ticks give -60.
        /// </summary>
        private int totalRotation = 0;

        public ArrowImageBox(Direction direction, ViewInfo baseViewInfo)
        {
            this.direction = direction;

            // The wheel uses its normal image for focus as well, so a focused wheel differs only
            // by spinning; a direction matched by no case leaves all three URLs null.
            switch (direction)
            {
                case Direction.Up:
                    normalResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_UP_NORMAL;
                    focusResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_UP_FOCUS;
                    dimResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_UP_DIM;
                    break;
                case Direction.Down:
                    normalResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_DOWN_NORMAL;
                    focusResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_DOWN_FOCUS;
                    dimResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_DOWN_DIM;
                    break;
                case Direction.Left:
                    normalResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_LEFT_NORMAL;
                    focusResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_LEFT_FOCUS;
                    dimResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_LEFT_DIM;
                    break;
                case Direction.Right:
                    normalResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_RIGHT_NORMAL;
                    focusResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_RIGHT_FOCUS;
                    dimResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_ARROW_RIGHT_DIM;
                    break;
                case Direction.Wheel:
                    normalResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_WHEEL_NORMAL;
                    focusResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_WHEEL_NORMAL;
                    dimResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.ICON_WHEEL_DIM;
                    break;
                default:
                    break;
            }

            UnitSize = GetUnitSize(direction);
            UnitPosition = GetArrowPosition(direction, baseViewInfo);

            ResourceUrl = normalResourceUrl;
        }

        public UnitPosition GetArrowPosition(ViewInfo viewInfo)
        {
            return GetArrowPosition(direction, viewInfo);
        }

        /// <summary>
        /// Static so a layout can be computed without an instance. Up sits just above the
        /// rectangle, Down just below its bottom edge, Left and Right flush against its sides, each
        /// centred on the other axis; Wheel is centred on the rectangle. Example: x=100, width=50
        /// with a 12-wide Left arrow gives x=88.
        /// </summary>
        public static UnitPosition GetArrowPosition(Direction direction, ViewInfo viewInfo)
        {
            var width = GetUnitSize(direction).Width;
            var height = GetUnitSize(direction).Height;

            var center = new UnitPosition(GetCenterX(viewInfo, width), GetCenterY(viewInfo, height));

            switch (direction)
            {
                case Direction.Up:
                    return new UnitPosition(center.X, viewInfo.y - height);
                case Direction.Down:
                    return new UnitPosition(center.X, viewInfo.y + viewInfo.height);
                case Direction.Left:
                    return new UnitPosition(viewInfo.x - width, center.Y);
                case Direction.Right:
                    return new UnitPosition(viewInfo.x + viewInfo.width, center.Y);
                case Direction.Wheel:
                default:
                    return new UnitPosition(center.X, center.Y);
            }
        }

        /// <summary>
        /// Integer division rounds toward zero, e.g. x=100, width=50, icon 17 gives 100 + 33/2 =
        /// 116.
        /// </summary>
        private static int GetCenterX(ViewInfo viewInfo, int width)
        {
            return viewInfo.x + ((viewInfo.width - width) / 2);
        }

        private static int GetCenterY(ViewInfo viewInfo, int height)
        {
            return viewInfo.y + ((viewInfo.height - height) / 2);
        }

        /// <summary>
        /// Vertical arrows are 17 by 12, horizontal ones the same turned 12 by 17, and the wheel or
        /// any other value 18 by 18.
        /// </summary>
        public static UnitSize GetUnitSize(Direction direction)
        {
            switch (direction)
            {
                case Direction.Up:
                case Direction.Down:
                    return new UnitSize(17, 12);
                case Direction.Left:
                case Direction.Right:
                    return new UnitSize(12, 17);
                case Direction.Wheel:
                default:
                    return new UnitSize(18, 18);
            }
        }

        /// <summary>
        /// LeftWheel and RightWheel both target the single wheel icon and record which way it
        /// spins; the parameter hides the field, so only the icon whose own direction matches is
        /// focused and every other is dimmed.
        /// </summary>
        public void SetFocus(Direction direction)
        {
            if (direction == Direction.LeftWheel || direction == Direction.RightWheel)
            {
                wheelDirection = direction;
                direction = Direction.Wheel;
            }

            if (this.direction == direction)
            {
                SetStatus(ImageStatus.Focus);
            }
            else
            {
                SetStatus(ImageStatus.Dim);
            }
        }

        /// <summary>
        /// Normal and Dim stop the timer, which also rewinds the wheel unless a guide animation was
        /// the last one started; Focus starts spinning only on the wheel.
        /// </summary>
        public void SetStatus(ImageStatus status)
        {
            switch (status)
            {
                case ImageStatus.Normal:
                    ResourceUrl = normalResourceUrl;
                    StopAnimationTimer();

                    break;
                case ImageStatus.Focus:
                    ResourceUrl = focusResourceUrl;

                    if (direction == Direction.Wheel)
                    {
                        StartAnimationTimer();
                    }
                    break;
                case ImageStatus.Dim:
                    ResourceUrl = dimResourceUrl;
                    StopAnimationTimer();
                    break;
            }
        }

        public void StartAnimationTimer(bool isGuide = false, Direction direction = Direction.None)
        {
            isGuideAnimation = isGuide;
            // The animation duration is split into 60 tick intervals by integer division, so the
            // 60 ticks roughly span that duration.
            var duration = isGuide ? (uint)DEFINE.DURATION_GUIDE_ROTATION_ANIMATION / 60u : (uint)DEFINE.DURATION_VSC_ANIMATION / 60u;

            if (direction == Direction.LeftWheel || direction == Direction.RightWheel)
            {
                wheelDirection = direction;
            }

            // isGuideAnimation is already set above, so this stop rewinds the icon only for a
            // non-guide start; it also disposes any running timer so just one drives the rotation.
            StopAnimationTimer();

            timer = new Timer(duration);
            timer.Tick += AnimationTick;
            timer.Start();
        }

        private void StopAnimationTimer()
        {
            // Reset so the next start gets a fresh run of 60 steps.
            tick = 0;

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= AnimationTick;
                timer.Dispose();
                timer = null;
            }

            if (!isGuideAnimation)
            {
                InitWheelIcon();
                totalRotation = 0;
            }
        }

        /// <summary>
        /// Returning true keeps the timer alive after 60 ticks; the extra ticks do nothing until it
        /// is stopped. Guide steps are 6/2 = 3 degrees, so a guide run turns 180 degrees, while a
        /// normal right run turns 60 × 6 = 360.
        /// </summary>
        private bool AnimationTick(object source, EventArgs e)
        {
            if (tick > 59)
            {
                return true;
            }
            tick++;

            var degree = wheelDirection == Direction.RightWheel ? baseDegree : -1 * baseDegree;
            degree = isGuideAnimation ? (degree / 2) : degree;

            totalRotation += degree;

            RotateBy(new Degree(degree), new Vector3(0.0f, 0.0f, 1.0f));

            return true;
        }

        /// <summary>
        /// Rotates by whatever brings the sum to a whole turn: a total of 90 adds 270, a total of
        /// -90 adds -270; 0 or exactly 360 needs nothing.
        /// </summary>
        private void InitWheelIcon()
        {
            var degree = 0;
            if (totalRotation == 0 || totalRotation == 360)
            {
                return;
            }
            else if (totalRotation > 0)
            {
                degree = 360 - totalRotation;
            }
            else
            {
                degree = -360 - totalRotation;
            }
            RotateBy(new Degree(degree), new Vector3(0.0f, 0.0f, 1.0f));
        }
    }
}
