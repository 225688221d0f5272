/*
 * Launches other TV applications on behalf of the camera launcher by sending Tizen AppControl
 * requests. Each public entry point first checks whether its target is installed. If it is not, it
 * sends a detail-page request to the store app and stops. Otherwise it builds a launch request
 * whose extra data carries target-specific parameters. The two private JSON builders produce those
 * payloads: a deeplink for the health app and a zone layout for the multiview app.
 * LaunchAppOnMultiview asks CameraServiceProvider for the option state of one fixed id, and
 * LaunchConnectionGuide sends a KPI log after launching.
 */
using System;
using System.Threading.Tasks;
using Tizen;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using Tizen.TV.Application;


namespace com.quavilor.tv.CameraLauncher
{
    class AppLauncherService : Singleton<AppLauncherService>
    {
        private const string PRESET_DATA_PATH = "/home/owner/apps_rw/com.quavilor.tv.csfs/shared/trusted/data/mvdata/";
        private const string PRESET_CACHE_FILE_NAME = "mvpresetcache";
        private const string WORKOUT_PRESET_FILE_NAME = "mvpresetlayoutcache_WORKOUT";
        public const string APP_STORE = "com.quavilor.tv.store";

        public AppLauncherService()
        {
            Log.Info("CameraLauncher", "AppLauncherService. created");
        }

