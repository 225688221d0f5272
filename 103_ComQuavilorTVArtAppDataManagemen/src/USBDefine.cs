/*
 * Constants for USB content: a 1000-item limit, a media server path and its vconf key.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class USBDefine
    {
        internal const int MAX_USB_CONTENT_COUNT = 1000;
        internal const string CSF_READY = "/tmp/media-server";
        internal const string VconfKeyCSFReady = "memory/private/mediaserver/server_status";
    }
}
