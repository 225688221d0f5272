/*
 * Turns a plugin description into a live UIPlugIn by loading the assembly from libPath, finding
 * the class by full name and calling its parameterless constructor. One overload resolves the
 * description through DLLInfoLoader; the other builds it from caller-supplied JSON. Both return
 * null on any failure instead of throwing.
 */
using System;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.SAFSdk
{
    public class UIPlugInFactory
    {
        public static UIPlugInFactory Instance => instance;

        private UIPlugInFactory()
        {

        }

        public UIPlugIn CreateUIPlugIn(string moduleName)
        {
            SAFLogger.Log("SAFSDK Version: 1.21.09091");
            SAFLogger.Log("CreateUIPlugIn without moduleInfo, moduleName: " + moduleName);
            try
            {
                // First use of DLLInfoLoader triggers its full scan. An unknown module yields null
                // here, and the next dereference throws and is caught below.
                var dllInfo = DLLInfoLoader.Instance.GetDllInfo(moduleName);
                CommonFunctions.PrintDllInfo(dllInfo);

                Assembly assembly = Assembly.LoadFrom(dllInfo.libPath);

                SAFLogger.Log("LoadFromDLL end");
                Type plugInType = assembly.GetType(dllInfo.className);
                // An unknown class name makes GetType return null and CreateInstance throw; a
                // class that is not a UIPlugIn yields null through the as cast.
                UIPlugIn plugIn = (Activator.CreateInstance(plugInType) as UIPlugIn);
                return plugIn;
            }
            catch (Exception e)
            {
                SAFLogger.E("load biz module error for " + moduleName + ", e.Message: " + e.Message);
                return null;
            }
        }

        public UIPlugIn CreateUIPlugIn(string moduleName, JObject moduleInfo)
        {
            SAFLogger.Log("SAFSDK Version: 1.21.09091");
            SAFLogger.Log("CreateUIPlugIn with moduleInfo, moduleName: " + moduleName);
            try
            {
                ExternalDLLInfo dllInfo = new ExternalDLLInfo();
                dllInfo.appID = moduleInfo["appID"]?.ToString();
                // The path is used exactly as given, without the shared-folder assembly applied to
                // scanned entries; dlltype is only logged.
                dllInfo.libPath = moduleInfo["libPath"]?.ToString();
                dllInfo.dlltype = "utilityplugin";
                dllInfo.moduleName = moduleInfo["moduleName"]?.ToString();
                dllInfo.libName = moduleInfo["libName"]?.ToString();
                dllInfo.className = moduleInfo["className"]?.ToString();
                CommonFunctions.PrintDllInfo(dllInfo);

                Assembly assembly = Assembly.LoadFrom(dllInfo.libPath);

                SAFLogger.Log("LoadFromDLL end");
                Type plugInType = assembly.GetType(dllInfo.className);
                UIPlugIn plugIn = (Activator.CreateInstance(plugInType) as UIPlugIn);
                return plugIn;
            }
            catch (Exception e)
            {
                SAFLogger.E("load utilityModule error for " + moduleName + ", e.Message: " + e.Message);
                return null;
            }
        }

        private static UIPlugInFactory instance = new UIPlugInFactory();
    }
}
