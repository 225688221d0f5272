/*
 * Builds and sends Tizen app-control launch requests for the other apps the workspace screen
 * opens, plus relaunches of its own package, and holds a few static IDs shared with the rest of
 * the component. Each public launcher creates a fresh AppControl, fills its extra data and hands
 * it to AppControlSendLaunchRequest, which sets the operation, application ID and URI and turns
 * any launch exception into false. Most launchers read ResourcePConScreen.workMode, which stays
 * false until CheckWorkMode sets it, so before that call the relocate extra is always added.
 * SetFocusAtFirstTile consumes a pending added-source or web-app ID once and raises a focus event
 * for it.
 */
using System;
using System.Globalization;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Sso;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public class AppControlUtil
    {
        private static readonly string URL_VMWARE = "https://www.vmware.com/content/dam/vmwaredesigns/horizon/index.html#/";

        public static string FirstDevice = "";

        /// <summary>
        /// ID of a just-added source waiting for focus; SetFocusAtFirstTile clears it to empty
        /// after sending the focus event, so the event fires at most once per stored ID.
        /// </summary>
        public static string addedSourceID = "";

        public static string addedAppInfo = "";

        /// <summary>
        /// Same role as addedSourceID for a just-added web app; it is checked only when
        /// addedSourceID does not match.
        /// </summary>
        public static string addedWebAppID = "";

        public static CB_TYPE WorkmodeCbState = CB_TYPE.UNKNOWN;

        /// <summary>
        /// Shared sender for every launcher here. A null or empty appId or url leaves that
        /// AppControl property untouched, so a caller can launch by ID alone (url null) or also
        /// pass a URI. The operation is always reset to Default, overwriting any value the caller
        /// set. Any exception from SendLaunchRequest is logged and reported as false instead of
        /// propagating.
        /// </summary>
        private static bool AppControlSendLaunchRequest(AppControl appControl, string appId, string url)
        {
            appControl.Operation = AppControlOperations.Default;
            if (!string.IsNullOrEmpty(appId))
            {
                appControl.ApplicationId = appId;
            }
            if (!string.IsNullOrEmpty(url))
            {
                appControl.Uri = url;
            }
            try
            {
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception ex)
            {
                FSLogger.Error("Fail to re-Launch App err = " + ex.Message);
                return false;
            }
            return true;
        }

        public static bool LaunchApp(string appId)
        {
            AppControl appControl = new AppControl();
            // Outside work mode the request carries __K_RELOCATE_BELOW with this package's ID; in
            // work mode the key is left out. The same check repeats in the other launchers except
            // LaunchWorkmode and LaunchWorkForAddApp.
            if (!ResourcePConScreen.workMode)
            {
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", ResourcePConScreen.PACKAGE_ID);
            }
            if (!AppControlSendLaunchRequest(appControl, appId, null))
            {
                FSLogger.Error("LaunchApp Failed : " + appId);
                return false;
            }
            return true;
        }

        public static bool LaunchBrowserWithUrl(string url, string serviceName, bool isBookmark)
        {
            AppControl appControl = new AppControl();
            if (!ResourcePConScreen.workMode)
            {
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", ResourcePConScreen.PACKAGE_ID);
            }
            // Service extras are added only for a non-bookmark launch with a named service other
            // than the literal Add; serviceName Add or null sends the URL with no service extras.
            if (!isBookmark && !string.IsNullOrEmpty(serviceName) && !serviceName.Equals("Add"))
            {
                appControl.ExtraData.Add("UriEntryDisabled", "true");
                appControl.ExtraData.Add("ServiceName", serviceName);
                // Compared ignoring case under the invariant culture, so a URL differing from
                // URL_VMWARE only in letter case still sets VdiType, while any other difference,
                // such as an extra path segment, does not.
                if (string.Compare(URL_VMWARE, url, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0)
                {
                    appControl.ExtraData.Add("VdiType", "true");
                }
            }
            if (!AppControlSendLaunchRequest(appControl, "com.quavilor.tv.knox-browser", url))
            {
                FSLogger.Error("LaunchBrowserWithUrl Failed : com.quavilor.tv.knox-browser");
                return false;
            }
            return true;
        }

        public static bool LaunchBTListApp()
        {
            AppControl appControl = new AppControl();
            if (!ResourcePConScreen.workMode)
            {
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", ResourcePConScreen.PACKAGE_ID);
            }
            appControl.ExtraData.Add("type", "add-bluetooth-keyboard");
            if (!AppControlSendLaunchRequest(appControl, "org.tizen.menu", null))
            {
                FSLogger.Error("LaunchBTListApp Failed");
                return false;
            }
            return true;
        }

        public static bool LaunchSSOApp()
        {
            // A nonzero return means the account-view request itself failed; the callback only
            // logs the later result and state, so true here means only that the call returned 0.
            int num = Sso.ShowAccountView("com.quavilor.tv.coba.pconscreen", delegate (IntPtr userData, int result, int state)
            {
                FSLogger.Error($"ShowAccountView result : {result}, state : {state}");
            });
            if (num != 0)
            {
                FSLogger.Error("ShowAccountView request Failed");
                return false;
            }
            return true;
        }

        public static bool LaunchNetworkPopUp()
        {
            FSLogger.Error("LaunchNetworkPopUp!!");
            AppControl appControl = new AppControl();
            if (!ResourcePConScreen.workMode)
            {
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", ResourcePConScreen.PACKAGE_ID);
            }
            appControl.ExtraData.Add("type", "sp_lf_network");
            appControl.ExtraData.Add("user_param", "fail_network");
            if (!AppControlSendLaunchRequest(appControl, "org.tizen.alert-syspopup", null))
            {
                FSLogger.Error("LaunchNetworkPopUp Failed");
                return false;
            }
            return true;
        }

        public static bool LaunchTermsSetup()
        {
            AppControl appControl = new AppControl();
            if (!ResourcePConScreen.workMode)
            {
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", ResourcePConScreen.PACKAGE_ID);
            }
            appControl.ExtraData.Add("type", "NETWORK_TERMS_SETUP");
            if (!AppControlSendLaunchRequest(appControl, "org.tizen.wizard", null))
            {
                FSLogger.Error("LaunchTermsSetup Failed");
                return false;
            }
            return true;
        }

        public static bool LaunchRemotePCApp(REMOTEPC_TYPE remotePcType, string profileName = null)
        {
            AppControl appControl = new AppControl();
            if (!ResourcePConScreen.workMode)
            {
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", ResourcePConScreen.PACKAGE_ID);
            }
            // Only WINDOW and MAC map to a pctype extra; any other value sends the request without
            // one.
            if (remotePcType == REMOTEPC_TYPE.WINDOW)
            {
                appControl.ExtraData.Add("pctype", "Windows");
            }
            else if (remotePcType == REMOTEPC_TYPE.MAC)
            {
                appControl.ExtraData.Add("pctype", "Mac");
            }
            if (!string.IsNullOrEmpty(profileName))
            {
                appControl.ExtraData.Add("profile", profileName);
            }
            if (!AppControlSendLaunchRequest(appControl, "org.tizen.remotepc", null))
            {
                FSLogger.Error("LaunchRemotePCApp Failed!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Relaunches this package with workmode set to true, optionally naming the added source
        /// component; no relocate key is added here, whatever workMode holds.
        /// </summary>
        public static bool LaunchWorkmode(string sourceComponentID = null)
        {
            AppControl appControl = new AppControl();
            appControl.ExtraData.Add("workmode", "true");
            if (!string.IsNullOrEmpty(sourceComponentID))
            {
                appControl.ExtraData.Add("addedSourceComponentId", sourceComponentID);
            }
            if (!AppControlSendLaunchRequest(appControl, ResourcePConScreen.PACKAGE_ID, null))
            {
                FSLogger.Error("LaunchWorkmode request Failed");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Relaunches this package, passing the deep-link info when it is non-empty; unlike the
        /// other launchers it returns nothing, so a failure is only logged.
        /// </summary>
        public static void LaunchWorkForAddApp(string deepLinkInfo = null)
        {
            FSLogger.Debug("LaunchWorkForAddApp1 = " + deepLinkInfo + " -dv01");
            AppControl appControl = new AppControl();
            if (!string.IsNullOrEmpty(deepLinkInfo))
            {
                FSLogger.Debug("LaunchWorkForAddApp2 = " + deepLinkInfo + " -dv01");
                appControl.ExtraData.Add("DeeplinkInfo", deepLinkInfo);
            }
            if (!AppControlSendLaunchRequest(appControl, ResourcePConScreen.PACKAGE_ID, null))
            {
                FSLogger.Error("LaunchWorkmode request Failed");
            }
        }

        /// <summary>
        /// The source ID is checked before the web-app ID, so at most one focus event is sent per
        /// call. A null entity yields a null ID, which matches neither stored value, so nothing
        /// happens. The matched ID is cleared only after its event is sent.
        /// </summary>
        public static void SetFocusAtFirstTile(Entity entity)
        {
            if (!string.IsNullOrEmpty(addedSourceID) && addedSourceID.Equals(entity?.ID))
            {
                Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.SetFocusToSource, addedSourceID);
                addedSourceID = "";
            }
            else if (!string.IsNullOrEmpty(addedWebAppID) && addedWebAppID.Equals(entity?.ID))
            {
                Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.SetFocusToWabApp, addedWebAppID);
                addedWebAppID = "";
            }
        }
    }
}
