using System;
using System.Linq;
using System.Reflection;

namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    /// <summary>
    /// Creates the object of a BPI plug-in DLL (a presentation plug-in): first through the
    /// platform's DirectInvoker (reflection-eliminator.dll, where ReflectionEliminatorService has
    /// added a direct call of the DLL's entry point), else by reflection: the DLL's class that
    /// implements typeInfo, made by its static Alloc() where it has one, else by its constructor.
    /// </summary>
    public static class BPILoader
    {
        public static object Invoke(TypeInfo typeInfo, string dllName)
        {
            object direct = DirectInvoker.Invoke(dllName);
            if (direct != null)
            {
                return direct;
            }
            Assembly assembly = Assembly.LoadFrom(dllName);
            Type type = assembly.GetTypes().First(t => t.IsClass && !t.IsAbstract && typeInfo.IsAssignableFrom(t));
            MethodInfo alloc = type.GetMethod("Alloc", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            if (alloc != null && typeInfo.IsAssignableFrom(alloc.ReturnType))
            {
                return alloc.Invoke(null, null);
            }
            return Activator.CreateInstance(type, true);
        }
    }
}
