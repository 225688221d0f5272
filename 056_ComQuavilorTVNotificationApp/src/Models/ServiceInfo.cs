namespace Com.Quavilor.TV.NotificationApp.Models
{
    /// <summary>
    /// A sender of notifications and whether the user lets its notifications show (onoff). Kept as
    /// JSON with these field names.
    /// </summary>
    public class ServiceInfo
    {
        public string service_id;
        public string service_name;
        /// <summary>The text id of the name, when the name is translated.</summary>
        public string service_name_sid;
        public bool onoff = true;
    }
}
