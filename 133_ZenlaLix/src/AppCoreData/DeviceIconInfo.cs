/*
 * Describes one icon by key, animation resource and update stamp; equality and hashing use only
 * IconKey.
 */
using System;
using Newtonsoft.Json;
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class DeviceIconInfo : ICloneable
    {
        [JsonProperty(PropertyName = "iconKey")]
        public string IconKey { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "animationIcon")]
        public string AnimationIcon { get; set; }

        [JsonProperty(PropertyName = "lastUpdateDate")]
        public string LastUpdateDate { get; set; }

        public IconType IconType
        {
            get
            {
                // Case-insensitive substring test: "Fan.JSON" gives Lottie and "fan.png" gives
                // Image; AnimationIcon must be non-null or this throws.
                return this.AnimationIcon.ToLower().Contains(".json") ? IconType.Lottie : IconType.Image;
            }
        }

        public object Clone()
        {
            return new DeviceIconInfo()
            {
                IconKey = this.IconKey,
                AnimationIcon = this.AnimationIcon,
                LastUpdateDate = this.LastUpdateDate,
            };
        }

        public override int GetHashCode()
        {
            return this.IconKey.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // A null IconKey, or an argument that is not a DeviceIconInfo, makes this false.
            return this.IconKey?.Equals((obj as DeviceIconInfo)?.IconKey) == true;
        }

        public override string ToString()
        {
            return "{IconKey:" + this.IconKey + ", AnimationIcon:" + this.AnimationIcon + ", LastUpdateDate:" + this.LastUpdateDate + "}";
        }
    }
}
