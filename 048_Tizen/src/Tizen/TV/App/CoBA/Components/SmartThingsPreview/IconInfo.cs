using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    /// <summary>
    /// Represents an IconInfo
    /// </summary>
    public class IconInfo
    {
        /// <summary>
        /// Gets or Sets DeviceId of IconInfo
        /// </summary>
        [JsonProperty(PropertyName = "deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or Sets Icons of IconInfo
        /// </summary>
        [JsonProperty(PropertyName = "icons")]
        public Icons Icons { get; set; }

        /// <summary>
        /// Gets or Sets PossibleIcons of IconInfo
        /// </summary>
        [JsonProperty(PropertyName = "possibleIcons")]
        public List<PossibleIcon> PossibleIcons { get; set; }

        /// <summary>
        /// Gets or Sets BadgeIcons of IconInfo
        /// </summary>
        [JsonProperty(PropertyName = "badgeIcons")]
        public List<BadgeIcon> BadgeIcons { get; set; }

        /// <summary>
        /// Clones this instance for IconInfo
        /// </summary>
        /// <returns>IconInfo</returns>
        public object Clone()
        {
            // PossibleIcons and BadgeIcons are copied into new lists sharing the same items; Icons
            // is copied through its own Clone, and stays null when the source is null.
            IconInfo iconInfo = new IconInfo
            {
                DeviceId = this.DeviceId,
                Icons = this.Icons?.Clone() as Icons,
                PossibleIcons = this.PossibleIcons == null ? null : new List<PossibleIcon>(this.PossibleIcons),
                BadgeIcons = this.BadgeIcons == null ? null : new List<BadgeIcon>(this.BadgeIcons)
            };
            return iconInfo;
        }

        /// <summary>
        /// Override ToString of class
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(string.Format("{{DeviceId:{0}, Icons:{1}, PossibleIcons:[", this.DeviceId, this.Icons));
            // A null or empty list prints as "[]", so the trailing-comma trim below is skipped and
            // cannot cut into the prefix.
            if (this.PossibleIcons != null && this.PossibleIcons.Count != 0)
            {
                this.PossibleIcons.ForEach(icon =>
                {
                    builder.Append(icon).Append(", ");
                });
                // Drops the final ", " after the last item, e.g. "[a, b, " becomes "[a, b".
                builder.Remove(builder.Length - 2, 2);
            }

            builder.Append("], BadgeIcons:[");

            if (this.BadgeIcons != null && this.BadgeIcons.Count != 0)
            {
                this.BadgeIcons.ForEach(icon =>
                {
                    builder.Append(icon).Append(", ");
                });
                builder.Remove(builder.Length - 2, 2);
            }

            return builder.Append("]}").ToString();
        }
    }
}
