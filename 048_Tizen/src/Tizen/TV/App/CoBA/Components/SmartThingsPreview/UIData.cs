using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    /// <summary>
    /// Represents the UI data
    /// </summary>
    public class UIData
    {
        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// Gets or Sets Subtitle
        /// </summary>
        public string subtitle { get; set; }

        /// <summary>
        /// Gets or Sets Focused Icon
        /// </summary>
        public string focused_icon { get; set; }

        /// <summary>
        /// Gets or Sets Unfocused Icon
        /// </summary>
        public string unfocused_icon { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// Gets or Sets Extension
        /// </summary>
        public JObject extension { get; set; }
    }
}
