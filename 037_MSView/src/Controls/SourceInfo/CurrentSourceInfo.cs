namespace MSView.Controls.SourceInfo
{
    /// <summary>
    /// ToString() : <p/>
    /// [Source type] | [Source name / Channel name] | [Major - Minor] | [ServiceId] | [Icon path] | [Launcher icon path]
    /// </summary>
    public class CurrentSourceInfo
    {
        public string Type { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public string Major { get; set; } = string.Empty;

        public string Minor { get; set; } = string.Empty;

        public string ServiceID { get; set; } = string.Empty;

        public string IconPath { get; set; } = string.Empty;

        public string LauncherIconPath { get; set; } = string.Empty;

        /// <summary>
        /// Fields are joined in declaration order with '|' and Major-Minor with '-', so an external
        /// input with no channel numbers prints as "HDMI1|name|-||icon|launcher".
        /// </summary>
        public override string ToString()
        {
            return Type + "|" + Name + "|" + Major + "-" + Minor + "|" + ServiceID + "|" + IconPath + "|" + LauncherIconPath;
        }
    }
}
