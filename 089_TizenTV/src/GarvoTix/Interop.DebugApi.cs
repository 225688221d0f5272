/*
 * Two sequential-layout structs for native interop, each pairing a buffer (a raw pointer or a byte
 * array) with an explicit size field.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.GarvoTix
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct dbf_c_string_t
    {
        internal IntPtr cPtr;
        internal uint size;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct dbf_bytes_t
    {
        internal byte[] bytes;
        internal uint size;
    }
}
