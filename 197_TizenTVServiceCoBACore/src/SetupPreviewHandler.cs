using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.TV.Service.CoBA.Common;
using System.Reflection;
using Tizen.TV.Service.Sso;


namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// internal sealed class that creates a <see cref="SetupPreviewHandler" />.
    /// </summary>
    /// <returns></returns>
    internal sealed class SetupPreviewHandler : ISetupPreview
    {
        /// <summary>
        /// Gets a value indicating whether it has a SetupPreview
        /// </summary>
        /// <param> None </param>
        /// <returns> None </returns>
        public bool HasSetupPreview { get; private set; } = false;

        /// <summary>
        /// Initialize an <see cref="SetupPreviewHandler" /> with all the provided values
        /// </summary>
        /// <param name="id"> appId </param>
        /// <param name="type"> web application type </param>
        /// <returns> None </returns>
        public SetupPreviewHandler(string id, WebAppSetup.WebAppType type)
        {
            // CheckTime wraps the whole metadata lookup and plugin load, which run synchronously
            // in the constructor.
            using(new CheckTime("SetupPreviewHandler:" + id))
            {
                storeId = id;
                // Both lookups set HasSetupPreview, metadataValue and setupPreviewPkgRootPath,
                // which LoadSetupPreview requires next; an unknown type leaves them unset, so
                // loading is refused.
                if(type == WebAppSetup.WebAppType.StoreId)
                {
                    CheckSetupPreviewMetadata(storeId);
                }
                else if(type == WebAppSetup.WebAppType.AppId)
                {
                    CheckSetupPreviewMetadataByAppId(storeId);
                }
                else
                {
                    FSLogger.Exception(new Exception("Unknown type"));
                }

                // HasSetupPreview is overwritten here, so it ends true only when the metadata says
                // "true" and the plugin assembly also loaded.
                HasSetupPreview = LoadSetupPreview();
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~SetupPreviewHandler()
        {
            methods  = null;
            realObject = null;
        }

        /// <summary>
        /// Try to Check SetupPreview metadata for an application with AppId,
        /// and get the package root path of the application.
        /// </summary>
        /// <param name="appid"> aplication id </param>
        /// <returns> None </returns>
        private void CheckSetupPreviewMetadataByAppId(string appid)
        {
            try
            {
                ApplicationInfo appinfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplication(appid);
                // The Metadata indexer throws when the key is absent; the catch below treats that
                // as "no preview" rather than an error.
                metadataValue           = appinfo?.Metadata[SETUP_PREVIEW_METADATA_KEY];
                // Only the exact lowercase string "true" enables the preview; "True" or "1" do
                // not.
                if(metadataValue == "true")
                {
                    HasSetupPreview = true;
                    FSLogger.DebugC("[%s1] includes [%s2]", appid, metadataValue);
                    setupPreviewPkgRootPath = PackageManagerAgent.GetInstance().Path(appinfo.PackageId);

                    FSLogger.DebugC("ROOT path: %s1", setupPreviewPkgRootPath);
                }
            }
            catch(Exception e)
            {
                FSLogger.DebugC("no data this service %s1: %s2", appid, e.Message);
            }
        }

        /// <summary>
        /// Check SetupPreview metadata
        /// </summary>
        /// <param name="storeId"> store id </param>
        /// <returns> true if setupPreview metadata declared with ture, else false </returns>
        private bool CheckSetupPreviewMetadata(string storeId)
        {
            try
            {
                ApplicationInfo appinfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(storeId);
                metadataValue           = appinfo?.Metadata[SETUP_PREVIEW_METADATA_KEY];
                if(metadataValue == "true")
                {
                    HasSetupPreview = true;
                    FSLogger.DebugC("[%s1] includes [%s2]", storeId, metadataValue);
                    setupPreviewPkgRootPath = PackageManagerAgent.GetInstance().Path(appinfo.PackageId);

                    FSLogger.DebugC("ROOT path: %s1", setupPreviewPkgRootPath);
                    return true;
                }
            }
            catch(Exception e)
            {
                FSLogger.DebugC("no data this service %s1: %s2", storeId, e.Message);
            }

            return false;
        }

        /// <summary>
        /// Load an SetupPreview
        /// </summary>
        /// <returns> true if succeeds, else false </returns>
        private bool LoadSetupPreview()
        {
            // All three fields must be set by a metadata check first; otherwise the plugin is
            // never loaded and methods stays null.
            if(HasSetupPreview && !string.IsNullOrEmpty(metadataValue) && !string.IsNullOrEmpty(setupPreviewPkgRootPath))
            {
                try
                {
                    // The plugin is always read from this fixed path inside the app's package.
                    string path = setupPreviewPkgRootPath + "/shared/res/SetupPreview.dll";

                    methods     = new Dictionary<string, MethodInfo>();
                    realObject  = AssemblyLoader.CreateByName(path, SETUP_PREVIEW_TYPE);

                    // Methods are keyed by name alone, so an overload or a second public method
                    // with the same name makes Add throw, and the catch discards the whole plugin.
                    foreach(MethodInfo method in realObject.GetType().GetMethods())
                    {
                        methods.Add(method.Name, method);
                    }

                    return true;
                }
                catch(Exception e)
                {
                    FSLogger.ErrorC("Exception  %s1: %s2", storeId, e.Message);
                    // Resetting both fields on failure keeps the public calls on their "no method
                    // info" path instead of half-loaded state.
                    methods     = null;
                    realObject  = null;
                }
            }
            else
            {
                FSLogger.DebugC("%s1 Invalid SetupPreview data, %s2, %s3, %s4", storeId, HasSetupPreview ? "T" : "F", metadataValue, setupPreviewPkgRootPath);
            }

            return false;
        }

        /// <summary>
        /// Need To Show SetupPreview
        /// </summary>
        /// <param> None </param>
        /// <returns> true if need To Show SetupPreview, else false </returns>
        public bool NeedToShowSetupPreview()
        {
            bool result = false;
            try
            {
                if(methods == null)
                {
                    // Thrown on purpose so a missing plugin falls into the catch and returns
                    // false.
                    throw new NullReferenceException("  " + storeId + " no method info");
                }

                FSLogger.DebugC("%s1", methodNames[0]);
                // The plugin method must take no arguments and return bool; any other return type
                // fails the cast and yields false.
                result = (bool)methods[methodNames[0]].Invoke(realObject, null);
                FSLogger.DebugC("Result: %s1  [%s2]", storeId, result ? "T" : "F");
            }
            catch(Exception e)
            {
                FSLogger.ErrorC("MESSAGE  %s1:%s2", storeId, e.Message);
            }

            return result;
        }

        /// <summary>
        /// Get valid UI data
        /// </summary>
        /// <param name="uiData"> [out] data used for setup preview element </param>
        /// <returns> None </returns>
        public void UIData(out Dictionary<string, string> uiData)
        {
            try
            {
                if(methods == null)
                {
                    throw new NullReferenceException("no method info");
                }

                // The plugin fills the single out parameter; Invoke writes it back into this array
                // slot, which is read after the call.
                object[] parameters = { null };
                methods[methodNames[1]].Invoke(realObject, parameters);
                uiData = (Dictionary<string, string>)parameters[0];

                // A null dictionary from the plugin throws here, and the caller then gets an empty
                // dictionary instead.
                foreach (var kvp in uiData)
                {
                    FSLogger.DebugC("  [%s1 : %s2]", kvp.Key, kvp.Value);
                }
            }
            catch(Exception e)
            {
                FSLogger.Error(e);
                // On any failure the caller receives an empty dictionary, never null.
                uiData = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Get valid action data
        /// </summary>
        /// <param name="actionType"> [out] type of action [deeplink/launch/parallel] </param>
        /// <param name="application"> [out] application name (url is null for 'launch') </param>
        /// <param name="payload"> [out] payload (parameter) for action </param>
        /// <returns> None </returns>
        public void ActionData(out string actionType, out string application, out Dictionary<string, string> payload)
        {
            try
            {
                if(methods == null)
                {
                    throw new NullReferenceException("no method info");
                }

                // Three out parameters in order: action type, application, payload.
                object[] parameters = { null, null, null };
                methods[methodNames[2]].Invoke(realObject, parameters);
                actionType = (string)parameters[0];
                application = (string)parameters[1];
                payload = (Dictionary<string, string>)parameters[2];

                FSLogger.DebugC("  ActionType: [%s1]", actionType);
                FSLogger.DebugC("  Application to Launch: [%s1]", application);
                // A null payload throws here, so all three outputs are reset to null even when the
                // first two were valid.
                foreach (var kvp in payload)
                {
                    FSLogger.DebugC("  [%s1 : %s2]", kvp.Key, kvp.Value);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                // Unlike UIData, failure here reports null for every output, so callers must check
                // for null.
                actionType = null;
                application = null;
                payload = null;
            }
        }

        /// <summary>
        /// Set Refresh Callback
        /// </summary>
        /// <param name="callback"> callback </param>
        /// <returns> None </returns>
        public void SetRefreshCallback(Action callback)
        {
            try
            {
                if(methods == null)
                {
                    throw new NullReferenceException("no method info");
                }
                FSLogger.DebugC("");

                // The callback is handed to the plugin as is, so the plugin decides when to
                // refresh.
                object[] parameters = { callback };
                methods[methodNames[3]].Invoke(realObject, parameters);
            }
            catch(Exception e)
            {
                FSLogger.Error(e);
            }
        }


        private string storeId = null;
        private string metadataValue = null;

        private string setupPreviewPkgRootPath = null;

        private readonly string SETUP_PREVIEW_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-setup-preview";
        private readonly string SETUP_PREVIEW_TYPE = "SetupPreview";

        /// <summary>
        /// Order matters: the public methods pick the plugin methods by index 0 to 3, so reordering
        /// this list calls the wrong plugin method.
        /// </summary>
        private readonly List<string> methodNames = new List<string>
        {
            "NeedToShowSetupPreview",
            "UIData",
            "ActionData",
            "SetRefreshCallback",
        };

        private Dictionary<string, MethodInfo> methods = null;
        private object realObject = null;
    }
}
