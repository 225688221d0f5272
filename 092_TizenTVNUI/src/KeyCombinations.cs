using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The remote key combinations that a handler can be added for (Interop.KeyCombination); its
    /// members come in with the callers that name them.
    /// </summary>
    public enum KeyCombinations
    {
    }

    /// <summary>Called by the key combination module when the combination is pressed.</summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void KeyCombinationDelegate();
}
