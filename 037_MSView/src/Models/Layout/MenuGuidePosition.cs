/*
 * Chooses the menu position and the content tooltip arrow direction for one screen. GetPosition
 * wraps the layout model in a new MVState. Only PIP mode gets a per-screen answer; every other
 * mode returns InsideBottom. GetContentTooltipDirection reuses the same PIP decision to point the
 * arrow. Outside PIP it points the arrow up only for a top-row screen whose view is short enough.
 */
using MSView.Common;
using MSView.Controls.System;
using MSView.Models.MVLayout;
using MSView.Views.MVLayout;
using Tizen.TV.FLUX;
using static Tizen.TV.FLUX.Component.Tooltip;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.Service.CoBA.Common;
using TSFLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using ScreenType = MSView.Models.MVLayout.ScreenType;

namespace MSView.Models.Layout
{
    internal class MenuGuidePosition
    {
        /// <summary>
        /// Unlike the initial-guide variant, this reads portrait from AutoRotationControl rather
        /// than from the state. It returns only the four PIP menu values.
        /// </summary>
        private static MenuPositionType GetMenuPositionTypePIPMode(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition screenPosition, MVState curState)
        {
            // The non-main screen puts the menu outside the small PIP, below a top corner and
            // above a bottom corner.
            if (screenPosition != curState.GetPIPMainPosition())
            {
                switch (curState.GetPIPPositionType())
                {
                    case PIPPositionType.TopLeft:
                    case PIPPositionType.TopRight:
                        return MenuPositionType.OutsidePIPSmallBottom;
                    case PIPPositionType.BottomLeft:
                    case PIPPositionType.BottomRight:
                        return MenuPositionType.OutsidePIPSmallTop;
                }
            }

            // In portrait the main screen's menu goes to the large view's bottom when the PIP is
            // at a top corner. Every other case falls to InsidePIPLargeTop.
            if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                switch (curState.GetPIPPositionType())
                {
                    case PIPPositionType.TopLeft:
                    case PIPPositionType.TopRight:
                        return MenuPositionType.InsidePIPLargeBottom;
                    case PIPPositionType.BottomLeft:
                    case PIPPositionType.BottomRight:
                        return MenuPositionType.InsidePIPLargeTop;
                }
            }

            return MenuPositionType.InsidePIPLargeTop;        
        }

        public static MenuPositionType GetPosition(MVLayoutStyleJson model, ScreenInfo screenId)
        {
            var curState = new MVState(model);
            TSFLogger.Info($"{nameof(GetPosition)} : {curState.Name}, {screenId}", nameof(GetPosition));
            if (curState.IsPIPMode())
            {
                return GetMenuPositionTypePIPMode((Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition)screenId, curState);
            }
            
            return MenuPositionType.InsideBottom;
        }

        public static ArrowImagePosition GetContentTooltipDirection(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition screenPosition, MVState curState)
        {
            // Outside PIP, the arrow direction depends only on the screen's row and height, not on
            // the menu position.
            if (curState.IsPIPMode() == false)
            {
                if (IsTooltipArrowTopCenterCase((ScreenInfo)screenPosition) == true)
                {
                    return ArrowImagePosition.Top;
                }

                return ArrowImagePosition.Bottom;
            }

            // The arrow points toward where the PIP menu sits: top for both Top placements, bottom
            // for both Bottom placements.
            switch (MenuGuidePosition.GetMenuPositionTypePIPMode(screenPosition, curState))
            {
                case MenuPositionType.InsidePIPLargeTop:
                case MenuPositionType.OutsidePIPSmallTop:
                    return ArrowImagePosition.Top;
                case MenuPositionType.InsidePIPLargeBottom:
                case MenuPositionType.OutsidePIPSmallBottom:
                    return ArrowImagePosition.Bottom;
            }

            return ArrowImagePosition.Bottom;
        }

        /// <summary>
        /// True only for a screen at the top position whose view unit height is at most
        /// TOOLTIP_ALIGN_CHANGE_THRESHOLD. A screen in a lower row always gets false without its
        /// view being looked up.
        /// </summary>
        private static bool IsTooltipArrowTopCenterCase(ScreenInfo screen)
        {
            if (!Singleton<ScreenSizeOrderControl>.GetInstance().IsScreenTopPosition(screen))
            {
                return false;
            }

            return MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(screen).UnitSizeHeight <= (MultiScreen.Views.ViewDefine.TOOLTIP_ALIGN_CHANGE_THRESHOLD);
        }
    }
}
