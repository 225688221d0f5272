/*
 * Builds one launch request for the system alert popup application when constructed, and sends it
 * each time Show is called. The request asks for a two-button error dialog that reports the
 * missing network connection and offers troubleshooting or cancel.
 */
namespace CameraLauncher.src.Presenter.Popup
{
    using Tizen.Applications;

    /// <summary>
    /// a class to make network popup
    /// </summary>
    class NetworkConnectionPopup : IPopup
    {
        private AppControl appControl;

        public NetworkConnectionPopup()
        {
            // Operation and application ID are fixed here, so every Show targets the same popup
            // application with the same extras.
            appControl = new AppControl()
            {
                Operation = AppControlOperations.Default,
                ApplicationId = "org.tizen.alert-syspopup"
            };
            if (appControl.ExtraData != null)
            {
                appControl.ExtraData.Add("type", "title_message_2button");
                appControl.ExtraData.Add("title", CameraLauncherTextResource.res.Resources.COM_SID_ERROR);
                // The device name goes through string.Format into the guide message resource. Like
                // the other texts, it is resolved now and not when the popup is shown.
                appControl.ExtraData.Add("text", string.Format(CameraLauncherTextResource.res.Resources.PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG, com.quavilor.tv.CameraLauncher.Utils.GetDeviceName()));
                appControl.ExtraData.Add("useCR", "1");
                appControl.ExtraData.Add("btn1_txt", CameraLauncherTextResource.res.Resources.COM_TV_SID_TROUBLESHOOT);
                appControl.ExtraData.Add("btn2_txt", CameraLauncherTextResource.res.Resources.COM_SID_CANCEL);
                appControl.ExtraData.Add("timeout", "60");
                appControl.ExtraData.Add("user_param", "Network");
                appControl.ExtraData.Add("app_name", Application.Current.ApplicationInfo.ApplicationId);
            }
        }

        /// <summary>
        /// show popup
        /// </summary>
        public void Show()
        {
            try 
            {
                // A failed launch is only logged, so the caller never sees an error.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (System.Exception e)
            {
                Tizen.Log.Error("CameraLauncher", "SendLaunchRequest. Exception: " + e.Message);
            }
        }
    }
}
