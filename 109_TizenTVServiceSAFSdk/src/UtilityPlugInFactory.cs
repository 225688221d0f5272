/*
 * Creates utility plug-ins by loading an assembly from a path, resolving a class by name and
 * instantiating it, then wrapping the type and instance in a UtilityPlugIn. The DLL details come
 * either from DLLInfoLoader, looked up by module name, or from a JSON object the caller supplies.
 * Access goes through the static Instance, since the constructor is private. Any failure during
 * loading or creation is logged and yields null, so callers must check the result. LoadCommonDll
 * loads an assembly into the default load context and logs failures instead of throwing them.
 */
using System;
using System.Reflection;
using System.Runtime.Loader;

namespace Tizen.TV.Service.SAFSdk
{
    /// <summary>
    /// UtilityPlugInFactory.
    /// </summary>
    public class UtilityPlugInFactory
    {
        /// <summary>
        /// Created eagerly at type initialization; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static UtilityPlugInFactory instance = new UtilityPlugInFactory();

        /// <summary>
        /// Gets instance.
        /// </summary>
        public static UtilityPlugInFactory Instance
        {
            get
            {
                return instance;
            }
        }

        private UtilityPlugInFactory()
        {
        }

        /// <summary>
        /// create UtilityPlugIn according to the parameters.
        /// </summary>
        public IUtilityPlugInBase CreateUtilityPlugIn(string moduleName)
        {
            SAFLogger.Log("SAFSDK Version: " + CommonDefines.SafSDKVersion);
            SAFLogger.Log("CreateUtilityPlugIn without moduleInfo, moduleName: " + moduleName);

            try
            {
                // An exception from the lookup, the load, type resolution or construction falls to
                // the catch below.
                ExternalDLLInfo dllInfo = DLLInfoLoader.Instance.GetDllInfo(moduleName);
                CommonFunctions.PrintDllInfo(dllInfo);
                Assembly assem = Assembly.LoadFrom(dllInfo.libPath);
                SAFLogger.Log("LoadFromDLL end");
                UtilityPlugIn plugIn = new UtilityPlugIn();
                // If className names no type in the assembly, GetType returns null and
                // CreateInstance then throws, so the method returns null.
                plugIn.type = assem.GetType(dllInfo.className);
                // The plug-in class needs a parameterless constructor for this to succeed.
                plugIn.instance = Activator.CreateInstance(plugIn.type);
                return plugIn;
            }
            catch (Exception e)
            {
                SAFLogger.E("load utilityModule error for " + moduleName + ", e.Message: " + e.Message);
            }

            // Reached only after an exception has been logged.
            return null;
        }

        /// <summary>
        /// create UtilityPlugIn according to the parameters.
        /// </summary>
        public IUtilityPlugInBase CreateUtilityPlugIn(string moduleName, Newtonsoft.Json.Linq.JObject moduleInfo)
        {
            SAFLogger.Log("SAFSDK Version: " + CommonDefines.SafSDKVersion);
            SAFLogger.Log("CreateUtilityPlugIn with moduleInfo, moduleName: " + moduleName);

            try
            {
                ExternalDLLInfo dllInfo = new ExternalDLLInfo();
                // A missing JSON key leaves its field null instead of failing; a null libPath
                // makes LoadFrom throw, ending in a null return.
                dllInfo.appID = moduleInfo["appID"] == null ? null : moduleInfo["appID"].ToString();
                dllInfo.libPath = moduleInfo["libPath"] == null ? null : moduleInfo["libPath"].ToString();
                // The type is fixed here whatever moduleInfo contains.
                dllInfo.dlltype = "utilityplugin";
                dllInfo.moduleName = moduleInfo["moduleName"] == null ? null : moduleInfo["moduleName"].ToString();
                dllInfo.libName = moduleInfo["libName"] == null ? null : moduleInfo["libName"].ToString();
                dllInfo.className = moduleInfo["className"] == null ? null : moduleInfo["className"].ToString();

                CommonFunctions.PrintDllInfo(dllInfo);
                Assembly assem = Assembly.LoadFrom(dllInfo.libPath);
                SAFLogger.Log("LoadFromDLL end");
                UtilityPlugIn plugIn = new UtilityPlugIn();
                plugIn.type = assem.GetType(dllInfo.className);
                plugIn.instance = Activator.CreateInstance(plugIn.type);
                SAFLogger.Log("Create instance end");
                return plugIn;
            }
            catch (Exception e)
            {
                SAFLogger.E("load utilityModule error for " + moduleName + ", e.Message: " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// load common dll.
        /// </summary>
        /// <param name="dllPath">path to common dll</param>
        public void LoadCommonDll(string dllPath)
        {
            SAFLogger.Log("SAFSDK Version: " + CommonDefines.SafSDKVersion);
            try
            {
                // Exceptions are only logged, so the caller gets no sign that the load failed.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath);
            }
            catch (Exception e)
            {
                SAFLogger.Log("load dll exception : " + e.Message);
            }
        }
    }
}
