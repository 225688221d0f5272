/*
 * Writes log lines under the tag "FLUX" at five levels, passing along the caller's file, member
 * and line, which the compiler fills in. The P forms first build the message with Format, which
 * substitutes numbered placeholders from up to six values and three strings in two regex passes,
 * and then hand the text to the matching plain level method.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// The FLUX log (tag "FLUX"). The ...P forms take a format whose "%d1".."%d6" stand for the
    /// positional values and "%s1".."%s3" for the named strings; "{0}".."{5}" also take the
    /// positional values.
    /// </summary>
    public static partial class FluxLogger
    {
        const string Tag = "FLUX";

        /// <summary>
        /// Gives the enum member's name, or the number when the value matches no defined member.
        /// </summary>
        public static string EnumToString<T>(T value) where T : Enum => value.ToString();

        /// <summary>
        /// Callers leave file, func and line out; any value passed by hand is logged as the origin
        /// instead.
        /// </summary>
        public static void Debug(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Debug(Tag, message, file, func, line);

        public static void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Info(Tag, message, file, func, line);

        public static void Warn(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Warn(Tag, message, file, func, line);

        public static void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Error(Tag, message, file, func, line);

        public static void Fatal(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Fatal(Tag, message, file, func, line);

        /// <summary>
        /// All ten arguments are optional, and an unset value prints as empty text wherever its
        /// placeholder appears.
        /// </summary>
        public static void DebugP(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object d6 = null, string s1 = null, string s2 = null, string s3 = null)
            => Debug(Format(format, new[] { d1, d2, d3, d4, d5, d6 }, new[] { s1, s2, s3 }));

        public static void InfoP(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object d6 = null, string s1 = null, string s2 = null, string s3 = null)
            => Info(Format(format, new[] { d1, d2, d3, d4, d5, d6 }, new[] { s1, s2, s3 }));

        public static void WarnP(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object d6 = null, string s1 = null, string s2 = null, string s3 = null)
            => Warn(Format(format, new[] { d1, d2, d3, d4, d5, d6 }, new[] { s1, s2, s3 }));

        public static void ErrorP(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object d6 = null, string s1 = null, string s2 = null, string s3 = null)
            => Error(Format(format, new[] { d1, d2, d3, d4, d5, d6 }, new[] { s1, s2, s3 }));

        public static void FatalP(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object d6 = null, string s1 = null, string s2 = null, string s3 = null)
            => Fatal(Format(format, new[] { d1, d2, d3, d4, d5, d6 }, new[] { s1, s2, s3 }));

        /// <summary>Fills "%dN"/"{N-1}" with the N-th value and "%sN" with the N-th string.</summary>
        public static string Format(string format, object[] values, string[] strings)
        {
            // A null format logs an empty line rather than throwing.
            if (format == null)
            {
                return "";
            }
            string text = Regex.Replace(format, @"%([ds])(\d)", m =>
            {
                // Only one digit is read, so "%d12" is "%d1" followed by a literal 2, and "%d0"
                // gives -1 and stays as written.
                int i = m.Groups[2].Value[0] - '1';
                if (m.Groups[1].Value == "d")
                {
                    // Out-of-range placeholders such as "%d7" or "%s4" are left in the text; a
                    // null value or string gives empty text.
                    return i >= 0 && i < values.Length ? Convert.ToString(values[i]) : m.Value;
                }
                return i >= 0 && i < strings.Length ? strings[i] ?? "" : m.Value;
            });
            // The second pass works on the first pass's output, so a "{N}" that arrives inside a
            // substituted value or string is filled too.
            return Regex.Replace(text, @"\{(\d)\}", m =>
            {
                // Zero-based, so "{1}" takes d2. Example: "%s1 took %d1 ms, {1} left" with d1=12,
                // d2=3 and s1="Load" gives "Load took 12 ms, 3 left".
                int i = m.Groups[1].Value[0] - '0';
                return i < values.Length ? Convert.ToString(values[i]) : m.Value;
            });
        }
    }
}
