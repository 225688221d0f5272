using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    /// <summary>One app of the apps rows: store id, title and its icon files.</summary>
    public class AppsData
    {
        public string storeId;
        public string title;
        public string acceleratorIcon;
        public string normalIcon;
        public string focusedIcon;
    }

    /// <summary>
    /// The recommended apps by store id, and the tiles that show them (told on an update).
    /// </summary>
    public class AppsRecommendManager : Singleton<AppsRecommendManager>
    {
        readonly Dictionary<string, AppsData> apps = new Dictionary<string, AppsData>();
        readonly Dictionary<string, List<IAppUpdate>> listeners = new Dictionary<string, List<IAppUpdate>>();

        private AppsRecommendManager()
        {
        }

        public AppsData AppsDataById(string storeId)
        {
            lock (apps)
            {
                return storeId != null && apps.TryGetValue(storeId, out var data) ? data : null;
            }
        }

        public void RegisterAppUpdateListner(string storeId, IAppUpdate listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(storeId, out var list))
                {
                    listeners[storeId] = list = new List<IAppUpdate>();
                }
                list.Add(listener);
            }
        }

        public void UnRegisterAppUpdateListener(string storeId, IAppUpdate listener)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(storeId, out var list))
                {
                    list.Remove(listener);
                }
            }
        }

        /// <summary>Forgets the recommended apps (and tells their tiles when notify).</summary>
        public void ClearAllCache(bool notify)
        {
            lock (apps)
            {
                apps.Clear();
            }
            if (notify)
            {
                NotifiyUpdate(AppsType.RecommendDataUpdate);
            }
        }

        /// <summary>Tells every tile of a recommended app that its data changed.</summary>
        public void NotifiyUpdate(AppsType type)
        {
            FSLogger.DebugC("NotifiyUpdate %s1", type.ToString());
            List<IAppUpdate> all = new List<IAppUpdate>();
            lock (listeners)
            {
                foreach (var list in listeners.Values)
                {
                    all.AddRange(list);
                }
            }
            foreach (var listener in all)
            {
                listener.OnUpdateApp();
            }
        }
    }

    /// <summary>The recently used apps of the apps rows.</summary>
    public class AppsRecentManager : Singleton<AppsRecentManager>
    {
        readonly List<AppsData> recent = new List<AppsData>();

        private AppsRecentManager()
        {
        }

        public void ClearAllCache(bool notify)
        {
            lock (recent)
            {
                recent.Clear();
            }
            FSLogger.DebugC("AppsRecentManager ClearAllCache notify:%s1", notify ? "T" : "F");
        }
    }

    /// <summary>Values of Vdb.IntegerKey.TriggerSmartHubReset (197's AppLayerCache sets 1 and 0).</summary>
    public enum TriggerSmartHubReset
    {
        OFF = 0,
        ON = 1,
    }
}
