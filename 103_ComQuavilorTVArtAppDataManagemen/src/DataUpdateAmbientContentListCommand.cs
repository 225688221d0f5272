/*
 * Writes per-category content lists to the DB, with one UpdateContentListByCategoryID call for
 * each dictionary entry, keyed by category ID. When built with hasCustomBG, Execute first looks up
 * the current custom background content and appends its ContentList row to the map. The rewrite of
 * that category then includes the row. The caller's dictionary is changed in place.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Data update ambient content list command.
    /// </summary>
    internal class DataUpdateAmbientContentListCommand : CommandBase
    {
        private Dictionary<string, List<ContentList>> ContentListMap;
        private bool hasCustomBG;

        internal DataUpdateAmbientContentListCommand(Dictionary<string, List<ContentList>> contentListMap,
            bool hasCustomBG = false)
        {
            this.ContentListMap = contentListMap;
            this.hasCustomBG = hasCustomBG;
        }

        /// <summary>
        /// Execute this instance.
        /// </summary>
        public override void Execute()
        {
            ArtLog.E("+");
            // The custom background row must be merged before the loop, so that the rewrite of its
            // category includes it.
            if (hasCustomBG)
            {
                UpdateContentListForCustomBG();
            }

            foreach (var item in this.ContentListMap)
            {
                // The version comes from the first row of each list; an empty list, as in {"C1":
                // []}, is written with an empty version string.
                DBControl.Instance.UpdateContentListByCategoryID(item.Value, item.Key, item.Value.Count > 0 ? item.Value[0].CategoryVersion : string.Empty);
            }
        }

        private void UpdateContentListForCustomBG()
        {
            try
            {
                // Both lookups must succeed and return data; otherwise only a log line is written
                // and the map is left as it was.
                if (DBControl.Instance.GetCustomBGContentID(out var contentID) &&
                    !string.IsNullOrEmpty(contentID))
                {
                    if (DBControl.Instance.GetContentListList(out var Contents, contentID) &&
                        Contents?.Count > 0)
                    {
                        // Only the first row returned is merged: it is appended to an existing
                        // category entry, or a new entry is created for it.
                        if (ContentListMap.ContainsKey(Contents[0].CategoryID))
                        {
                            ContentListMap[Contents[0].CategoryID].Add(Contents[0]);
                        }
                        else
                        {
                            ContentListMap.Add(Contents[0].CategoryID, new List<ContentList>() { Contents[0] });
                        }
                        ArtLog.D("Insert custom bg content into List");
                    }
                    else
                    {
                        ArtLog.D("ERROR : have custom bg content but no related ContentList!!");
                    }
                }
                else
                {
                    ArtLog.D("no custom bg content now.");
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "DataUpdateContentListMapCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
