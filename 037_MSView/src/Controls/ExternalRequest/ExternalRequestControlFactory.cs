/*
 * Dispatches each received app control request to one of a fixed set of request-control instances,
 * chosen by launch type or, failing that, by keys in the request's extra data. ProcessAppControl
 * maps the launch type to an ExternalRequestType and then to a control. When the launch type has
 * no mapping, it tries the extra-data keys instead. AutoRotation requests try the extra-data keys
 * and then fall back to the preview control. The control instances are static, so every factory
 * shares them and the state they hold. Initialize and Terminate pass through to every entry of the
 * control map.
 */
using MVLaunchData = Tizen.TV.ScreenOnScreen.MVLaunchData;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.ScreenOnScreen;
using MSView.Common;
using MSView.Controls.ExternalRequest.Interface;
using static MSView.Models.Multiview.LaunchInfo;
using MSView.Models.VirtualScreeen.VSInfo;

namespace MSView.Controls.ExternalRequest
{
    internal class ExternalRequestControlFactory
    {
        /// <summary>
        /// None has no entry in either map below.
        /// </summary>
        private enum ExternalRequestType
        {
            None,
            Mobile,
            USBCam,
            Casting,
            MVPreview,
            ExternalApp,
            AutoRun,
        }
        // External referne used for matching IExternalRequestControl
        private static MVPreviewRequestControl previewRequestControl = new MVPreviewRequestControl();
        /// <summary>
        /// These instances are also used directly: the preview control as the final fallback, and
        /// the casting and external controls by the accessors at the end of the class.
        /// </summary>
        private static MobileRequestControl mobileRequestControl = new MobileRequestControl();
        private static USBCamRequestControl usbCamRequestControl = new USBCamRequestControl();
        private static CastingRequestControl castingRequestControl = new CastingRequestControl();
        private static ExternalRequestControl externalRequestControl = new ExternalRequestControl();

        /// <summary>
        /// ExternalApp and AutoRun resolve to the same instance, so state set through one is seen
        /// by the other.
        /// </summary>
        private static Dictionary<ExternalRequestType, IExternalRequestControl> ExternalRequestControlMap { get; }
            = new Dictionary<ExternalRequestType, IExternalRequestControl>
        {
            { ExternalRequestType.Mobile, mobileRequestControl },
            { ExternalRequestType.USBCam, usbCamRequestControl },
            { ExternalRequestType.Casting, castingRequestControl },
            { ExternalRequestType.MVPreview, previewRequestControl },
            { ExternalRequestType.ExternalApp, externalRequestControl },
            { ExternalRequestType.AutoRun, externalRequestControl },
        };
        /// <summary>
        /// Launch types absent here, such as any not listed, are routed by extra data alone.
        /// </summary>
        private static Dictionary<LaunchTypeEnum, ExternalRequestType> ExternalRequestTypeMapByLaunchType { get; }
            = new Dictionary<LaunchTypeEnum, ExternalRequestType>
        {
            { LaunchTypeEnum.Mobile, ExternalRequestType.Mobile },
            { LaunchTypeEnum.Casting, ExternalRequestType.Casting },
            { LaunchTypeEnum.UsbCam, ExternalRequestType.USBCam },
            { LaunchTypeEnum.MVSetupApp, ExternalRequestType.ExternalApp },
            { LaunchTypeEnum.External, ExternalRequestType.ExternalApp },
            { LaunchTypeEnum.Eden, ExternalRequestType.MVPreview },
            { LaunchTypeEnum.AppBooting, ExternalRequestType.MVPreview },
            { LaunchTypeEnum.AutoRotation, ExternalRequestType.AutoRun },
        };

        /// <summary>
        /// Each key's value is read as a string and passed to the control as the app ID argument,
        /// including for the MobileControl key.
        /// </summary>
        private static Dictionary<string, ExternalRequestType> ExternalRequestTypeMapByExtraData { get; }
            = new Dictionary<string, ExternalRequestType>
        {
            { "__K_EX_LAUNCH_REQUESTED_APPID", ExternalRequestType.ExternalApp},
            { "__K_EX_FULLSCREEN_APP", ExternalRequestType.ExternalApp},
            { "MobileControl", ExternalRequestType.Mobile},
        };

        public ExternalRequestControlFactory()
        {
            MVLogger.Info(MVLogger.MVScenario.AC, $"Create ExternalRequestControlFactory");
        }

        public void Initialize()
        {
            MVLogger.Info(MVLogger.MVScenario.AC, $"Initialize");

            foreach (var item in ExternalRequestControlMap)
            {
                item.Value.Initialize();
            }
        }

        public void Terminate()
        {
            MVLogger.Info(MVLogger.MVScenario.AC, $"Terminate");
            foreach (var item in ExternalRequestControlMap)
            {
                item.Value.Terminate();
            }
        }

        public void ProcessAppControl(AppControlReceivedEventArgs e, bool isLaunchCase, bool isRelaunch, LaunchTypeEnum launchType, MVLaunchData.MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessAppControl LaunchType:[{launchType}] LaunchBy:[{launchBy}]");

            // If existing ExternalRequestType in ExternalRequestMap case by case type.
            if (!ExternalRequestTypeMapByLaunchType.TryGetValue(launchType, out var externalRequestType))
            {
                // The result is ignored here: if no extra-data key matches, the request is dropped
                // without being processed.
                CheckIfExtraDataRequestCase(e, isLaunchCase, isRelaunch, launchBy);
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessAppControl Type:[{externalRequestType}]");
            // Example: AutoRotation maps to AutoRun and finds the external control, but the
            // launch-type check sends it to the else branch instead.
            if (ExternalRequestControlMap.TryGetValue(externalRequestType, out var requestControl) && launchType != LaunchTypeEnum.AutoRotation)
            {
                requestControl.ProcessAppControl(e, isLaunchCase, isRelaunch, launchBy);
            }
            else
            {
                // A matching extra-data key takes precedence over the preview fallback.
                if (CheckIfExtraDataRequestCase(e, isLaunchCase, isRelaunch, launchBy))
                {
                    return;
                }
                previewRequestControl.ProcessAppControl(e, isLaunchCase, isRelaunch, launchBy);
            }
        }

        private bool CheckIfExtraDataRequestCase(AppControlReceivedEventArgs e, bool isLaunchCase, bool isRelaunch, MVLaunchData.MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"CheckIfExtraDataRequestCase");
            // Only the first matching key is handled, so a request carrying several keys is
            // processed by a single control.
            foreach (var item in ExternalRequestTypeMapByExtraData)
            {
                // The key must exist and yield a string value. The mapped type must also have a
                // control.
                if (e.ReceivedAppControl.ExtraData.TryGet(item.Key, out string appId)
                    && ExternalRequestControlMap.TryGetValue(item.Value, out var requestControl))
                {
                    requestControl.ProcessAppControlWithExtraData(e, item.Key, appId, isLaunchCase, isRelaunch, launchBy);
                    return true;
                }
            }

            return false;
        }

        internal VSCastingInfo GetCastingAppInfo()
        {
            // This returns the static casting instance's value, so it reflects whatever request
            // last updated it through any factory.
            return castingRequestControl.CastingAppInfo;
        }

        internal string GetLaunchByEdenAppID()
        {
            return externalRequestControl.LaunchByEdenAppId;
        }
        /// <summary>
        /// This writes to the shared external control, which serves both ExternalApp and AutoRun
        /// requests.
        /// </summary>
        internal void SetLaunchByEdenAppID(string appID)
        {
            externalRequestControl.LaunchByEdenAppId = appID;
        }
    }
}
