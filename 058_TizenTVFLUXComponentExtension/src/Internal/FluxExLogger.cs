/*
 * Writes log lines under one tag through Tizen.Log at five levels. The ...P methods collect up to
 * six values, four strings and four floats into arrays, expand the format with them, and pass on
 * the caller's file, member and line, which the compiler fills in through the Caller attributes.
 * Arguments left out keep their defaults, so a placeholder for an unset string prints as empty and
 * one for an unset float prints as 0.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Tizen.TV.FLUX.Component.Extension.Internal
{
    /// <summary>
    /// The FLUX extension log (tag "FLUX.EX"). The ...P forms take a format whose "%d1".."%d6" stand
    /// for the positional values, "%s1".."%s4" for the named strings and "%f1".."%f4" for the named
    /// floats.
    /// </summary>
    internal static class FluxExLogger
    {
        const string Tag = "FLUX.EX";

        /// <summary>
        /// Returns the enum name, or the number when the value has no named member.
        /// </summary>
        public static string EnumToString<T>(T value) where T : Enum => value.ToString();

        public static void DebugP(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object d6 = null,
            string s1 = null, string s2 = null, string s3 = null, string s4 = null, float f1 = 0, float f2 = 0, float f3 = 0, float f4 = 0,
            [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Debug(Tag, Format(format, new[] { d1, d2, d3, d4, d5, d6 }, new[] { s1, s2, s3, s4 }, new[] { f1, f2, f3, f4 }), file, func, line);

        public static void InfoP(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object d6 = null,
            string s1 = null, string s2 = null, string s3 = null, string s4 = null, float f1 = 0, float f2 = 0, float f3 = 0, float f4 = 0,
            [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Info(Tag, Format(format, new[] { d1, d2, d3, d4, d5, d6 }, new[] { s1, s2, s3, s4 }, new[] { f1, f2, f3, f4 }), file, func, line);

        public static void WarnP(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object d6 = null,
            string s1 = null, string s2 = null, string s3 = null, string s4 = null, float f1 = 0, float f2 = 0, float f3 = 0, float f4 = 0,
            [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Warn(Tag, Format(format, new[] { d1, d2, d3, d4, d5, d6 }, new[] { s1, s2, s3, s4 }, new[] { f1, f2, f3, f4 }), file, func, line);

        public static void ErrorP(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object d6 = null,
            string s1 = null, string s2 = null, string s3 = null, string s4 = null, float f1 = 0, float f2 = 0, float f3 = 0, float f4 = 0,
            [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Error(Tag, Format(format, new[] { d1, d2, d3, d4, d5, d6 }, new[] { s1, s2, s3, s4 }, new[] { f1, f2, f3, f4 }), file, func, line);

        public static void FatalP(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object d6 = null,
            string s1 = null, string s2 = null, string s3 = null, string s4 = null, float f1 = 0, float f2 = 0, float f3 = 0, float f4 = 0,
            [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Fatal(Tag, Format(format, new[] { d1, d2, d3, d4, d5, d6 }, new[] { s1, s2, s3, s4 }, new[] { f1, f2, f3, f4 }), file, func, line);

        /// <summary>Fills "%dN" with the N-th value, "%sN" with the N-th string and "%fN" with the N-th float.</summary>
        static string Format(string format, object[] values, string[] strings, float[] floats)
        {
            // A null format logs an empty message.
            if (format == null)
            {
                return "";
            }
            // Each placeholder takes exactly one digit, so "%d12" expands %d1 and leaves "2" as
            // plain text. Letters other than d, s and f are not matched and stay as they are.
            return Regex.Replace(format, @"%([dsf])(\d)", m =>
            {
                // The digit is turned into a zero-based index: "%d1" gives 0. "%d0" gives -1 and
                // is left in the text unchanged.
                int i = m.Groups[2].Value[0] - '1';
                switch (m.Groups[1].Value)
                {
                    case "d":
                        // Values are formatted with the invariant culture, and a null value
                        // becomes an empty string. "%d7" has no slot among the six values and
                        // stays literal.
                        return i >= 0 && i < values.Length ? Convert.ToString(values[i], CultureInfo.InvariantCulture) : m.Value;
                    case "s":
                        // A null string prints as empty. "%s5" and above stay literal.
                        return i >= 0 && i < strings.Length ? strings[i] ?? "" : m.Value;
                    default:
                        // Floats get at most two decimals with no trailing zeros: 3.14159 prints
                        // as "3.14" and 2 prints as "2".
                        return i >= 0 && i < floats.Length ? floats[i].ToString("0.##", CultureInfo.InvariantCulture) : m.Value;
                }
            });
        }
    }
}
