/*
 * Holds one content provider's name, app id and logo size for a list entry, built from JSON with
 * defaults for missing keys.
 */
using ContentsBrowser.Common;
using Newtonsoft.Json;
using System.Globalization;

namespace ContentsBrowser
{
    public class CPListItemModel
    {
        public string cp_name { get; set; }
        public string app_id { get; set; }
        public string cp_image_url { get; set; }
        public int cp_image_width { get; set; }
        public int cp_image_height { get; set; }
        /// <summary>
        /// Selection state, always false after the JSON constructor.
        /// </summary>
        public bool bChecked { get; set; }

        public CPListItemModel()
        {
        }

        /// <summary>
        /// An absent or null key gives "" or 0. A width or height that is present but not an
        /// integer makes int.Parse throw out of the constructor.
        /// </summary>
        public CPListItemModel(SafeJsonElement obj)
        {
            cp_name = (obj.ContainsKey("cp_name") && obj["cp_name"] != null) ? obj["cp_name"].ToString() : "";

            app_id = (obj.ContainsKey("app_id") && obj["app_id"] != null) ? obj["app_id"].ToString() : "";

            cp_image_url = (obj.ContainsKey("cp_image_url") && obj["cp_image_url"] != null) ? obj["cp_image_url"].ToString() : "";

            cp_image_width = (obj.ContainsKey("cp_image_width") &&
                              obj["cp_image_width"] != null)
                ? int.Parse(obj["cp_image_width"].ToString(), CultureInfo.InvariantCulture)
                : 0;

            cp_image_height = (obj.ContainsKey("cp_image_height") &&
                               obj["cp_image_height"] != null)
                ? int.Parse(obj["cp_image_height"].ToString(), CultureInfo.InvariantCulture)
                : 0;

            bChecked = false;
        }
    }
}
