/*
 * Computes the pixel rectangles that each screen of a multi-view layout occupies before and after
 * a layout change, so that an animation can move between them. Building an AnimationInfo picks a
 * calculation by animation type. It fills a source map from the source state with screens in their
 * plain 1..N order, and a destination map from the destination state with the caller's order. Each
 * calculation reads zone sizes from the ScreenSizeManager singleton, turns units into pixels with
 * DisplayMetrics, and centers or corner-anchors the rectangles against the ResolutionConfig
 * maximum size. For size and position changes the destination pass runs only after
 * UpdateReceiveZoneSize has been given the new order, and the rotation state decides which axis
 * counts as width.
 */
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;
using MSView.Common;
using MSView.Models.MVLayout;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Screen;
using MSView.Controls.System;
using Tizen.TV.FLUX;
using MVScreenPosition = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;

namespace MSView.Models.Layout
{
    /// <summary>
    /// Animation base on screen percentage-based unit of screen.
    /// </summary>
    public class MVAnimation
    {
        /// <summary>
        /// Pixel position represents coordination(x,y) of screen pixel position.
        /// </summary>
        public class PixelPosition
        {
            /// <summary>
            /// Both coordinates start at zero, so a rect whose position is never calculated reports
            /// the top-left corner (0,0).
            /// </summary>
            public int X { get; set; } = 0;
            public int Y { get; set; } = 0;
        }

        /// <summary>
        /// Pixel size represents size(width, height) of screen pixel size.
        /// </summary>
        public class PixelSize
        {
            /// <summary>
            /// Width and height in pixels, filled from zone sizes converted by
            /// DisplayMetrics.UnitToPixel; both stay zero until they are set.
            /// </summary>
            public int W { get; set; } = 0;
            public int H { get; set; } = 0;
        }

        /// <summary>
        /// Pixel rect represents rect info(position(x,y), size(width, height)) of screen pixel rect.
        /// </summary>
        public class PixelRect
        {
            /// <summary>
            /// Position and Size are created together with the rect, so callers can assign W, H, X
            /// and Y directly on a new PixelRect.
            /// </summary>
            public PixelPosition Position { get; set; } = new PixelPosition();
            public PixelSize Size { get; set; } = new PixelSize();
        }

        /// <summary>
        /// AnimationInfo describes how animation is performed.
        /// To show correct animation, it calculates and has pixel rect value for animated screen.
        /// </summary>
        public class AnimationInfo
        {
            /// <summary>
            /// Gap in layout units between a PIP sub screen and the screen edges; it is converted
            /// to pixels before use in CalculatePixelRectForPIPToggle.
            /// </summary>
            private const int PIP_LAYOUT_PADDING = 7;

            public LayoutChangeAnimationType Type { get; private set; }
            public MVState Source { get; private set; }
            public MVState Destination { get; private set; }
            public RequestInfo RequestInfo { get; private set; }
            /// <summary>
            /// Rects before the animation, keyed by screen position; the map stays empty when the
            /// type or screen count has no matching calculation.
            /// </summary>
            public Dictionary<MVScreenPosition, PixelRect> SrcScreenRectMap { get; private set; }
            /// <summary>
            /// Rects after the animation, keyed the same way and built with Order as the
            /// slot-to-screen mapping.
            /// </summary>
            public Dictionary<MVScreenPosition, PixelRect> DestScreenRectMap { get; private set; }
            /// <summary>
            /// Destination screen order: entry k-1 gives the screen placed at slot k, as read by
            /// GetNextOrderPosition.
            /// </summary>
            public List<ScreenInfo> Order { get; private set; }
            /// <summary>
            /// Stored as given; none of the rect calculations in this class read it.
            /// </summary>
            public MVScreenPosition AnimatedScreen { get; private set; }


            /// <summary>
            /// The calculation runs inside the constructor, so both maps are ready as soon as the
            /// object exists. For size and position changes, construction also pushes Order into
            /// the ScreenSizeManager singleton as a side effect.
            /// </summary>
            public AnimationInfo(LayoutChangeAnimationType type, MVScreenPosition animatedScreen, MVState src, MVState dest, RequestInfo info, List<ScreenInfo> order)
            {
                Type = type;
                AnimatedScreen = animatedScreen;
                Source = src;
                Destination = dest;
                RequestInfo = info;
                // Both maps start empty. The size and position calculations replace them, while
                // the PIP toggle adds entries to these same instances.
                SrcScreenRectMap = new Dictionary<MVScreenPosition, PixelRect>();
                DestScreenRectMap = new Dictionary<MVScreenPosition, PixelRect>();
                Order = order;
                CalculatePixelRect();
            }

