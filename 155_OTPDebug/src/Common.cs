/*
 * Holds the report separator line and the -1 sentinel for missing values.
 */
namespace OTPDebug
{
    static class Common
    {
        public static readonly string Delimeter = "====================================\n";
        public static readonly int invalid = -1;
    }
}
