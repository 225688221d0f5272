// Stand-in for the platform's reflection-eliminator.dll (namespace Tizen.TV.Dotnet.ReflectionEliminator):
// the loaders that create plug-in objects from their DLLs. ReflectionEliminatorService (part 159)
// rewrites a copy of this DLL and adds to DirectInvoker.Invoke one direct call a plug-in entry point,
// so that the loaders reach the installed plug-ins without reflection.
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