            /// <summary>
            /// It calculates pixel rect of screen that is animated.
            /// </summary>
            private void CalculatePixelRect()
            {
                // An unknown type is only logged, which leaves both maps empty.
                switch (Type)
                {
                    case LayoutChangeAnimationType.SizeChange :
                        CalculatePixelRectForSizeChange();
                        break;
                    case LayoutChangeAnimationType.PIPToggle:
                        CalculatePixelRectForPIPToggle();
                        break;
                    case LayoutChangeAnimationType.PositionChange:
                        CalculatePixelRectForPositionChange();
                        break;
                    default:
                        FSLogger.Error("AnimationType is invalid");
                        break;
                }

            }

            /// <summary>
            /// It calculate pixel rect for size change animation.
            /// 
            /// Main purpose of size change animation is source and destination animation layout changed when animation starts.
            /// </summary>
            private void CalculatePixelRectForSizeChange()
            {
                // Ultra wide layouts stack their screens in one vertical column and use their own
                // loop order, so they skip the left/right column split below.
                if (Destination.IsUltraWideMode())
                {
                    CalculateUltraWide2screenPixelRectForSizeChange();
                    return;
                }

                switch (Destination.GetScreenType())
                {
                    case ScreenType.Screen2:
                    case ScreenType.Screen3:
                    case ScreenType.Screen4:
                    case ScreenType.Screen5:
                        {
                                // The source is laid out first, using the identity order from
                                // GetStateOrder, before UpdateReceiveZoneSize hands the manager
                                // the new Order. The destination pass then reads its zone sizes
                                // after that update.
                                SrcScreenRectMap = GetPixelRectForSizeChange(Source, GetStateOrder(Source));
                                Singleton<ScreenSizeManager>.GetInstance().UpdateReceiveZoneSize(Order);
                                DestScreenRectMap = GetPixelRectForSizeChange(Destination, Order);
                                break;
                        }
                    // Other screen types leave both maps empty, so no rects are animated.
                    default:
                        break;
                }
            }

            private void CalculateUltraWide2screenPixelRectForSizeChange()
            {
                // Only two-screen ultra wide destinations are handled; any other destination is
                // logged and leaves both maps empty.
                if(Destination.GetScreenType() != ScreenType.Screen2)
                {
                    FSLogger.Error("Size change animation is only for 2screen.");
                    return;
                }

                SrcScreenRectMap = GetPixelRectOnUltraWide(Source, GetStateOrder(Source));
                Singleton<ScreenSizeManager>.GetInstance().UpdateReceiveZoneSize(Order);
                DestScreenRectMap = GetPixelRectOnUltraWide(Destination, Order);
            }

