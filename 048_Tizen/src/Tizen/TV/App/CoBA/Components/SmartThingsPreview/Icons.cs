using Newtonsoft.Json;
using System;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    /// <summary>
    /// Represents an Icons
    /// </summary>
    public class Icons
    {
        /// <summary>
        /// IconKey of Icons
        /// </summary>
        [JsonProperty(PropertyName = "iconKey")]
        public string IconKey { get; set; } = string.Empty;

        /// <summary>
        /// AnimationIcon of Icons
        /// </summary>
        [JsonProperty(PropertyName = "animationIcon")]
        public string AnimationIcon { get; set; }

        /// <summary>
        /// LastUpdateDate of Icons
        /// </summary>
        [JsonProperty(PropertyName = "lastUpdateDate")]
        public string LastUpdateDate { get; set; }

        /// <summary>
        /// Clones this instance for Icons
        /// </summary>
        /// <returns>Icons</returns>
        public object Clone()
        {
            Icons icons = new Icons
            {
                IconKey = this.IconKey,
                AnimationIcon = this.AnimationIcon,
                LastUpdateDate = this.LastUpdateDate
            };
            return icons;
        }

        /// <summary>
        /// GetHashCode of Icons class
        /// </summary>
        /// <returns>int</returns>
        public override int GetHashCode()
        {
            // Hash and equality depend only on IconKey, so two Icons with different animation
            // icons or dates count as equal. Setting IconKey to null makes this throw.
            return this.IconKey.GetHashCode();
        }

        /// <summary>
        /// Equals of Icons class
        /// </summary>
        /// <param name="obj">obj</param>
        /// <returns>boolean</returns>
        public override bool Equals(object obj)
        {
            // Returns false when obj is not an Icons or when this IconKey is null, so two
            // instances with null keys are not equal.
            return this.IconKey?.Equals((obj as Icons)?.IconKey) ?? false;
        }

        /// <summary>
        /// Override ToString of class
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            return "{IconKey:" + this.IconKey + ", AnimationIcon:" + this.AnimationIcon + ", LastUpdateDate:" + this.LastUpdateDate + "}";
        }
    }
}
