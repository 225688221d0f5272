/*
 * Picks where the initial guide sits for one screen of a multiview layout and returns it as an
 * InitialGuidePositionType. GetPosition is the entry point. It takes the state as an MVState, then
 * routes to the PIP helper, the ultra-wide helper, or one helper per screen count from 2 to 5,
 * checked in that order. Each helper is a decision table over the screen slot, PIP corner, layout
 * size type, reverse layout, device rotation and the passed screen rotation. Each returns
 * NotDefine for slots it has no case for. Only the two-screen smart-monitor branch measures the
 * layout itself, through IsShouldLocateInside.
 */
using MSView.Common;
using MSView.Models.MVLayout;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using TSFLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using ScreenType = MSView.Models.MVLayout.ScreenType;

namespace MSView.Models.Layout
{
    internal class InitialGuidePosition
    {
        /// <summary>
        /// Compared against the empty vertical margin in IsShouldLocateInside. A margin smaller
        /// than this puts the two-screen smart-monitor guide inside the screen instead of outside
        /// it.
        /// </summary>
        private const int INITIALGUIDE_H = 16;

        /// <summary>
        /// Decides the guide position in PIP mode from the screen slot, the PIP corner and the
        /// device rotation. The screen rotation passed to GetPosition is not used here.
        /// </summary>
        private static InitialGuidePositionType GetMenuPositionTypePIPMode(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition screenPosition, MVState curState)
        {
            // A screen that is not the PIP main position places the guide outside, on the vertical
            // side opposite the PIP corner. For example, a PIP at TopLeft gives OutSideBottomLeft.
            // A PIP type outside these four cases falls through to the main-screen rules below.
            if (screenPosition != curState.GetPIPMainPosition())
            {
                switch (curState.GetPIPPositionType())
                {
                    case PIPPositionType.TopLeft:
                        return InitialGuidePositionType.OutSideBottomLeft;
                    case PIPPositionType.BottomLeft:
                        return InitialGuidePositionType.OutSideTopLeft;
                    case PIPPositionType.BottomRight:
                        return InitialGuidePositionType.OutSideTopRight;
                    case PIPPositionType.TopRight:
                        return InitialGuidePositionType.OutSideBottomRight;
                }
            }

            // With the device in portrait and the PIP at a bottom corner, the guide moves to the
            // top centre inside the PIP.
            if (curState.GetDeviceRotationType() == DeviceRotationType.Portrait
                && (curState.GetPIPPositionType() == PIPPositionType.BottomLeft
                || curState.GetPIPPositionType() == PIPPositionType.BottomRight))
            {
                return InitialGuidePositionType.InSidePIPTopCenter;
            }

            // Every other main-screen case, including any landscape device, uses the bottom centre
            // inside the PIP.
            return InitialGuidePositionType.InSidePIPBottomCenter;
        }

        /// <summary>
        /// In ultra-wide mode only MAIN, SUB1 and SUB2 get a position, and all of them are inside
        /// at the bottom.
        /// </summary>
        private static InitialGuidePositionType GetMenuPositionTypeUltraWideMode(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition screenPosition, MVState curState)
        {
            switch (screenPosition)
            {
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.MAIN:
                    return InitialGuidePositionType.InsideBottomRight;
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB1:
                    // SUB1 takes the left corner only when the state reports three screens. With
                    // any other screen type it matches MAIN and SUB2 on the right.
                    if (curState.GetScreenType() == ScreenType.Screen3)
                    {
                        return InitialGuidePositionType.InsideBottomLeft;
                    }
                    else
                    {
                        return InitialGuidePositionType.InsideBottomRight;
                    }
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB2:
                    return InitialGuidePositionType.InsideBottomRight;
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB3:
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB4:
                default:
                    return InitialGuidePositionType.NotDefine;
            }
        }

