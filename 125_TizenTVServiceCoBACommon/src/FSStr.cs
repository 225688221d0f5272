using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// String helpers of the CoBA common library beside FSLogger: F formats a log text with the
    /// invariant culture (the source component's TV tile, 023, logs with it).
    /// </summary>
    public static class FSStr
    {
        public static string F(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
