/*
 * Draws a box of up to four edge arrows around a card. The constructor builds all four arrow
 * layouts but adds none, so no arrow shows until SetEnable adds it as a child. MatchSizeTo grows
 * the box past the card on every side and moves it back by the same amount so the arrows sit
 * outside the card's edges.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Utility;
using ZenlaLix.Common;

namespace MimeVex.STComponent.FavoriteTab
{
    /// <summary>
    /// Arrow buttons to enable/disable moving the focused card
    /// </summary>
    class ChangeOrderGuideArrow : Layout
    {
        public enum ArrowDirection
        {
            Top,
            Left,
            Right,
            Bottom
        }

        /// <summary>
        /// Built once in UIInit and kept even while detached, so SetEnable can add and remove the
        /// same instances again.
        /// </summary>
        private Layout topArrowLayout;
        private Layout leftArrowLayout;
        private Layout rightArrowLayout;
        private Layout bottomArrowLayout;

        public ChangeOrderGuideArrow() : base(LayoutTypes.RelativeLayout)
        {
            UIInit();
        }

        private void UIInit()
        {
            LayoutParam.Align = Aligns.Center;

            // Vertical arrows are 6 wide by 4 high and horizontal ones 4 by 6, the same shape
            // turned sideways.
            topArrowLayout = CreateArrowLayout(Aligns.TopCenter, 6, 4, "st_device_move_arrow_up.svg");
            leftArrowLayout = CreateArrowLayout(Aligns.MiddleLeft, 4, 6, "st_device_move_arrow_left.svg");
            rightArrowLayout = CreateArrowLayout(Aligns.MiddleRight, 4, 6, "st_device_move_arrow_right.svg");
            bottomArrowLayout = CreateArrowLayout(Aligns.BottomCenter, 6, 4, "st_device_move_arrow_down.svg");
        }
        /// <summary>
        /// Match this size to the given component's size
        /// (size+2*ring thickness)
        /// </summary>
        public void MatchSizeTo(ComponentBase component)
        {
            Logger.Start();

            // Five display units are turned into pixels. This one value serves both as the margin
            // on each side and as the negative offset.
            var padding = DisplayMetrics.Instance.UnitToPixel(5);

            // The using blocks dispose the old Size and Position objects after new ones have been
            // assigned.
            using (var prevSize = Size)
            {
                // A card whose Size is null is treated as 0 by 0. For a 100 by 50 card with
                // padding p, the box becomes 100+2p by 50+2p.
                Size = new Tizen.NUI.Size(
                    (component.Size?.Width ?? 0) + (padding * 2),
                    (component.Size?.Height ?? 0) + (padding * 2));
            }
            using (var prevPosition = Position)
            {
                // The negative offset shifts the box up and left by p, so it reaches p past every
                // edge of a card that starts at the same origin.
                Position = new Tizen.NUI.Position(
                    -padding,
                    -padding);
            }

            UpdateLayout();

            Logger.End();
        }

        /// <summary>
        /// Turns on/off an arrow with the given enabled pram.
        /// </summary>
        public void SetEnable(ArrowDirection direction, bool enabled)
        {
            // Any value outside the four named members maps to null and is logged rather than
            // thrown.
            var arrow = direction switch
            {
                ArrowDirection.Top => topArrowLayout,
                ArrowDirection.Left => leftArrowLayout,
                ArrowDirection.Right => rightArrowLayout,
                ArrowDirection.Bottom => bottomArrowLayout,
                _ => null
            };

            if (arrow == null)
            {
                Logger.Error($"Unknown direction: {direction}");
                return;
            }
            // The Contains checks make repeated calls harmless: enabling an arrow twice adds it
            // once, and disabling an absent arrow does nothing.
            if (enabled == true && !Children.Contains(arrow))
            {
                Add(arrow);
            }
            else if (enabled == false && Children.Contains(arrow))
            {
                Remove(arrow);
            }
        }

        public Layout CreateArrowLayout(Aligns align, int width, int height, string path)
        {
            // The arrow layout fills the whole box, and its align setting pins its image to one
            // edge or corner.
            var arrowLayout = new Layout();
            arrowLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
            arrowLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToParent;
            arrowLayout.LayoutParam.Align = align;

            var img = new ImageBox
            {
                UnitSizeWidth = width,
                UnitSizeHeight = height,
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath(path)
            };

            arrowLayout.Add(img);
            arrowLayout.UpdateLayout();
            return arrowLayout;
        }
    }
}
