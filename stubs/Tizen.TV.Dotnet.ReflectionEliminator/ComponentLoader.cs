// Stand-in for the platform's reflection-eliminator.dll: the loader of CoBA component plug-ins.
using System;
using System.Reflection;

namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    public static class ComponentLoader
    {
        /// <summary>
        /// The version manager that the plug-in's Tizen.Tv.App.CoBA.Components.Factory.GetComponents
        /// filled: through the direct call where the service added one, else by reflection.
        /// </summary>
        public static object Invoke(string file)
        {
            object direct = DirectInvoker.Invoke(file);
            if (direct != null)
            {
                return direct;
            }
            Assembly assembly = Assembly.LoadFile(file);
            Type factory = assembly.GetType("Tizen.Tv.App.CoBA.Components.Factory", true);
            MethodInfo method = factory.GetMethod("GetComponents");
            object[] args = { Activator.CreateInstance(method.GetParameters()[0].ParameterType.GetElementType()) };
            method.Invoke(method.IsStatic ? null : Activator.CreateInstance(factory), args);
            return args[0];
        }
    }
}
