/*
 * Shows a toast message by sending a launch request to the system alert popup app through
 * AppControl. The request carries type, text, timeout and app_name as extra data and is sent on a
 * task queued with FSParallelThread, so the caller does not wait for the launch. Launch,
 * permission and other errors are only logged.
 */
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.Tv.App.CoBA.Components.MultiScreen;
using Tizen.TV.Service.CoBA.Common;

namespace CompMultiScreen.CompMultiScreen.Common {
    internal class ToastPopupControl : Singleton<ToastPopupControl> {
        private ToastPopupControl() {
        }

        /// <summary>
        /// The timeout is sent as its string form, so the default gives "3"; the text is captured
        /// by the local function and read when the task runs.
        /// </summary>
        public void ShowToastPopup(string text, int timeout = 3) {
            FSParallelThread.Task(AppControlTask, null);
            
            object AppControlTask(object o) {
                FSLogger.Error($"[MVP] ShowToastPopup");

                try {
                    var appControl = new AppControl();
                    appControl.Operation = "http://tizen.org/appcontrol/operation/default";
                    appControl.ApplicationId = Globals.ALERT_SYSPOPUP_APPID;
                    // If ExtraData is null, the launch request is still sent, but without any of
                    // the toast fields.
                    if (appControl.ExtraData == null) {
                        FSLogger.Error($"AppControl ExtraData should not be null.");
                    } else {
                        appControl.ExtraData.Add("type", "toast");
                        appControl.ExtraData.Add("text", text);
                        appControl.ExtraData.Add("timeout", timeout.ToString());
                        appControl.ExtraData.Add("app_name", "null");
                    }

                    AppControl.SendLaunchRequest(appControl);
                    FSLogger.Error($"[MVP] Send Launch Request");
                } catch (LaunchRejectedException e) {
                    FSLogger.Error($"[MVP] Launch rejected will be launched by AppControl!: {e.Message}");
                } catch (PermissionDeniedException e) {
                    FSLogger.Error( $"[MVP] AppControl permission denied: {e.Message} ");
                } catch (System.Exception e) {
                    FSLogger.Exception(e);
                }

                return null;
            }
        }
    }
}
