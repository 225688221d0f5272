/*
 * Keeps one setup-preview record per web app instance id in a single shared, lock-guarded map.
 * WebAppSetupByInstanceID must run first: it creates the handler for an id and says whether a
 * preview should show. WebAppSetupPreviewData then builds the display fields and, when a button
 * text exists, stores the button action, which WebAppSetupActionData later returns. Records are
 * never removed, so the first registration of an id fixes its handler and store type.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Components.Hotel.TopBanner;

/**
 * FMS__BEGIN
 * @system_coba_hotel_app
 * @description Webapp Setup component
 * FMS__END
 * */
namespace Tizen.Tv.App.CoBA.Components.Hotel.Setup
{
    /**
     * FMS__BEGIN
     * @ingroup CoBA_Hotel
     * @brief WebApp Setup
     * FMS__END
     * */
    internal class WebAppSetup : Singleton<WebAppSetup>
    {
        /// <summary>
        /// Maps each instance id to its handler and the last preview and action values fetched from
        /// it. It is only accessed while autolock is held.
        /// </summary>
        private Dictionary<string, WebAppSetupInfo> info = new Dictionary<string, WebAppSetupInfo>();
        private readonly object autolock = new object();

        /// <summary>
        /// Cached state for one instance. The action fields are filled only when the UI data had a
        /// non-empty button text.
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
        /// Tells the handler whether the instance id refers to a store id or an app id.
        /// </summary>
        public enum WebAppType {
            StoreId = 0,
            AppId
        }

        /// <summary>
        /// Only answers for instances already registered by WebAppSetupByInstanceID; unknown ids
        /// and ids whose handler is null give false. The stored flag is recomputed on every call.
        /// </summary>
        public bool NeedToShowSetupPreviewByInstanceId(string instanceId)
        {
            // The same lock as registration, so this check can't interleave with a new entry being
            // created for the same id.
            lock(autolock) {
                if (info.ContainsKey(instanceId) && info[instanceId].handler != null) {
                    info[instanceId].needToShow = info[instanceId].handler.NeedToShowSetupPreview();
                    if (info[instanceId].needToShow) {
                        FSLogger.Debug("instanceId:" + instanceId + " true");
                        return true;
                    } else {
                        FSLogger.Debug("instanceId:" + instanceId + " false");
                        return false;
                    }
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Registers the id on first call and reports whether its preview should show. An empty id
        /// gives false. A known id never gets a new handler; the result is recomputed from the
        /// existing one, or is false if it has no setup preview.
        /// </summary>
        public bool WebAppSetupByInstanceID(string instanceId, WebAppType type)
        {
            if(string.IsNullOrEmpty(instanceId)) {
                return false;
            }
            FSLogger.Debug("SetupPreviewHandler:" + instanceId);
            lock(autolock) {
                if (info.ContainsKey(instanceId)) {
                    // Already App Instanced is running
                    FSLogger.Debug("contains key");
                    if (info[instanceId].handler != null && info[instanceId].handler.HasSetupPreview) {
                        info[instanceId].needToShow = info[instanceId].handler.NeedToShowSetupPreview();
                        FSLogger.Debug($"showSetupPreivew:{info[instanceId].needToShow}");
                        return info[instanceId].needToShow;
                    }
                    // The id stays registered even without a preview, so every later call returns
                    // false here without creating a new handler.
                    return false;
                }

                FSLogger.Debug("Add Info");
                // The entry is stored before HasSetupPreview is checked, so ids without a preview
                // are remembered too.
                info[instanceId] = new WebAppSetupInfo();
                info[instanceId].handler = new SetupPreviewHandler(instanceId, type);

                FSLogger.Debug($"InstanceID:{instanceId}, HasSetuppreview:{info[instanceId].handler.HasSetupPreview}");
                if (!info[instanceId].handler.HasSetupPreview) {
                    return false;
                }

                info[instanceId].needToShow = info[instanceId].handler.NeedToShowSetupPreview();
                FSLogger.Debug($"needToShowSetupPreivew:{info[instanceId].needToShow}");

                return info[instanceId].needToShow;
            }
        }

        /// <summary>
        /// Gives the preview fields for a registered id. It returns title and subtitle (either may
        /// be null), btn_text and bg_icon only when non-empty, or null on failure.
        /// </summary>
        public Dictionary<string, string> WebAppSetupPreviewData(string instanceId)
        {
            lock(autolock) {
                FSLogger.Debug("instanceId:" + instanceId);
                if(string.IsNullOrEmpty(instanceId)) {
                    FSLogger.Debug("instanceId is null");
                    return null;
                }

                if (info.ContainsKey(instanceId)) {
                    try {
                        // The handler's UI data is stored in the entry; WebAppSetupActionData
                        // later checks it for a BUTTON_TEXT key.
                        info[instanceId].handler.UIData(out info[instanceId].uiData);

                        // Thrown so that missing UI data goes through the same catch as handler
                        // errors and produces a null result.
                        if(info[instanceId].uiData == null) {
                            throw new Exception("dll uidata is null!!");
                        }

                        string title;
                        // TryGetValue leaves the variable null for a missing key. Dictionary
                        // accepts null values, so the title and subtitle entries are always added.
                        info[instanceId].uiData.TryGetValue("TITLE", out title);
                        string subTitle;
                        info[instanceId].uiData.TryGetValue("SUBTITLE", out subTitle);
                        string btnText;
                        info[instanceId].uiData.TryGetValue("BUTTON_TEXT", out btnText);
                        string IconPath;
                        info[instanceId].uiData.TryGetValue("ICON_PATH", out IconPath);

                        FSLogger.Debug("TITLE     : " + title);
                        FSLogger.Debug("SUBTITLE  : " + subTitle);
                        FSLogger.Debug("BUTTON_TEXT  : " + btnText);
                        FSLogger.Debug("ICON_PATH  : " + IconPath);

                        Dictionary<string, string> data = new Dictionary<string, string>();
                        data.Add("title", title);
                        data.Add("subtitle", subTitle);
                        if (!string.IsNullOrEmpty(btnText)) {
                            // Action data is fetched only when there is a button. It is cached
                            // here for WebAppSetupActionData, which therefore depends on this
                            // method having run for the id.
                            info[instanceId].handler.ActionData(out info[instanceId].actionType, out info[instanceId].application, out info[instanceId].payload);
                            data.Add("btn_text", btnText);
                        }
                        if (!string.IsNullOrEmpty(IconPath)) {
                            data.Add("bg_icon", IconPath);
                        }
                        return data;
                    } catch (Exception e) {
                        FSLogger.Debug($"Exception :{e}");
                        return null;
                    }
                }
                // Unregistered ids give null.
                return null;
            }
        }

        /// <summary>
        /// Returns the action cached by WebAppSetupPreviewData. The defaults are empty strings and
        /// a null payload when the id is empty, unknown, or its UI data has no BUTTON_TEXT key.
        /// </summary>
        public void WebAppSetupActionData(string instanceId, out string actionType, out string application, out Dictionary<string, string> payload)
        {
            actionType = "";
            application = "";
            payload = null;
            if(string.IsNullOrEmpty(instanceId)) {
                return;
            }

            lock(autolock) {
                if (info.ContainsKey(instanceId)) {
                    if(info[instanceId].uiData == null || !info[instanceId].uiData.ContainsKey("BUTTON_TEXT")) {
                        return;
                    }

                    actionType = info[instanceId].actionType;
                    application = info[instanceId].application;
                    payload = info[instanceId].payload;
                    FSLogger.Debug($"actionType:{actionType}, application:{application}, payload:{payload}");
                }
            }
        }
    }
}
