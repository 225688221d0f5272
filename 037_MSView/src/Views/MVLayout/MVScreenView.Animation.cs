/*
 * Plays this screen's part of a layout-change animation, which the view controller requests with
 * an AnimationInfo holding source and destination rectangles for each screen position.
 * OnPlayAnimationEvent takes this screen's target size and its offset from source to destination,
 * then picks a path by animation type: it animates this screen, collapses a screen that is not the
 * animated one into a 1x1 rect from GetNonAnimatedScreenRect, or iconifies it at its source spot.
 * isPlayingAnimation and SupportAnimation are turned on when an animation starts and off in
 * OnFinishedAnimation. OnLayoutSyncUpdateDoneEvent undoes any iconify.
 */
using MSView.Common;
using MSView.Controls.Screen;
using static MSView.Models.Layout.MVAnimation;
using MSView.Models.MVLayout;
using System;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using MSView.Models.Layout;

namespace MSView.Views.MVLayout
{
    public partial class MVScreenView
    {
        /// <summary>
        /// Set when this view starts an animation and cleared only in OnFinishedAnimation.
        /// OnSizeChanged, ShowDescriptionView and TimeOutFocusGuideLine read it to hold back layout
        /// and overlay work while the screen is moving.
        /// </summary>
        private bool isPlayingAnimation = false;

