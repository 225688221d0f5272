/*
 * Keeps a web-app launcher element's UI JSON in step with lock state, install progress and preview
 * settings. When given JSON, the constructor registers the element with WebAppCommon and
 * AppSyncManager inside an FSEventManager callback and starts sync, and the finalizer undoes both
 * registrations. OnProgress stores progress values in fields and asks the parent component to
 * refresh, and Update folds those fields into the rebuilt JSON. OnWASIconUpdated merges the title
 * and icons from FSWebApp into UIJson and writes them back to PreviewManager, which Update reads
 * from later.
 */
using System;
using Newtonsoft.Json;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;


namespace Tizen.TV.Service.CoBA.Core
{
    internal class WebAppElement : Element, IChangedWebAppListener, IAppSync
    {
        /// <summary>
        /// Last deserialized form of UIJson. It stays null until Update or OnWASIconUpdated runs,
        /// and WebAppTitle uses that null to decide where the title comes from.
        /// </summary>
        private ElementData elementData;
        private string storeId;

        /// <summary>
        /// These fields hold the latest values from OnProgress until the next Update copies them
        /// into extension; the defaults mean no progress is shown.
        /// </summary>
        private bool dim = false;
        private int percent = 0;
        private string progress_image = "";

        public WebAppElement(Entity component, string json, string storedId) : base(component, json)
        {
            storeId = storedId;
            // With empty json nothing is registered, and the finalizer tests UIJson the same way
            // before unregistering.
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            // WebAppCommon is keyed by the parent's InstanceID, while AppSyncManager is keyed by
            // storeId; SyncStart runs only after this element's listener is registered.
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>( o =>
            {
                Singleton<WebAppCommon>.GetInstance().RegisterListenerByStoreId(this.Parent.InstanceID, this);
                Singleton<AppSyncManager>.GetInstance().RegisterAppSyncListener(storeId, this);
                Singleton<AppSyncManager>.GetInstance().SyncStart();
            }));
        }

        ~WebAppElement()
        {
            if (string.IsNullOrEmpty(UIJson))
            {
                return;
            }
            Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(this.Parent.InstanceID, this);
            Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(storeId, this);
        }

        /// <summary>
        /// Update(강제 갱신)
        /// </summary>
        public override void Update()
        {
            using (var ct = new CheckTime($"CT:Update:{Parent.ID}", nameof(Update)))
            {
                FSLogger.DebugC($"UIJson: %s1", UIJson);

                try
                {
                    if (!string.IsNullOrEmpty(UIJson))
                    {
                        // Each call rebuilds from the serialized UIJson, so in-memory edits to
                        // elementData survive only if they were serialized back.
                        elementData = JsonConvert.DeserializeObject<ElementData>(UIJson);

                        // The lock state is looked up by the stored_id found in the JSON, not by
                        // the storeId field.
                        elementData.extension.is_lock = Singleton<WebAppCommon>.GetInstance().LockStatus(elementData.stored_id);

                        elementData.extension.dim = dim;
                        elementData.extension.percent = percent;
                        elementData.extension.progress_image = progress_image;

                        elementData.type = "WebAppLauncher";

                        string fixed_position_str = "";
                        string focused_icon_str = "";
                        string unfocused_icon_str = "";
                        PreviewManager manager = new PreviewManager();
                        // Preview values are read by the storeId field. Each string starts as ""
                        // and is passed by ref.
                        manager.Get(storeId, "fixed_position", ref fixed_position_str);
                        manager.Get(storeId, "focused_icon", ref focused_icon_str);
                        manager.Get(storeId, "unfocused_icon", ref unfocused_icon_str);
                        // Only the exact, case-sensitive text "true" sets the flag; "True", "1" or
                        // "" all give false.
                        if (string.Equals(fixed_position_str, "true"))
                        {
                            elementData.fixed_position = true;
                        }
                        else
                        {
                            elementData.fixed_position = false;
                        }

                        // The icons are copied as read, so an empty preview value replaces
                        // whatever icon the JSON held.
                        elementData.focused_icon = focused_icon_str;
                        elementData.unfocused_icon = unfocused_icon_str;
                    }
                    else
                    {
                        FSLogger.DebugC($"UIJson is null");

                        // A default ElementData is created, titled with Parent.ID, with
                        // default_focus true and select_loading_time 20. Serializing it below
                        // makes UIJson non-empty afterwards.
                        this.elementData = new ElementData();
                        this.elementData.title = Parent.ID;
                    }

                    UIJson = JsonConvert.SerializeObject(elementData);

                    FSLogger.DebugC($"===> UIJson:%s1", UIJson);
                }
                catch (Exception e)
                {
                    // Exceptions are logged and swallowed. A failure before serialization leaves
                    // UIJson unchanged.
                    FSLogger.Exception(e);
                }
            }
        }

        public void OnChangedUSBApp(string storedId, bool isExist)
        {
        }

