/*
 * Handles app-control requests that carry the MultiViewControl extra, as sent for the USB camera.
 * ProcessAppControl reads that extra and dispatches on its value. TERMINATE removes the USB camera
 * app's screen from multiview or exits multiview, depending on the layout. SHOW_NOT_SUPPORT_POPUP
 * shows a toast through the system alert popup when multiview is not on. Initialize, Terminate and
 * the extra-data variant only log or do nothing.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.ScreenOnScreen.Common;
using MSView.Common;
using MSView.Controls.Common;
using MSView.Controls.StateChange;
using MSView.Models;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.TextResource;
using Tizen.TV.Service.CoBA.Common;
using ScreenType = MSView.Models.MVLayout.ScreenType;

namespace MSView.Controls.ExternalRequest
{
    internal class USBCamRequestControl : Interface.IExternalRequestControl
    {
        /// <summary>
        /// The extra-data key and the two values this control recognises; any other value is
        /// ignored.
        /// </summary>
        public const string MULTIVIEW_CONTROL_KEY = "MultiViewControl";
        public const string MULTIVIEW_CONTROL_TERMINATE_VALUE = "TERMINATE";
        public const string MULTIVIEW_CONTROL_SHOW_RQUEST_NOT_SUPPORT_POPUP_VALUE = "SHOW_NOT_SUPPORT_POPUP";

        public USBCamRequestControl() : base() { }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");
        }

        public void ProcessAppControl(AppControlReceivedEventArgs e, bool isLaunchCase, bool isRelaunch,
            Tizen.TV.ScreenOnScreen.MVLaunchData.MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC,
                "ProcessUSBCamAppControl : " + e.ReceivedAppControl.CallerApplicationId);
            
            AppControl appControl = e.ReceivedAppControl;
            AppControl.ExtraDataCollection extras = appControl.ExtraData;

            // Requests without the key do nothing, and the launch flags and launchBy are not used
            // here.
            if (extras.TryGet(USBCamRequestControl.MULTIVIEW_CONTROL_KEY,
                out string value))
            {
                this.ProcessUSBCamRequest(value);
            }
        }

        public void ProcessAppControlWithExtraData(AppControlReceivedEventArgs e, string key, string value,
            bool isLaunchCase, bool isRelaunch, Tizen.TV.ScreenOnScreen.MVLaunchData.MVLaunchBy launchBy)
        {
            /*
                USB Cam Request will occur with extra data. No Implementation
            */
        }

        private void ProcessUSBCamRequest(String value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessUSBCamRequest value:[" + value + "]");
            // Values other than the two constants fall through with no action.
            switch (value)
            {
                case USBCamRequestControl.MULTIVIEW_CONTROL_TERMINATE_VALUE:
                {
                    this.ProcessTeminate();
                    break;
                }
                
                case USBCamRequestControl.MULTIVIEW_CONTROL_SHOW_RQUEST_NOT_SUPPORT_POPUP_VALUE:
                {
                    this.ShowNotSupportPopup();
                    break;
                }
            }
        }

        private void ProcessTeminate()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessTeminate");
            // With multiview off there is no camera screen to remove and nothing to exit.
            if (Singleton<MVInfoController>.GetInstance().GetMode() == MultiViewMode.off)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "MultiviewMode is off. Ignore this request");
            }
            else
            {
                MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
                // In control mode, the state being returned to is used instead, so the screen type
                // reflects the underlying layout and not the control overlay.
                if (curState.IsControlMode())
                {
                    curState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
                }

                // Looks up which multiview position shows the USB camera app on top; None means it
                // is not on any screen.
                MVInfo.MVScreenPosition screenPosition =
                    Singleton<Screen.ScreenListManager>.GetInstance().GetTopAppScreenPosition(
                        "com.quavilor.tv.UsbCameraApp");
                if (screenPosition == MVInfo.MVScreenPosition.None)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "Fail to find USB Cam Zone");
                }
                else
                {
                    ScreenType screenType = curState.GetScreenType();
                    switch (screenType)
                    {
                        // In the outer picture-in-picture layouts only the camera's screen is
                        // removed and the others stay. Every other layout exits multiview with the
                        // USBCAM reason.
                        case ScreenType.DOUBLE_OUTER_POP:
                        case ScreenType.TRIPLE_OUTER_POP:
                        case ScreenType.QUADRUPLE_OUTER_POP:
                        {
                            Singleton<StateChangeFacade>.GetInstance().RemoveScreen(screenPosition);
                            break;
                        }

                        default:
                        {
                            Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.USBCAM);
                            break;
                        }
                    }
                }
            }
        }

        private void ShowNotSupportPopup()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ShowNotSupportPopup");
            // The popup is shown only while multiview is not on; with multiview on, the request is
            // logged and dropped.
            if (Singleton<MVInfoController>.GetInstance().GetMode() == MultiViewMode.on)
            {
                MVLogger.Error(MVLogger.MVScenario.AC,
                    "Multiview is " + MultiViewMode.on.ToString() + ". Ignore this request");
            }
            else
            {
                try
                {
                    // The localised message takes the multi-view name resource as its single
                    // format argument.
                    string text = string.Format(
                        TextResource.TextResource.Resources.TV_SID_USBCAM_CAMAY_UNABLE_LAUNCH_USB_CAM,
                        TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE);

                    // Launches the system alert popup as a toast, passing the message, a timeout
                    // value of "5" and the literal string "null" as app_name.
                    AppControl appcontrol = new AppControl();
                    appcontrol.Operation = AppControlOperations.Default;
                    appcontrol.ApplicationId = "org.tizen.alert-syspopup";
                    appcontrol.ExtraData.Add("type", "toast");
                    appcontrol.ExtraData.Add("text", text);
                    appcontrol.ExtraData.Add("timeout", "5");
                    appcontrol.ExtraData.Add("app_name", "null");
                    AppControl.SendLaunchRequest(appcontrol);
                    FSLogger.Error("Send Launch Request");
                }
                catch (LaunchRejectedException e)
                {
                    FSLogger.Error("Launch rejected will be launched by AppControl!: " + e.Message);
                }
                catch (PermissionDeniedException e)
                {
                    FSLogger.Error("AppControl permission denied: " + e.Message + " ");
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }
    }
}
