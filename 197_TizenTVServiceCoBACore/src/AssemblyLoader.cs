/*
 * Creates objects from assemblies on disk in one of two ways. The first looks up an exported type
 * by its simple name and calls its parameterless constructor. The second passes an interface type
 * to BPILoader and casts the result.
 */
using System;
using System.Linq;
using System.Reflection;
using Tizen.TV.Dotnet.ReflectionEliminator;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class AssemblyLoader
    {
        public static object CreateByName(string dllName, string className)
        {
            Assembly assembly = Assembly.LoadFile(dllName);
            if (assembly != null)
            {
                // Only the simple name is compared, so the first exported type with that name
                // wins, whatever its namespace.
                Type obj = assembly.ExportedTypes.FirstOrDefault(type => type.Name == className);
                object i = Activator.CreateInstance(obj);
                if (i != null)
                    return i;
            }
            throw new Exception("Could not load type " + className + " from assembly " + dllName);
        }

        public static T CreateByIface<T>(string dllName) where T : class
        {
            TypeInfo typeInfo = typeof(T).GetTypeInfo();
            T instance = (T) BPILoader.Invoke(typeInfo, dllName);
            return instance;
        }
    }
}
