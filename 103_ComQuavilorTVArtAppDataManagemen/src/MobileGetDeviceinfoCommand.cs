/*
 * Answers a mobile request for device capabilities. Execute fills the common response with the
 * orientation, the sensor support flags, the panel resolution, the storage size in gigabytes and
 * some fixed feature flags, then sends it. Sensor and flag values are sent as the strings "TRUE"
 * or "FALSE".
 */
using Newtonsoft.Json.Linq;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;
using System.Collections.Generic;
using static Com.Quavilor.TV.ArtApp.DataManagement.IoTServerControl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetDeviceInfoCommand : MobileArtCommandBase
    {
        /// <summary>
        /// Converts the configured flash-size enum into a plain gigabyte count for the client; only
        /// these five sizes are recognised.
        /// </summary>
        private Dictionary<FlashSize, int> flashSizeDic = new Dictionary<FlashSize, int>
        {
            { FlashSize.Flash_4G, 4 },
            { FlashSize.Flash_8G, 8 },
            { FlashSize.Flash_16G, 16 },
            { FlashSize.Flash_32G, 32 },
            { FlashSize.Flash_64G, 64 }
        };

        public MobileGetDeviceInfoCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("+");
            // Create common response
            JObject root = GetCommonResponse();
            root[MobileDefine.ResponseDataKey.CurrentRotationStatus] =
                PanelInfo.IsPortraitMode() ? (int)MobileDefine.MobileRotationMode.ROTATION_VERTICAL : (int)MobileDefine.MobileRotationMode.ROTATION_HORIZONTAL;
            // The flag is inverted: when the light sensor is set to be ignored, brightness-sensor
            // support is reported as "FALSE".
            root[MobileDefine.ResponseDataKey.SupportBrightnessSensor] =
                SystemInfoUtil.IsIgnoreLightsensor() ? "FALSE" : "TRUE"; // FALSE is only disabled
            root[MobileDefine.ResponseDataKey.SupportMotionSensor] =
                SensorUtil.IsMotionSensorSupported() ? "TRUE" : "FALSE";
            root[MobileDefine.ResponseDataKey.ResolutionType] = PanelInfo.CurrentResolution.ToString();
            // Colour tone support is always reported as "TRUE", and My Shelf support below is
            // always "FALSE".
            root[MobileDefine.ResponseDataKey.SupportColorTone] = "TRUE";
            // A variable for getting the Storage Device Size
            root[MobileDefine.ResponseDataKey.FlashSize] = GetFlashSize();
            root[MobileDefine.ResponseDataKey.SupportMyShelf] = "FALSE";
            string sendMessage = root.ToString();
            ArtLog.I("Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        /// <summary>
        /// Looks up Config.FLASH_SIZE in the table, so Flash_32G yields 32; any size not in the
        /// table logs an error and reports 16.
        /// </summary>
        private int GetFlashSize()
        {
            bool findFlash = flashSizeDic.TryGetValue(Config.FLASH_SIZE, out int flashSize);
            if (!findFlash) {
                flashSize = 16;
                ArtLog.E("Unsupported flash size!");
            }
            ArtLog.I($"{Config.FLASH_SIZE} => {flashSize}");
            return flashSize;
        }

        public override string ToString()
        {
            return "thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
