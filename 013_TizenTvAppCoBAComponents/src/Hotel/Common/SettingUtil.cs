/*
 * Builds, reads and saves the list of quick-setting component ids. The current list comes from the
 * cache file when it can be read. If it can't, the list is built from a region-based source and
 * written to the cache, but only when no cache file exists yet. Smart monitors and BizTV sets
 * first try the list held by the setting list manager and also hand it the fallback list. A new
 * list arrives as a JSON string array and overwrites the cache. Every method reports success
 * through its return value instead of throwing.
 */
using Tizen.Tv.App.CoBA.Components.Setting;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Data;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Hotel.Common
{
    internal class SettingUtil
    {
        /// <summary>
        /// Gives the region's setting list. On a smart monitor or BizTV set the setting list
        /// manager's current list is tried first; when that is null or empty, the creator's
        /// ComponentList is used and marked as the default. Example: a smart monitor whose manager
        /// holds 3 ids returns those 3 without calling SetDefaultList. A set that is neither gets
        /// the creator list directly. It returns false with items null when no creator exists or
        /// when the chosen list is null or empty.
        /// </summary>
        public static bool GetSettingItemsByRegion(out string[] items)
        {
            // The return value of the config read is ignored, so only the out value bizTV is used.
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.BizTVSupport, out bool bizTV);

            List<string> list = null;
            if (FSSystemProperty.IsSmartMonitor || bizTV) {
                FSLogger.Info("This is Smart Monitor ");
                list = Singleton<CompSettingListManager>.GetInstance().GetCurrentList();
            }

            LayerListFactory layerListFactory = new LayerListFactory();
            LayerListCreator layerListCreator = layerListFactory.LayerListCreatorInstance();
            // The creator is checked before the list is used, so even a non-empty manager list
            // gives false when the factory returns no creator.
            if (layerListCreator == null)
            {
                items = null;
                return false;
            }

            bool isDefaultList = false;
            if (list == null || list.Count == 0)
            {
                list = layerListCreator.ComponentList();
                isDefaultList = true;
            }

            if (list == null)
            {
                items = null;
                return false;
            }
            else if (list.Count <= 0)
            {
                items = null;
                return false;
            }


            // Copies the entries into a new array in their original order.
            items = new string[list.Count];
            for (var i = 0; i < list.Count; i++)
            {
                items[i] = list[i];
            }

            // Only a fallback list goes back to the manager as its default, and only on the set
            // types that asked the manager first.
            if (isDefaultList && (FSSystemProperty.IsSmartMonitor || bizTV)) {
                Singleton<CompSettingListManager>.GetInstance().SetDefaultList(list);
            }

            return true;
        }

        /// <summary>
        /// Same result as GetSettingItemsByRegion. It also seeds the cache file when none exists.
        /// An existing cache is never overwritten here, and a failed write does not change the true
        /// result.
        /// </summary>
        public static bool GetDefaultSettingItems(out string[] items)
        {
            if (!GetSettingItemsByRegion(out items))
            {
                return false;
            }

            if (!global::System.IO.File.Exists(Constants.HOTEL_CURRENT_QUICK_SETTING_DATA_PATH))
            {
                Util.WriteCacheFile(Constants.HOTEL_CURRENT_QUICK_SETTING_DATA_PATH, items);
                FSLogger.Debug(string.Format("Saved {0} list Length: {1}", Constants.HOTEL_CURRENT_QUICK_SETTING_DATA_PATH, items.Length));
            }

            return true;
        }

        /// <summary>
        /// Entry point for the current list. It makes sure the shared folder exists, then trusts
        /// the cache file. A cache that exists but is empty reads as success with a zero-length
        /// array.
        /// </summary>
        public static bool GetCurrentSettingItems(out string[] items)
        {
            try
            {
                // If creating the folder fails, the error is only logged. The read below then
                // fails and the default path is taken.
                if (!global::System.IO.Directory.Exists(Constants.HOTEL_SETTING_SHARED_DATA_PATH))
                {
                    FSLogger.Debug("Directory doesn't exist: " + Constants.HOTEL_SETTING_SHARED_DATA_PATH);
                    global::System.IO.Directory.CreateDirectory(Constants.HOTEL_SETTING_SHARED_DATA_PATH);
                }
            }catch(global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            if (Util.ReadCacheFile(Constants.HOTEL_CURRENT_QUICK_SETTING_DATA_PATH, out items))
            {
                FSLogger.Debug(string.Format("Current {0} list Length: {1}", Constants.HOTEL_CURRENT_QUICK_SETTING_DATA_PATH, items.Length));
                return true;
            }
            else
            {
                // When the read fails, for example because no cache file exists yet, it falls back
                // to the default list, which also writes the cache.
                return GetDefaultSettingItems(out items);
            }
        }

        /// <summary>
        /// Replaces the cached list with the ids in a JSON string array such as ["a","b"], writing
        /// one id per line. It returns false for JSON that fails to parse (the exception is
        /// logged), for the JSON literal null, or when the write fails.
        /// </summary>
        public static bool SaveCurrentSettingItems(string strJson)
        {
            FSLogger.Debug("SaveCurrentSettingItems strJson: " + strJson);
            bool ret = false;

            try
            {
                string[] components = JsonConvert.DeserializeObject<string[]>(strJson);

                // The JSON text null deserializes to a null array; skipping it keeps the existing
                // cache.
                if (components != null)
                {
                    if (Util.WriteCacheFile(Constants.HOTEL_CURRENT_QUICK_SETTING_DATA_PATH, components))
                    {
                        ret = true;
                    }
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            return ret;
        }
    }
}
