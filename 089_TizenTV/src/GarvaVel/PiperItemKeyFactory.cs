/*
 * Turns a PiperParam into a string key that names the same device control or recommendation card
 * across events. DeviceControl gives "path,id,type", Recommendation gives the card name, and every
 * other action gives string.Empty.
 */
namespace Tizen.TV.GarvaVel
{
    internal class PiperItemKeyFactory
    {
        public static string GetItemKey(PiperParam param)
        {
            switch (param.Action)
            {
                case PiperAction.DeviceControl: return GetDeviceControlKey(param);
                case PiperAction.Recommendation: return GetRecommendationKey(param);
            }
            return string.Empty;
        }

        private static string GetDeviceControlKey(PiperParam param)
        {
            DeviceControlMetadata data = param.Metadata as DeviceControlMetadata;
            ExceptionUtil.IfParamNullThrow(data);
            // Device-control metadata goes through the null check, so the wrong metadata type is
            // caught here.
            return new DeviceControlKey(data.ControlPath, data.DeviceId, data.DeviceType)?.ToString();
        }

        private static string GetRecommendationKey(PiperParam param)
        {
            RecommendationMetadata data = param.Metadata as RecommendationMetadata;
            // This metadata is not put through the null check; a missing or mistyped object gives
            // a null name, and so an empty key.
            return new RecommendationKey(data?.CardName)?.ToString();
        }
    }
};
