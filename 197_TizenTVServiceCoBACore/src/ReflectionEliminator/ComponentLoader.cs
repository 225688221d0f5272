using System;
using System.Reflection;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    /// <summary>
    /// Loads the components of a component DLL (Comp*.dll): the version manager that the DLL's
    /// Tizen.Tv.App.CoBA.Components.Factory.GetComponents filled. First through the platform's
    /// DirectInvoker (reflection-eliminator.dll, where ReflectionEliminatorService has added a
    /// direct call of the factory for each installed component DLL), else by reflection.
    /// </summary>
    public static class ComponentLoader
    {
        private const string FactoryTypeName = "Tizen.Tv.App.CoBA.Components.Factory";

        public static object Invoke(string file)
        {
            object direct = DirectInvoker.Invoke(file);
            if (direct != null)
            {
                return direct;
            }
            Assembly assembly = Assembly.LoadFrom(file);
            Type type = assembly.GetType(FactoryTypeName, true);
            IComponentFactory factory = (IComponentFactory)Activator.CreateInstance(type, true);
            ComponentVersionManager cvm = new ComponentVersionManager();
            factory.GetComponents(ref cvm);
            return cvm;
        }
    }
}