        /// <summary>
        /// Exceptions while building or sending the store request, or while building the direct
        /// request, are caught and logged by the outer handler; the direct launch has its own
        /// handler inside the task.
        /// </summary>
        public void LaunchApp(CameraService cameraService)
        {
            Log.Info("CameraLauncher", "AppLauncherService. LaunchApp - " + cameraService.PackageId);
            try
            {
                // Installation is checked by PackageId, but the store page is opened for AppId, so
                // both fields must be set for a service that is not installed.
                if (!AppManagerExtension.IsApplicationInstalled(cameraService.PackageId))
                {
                    Log.Info("CameraLauncher", "No PackageId : " + cameraService.PackageId);
                    AppControl appControl = new AppControl
                    {
                        ApplicationId = "com.quavilor.tv.store",
                        Operation = "http://tizen.org/appcontrol/operation/default"
                    };
                    // Extras are added only when ExtraData exists; the request is still sent
                    // without them otherwise.
                    if (appControl.ExtraData != null)
                    {
                        appControl.ExtraData.Add("Sub_Menu", "detail");
                        appControl.ExtraData.Add("widget_id", cameraService.AppId);
                        appControl.ExtraData.Add("caller_id", Application.Current.ApplicationInfo.ApplicationId);
                        appControl.ExtraData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.csfs");
                        appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                    }
                    // Sent on the calling thread, and the method then returns, so the target
                    // itself is not launched in this call.
                    AppControl.SendLaunchRequest(appControl);
                    return;
                }

                AppControl appControlForm = new AppControl
                {
                    ApplicationId = cameraService.PackageId,
                    Operation = "http://tizen.org/appcontrol/operation/default",
                };

                // Package ids are compared by exact, case-sensitive equality; a package matching
                // neither check is launched with no extra data.
                if (cameraService.PackageId == "com.quavilor.tv.quavilor-health")
                {
                    // The payload from GenerateDeeplinkingJson is empty if building it failed, and
                    // it is still added under "launch".
                    string result = GenerateDeeplinkingJson("specific_type", "Camera");
                    appControlForm.ExtraData?.Add("launch", result);
                }

                if (cameraService.PackageId == "org.tizen.wizard")
                {
                    // The wizard receives the service's Uri as is under the key "uri".
                    appControlForm.ExtraData?.Add("uri", cameraService.Uri);
                }

                // The launch request runs on a pool thread and is not awaited, so an exception
                // inside it never reaches the outer catch and must be handled here.
                Task.Run(() =>
                {
                    try
                    {
                        AppControl.SendLaunchRequest(appControlForm);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("CameraLauncher", string.Format("{0}", ex));
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error("CameraLauncher", string.Format("{0}", ex));
            }
        }

        /// <summary>
        /// Builds the health-app payload. With page "specific_type" and id "Camera", the inner
        /// object {"page":"specific_type","id":"Camera"} is first turned into text and stored as
        /// the string value of "deeplink_id" beside "action_type", so a receiver must parse that
        /// value a second time. JObject.ToString produces indented JSON, so the embedded string
        /// contains line breaks. On an exception the empty string is logged and returned.
        /// </summary>
        private string GenerateDeeplinkingJson(string page, string id)
        {
            string result = string.Empty;
            try
            {
                JObject root = new JObject();
                JObject params_obj = new JObject();

                // create "params" JSON
                params_obj.Add("page", page);
                params_obj.Add("id", id);

                // create root JSON
                root.Add("action_type", "SHEALTH_LAUNCH");
                root.Add("deeplink_id", params_obj.ToString());

                result = root.ToString();
            }
            catch (Exception ex)
            {
                Log.Error("CameraLauncher", string.Format("{0}", ex));
            }

            Log.Info("CameraLauncher", "result : " + result);
            return result;
        }

        /// <summary>
        /// Builds the multiview layout: "launchby" is this application's id, and "app_list" places
        /// apps by zone_pos. With youTubeValid true the list has two entries: zone 1 for id
        /// "111299001912" with a search deeplink, and zone 2 for the USB camera app. With false,
        /// only the zone 2 entry is present and its zone_pos stays 2. Returns an empty string on an
        /// exception.
        /// </summary>
        private string GenerateHomeWorkoutJson(bool youTubeValid)
        {
            string result = string.Empty;
            try
            {
                JObject root = new JObject();
                root.Add("launchby", Application.Current.ApplicationInfo.ApplicationId);
                root.Add("style", "CPAP_MM");

                JArray app_list = new JArray();

                if (youTubeValid)
                {
                    JObject listObject1 = new JObject();
                    listObject1.Add("zone_pos", 1);
                    listObject1.Add("app_id", "111299001912");
                    listObject1.Add("deeplink", "#?q=Home Workout");
                    listObject1.Add("launchParams", new JObject());
                    app_list.Add(listObject1);
                }

                JObject listObject2 = new JObject();
                listObject2.Add("zone_pos", 2);
                listObject2.Add("app_id", "com.quavilor.tv.UsbCameraApp");
                listObject2.Add("launchParams", new JObject());
                app_list.Add(listObject2);

                root.Add("app_list", app_list);
                result = root.ToString();
            }
            catch (Exception ex)
            {
                Log.Error("CameraLauncher", string.Format("{0}", ex));
            }

            Log.Info("CameraLauncher", "result : " + result);
            return result;
        }

        /// <summary>
        /// The id argument is only logged; the targets are fixed. Nothing is launched while
        /// ScreenRotateUtil reports a rotation in progress.
        /// </summary>
        public void LaunchAppOnMultiview(string id)
        {
            Log.Info("CameraLauncher", "AppLauncherService. LaunchApp - " + id);

            if (ScreenRotateUtil.GetInstance().CheckRotatingState())
            {
                Log.Error("CameraLauncher", "CheckRotatingState returns true. Do not run multi view while rotating");
                return;
            }

            // isValid is true only when the provider reports AppOptionState.Valid for the fixed
            // id; it decides both the store fallback and whether zone 1 appears in the layout.
            bool isValid = false;
            AppOptionState state = CameraServiceProvider.GetInstance().GetAppOptionSate("111299001912");
            if (state == AppOptionState.Valid)
            {
                isValid = true;
            }

            try
            {
                // The store fallback happens only when the option is valid and the web app is
                // missing; when the option is not valid, the multiview app is launched with the
                // camera zone alone.
                if (isValid && !FSWebApp.CheckExistApp("111299001912"))
                {
                    Log.Info("CameraLauncher", "No PackageId : 111299001912");
                    AppControl appControl = new AppControl
                    {
                        ApplicationId = "com.quavilor.tv.store",
                        Operation = "http://tizen.org/appcontrol/operation/default"
                    };
                    if (appControl.ExtraData != null)
                    {
                        appControl.ExtraData.Add("Sub_Menu", "detail");
                        appControl.ExtraData.Add("widget_id", "111299001912");
                        appControl.ExtraData.Add("caller_id", Application.Current.ApplicationInfo.ApplicationId);
                        appControl.ExtraData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.csfs");
                        appControl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                    }
                    AppControl.SendLaunchRequest(appControl);
                    return;
                }

                AppControl appControlForm = new AppControl
                {
                    ApplicationId = "com.quavilor.tv.multiscreen",
                    Operation = "http://tizen.org/appcontrol/operation/default"
                };

                // The multiview app gets the "LaunchBy" marker plus the layout JSON under
                // "LaunchData"; unlike LaunchApp, this request is sent on the calling thread.
                appControlForm.ExtraData?.Add("LaunchBy", "ExternalLaunch");

                string result = GenerateHomeWorkoutJson(isValid);
                Log.Info("CameraLauncher", "LaunchData: " + result);
                appControlForm.ExtraData?.Add("LaunchData", result);
                AppControl.SendLaunchRequest(appControlForm);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, without the stack trace.
                Log.Error("CameraLauncher", ex.Message);
            }
        }

        /// <summary>
        /// Opens the connection guide app at a page chosen by type, or opens the guide's store page
        /// when it is not installed.
        /// </summary>
        public void LaunchConnectionGuide(string type)
        {
            Log.Info("CameraLauncher", "LaunchConnectionGuide. type - " + type);
            try
            {
                if (!AppManagerExtension.IsApplicationInstalled("org.tizen.connection-guide-app"))
                {
                    Log.Info("CameraLauncher", "No PackageId : org.tizen.connection-guide-app");
                    AppControl appControl = new AppControl
                    {
                        ApplicationId = "com.quavilor.tv.store",
                        Operation = "http://tizen.org/appcontrol/operation/default"
                    };
                    if (appControl.ExtraData != null)
                    {
                        appControl.ExtraData.Add("Sub_Menu", "detail");
                        appControl.ExtraData.Add("widget_id", "org.tizen.connection-guide-app");
                        appControl.ExtraData.Add("caller_id", Application.Current.ApplicationInfo.ApplicationId);
                        appControl.ExtraData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.csfs");
                    }
                    AppControl.SendLaunchRequest(appControl);
                    return;
                }

                AppControl appControlForm = new AppControl
                {
                    ApplicationId = "org.tizen.connection-guide-app",
                    Operation = "http://tizen.org/appcontrol/operation/default"
                };

                // Only the exact, case-sensitive value "usb" selects the USB camera page; any
                // other string selects the mobile camera page.
                appControlForm.ExtraData?.Add("deeplink", type.Equals("usb") ? "inputdevice_usbcamera_1" : "smartphone_mobilecamera_1");

                AppControl.SendLaunchRequest(appControlForm);

                // The KPI log is sent only after a guide launch request, never on the store
                // fallback path, which returns earlier.
                KPISender.sendKPILogForSelectApp(type);
            }
            catch (Exception ex)
            {
                Log.Error("CameraLauncher", ex.Message);
            }
        }
    }
}