            /// <summary>
            /// Builds a single centered column: the first loop collects sizes and the total height,
            /// and the second assigns positions from top to bottom. Example with identity order:
            /// heights 500 and 300 with a 20 pixel gap give totalHeight 820. On a 1080 tall screen
            /// yPos then starts at (1080-820)/2 = 130, and the second screen starts at 130+500+20 =
            /// 650.
            /// </summary>
            private Dictionary<MVScreenPosition, PixelRect> GetPixelRectOnUltraWide(MVState state, List<ScreenInfo> order)
            {
                FSLogger.Error("GetPixelRectOnUltraWide MVState:[" + state.Name + "]");
                Dictionary<MVScreenPosition, PixelRect> map = new Dictionary<MVScreenPosition, PixelRect>();
                MVLayoutStyleJson layoutData = state.GetLayoutData();
                // Calculate Layout Paddings
                int padding = DisplayMetrics.Instance.UnitToPixel(layoutData.Layout.LayoutParam.ItemGap); // landscape position

                // Calculate total width and height based on destination's size
                int totalHeight = 0;
                int maxWidth = 0;

                // The loop order decides which screen is stacked first. It lists all five screens,
                // so the checks below stop at the first entry beyond the state's screen count.
                List<ScreenInfo> loopOrder = GetLoopOrderForUltraWide(state);
                foreach (ScreenInfo screen in loopOrder)
                {
                    MVScreenPosition loopScreen = (MVScreenPosition)screen;
                    if((int)loopScreen > (int)state.GetScreenType())
                    {
                        break;
                    }

                    // The screen for this slot comes from the order, its zone size is looked up by
                    // that screen, and the rect is stored under the slot.
                    MVScreenPosition nextPosition = GetNextOrderPosition(order, loopScreen);
                    map.Add(loopScreen, new PixelRect());
                    MVScreenInfoSizeJson size;
                    Singleton<ScreenSizeManager>.GetInstance().GetZoneSize((ScreenInfo)nextPosition, layoutData, out size);
                    map[loopScreen].Size.W = DisplayMetrics.Instance.UnitToPixel((int)size.Width);
                    map[loopScreen].Size.H = DisplayMetrics.Instance.UnitToPixel((int)size.Height);

                    // maxWidth becomes the column width; totalHeight adds the gap only between
                    // items, never before the first one.
                    maxWidth = map[loopScreen].Size.W > maxWidth ? map[loopScreen].Size.W : maxWidth;
                    totalHeight += (totalHeight == 0 ? map[loopScreen].Size.H : padding + map[loopScreen].Size.H);
                }

                // Horizontal centering uses the widest screen, and the second loop shifts each
                // narrower screen right by half the width difference.
                int xPos = (GetMaximumPixelWidth() - maxWidth) / 2;
                int yPos = (GetMaximumPixelHeight() - totalHeight) / 2;
                foreach (ScreenInfo screen in loopOrder)
                {
                    MVScreenPosition loopScreen = (MVScreenPosition)screen;
                    if ((int)loopScreen > (int)state.GetScreenType())
                    {
                        break;
                    }

                    MVScreenPosition nextPosition = GetNextOrderPosition(order, loopScreen);
                    // Integer division truncates, so an odd width difference leaves the extra
                    // pixel on the right side.
                    int xPosOffset = (maxWidth - map[nextPosition].Size.W) / 2;

                    map[nextPosition].Position.X = xPos + xPosOffset;
                    map[nextPosition].Position.Y = yPos;
                    // Each following screen starts one gap below the bottom edge of the previous
                    // one.
                    yPos += padding + map[nextPosition].Size.H;
                }

                return map;
            }

            /// <summary>
            /// Two-screen states use the two-screen order. Larger states use the game-monitor order
            /// when CommonConfig.IsGameScreenMonitor is set, and the standard three-screen order
            /// otherwise.
            /// </summary>
            private List<ScreenInfo> GetLoopOrderForUltraWide(MVState state)
            {
                UltraWidePositionType type = state.GetUltraWidePositionType();

                if (state.GetScreenType() == ScreenType.Screen2)
                {
                    return Get2ScreenLoopOrderForUltraWide(type);
                }
                else if (CommonConfig.IsGameScreenMonitor)
                {
                    return Get3ScreenLoopOrderForArkUltraWide(type);
                }
                else
                {
                    return Get3ScreenLoopOrderForUltraWide(type);
                }
            }

            /// <summary>
            /// Top puts screen 1 first in the column, and any other position type puts screen 2
            /// first. Screens 3 to 5 trail, so the list always has five entries; callers stop
            /// before reaching the trailing ones.
            /// </summary>
            private List<ScreenInfo> Get2ScreenLoopOrderForUltraWide(UltraWidePositionType positionType)
            {
                List<ScreenInfo> list = new List<ScreenInfo>();

                if(positionType == UltraWidePositionType.Top)
                {
                    list.Add(ScreenInfo.ScreenInfo1);
                    list.Add(ScreenInfo.ScreenInfo2);
                }
                else
                {
                    list.Add(ScreenInfo.ScreenInfo2);
                    list.Add(ScreenInfo.ScreenInfo1);
                }

                list.Add(ScreenInfo.ScreenInfo3);
                list.Add(ScreenInfo.ScreenInfo4);
                list.Add(ScreenInfo.ScreenInfo5);

                return list;
            }

