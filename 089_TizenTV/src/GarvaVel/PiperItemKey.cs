/*
 * Defines identity keys for the device-control and recommendation items, the two kinds that keep a
 * Count. Equals compares the identifying fields, and ToString gives the string form that
 * PiperItemKeyFactory returns as the key.
 */
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class PiperItemKey
    { }

    internal class DeviceControlKey : PiperItemKey
    {
        public string ControlPath { get; set; }
        public string DeviceId { get; set; }
        public string DeviceType { get; set; }

        public DeviceControlKey(string path, string id, string type)
        {
            ControlPath = path;
            DeviceId = id;
            DeviceType = type;
        }

        /// <summary>
        /// The key is equal only when path, id and type all match.
        /// </summary>
        public override bool Equals(object obj)
        {
            DeviceControlKey otherKey = obj as DeviceControlKey;
            if (ControlPath == otherKey?.ControlPath)
            {
                if (DeviceId == otherKey?.DeviceId)
                {
                    if (DeviceType == otherKey?.DeviceType)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            // Joins the three fields with commas; for "p1", "id7", "tv" the result is "p1,id7,tv",
            // and a null field adds empty text.
            return ControlPath + "," + DeviceId + "," + DeviceType;
        }
    }

    internal class RecommendationKey : PiperItemKey
    {
        public string RecommendationCardName { get; set; }

        public RecommendationKey(string name)
        {
            RecommendationCardName = name;
        }

        public override bool Equals(object obj)
        {
            RecommendationKey otherKey = obj as RecommendationKey;
            return RecommendationCardName == otherKey?.RecommendationCardName;
        }

        public override string ToString()
        {
            // A null card name gives an empty string.
            return RecommendationCardName ?? "";
        }
    }
};
