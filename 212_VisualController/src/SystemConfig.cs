/*
 * Reports whether tv-viewer, when it is the fullscreen application, is in PIG or portrait mode.
 * Both checks read the pivot user-custom vconf value, where 1 means portrait and any other value
 * means PIG. When tv-viewer is not fullscreen, both return false, and each call repeats both
 * lookups.
 */
using Tizen.TV.Application;

namespace VisualController
{
    class SystemConfig
    {
        public static bool IsPIGTvViewerMode()
        {
            if (AppContextExtension.GetFullscreenApplicationId() == AppId.TV_VIEWER)
            {
                if (Utils.GetVconfInt(VconfKeys.TVVIEWER_PIVOT_USER_CUSTOM) != 1)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsPortraitTvViewerMode()
        {
            if (AppContextExtension.GetFullscreenApplicationId() == AppId.TV_VIEWER)
            {
                if (Utils.GetVconfInt(VconfKeys.TVVIEWER_PIVOT_USER_CUSTOM) == 1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
