using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.ContentSharing.Provider
{
    /// <summary>
    /// What the framework gives a provider instance: its folders (Basic), the framework's events
    /// (Event), the id of the request it serves (Request) and values it keeps for contents (Cache).
    /// </summary>
    public sealed class ProviderHelper
    {
        public BasicHelper Basic { get; } = new BasicHelper();
        public EventHelper Event { get; } = new EventHelper();
        public RequestHelper Request { get; } = new RequestHelper();
        public CacheHelper Cache { get; } = new CacheHelper();

        /// <summary>
        /// The folders of a provider, under the framework's data folder (which a factory reset
        /// wipes): data/&lt;provider id&gt;/ and cache/&lt;provider id&gt;/&lt;client package&gt;/&lt;client cache path&gt;/.
        /// </summary>
        public sealed class BasicHelper
        {
            /// <summary>The provider's own folder (made here); false when it cannot be made.</summary>
            public bool GetDataPath(string contentProviderID, out string dataPath)
            {
                dataPath = null;
                try
                {
                    string path = Path.Combine(CoSS.DataPath, "data", contentProviderID) + "/";
                    Directory.CreateDirectory(path);
                    dataPath = path;
                    return true;
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Exception: {e}");
                    return false;
                }
            }

            /// <summary>
            /// The folder where the provider keeps what it fetches for this client (subFolder below it,
            /// when given), and the free space there.
            /// </summary>
            public bool GetLocalCacheInfo(string contentProviderID, UserConfigurationInfo userConfigurationInfo, out string localPath, out long capacity, string subFolder)
            {
                string path = Path.Combine(CoSS.DataPath, "cache", contentProviderID);
                foreach (var part in new[] { userConfigurationInfo?.PackageName, userConfigurationInfo?.CachePath, subFolder })
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        path = Path.Combine(path, part);
                    }
                }
                localPath = path;
                capacity = 0;
                try
                {
                    Directory.CreateDirectory(CoSS.DataPath);
                    capacity = new DriveInfo(CoSS.DataPath).AvailableFreeSpace;
                    return true;
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Exception: {e}");
                    return false;
                }
            }
        }

        /// <summary>
        /// The framework's events a provider registers for; NotifyEvent brings them. The TV's source
        /// list service tells "source_list_changed" (a USB storage came or went).
        /// </summary>
        public sealed class EventHelper
        {
            internal static readonly string SOURCE_LIST_CHANGED = "source_list_changed";
            private static readonly Dictionary<string, List<WeakReference<IContentProvider>>> registered = new Dictionary<string, List<WeakReference<IContentProvider>>>();
            /// <summary>Kept referenced while the source list service holds it.</summary>
            private static SourceListChanged sourceListChanged = null;

            public void Register(string eventType, IContentProvider provider)
            {
                lock (registered)
                {
                    if (!registered.TryGetValue(eventType, out var list))
                    {
                        list = new List<WeakReference<IContentProvider>>();
                        registered.Add(eventType, list);
                    }
                    list.Add(new WeakReference<IContentProvider>(provider));

                    if (eventType == SOURCE_LIST_CHANGED && sourceListChanged == null)
                    {
                        try
                        {
                            sourceListChanged = (type, userData) => Raise(SOURCE_LIST_CHANGED, type);
                            SourceList.SourceList.NotifySourceListChanged(sourceListChanged);
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error($"Exception: {e}");
                        }
                    }
                }
            }

            public void Unregister(string eventType, IContentProvider provider)
            {
                lock (registered)
                {
                    if (registered.TryGetValue(eventType, out var list))
                    {
                        list.RemoveAll(item => !item.TryGetTarget(out var target) || target == provider);
                    }
                }
            }

            internal static void Raise(string eventType, params object[] param)
            {
                var targets = new List<IContentProvider>();
                lock (registered)
                {
                    if (registered.TryGetValue(eventType, out var list))
                    {
                        foreach (var item in list)
                        {
                            if (item.TryGetTarget(out var target))
                            {
                                targets.Add(target);
                            }
                        }
                    }
                }
                foreach (var target in targets)
                {
                    try
                    {
                        target.NotifyEvent(eventType, param);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception: {e}");
                    }
                }
            }
        }

        public sealed class RequestHelper
        {
            /// <summary>The id of the request that userData (the Request a provider is given) stands for.</summary>
            public string RequestID(object userData)
            {
                return (userData as ContentSharing.Request)?.ID;
            }
        }

        /// <summary>
        /// Values kept for a provider's contents (e.g. where a download went), for the life of the
        /// service, shared by its clients.
        /// </summary>
        public sealed class CacheHelper
        {
            private static readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

            public bool Get(string contentProviderID, string contentID, string key, out string value)
            {
                return values.TryGetValue(contentProviderID + "\n" + contentID + "\n" + key, out value);
            }

            public void Set(string contentProviderID, string contentID, string key, string value)
            {
                values[contentProviderID + "\n" + contentID + "\n" + key] = value;
            }

            internal static void Clear()
            {
                values.Clear();
            }
        }
    }
}
