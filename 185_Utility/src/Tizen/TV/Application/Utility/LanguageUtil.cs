using System;
using System.Globalization;
using System.Text;

namespace Tizen.TV.Application.Utility
{
    /// <summary>
    /// Turns the platform's locale names (e.g. "en_US.UTF-8", "zh_Hans_CN") into .NET culture names
    /// ("en-US", "zh-Hans-CN"): the language, script and country that ICU finds in the name
    /// (Interop.Icu), joined with '-'.
    /// </summary>
    public static class LanguageUtil
    {
        delegate int IcuPart(string localeID, StringBuilder part, int capacity, out int err);

        const int Capacity = 64;

        static string Part(IcuPart get, string locale)
        {
            var part = new StringBuilder(Capacity);
            get(locale, part, Capacity, out int err);
            return err > 0 ? "" : part.ToString();
        }

        public static string ConvertTizenLocaleToDotnetLocale(this string locale)
        {
            var canonical = new StringBuilder(Capacity);
            Interop.Icu.Canonicalize(locale ?? "", canonical, Capacity, out _);
            string name = canonical.ToString();
            var parts = new[] { Part(Interop.Icu.GetLanguage, name), Part(Interop.Icu.GetScript, name), Part(Interop.Icu.GetCountry, name) };
            return string.Join("-", Array.FindAll(parts, p => p.Length > 0));
        }

        public static CultureInfo ConvertTizenLocaleToCultureInfo(this string locale)
        {
            return new CultureInfo(ConvertTizenLocaleToDotnetLocale(locale));
        }
    }
}
