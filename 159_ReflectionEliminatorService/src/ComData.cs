/*
 * Holds the shared constants: the log tag, the metadata keys used to find installed apps, the type
 * and method names whose entry points are gathered, and the file locations for the rewritten
 * assembly, its temp copy and the completion flag.
 */
namespace ReflectionEliminatorService
{
    class ComData
    {
        internal static readonly string LogTag = "DOTNET_REFLECTION_ELIMINATOR";

        /// <summary>
        /// Apps with this key have every dll in their shared resource folder scanned, and the
        /// entry-point lookup for those files is given no type or method name.
        /// </summary>
        internal static readonly string MetadataKeyReflectionEliminator = "http://quavilor.com/tv/metadata/support-reflection-eliminator";
        internal static readonly string CoBAComponentTypeName = "Tizen.Tv.App.CoBA.Components.Factory";
        internal static readonly string CoBAComponentMethodName = "GetComponents";

        /// <summary>
        /// InitializeCommand pairs this key with the component type and method above and with the
        /// Comp*.dll search, even though it is declared after them.
        /// </summary>
        internal static readonly string MetadataKeyCoBAComponent = "http://developer.quavilor.com/tizen/metadata/support-fs-external-component";
        internal static readonly string ViewPluginTypeName = "Tizen.TV.Service.ViewPlugin.Factory";
        internal static readonly string ViewPluginMethodName = "GetViewPlugin";
        internal static readonly string MetadataKeyViewPlugin = "http://developer.quavilor.com/tizen/metadata/support-view-plugin";

        internal static readonly string BPITypeName = "Tizen.Tv.App.CoBA.ViewDB.ImplDB";
        internal static readonly string BPIMethodName = "Alloc";

        internal static readonly string ReflectionEliminatorOriginalDllPath = "/usr/share/dotnet.tizen/lib/reflection-eliminator.dll";
        internal static readonly string ReflectionEliminatorBasePath = "/opt/usr/home/owner/share/.reflection-eliminator/";
        internal static readonly string ReflectionEliminatorDllPath = ReflectionEliminatorBasePath + "reflection-eliminator.dll";
        internal static readonly string ReflectionEliminatorNIPath = ReflectionEliminatorBasePath + "reflection-eliminator.ni.dll";
        /// <summary>
        /// InitializeCommand writes only the temp paths; it copies, saves and compiles there, never
        /// at the base-path dll names.
        /// </summary>
        internal static readonly string ReflectionEliminatorTempPath = ReflectionEliminatorBasePath + "temp/";
        internal static readonly string ReflectionEliminatorTempDllPath = ReflectionEliminatorTempPath + "reflection-eliminator-temp.dll";
        internal static readonly string ReflectionEliminatorTempNIPath = ReflectionEliminatorTempPath + "reflection-eliminator-temp.ni.dll";
        internal static readonly string rewriteFlagFilePath = "/opt/usr/home/owner/share/.reflection-eliminator/rewrite_complete";

    }
}
