using System.Diagnostics;

namespace MSView.Common
{
    /// <summary>Names for MSView's log lines.</summary>
    internal static class MethodInfo
    {
        /// <summary>The name of the method that calls this one.</summary>
        public static string GetCurrentMethodName()
        {
            var frame = new StackTrace().GetFrame(1);
            return frame?.GetMethod()?.Name ?? "";
        }
    }
}
