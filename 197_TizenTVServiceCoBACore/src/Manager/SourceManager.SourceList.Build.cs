/*
 * Builds the current source list from the helper's latest source items and turns it into a change
 * event for listeners. GetLatestSourceInfoList filters the items, fills in each source by its
 * type, keys the sources by generated source ID, and returns null if the fetch fails or if the
 * hash string has not changed since the last build, unless forced. MakeSourceListChangedEventArgs
 * takes a non-null result of that build and diffs it against previousSourceInfoList to get the
 * added, removed, modified and MBR-changed IDs. It then stores the new dictionary and every list
 * as the latest state, which becomes the baseline for the next diff. Both methods read
 * previousSourceInfoList only through a copy taken under sourceInfoLock, and both consult
 * sourceUpdateReady.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    // now SourceManager is not singleton 
    /// <summary>
    /// Class to manage source list and source information
    /// </summary>
    public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Get latest source information from source list
        /// </summary>
        /// <param name="sourceInfoList">Latest source information</param>
        /// <param name="force">Force build latest source list</param>
        private void GetLatestSourceInfoList(out Dictionary<string, SourceInfo> sourceInfoList, bool force = false)
        {
            // sourceList is the result being built; it is also passed to BuildMbrChangedCondition,
            // so each HDMI source is checked against the sources already added earlier in this
            // same loop.
            Dictionary<string, SourceInfo> sourceList = new Dictionary<string, SourceInfo>();
            List<SourceItem> currentSourceItemList = null;
            List<string> mbrChangedIds = new List<string>();

            // On a failed or null fetch the out value is null and previousStringToHash is left
            // untouched, so the next successful build is still compared with the last accepted
            // hash.
            if (SourceListHelper.GetLatestSourceList(ref currentSourceItemList) == false || currentSourceItemList == null)
            {
                sourceInfoList = null;
                return;
            }

            Dictionary<SourceType, int> hdmiDepth;
            // The HDMI depth map is computed once from the whole item list and only used by the
            // MBR-changed check for HDMI and USB-C sources.
            SourceListHelper.GetSecondDepthHdmi(currentSourceItemList, out hdmiDepth);

            Dictionary<string, SourceInfo> previousSourceInfoListBackup = new Dictionary<string, SourceInfo>();
            lock (sourceInfoLock)
            {
                // Only the dictionary is copied, and the SourceInfo objects are shared with
                // previousSourceInfoList; the rest of the method reads this snapshot without
                // holding the lock.
                previousSourceInfoListBackup = new Dictionary<string, SourceInfo>(previousSourceInfoList);
            }

            // The base hash covers the item list; USB sources append more text below, so a change
            // in their USB data also makes the hash differ.
            string tempStringToHash = SourceListHelper.BuildHashString(currentSourceItemList);

            // Counts sources whose category is PC; more than one PC later flags every source in
            // the list.
            int pcCountInSourceList = 0;

            foreach (SourceItem item in currentSourceItemList)
            {
                if (item == null)
                {
                    continue;
                }

                // When unplugged sources are hidden, a disconnected item is dropped before any
                // building, so a source that was listed before and is now unplugged shows up as
                // removed in the diff.
                if (FSSystemProperty.IsUnpluggedSourceDisplayed == false && item.connectionState == false)
                {
                    FSLogger.ErrorC("SKIP -- [CS:{0}|DN:{1}|EN:{2}|IP:{3}|LIP:{4}]", item.connectionState ? "T" : "F", item.detectedName, item.editName, item.iconPath, item.launcherFocusedIconPath);
                    FSLogger.ErrorC("SKIP -- [LUIP:{0}|MAI:{1}|SM:{2}|PS:{3}|ST:{4}|UK:{5}]", item.launcherUnfocusedIconPath, item.mbrActivityIndex, item.settingMethod, item.powerState, item.sourceType, item.uniqueKey);
                    continue;
                }

                SourceInfo source = SourceListHelper.BuildSourceInfo(item);
                // The source type selects which extra data is filled in; types not listed here
                // keep what BuildSourceInfo produced.
                switch (source.SourceType)
                {
                    case Common.SourceType.AV1:
                    case Common.SourceType.AV2:
                    case Common.SourceType.AV3:
                    case Common.SourceType.COMP1:
                    case Common.SourceType.COMP2:
                    case Common.SourceType.COMP3:
                    case Common.SourceType.DISPLAYPORT:
                        {
                            // Analog, component and DisplayPort inputs get their conditions,
                            // category and MBR activity mode, but no MBR-changed check.
                            SourceListHelper.BuildSourceCondition(ref source);
                            source.SourceCategory = _SourceCategory(source);
                            source.MbrActivityMode = _MbrActivityMode(source);
                            break;
                        }

                    case Common.SourceType.HDMI1:
                    case Common.SourceType.HDMI2:
                    case Common.SourceType.HDMI3:
                    case Common.SourceType.HDMI4:
                    case Common.SourceType.HDMI5:
                    case Common.SourceType.HDMI6:
                    case Common.SourceType.USB_C:
                    case Common.SourceType.HDMI7:
                    case Common.SourceType.HDMI8:
                        {
                            SourceListHelper.BuildSourceCondition(ref source);
                            // Only HDMI and USB-C inputs compare against the previous snapshot for
                            // an MBR change; that check can set the MbrChanged condition and
                            // ExtraPreSourceID that MakeSourceListChangedEventArgs reads.
                            SourceListHelper.BuildMbrChangedCondition(ref source, ref mbrChangedIds, previousSourceInfoListBackup, sourceList, hdmiDepth);
                            source.SourceCategory = _SourceCategory(source);
                            source.MbrActivityMode = _MbrActivityMode(source);
                            break;
                        }

                    case Common.SourceType.USB:
                        {
                            // USB sources are refreshed by their unique key rather than given a
                            // category or MBR mode here.
                            SourceListHelper.UpdateUSBInfo(ref source, item.uniqueKey);

                            tempStringToHash += SourceListHelper.BuildHashStringForUSB(source);
                            break;
                        }

                    case Common.SourceType.DLNA:
                        {
                            // A DLNA icon path that points to a missing or zero-length file, or
                            // that makes FileInfo throw, is cleared so the default icon is used; a
                            // null or empty path is left as it is.
                            if (!string.IsNullOrEmpty(source.IconPath))
                            {
                                try
                                {
                                    FileInfo fileInfo = new FileInfo(source.IconPath);
                                    if (!fileInfo.Exists || fileInfo.Length <= 0)
                                    {
                                        throw new FileNotFoundException("Cannot find " + source.IconPath);
                                    }
                                }
                                catch (Exception e)
                                {
                                    source.IconPath = null;
                                    FSLogger.ErrorC("Use Default Icon --> Exception: {0}", e.Message);
                                }
                            }
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }

                string tempSourceID = null;

                try
                {
                    // A source whose ID comes back empty or whose ID generation throws is logged
                    // and left out of the result entirely.
                    tempSourceID = GenerateSourceID(source);

                    if (string.IsNullOrEmpty(tempSourceID))
                    {
                        FSLogger.ErrorC("Cannot get SourceID");
                        continue;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Cannot get SourceID : {0}", e.Message);
                    continue;
                }

                // Keys the previous snapshot by the new ID, so user edits and the name-replaced
                // condition carry over only while a source keeps the same ID.
                SourceListHelper.UpdateEditedSourceInfo(ref source, tempSourceID, previousSourceInfoListBackup);
                SourceListHelper.UpdateSourceNameReplacedCondition(ref source, tempSourceID, previousSourceInfoListBackup);

                /*
                SRCHS-28579 - [TDD][Source]An USB source is deleted from
                source list but the USB source badge is displayed on the source icon
                Sometimes MDM does not try removing USB mount point
                and just sends CMD_SOURCELIST_UPDATE_READY cmd.
                In that case, we should remove USB mount point cached before
                to distinguish between remained one and newly created one.

                For example,
                Before MDM catch USB insertion,
                we might generate /home/app/storage/tvstorage/mnt/0Mi7e130bda/abc.jpg
                After MDM catch USB insertion,
                we could generate /home/app/storage/tvstorage/mnt/0Mi7e130bda 21/abc.jpg
                If we get thumbnail of /home/app/storage/tvstorage/mnt/0Mi7e130bda/abc.jpg,
                it is invalid path so that "no image icon" will be displayed in USB source banner.
                */
                if (sourceUpdateReady == false)
                {
                    SourceListHelper.RemoveCachedMountedItem(tempSourceID, source);
                }

                // Counted after the ID check, so sources dropped for lack of an ID are never
                // counted.
                if (source.SourceCategory == Manager.SourceCategory.PC)
                {
                    ++pcCountInSourceList;
                    FSLogger.InfoC("{0} is PC. [pcCount: {1}]", tempSourceID, pcCountInSourceList);
                }

                try
                {
                    // A duplicate ID makes Add throw; the exception is logged and the first source
                    // with that ID is kept.
                    sourceList.Add(tempSourceID, source);
                }
                catch (Exception e)
                {
                    FSLogger.DebugC("Exception: {0}", e.Message);
                }
            }

            FSLogger.InfoC("Total PC Count : {0}", pcCountInSourceList);
            // With two PCs, for example, every entry in the list gets IsSourceNameReplaced, not
            // only the PCs; with zero or one PC no flag is added here.
            if (pcCountInSourceList > 1)
            {
                foreach (KeyValuePair<string, SourceInfo> pair in sourceList)
                {
                    FSLogger.InfoC("{0} set SourceCondition.IsSourceNameReplaced [PC Count: {1}]", pair.Key, pcCountInSourceList);
                    pair.Value.Conditions |= SourceCondition.IsSourceNameReplaced;
                }
            }

            // The hash is stored only when a result is returned. Two calls over the same items
            // therefore give the list first and null second, unless force is true.
            if (force == true || tempStringToHash != previousStringToHash)
            {
                sourceInfoList = sourceList;
                previousStringToHash = tempStringToHash;
            }
            else
            {
                FSLogger.ErrorC("No Change!!!");

                sourceInfoList = null;
            }
        }

        /// <summary>
        /// Make event argument of SourceListChanged with information
        /// </summary>
        /// <param name="latestSourceInfoList">Latest source information</param>
        /// <param name="args">Event argument of SourceListChanged</param>
        private void MakeSourceListChangedEventArgs(Dictionary<string, SourceInfo> latestSourceInfoList, out SourceListChangedEventArgs args)
        {
            // Same snapshot pattern as the build: the diff below runs on a copy, not on the shared
            // dictionary.
            Dictionary<string, SourceInfo> previousSourceInfoListBackup = new Dictionary<string, SourceInfo>();
            lock (sourceInfoLock)
            {
                previousSourceInfoListBackup = new Dictionary<string, SourceInfo>(previousSourceInfoList);
            }

            // Throws if latestSourceInfoList is null, so only a non-null build result may be
            // passed in.
            List<string> latestSourceList = new List<string>(latestSourceInfoList.Keys);

            foreach (string sourceId in latestSourceList)
            {
                FSLogger.DebugC("Latest SourceID : {0}", sourceId);
            }

            List<string> previousSourceList = new List<string>(previousSourceInfoListBackup.Keys);
            foreach (string sourceId in previousSourceList)
            {
                FSLogger.DebugC("Previous SourceID : {0}", sourceId);
            }

            // Except works as a set difference: removed holds the IDs only in the previous list,
            // added holds those only in the latest list, and legacy holds those in both.
            List<string> removedList = previousSourceList.Except(latestSourceList).ToList();
            FSLogger.DebugC("RemovedList : {0}", removedList.Count);
            foreach (string sourceId in removedList)
            {
                FSLogger.DebugC("  Removed SourceID : {0}", sourceId);
            }

            List<string> addedList = latestSourceList.Except(previousSourceList).ToList();
            FSLogger.DebugC("AddedList : {0}", addedList.Count);
            foreach (string sourceId in addedList)
            {
                FSLogger.DebugC("  Added SourceID : {0}", sourceId);
            }

            List<string> modifiedList = new List<string>();

            List<string> legacyList = latestSourceList.Except(addedList).ToList();
            FSLogger.DebugC("Legacy List : {0}", legacyList.Count);
            foreach (string sourceId in legacyList)
            {
                // Legacy IDs exist in both dictionaries, so both lookups succeed;
                // SourceInfo.Equals decides whether the source counts as modified.
                if (latestSourceInfoList[sourceId].Equals(previousSourceInfoListBackup[sourceId]) == true)
                {
                    FSLogger.DebugC("  No Change - SourceID : {0}", sourceId);
                }
                else
                {
                    FSLogger.DebugC("  Modified - SourceID : {0}", sourceId);
                    modifiedList.Add(sourceId);
                }
            }

            Dictionary<string, string> mbrChangedList = new Dictionary<string, string>();

            try
            {
                // [CAM/ITR5] try to keep forwarding source id whose was change with new prefix.
                List<string> sourceIdMbrChanged = latestSourceInfoList.Where(kvp => (kvp.Value.Conditions & SourceCondition.MbrChanged) == SourceCondition.MbrChanged).Select(kvp => kvp.Key).ToList();

                if (sourceIdMbrChanged.Count > 0)
                {
                    FSLogger.DebugC("MbrChanged List exists --- Count:[{0}]", sourceIdMbrChanged.Count);
                    List<string> sourceIdMbrChangedRemoved = new List<string>();

                    foreach (string id in sourceIdMbrChanged)
                    {
                        string oldSourceId = latestSourceInfoList[id].ExtraPreSourceID;
                        sourceIdMbrChangedRemoved.Add(oldSourceId);
                        FSLogger.DebugC("  Old:[{0}] --->>> New:[{1}]", oldSourceId, id);
                        // mbrChangedList maps old ID to new ID. A duplicate or null old ID makes
                        // Add throw, and the catch below logs it and skips the rest of this
                        // block's adjustments.
                        mbrChangedList.Add(oldSourceId, id);
                    }

                    foreach (string id in sourceIdMbrChanged)
                    {
                        // MBR changed & test sleef status changed
                        if (previousSourceInfoListBackup.ContainsKey(id) && mbrChangedList.ContainsKey(id) == false)
                        {
                            FSLogger.InfoC("[{0}] should be removed!", id);
                            removedList.Add(id);
                            modifiedList.Remove(id);
                        }
                    }

                    // Worked example: HDMI1 moves from old ID A to new ID B, giving removed {A}
                    // and added {B}. After these steps removed is empty, added is empty, modified
                    // holds B, and mbrChangedList is {A: B}.
                    removedList = removedList.Except(sourceIdMbrChangedRemoved).ToList();
                    foreach (string id in removedList)
                    {
                        FSLogger.DebugC("  -- Removed SourceID : {0}", id);
                    }

                    addedList = addedList.Except(sourceIdMbrChanged).ToList();
                    foreach (string id in addedList)
                    {
                        FSLogger.DebugC("  ++ Added SourceID : {0}", id);
                    }

                    modifiedList.AddRange(sourceIdMbrChanged);
                    foreach (string id in modifiedList)
                    {
                        FSLogger.DebugC("  ** Modified SourceID : {0}", id);
                    }

                    // An MBR-changed ID that also differed as a legacy entry would otherwise
                    // appear twice in modified.
                    modifiedList = modifiedList.Distinct().ToList();
                    foreach (string id in modifiedList)
                    {
                        FSLogger.DebugC("  **** Modified SourceID : {0}", id);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception: {0}", e.Message);
            }

            // While the update is not ready, the helper may change both removedList and the latest
            // dictionary, since both are passed by ref.
            if (sourceUpdateReady == false)
            {
                // check USB plug-in/out occurring during planner reset
                SourceListHelper.CheckRemovedUSBList(ref removedList, ref latestSourceInfoList, previousSourceInfoListBackup);
            }

            // SRCHS-10594 Removal of not detected USBs.
            if (notDetectedRemovedList.Count > 0)
            {
                // Each pending not-detected ID is added to removed only if it is in none of the
                // added, removed or modified lists and is neither side of an MBR change; IDs
                // already reported in any of these ways get no extra removed event.
                foreach (string id in notDetectedRemovedList)
                {
                    if (string.IsNullOrEmpty(id))
                        continue;

                    // SRCHS-64614 - [Source] A fail icon, which is circle badge with a question mark are appeared and main logo icon is absence in source banner
                    // don't need to send removed event.
                    if (!(!addedList.Contains(id) && !removedList.Contains(id) &&
                        !modifiedList.Contains(id) && !mbrChangedList.ContainsKey(id)) || 
                        mbrChangedList.ContainsValue(id) == true)
                        continue;

                    // Push into removedList
                    FSLogger.ErrorC("Cannot find [{0}] from all lists ==> remove", id);
                    removedList.Add(id);
                }
                // Cleared after use, so each pending ID is considered in one event only.
                notDetectedRemovedList.Clear();
            }

            // The helper adjusts the MBR map, removed list and modified list together, since all
            // three are passed by ref.
            SourceListHelper.CoordinateList(ref mbrChangedList, ref removedList, ref modifiedList);

            // The chained assignments fill the event and store the same objects as the latest
            // state in one locked step; the new dictionary becomes previousSourceInfoList, the
            // baseline for the next build and diff.
            lock (sourceInfoLock)
            {
                // update information
                args = new SourceListChangedEventArgs
                {
                    sourceInfoList = previousSourceInfoList = latestSourceInfoList,
                    addedList = latestAddedList = addedList,
                    removedList = latestRemovedList = removedList,
                    modifiedList = latestModifiedList = modifiedList,
                    mbrChangedList = latestMbrChangedList = mbrChangedList
                };
            }
        }
    }
}