        /// <summary>
        /// Two-screen layout. On smart-monitor panels it may centre the guide based on measured
        /// screen height. Otherwise it picks a corner per slot from the rotations.
        /// </summary>
        private static InitialGuidePositionType Get2ScreenMenuPositionType(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition screenPosition, MVState curState, ScreenRotationType rotationType)
        {
            if (CommonConfig.IsSmartMonitorSupport == true)
            {
                // The measured path applies on panels that are not 16:9, or on any panel with the
                // DEFAULT layout size. A 16:9 panel with a non-default layout skips it and uses
                // the slot switch below.
                if (ResolutionConfig.PanelResolutionRatioType != ResolutionRatioType.Ratio_16_9
                    || curState.GetLayoutSizeType() == LayoutSizeType.DEFAULT)
                {
                    // The slot is cast to ScreenInfo by value so it can index the layout's
                    // ScreenInfo table.
                    if(InitialGuidePosition.IsShouldLocateInside(curState.GetLayoutData(), (ScreenInfo)screenPosition))
                    {
                        return InitialGuidePositionType.InSideBottomCenter;
                    }

                    return InitialGuidePositionType.OutSideBottomCenter;
                }
            }

            switch (screenPosition)
            {
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.MAIN:
                    // MAIN goes inside when either the device or the passed screen rotation is
                    // portrait. Only a landscape device with landscape screen rotation gets
                    // OutSideBottomLeft.
                    if (curState.GetDeviceRotationType() == DeviceRotationType.Portrait || rotationType == ScreenRotationType.Portrait)
                    {
                        return InitialGuidePositionType.InsideBottomLeft;
                    }
                    else
                    {
                        return InitialGuidePositionType.OutSideBottomLeft;
                    }
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB1:
                    // SUB1 looks only at the passed screen rotation, not the device rotation.
                    // Landscape puts the guide outside at the right.
                    if (rotationType == ScreenRotationType.Landscape)
                    {
                        return InitialGuidePositionType.OutSideBottomRight;
                    }
                    else
                    {
                        return InitialGuidePositionType.InsideBottomRight;
                    }
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB2:
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB3:
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB4:
                default:
                    // Only MAIN and SUB1 exist in a two-screen layout here. Any other slot gives
                    // NotDefine.
                    return InitialGuidePositionType.NotDefine;
            }
        }

        /// <summary>
        /// Three-screen layout. Reverse layout is checked first, and the two branches mirror which
        /// slots take the left and right corners.
        /// </summary>
        private static InitialGuidePositionType Get3ScreenMenuPositionType(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition screenPosition, MVState curState, ScreenRotationType rotationType)
        {
            // In reverse layout MAIN and SUB1 always use the bottom-left inside corner. SUB2 goes
            // outside only with landscape screen rotation.
            if (curState.IsReverseLayout())
            {
                switch (screenPosition)
                {
                    case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.MAIN:
                    case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB1:
                        return InitialGuidePositionType.InsideBottomLeft;
                    case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB2:
                        if (rotationType == ScreenRotationType.Landscape)
                        {
                            return InitialGuidePositionType.OutSideBottomLeft;
                        }

                        return InitialGuidePositionType.InsideBottomLeft;
                }
            }
            else
            {
                // Outside reverse layout, a portrait device returns InsideBottomLeft for every
                // slot before the switch runs, including slots the switch has no case for.
                if (curState.GetDeviceRotationType() == DeviceRotationType.Portrait)
                {
                    return InitialGuidePositionType.InsideBottomLeft;
                }

                switch (screenPosition)
                {
                    case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.MAIN:
                        // MAIN goes outside at the bottom left only with landscape screen
                        // rotation. SUB1 and SUB2 stay inside at the bottom right.
                        if (rotationType == ScreenRotationType.Landscape)
                        {
                            return InitialGuidePositionType.OutSideBottomLeft;
                        }

                        return InitialGuidePositionType.InsideBottomLeft;
                    case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB1:
                    case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB2:
                        return InitialGuidePositionType.InsideBottomRight;
                }
            }

            // Reached for any slot that neither switch names, such as SUB3 or SUB4.
            return InitialGuidePositionType.NotDefine;
        }

        /// <summary>
        /// Four-screen layout. Only MAIN and SUB3 can be placed outside, and each needs a specific
        /// layout size type together with landscape screen rotation.
        /// </summary>
        private static InitialGuidePositionType Get4ScreenMenuPositionType(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition screenPosition, MVState curState, ScreenRotationType rotationType)
        {
            switch (screenPosition)
            {
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.MAIN:
                    // MAIN goes outside only for the DEFAULT layout size in landscape. Every other
                    // combination keeps it at the inside bottom left.
                    if (curState.GetLayoutSizeType() == LayoutSizeType.DEFAULT && rotationType == ScreenRotationType.Landscape)
                    {
                        return InitialGuidePositionType.OutSideBottomLeft;
                    }

                    return InitialGuidePositionType.InsideBottomLeft;
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB1:
                    return InitialGuidePositionType.InsideBottomLeft;
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB2:
                    return InitialGuidePositionType.InsideBottomRight;
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB3:
                    // SUB3 goes outside at the left only for DEFAULT_REVERSE in landscape.
                    // Otherwise it sits inside at the bottom right.
                    if (curState.GetLayoutSizeType() == LayoutSizeType.DEFAULT_REVERSE && rotationType == ScreenRotationType.Landscape)
                    {
                        return InitialGuidePositionType.OutSideBottomLeft;
                    }

                    return InitialGuidePositionType.InsideBottomRight;
            }

            // SUB4 and any other slot have no case in the four-screen table.
            return InitialGuidePositionType.NotDefine;
        }