        /// <summary>
        /// For every type, both rect maps are indexed with MyPosition before the switch, so both
        /// must hold this screen's position.
        /// </summary>
        private void OnPlayAnimationEvent(AnimationInfo info)
        {
            FSLogger.Error(String.Format("[{0}] OnPlayAnimationEvent! type:[{1}]", viewController.GetScreenInfo(), info.Type));

            // All three animation types share this bezier easing and the 1000 ms duration.
            AlphaFunction alphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
            int duration = 1000;
            int width = info.DestScreenRectMap[viewController.MyPosition].Size.W;
            int height = info.DestScreenRectMap[viewController.MyPosition].Size.H;
            // The target is an offset, not an absolute coordinate: a source X of 960 and a
            // destination X of 0 give positionX -960, and a screen that does not move gets (0,0).
            int positionX = info.DestScreenRectMap[viewController.MyPosition].Position.X - info.SrcScreenRectMap[viewController.MyPosition].Position.X;
            int positionY = info.DestScreenRectMap[viewController.MyPosition].Position.Y - info.SrcScreenRectMap[viewController.MyPosition].Position.Y;
            PixelRect srcRect;
            switch (info.Type)
            {
                // Only the position is animated here. The size stays as it is.
                case LayoutChangeAnimationType.PIPToggle:
                    isPlayingAnimation = true;
                    FSLogger.Error(String.Format("[{0}] AnimateTo Positon X:[{1}] Y:[{2}]", viewController.MyPosition, positionX, positionY));
                    VirtualScreenComponentManager.Instance.AnimateTo(vsComponent, "Position", new Position(positionX, positionY), 0, duration, alphaFunction);
                    vsComponent.SupportAnimation = true;
                    break;
                case LayoutChangeAnimationType.SizeChange:
                    // A screen that is not the animated one gets its offset recomputed against the
                    // 1x1 rect instead of its destination rect. It is then iconified, and its size
                    // and position are set directly and also passed to AnimateTo.
                    if (viewController.MyPosition != info.AnimatedScreen)
                    {
                        FSLogger.Error(String.Format("[{0}] Non animated screen. Set pixel size to 1x1.", viewController.MyPosition));
                        PixelRect nonAnimatedScreenRect = GetNonAnimatedScreenRect(info);
                        positionX = nonAnimatedScreenRect.Position.X - info.SrcScreenRectMap[viewController.MyPosition].Position.X;
                        positionY = nonAnimatedScreenRect.Position.Y - info.SrcScreenRectMap[viewController.MyPosition].Position.Y;
                        vsComponent.Iconify(true, nonAnimatedScreenRect.Position.X, nonAnimatedScreenRect.Position.Y, nonAnimatedScreenRect.Size.W, nonAnimatedScreenRect.Size.H);
                        vsComponent.Size = new Size(nonAnimatedScreenRect.Size.W, nonAnimatedScreenRect.Size.H);
                        vsComponent.Position = new Position(positionX, positionY);
                        VirtualScreenComponentManager.Instance.AnimateTo(vsComponent, "Size", new Size(nonAnimatedScreenRect.Size.W, nonAnimatedScreenRect.Size.H), 0, duration, alphaFunction);
                        VirtualScreenComponentManager.Instance.AnimateTo(vsComponent, "Position", new Position(positionX, positionY), 0, duration, alphaFunction);
                    }
                    else
                    {
                        FSLogger.Error(String.Format("[{0}] AnimateTo Size W:[{1}] H:[{2}]", viewController.MyPosition, width, height));
                        FSLogger.Error(String.Format("[{0}] AnimateTo Positon X:[{1}] Y:[{2}]", viewController.MyPosition, positionX, positionY));
                        VirtualScreenComponentManager.Instance.AnimateTo(vsComponent, "Size", new Size(width, height), 0, duration, alphaFunction);
                        VirtualScreenComponentManager.Instance.AnimateTo(vsComponent, "Position", new Position(positionX, positionY), 0, duration, alphaFunction);
                    }

                    // This is set after the AnimateTo calls in both branches, unlike the other two
                    // types, which set it first.
                    isPlayingAnimation = true;
                    vsComponent.SupportAnimation = true;
                    break;
                case LayoutChangeAnimationType.PositionChange:
                    // For a portrait destination, each nonzero offset is first moved one pixel
                    // toward zero.
                    if (info.Destination.GetDeviceRotationType() == DeviceRotationType.Portrait)
                    {
                        CoordinateAnimateToPosition(viewController.MyPosition, ref positionX, ref positionY);    // check if {-1,1} or {0} situation
                    }
                    else
                    {
                        FSLogger.Error(String.Format("[{0}] AnimateTo Positon X:[{1}] Y:[{2}]", viewController.MyPosition, positionX, positionY));
                    }
                    // A non-animated screen that would move is iconified at its source position
                    // with a 1x1 size. A non-animated screen whose offset is (0,0) is left as it
                    // is.
                    if (CheckIfDimScreen(info, positionX, positionY, out srcRect))
                    {
                        vsComponent.Iconify(true, srcRect.Position.X, srcRect.Position.Y, 1, 1);
                    }
                    else if (viewController.MyPosition == info.AnimatedScreen)
                    {
                        isPlayingAnimation = true;
                        VirtualScreenComponentManager.Instance.AnimateTo(vsComponent, "Position", new Position(positionX, positionY), 0, duration, alphaFunction);
                        vsComponent.SupportAnimation = true;
                    }
                    break;
                default:
                    FSLogger.Error("Invalid type");
                    break;
            }
        }

        /// <summary>
        /// Returns true only when this screen is not the animated one, the offset is nonzero, and
        /// the source map has this screen's position. Because of short-circuiting, srcRect stays a
        /// default PixelRect whenever an earlier condition fails.
        /// </summary>
        private bool CheckIfDimScreen(AnimationInfo info, int posX, int posY, out PixelRect srcRect)
        {
            srcRect = new PixelRect();
            return viewController.MyPosition != info.AnimatedScreen && (posX != 0 || posY != 0) && info.SrcScreenRectMap.TryGetValue(viewController.MyPosition, out srcRect);
        }

        private void CoordinateAnimateToPosition(MVScreenPosition screenPosition, ref int posX, ref int posY)
        {
            // Each value moves one step toward zero: 5 gives 4, -3 gives -2, and 1, -1 and 0 all
            // give 0.
            int x = posX > 0 ? (posX - 1) : (posX < 0 ? (posX + 1) : posX);
            int y = posY > 0 ? (posY - 1) : (posY < 0 ? (posY + 1) : posY);

            FSLogger.Error(String.Format("[{0}] Coordinated AnimateTo Positon X:[{1}->{2}] Y:[{3}->{4}]", screenPosition, posX, x, posY, y));
            posX = x;
            posY = y;
        }

