namespace MSView.Models.Screen
{
    /// <summary>
    /// What a multi-view screen (zone) shows.
    /// </summary>
    public partial class Screen
    {
        /// <summary>The kind of content on a screen; Invalid = nothing known.</summary>
        public enum ScreenContentType
        {
            Invalid,
            App,
            Source,
            Mobile,
            UsbCam,
            LockedApp,
            AppNotInstalled,
            AddScreen,
        }

        /// <summary>The device a Mobile screen mirrors: a phone or a PC.</summary>
        public enum MobileDetailType
        {
            Invalid,
            Mobile,
            PC,
        }
    }
}
