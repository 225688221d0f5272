/*
 * Plain data holder whose public fields mirror the keys of the tvplus_deeplink_server_info sample
 * JSON.
 */
namespace ContentsBrowser
{
    public class TVPlusExtra
    {
        public string TCServiceId;
        public string cert_flag;
        public string link_type;
        public string program_id;
        public string provider_id;
        public string sequence;
        public string service_id;
        public string title;
    }
}
