/*
 * Prepares a one-button notice dialog request for the system alert popup application, telling the
 * user an app is still installing and to try again later. Show sends that prepared request, and on
 * failure it logs rather than throws.
 */
namespace CameraLauncher.src.Presenter.Popup
{
    using Tizen.Applications;

    /// <summary>
    /// To show No App Tile PopUp
    /// </summary>
    class NoAppTilePopup : IPopup
    {
        private AppControl appControl;

        public NoAppTilePopup()
        {
            // The request is built once per instance, so resource texts are read at construction
            // and reused by every Show.
            appControl = new AppControl()
            {
                Operation = AppControlOperations.Default,
                ApplicationId = "org.tizen.alert-syspopup"
            };
            if (appControl.ExtraData != null)
            {
                appControl.ExtraData.Add("type", "title_message_1button");
                appControl.ExtraData.Add("title", CameraLauncherTextResource.res.Resources.COM_DID_MAIN_NOTICE);
                appControl.ExtraData.Add("text", CameraLauncherTextResource.res.Resources.TV_SID_APP_INSTALLING_PLZ_AGAIN_LATER);
                appControl.ExtraData.Add("btn1_txt", CameraLauncherTextResource.res.Resources.SID_OK);
                appControl.ExtraData.Add("timeout", "60");
                appControl.ExtraData.Add("user_param", "NoTile");
                appControl.ExtraData.Add("app_name", Application.Current.ApplicationInfo.ApplicationId);
            }
        }

        public void Show()
        {
            try
            {
                // Exceptions from the launch request are caught and logged, so Show never throws.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (System.Exception e)
            {
                Tizen.Log.Error("CameraLauncher", "SendLaunchRequest. Exception: " + e.Message);
            }
        }
    }
}
