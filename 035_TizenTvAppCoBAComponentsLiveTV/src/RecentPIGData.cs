/*
 * Turns the last-watched PIGSource into the recent PIG tile's data and reports whether anything
 * visible changed. Under synclock it snapshots a key string of the fields, clears and refills them
 * from the source, then compares the new key with the old one. Channel fields are filled only when
 * the source carries a channel.
 */
using System;
using System.Globalization;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// The recent PIG's data: the last-watched item (LastWatchedPIG's PIGSource) as tile data; a
    /// channel is played by its service id.
    /// </summary>
    public class RecentPIGData : PIGData
    {
        /// <summary>
        /// Mirrors the source's flag; UpdateByRecentInfo sets it and ClearData resets it.
        /// </summary>
        private bool hasChannelInfo = false;

        public override bool HasChannelInfo()
        {
            return hasChannelInfo;
        }

        /// <summary>Takes the recent item; true when the tile's data changed.</summary>
        public bool UpdateByRecentInfo(PIGSource info)
        {
            if (info == null)
            {
                // A null source leaves the data untouched and counts as no change.
                return false;
            }
            lock (synclock)
            {
                string before = Key();

                ClearData();
                AppID = info.AppID;
                AppTitle = info.AppTitle;
                AppStoreID = info.AppStoreID;
                AppPlayable = info.AppPlayable;
                AppLock = info.AppLock;

                SourceType = info.SourceType;
                IsTVPlus = info.IsTVPlus;
                hasChannelInfo = info.HasChannelInfo();
                if (hasChannelInfo)
                {
                    var ch = info.ChannelInfo;
                    ActionData = ch.ActionData;
                    // A channel is always played as a tuner request, with no MBR activity index.
                    ActionType = ActionType.TunnerRequest;
                    MbrIndex = SourceMbrActivityIndex.None;
                    ChannelName = ch.ChannelName;
                    ChannelNumber = ch.ChannelNumber;
                    ATSC30 = ch.ATSC30;
                    ProgramName = ch.ProgramName;
                    // A failed TryParse leaves the value at 0. With NumberStyles.Any and the
                    // invariant culture, " 1,000 " parses as 1000.
                    ulong.TryParse(ch.StartTime, NumberStyles.Any, CultureInfo.InvariantCulture, out DisplayFrom);
                    ulong.TryParse(ch.EndTime, NumberStyles.Any, CultureInfo.InvariantCulture, out DisplayUntil);
                    if (IsTVPlus)
                    {
                        // The TV Plus antenna and service modes are taken only for a TV Plus
                        // channel; otherwise TVPlusTvMode keeps whatever ClearData left.
                        TVPlusTvMode = new Tuple<AntennaMode, ServiceMode>(ch.TVPlusAntennaMode, ch.TVPlusServiceMode);
                    }
                    UpdateManualLock();
                }

                // Example: replaying the same channel and program yields an identical key, so
                // false; a new program name changes the key, so true.
                bool changed = before != Key();
                if (changed)
                {
                    PrintPIGContent();
                }
                return changed;
            }
        }

        public void Clear()
        {
            ClearData();
        }

        protected override void ClearData()
        {
            // Monitor locks are re-entrant, so calling this from inside UpdateByRecentInfo's lock
            // does not deadlock.
            lock (synclock)
            {
                base.ClearData();
                hasChannelInfo = false;
            }
        }

        private string Key()
        {
            // Fields are joined with "|". The key covers every field the update writes except
            // ActionType, MbrIndex and TVPlusTvMode, so a change in only those reports no change.
            return string.Join("|", AppID, AppTitle, AppStoreID, AppPlayable, AppLock, SourceType, IsTVPlus, hasChannelInfo,
                ActionData, ChannelName, ChannelNumber, ATSC30, ProgramName, DisplayFrom, DisplayUntil, IsManualLocked());
        }
    }
}
