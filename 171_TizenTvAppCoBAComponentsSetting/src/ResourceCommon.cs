namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Base shape of a settings menu entry. Public fields are serialized by Newtonsoft.Json under
    /// these exact names, so renaming one changes the JSON key the consumer reads. Unset strings
    /// serialize as null.
    /// </summary>
    public class ResourceCommon
    {
        /// <summary>
        /// title
        /// </summary>
        public string title = null;

        /// <summary>
        /// subtitle
        /// </summary>
        public string subtitle = null;

        /// <summary>
        /// focused_icon
        /// </summary>
        public string focused_icon = null;

        /// <summary>
        /// unfocused_icon
        /// </summary>
        public string unfocused_icon = null;

        /// <summary>
        /// focused_bg_icon
        /// </summary>
        public string focused_bg_icon = null;

        /// <summary>
        /// unfocused_bg_icon
        /// </summary>
        public string unfocused_bg_icon = null;

        /// <summary>
        /// type
        /// </summary>
        public string type = null;

        /// <summary>
        /// item_separator
        /// </summary>
        public bool item_separator = false;
    }
}
