/*
 * Native location record: two inline 512-byte ANSI text buffers in sequential order, 1024 bytes
 * per entry.
 */
using System.Runtime.InteropServices;

using ZenlaLix.MapData;

namespace RendaVan.STMapModel.MapBuilder.MapBuilderLib
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct CSLocationData
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string locationId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string locationName;
    }
}
