/*
 * Groups a device's current icon with lists of alternative and badge icons, bound to JSON by
 * Newtonsoft names. Identity combines DeviceId with the current icon's key, and Clone copies the
 * nested icon through its own Clone.
 */
using System;
using System.Collections.Generic;
using ZenlaLix.Common;
using Newtonsoft.Json;
using System.Text;

namespace ZenlaLix.AppCoreData
{
    public class DeviceIcon : ICloneable
    {
        [JsonProperty(PropertyName = "deviceId")]
        public string DeviceId { get; set; }

        [JsonProperty(PropertyName = "icons")]
        public DeviceIconInfo Icons { get; set; } = new DeviceIconInfo();

        [JsonProperty(PropertyName = "possibleIcons")]
        public List<PossibleIcon> PossibleIcons { get; set; }

        [JsonProperty(PropertyName = "badgeIcons")]
        public List<BadgeIcon> BadgeIcons { get; set; }

        public object Clone()
        {
            // The two lists are copied through the Clone extension from ZenlaLix.Common.
            DeviceIcon icon = new DeviceIcon()
            {
                DeviceId = this.DeviceId,
                Icons = this.Icons?.Clone() as DeviceIconInfo,
                PossibleIcons = this.PossibleIcons?.Clone(),
                BadgeIcons = this.BadgeIcons?.Clone(),
            };
            return icon;
        }

        public override int GetHashCode()
        {
            // Needs both DeviceId and Icons to be non-null; the Icons part hashes its IconKey,
            // which matches how Equals compares icons.
            return this.DeviceId.GetHashCode() ^ this.Icons.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // True only when both DeviceIds and both icon keys match; a null DeviceId, a null
            // Icons or an argument of another type gives false.
            return this.DeviceId?.Equals((obj as DeviceIcon)?.DeviceId) == true && this.Icons?.Equals((obj as DeviceIcon)?.Icons) == true;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder($"{{DeviceId:{this.DeviceId}, Icons:{this.Icons}, PossibleIcons:[");
            if (!this.PossibleIcons.IsNullOrEmpty())
            {
                // Each item is followed by ", " and the last separator is cut off after the loop,
                // so two icons print as "a, b"; the guard keeps that cut from eating the opening
                // bracket when there are no items.
                this.PossibleIcons.ForEach(icon => builder.Append(icon).Append(", "));
                builder.Remove(builder.Length - 2, 2);
            }
            builder.Append($"], BadgeIcons:[");
            if (!this.BadgeIcons.IsNullOrEmpty())
            {
                this.BadgeIcons.ForEach(icon => builder.Append(icon).Append(", "));
                builder.Remove(builder.Length - 2, 2);
            }
            return builder.Append("]}").ToString();
        }
    }
}
