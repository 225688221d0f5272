/*
 * Holds class-id strings for content and source tiles, plus a lookup from some class ids to app
 * ids.
 */
using System.Collections.Generic;

namespace MSView.Controls.ContextualMenu
{
    internal static class ContentEntityDataConstants
    {
        public const string APP_CONTENT_CLASSID = "s/mvcontentsapp.tile";
        public const string APP_DIGITALBUTLER_CLASSID = "d/smartthings.preview";
        public const string APP_MOBILE_CLASSID = "s/mvmobile.tile";
        public const string APP_USBCAM_CLASSID = "s/usbcam.tile";

        public const string APP_GRAPHIC_ID = "s/mvcontents.layer@graphic";

        public const string SOURCE_TV_CLASSID = "s/source.layer.tv";
        public const string SOURCE_USBCAM_CLASSID = "s/source.layer.usbcam";

        /// <summary>
        /// This is a mutable static map with entries only for the digital-butler and USB-camera
        /// class ids. Any other class id finds no entry.
        /// </summary>
        public static Dictionary<string, string> ClassIdToAppIdMap = new Dictionary<string, string>()
        {
            { APP_DIGITALBUTLER_CLASSID, "com.quavilor.tv.digitalbutler-app" },
            { APP_USBCAM_CLASSID, "com.quavilor.tv.UsbCameraApp" },
        };
    }
}
