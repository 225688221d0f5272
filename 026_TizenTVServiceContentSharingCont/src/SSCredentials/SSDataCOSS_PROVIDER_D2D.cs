namespace SSCredentials
{
    /// <summary>
    /// Repeats the module identity and adds the interface version and the secure-data names this
    /// provider expects.
    /// </summary>
    public class SSDataCOSS_PROVIDER_D2D
    {
        // change this value if the coss.idl changes
        // calculate the values when binding applications change
        // or when module is added or removed
        public const uint COSS_PROVIDER_D2D_moduleid = 0xfefdb3de;
        public const ulong COSS_PROVIDER_D2D_uuid1 = 13648646720091151879UL;
        public const ulong COSS_PROVIDER_D2D_uuid2 = 15607714731546712831UL;
        public const string COSS_PROVIDER_D2D_modulename = "coss-provider-d2d";

        // change the major and minor versions when 
        // idl functions change or a new function is added
        public const uint COSS_PROVIDER_D2D_ver_maj = 1;
        public const uint COSS_PROVIDER_D2D_ver_min = 0;

        // Here we define string constants for those ss_data_names we will
        // receive from ss_request_verify
        public const string COSS_PROVIDER_D2D_ss_data_name_CERT_KEY_PASS = "CertKeyPass";
    }
}
