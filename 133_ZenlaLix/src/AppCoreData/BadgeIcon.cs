/*
 * Carries the icon strings for one badge in each of its looks (colored, dimmed, activated,
 * inactivated and disconnected), plus a last-update value. The Newtonsoft.Json attributes map each
 * property to a camelCase JSON key. Clone copies each field, and since all of them are immutable
 * strings, the copy shares nothing that can change with the original.
 */
using Newtonsoft.Json;
using System;

namespace ZenlaLix.AppCoreData
{
    public class BadgeIcon : ICloneable
    {
        [JsonProperty(PropertyName = "iconKey")]
        public string IconKey { get; set; }
        [JsonProperty(PropertyName = "coloredIcon")]
        public string ColoredIcon { get; set; }
        [JsonProperty(PropertyName = "dimmedIcon")]
        public string DimmedIcon { get; set; }
        [JsonProperty(PropertyName = "activatedIcon")]
        public string ActivatedIcon { get; set; }
        [JsonProperty(PropertyName = "inactivatedIcon")]
        public string InactivatedIcon { get; set; }
        [JsonProperty(PropertyName = "disconnectedIcon")]
        public string DisconnectedIcon { get; set; }
        [JsonProperty(PropertyName = "lastUpdateDate")]
        public string LastUpdateDate { get; set; }

        public object Clone()
        {
            return new BadgeIcon
            {
                IconKey = this.IconKey,
                ColoredIcon = this.ColoredIcon,
                DimmedIcon = this.DimmedIcon,
                ActivatedIcon = this.ActivatedIcon,
                InactivatedIcon = this.InactivatedIcon,
                DisconnectedIcon = this.DisconnectedIcon,
                LastUpdateDate = this.LastUpdateDate,
            };
        }

        /// <summary>
        /// Prints only the key, the activated icon and the update value, which keeps log lines
        /// short; the other icon strings are left out.
        /// </summary>
        public override string ToString()
        {
            return "{IconKey:" + IconKey
                + ", ActivatedIcon:" + ActivatedIcon
                + ", LastUpdateDate:" + LastUpdateDate
                + "}";
        }
    }
}
