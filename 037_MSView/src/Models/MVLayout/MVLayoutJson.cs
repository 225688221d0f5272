/*
 * Plain data classes that Newtonsoft.Json fills from layout JSON: a position and a size per
 * screen, a per-screen record holding rotation, size type, position and size, and a layout node.
 * Properties marked with JsonProperty read short keys such as "x", "w", "W" or "MiniMap_W"; the
 * rest use their own property names as keys. MVLayoutJson holds a list of MVLayoutJson children,
 * so one layout can describe a nested tree of regions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;
using Tizen.TV.FLUX.Component;

namespace MSView.Models.MVLayout
{
    // MVScreenInfoPosition
    public class MVScreenInfoPositionJson
    {
        /// <summary>
        /// Read from the lower-case key "x", while the layout node below uses upper-case "W" and
        /// "H" for its own size.
        /// </summary>
        [JsonProperty("x")]
        public float X
        {
            get;
            set;
        }
        [JsonProperty("y")]
        public float Y {
            get;
            set;
        }
    }

    // MVScreenInfoSize
    public class MVScreenInfoSizeJson
    {
        [JsonProperty("w")]
        public float Width
        {
            get;
            set;
        }
        [JsonProperty("h")]
        public float Height
        {
            get;
            set;
        }
    }
    
    // MVScreenInfo
    public class MVScreenInfoJson
    {
        public ScreenRotationType ScreenRotationType
        {
            get;
            set;
        }
        public ScreenSizeType ScreenSizeType
        {
            get;
            set;
        }
        /// <summary>
        /// Lower-case property names here become the JSON keys "position" and "size" directly.
        /// </summary>
        public MVScreenInfoPositionJson position
        {
            get;
            set;
        }
        public MVScreenInfoSizeJson size
        {
            get;
            set;
        }
    }

    // MVLayout
    public class MVLayoutJson
    {
        [JsonProperty("W")]
        public int Width
        {
            get;
            set;
        }
        [JsonProperty("H")]
        public int Height
        {
            get;
            set;
        }
        /// <summary>
        /// Mini-map dimensions come from separate keys, so a layout can carry a mini-map size apart
        /// from its main Width and Height.
        /// </summary>
        [JsonProperty("MiniMap_W")]
        public int MM_Width
        {
            get;
            set;
        }
        [JsonProperty("MiniMap_H")]
        public int MM_Height
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public string ThemeBackgroundColorChip
        {
            get;
            set;
        }
        public LayoutTypes LayoutTypes
        {
            get;
            set;
        }
        public int MinWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Parameter type from the FLUX component library, deserialized as a nested object.
        /// </summary>
        public FluxLayoutParam LayoutParam
        {
            get;
            set;
        }

        /// <summary>
        /// Child layouts of the same shape, which makes the structure recursive; stays null when
        /// the key is absent because there is no initializer.
        /// </summary>
        public List<MVLayoutJson> Layout
        {
            get;
            set;
        }

        public string Screen
        {
            get;
            set;
        }
    }
}
