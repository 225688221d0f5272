/*
 * Sends usage event logs for the camera launcher through the TV Logger, under a service name made
 * from FSSystemProperty.TizenYear plus "_camera". There are three events, start, select and
 * add-to-home, each with its own fixed event and category name. Display names are mapped to
 * numeric codes in KPI_SELECT_CAM or KPI_ADD_CAM and formatted into descriptions such as
 * {select=4}; unknown names send nothing. Select and add go out through sendSync, and the
 * launch-source event goes through sendAsync.
 */
using System;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.Common;

namespace com.quavilor.tv.CameraLauncher
{
    internal partial class KPISender
    {
        /// <summary>
        /// These values are the numbers written into select descriptions; NONE is never sent
        /// because sendKPILogForSelectApp skips it.
        /// </summary>
        public enum KPI_SELECT_CAM
        {
            NONE                              = 0,
            QUAVILOR_VIDEO_CALL                = 1,
            GOOGLE_MEET                       = 2,
            MULTI_VIEW                        = 3,
            SMART_TRAINER                     = 4,
            GOODOC                            = 5,
            SCREEN_VITALS                     = 6,
            GESTURE                           = 7,
            USB_CAMERA_CONNECTION_GUIDE       = 8,
            MOBILE_CAMERA_CONNECTION_GUIDE    = 9,
            EXIT                              = 10
        };

        /// <summary>
        /// Numbering differs from KPI_SELECT_CAM: the health app is 4 there but 3 here, so the two
        /// enums cannot be swapped.
        /// </summary>
        public enum KPI_ADD_CAM
        {
            NONE                             = 0,
            QUAVILOR_VIDEO_CALL               = 1,
            GOOGLE_MEET                      = 2,
            SMART_HEALTH                      = 3,
            GOODOC                           = 4,
            SCREEN_VITALS                    = 5
        };

        static readonly string SERVICE_NAME = FSSystemProperty.TizenYear + "_camera";
        const string EVENT_NAME_START = "START_CAM";
        const string EVENT_NAME_SELECT = "SELECT_CAM";
        const string EVENT_NAME_ADD = "ADD_CAM";

        const string CATEGORY_NAME_START = "EV001";
        const string CATEGORY_NAME_SELECT = "EV002";
        const string CATEGORY_NAME_ADD = "EV003";

        /// <summary>
        /// Logs success or failure from the error code; userData is printed as a pointer value and
        /// not read.
        /// </summary>
        public static void AsyncSendCallback(int errorCode, IntPtr userData)
        {
            try
            {
                if (errorCode == ((int)KPIErrorType.Success))
                {
                    Log.Info(Tag, string.Format("KPI logger success id: {0}", userData));
                }
                else
                {
                    Log.Info(Tag, string.Format("KPI logger fail id:{0}", userData));
                }
            }
            catch (Exception e)
            {
                Log.Info(Tag, "KPI logger exception: " + e.Message);
            }
        }

        /// <summary>
        /// userData is only logged here; any exception from AddEventLogSync is logged and
        /// swallowed, so a logging failure never reaches the caller.
        /// </summary>
        public static void sendSync(string eventName, string category, string description, int userData)
        {
            Log.Info(Tag, string.Format("KPI Info: {0} {1} {2} {3} / id: {4}", SERVICE_NAME, eventName, category, description, userData));
            try
            {
                Logger.AddEventLogSync(SERVICE_NAME, eventName, category, description);
            }
            catch (Exception e)
            {
                Log.Error(Tag, "KPI logger exception: " + e.Message);
            }
        }

        public static void sendForLaunchApp(int type)
        {
            // Double braces become literal braces: type 4 gives the description {select=4}.
            sendSync(EVENT_NAME_SELECT, CATEGORY_NAME_SELECT, string.Format("{{select={0}}}", type), type);
        }

        public static void sendForAddAppToHome(int type)
        {
            // Type 3 gives {app=3}.
            sendSync(EVENT_NAME_ADD, CATEGORY_NAME_ADD, string.Format("{{app={0}}}", type), type);
        }

