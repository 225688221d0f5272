/*
 * Launches and terminates other apps by ID through Tizen AppControl requests, using one shared
 * instance. RequestLaunch remembers the last request it built, and RequestTerminate acts only on
 * that request, so a terminate works only after a launch of the same ID.
 */
using System;
using Tizen.Applications;

namespace ScreenSaver
{
    class AppLauncher
    {
        /// <summary>
        /// Holds the last launch request built, which is replaced on every RequestLaunch and
        /// compared by ID in RequestTerminate.
        /// </summary>
        AppControl appControl = null;
        private static readonly AppLauncher instance = new AppLauncher();
        public static AppLauncher Instance
        {
            get { return instance; }
        }

        public void RequestLaunch(string appId)
        {
            Log.E("appId: " + appId);

            appControl = new AppControl();
            appControl.ApplicationId = appId;
            appControl.LaunchMode = AppControlLaunchMode.Group;
            appControl.Operation = "http://tizen.org/appcontrol/operation/default";
            try
            {
                // The reply callback only logs the result, and a refused launch still leaves
                // appControl set, so a later terminate is still sent for it.
                AppControl.SendLaunchRequestAsync(appControl, (launchRequest, replyRequest, result) =>
                {
                    Log.E("LaunchRequestCallback!!" + result.ToString());
                });
            }
            catch (Exception e)
            {
                Log.E("Failed to LaunchApp : " + e.Message);
            }
        }

        public void RequestTerminate(string appId)
        {
            if (appControl == null)
            {
                Log.E("AppControl is null");
                return;
            }

            if (appControl.ApplicationId != appId)
            {
                Log.E("Mismatch AppID: " + appControl.ApplicationId + " != " + appId);
                return;
            }

            try
            {
                AppControl.SendTerminateRequest(appControl);
                Log.E("SendTerminateRequest: " + appId);
            }
            catch (Exception e)
            {
                Log.E("Failed to Terminate app : " + e.Message);
            }
        }
    }
}
