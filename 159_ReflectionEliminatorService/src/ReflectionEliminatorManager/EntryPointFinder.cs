using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using ReflectionEliminatorService;

namespace ReflectionEliminatorManager
{
    /// <summary>
    /// Finds the factory method of a plug-in DLL that the eliminator DLL can call directly.
    /// </summary>
    public static class EntryPointFinder
    {
        /// <summary>
        /// The plug-in factories that the eliminator's loaders call, tried in turn when the DLL's
        /// kind is not named: a CoBA component, then a view plug-in.
        /// </summary>
        static readonly string[][] PluginEntryPoints =
        {
            new[] { ComData.CoBAComponentTypeName, ComData.CoBAComponentMethodName },
            new[] { ComData.ViewPluginTypeName, ComData.ViewPluginMethodName },
        };

        /// <summary>
        /// The first plug-in factory that the DLL holds; null when it holds none.
        /// </summary>
        public static EntryPoint GetEntryPoint(string file)
        {
            foreach (var entry in PluginEntryPoints)
            {
                EntryPoint entryPoint = GetEntryPoint(file, entry[0], entry[1]);
                if (entryPoint != null)
                {
                    return entryPoint;
                }
            }
            return null;
        }

        /// <summary>
        /// The public method methodName of the public type typeName (full name) in the DLL; null when
        /// the file, the type or a directly callable method of that name is absent, or the file is
        /// no assembly.
        /// </summary>
        public static EntryPoint GetEntryPoint(string file, string typeName, string methodName)
        {
            if (!File.Exists(file))
            {
                return null;
            }
            ModuleDefinition module;
            try
            {
                module = ModuleDefinition.ReadModule(file, new ReaderParameters { InMemory = true });
            }
            catch (BadImageFormatException)
            {
                return null;
            }
            TypeDefinition type = module.GetType(typeName);
            if (type == null || !type.IsPublic || type.HasGenericParameters)
            {
                return null;
            }
            MethodDefinition method = type.Methods.FirstOrDefault(m => m.Name == methodName && m.IsPublic && IsDirectlyCallable(m));
            return method == null ? null : new EntryPoint(Path.GetFullPath(file), method);
        }

        /// <summary>
        /// The forms that the eliminator calls: a static method without parameters that returns the
        /// object, or a factory that fills the object passed to its one parameter (an instance
        /// method needs a public parameterless constructor of its type).
        /// </summary>
        static bool IsDirectlyCallable(MethodDefinition method)
        {
            if (method.HasGenericParameters)
            {
                return false;
            }
            if (!method.IsStatic && (method.DeclaringType.IsAbstract
                || !method.DeclaringType.Methods.Any(m => m.IsConstructor && !m.IsStatic && m.IsPublic && !m.HasParameters)))
            {
                return false;
            }
            if (method.Parameters.Count == 0)
            {
                return method.IsStatic && method.ReturnType.MetadataType != MetadataType.Void;
            }
            if (method.Parameters.Count == 1)
            {
                TypeReference argType = method.Parameters[0].ParameterType.GetElementType();
                return !argType.IsValueType && !argType.IsGenericInstance && !argType.IsGenericParameter && !argType.IsArray
                    && argType.MetadataType != MetadataType.String && argType.MetadataType != MetadataType.Object;
            }
            return false;
        }
    }
}
