/*
 * Handles the voice "open" action by launching multi-view. It runs only when ambient mode is off,
 * and otherwise reports failure. The success JSON is built and the launch is started inside
 * Execute, so the reply does not depend on the launch result. Launch failures are reported to the
 * user on screen, through a toast or a not-supported-app message.
 */
using System;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Manager;
using Tizen.Bixby;
using MSView.Controls.Common;
using Newtonsoft.Json.Linq;
using MSView.TextResource;
using Tizen.TV.ScreenOnScreen.MVLaunchData;

namespace MSView.Controls.Bixby
{
    class BixbyOpenCommand : BixbyCommandBase
    {
        public override string Execute(ActionRequestEventArgs e)
        {
            FSLogger.Error();

            JObject result = new JObject();

            AmbientMode curAmbientMode = Deviced.GetAmbientMode();

            // Success is reported before Launch runs. A launch that then fails is shown on screen
            // but is not passed back to the assistant.
            if (curAmbientMode == AmbientMode.Off)
            {

                result.Add("result_code", "SUCCESS");
                Launch();
                return result.ToString();
            }
            else
            {
                FSLogger.Error(String.Format("curAmbientMode {0}", curAmbientMode));

                return MakeFailureJson("FAILURE");
            }
        }

        /// <summary>
        /// Starts multi-view with the launch source set to voice and no extra launch data.
        /// Exceptions are caught and logged, so Execute never sees them.
        /// </summary>
        public bool Launch()
        {
            bool isLaunched = false;

            FSLogger.CheckTime("[MVP] App Launch START");

            try
            {
                MVLaunchResult resultCode = MVLauncher.LaunchMultiView(MVLaunchBy.Voice, string.Empty);

                switch (resultCode)
                {
                    // The resolution failure shows a localised message formatted with two other
                    // resource strings.
                    case MVLaunchResult.FAIL_INVALID_RESOLUTION:
                        {
                            string strMessage = string.Format(TextResource.TextResource.Resources.TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW
                                , TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE
                                , TextResource.TextResource.Resources.TV_SID_SETTINGS_CCJUL_MAGNIFICATION
                                );

                            // The second argument is passed as 3 to the toast popup's display
                            // setting.
                            ToastPopupControl.GetInstance().ShowToastPopup(strMessage, 3);

                            break;
                        }
                    case MVLaunchResult.FAIL_NOT_SUPPORTED_APP:
                        {
                            AppLauncher.GetInstance().ShowNotSupportedAppMessage();
                            break;
                        }
                    case MVLaunchResult.SUCCESS:
                        {
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error("[MVP] Launch Exception: " + ex.ToString());
            }
            return isLaunched;
        }
    }
}
