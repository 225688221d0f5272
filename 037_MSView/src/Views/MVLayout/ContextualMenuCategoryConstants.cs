/*
 * Maps contextual-menu category IDs to image resource paths under "contextual_menu/". A caller
 * looks up the path by category ID. The dictionary is static and shared across all callers.
 */
using System;
using System.Collections.Generic;

namespace MSView.Views.MVLayout
{
    internal class ContextualMenuCategoryConstants
    {
        /// <summary>
        /// Twelve fixed entries. The indexer throws KeyNotFoundException for an ID not listed here,
        /// so callers that may pass other IDs need TryGetValue or ContainsKey.
        /// </summary>
        public static readonly Dictionary<String, String> CategoryIdToImageMap = new Dictionary<string, string>()
        {
            { "s/mvcontents@Left", "contextual_menu/multiview_icon_contents" },
            { "SelectionMode", "contextual_menu/multiview_selection_mode" },
            { "WindowPC", "contextual_menu/multiview_icon_contents_windows" },
            { "MacPC", "contextual_menu/multiview_icon_contents_mac" },
            { "Exit", "contextual_menu/multiview_icon_exit" },
            { "s/mvscreensize@Left", "contextual_menu/multiview_icon_screensize" },
            { "ScreenSwitchVertical", "contextual_menu/multiview_icon_screenposition_p" },
            { "ScreenSwitchHorizontal", "contextual_menu/multiview_icon_screenposition_l" },
            { "s/mvpictureinpicture@Left", "contextual_menu/multiview_icon_pipsettings" },
            { "SoundDistribution", "contextual_menu/multiview_icon_sounddistribution" },
            { "s/mvsound@Left", "contextual_menu/multiview_icon_btspeakerlist" },
            { "Remove", "contextual_menu/multiview_icon_delete" }
        };
    }
}
