using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    /// <summary>
    /// Represents an PossibleIcon
    /// </summary>
    public class PossibleIcon
    {
        /// <summary>
        /// Gets or Sets IconKey of IconInfo
        /// </summary>
        [JsonProperty(PropertyName = "key")]
        public string IconKey { get; set; }

        /// <summary>
        /// Gets or Sets IconPath of IconInfo
        /// </summary>
        [JsonProperty(PropertyName = "url")]
        public string IconPath { get; set; }

        /// <summary>
        /// Clones this instance for PossibleIcon
        /// </summary>
        /// <returns>PossibleIcon</returns>
        public object Clone()
        {
            // Both values are strings, so copying the references gives an independent copy.
            PossibleIcon possibleIcon = new PossibleIcon
            {
                IconKey = this.IconKey,
                IconPath = this.IconPath
            };
            return possibleIcon;
        }

        /// <summary>
        /// Override ToString of class
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            return "{IconKey:" + this.IconKey + ", IconPath:" + this.IconPath + "}";
        }
    }
}
