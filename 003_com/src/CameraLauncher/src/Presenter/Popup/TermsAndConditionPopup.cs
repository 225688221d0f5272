/*
 * Asks the system alert popup application to show a terms-and-conditions dialog with setup and
 * cancel buttons, inviting the user to agree before using the feature. The constructor fills the
 * request and Show only sends it, so one instance can be shown repeatedly with the same texts.
 */
namespace CameraLauncher.src.Presenter.Popup
{
    using Tizen.Applications;

    /// <summary>
    /// a class to make T&C(Terms and Condition) popup
    /// </summary>
    class TermsAndConditionPopup : IPopup
    {
        private AppControl appControl;

        public TermsAndConditionPopup()
        {
            appControl = new AppControl()
            {
                Operation = AppControlOperations.Default,
                ApplicationId = "org.tizen.alert-syspopup"
            };
            // Extras are added only when the ExtraData bundle exists; otherwise the popup is
            // launched without title, text or buttons.
            if (appControl.ExtraData != null)
            {
                appControl.ExtraData.Add("type", "title_message_2button");
                appControl.ExtraData.Add("title", CameraLauncherTextResource.res.Resources.COM_TV_TERMS_AND_CONDITIONS);
                appControl.ExtraData.Add("text", CameraLauncherTextResource.res.Resources.TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW);
                appControl.ExtraData.Add("btn1_txt", CameraLauncherTextResource.res.Resources.COM_SID_SETUP);
                appControl.ExtraData.Add("btn2_txt", CameraLauncherTextResource.res.Resources.COM_SID_CANCEL);
                appControl.ExtraData.Add("timeout", "60");
                appControl.ExtraData.Add("user_param", "TnC");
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
                // Launch failures are logged and swallowed.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (System.Exception e)
            {
                Tizen.Log.Error("CameraLauncher", "SendLaunchRequest. Exception: " + e.Message);
            }
        }
    }
}
