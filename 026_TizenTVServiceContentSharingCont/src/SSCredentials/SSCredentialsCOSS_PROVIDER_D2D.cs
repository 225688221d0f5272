namespace SSCredentials
{
    /// <summary>
    /// Holds the module identity for the D2D provider; these values must stay identical to the
    /// copies in SSDataCOSS_PROVIDER_D2D.
    /// </summary>
    public class SSCredentialsCOSS_PROVIDER_D2D
    {
        // change this value if the coss.idl changes
        // calculate the values when binding applications change
        // or when module is added or removed
        public const uint COSS_PROVIDER_D2D_moduleid = 0xfefdb3de;
        public const ulong COSS_PROVIDER_D2D_uuid1 = 13648646720091151879UL;
        public const ulong COSS_PROVIDER_D2D_uuid2 = 15607714731546712831UL;
        public const string COSS_PROVIDER_D2D_modulename = "coss-provider-d2d";
    }
}
