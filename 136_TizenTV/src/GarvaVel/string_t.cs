/*
 * Pairs a string with an unsigned length in a sequential struct packed to one byte. For native
 * calls the string is marshaled as a null-terminated char pointer, and the length is whatever the
 * caller supplies.
 */
using System.Runtime.InteropServices;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Structure for string for c interface. internal
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct string_t
    {
        [MarshalAs(UnmanagedType.LPStr)]
        internal string str;
        internal uint size;

        internal string_t(string st, uint sz)
        {
            str = st;
            size = sz;
        }

        internal string_t(string st, int sz)
        {
            str = st;
            // The int-to-uint cast is unchecked by default, so a negative length wraps to a large
            // unsigned value.
            size = (uint)sz;
        }
    }
}
