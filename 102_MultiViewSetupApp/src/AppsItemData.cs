/*
 * Declares the kinds of item an app list can hold and the screen sides an item may target.
 */
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

namespace MultiViewSetupApp
{
    public enum ItemType
    {
        NONE,
        WEBAPP,
        SOURCE,
        MOBILE,
        USBCAM,
        PC
    }

    public enum AppsItemPosition
    {
        NONE,
        ALL,
        LEFT,
        RIGHT,
    }
}
