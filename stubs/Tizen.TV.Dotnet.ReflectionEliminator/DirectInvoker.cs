// Stand-in for the platform's reflection-eliminator.dll (namespace Tizen.TV.Dotnet.ReflectionEliminator):
// the direct calls of the installed plug-ins' entry points. ReflectionEliminatorService (part 159)
// rewrites a copy of this DLL and adds to DirectInvoker.Invoke one direct call a plug-in entry point,
// so that the project's loaders (ComponentLoader in 197, BPILoader in 196) reach the installed
// plug-ins without reflection; they fall back to reflection where it gives null.
namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    public static class DirectInvoker
    {
        /// <summary>
        /// What the entry point of the plug-in DLL at dllPath gives, called directly; null for a DLL
        /// without a direct call. Ships without any: the service adds
        /// <c>if (dllPath == "&lt;file&gt;") return &lt;call of its entry point&gt;;</c> at the start.
        /// </summary>
        public static object Invoke(string dllPath)
        {
            return null;
        }
    }
}
