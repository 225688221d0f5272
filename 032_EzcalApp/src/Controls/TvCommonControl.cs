/*
 * Sends one launch request to the app named by CSFS_APP_ID, with a no-raise-window flag and a
 * pause entry that carries this app's package name.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Controls
{
    internal class TvCommonControl : Singleton<TvCommonControl>
    {
        public TvCommonControl()
        {
        }

        public void HideNewHome()
        {
            FSLogger.Error();
            var appControl = new AppControl()
            {
                ApplicationId = Configs.Constants.CSFS_APP_ID
            };

            // done only hide newhome
            appControl.ExtraData.Add("__NO_RAISE_WINDOW", "enable");
            // The value is this app's own package name, so the receiving app can tell which
            // package sent the pause.
            appControl.ExtraData.Add("pause", Configs.Constants.PACKAGE_NAME);
            AppControl.SendLaunchRequest(appControl);
        }
    }
}
