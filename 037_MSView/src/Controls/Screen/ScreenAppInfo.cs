/*
 * Plain data holder for a screen's top app: its type, ID, icon path and source type.
 */
using MSView.Models.AppInfo;

namespace MSView.Controls.Screen
{
    public class ScreenAppInfo
    {
        public AppType AppType { get; set; } = AppType.None;

        public string AppID { get; set; } = string.Empty;

        public string AppIconPath { get; set; } = string.Empty;

        public string SourceType { get; set; } = string.Empty;
    }
}