            /// <summary>
            /// Places screen 1 at the top, middle or bottom of the first three slots according to
            /// the position type, keeping 2 before 3. Bottom placement is the fallback for any type
            /// other than Top and Middle.
            /// </summary>
            private List<ScreenInfo> Get3ScreenLoopOrderForUltraWide(UltraWidePositionType positionType)
            {
                List<ScreenInfo> list = new List<ScreenInfo>();
                if(positionType == UltraWidePositionType.Top)
                {
                    list.Add(ScreenInfo.ScreenInfo1);
                    list.Add(ScreenInfo.ScreenInfo2);
                    list.Add(ScreenInfo.ScreenInfo3);
                }
                else if (positionType == UltraWidePositionType.Middle)
                {
                    list.Add(ScreenInfo.ScreenInfo2);
                    list.Add(ScreenInfo.ScreenInfo1);
                    list.Add(ScreenInfo.ScreenInfo3);
                }
                else
                {
                    list.Add(ScreenInfo.ScreenInfo2);
                    list.Add(ScreenInfo.ScreenInfo3);
                    list.Add(ScreenInfo.ScreenInfo1);
                }
                list.Add(ScreenInfo.ScreenInfo4);
                list.Add(ScreenInfo.ScreenInfo5);

                return list;
            }

            /// <summary>
            /// Places screen 1 the same way as the standard three-screen order, but keeps 3 before
            /// 2.
            /// </summary>
            private List<ScreenInfo> Get3ScreenLoopOrderForArkUltraWide(UltraWidePositionType positionType)
            {
                List<ScreenInfo> list = new List<ScreenInfo>();

                if (positionType == UltraWidePositionType.Top)
                {
                    list.Add(ScreenInfo.ScreenInfo1);
                    list.Add(ScreenInfo.ScreenInfo3);
                    list.Add(ScreenInfo.ScreenInfo2);
                }
                else if (positionType == UltraWidePositionType.Middle)
                {
                    list.Add(ScreenInfo.ScreenInfo3);
                    list.Add(ScreenInfo.ScreenInfo1);
                    list.Add(ScreenInfo.ScreenInfo2);
                }
                else
                {
                    list.Add(ScreenInfo.ScreenInfo3);
                    list.Add(ScreenInfo.ScreenInfo2);
                    list.Add(ScreenInfo.ScreenInfo1);
                }
                list.Add(ScreenInfo.ScreenInfo4);
                list.Add(ScreenInfo.ScreenInfo5);

                return list;
            }

