using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    /// <summary>
    ///  Represent a list of device badge icons
    /// </summary>
    public class BadgeIcon
    {
        /// <summary>
        /// IconKey of Badge Icon
        ///  </summary>
        [JsonProperty(PropertyName = "iconKey")]
        public string IconKey { get; set; }

        /// <summary>
        ///  Gets or Sets Colored Icon
        ///  </summary>
        [JsonProperty(PropertyName = "coloredIcon")]
        public string ColoredIcon { get; set; }

        /// <summary>
        ///  Gets or Sets Dimmed Icon
        ///  </summary>
        [JsonProperty(PropertyName = "dimmedIcon")]
        public string DimmedIcon { get; set; }

        /// <summary>
        ///  Gets or Sets Activated Icon
        ///  </summary> 
        [JsonProperty(PropertyName = "activatedIcon")]
        public string ActivatedIcon { get; set; }

        /// <summary>
        ///  Gets or Sets Inactivated Icon
        ///  </summary> 
        [JsonProperty(PropertyName = "inactivatedIcon")]
        public string InactivatedIcon { get; set; }

        /// <summary>
        ///  Gets or Sets Disconnected Icon
        ///  </summary>
        [JsonProperty(PropertyName = "disconnectedIcon")]
        public string DisconnectedIcon { get; set; }

        /// <summary>
        ///  Gets or Sets Last update date of Icons
        ///  </summary>
        [JsonProperty(PropertyName = "lastUpdateDate")]
        public string LastUpdateDate { get; set; }

        /// <summary>
        /// Override ToString of class
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Only the key, activated icon and update date are printed; the colored, dimmed,
            // inactivated and disconnected icons are left out of the log text.
            return "{IconKey:" + IconKey + ", ActivatedIcon:" + ActivatedIcon + ", LastUpdateDate:" + LastUpdateDate + "}";
        }
    }
}
