namespace ContentsBrowser
{
    /// <summary>The release of the contents browser that its logs name (CommonDefines.APP_VERSION).</summary>
    internal static class CBRelease
    {
        public const string VERSION = CommonDefines.APP_VERSION;
    }
}
