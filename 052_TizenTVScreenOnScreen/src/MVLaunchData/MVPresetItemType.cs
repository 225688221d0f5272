/*
 * Kinds of tile a preset layout holds, each converted differently.
 */
using System.Web;
using Tizen.TV.ScreenOnScreen.Common;

namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    public enum MVPresetItemType
    {
        APP,
        SOURCE,
        CAMERA,
        MOBILE,
        WATCHING
    }
}
