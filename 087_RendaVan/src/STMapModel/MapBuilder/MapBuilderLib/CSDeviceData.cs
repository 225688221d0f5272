/*
 * Mirrors the native map library's device record so arrays of it can cross the interop boundary.
 * Sequential ANSI layout fixes its shape: nine ints, then seven inline 512-byte buffers, 36 + 3584
 * = 3620 bytes per record; changing field order, types or SizeConst misaligns every record.
 */
using System.Runtime.InteropServices;

using ZenlaLix.MapData;

namespace RendaVan.STMapModel.MapBuilder.MapBuilderLib
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi )]
    public struct CSDeviceData
    {
        public int id;
        public int visible;
        public int placed;

        public int positionX;
        public int positionY;
        public int positionZ;

        public int sizeX;
        public int sizeY;
        public int sizeZ;

        /// <summary>
        /// ByValTStr keeps a terminating null inside SizeConst, so text longer than 511 bytes is
        /// cut off when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string deviceId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string deviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string roomId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string type;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string alterIcon;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string attribute;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string locationId;
    }
}
