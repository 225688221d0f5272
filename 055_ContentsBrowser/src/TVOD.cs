/*
 * A plain data class of public string properties with no logic. Every field, including isLock and
 * cert_flag, is text, so readers must parse any number or flag themselves.
 */
namespace ContentsBrowser {
    public class TVOD {
        public string TCServiceId { get; set; }
        public string cert_flag { get; set; }
        public string link_type { get; set; }
        public string program_id { get; set; }
        public string provider_id { get; set; }
        public string sequence { get; set; }
        public string service_id { get; set; }
        public string title { get; set; }
        public string isLock { get; set; }

        public string directTuneServiceId { get; set; }
    }
}
