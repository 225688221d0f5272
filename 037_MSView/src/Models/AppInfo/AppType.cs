/*
 * The kind of app shown in a screen, with None as zero.
 */
namespace MSView.Models.AppInfo
{
    public enum AppType
    {
        None,
        Normal,
        Source,
        Mobile,
        USBCamera,
        Graphic,
        Android
    }
}