            /// <summary>
            /// It calculate pixel rect for sizeChange animation.
            /// 
            /// Main purpose of size change animation is source and destination animation layout changed when animation starts.
            /// </summary>
            private Dictionary<MVScreenPosition, PixelRect> GetPixelRectForSizeChange(MVState state, List<ScreenInfo> order)
            {
                // Screens are split into a left column, given by GetLeftScreenList, and a right
                // column. Each column's widest item and stacked height are totaled separately.
                Dictionary<MVScreenPosition, PixelRect> map = new Dictionary<MVScreenPosition, PixelRect>();
                MVLayoutStyleJson layoutData = state.GetLayoutData();
                
                // Left column members are taken from the first entries of the order, so order must
                // hold at least as many entries as GetLeftScreenList indexes.
                List<MVScreenPosition> leftScreendPositions = GetLeftScreenList(state, order);

                // Calculate Layout Paddings
                int padding = DisplayMetrics.Instance.UnitToPixel(layoutData.Layout.LayoutParam.ItemGap); // landscape position

                // Calculate total width and height based on destination's size
                int totalHeight = 0, totalHeight_left = 0, totalWidth = 0;  // landscpace portrait : width, height
                int maxWidth = 0, maxWidth_left = 0;
                // The zone size is read for layout slot i but stored under the screen that the
                // order maps to slot i, so each screen takes the size of the slot it moves into.
                for (MVScreenPosition i = MVScreenPosition.Fisrt; (int)i <= (int)state.GetScreenType(); i++)
                {
                    MVScreenPosition nextPosition = GetNextOrderPosition(order, i);
                    FSLogger.Error(string.Format("[{0}] -> [{1}]", i, nextPosition));
                    // The order must not map two slots to the same screen, because Dictionary.Add
                    // throws on a duplicate key.
                    map.Add(nextPosition, new PixelRect());
                    MVScreenInfoSizeJson size;
                    Singleton<ScreenSizeManager>.GetInstance().GetZoneSize((ScreenInfo)i, layoutData, out size);
                    map[nextPosition].Size.W = DisplayMetrics.Instance.UnitToPixel((int)size.Width);
                    map[nextPosition].Size.H = DisplayMetrics.Instance.UnitToPixel((int)size.Height);

                    if (leftScreendPositions.Contains(nextPosition))
                    {
                        maxWidth_left = map[nextPosition].Size.W > maxWidth_left ? map[nextPosition].Size.W : maxWidth_left;  // max width
                        totalHeight_left += (totalHeight_left == 0 ? map[nextPosition].Size.H : padding + map[nextPosition].Size.H); // Bring Max height
                    }
                    else
                    {
                        maxWidth = map[nextPosition].Size.W > maxWidth ? map[nextPosition].Size.W : maxWidth;
                        totalHeight += (totalHeight == 0 ? map[nextPosition].Size.H : padding + map[nextPosition].Size.H);
                    }
                }
                // Positions are calculated only outside portrait; in portrait every rect keeps its
                // size and the default (0,0) position.
                if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() != RotationState.Portrait)
                {
                    // Initialize rect position value of destination screen for landscpape
                    totalWidth = maxWidth_left + padding + maxWidth;

                    // Both columns together are centered horizontally. Example: a left width of
                    // 1900, a gap of 20 and a right width of 1000 on a 3840 wide screen give
                    // totalWidth 2920, xPos (3840-2920)/2 = 460 and xPos_right 460+1900+20 = 2380.
                    int xPos = (GetMaximumPixelWidth() - totalWidth) / 2;
                    int xPos_right = xPos + maxWidth_left + padding;
                    // Each column is centered vertically on its own height, so a short right
                    // column starts lower than a tall left one.
                    int yPos = (GetMaximumPixelHeight() - totalHeight_left) / 2;
                    int yPos_right = (GetMaximumPixelHeight() - totalHeight) / 2;

                    // Repeats the same slot-to-screen walk as the first loop, so screens are
                    // stacked in slot order within their column.
                    for (MVScreenPosition i = MVScreenPosition.Fisrt; (int)i <= (int)state.GetScreenType(); i++)
                    {
                        MVScreenPosition nextPosition = GetNextOrderPosition(order, i);
                        if (leftScreendPositions.Contains(nextPosition))
                        {
                            // A narrower screen is centered in its column by half the width
                            // difference.
                            int xPosOffset = (maxWidth_left - map[nextPosition].Size.W) / 2;

                            map[nextPosition].Position.X = xPos + xPosOffset;
                            map[nextPosition].Position.Y = yPos;
                            yPos += padding + map[nextPosition].Size.H;
                        }
                        else
                        {
                            int xPosOffset = (maxWidth - map[nextPosition].Size.W) / 2;

                            map[nextPosition].Position.X = xPos_right + xPosOffset;
                            map[nextPosition].Position.Y = yPos_right;
                            yPos_right += padding + map[nextPosition].Size.H;
                        }
                    }
                }

                return map;
            }

            /// <summary>
            /// It calculate pixel rect for position change animation.
            /// 
            /// Only available on portrait mode.
            /// </summary>
            private void CalculatePixelRectForPositionChange()
            {
                // Only available on portrait mode
                if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() != RotationState.Portrait)
                {
                    // Outside portrait, only an error is logged and both maps stay empty.
                    FSLogger.Error("Screen position animation only works vertically.");
                    return;
                }

                // Ultra wide destinations reuse the ultra wide column layout instead of the
                // portrait stack below.
                if (Destination.IsUltraWideMode())
                {
                    GetPixelRectForUltraWidePositionChangeOnPortrait();
                    return;
                }

