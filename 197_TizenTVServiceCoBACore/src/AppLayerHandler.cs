/*
 * Implements IAppListHandler by holding a system-layer and an app-layer component found under a
 * first-screen component, and forwarding list operations to the app layer. SetAppListComponent
 * must run first, because every other method reads the two fields it fills. Several methods treat
 * a null app layer as empty, while AddComponent and MoveComponent use it directly. Adds and
 * inserts throw when the app layer already reports the ID. LauncherReset removes web apps, the
 * browser and the TV Plus entry, then restores a live TV entry when the device has a tuner but no
 * live TV component remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using static Tizen.Applications.PackageManager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Manages applications and system components.
    /// </summary>
    internal class AppLayerHandler : IAppListHandler
    {
        /// <summary>
        /// Both layers stay null until SetAppListComponent looks them up; the counting and lookup
        /// methods below treat null as an empty layer.
        /// </summary>
        internal ComponentSystemLayerBase componentSystemLayer = null;
        internal ComponentAppLayerBase componentAppLayer = null;

        /// <summary>
        /// Looks up both layers as children of the given component by their class IDs, replacing
        /// any layers stored earlier.
        /// </summary>
        public void SetAppListComponent(Component componentFirstScreen)
        {
            componentSystemLayer = (ComponentSystemLayerBase)componentFirstScreen.Child(ComponentSystemLayerBase.CLASS_ID);
            componentAppLayer = (ComponentAppLayerBase)componentFirstScreen.Child(ComponentAppLayerBase.CLASS_ID);
        }

        public Component GetAppListComponent(AppListManager.Type type)
        {
            // Only App and System map to a layer; All and any other value is logged and gives
            // null.
            switch (type) {
                case AppListManager.Type.App: return componentAppLayer;
                case AppListManager.Type.System: return componentSystemLayer;
                default:
                    FSLogger.ErrorC("%s1 is not supported component type", type.GetEnumName());
                    return null;
            }
        }

        public bool AddComponent(string id, bool move, object userdata = null)
        {
            // The existence check runs before the add, so a duplicate ID raises an exception
            // instead of reaching the layer; otherwise the layer's own result is returned
            // unchanged.
            if (componentAppLayer.GetComponents(id, null, 9999))
            {
                throw new Exception("ID(" + id + ") is already existed in AppList");
            }

            return componentAppLayer.AddComponent(id, move, userdata);
        }

        public Component InsertComponent(string previous, string id, bool move, object userdata)
        {
            // Unlike AddComponent, a missing app layer yields null here rather than an exception.
            if (componentAppLayer == null)
                return null;

            if (componentAppLayer.GetComponents(id, null, 9999))
            {
                throw new Exception("ID(" + id + ") is already existed in AppList");
            }

            // previous and move are passed through unchanged, so the layer alone decides where the
            // new component goes.
            var ret = componentAppLayer.InsertComponent(previous, id, move, userdata);

            return ret;
        }

        public void RemoveComponent(string id)
        {
            FSLogger.DebugC("RemoveComponent [%s1]", id);
            componentAppLayer?.RemoveComponent(id);
        }

        public void RenameComponent(string oldname, string newname)
        {
            componentAppLayer?.RenameComponent(oldname, newname);
        }

        public string MoveComponent(int from, int to)
        {
            List<Component> listComponent = componentAppLayer.ChildAll();
            if (listComponent == null)
            {
                throw new Exception("componentAppLayer.Components() should not be null in MoveComponent");
            }

            // The ID is read before the move, so it names the component that was at index from. An
            // index past the end leaves it null, but the move is still requested. With 3 children,
            // from 1 returns the second child's ID and from 5 returns null.
            string id = null;
            if (from < listComponent.Count)
            {
                id = listComponent[from].ID;
            }
            
            FSLogger.DebugC("MoveComponent from:%d1, to:%d2, id:%s1", from, to, id);
            componentAppLayer.MoveComponent(from, to);
            return id;
        }

        public bool CheckComponent(string id)
        {
            FSLogger.DebugC("CheckComponent : %s1", id);

            if (componentAppLayer == null)
                return false;

            var item = componentAppLayer.Child(id);

            bool ret = (item != null) ? true : false;
            FSLogger.DebugC("CheckComponent : %s1 ret:%s2", id, ret? "T" : "F");
            return ret;
        }

        public List<string> Components()
        {
            // Returns an empty list, never null, when no app layer is set; IDs follow the order
            // ChildAll gives.
            List<string> listRet = new List<string>() { };
            if(componentAppLayer != null)
            {
                foreach (Component component in componentAppLayer.ChildAll())
                {
                    listRet.Add(component.ID);
                }
            }
            return listRet;
        }
        
        public int VisibleChildCount(AppListManager.Type type)
        {
            // A missing layer counts as zero. With 5 visible apps and 2 visible system items, All
            // gives 7, App gives 5, System gives 2 and any other type gives 0.
            int appLayer = componentAppLayer?.VisibleChildCount() ?? 0;
            int sysLayer = componentSystemLayer?.VisibleChildCount() ?? 0;
            FSLogger.DebugC("VisibleChildCount: [SystemLayer:%d1|AppLayer:%d2]", sysLayer, appLayer);
            switch (type) {
                case AppListManager.Type.All: return appLayer + sysLayer ;
                case AppListManager.Type.App: return appLayer;
                case AppListManager.Type.System: return sysLayer;
            }

            return 0;
        }

        // <summary>
        // Method to replace reset launcher
        // </summary>
        public void LauncherReset()
        {
            using (new CheckTime("LauncherReset"))
            {
                /// Remove all web apps, the browser and the TV Plus entry from the app layer
                if (componentAppLayer != null)
                {
                    FSLogger.DebugC("Delete all webapps.");
                    // IDs are gathered first and removed in a second loop, so no removal happens
                    // while ChildAll is being enumerated.
                    List<string> webApp = new List<string>();
                    foreach (Component comp in componentAppLayer.ChildAll())
                    {
                        if ((comp.ClassID == "d/webapp") || (comp.ClassID == "org.tizen.browser") || (comp.ID == "s/livetv@TVPLUS"))
                        {
                            webApp.Add(comp.ID);
                        }
                    }
                    foreach (string id in webApp)
                    {
                        FSLogger.DebugC("RemoveComponent [%s1]", id);
                        componentAppLayer.RemoveComponent(id);
                        // Removing the browser also sets the stored URL setting to an empty
                        // string.
                        if (id == "org.tizen.browser")
                        {
                            FSLogger.DebugC("Change for empty value");
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CONFIG_URL, "");
                        }
                    }
                    // After the removals, a live TV entry (any ClassID starting with s/livetv) is
                    // restored only when the device reports a tuner. s/livetv@RF is inserted
                    // without moving, through InsertComponent, so that method's duplicate-ID check
                    // still applies.
                    if (componentAppLayer.ChildAll().Find(x => x.ClassID != null && x.ClassID.StartsWith("s/livetv")) == null && FSSystemProperty.NumberOfTuner != 0)
                    {
                        string ID_LIVETV_RADIO = "s/livetv@RF";
                        FSLogger.DebugC("[No LiveTV Component] Add %s1 to show Setup TV.", ID_LIVETV_RADIO);
                        InsertComponent(null, ID_LIVETV_RADIO, false, null);
                    }
                }
            }
        }

        /// <summary>
        /// There is no work to do here for the app layer; LauncherLayerHandler uses this hook to
        /// refresh launcher settings.
        /// </summary>
        public void NotifyComponent()
        {
        }
    }
}
