/*
 * Holds the JSON property names that the PiperItem subclasses write into event metadata. The
 * fields are public static but not readonly or const, so code can reassign them at run time, which
 * would change the JSON for every item. Several names, such as Type, DeviceId and Os, are shared
 * by more than one event kind.
 */
namespace Tizen.TV.GarvaVel
{
    internal class PiperMetaKey
    {
        public static string SourceApp = "source_app";
        public static string Os = "os";
        public static string DeviceType = "device_type";
        public static string ControlPath = "control_path";
        public static string DeviceCount = "device_count";
        public static string DeviceId = "device_id";
        public static string RecommendationCardName = "recommendation_card_name";
        public static string Count = "count";
        public static string Preset = "preset";
        public static string SceneId = "scene_id";
        public static string Type = "type"; // Onboarding Done
        public static string MnId = "mnid";
        public static string SetupId = "setupid";
        public static string Name = "name";
        public static string Protocol = "protocol";
        public static string Result = "result";
        public static string InTimeStamp = "in_timestamp"; // Device View
        public static string OutTimeStamp = "out_timestamp";
        public static string View = "view";
        public static string TimeStamp = "timestamp"; // Notification Alert
        /// <summary>
        /// No PiperItem subclass shown here writes this key.
        /// </summary>
        public static string Id = "id";
    }
}
