/*
 * Sequential, ANSI-marshalled struct that carries a single path string to native code.
 */
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct MIFileIndicator
    {
        public string strPath;
    }  
}
