/*
 * Binds four native functions of libStyleTransfer.so through P/Invoke: init with a resource path,
 * style selection, style transfer from an input file to an output file, and destroy.
 */
using System.Runtime.InteropServices;

namespace Tizen.TV.LCC.LCCPlayer.Extern
{
    static class AIFilterLib
    {
        public const string libName = "libStyleTransfer.so";

        [DllImport(AIFilterLib.libName)]
        public static extern void ModuleInit(string resPath);

        [DllImport(AIFilterLib.libName)]
        public static extern void ModuleDestroy();

        [DllImport(AIFilterLib.libName)]
        public static extern void ModuleSetStyle(string style);

        [DllImport(AIFilterLib.libName)]
        public static extern void ModuleRunStyleTransfer(string inFile, string outFile);
    };
}
