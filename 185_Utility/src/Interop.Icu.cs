/*
 * Binds ICU's uloc functions, which canonicalize a locale ID and extract its language, script,
 * country and variant subtags. Each call writes into a caller-supplied StringBuilder up to the
 * given capacity and returns the full length ICU needs. Status comes back through err, where a
 * positive value means failure, such as a buffer overflow. Callers can therefore compare the
 * length with the capacity and retry with a larger buffer.
 */
using System.Runtime.InteropServices;
using System.Text;

internal static partial class Interop
{
    internal static partial class Icu
    {
        [DllImport(Libraries.Icuuc, EntryPoint = "uloc_canonicalize", CallingConvention = CallingConvention.Cdecl)]
        internal extern static int Canonicalize(string localeID, [Out] StringBuilder name, int nameCapacity, out int err);

        [DllImport(Libraries.Icuuc, EntryPoint = "uloc_getLanguage", CallingConvention = CallingConvention.Cdecl)]
        internal extern static int GetLanguage(string localeID, [Out] StringBuilder language, int languageCapacity, out int err);

        [DllImport(Libraries.Icuuc, EntryPoint = "uloc_getScript", CallingConvention = CallingConvention.Cdecl)]
        internal extern static int GetScript(string localeID, [Out] StringBuilder script, int scriptCapacity, out int err);

        [DllImport(Libraries.Icuuc, EntryPoint = "uloc_getCountry", CallingConvention = CallingConvention.Cdecl)]
        internal extern static int GetCountry(string localeID, [Out] StringBuilder country, int countryCapacity, out int err);

        [DllImport(Libraries.Icuuc, EntryPoint = "uloc_getVariant", CallingConvention = CallingConvention.Cdecl)]
        internal extern static int GetVariant(string localeID, [Out] StringBuilder variant, int variantCapacity, out int err);
    }
}
