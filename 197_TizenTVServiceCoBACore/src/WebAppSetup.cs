/*
 * Caches, per instance id or store id, a SetupPreviewHandler and the setup-preview state it
 * reports, with every dictionary access under one lock. WebAppSetupByInstanceID creates an entry
 * and handler the first time an id is seen and hooks a refresh callback that forwards to
 * WebAppCommon. Later calls reuse that handler and ask it again. WebAppSetupPreviewData pulls UI
 * data from the handler and, when a button text is present, caches action data.
 * WebAppSetupActionData only returns that cached data, so it depends on the preview-data call
 * having run first. Completed install or update events for Tpk packages rebuild the handler under
 * the package's store id.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class WebAppSetup : Singleton<WebAppSetup>
    {
        /// <summary>
        /// Per-id cache entry. uiData, actionType, application and payload are filled only by
        /// WebAppSetupPreviewData; the other two methods set handler and needToShow.
        /// </summary>
        private class WebAppSetupInfo
        {
            public bool needToShow = false;
            public Dictionary<string, string> uiData = null;
            public string actionType = null;
            public string application = null;
            public Dictionary<string, string> payload = null;
            public SetupPreviewHandler handler = null;
        }
        /// <summary>
        /// Kept in a field so the finalizer can detach the same delegate instance that the
        /// constructor attached.
        /// </summary>
        private EventHandler<PackageManagerEventArgs> packageEventHandler = null;

        public enum WebAppType {
            StoreId,
            AppId,
        };

        /// <summary>
        /// Instance ids and store ids share this one dictionary, so both kinds of key reach the
        /// same entries.
        /// </summary>
        Dictionary<string, WebAppSetupInfo> info = new Dictionary<string, WebAppSetupInfo>();
        private readonly Object autolock = new Object();


        private WebAppSetup()
        {
            // One delegate serves both install and update progress; sm_CbProgessChanged acts only
            // on the Completed state.
            packageEventHandler = new EventHandler<PackageManagerEventArgs>(sm_CbProgessChanged);
            PackageManager.InstallProgressChanged += packageEventHandler;
            PackageManager.UpdateProgressChanged += packageEventHandler;
        }

        ~WebAppSetup()
        {
            PackageManager.InstallProgressChanged -= packageEventHandler;
            PackageManager.UpdateProgressChanged -= packageEventHandler;
            packageEventHandler = null;
        }

        /// <summary>
        /// Re-asks the handler on every call instead of trusting the cached needToShow. Unknown ids
        /// return false without creating an entry. Ids whose handler is null also return false, as in
        /// WebAppSetupByInstanceID.
        /// </summary>
        public bool NeedToShowSetupPreviewByInstanceId (string instanceId)
        {
            lock (autolock)
            {
                if (info.ContainsKey(instanceId) && info[instanceId].handler != null)
                {
                    info[instanceId].needToShow = info[instanceId].handler.NeedToShowSetupPreview();
                    if (info[instanceId].needToShow == true)
                    {
                        FSLogger.DebugC("instanceId:%s1 true", instanceId);
                        return true;
                    }
                    else
                    {
                        FSLogger.DebugC("instanceId:%s1 false", instanceId);
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns false for a null or empty id. The type argument matters only on the first call
        /// for an id, because later calls reuse the stored handler. Unlike
        /// NeedToShowSetupPreviewByInstanceId, it checks HasSetupPreview before asking the handler.
        /// </summary>
        public bool WebAppSetupByInstanceID(string instanceId, WebAppType type)
        {
            if (String.IsNullOrEmpty(instanceId))
            {
                return false;
            }
            FSLogger.DebugC("SetupPreviewHandler:%s1", instanceId);

            lock (autolock)
            {
                if (info.ContainsKey(instanceId))
                {
                    FSLogger.DebugC("contains key");
                    if (info[instanceId].handler != null)
                    {
                        if (info[instanceId].handler.HasSetupPreview == true)
                        {
                            info[instanceId].needToShow = info[instanceId].handler.NeedToShowSetupPreview();
                            FSLogger.DebugC("showSetupPreivew:%s1", info[instanceId].needToShow == true ? "T" : "F");
                            return info[instanceId].needToShow;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    FSLogger.DebugC("Add Info");
                    // The entry stays even when HasSetupPreview is false. Later calls then take
                    // the contains-key branch and return false without building a new handler,
                    // unless a package event replaces it.
                    info[instanceId] = new WebAppSetupInfo();

                    info[instanceId].handler = new SetupPreviewHandler(instanceId, type);
                    FSLogger.DebugC("InstanceID:%s1, HasSetuppreview:%s2", instanceId, info[instanceId].handler.HasSetupPreview==true?"T":"F");
                    if (info[instanceId].handler.HasSetupPreview == false)
                    {
                        return false;
                    }
                    else
                    {
                        // The lambda captures instanceId so WebAppCommon learns which entry
                        // changed. It is registered only when a preview exists.
                        info[instanceId].handler.SetRefreshCallback( () => {
                            FSLogger.DebugC("Refresh Callback is called!!!! (%s1)", instanceId);
                            WebAppCommon.GetInstance().OnChangedSetupPreivew(instanceId);
                        });

                        info[instanceId].needToShow = info[instanceId].handler.NeedToShowSetupPreview();
                        FSLogger.DebugC("needToShowSetupPreivew:%s1", info[instanceId].needToShow == true ? "T" : "F");
                        return info[instanceId].needToShow;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an empty id, an unknown id, or any exception. A null handler also ends
        /// in the catch, through the call on it.
        /// </summary>
        public Dictionary<string, string> WebAppSetupPreviewData(string instanceId)
        {
            lock (autolock)
            {
                FSLogger.DebugC("instanceId:%s1", instanceId);
                if (String.IsNullOrEmpty(instanceId))
                {
                    FSLogger.DebugC("instanceId is null");
                    return null;
                }
                if (info.ContainsKey(instanceId))
                {
                    try
                    {
                        // The result is written into the cache because WebAppSetupActionData later
                        // checks it for BUTTON_TEXT.
                        info[instanceId].handler.UIData(out info[instanceId].uiData);

                        if (info[instanceId].uiData == null)
                        {
                            throw new Exception("dll uidata is null!!");
                        }

                        // Missing keys leave these locals null. For example, {TITLE:"A",
                        // ICON_PATH:""} yields title "A", subtitle null, and neither btn_text nor
                        // bg_icon.
                        string title, subtitle, btn_text, icon_path;
                        info[instanceId].uiData.TryGetValue("TITLE", out title);
                        info[instanceId].uiData.TryGetValue("SUBTITLE", out subtitle);
                        info[instanceId].uiData.TryGetValue("BUTTON_TEXT", out btn_text);
                        info[instanceId].uiData.TryGetValue("ICON_PATH", out icon_path);
                        FSLogger.DebugC("TITLE        : %s1", title);
                        FSLogger.DebugC("SUBTITLE     : %s1", subtitle);
                        FSLogger.DebugC("BUTTON_TEXT  : %s1", btn_text);
                        FSLogger.DebugC("ICON_PATH    : %s1", icon_path);

                        // The keys are renamed for the caller: TITLE becomes title, BUTTON_TEXT
                        // becomes btn_text and ICON_PATH becomes bg_icon. title and subtitle are
                        // always added, even when null.
                        var uiData = new Dictionary<string, string>();
                        uiData.Add("title", title);
                        uiData.Add("subtitle", subtitle);

                        if (String.IsNullOrEmpty(btn_text) == false)
                        {
                            // Action data is fetched and cached only when a button will be shown.
                            info[instanceId].handler.ActionData(out info[instanceId].actionType, out info[instanceId].application, out info[instanceId].payload);
                            uiData.Add("btn_text", btn_text);
                        }

                        if (String.IsNullOrEmpty(icon_path) == false)
                        {
                            uiData.Add("bg_icon", icon_path);
                        }

                        return uiData;
                    }
                    catch (Exception e)
                    {
                        FSLogger.DebugC("Exception :%s1", e.Message);
                        return null;
                    }
                }
            }
            // Reached only when the id has no entry.
            return null;
        }

        /// <summary>
        /// Outputs default to empty strings and a null payload. Cached values are returned only if
        /// preview data was fetched and held a BUTTON_TEXT key. If that key was present but empty,
        /// the action fields were never fetched and come back as stored, which is null on a fresh
        /// entry.
        /// </summary>
        public void WebAppSetupActionData (string instanceId, out string actionType, out string application, out Dictionary<string, string> payload)
        {
            actionType = "";
            application = "";
            payload = null;

            if (String.IsNullOrEmpty(instanceId))
            {
                return;
            }

            lock (autolock)
            {
                if (info.ContainsKey(instanceId))
                {
                    if (info[instanceId].uiData == null || info[instanceId].uiData.ContainsKey("BUTTON_TEXT") == false)
                    {
                        return;
                    }

                    actionType = info[instanceId].actionType;
                    application = info[instanceId].application;
                    payload = info[instanceId].payload;
                    FSLogger.DebugC("actionType:%s1, application:%s2, payload:%s3", actionType, application, payload != null ? payload.ToString() : null);
                }
            }
            return;
        }

        /// <summary>
        /// Ignores non-Tpk packages and every state except Completed. GetStoredId runs outside the
        /// lock, and an empty store id leaves the cache untouched. Exceptions are logged here, not
        /// passed back to the PackageManager event.
        /// </summary>
        private void sm_CbProgessChanged(object sender, PackageManagerEventArgs e)
        {
            try
            {
                if (e.PackageType != Tizen.Applications.PackageType.Tpk)
                    return;

                if (e.State == PackageEventState.Completed)
                {
                    FSLogger.DebugC("%s1 installed", e.PackageId);
                    string storeId = "";
                    WebAppCommon.GetInstance().GetStoredId(e.PackageId, ref storeId);

                    FSLogger.DebugC("%s1 - storeId : [%s2]", e.PackageId, storeId);

                    if (String.IsNullOrEmpty(storeId) == false)
                    {
                        lock (autolock)
                        {
                            if (info.ContainsKey(storeId) == false)
                            {
                                info[storeId] = new WebAppSetupInfo();
                            }

                            // Replaces any existing handler but keeps the entry's cached uiData,
                            // action data and needToShow. Unlike WebAppSetupByInstanceID, it
                            // registers the refresh callback without checking HasSetupPreview.
                            info[storeId].handler = new SetupPreviewHandler(storeId, WebAppType.StoreId);
                            info[storeId].handler.SetRefreshCallback( () =>
                            {
                                FSLogger.DebugC("Refresh Callback is called!!!! (%s1)", storeId);
                                WebAppCommon.GetInstance().OnChangedSetupPreivew(storeId);
                            });
                        }
                    }
                }
            }
            catch ( Exception ex)
            {
                FSLogger.Error(ex);
            }
        }
    }
}
