namespace ContentsBrowser
{
    /// <summary>
    /// The pieces a log line of the contents browser is built from: the app's tag in front (as the
    /// other lines write "[CBHome]"), and the end of the line's header.
    /// </summary>
    internal static class LogClass
    {
        public const string CB_APP = "[CBHome]";
        public const string END = " ";
    }
}
