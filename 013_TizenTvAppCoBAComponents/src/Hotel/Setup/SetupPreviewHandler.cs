/*
 * Loads an optional setup-preview plug-in from an installed application and forwards four calls to
 * it by reflection. The constructor resolves the application by store ID or app ID and requires a
 * specific metadata entry equal to "true". It then takes the package root path, loads
 * shared/res/SetupPreview.dll, creates its exported SetupPreview type and indexes the type's
 * public methods by name. HasSetupPreview ends true only when that whole chain succeeds. Each
 * forwarding method catches every exception and returns a fallback instead: false, an empty
 * dictionary, nulls, or nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.Interface;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Hotel.Setup
{
    sealed internal class SetupPreviewHandler : ISetupPreview
    {
        private string storeId = null;
        /// <summary>
        /// The metadata checks set this to true, then the constructor overwrites it with
        /// LoadSetupPreview's result.
        /// </summary>
        public bool HasSetupPreview { get; private set; } = false;
        private string metadataValue = null;
        private string setupPreviewPkgRootPath = null;
        private readonly string SETUP_PREVIEW_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-setup-preview";
        private readonly string SETUP_PREVIEW_TYPE = "SetupPreview";

        /// <summary>
        /// Order matters here: the forwarding methods read this list by index 0 to 3, and each name
        /// must match a public method on the plug-in type.
        /// </summary>
        private readonly List<string> methodNames = new List<string>()
        {
            "NeedToShowSetupPreview",
            "UIData",
            "ActionData",
            "SetRefreshCallback"
        };

        /// <summary>
        /// Null until the DLL loads, and reset to null on any load failure. Every forwarding method
        /// treats null as having no plug-in.
        /// </summary>
        private Dictionary<string, MethodInfo> methods = null;
        private object realObject = null;

        /// <summary>
        /// Caches lookups per app ID, including a null the manager returns, so each ID is queried
        /// from ApplicationManager once per handler.
        /// </summary>
        private Dictionary<string, ApplicationInfo> dicAppInfo = new Dictionary<string, ApplicationInfo>();

        public SetupPreviewHandler(string id, WebAppSetup.WebAppType type)
        {
            using (var ct = new CheckTime("SetupPreviewHandler:" + id))
            {
                storeId = id;
                // Any other type only logs an exception and leaves the metadata fields unset, so
                // LoadSetupPreview then returns false.
                if (type == WebAppSetup.WebAppType.StoreId)
                {
                    CheckSetupPreviewMetadata(storeId);
                }
                else if (type == WebAppSetup.WebAppType.AppId)
                {
                    CheckSetupPreviewMetadataByAppId(storeId);
                }
                else
                {
                    FSLogger.Exception(new Exception("Unknown type"));
                }

                HasSetupPreview = LoadSetupPreview();
            }
        }
        ~SetupPreviewHandler()
        {
            methods = null;
            realObject = null;
        }
        /// <summary>
        /// Applies the same rule as the store-ID check. The ApplicationInfo is not disposed here
        /// because it stays in dicAppInfo.
        /// </summary>
        private void CheckSetupPreviewMetadataByAppId(string appid)
        {
            try
            {
                ApplicationInfo _info = GetInstalledApplication(appid);

                if (_info != null)
                {
                    if (_info.Metadata != null && _info.Metadata.ContainsKey(SETUP_PREVIEW_METADATA_KEY))
                    {
                        metadataValue = _info.Metadata[SETUP_PREVIEW_METADATA_KEY];
                        // The comparison is case-sensitive, so "True" or "1" leaves
                        // HasSetupPreview false.
                        if (metadataValue == "true")
                        {
                            HasSetupPreview = true;
                            FSLogger.Debug($"[{appid}] includes [{metadataValue}]");

                            setupPreviewPkgRootPath = PackageManagerAgent.GetInstance().Path(_info.PackageId);
                            FSLogger.Debug("ROOT path: " + setupPreviewPkgRootPath);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("no data this service " + appid + ": " + e.Message);
            }
        }
        private bool CheckSetupPreviewMetadata(string storeId)
        {
            try
            {
                // The info is disposed at the end of the using block, so PackageId and Metadata
                // are read only inside it.
                using (ApplicationInfo _info = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(storeId))
                {
                    if (_info != null && _info.Metadata != null && _info.Metadata.ContainsKey(SETUP_PREVIEW_METADATA_KEY))
                    {
                        metadataValue = _info.Metadata[SETUP_PREVIEW_METADATA_KEY];

                        if (metadataValue == "true")
                        {
                            HasSetupPreview = true;
                            FSLogger.Debug($"[{storeId}] includes [{metadataValue}]");

                            setupPreviewPkgRootPath = PackageManagerAgent.GetInstance().Path(_info.PackageId);
                            FSLogger.Debug("ROOT path: " + setupPreviewPkgRootPath);

                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("no data this service " + storeId + ": " + e.Message);
            }
            return false;
        }

        private bool LoadSetupPreview()
        {
            // A metadata check must have set all three values; otherwise no assembly is loaded.
            if (HasSetupPreview == false || string.IsNullOrEmpty(metadataValue) || string.IsNullOrEmpty(setupPreviewPkgRootPath))
            {
                FSLogger.Debug($"{storeId} Invalid SetupPreview data, {HasSetupPreview}, {metadataValue}, {setupPreviewPkgRootPath}");
                
                return false;
            }

            try
            {
                string setupPreviewDLLFilePath = setupPreviewPkgRootPath + "/shared/res/SetupPreview.dll";

                methods = new Dictionary<string, global::System.Reflection.MethodInfo>();
                realObject = CreateByName(setupPreviewDLLFilePath, SETUP_PREVIEW_TYPE);

                // If the type exposes two public methods with the same name, Add throws. The catch
                // then clears both fields and the handler reports no preview.
                foreach (var info in realObject.GetType().GetMethods())
                {
                    methods.Add(info.Name, info);
                }

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception  {storeId}: {e}");
                methods = null;
                realObject = null;
            }

            return false;
        }

        public bool NeedToShowSetupPreview()
        {
            bool needToShowSetupPreview = false;

            try
            {
                if (methods == null)
                {
                    // Thrown only to reach the catch, which logs the error and leaves the result
                    // false.
                    throw new NullReferenceException("  " + storeId + " no method info");
                }

                FSLogger.Debug((methodNames[0] ?? ""));
                // A missing dictionary entry or a non-bool return also throws, and also yields
                // false.
                needToShowSetupPreview = (bool)methods[methodNames[0]].Invoke(realObject, null);
                FSLogger.Debug($"Result: {storeId}  [{needToShowSetupPreview}]");
            }
            catch (Exception e)
            {
                FSLogger.Error("MESSAGE  " + storeId + ":" + e.Message);
            }

            return needToShowSetupPreview;
        }

        public void UIData(out Dictionary<string, string> uiData)
        {
            try
            {
                if (methods == null)
                {
                    throw new NullReferenceException("no method info");
                }

                // Reflection writes the plug-in's out argument back into args[0], which is how the
                // dictionary is read after Invoke.
                object[] args = { null };
                methods[methodNames[1]].Invoke(realObject, args);
                uiData = (Dictionary<string, string>)args[0];

                // A null dictionary from the plug-in throws here, so the caller still receives an
                // empty dictionary from the catch.
                foreach (KeyValuePair<string, string> dic in uiData)
                {
                    FSLogger.Debug($"  [{dic.Key} : {dic.Value}]");
                }

            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message ?? "");
                uiData = new Dictionary<string, string>();
            }
        }


        /// <summary>
        /// The three out parameters are filled through args in the same way as in UIData.
        /// </summary>
        public void ActionData(out string actionType, out string application, out Dictionary<string, string> payload)
        {
            try
            {
                if (methods == null)
                {
                    throw new NullReferenceException("no method info");
                }

                object[] args = { null, null, null };
                methods[methodNames[2]].Invoke(realObject, args);
                actionType = (string)args[0];
                application = (string)args[1];
                payload = (Dictionary<string, string>)args[2];

                FSLogger.Debug("  ActionType: [" + actionType + "]");
                FSLogger.Debug("  Application to Launch: [" + application + "]");

                // A null payload throws here, and the catch nulls all three outputs, so an action
                // type and application already read are discarded too.
                foreach (KeyValuePair<string, string> dic in payload)
                {
                    FSLogger.Debug($"  [{dic.Key} : {dic.Value}]");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
                actionType = null;
                application = null;
                payload = null;
            }
        }

        public void SetRefreshCallback(Action callback)
        {
            try
            {
                if (methods == null)
                {
                    throw new NullReferenceException("no method info");
                }
                FSLogger.Debug("");

                // The callback is passed as the only argument. A plug-in method with a different
                // signature makes Invoke throw, and that is only logged.
                object[] args = { callback };
                methods[methodNames[3]].Invoke(realObject, args);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message ?? "");
            }
        }
        /// <summary>
        /// Loads the assembly from the given path and instantiates the first exported type whose
        /// simple name matches, using its parameterless constructor. If no type matches,
        /// FirstOrDefault yields null and CreateInstance throws. The caller catches either failure.
        /// </summary>
        private static object CreateByName(string dllName, string className)
        {
            var dllLoaded = Assembly.LoadFile(dllName);
            if (dllLoaded != null)
            {
                var type = dllLoaded.ExportedTypes.FirstOrDefault(type => type.Name == className);
                var instance = Activator.CreateInstance(type);
                if (instance != null)
                {
                    return instance;
                }
            }

            throw new Exception("Could not load type " + className + " from assembly " + dllName);
        }
        /// <summary>
        /// Returns null on any exception, including reading PackageId from a null cached entry.
        /// </summary>
        private ApplicationInfo GetInstalledApplication(string appId)
        {
            ApplicationInfo info = null;
            try
            {
                if (!dicAppInfo.ContainsKey(appId))
                {
                    FSLogger.Debug("GetInstalledApplication  " + appId + " ");
                    dicAppInfo[appId] = ApplicationManager.GetInstalledApplication(appId);
                }

                info = dicAppInfo[appId];

                FSLogger.Debug("GetInstalledApplication  " + appId + "  " + info.PackageId);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return null;
            }

            return info;
        }
    }
}
