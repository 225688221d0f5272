/*
 * Declares native key-combination calls: Initialize and Deinitialize bracket the module, and
 * AddHandler and RemoveHandler attach or detach a managed delegate for a KeyCombinations value.
 */
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// Key Combination class
        /// </summary>
        static internal class KeyCombination
        {
            /// <summary>
            /// Initialize reports success as a bool, while Deinitialize returns nothing.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyCombinationInitialize", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool Initialize();

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyCombinationFinalize", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Deinitialize();

            /// <summary>
            /// The enum goes in as its integer and the delegate as a function pointer, and that
            /// pointer is valid only while the delegate stays reachable.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyCombinationAddHandler", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool AddHandler(KeyCombinations combination, KeyCombinationDelegate combinationAddCallback);

            /// <summary>
            /// Marshaling the same delegate instance gives the same function pointer, so passing
            /// the instance given to AddHandler lets native code match it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyCombinationRemoveHandler", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool RemoveHandler(KeyCombinations combination, KeyCombinationDelegate combinationRemoveCallback);
        }
    }
}
