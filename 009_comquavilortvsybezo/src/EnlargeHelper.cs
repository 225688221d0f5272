namespace com.quavilor.tv.sybezo
{
    /// <summary>
    /// The app's helpers for the accessibility enlarge setting. SystemConfigUtil imports its members
    /// (using static) but calls none of them (it reads the setting itself, GetEnlargeState), so it
    /// holds none.
    /// </summary>
    internal static class EnlargeHelper
    {
    }
}
