using Tizen.TV.Application;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public partial class ContentControl
    {
        /// <summary>
        /// The app manager's notice that an app's state changed. Content apps report their own
        /// life cycle through ContentEvent, so the notice is only logged here.
        /// </summary>
        private void AppMgrAppStateChanged(object sender, AppStateChangedEventArgs e)
        {
            ArtLog.I($"App state changed : {e?.AppId}({e?.Pid}) {e?.State}");
        }
    }
}
