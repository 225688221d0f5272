/*
 * Parses strings into numbers with NumberStyles.Any and the invariant culture, so the result does
 * not depend on the device locale; each overload returns false and the type's default value on
 * failure.
 */
using System.Globalization;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public static class NumericUtil
    {
        /// <summary>
        /// Example: NumberStyles.Any accepts group separators and parentheses, so "1,000" gives
        /// 1000 and "(5)" gives -5.
        /// </summary>
        public static bool TryParse(string str, out int value)
        {
            return int.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }
        public static bool TryParse(string str, out uint value)
        {
            return uint.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }
        public static bool TryParse(string str, out long value)
        {
            return long.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }
        public static bool TryParse(string str, out float value)
        {
            return float.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }
        public static bool TryParse(string str, out double value)
        {
            return double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }
    }
}
