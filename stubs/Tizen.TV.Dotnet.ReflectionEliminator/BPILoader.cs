// Stand-in for the platform's reflection-eliminator.dll: the loader of BPI implementations.
using System;
using System.Linq;
using System.Reflection;

namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    public static class BPILoader
    {
        /// <summary>
        /// An object of the DLL's class that implements typeInfo: through the direct call where the
        /// service added one, else by reflection.
        /// </summary>
        public static object Invoke(TypeInfo typeInfo, string dllName)
        {
            object direct = DirectInvoker.Invoke(dllName);
            if (direct != null)
            {
                return direct;
            }
            Assembly assembly = Assembly.LoadFile(dllName);
            Type type = assembly.ExportedTypes.First(t => t.IsClass && !t.IsAbstract && typeInfo.IsAssignableFrom(t));
            return Activator.CreateInstance(type);
        }
    }
}
