namespace Tizen.TV.FLUX.Component
{
    /// <summary>Helpers of the FLUX components.</summary>
    public static partial class Utility
    {
        /// <summary>Whether a component keeps the alignments it was built with (left to right) rather than mirroring them.</summary>
        internal static bool NeedKeepOriginalSettings(UIDirection direction) => direction != UIDirection.RTL;
    }
}
