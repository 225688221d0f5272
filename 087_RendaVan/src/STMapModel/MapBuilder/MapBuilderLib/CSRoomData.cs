/*
 * Mirrors the native map library's room record for arrays passed to and returned from it.
 * Sequential layout gives ten 4-byte fields, eight ints and the two float alphas, then seven
 * inline 512-byte ANSI buffers: 40 + 3584 = 3624 bytes, so field order, types and SizeConst must
 * match the native definition.
 */
using System.Runtime.InteropServices;

using ZenlaLix.MapData;

namespace RendaVan.STMapModel.MapBuilder.MapBuilderLib
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct CSRoomData
    {
        public int id;
        public int border;
        public int visible;

        public int wallHeight;
        public int wallThickness;

        public float planeAlpha;
        public float wallAlpha;

        public int centroidX;
        public int centroidY;
        public int labelSize;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string roomId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string roomName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string planeTexture;
        /// <summary>
        /// The blank line does not detach this attribute; it still applies to planeRGB, as the one
        /// above wallTexture does.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]

        public string planeRGB;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]

        public string wallTexture;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string wallRGB;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string locationId;
    }
}
