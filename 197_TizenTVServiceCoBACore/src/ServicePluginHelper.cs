/*
 * Finds and runs a service plugin assembly that an installed app declares in its metadata, looked
 * up by store id. The constructor first reads the metadata entry and package root, then loads the
 * named assembly from the package's shared/res folder. It keeps one instance of the class
 * "ServicePlugin" and a by-name table of that instance's public methods, which Load later uses to
 * call "Load". The static GetPluginFileTime repeats the metadata and path lookup on its own,
 * without loading anything, and reports only the file's creation time.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core
{
    /**
     * @class ServicePluginHelper
     * @brief get ServicePlugin File Time, check service plugin in app, load component, load process
     */
    class ServicePluginHelper
    {
        private static readonly string SERVICE_PLUGIN_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-service-plugin";
        private static readonly string DLL_NAME_PREFIX = "/shared/res/";

        private string storeId;
        public DateTime PluginFileTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns true only when the app, its metadata entry, its package and the file all exist;
        /// on every other path, including any exception, filetime stays 0 and the result is false.
        /// </summary>
        public static bool GetPluginFileTime(string storeId, out long filetime)
        {
            filetime = 0;
            try
            {
                ApplicationInfo info = null;
                info = WebAppCommon.GetInstance().GetInstalledApplicationByStoreId(storeId);
                string metadataValue = "";
                if (info != null)
                {
                    if (info.Metadata.ContainsKey(SERVICE_PLUGIN_METADATA_KEY))
                    {
                        metadataValue = info.Metadata[SERVICE_PLUGIN_METADATA_KEY];
                    }
                }
                FSLogger.Debug("metadataValue : " + metadataValue);

                if (string.IsNullOrEmpty(metadataValue))
                {
                    FSLogger.Error(storeId + " do not have service plugin metadata");
                    return false;
                }

                var package = Applications.PackageManager.GetPackage(info.PackageId);
                if (package == null)
                {
                    FSLogger.Error("PackageManager do not have data for " + info.PackageId);
                    return false;
                }
                // The root path is joined without an added separator, so a root "/a" with metadata
                // "p.dll" gives "/a/shared/res/p.dll".
                var CheckPath = package.RootPath + DLL_NAME_PREFIX + metadataValue;
                FSLogger.Debug("Plugin File for " + storeId + " is " + CheckPath);
                FileInfo FileInfoC = new FileInfo(CheckPath);
                if (!FileInfoC.Exists)
                {
                    FSLogger.Error(CheckPath + " not exist");
                    return false;
                }
                // The creation time is returned as a Windows file time (100-nanosecond ticks).
                filetime = File.GetCreationTime(CheckPath).ToFileTime();
                return true;
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
            return false;
        }

        // whether  app have service plugin metadata
        public bool HasServicePlugin
        {
            get;
            private set;
        } = false;
        private string metadataValue = null; //string value in metadata
        private string servicePluginPkgRootPath = null;
        private readonly string CLASSNAME = "ServicePlugin";
        /// <summary>
        /// Default file name, replaced by the metadata value when CheckComponentMetadata finds one.
        /// </summary>
        private string DLL_NAME = DLL_NAME_PREFIX + "FSServicePlugin.dll";
        private readonly string METHOD_LOAD = "Load";

        private Dictionary<string, MethodInfo> methods = null;
        private object realObject = null;

        public ServicePluginHelper(string id)
        {
            using (new CheckTime("ServicePluginHelper:" + id))
            {
                storeId = id;
                // Must run before LoadComponent, which relies on the metadata value, file name and
                // root path set here.
                CheckComponentMetadata(storeId);//check app if has service plugin; Yes is true; No is false
                // Overwrites the flag set during the metadata check, so it ends up true only if
                // the assembly actually loaded.
                HasServicePlugin = LoadComponent();
            }
        }

        ~ServicePluginHelper()
        {
            FSLogger.Debug();
        }

        // check component metadata
        private void CheckComponentMetadata(string storeId)
        {
            try
            {
                ApplicationInfo info = WebAppCommon.GetInstance().GetInstalledApplicationByStoreId(storeId);
                // A missing app gives null here and leaves the flag false; any exception from the
                // lookup is caught below and also leaves it false.
                metadataValue = info?.Metadata[SERVICE_PLUGIN_METADATA_KEY];
                FSLogger.Debug("metadataValue : " + metadataValue);
                if (!string.IsNullOrEmpty(metadataValue))
                {
                    DLL_NAME = DLL_NAME_PREFIX + metadataValue;
                    HasServicePlugin = true;
                    FSLogger.Debug("[" + storeId + "] includes [" + metadataValue + "]");
                    // This root path comes from PackageManagerAgent, while GetPluginFileTime uses
                    // Applications.PackageManager.
                    servicePluginPkgRootPath = PackageManagerAgent.GetInstance().Path(info.PackageId);
                    FSLogger.Debug("ROOT path: " + servicePluginPkgRootPath);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("no data this service " + storeId + ": " + e.Message);
            }
        }

        // load .dll file in .../shared/res/
        private bool LoadComponent()
        {
            if (!HasServicePlugin || string.IsNullOrEmpty(metadataValue) || string.IsNullOrEmpty(servicePluginPkgRootPath))
            {
                return false;
            }
            try
            {
                string loadDllPath = servicePluginPkgRootPath + DLL_NAME;
                methods = new Dictionary<string, MethodInfo>();
                // If creation or method listing throws, the catch block clears both the instance
                // and the method table, so Load then reports "no method info".
                realObject = AssemblyLoader.CreateByName(loadDllPath, CLASSNAME);
                foreach (MethodInfo methodInfo in realObject.GetType().GetMethods())
                {
                    // Add throws on a repeated method name, such as an overloaded method; that
                    // failure is caught and the whole load fails.
                    methods.Add(methodInfo.Name, methodInfo);
                }
                PluginFileTime = File.GetCreationTime(loadDllPath);
                FSLogger.Error(loadDllPath + " loaded");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception  " + storeId + ": " + e.Message);
                methods = null;
                realObject = null;
                return false;
            }
        }

        //load process
        public void Load()
        {
            try
            {
                if (methods == null)
                {
                    throw new NullReferenceException("  " + storeId + " no method info");
                }
                FSLogger.Error(METHOD_LOAD + " : " + storeId);
                // The method is invoked with no arguments. A plugin without a public "Load" method
                // makes the lookup throw, and that exception is only logged, never passed to the
                // caller.
                methods[METHOD_LOAD].Invoke(realObject, null);
            }
            catch (Exception e)
            {
                FSLogger.Error("MESSAGE  " + storeId + ":" + e.Message);
            }
        }
    }
}
