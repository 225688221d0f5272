/*
 * Picks and applies the focused component of the launcher's component tree. SetFocusOnShow tries a
 * fixed sequence of strategies, and each returns true once it has focused something. The
 * strategies read the caller app ID, the JSON app-control data and the Bixby target from the
 * shared Vdb singleton, and SetDefaultFocus is the fallback when none succeeds. Most strategies
 * end in the private SetFocus, which runs the chosen component on the ComponentThreadPool
 * singleton before handing its Node to BPIFactory. During loading, WaitElementUpdate joins worker
 * threads and drains pending updates before DetermineFocus picks the first target from
 * initialFocusID, the static Component.focusComponent or the pool's components.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class AppListManagerST
    {
        /// <summary>
        /// Blocks until the worker threads in the shared static Component.listThread have finished
        /// and pending element updates have drained, then applies UpdateItem to every component in
        /// Component.listUpdateComponent. The list is reset to null at the end, so a second call
        /// before new threads are registered does nothing but that reset.
        /// </summary>
        private void WaitElementUpdate()
        {
            if (Component.listThread != null)
            {
                FSLogger.DebugC("Before WaitAll");
                // Joining inside a lock on the list keeps any other code that locks the same list
                // from changing it while ForEach walks it.
                lock (Component.listThread)
                {
                    Component.listThread.ForEach(action => action.Join());
                }
                FSLogger.DebugC("Before UpdateItem all : " + Component.UpdateCount());
                // This counts polling rounds, not seconds. Each round sleeps 1000 / 100 = 10 ms,
                // so the wait gives up after 100 rounds, about one second.
                int waitSec = 100;
                while (Component.UpdateCount() != 0)
                {
                    FSLogger.DebugC(".");
                    // The check runs before the sleep, so after 100 sleeps the 101st pass logs the
                    // remaining count and leaves. UpdateItem below still runs even when updates
                    // are outstanding.
                    if (waitSec == 0)
                    {
                        FSLogger.ErrorC("TimeOut for waiting Update " + Component.UpdateCount());
                        break;
                    }
                    Thread.Sleep(1000 / 100);
                    waitSec--;
                }
                Component.listUpdateComponent.ForEach(comp => comp.UpdateItem());
            }
            Component.listThread = null;
        }
        /// <summary>
        /// This function is part of the process that determines the focus is as follows. 
        /// The order of the focus is changed
        /// </summary>
        /// <param name="comps"></param>
        /// <returns></returns>
        private Component DetermineFocus(List<Component> comps)
        {
            Component focus = null;
            // When an initial focus ID is set, it is looked up from the root component, and the
            // first match overwrites the static Component.focusComponent, so later readers of that
            // field see it too. No match leaves the previous focusComponent in place.
            if (!string.IsNullOrEmpty(initialFocusID))
            {
                FSLogger.DebugC("initialFocusID : " + initialFocusID);

                List<Component> retList = new List<Component>();
                GetComponents(initialFocusID, ref retList);

                if (!(retList == null || retList.Count <= 0))
                {
                    Component.focusComponent = retList[0];
                }
                FSLogger.DebugC("focusComponent : " + (Component.focusComponent == null ? "null" : Component.focusComponent.ID));
            }

            focus = Component.focusComponent;
            FSLogger.DebugC(".");
            // This is the fallback when no focus component is known: prefer the pool component
            // whose ID is "s/source", otherwise take the first pool component. With comps null or
            // empty the result stays null and LoadApp skips focusing.
            if (focus == null && (comps != null && comps.Count > 0))
            {
                focus = comps.Find(item => item.ID == "s/source");
                if (focus == null)
                {
                    focus = comps[0];
                }
            }
            return focus;
        }

        /// <summary>
        /// Key looked up in the app-control JSON dictionary; its value is the ID of the component
        /// to focus.
        /// </summary>
        private static readonly string COBA_REQUEST_FOCUS_ON = "__COBA_REQUEST_FOCUS_ON__";

        /// <summary>
        /// Holds one component's answer to WantToFocus. The query runs in the constructor, so
        /// building the object is what evaluates the component. A null component leaves ret false
        /// and priority 0, and FocusComponent then ignores it.
        /// </summary>
        private class CheckPriority
        {
            public Component component = null;
            public int priority = 0;
            public bool ret = false;
            public CheckPriority(Component comp)
            {
                component = comp;
                if (comp == null)
                {
                    return;
                }
                FSLogger.DebugC("Before Wait : " + component.ID);
                m_CheckFocus();
            }
            private void m_CheckFocus()
            {
                FSLogger.DebugC(" COMP:" + component.ID);
                // priority is passed by ref, so the component writes its own rank into the field.
                // That rank is only logged and compared later when WantToFocus returns true.
                if (component.WantToFocus(ref priority) == true)
                {
                    ret = true;
                    FSLogger.DebugC("Priority:" + priority + " <- " + component.ID);
                }
            }
        }
        /// <summary>
        /// Returns the component with the highest WantToFocus priority, taken from list or, when
        /// list is null, from all System layer children followed by all App layer children. Only
        /// priorities above 0 can win, and ties keep the earlier entry: with answers 3, 5 and 5 in
        /// that order, the first 5 is returned. If no component wants focus, the result is null.
        /// </summary>
        private Component FocusComponent(List<Component> list)
        {
            int prio = 0;
            Component c = null;

            List<CheckPriority> chk = new List<CheckPriority>();
            if (list != null)
            {
                foreach (var comp in list)
                {
                    chk.Add(new CheckPriority(comp));
                }
            }
            else
            {
                // Order matters for ties: System layer children are checked before App layer
                // children, so an equal priority in the App layer never displaces a System one.
                foreach (var comp in handler?.GetAppListComponent(AppListManager.Type.System)?.ChildAll())
                {
                    chk.Add(new CheckPriority(comp));
                }
                foreach (var comp in handler?.GetAppListComponent(AppListManager.Type.App)?.ChildAll())
                {
                    chk.Add(new CheckPriority(comp));
                }
            }
            foreach (var chk_comp in chk)
            {
                if (chk_comp.ret)
                {
                    FSLogger.DebugC("  min:" + prio + ", item.priority:" + chk_comp.priority + ", ID:" + chk_comp.component.ID);
                    // The strict comparison is what makes the earliest of equal priorities win.
                    if (prio < chk_comp.priority)
                    {
                        c = chk_comp.component;                     // Focus target component changes
                        prio = chk_comp.priority;
                    }
                }
            }
            return c;
        }


        /// <summary>
        /// Set Focus When receive to active timing
        /// </summary>
        public void SetFocusOnShow()
        {
            // Strategies are tried in a fixed order, and the first that returns true ends the
            // search: explicit app-control request, maintained last focus, source-key entry point,
            // multiview key, voice settings command, Bixby target, highest launcher priority, then
            // the source app with no entry-point check. SetDefaultFocus runs only when all of them
            // return false.
            using (new CheckTime("SetFocusOnShow"))
            {
                if (SetFocusOnComponentViaAppControlData())
                {
                    return;
                }
                if (SetFocusOnLastFocus())
                {
                    return;
                }
                // Here the source screen is chosen only when the app-control entry_point asks for
                // it. The call with false near the end skips that check and focuses the source app
                // whenever its layer exists.
                if (SetFocusOnCurrentSource(true))
                {
                    return;
                }
                if (SetFocusOnMultiview())
                {
                    return;
                }
                if (SetFocusOnVoiceCommand())
                {
                    return;
                }
                if (SetFocusOnBixby())
                {
                    return;
                }
                if (SetFocusOnLauncher())
                {
                    return;
                }
                if (SetFocusOnCurrentSource(false))
                {
                    return;
                }

                FSLogger.ErrorC("Set Focus Componet does not exist");
                SetDefaultFocus();
            }
        }

        /// <summary>
        /// Default setted focus
        /// </summary>
        private void SetDefaultFocus()
        {
            FSLogger.DebugC("SetDefaultFocus");

            // Walks the path System layer, its first child, that child's first layer, then that
            // layer's first child, stopping with only a log line at any missing level. The first
            // child and every one of its layers, not just the first, are run on the thread pool
            // before the final preview gets focus.
            if (handler?.GetAppListComponent(AppListManager.Type.System) == null)
            {
                FSLogger.DebugC("SystemLayer is not created yet");
                return;
            }

            List<Component> systemLayerChild = handler?.GetAppListComponent(AppListManager.Type.System)?.ChildAll();
            if (systemLayerChild == null || systemLayerChild.Count <= 0)
            {
                FSLogger.DebugC("systemLayerChild does not exist");
                return;
            }

            Component focusComponent = systemLayerChild[0];
            if (focusComponent == null)
            {
                FSLogger.DebugC("focusComponent is null");
                return;
            }
            Singleton<ComponentThreadPool>.GetInstance().RunComponent(focusComponent);

            List<Component> layerList = focusComponent?.ChildAll();
            if (layerList == null || layerList.Count <= 0)
            {
                FSLogger.DebugC("layerList does not exist");
                return;
            }
            foreach (var item in layerList)
            {
                Singleton<ComponentThreadPool>.GetInstance().RunComponent(item);
            }

            Component preview = layerList[0];
            List<Component> previewComponentList = preview.ChildAll();
            if (previewComponentList == null || previewComponentList.Count <= 0)
            {
                FSLogger.DebugC("previewComponentList does not exist");
                return;
            }

            SetFocus(previewComponentList[0]);

            FSLogger.DebugC("SetFocusOnCurrentSource !!!");
        }

        /// <summary>
        /// the case that a app layer and a preview component via app control data
        /// </summary>
        private bool SetFocusOnComponentViaAppControlData()
        {
            // Without a caller app ID the app-control data is not consulted at all.
            string appId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            if (string.IsNullOrEmpty(appId))
            {
                FSLogger.DebugC("No callerAppID");
                return false;
            }

            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            if (string.IsNullOrEmpty(appControlData))
            {
                return false;
            }

            // The data must be a flat JSON object of string values. A JSON null yields a null
            // dictionary, which returns false here.
            var appControlDataDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);
            if (appControlDataDict == null)
            {
                return false;
            }

            List<Component> list = new List<Component>();
            String componentID;
            if (appControlDataDict.TryGetValue(COBA_REQUEST_FOCUS_ON, out componentID))
            {
                // max = 1 limits the search to the first match. If the ID is not found, the
                // group-tag route below is still tried.
                GetComponents(componentID, ref list, 1);
                if (list.Count != 0)
                {
                    FSLogger.ErrorC("Caller:[" + appId + "] Target:[" + componentID + "]");

                    // This is the component's own SetFocus, not this class's private SetFocus
                    // below.
                    list[0].SetFocus();
                    return true;
                }
            }

            String groupTag;
            if (appControlDataDict.TryGetValue("__COBA_REQUEST_FOCUS_GROUPTAG__", out groupTag))
            {
                PreviewManager previewManager = new PreviewManager();
                String targetComponentID = "";
                // The group tag is mapped to a component ID through a PreviewManager lookup of its
                // "ComponentID" entry. That component's first layer's first child receives focus,
                // and any missing level makes the method return false.
                previewManager.Get(groupTag, "ComponentID", ref targetComponentID);
                list = new List<Component>();
                GetComponents(targetComponentID, ref list);
                if (list.Count != 0)
                {
                    Component source = list[0];
                    var layerList = source.ChildAll();

                    if (layerList?.Count > 0)
                    {
                        var prevList = layerList[0].ChildAll();

                        if (prevList?.Count > 0)
                        {
                            prevList[0].SetFocus();
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// the case that a app layer and a preview component has the lastfocus for maintaining history
        /// </summary>
        private bool SetFocusOnLastFocus()
        {
            Component LastFocusComponent = Singleton<ComponentObserver>.GetInstance().LastFocusedComponent();
            FSLogger.DebugC("LastFocusedComponent ID: " + LastFocusComponent?.ID);
            // The last focused component recorded by ComponentObserver is reused only when it
            // reports that it wants to keep that focus; otherwise the next strategy runs.
            if (LastFocusComponent != null && LastFocusComponent.WantToMaintainLastFocus())
            {
                FSLogger.DebugC("SetFocusOnLastFocus !!!");

                SetFocus(LastFocusComponent);
                return true;
            }
            return false;
        }

        private bool SetFocusOnMultiview()
        {
            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.DebugC("AppControlData: " + appControlData);
            if (appControlData == null || appControlData == "")
            {
                return false;
            }

            var appControlDataDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);
            if (appControlDataDict == null)
            {
                return false;
            }

            // Only an entry_point of exactly "multiview_key" selects this path; a missing key or
            // any other value returns false.
            if (!appControlDataDict.ContainsKey("entry_point") || appControlDataDict["entry_point"] != "multiview_key")
            {
                return false;
            }

            if (handler?.GetAppListComponent(AppListManager.Type.System) == null)
            {
                FSLogger.DebugC("SystemLayer is not created yet");
                return false;
            }

            Component multiScreenApp = handler?.GetAppListComponent(AppListManager.Type.System)?.Child("d/multiscreen");
            // A hidden d/multiscreen app counts as absent.
            if (multiScreenApp == null || !multiScreenApp.Visible)
            {
                FSLogger.DebugC("d/multiscreen does not exist");
                return false;
            }
            Singleton<ComponentThreadPool>.GetInstance().RunComponent(multiScreenApp);

            Component compToBeFocusedOn = multiScreenApp;
            bool exit = false;
            // Scans layers in order and, within each, children in order, taking the first visible
            // child whose WantToFocus returns true. Unlike FocusComponent, the priority value is
            // ignored here, and the exit flag breaks out of both loops. If no child qualifies, the
            // multiscreen app itself gets focus, so once the app is found and visible this method
            // returns true.
            foreach (var layer in multiScreenApp?.ChildAll())
            {
                foreach (var comp in layer?.ChildAll())
                {
                    int priority = 0;
                    if (comp != null && comp.Visible == true && comp.WantToFocus(ref priority) == true)
                    {
                        compToBeFocusedOn = comp;
                        FSLogger.DebugC("found item - " + compToBeFocusedOn.ClassID);
                        exit = true;
                        break;
                    }
                }
                if (exit)
                {
                    break;
                }
            }
            SetFocus(compToBeFocusedOn);
            FSLogger.DebugC(compToBeFocusedOn.ClassID + " - SetFocusOnMultiview !!!");
            return true;
        }

        /// <summary>
        /// [AccessLayer] Focus is now on the preview of access app
        /// </summary>
        private bool SetFocusOnCurrentSource(bool checkEntryPoint)
        {
            FSLogger.DebugC("checkEntryPoint: " + (checkEntryPoint?"T":"F"));

            // With checkEntryPoint true, the app-control entry_point must be "source_key" or
            // "no_sign_popup". With false these checks are skipped and only the tree lookups below
            // decide.
            if (checkEntryPoint)
            {
                string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
                FSLogger.DebugC("AppControlData: " + appControlData);
                if (appControlData == null || appControlData == "")
                {
                    return false;
                }

                var appControlDataDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);
                if (appControlDataDict == null)
                {
                    return false;
                }
                if (!appControlDataDict.ContainsKey("entry_point") ||
                    (
                     appControlDataDict["entry_point"] != "source_key" &&
                     appControlDataDict["entry_point"] != "no_sign_popup")
                   )
                {
                    return false;
                }
            }

            if (handler?.GetAppListComponent(AppListManager.Type.System) == null)
            {
                FSLogger.DebugC("SystemLayer is not created yet");
                return false;
            }

            Component sourceApp = handler?.GetAppListComponent(AppListManager.Type.System)?.Child("s/source");
            if (sourceApp == null)
            {
                FSLogger.DebugC("s/source does not exist");
                return false;
            }
            Singleton<ComponentThreadPool>.GetInstance().RunComponent(sourceApp);

            // The source layer is found by ClassID "s/source.layer" among the source app's
            // children, while the voice path looks up its layer by child ID. A missing layer
            // returns false, but an empty preview list still focuses sourceApp and returns true.
            var previewComponentList = sourceApp?.ChildAll()?.FirstOrDefault(item => item.ClassID == "s/source.layer")?.ChildAll();
            if (previewComponentList == null)
            {
                return false;
            }

            Component compToBeFocusedOn = sourceApp;
            foreach (var item in previewComponentList)
            {
                FSLogger.DebugC("item ID: " + item?.ID);
                int priority = 0;
                // The first preview that wants focus wins, whatever its priority value.
                if (item.WantToFocus(ref priority) == true)
                {
                    compToBeFocusedOn = item;
                    break;
                }
            }
            SetFocus(compToBeFocusedOn);
            FSLogger.DebugC("SetFocusOnCurrentSource !!!");
            return true;
        }
        /// <summary> 
        /// meet the condition that a focus equal to the voice-command
        /// </summary>
        private bool SetFocusOnVoiceCommand()
        {
            string appId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.DebugC("CallerAppId: " + appId);
            // Only the voice app as caller, with entry_point "settings", leads to focusing the
            // first preview of the s/setting layer.
            if (appId != "org.tizen.voice-app")
            {
                return false;
            }

            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.DebugC("AppControlData: " + appControlData);
            if (appControlData == null || appControlData == "")
            {
                return false;
            }
            var appControlDataDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);
            if (appControlDataDict == null)
            {
                return false;
            }
            if (!appControlDataDict.ContainsKey("entry_point") || appControlDataDict["entry_point"] != "settings")
            {
                return false;
            }

            Component settingsApp = handler?.GetAppListComponent(AppListManager.Type.System)?.Child("s/setting");
            if (settingsApp == null)
            {
                FSLogger.DebugC("s/setting does not exist");
                return false;
            }

            var previewComponentList = settingsApp?.Child("s/setting.layer")?.ChildAll();
            if (previewComponentList == null || previewComponentList.Count <= 0)
            {
                return false;
            }

            // An empty layer list is rejected above, so this index always has an element.
            Component compToBeFocusedOn = previewComponentList[0]; // 0 - Voice recognition
            SetFocus(compToBeFocusedOn);
            FSLogger.DebugC("SetFocusOnVoiceCommand !!!");

            return true;
        }

        private bool SetFocusOnBixby()
        {
            string appId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.DebugC("CallerAppId: " + appId);
            // Either of the two caller IDs enables this path. The target is the System layer child
            // named by the BixbySetFocusCompID value in Vdb.
            if ((appId != "org.tizen.voice-client") &&
                (appId != "org.example.bixby_client_emulator"))
            {
                return false;
            }

            string compID = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.BixbySetFocusCompID);
            FSLogger.DebugC("SetFocusCompID: " + compID);
            if (compID == null || compID == "")
            {
                return false;
            }

            Component compToBeFocusedOn = handler?.GetAppListComponent(AppListManager.Type.System)?.Child(compID);
            if (compToBeFocusedOn == null)
            {
                FSLogger.DebugC(compID + " does not exist");
                return false;
            }

            SetFocus(compToBeFocusedOn);
            // Clearing the stored ID after focusing means a later SetFocusOnShow finds it empty
            // and skips this path until a new ID is set.
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.BixbySetFocusCompID, "");
            FSLogger.DebugC("SetFocusOnBixby !!!");
            return true;
        }

        private bool SetFocusOnLauncher()
        {
            // Both layers must exist because FocusComponent(null) walks the children of each.
            if (handler?.GetAppListComponent(AppListManager.Type.System) == null || 
                handler?.GetAppListComponent(AppListManager.Type.App) == null)
            {
                FSLogger.ErrorC("componentSystemLayer and compoenntAppLayer are null");
                return false;
            }

            bool ret = false;
            using (new CheckTime("SetFocusOnLauncher"))
            {
                var componentToBeFocusedOn = FocusComponent(null);

                if (componentToBeFocusedOn != null)
                {
                    SetFocus(componentToBeFocusedOn);
                    FSLogger.DebugC("SetFocusOnLauncher !!!");
                    ret = true;
                }
            }
            return ret;
        }
        /// <summary>
        /// Runs the component on the thread pool, then passes its Node to BPIFactory's SetFocus.
        /// Every strategy above except the app-control request path ends in these two steps.
        /// </summary>
        private void SetFocus(Component component)
        {
            Singleton<ComponentThreadPool>.GetInstance().RunComponent(component);

            FSLogger.DebugC(
                            "SetFocus : " + (component.Node == null ? "null" : component.Node.ToString()) +
                            ", ID:" + component.ID);

            BPIFactory.GetInstance().SetFocus(component.Node);
        }
    }
}
