/*
 * Shows a left or right rotation hint image centred on a base view and plays a one-shot
 * fade-and-turn animation over it. The constructor picks the image only for Left or Right and
 * otherwise logs an error, leaving ResourceUrl unset. The box has a fixed 20 by 20 size, and
 * StartRotateAnimation can be called again at any time because it clears and replays one reused
 * animation.
 */
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

using Application = Tizen.Applications.Application;

namespace VisualController
{
    class GuideImageBox : ImageBox
    {
        private readonly Direction direction;
        /// <summary>
        /// Built once per box and cleared before each play, so repeated starts do not stack
        /// animations.
        /// </summary>
        private FluxAnimation rotateShowAnimation = new FluxAnimation(DEFINE.DURATION_GUIDE_ROTATION_ANIMATION);

        public GuideImageBox(Direction direction, ViewInfo baseViewInfo)
        {
            this.direction = direction;

            switch (direction)
            {
                case Direction.Left:
                    ResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.IMG_ROTATE_LEFT;
                    break;
                case Direction.Right:
                    ResourceUrl = Application.Current.DirectoryInfo.Resource + DEFINE.IMG_ROTATE_RIGHT;
                    break;
                default:
                    LOG.E("GuideImageBox doesn't support other directions.");
                    break;
            }

            UnitSize = GetUnitSize();
            UnitPosition = GetPosition(baseViewInfo);
        }

        public UnitPosition GetImagePosition(ViewInfo viewInfo)
        {
            return GetPosition(viewInfo);
        }

        /// <summary>
        /// Centres the fixed box on the view, e.g. x=0, width=100 gives x=40.
        /// </summary>
        private UnitPosition GetPosition(ViewInfo viewInfo)
        {
            var width = GetUnitSize().Width;
            var height = GetUnitSize().Height;

            var center = new UnitPosition(GetCenterX(viewInfo, width), GetCenterY(viewInfo, height));
            return new UnitPosition(center.X, center.Y);
        }

        private static int GetCenterX(ViewInfo viewInfo, int width)
        {
            return viewInfo.x + ((viewInfo.width - width) / 2);
        }

        private static int GetCenterY(ViewInfo viewInfo, int height)
        {
            return viewInfo.y + ((viewInfo.height - height) / 2);
        }

        public static UnitSize GetUnitSize()
        {
            return new UnitSize(20, 20);
        }

        public void StartRotateAnimation()
        {
            // Right starts at -30 degrees and animates to +30, a 60-degree sweep; Left mirrors it,
            // so the start orientation must be set before the animation plays.
            var rotateDegree = (direction == Direction.Right) ? 30.0f : -30.0f;
            Orientation = new Rotation(new Radian(new Degree(-1 * rotateDegree)), new Vector3(0.0f, 0.0f, 1.0f));

            rotateShowAnimation.Clear();
            // The two opacity entries fade the image in at the start and out again later in the
            // run, while the orientation entry spans the full guide duration.
            rotateShowAnimation.AnimateTo(this, "Opacity", 1.0f, 0, 333);
            rotateShowAnimation.AnimateTo(this, "Opacity", 0.0f, 
                500, 1000);
            rotateShowAnimation.AnimateTo(this, "Orientation",
                new Rotation(new Radian(new Degree(rotateDegree)), new Vector3(0.0f, 0.0f, 1.0f)), 0, DEFINE.DURATION_GUIDE_ROTATION_ANIMATION);
            rotateShowAnimation.Play();
        }
    }
}
