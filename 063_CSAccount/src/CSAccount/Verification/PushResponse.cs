/*
 * Holds the fields of a push notification as plain get/set properties, mostly strings plus two
 * package-name lists. It has no behavior, so callers fill and read every field themselves.
 */
using System.Collections.Generic;
using CSAccount.Common_Util;

namespace CSAccount.Verification
{
    public class PushResponse
    {
        public string ticker { get; set; }
        public string duid { get; set; }
        public string bigpicture { get; set; }
        public string large_icon { get; set; }
        public string title { get; set; }
        public List<string> target_package { get; set; }
        public string content { get; set; }
        public string link_type { get; set; }
        public string error_link { get; set; }
        public string target_link { get; set; }
        public string notiId { get; set; }
        public string cmpiId { get; set; }
        public string style { get; set; }
        public List<string> request_package { get; set; }
    }
}
