/*
 * Holds one home video source entry: its source, TV Plus modes, play URL, display name and icon,
 * and recent and lock flags. It classifies how an entry changed against another and builds the
 * string bundle passed when launching it. For recent entries the effective lock also depends on a
 * rating lock and a PIN unlock, both read through HomeVideoUtil and stored privately. The copy
 * constructor re-reads the PIN unlock for recent locked entries, while the rating lock starts
 * false in a copy until UpdateRatingLockState runs.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService.Types;


namespace Tizen.TV.Service.ViewPlugin
{
    internal class HomeVideoSourceData
    {
        internal enum HomeVideoDataUpdateType
        {
            NotUpdated,
            FullUpdated,
            UIDataUpdated,
        }
        /// <summary>
        /// Recent entries are locked when the stored lock or the rating lock is set, unless the PIN
        /// unlock is set; for example isLock false, ratingLock true and tempUnlock false give true.
        /// Other entries report isLock alone.
        /// </summary>
        public bool LockState
        {
            get
            {
                return isRecent ? !tempUnlock && (isLock || ratingLock) : isLock;
            }
        }

        public Source source = Source.Undefined;
        public bool isTVPlus = false;
        public SourceMbrActivityIndex mbrIndex = SourceMbrActivityIndex.Unknown;
        public AntennaMode TVPlusAntennaMode = AntennaMode.Undefined;
        public ServiceMode TVPlusServiceMode = ServiceMode.Undefined;
        public string action_play_url = "";
        public ActionType action_type = ActionType.Unknown;
        public string sourceName = "";
        public string sourceIcon = "";
        public bool isRecent = false;
        public bool isLock = false;
        /// <summary>
        /// Set only by the two Update methods and left out of copying, Print aside, and out of
        /// every comparison.
        /// </summary>
        private bool ratingLock = false;
        private bool tempUnlock = false;

        public HomeVideoSourceData() { }

        public HomeVideoSourceData(HomeVideoSourceData data)
        {
            source = data.source;
            isTVPlus = data.isTVPlus;
            mbrIndex = data.mbrIndex;
            TVPlusAntennaMode = data.TVPlusAntennaMode;
            TVPlusServiceMode = data.TVPlusServiceMode;
            action_play_url = data.action_play_url;
            action_type = data.action_type;
            sourceName = data.sourceName;
            sourceIcon = data.sourceIcon;
            isRecent = data.isRecent;
            isLock = data.isLock;
            // tempUnlock is queried again rather than copied, and only for recent locked entries;
            // ratingLock is not carried over and stays false.
            if (isRecent && isLock)
            {
                UpdateTempUnlockState();
            }
        }

        public void Print(string id)
        {
            FSLogger.Debug("----------------------------");
            FSLogger.Debug("ID: %s1", id);
            FSLogger.Debug("source: %s1, mbr index: %s2",
                FSLogger.GetEnumName(source), FSLogger.GetEnumName(mbrIndex));
            FSLogger.Debug("action_play_url: %s1, (%s2)",
                action_play_url, FSLogger.GetEnumName(action_type));
            FSLogger.Debug("lock: %s1", isLock ? "locked" : "unlocked");
            if (isRecent)
            {
                FSLogger.Debug("ratingLock: %s1, tempUnlock: %s2",
                    ratingLock ? "locked" : "unlocked", tempUnlock ? "unlocked" : "");
            }
            if (isTVPlus)
            {
                FSLogger.Debug("TVPlus AntennaMode: %s1, ServiceMode: %s2",
                    FSLogger.GetEnumName(TVPlusAntennaMode), FSLogger.GetEnumName(TVPlusServiceMode));
            }
            FSLogger.Debug("----------------------------");
        }

        /// <summary>
        /// Equal entries give NotUpdated. If only sourceName or sourceIcon differ, the result is
        /// UIDataUpdated. Any difference in the CompareSourceData fields gives FullUpdated.
        /// </summary>
        public HomeVideoDataUpdateType Compare(HomeVideoSourceData other)
        {
            if (Equals(other))
                return HomeVideoDataUpdateType.NotUpdated;

            if (CompareSourceData(other) && !CompareUIData(other))
                return HomeVideoDataUpdateType.UIDataUpdated;

            return HomeVideoDataUpdateType.FullUpdated;
        }

        /// <summary>
        /// TVPlusAntennaMode, TVPlusServiceMode, ratingLock and tempUnlock are never compared, so
        /// changes to them alone count as NotUpdated.
        /// </summary>
        public bool CompareSourceData(HomeVideoSourceData other)
        {
            return (source == other.source) &&
                isTVPlus == other.isTVPlus &&
                (mbrIndex == other.mbrIndex) &&
                (action_play_url == other.action_play_url) &&
                (action_type == other.action_type) &&
                (isRecent == other.isRecent) &&
                (isLock == other.isLock);
        }

        public bool CompareUIData(HomeVideoSourceData other)
        {
            return (sourceName == other.sourceName) &&
                (sourceIcon == other.sourceIcon);
        }

        public bool Equals(HomeVideoSourceData other)
        {
            return (source == other.source) &&
                isTVPlus == other.isTVPlus &&
                (mbrIndex == other.mbrIndex) &&
                (action_play_url == other.action_play_url) &&
                (action_type == other.action_type) &&
                (sourceName == other.sourceName) &&
                (sourceIcon == other.sourceIcon) &&
                (isRecent == other.isRecent) &&
                (isLock == other.isLock);
        }

        public bool HasValidActionPlayUrl()
        {
            return !string.IsNullOrEmpty(action_play_url);
        }

        /// <summary>
        /// Returns a new dictionary on each call; every value is a string, with enum fields written
        /// as their integer values.
        /// </summary>
        public Dictionary<string, string> GetLaunchData()
        {
            Dictionary<string, string> bundle = new Dictionary<string, string>();

            // mbrIndex is sent only together with change_source, so an Undefined source drops
            // both.
            if (source != Source.Undefined)
            {
                bundle.Add("change_source", ((int)source).ToString());
                bundle.Add("mbrIndex", ((int)mbrIndex).ToString());
            }
            else
            {
                FSLogger.Error("Source is Undefined!!! Do not add change_source");
            }

            // Name and icon are sent only as a pair; if either is null or empty, neither key is
            // added.
            if (!string.IsNullOrEmpty(sourceName) && !string.IsNullOrEmpty(sourceIcon))
            {
                bundle.Add("sourceName", sourceName);
                bundle.Add("sourceIcon", sourceIcon);
            }

            if (((int)source == 0) && HasValidActionPlayUrl())
            {
                /* Watch TV has action play url. Relaunch viewplugin Watch TV with action play url*/
                bundle.Add("change_source_with_svcid", action_play_url);
            }

            // This key is added unconditionally, so the bundle always has at least one entry.
            bundle.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

            return bundle;
        }

        /// <summary>
        /// A passed value is stored as is, without checking source or recent state. Without one,
        /// the lock is reset to false and only queried again for a recent entry whose source value
        /// is 0 while parental lock is enabled; TV Plus entries use the TV Plus rating query.
        /// </summary>
        public void UpdateRatingLockState(bool? state = null)
        {
            if (state.HasValue)
            {
                ratingLock = state.Value;
                return;
            }

            ratingLock = false;

            if ((int)source != 0 || !isRecent)
                return;

            if (!HomeVideoUtil.IsParentalLockEnabled())
                return;

            if (isTVPlus)
            {
                ratingLock = HomeVideoUtil.GetCurrentTVPlusRatingLockedState();
            }
            else
            {
                ratingLock = HomeVideoUtil.GetCurrentTVRatingLockedState();
            }

            FSLogger.Info("Rating Lock: %s1", ratingLock ? "lock" : "unlock");
        }

        /// <summary>
        /// The flag is reset first so that entries failing the source or recent check never keep an
        /// earlier PIN unlock.
        /// </summary>
        public void UpdateTempUnlockState()
        {
            tempUnlock = false;
            if ((int)source != 0 || !isRecent)
                return;

            tempUnlock = HomeVideoUtil.ChannelIsUnlockedByPIN();
            FSLogger.Info("Unlock by pin: %s1", tempUnlock ? "unlock" : "lock");
        }
    }
}
