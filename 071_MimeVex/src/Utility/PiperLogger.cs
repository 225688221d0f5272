/*
 * Sends usage-analytics events. Each method logs its arguments and packs them into a PiperParam.
 * That PiperParam holds a fixed category, action and description plus event-specific metadata. It
 * is passed to SendPiperEvent on the object from ThingsController.GetInstance(). Enum arguments
 * travel as their member names through ToString. The returned result is only written to the log,
 * so a failed send never reaches the caller.
 */
using System;
using Tizen.TV.GarvaVel;
using RendaVan.STModel;
using ZenlaLix.Common;
using ST = RendaVan.STModel;

namespace MimeVex.Utility
{
    class PiperLogger
    {
        public enum RecommendationCard
        {
            recommendation_matter_hub,
            recommendation_bixby,
            recommendation_sensor,
            movie_mode,
            game_mode,
        }

        /// <summary>
        /// The two aliases share the underlying values of device_tab_2D_device_card and
        /// device_tab_3D_device_card, so either name passes the same value.
        /// </summary>
        public enum ControlPath
        {
            favorites_tab_device_card,
            device_tab_card_device_card,
            device_tab_2D_device_card,
            device_tab_3D_device_card,
            preview_device_card,
            // Names the IoT apps (071, 087) use.
            DeviceCardView2DMap = device_tab_2D_device_card,
            DeviceCardView3DMap = device_tab_3D_device_card
        }

        public enum PresetType
        {
            movie,
            game,
        }

        public static void SendDeviceControlLog(ControlPath controlPath, string deviceId, string deviceType)
        {
            Logger.Info($"[Piper][DeviceControl] {controlPath}, {deviceId}, {deviceType}");

            // Only this method checks its input: a null or empty id or type stops before any event
            // is built, after the arguments have already been logged.
            if (deviceId.IsNullOrEmpty() || deviceType.IsNullOrEmpty())
            {
                Logger.Error($"[Piper][DeviceControl] Invalid Param");
                return;
            }

            // Device control is recorded under the view category with list_selected, while the
            // other events use the feature category.
            PiperParam param = new PiperParam
            {
                Category = PiperCategory.view,
                Action = PiperAction.list_selected,
                Description = "description - device control",
                Metadata = new DeviceControlMetadata
                {
                    ControlPath = controlPath.ToString(),
                    DeviceId = deviceId,
                    DeviceType = deviceType,
                }
            };

            var result = ThingsController.GetInstance().SendPiperEvent(param);
            Logger.Info($"[Piper][DeviceControl] result : {result}");
        }

        /// <summary>
        /// The card is sent by its enum member name, for example movie_mode.
        /// </summary>
        public static void SendRecommendationLog(RecommendationCard cardName)
        {
            Logger.Info($"[Piper][Recommendation] {cardName}");

            PiperParam param = new PiperParam
            {
                Category = PiperCategory.feature,
                Action = PiperAction.card_selected,
                Description = "description - recommendation",
                Metadata = new RecommendationMetadata
                {
                    CardName = cardName.ToString()
                }
            };

            var result = ThingsController.GetInstance().SendPiperEvent(param);
            Logger.Info($"[Piper][Recommendation] result : {result}");
        }

        /// <summary>
        /// sceneId is sent as given; null or empty values are not rejected here.
        /// </summary>
        public static void SendPresetLog(PresetType preset, string sceneId)
        {
            Logger.Info($"[Piper][Preset] {preset}, {sceneId}");

            PiperParam param = new PiperParam
            {
                Category = PiperCategory.feature,
                Action = PiperAction.card_on,
                Description = "description - preset",
                Metadata = new PresetMetadata
                {
                    Preset = preset.ToString(),
                    SceneId = sceneId,
                }
            };

            var result = ThingsController.GetInstance().SendPiperEvent(param);
            Logger.Info($"[Piper][Preset] result : {result}");
        }

        /// <summary>
        /// The timestamps pass through as strings, without parsing or any check of their order.
        /// </summary>
        public static void SendDeviceViewLog(string view, string inTimeStamp, string outTimeStamp)
        {
            Logger.Info($"[Piper][DeviceView] {view} {inTimeStamp}, {outTimeStamp}");

            PiperParam param = new PiperParam
            {
                Category = PiperCategory.feature,
                Action = PiperAction.list_on,
                Description = "description - device view",
                Metadata = new DeviceViewMetadata
                {
                    InTimeStamp = inTimeStamp,
                    OutTimeStamp = outTimeStamp,
                    View = view
                }
            };

            var result = ThingsController.GetInstance().SendPiperEvent(param);
            Logger.Info($"[Piper][DeviceView] result : {result}");
        }

        /// <summary>
        /// The time here is computed, not passed in: UtcNow minus the Unix epoch in fractional
        /// seconds, turned to text with the current culture's number format.
        /// </summary>
        private static void SendNotificationLog(string type, string deviceId, string id)
        {
            Logger.Info($"[Piper][Notification]");

            PiperParam param = new PiperParam
            {
                Category = PiperCategory.feature,
                Action = PiperAction.notification_notify,
                Description = "description - notification",
                Metadata = new NotificationMetadata
                {
                    TimeStamp = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds.ToString(),
                    Type = type,
                    DeviceId = deviceId,
                    Id = id,
                }
            };

            var result = ThingsController.GetInstance().SendPiperEvent(param);
            Logger.Info($"[Piper][Notification] result : {result}");
        }
    }

}
