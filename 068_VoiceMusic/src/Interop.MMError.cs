internal static partial class Interop
{
    /// <summary>The native player's results, by name.</summary>
    internal static class MMError
    {
        internal const int None = MMPlayerLib.TIZEN_ERROR_NONE;
    }
}
