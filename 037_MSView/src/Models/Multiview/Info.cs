namespace MSView.Models.Multiview
{
    /// <summary>
    /// The multi-view state other apps read from memory/multiscreen/info (as JSON, by these
    /// names): on or off, the app to return to when it ends, the focused app, and which virtual
    /// screens show at high and low quality.
    /// </summary>
    public class Info
    {
        public string mode { get; set; } = "off";
        public string off_appid { get; set; } = "";
        public string focused_appid { get; set; } = "";
        public string HighQuality { get; set; } = "";
        public string LowQuality { get; set; } = "";
    }
}