                // Only two- and three-screen destinations are handled. The calls follow the same
                // order as in the size change: the source with identity order, then
                // UpdateReceiveZoneSize, then the destination.
                switch (Destination.GetScreenType())
                {
                    case ScreenType.Screen2:
                    case ScreenType.Screen3:
                        SrcScreenRectMap = GetPixelRectForPositionChangeOnPortrait(Source, GetStateOrder(Source));
                        Singleton<ScreenSizeManager>.GetInstance().UpdateReceiveZoneSize(Order);
                        DestScreenRectMap = GetPixelRectForPositionChangeOnPortrait(Destination, Order);
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Applies the ultra wide column layout to both states, in the same source, update,
            /// destination sequence; other screen counts leave the maps empty.
            /// </summary>
            private void GetPixelRectForUltraWidePositionChangeOnPortrait()
            {
                FSLogger.Error("GetPixelRectForUltraWidePositionChangeOnPortrait");

                switch (Destination.GetScreenType())
                {
                    case ScreenType.Screen2:
                    case ScreenType.Screen3:
                        SrcScreenRectMap = GetPixelRectOnUltraWide(Source, GetStateOrder(Source));
                        Singleton<ScreenSizeManager>.GetInstance().UpdateReceiveZoneSize(Order);
                        DestScreenRectMap = GetPixelRectOnUltraWide(Destination, Order);
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// It calculate pixel rect for position change animation.
            /// 
            /// Main purpose of position change animation is source and destination animation layout changed when animation starts.
            /// Only works on portrait mode.
            /// </summary>
            private Dictionary<MVScreenPosition, PixelRect> GetPixelRectForPositionChangeOnPortrait(MVState state, List<ScreenInfo> order)
            {
                // Lays all screens out in one column on a rotated screen. The axes are swapped, so
                // horizontal centering uses the maximum height and vertical centering uses the
                // maximum width.
                FSLogger.Error("GetPixelRectForSizeChange MVState:[" + state.Name + "]");
                Dictionary<MVScreenPosition, PixelRect> map = new Dictionary<MVScreenPosition, PixelRect>();
                MVLayoutStyleJson layoutData = state.GetLayoutData();

                // Calculate Layout Paddings
                int padding = DisplayMetrics.Instance.UnitToPixel(layoutData.Layout.LayoutParam.ItemGap);

                // Calculate total width and height based on destination's size
                int totalHeight = 0, totalWidth = 0;
                int maxWidth = 0;
                for (MVScreenPosition i = MVScreenPosition.Fisrt; (int)i <= (int)state.GetScreenType(); i++)
                {
                    // On a game screen monitor the slots are walked from last to first. With three
                    // screens, i = 1, 2, 3 reads slots 3, 2, 1, so the stack is reversed.
                    MVScreenPosition screenPosition = CommonConfig.IsGameScreenMonitor ? (MVScreenPosition)((int)state.GetScreenType() - (int)i + 1) : i;
                    MVScreenPosition nextPosition = GetNextOrderPosition(order, screenPosition);
                    map.Add(nextPosition,new PixelRect());
                    MVScreenInfoSizeJson size;
                    // The size is read for the slot and stored under the screen that the order
                    // maps to it.
                    Singleton<ScreenSizeManager>.GetInstance().GetZoneSize((ScreenInfo)screenPosition, layoutData, out size);
                    map[nextPosition].Size.W = DisplayMetrics.Instance.UnitToPixel((int)size.Width);
                    map[nextPosition].Size.H = DisplayMetrics.Instance.UnitToPixel((int)size.Height);

                    maxWidth = map[nextPosition].Size.W > maxWidth ? map[nextPosition].Size.W : maxWidth;
                    totalHeight += (totalHeight == 0 ? map[nextPosition].Size.H : padding + map[nextPosition].Size.H);
                }

                // Initialize rect position value of destination screen
                totalWidth = totalHeight;
                // The stacked height runs along the maximum width here. Example: a total of 1200
                // on a 2160 wide axis starts yPos at (2160-1200)/2 = 480.
                int xPos = (GetMaximumPixelHeight() - maxWidth) / 2;
                int yPos = (GetMaximumPixelWidth() - totalWidth) / 2;
                for (MVScreenPosition i = MVScreenPosition.Fisrt; (int)i <= (int)state.GetScreenType(); i++)
                {
                    // This must repeat the same slot walk as the first loop, so every screen
                    // looked up here already has an entry in the map.
                    MVScreenPosition screenPosition = CommonConfig.IsGameScreenMonitor ? (MVScreenPosition)((int)state.GetScreenType() - (int)i + 1) : i;
                    MVScreenPosition nextPosition = GetNextOrderPosition(order, screenPosition);
                    int xPosOffset = (maxWidth - map[nextPosition].Size.W) / 2;

                    map[nextPosition].Position.X = xPos + xPosOffset;
                    map[nextPosition].Position.Y = yPos;
                    yPos += padding + map[nextPosition].Size.H;
                }

                return map;
            }

            /// <summary>
            /// It calculate pixel rect for Pip toggle animation.
            /// 
            /// Main purpose of pip toggle animation is change position(origin position & origin size) of pip animated screen.
            /// </summary>
            private void CalculatePixelRectForPIPToggle()
            {
                // Only the PIP sub screen is animated: each map gets one rect keyed by the
                // destination's sub position, with its size taken from each state's layout and its
                // position from each state's corner.
                MVLayoutStyleJson sourceLayoutData = Source.GetLayoutData();
                MVLayoutStyleJson destLayoutData = Destination.GetLayoutData();

                // Calculate Layout Paddings
                int padding = DisplayMetrics.Instance.UnitToPixel(PIP_LAYOUT_PADDING);

                // Source Rect
                MVScreenPosition pipSub = Destination.GetPIPSubPosition();
                // The maps are fresh from the constructor and this method runs once per instance,
                // so Add meets no existing key.
                SrcScreenRectMap.Add(pipSub, new PixelRect());
                MVScreenInfoSizeJson sourceSize;
                Singleton<ScreenSizeManager>.GetInstance().GetZoneSize((ScreenInfo)pipSub, sourceLayoutData, out sourceSize);
                SrcScreenRectMap[pipSub].Size.W = DisplayMetrics.Instance.UnitToPixel((int)sourceSize.Width);
                SrcScreenRectMap[pipSub].Size.H = DisplayMetrics.Instance.UnitToPixel((int)sourceSize.Height);
                // The corner position depends on the size, so the size must be filled in before
                // this call.
                SrcScreenRectMap[pipSub].Position = GetPIPSubScreenPixelPosition(Source.GetPIPPositionType(), padding, SrcScreenRectMap[pipSub].Size);

                // Destination Rect
                DestScreenRectMap.Add(pipSub, new PixelRect());
                MVScreenInfoSizeJson destSize;
                Singleton<ScreenSizeManager>.GetInstance().GetZoneSize((ScreenInfo)pipSub, destLayoutData, out destSize);
                DestScreenRectMap[pipSub].Size.W = DisplayMetrics.Instance.UnitToPixel((int)destSize.Width);
                DestScreenRectMap[pipSub].Size.H = DisplayMetrics.Instance.UnitToPixel((int)destSize.Height);
                DestScreenRectMap[pipSub].Position = GetPIPSubScreenPixelPosition(Destination.GetPIPPositionType(), padding, DestScreenRectMap[pipSub].Size);
            }

            /// <summary>
            /// It calculate and return pixel position of pip screen.
            /// </summary>
            private PixelPosition GetPIPSubScreenPixelPosition(PIPPositionType type, int layoutPadding, PixelSize size)
            {
                // The position is anchored to a corner with layoutPadding from both edges; an
                // unknown type is logged and leaves the position at (0,0).
                PixelPosition pos = new PixelPosition();
                // In portrait the axes are swapped: X is bounded by the maximum height and Y by
                // the maximum width.
                if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
                {
                    switch (type)
                    {
                        case PIPPositionType.BottomLeft:
                            pos.X = layoutPadding;
                            pos.Y = GetMaximumPixelWidth() - layoutPadding - size.H;
                            break;
                        case PIPPositionType.BottomRight:
                            pos.X = GetMaximumPixelHeight() - layoutPadding - size.W;
                            pos.Y = GetMaximumPixelWidth() - layoutPadding - size.H;
                            break;
                        case PIPPositionType.TopLeft:
                            pos.X = layoutPadding;
                            pos.Y = layoutPadding;
                            break;
                        case PIPPositionType.TopRight:
                            pos.X = GetMaximumPixelHeight() - layoutPadding - size.W;
                            pos.Y = layoutPadding;
                            break;
                        default:
                            FSLogger.Error("PIPPositionType is invalid");
                            break;
                    }
                }
                else
                {
                    switch (type)
                    {
                        case PIPPositionType.BottomLeft:
                            pos.X = layoutPadding;
                            pos.Y = GetMaximumPixelHeight() - layoutPadding - size.H;
                            break;
                        // Example for a 1920x1080 maximum, a padding of 10 and a 480x270 screen:
                        // BottomRight gives X = 1920-10-480 = 1430 and Y = 1080-10-270 = 800.
                        case PIPPositionType.BottomRight:
                            pos.X = GetMaximumPixelWidth() - layoutPadding - size.W;
                            pos.Y = GetMaximumPixelHeight() - layoutPadding - size.H;
                            break;
                        case PIPPositionType.TopLeft:
                            pos.X = layoutPadding;
                            pos.Y = layoutPadding;
                            break;
                        case PIPPositionType.TopRight:
                            pos.X = GetMaximumPixelWidth() - layoutPadding - size.W;
                            pos.Y = layoutPadding;
                            break;
                        default:
                            FSLogger.Error("PIPPositionType is invalid");
                            break;
                    }
                }
                return pos;
            }

            /// <summary>
            /// Maps a 1-based slot to the screen the order puts there: slot 2 with order [3,1,2]
            /// reads order[1] and returns screen 1. A null or empty order returns None, and a slot
            /// beyond the order's length throws ArgumentOutOfRangeException.
            /// </summary>
            public MVScreenPosition GetNextOrderPosition(List<ScreenInfo> order, MVScreenPosition type)
            {
                // type is Screen Idx.

                if (order == null || order.Count == 0)
                    return MVScreenPosition.None; // default order : no animation
                else
                    return (MVScreenPosition)order[(int)type - 1];
            }

            /// <summary>
            /// Limits are read from ResolutionConfig on each call rather than cached here.
            /// </summary>
            private int GetMaximumPixelWidth()
            {
                return ResolutionConfig.MaximumPixelWidth;
            }

            private int GetMaximumPixelHeight()
            {
                return ResolutionConfig.MaximumPixelHeight;
            }

            /// <summary>
            /// Returns the screens placed in the left column, chosen by screen count and layout
            /// size type. For two to five screens the first order entry is always included, and
            /// layout types that are not listed keep only that one; any other screen type returns
            /// an empty list. Example: five screens with ONEBIG_REVERSE put the first four order
            /// entries on the left and one on the right.
            /// </summary>
            private List<MVScreenPosition> GetLeftScreenList(MVState state, List<ScreenInfo> order)
            {
                List<MVScreenPosition> list = new List<MVScreenPosition>();
                LayoutSizeType layoutSize = state.GetLayoutSizeType();
                switch (state.GetScreenType())
                {
                    case ScreenType.Screen2:
                        list.Add((MVScreenPosition)order[0]);
                        return list;
                    case ScreenType.Screen3:
                        list.Add((MVScreenPosition)order[0]);
                        // Reverse layouts put two of the three screens on the left; the others put
                        // only the first there.
                        if (layoutSize == LayoutSizeType.DEFAULT_REVERSE || layoutSize == LayoutSizeType.EVEN_REVERSE )
                        {
                            list.Add((MVScreenPosition)order[1]);
                        }
                        break;
                    case ScreenType.Screen4:
                        list.Add((MVScreenPosition)order[0]);
                        if (layoutSize == LayoutSizeType.EVEN)
                        {
                            list.Add((MVScreenPosition)order[1]);
                        }
                        else if(layoutSize == LayoutSizeType.DEFAULT_REVERSE)
                        {
                            list.Add((MVScreenPosition)order[1]);
                            list.Add((MVScreenPosition)order[2]);
                        }
                        break;
                    case ScreenType.Screen5:
                        list.Add((MVScreenPosition)order[0]);
                        if (layoutSize == LayoutSizeType.DEFAULT)
                        {
                            list.Add((MVScreenPosition)order[1]);
                        }
                        else if (layoutSize == LayoutSizeType.DEFAULT_REVERSE)
                        {
                            list.Add((MVScreenPosition)order[1]);
                            list.Add((MVScreenPosition)order[2]);
                        }
                        else if (layoutSize == LayoutSizeType.ONEBIG_REVERSE)
                        {
                            list.Add((MVScreenPosition)order[1]);
                            list.Add((MVScreenPosition)order[2]);
                            list.Add((MVScreenPosition)order[3]);
                        }
                        break;
                    default:
                        break;
                }

                return list;
            }

            /// <summary>
            /// Builds the identity order 1..GetScreenCount for the source state, so each screen
            /// keeps its own slot; three screens give [1,2,3].
            /// </summary>
            private List<ScreenInfo> GetStateOrder(MVState source)
            {
                List<ScreenInfo> list = new List<ScreenInfo>();

                for (ScreenInfo i = ScreenInfo.ScreenInfo1; (int)i <= source.GetScreenCount(); i++)
                {
                    list.Add(i);
                }
                return list;
            }

            private List<ScreenInfo> GetUltraWideStateOrder(MVState source)
            {
                List<ScreenInfo> list = new List<ScreenInfo>();

                for (ScreenInfo i = ScreenInfo.ScreenInfo1; (int)i <= source.GetScreenCount(); i++)
                {
                    list.Add(i);
                }

                foreach(ScreenInfo info in list)
                {
                    FSLogger.Error("Screen:[" + info.ToString() + "]");
                }
                return list;
            }

        }
    }
}