        public void OnChangedLockApp(string storedId, bool islocked)
        {
        }

        public void OnChangedSetupPreview(string storeId)
        {
        }

        public void OnProgress(bool dim, int percent, string progress_image)
        {
            FSLogger.DebugC($"Parent.InstanceID:%s1 / dim:%s2 / percent:%d1 / progress_img:%s3", Parent?.InstanceID, dim ? "T": "F" , percent, progress_image);

            this.dim = dim;
            this.percent = percent;
            this.progress_image = progress_image;

            // The new values reach UIJson only when Update next rebuilds it; this call only asks
            // the parent to refresh.
            OnDataChange();
        }

        public void OnInstallcomplete()
        {
            FSLogger.DebugC($"InstallComplete : %s1", storeId);
        }

        public void OnWASIconUpdated()
        {
            FSLogger.DebugC($"WAS Icon Update (%s1)", storeId);
            try
            {
                FSLogger.DebugC($"UIJson:%s1", this.UIJson);

                if(string.IsNullOrEmpty(this.UIJson))
                {
                    FSLogger.ErrorC($"UIJson is null");
                    return;
                }

                // This call provides the app's name and its focused and unfocused icon paths for
                // storeId.
                FSWebApp.AddToHome(storeId,
                    out string pkgName, out string iconPathFocus, out string iconPathUnFocus, out string level);

                FSLogger.DebugC($"iconPathFocus:%s1", iconPathFocus);
                FSLogger.DebugC($"iconPathUnFocus:%s1", iconPathUnFocus);

                elementData = JsonConvert.DeserializeObject<ElementData>(this.UIJson);

                // A mismatch is only logged; the storeId field then overwrites stored_id.
                if(elementData.stored_id != storeId)
                {
                    FSLogger.ErrorC($"stored_id is different.");
                }

                elementData.stored_id = storeId;
                // An empty result keeps the old value. For example, if pkgName is "" and the title
                // was "X", the title stays "X".
                elementData.title = (pkgName != "") ? pkgName : elementData.title;
                elementData.unfocused_icon = (iconPathUnFocus != "") ? iconPathUnFocus : elementData.unfocused_icon;
                elementData.focused_icon = (iconPathFocus != "") ? iconPathFocus : elementData.focused_icon;

                this.UIJson = JsonConvert.SerializeObject(elementData);

                FSLogger.DebugC($"elementData.focused_icon:%s1", elementData.focused_icon);
                FSLogger.DebugC($"elementData.unfocused_icon:%s1", elementData.unfocused_icon);

                PreviewManager manager = new PreviewManager();
                // These values are saved to PreviewManager so that a later Update, which reloads
                // the icons from it, keeps the same icons.
                manager.Set(elementData.stored_id, "title", elementData.title, true);
                manager.Set(elementData.stored_id, "focused_icon", elementData.focused_icon, true);
                manager.Set(elementData.stored_id, "unfocused_icon", elementData.unfocused_icon, true);

                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(
                    (FSEventManager.Object obj) =>
                    {
                        if (this.Parent is Component comp)
                        {
                            // The element is made visible only once it has a focused icon.
                            // Otherwise Visible keeps its current value, and the parent is
                            // refreshed either way.
                            if (!string.IsNullOrEmpty(elementData.focused_icon))
                            {
                                comp.Visible = true;
                            }
                            comp.UpdateAll();
                        }
                    }
                ));
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// The refresh is queued through FSEventManager instead of being called directly. It does
        /// nothing when Parent is not a Component.
        /// </summary>
        private void OnDataChange()
        {
            FSLogger.DebugC($"OnDataChange");
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(
                (FSEventManager.Object obj) =>
                {
                    (this.Parent as Component)?.UpdateAll();
                }
            ));
        }

        /// <summary>
        /// Before any Update, the title comes from PreviewManager by storeId. After that, it comes
        /// from the parsed JSON.
        /// </summary>
        public string WebAppTitle()
        {
            if (this.elementData == null)
            {
                string title = "";

                PreviewManager.GetInstance().Get(storeId, "title", ref title);

                return title;
            }
            else
            {
                return this.elementData?.title;
            }
        }

        /// <summary>
        /// Newtonsoft maps these public fields to JSON keys by name, so renaming a field changes
        /// the JSON format.
        /// </summary>
        private class ElementData
        {
            public string stored_id = null;
            public string title = null;
            public string focused_icon = null;
            public string unfocused_icon = null;
            public string type = null;
            public Boolean fixed_position = false;
            public Boolean default_focus = true;
            public int select_loading_time = 20;
            public ElementExtensionData extension = new ElementExtensionData();
        }

        /// <summary>
        /// Serialized as the nested extension object. Update overwrites every field here on each
        /// rebuild.
        /// </summary>
        private class ElementExtensionData
        {
            public Boolean is_lock = false;

            public bool dim = false;
            public int percent = 0;
            public string progress_image = "";
        }
    }
}
