namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common
{
    internal static class Constants
    {
        /// <summary>The editor runs on the full TV profile, not the lite one.</summary>
        internal const bool IsTizenLite = false;

        /// <summary>The Multi View launcher icon (an animation of the multi screen app).</summary>
        internal const string MULTI_SCREEN_LAUNCHER_ICONPATH = "/opt/usr/apps/com.quavilor.tv.multiscreen/shared/res/multiview_launcher_icon.json";
    }
}