        /// <summary>
        /// Subscribed in Initialize and removed in Terminate. The flag check means only a view that
        /// started an animation turns SupportAnimation back off.
        /// </summary>
        private void OnFinishedAnimation(object sender, VirtualScreenComponentManager.FinishedEventArgs e)
        {
            FSLogger.Error(String.Format("[{0}] OnFinishedAnimation", viewController.MyPosition));
            if (isPlayingAnimation)
            {
                isPlayingAnimation = false;
                vsComponent.SupportAnimation = false;
            }
        }

        private void OnLayoutSyncUpdateDoneEvent()
        {
            FSLogger.Error("OnLayoutSyncUpdateDoneEvent");
            // Clears the iconify set by the SizeChange or PositionChange branches. The rect
            // arguments are all zero.
            vsComponent.Iconify(false, 0, 0, 0, 0);
        }

        /// <summary>
        /// Non-animated screen is animated from 1x1 pixel size.
        /// Window(In ACR window) corresponding to each screen on ACR screen is located in a specific position.
        /// When the position of ACR window is the same as the window's destination location, it is now known whether it is left or right.
        /// We use the information of the current column to determine the starting pixel size of the non-animated screen.
        /// </summary>
        /// <param name="info">Animation info</param>
        /// <returns>Pixel size and position value</returns>
        private PixelRect GetNonAnimatedScreenRect(AnimationInfo info)
        {
            // The column is looked up for the animated screen, not for this one.
            Column currentColumn = Singleton<ScreenSizeOrderControl>.GetInstance().GetCurrentScreenColumnBeforeInitOrderLists((ScreenInfo)info.AnimatedScreen);
            FSLogger.Error(String.Format("currentColumn:[{0}]", currentColumn));
            PixelRect animationScreenRect = new PixelRect();
            // The rect is always 1x1. With an invalid column, its position keeps the default
            // values of a new PixelRect.
            animationScreenRect.Size.W = animationScreenRect.Size.H = 1;
            switch (currentColumn)
            {
                case Column.Left:
                    // For the left column, X is 1 in ultra-wide mode and MaximumPixelWidth - 2
                    // otherwise.
                    animationScreenRect.Position.X = info.Source.IsUltraWideMode() ? 1 : ResolutionConfig.MaximumPixelWidth - 2;
                    // Y is offset by twice the position's numeric value, so each screen starts on
                    // its own pixel: value 2 gives Y 4, or MaximumPixelHeight - 4 when counted
                    // from the bottom.
                    animationScreenRect.Position.Y = info.Source.IsUltraWideMode() && info.Source.GetUltraWidePositionType() != UltraWidePositionType.Top ?
                        2 * (int)viewController.MyPosition : ResolutionConfig.MaximumPixelHeight - 2 * (int)viewController.MyPosition;
                    break;
                case Column.Right:
                    // The right column always starts at X 1, and its Y choice mirrors the left
                    // column's.
                    animationScreenRect.Position.X = 1;
                    animationScreenRect.Position.Y = info.Source.IsUltraWideMode() && info.Source.GetUltraWidePositionType() != UltraWidePositionType.Top ?
                        ResolutionConfig.MaximumPixelHeight - 2 * (int)viewController.MyPosition : 2 * (int)viewController.MyPosition;
                    break;
                default:
                    FSLogger.Error("Column is invalid.");
                    break;
            }
            FSLogger.Error(String.Format("[{0}] rect:[{1}][{2}][{3}][{4}]", viewController.MyPosition,
                animationScreenRect.Position.X, animationScreenRect.Position.Y, animationScreenRect.Size.W, animationScreenRect.Size.H));
            return animationScreenRect;
        }
    }
}
