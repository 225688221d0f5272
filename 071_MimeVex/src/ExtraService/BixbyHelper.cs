/*
 * Static helpers that carry out device-related voice-assistant requests and return a result-code
 * string. One finds a refrigerator with inner-view support and opens its inside view, one sends an
 * app-control request for the home CCTV app, and one opens the full camera view. The view-opening
 * helpers pass the current synchronization context and focus view to the new view.
 */
using System;
using System.Linq;
using System.Threading;
using ZenlaLix.Common;
using ZenlaLix.AppCoreData;
using RendaVan.STViewModel;
using ZenlaLix.Enum.Things;
using MimeVex.STPage;
using Tizen.Applications;
using RendaVan.Common;
using Tizen.NUI;

namespace MimeVex.ExtraService
{
    public static class BixbyHelper
    {
        private static readonly string STRING_RESULT_CODE_SUCCESS = "SUCCESS";
        private static readonly string STRING_RESULT_CODE_FAILURE = "FAILURE";
        private static readonly string STRING_RESULT_CODE_ALREADY = "ALREADY";
        private static readonly string STRING_RESULT_CODE_INVALID = "INVALID";
        private static readonly string STRING_RESULT_CODE_EXCEPTION = "EXCEPTION";

        public static string BixbyShowFreezerInside(string deviceId)
        {
            TizenSynchronizationContext context = SynchronizationContext.Current as TizenSynchronizationContext;
            var allDevices = SmartThingsViewModel.GetInstance().GetAllDevices();
            var result = STRING_RESULT_CODE_INVALID;
            // Flattens the nested device collection into one list per location ID, so each
            // location's devices are scanned in a single inner loop.
            foreach (var iter in allDevices.ToDictionary(kv => kv.Key.LocationId, kv => kv.Value.SelectMany(c => c.Value).ToList()))
            {
                foreach (var device in iter.Value)
                {
                    // A device matches only when its ID, its refrigerator type and its inner-view
                    // support all agree, so a matching ID on any other device type leaves the
                    // result INVALID.
                    if (device.DeviceId == deviceId &&
                        device.DeviceType == DeviceType.IOT_TYPE_REFRIGERATOR &&
                        device.InnerViewSupport)
                    {
                        Logger.Info("Found the Freezer -> " + deviceId);
                        new RefrigeratorInnerView(FocusManager.Instance.GetCurrentFocusView(), device.DeviceId, context);
                        result = STRING_RESULT_CODE_SUCCESS;
                        // Ends only the scan of this location's list, and the outer loop still
                        // goes through the remaining locations.
                        break;
                    }
                }

            }

            if (result == STRING_RESULT_CODE_INVALID)
            {
                Logger.Error("No supported freezer found");
            }
            return result;
        }

        public static string BixbyShowHomeCCTV()
        {
            AppControl appControl = new AppControl
            {
                ApplicationId = "com.quavilor.tv.iot-service-home-cctv_FLUX"
            };
            RendaVan.Common.CommonUtility.SendAppControlRequest(appControl);
            // SUCCESS is returned as soon as the request is sent, without waiting for the app to
            // start.
            return STRING_RESULT_CODE_SUCCESS;
        }

        public static string BixbyShowCamera(string deviceId)
        {
            TizenSynchronizationContext context = SynchronizationContext.Current as TizenSynchronizationContext;
            // Only DeviceId is set on this Device, so the camera view gets no other device data
            // from here.
            Device device = new Device()
            {
                DeviceId = deviceId
            };
            new CameraFullView(FocusManager.Instance.GetCurrentFocusView(), device, context, ZenlaLix.Enum.LaunchMode.LaunchCameraFullViewMode);
            return STRING_RESULT_CODE_SUCCESS;
        }

    }
}
