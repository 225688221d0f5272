using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// Class for miscellaneous globol APIS.
        /// </summary>
        static internal class Misc
        {
            /// <summary>
            /// The delegate of the callback to get the object dump.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate bool ObjectDumpCallback(string data);

            /// <summary>
            /// Register ChinaLanguage From Dali Extension.
            /// </summary>
            /// <returns>True on success, false otherwise.</returns>
            [DllImport(Libraries.DaliExtension_Create, EntryPoint = "Csharp_DaliExt_RegisterChinaLanguageLocale", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool RegisterChinaLanguageLocale();

            /// <summary>
            /// Register Nui ObjectDump From Dali Extension.
            /// </summary>
            /// <param name="Func">The object dump callback.</param>
            /// <returns>True on success, false otherwise.</returns>
            [DllImport(Libraries.DaliExtension_Create, EntryPoint = "Csharp_DaliExt_RegisterNuiObjectdump", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool RegisterNuiObjectdump(ObjectDumpCallback Func);
        }
    }
}
