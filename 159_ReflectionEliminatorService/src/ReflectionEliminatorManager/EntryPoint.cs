using Mono.Cecil;

namespace ReflectionEliminatorManager
{
    /// <summary>
    /// A plug-in DLL's entry point that the eliminator DLL can call directly: the DLL's path, by
    /// which the loaders ask for it, and the method.
    /// </summary>
    public class EntryPoint
    {
        public EntryPoint(string assemblyPath, MethodDefinition method)
        {
            AssemblyPath = assemblyPath;
            Method = method;
        }

        public string AssemblyPath { get; }

        public MethodDefinition Method { get; }
    }
}
