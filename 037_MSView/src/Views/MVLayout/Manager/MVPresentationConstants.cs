/*
 * Shared constants for the multiview presentation layer: the kinds of presentation view, and the
 * layout change actions that put a screen into control mode.
 */
using System.Collections.Generic;
using MSView.Models.MVLayout;

namespace MSView.Views.MVLayout.Manager
{
    public class MVPresentationConstants
    {
        public enum PresentationViewType
        {
            None = 0,
            AddScreenButton,
            ScreenSaver
        }

        /// <summary>
        /// Five entries, one per screen from Screen1 to Screen5, so any of these actions can be
        /// recognised with a single membership check.
        /// </summary>
        public static readonly List<LayoutChangeAction> ChangeControlModeActionList = new List<LayoutChangeAction>
        {
            LayoutChangeAction.Screen1_ToControl,
            LayoutChangeAction.Screen2_ToControl,
            LayoutChangeAction.Screen3_ToControl,
            LayoutChangeAction.Screen4_ToControl,
            LayoutChangeAction.Screen5_ToControl
        };
    }
}
