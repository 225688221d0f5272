using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// What the source tiles share: the source cache (each source id with the tile id it shows as
    /// and whether its device is connected), the MBR changes of the last source list change,
    /// whether a multi-screen layer tile is being selected, and whether the service provider
    /// (the provider set-up of the TV's cable box) is on. Loaded by the source layer on a thread of
    /// its own.
    /// </summary>
    public sealed class SourceData
    {
        private static readonly SourceData instance = new SourceData();
        private readonly object cacheLock = new object();
        private Dictionary<string, Tuple<string, bool>> sourceCache = new Dictionary<string, Tuple<string, bool>>();

        private SourceData()
        {
        }

        public static SourceData GetInstance()
        {
            return instance;
        }

        /// <summary>Set while a multi-screen layer tile's selection is being handled; cleared when the focus leaves it.</summary>
        public bool IsSelectedMSLayer { get; set; } = false;

        /// <summary>The provider set-up status ("db/provider_setup/status") reads on.</summary>
        public bool IsServiceProviderOn { get; private set; } = false;

        /// <summary>The sources whose MBR (universal remote) state the last source list change altered.</summary>
        public Dictionary<string, string> MbrChangedList { get; set; } = new Dictionary<string, string>();

        /// <summary>Fills the source cache from the current source list and reads the provider status.</summary>
        public void Load()
        {
            try
            {
                SourceManager.GetInstance().GetCurrentSourceInfoList(out Dictionary<string, SourceInfo> list);
                var cache = new Dictionary<string, Tuple<string, bool>>();
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        cache[item.Key] = new Tuple<string, bool>(CompSourceCommon.GenerateComponentID(item.Value.SourceType, item.Key), item.Value.ConnectionState);
                    }
                }
                lock (cacheLock)
                {
                    sourceCache = cache;
                }

                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ProviderSetupStatus, out string status);
                IsServiceProviderOn = string.Equals(status, "on", StringComparison.OrdinalIgnoreCase) || status == "1";
                FSLogger.InfoC($"sources: {cache.Count}, service provider: {IsServiceProviderOn}");
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Exception: {e.Message}");
            }
        }

        /// <summary>Puts the item in place of the source oldID (its id changed, e.g. a cable box that turned on).</summary>
        public void ReplaceSourceCacheItem(string oldID, KeyValuePair<string, Tuple<string, bool>> item)
        {
            lock (cacheLock)
            {
                sourceCache.Remove(oldID);
                sourceCache[item.Key] = item.Value;
            }
        }
    }
}
