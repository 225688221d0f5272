/*
 * Implements IAppListHandler without component objects: each list operation is forwarded to the
 * shared LauncherListManager instance, keyed by the launcher type given to the constructor.
 * Several interface members do little here: SetAppListComponent does nothing, GetAppListComponent
 * logs and returns null, InsertComponent returns null and AddComponent returns true. Reset and
 * visible counting act only on the Eden profile. Moving an item also sets a Vdb flag marking the
 * app layer as changed.
 */
using System;
using System.Collections.Generic;
using static Tizen.Applications.PackageManager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class LauncherLayerHandler : IAppListHandler
    {
        /// <summary>
        /// Key passed to every LauncherListManager call, so each instance works on a single
        /// launcher's list.
        /// </summary>
        string launcherType = "";
        public LauncherLayerHandler(string launcherType)
        {
            this.launcherType = launcherType;
            FSLogger.ErrorC("launcherType: %s1", launcherType);
        }

        public bool AddComponent(string id, bool move, object userdata = null)
        {
            // Duplicate handling is left to the manager; the true result does not report whether
            // the add took effect.
            Singleton<LauncherListManager>.GetInstance().Add(launcherType, id, move, userdata);
            return true;
        }

        public bool CheckComponent(string id)
        {
            return Singleton<LauncherListManager>.GetInstance().IsExist(launcherType, id);
        }

        public List<string> Components()
        {
            return Singleton<LauncherListManager>.GetInstance().GetCurrentList(launcherType);
        }

        public Component GetAppListComponent(AppListManager.Type type)
        {
            FSLogger.ErrorC("%s1 is not supported component type", type.GetEnumName());
            return null;
        }

        public Component InsertComponent(string previous, string id, bool move, object userdata)
        {
            // move and userdata are not forwarded, and there is no Component to return.
            Singleton<LauncherListManager>.GetInstance().Insert(launcherType, previous, id);
            return null;
        }

        public void LauncherReset()
        {
            // On other profiles a reset leaves the launcher list untouched.
            if (FSSystemProperty.IsEdenProfile)
            {
                Singleton<LauncherListManager>.GetInstance().ClearLauncherList(launcherType);
            }
        }

        public string MoveComponent(int from, int to)
        {
            string id = Singleton<LauncherListManager>.GetInstance().Move(launcherType, from, to);

            // The flag is set after every move, whether or not the manager returned an ID.
            Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
            return id;
        }

        public void RemoveComponent(string id)
        {
            Singleton<LauncherListManager>.GetInstance().Remove(launcherType, id);
        }


        public void RenameComponent(string oldname, string newname)
        {
            Singleton<LauncherListManager>.GetInstance().Rename(launcherType, oldname, newname);
        }

        public void SetAppListComponent(Component componentFirstScreen)
        {
        }

        public int VisibleChildCount(AppListManager.Type type)
        {
            // Counts are served only on the Eden profile; on any other profile the result is 0.
            if (FSSystemProperty.IsEdenProfile == false)
            {
                FSLogger.ErrorC("Do Not Use for other profile");
                return 0;
            }
            var count = Singleton<LauncherListManager>.GetInstance().GetCurrentList(launcherType).Count;

            int adCount = 0;
            switch (type)
            {
                case AppListManager.Type.All:
                    List<Component> results = new List<Component>();
                    // For All, the first component found for the ad layer class adds its visible
                    // children. With 6 list entries and 2 visible ads the result is 8; with no ad
                    // layer it is 6. App returns the list size alone, without checking visibility,
                    // and System gives 0.
                    AppListManager.GetInstance().GetComponents("d/launcher.ad.layer", ref results);
                    if(results.Count != 0)
                    {
                        adCount = results[0].VisibleChildCount();
                    }
                    FSLogger.DebugC("VisibleChildCount: [AdLayer:%d1|AppLayer:%d2]", adCount, count);
                    return count + adCount;
                case AppListManager.Type.App: return count;
            }

            return 0;
        }

        public void NotifyComponent()
        {
            // Launcher settings are refreshed only while a launcher named Media exists; otherwise
            // the call only logs.
            if (Singleton<LauncherListManager>.GetInstance().IsLauncherExist("Media"))
            {
                Singleton<LauncherVconfManager>.GetInstance().UpdateLauncherVconf();
            }
            else
            {
                FSLogger.DebugC("Media Launcher is not exist. No need to update launcher vconf");
            }
        }
    }
}