        /// <summary>
        /// Five-screen layout. The corner for each slot depends on the layout size type. Only MAIN
        /// with ONEBIG, and SUB4 with ONEBIG_REVERSE, can go outside, and both also need landscape
        /// screen rotation.
        /// </summary>
        private static InitialGuidePositionType Get5ScreenMenuPositionType(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition screenPosition, MVState curState, ScreenRotationType rotationType)
        {
            switch (screenPosition)
            {
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.MAIN:
                    if (curState.GetLayoutSizeType() == LayoutSizeType.ONEBIG && rotationType == ScreenRotationType.Landscape)
                    {
                        return InitialGuidePositionType.OutSideBottomLeft;
                    }

                    return InitialGuidePositionType.InsideBottomLeft;
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB1:
                    // SUB1 moves to the right corner only in ONEBIG. For every other size type it
                    // uses the left.
                    if (curState.GetLayoutSizeType() == LayoutSizeType.ONEBIG)
                    {
                        return InitialGuidePositionType.InsideBottomRight;
                    }

                    return InitialGuidePositionType.InsideBottomLeft;
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB2:
                    // SUB2 and SUB3 default to the right corner, and each switches to the left
                    // under one reverse size type: DEFAULT_REVERSE for SUB2, ONEBIG_REVERSE for
                    // SUB3.
                    if (curState.GetLayoutSizeType() == LayoutSizeType.DEFAULT_REVERSE)
                    {
                        return InitialGuidePositionType.InsideBottomLeft;
                    }

                    return InitialGuidePositionType.InsideBottomRight;
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB3:
                    if (curState.GetLayoutSizeType() == LayoutSizeType.ONEBIG_REVERSE)
                    {
                        return InitialGuidePositionType.InsideBottomLeft;
                    }

                    return InitialGuidePositionType.InsideBottomRight;
                case Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.SUB4:
                    // SUB4 mirrors MAIN: it goes outside, at the right, only with ONEBIG_REVERSE
                    // in landscape.
                    if (curState.GetLayoutSizeType() == LayoutSizeType.ONEBIG_REVERSE && rotationType == ScreenRotationType.Landscape)
                    {
                        return InitialGuidePositionType.OutSideBottomRight;
                    }

                    return InitialGuidePositionType.InsideBottomRight;
            }

            return InitialGuidePositionType.NotDefine;
        }

        /// <summary>
        /// Returns NotDefine when the state is not an MVState or the screen count has no case; PIP
        /// is checked before ultra-wide, so a state reporting both is treated as PIP.
        /// </summary>
        /// <summary>The position for a screen position (Screen1..Screen5 are the slots of the same number).</summary>
        public static InitialGuidePositionType GetPosition(State state, Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition position, ScreenRotationType rotationType)
        {
            // Converts the slot to ScreenInfo through its integer value. The other overload
            // converts it back the same way before calling the helpers.
            return GetPosition(state, (ScreenInfo)(int)position, rotationType);
        }

        /// <summary>
        /// Only the screen-count helpers receive rotationType. The PIP and ultra-wide helpers
        /// ignore it and read rotation, if at all, from the state.
        /// </summary>
        public static InitialGuidePositionType GetPosition(State state, ScreenInfo screenId, ScreenRotationType rotationType)
        {
            var curState = state as MVState;
            if (curState == null)
            {
                TSFLogger.Error("CurState is null", nameof(GetPosition));
                return InitialGuidePositionType.NotDefine;
            }

            TSFLogger.Info($"{nameof(GetPosition)} : {curState.Name}, {screenId}", nameof(GetPosition));
            if (curState.IsPIPMode())
            {
                return GetMenuPositionTypePIPMode((Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition)screenId, curState);
            }
            else if (curState.IsUltraWideMode())
            {
                return GetMenuPositionTypeUltraWideMode((Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition)screenId, curState);
            }
            else
            {
                // Any screen type other than Screen2 to Screen5 drops out of this switch to the
                // final NotDefine.
                switch (curState.GetScreenType())
                {
                    case ScreenType.Screen2:
                        return Get2ScreenMenuPositionType((Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition)screenId, curState, rotationType);
                    case ScreenType.Screen3:
                        return Get3ScreenMenuPositionType((Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition)screenId, curState, rotationType);
                    case ScreenType.Screen4:
                        return Get4ScreenMenuPositionType((Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition)screenId, curState, rotationType);
                    case ScreenType.Screen5:
                        return Get5ScreenMenuPositionType((Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition)screenId, curState, rotationType);
                }
            }

            return InitialGuidePositionType.NotDefine;
        }

        /// <summary>
        /// Decides whether the two-screen guide must sit inside the screen because too little room
        /// is left above and below it. For an unknown slot it returns false, which means outside.
        /// </summary>
        private static bool IsShouldLocateInside(MVLayoutStyleJson model, ScreenInfo screenId)
        {
            MVScreenInfoJson screenInfo = model.ScreenInfo[screenId];
            if (screenInfo != null)
            {
                // Half of the unused height is the margin on one side. For example, with a maximum
                // of 100 and a screen height of 80, the margin is 10, which is below 16, so the
                // result is true.
                var emptyHeight = (float)(ResolutionConfig.MaximumUnitHeight - screenInfo.size.Height) / 2f;
                return emptyHeight < INITIALGUIDE_H;
            }

            return false;
        }
    }
}
