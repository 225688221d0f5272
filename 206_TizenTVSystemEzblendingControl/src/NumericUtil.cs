/*
 * Wraps the built-in numeric TryParse methods with NumberStyles.Any and the invariant culture, so
 * results do not depend on the device culture. '.' is the decimal separator and ',' is a group
 * separator. NumberStyles.Any also admits white space, a sign, a currency symbol and an exponent.
 * On failure each overload returns false and sets value to 0.
 */
using System;
using System.Globalization;

namespace Tizen.TV.System.EzblendingControl
{
    public static class NumericUtil
    {
        public static bool TryParse(string str, out int value)
        {
            return Int32.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParse(string str, out uint value)
        {
            return UInt32.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParse(string str, out long value)
        {
            return Int64.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParse(string str, out float value)
        {
            return Single.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryParse(string str, out double value)
        {
            return Double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }
    }
}