        public static void sendForLaunchedBy(string callerAppId, string startType, int view)
        {
            Log.Info(Tag, "KPI 거 " + callerAppId);
            string desc = "";
            // Only the "usbcam-sourceprovider" caller has its startType recorded; any other caller
            // is sent with type 1, so view 2 gives {type=1;view=2}.
            if (callerAppId.Equals("usbcam-sourceprovider"))
            {
                desc = string.Format("{{type={0};view={1}}}", startType, view);
            }
            else
            {
                Log.Info(Tag, "error case.");
                desc = string.Format("{{type={0};view={1}}}", 1, view);
            }
            sendAsync(EVENT_NAME_START, CATEGORY_NAME_START, desc, 1);
        }

        public static void sendForExit()
        {
            // EXIT is 10, so this sends {select=10}.
            sendForLaunchApp((int)KPI_SELECT_CAM.EXIT);
        }

        public static void sendKPILogForSelectApp(string appname)
        {
            Log.Info(Tag, "Select app name : " + appname);
            KPI_SELECT_CAM kpiSelectAppId = KPI_SELECT_CAM.NONE;
            // Keys are exact, case-sensitive display names plus the lowercase source names
            // "mobile" and "usb"; anything else stays NONE and nothing is sent.
            switch (appname)
            {
                case "Quavilor Video Call":
                    kpiSelectAppId = KPI_SELECT_CAM.QUAVILOR_VIDEO_CALL;
                    break;
                case "Google Meet":
                    kpiSelectAppId = KPI_SELECT_CAM.GOOGLE_MEET;
                    break;
                case "Multi View(Preset)":
                    kpiSelectAppId = KPI_SELECT_CAM.MULTI_VIEW;
                    break;
                case "Quavilor Health":
                    kpiSelectAppId = KPI_SELECT_CAM.SMART_TRAINER;
                    break;
                case "Goodoc":
                    kpiSelectAppId = KPI_SELECT_CAM.GOODOC;
                    break;
                case "Health Monitor":
                    kpiSelectAppId = KPI_SELECT_CAM.SCREEN_VITALS;
                    break;
                case "Learn Gesture Functions":
                    kpiSelectAppId = KPI_SELECT_CAM.GESTURE;
                    break;
                case "mobile":
                    kpiSelectAppId = KPI_SELECT_CAM.MOBILE_CAMERA_CONNECTION_GUIDE;
                    break;
                case "usb":
                    kpiSelectAppId = KPI_SELECT_CAM.USB_CAMERA_CONNECTION_GUIDE;
                    break;
                default:
                    Log.Info(Tag, "no matched app");
                    break;
            }
            if (kpiSelectAppId != KPI_SELECT_CAM.NONE)
            {
                sendForLaunchApp((int)kpiSelectAppId);
            }
        }

        public static void sendKPILogForAddAppToHome(string appname)
        {
            Log.Info(Tag, "Add app name : " + appname);
            KPI_ADD_CAM kpiAddAppId = KPI_ADD_CAM.NONE;
            // Only five names have an add code; the camera guides, multiview and gesture entries
            // cannot be logged here.
            switch (appname)
            {
                case "Quavilor Video Call":
                    kpiAddAppId = KPI_ADD_CAM.QUAVILOR_VIDEO_CALL;
                    break;
                case "Google Meet":
                    kpiAddAppId = KPI_ADD_CAM.GOOGLE_MEET;
                    break;
                case "Quavilor Health":
                    kpiAddAppId = KPI_ADD_CAM.SMART_HEALTH;
                    break;
                case "Goodoc":
                    kpiAddAppId = KPI_ADD_CAM.GOODOC;
                    break;
                case "Health Monitor":
                    kpiAddAppId = KPI_ADD_CAM.SCREEN_VITALS;
                    break;
                default:
                    Log.Info(Tag, "no matched app");
                    break;
            }
            if (kpiAddAppId != KPI_ADD_CAM.NONE)
            {
                sendForAddAppToHome((int)kpiAddAppId);
            }
        }
    }
}
