/*
 * Builds a list of the input sources that exist on the device, in a fixed preferred order, and
 * cycles the main picture through them one step at a time via SourceAPI. PrepareSourceData must
 * run first. It fills _sourceList and finds where the current source sits in it. Until then,
 * CanSwitchToNextSource is false and SwitchToNextSource does nothing. _currIndex is the state
 * these calls share, and it changes only in PrepareSourceData or after a successful switch. The
 * remaining queries read the live current source on each call and classify it.
 */
using PanelKeyApp.Core.Infrastructures;
using System.Collections.Generic;
using Tizen.TV.System.Source;
using Tizen.TV.System;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    public class TizenEPSourceManager : ISourceManager
    {

        //from TVServiceSourceInfo.h in TV security
        private enum EP_PROFILE_TYPE
        {
            /// <summary>
            /// Every SetSource and GetSource call in this class targets MAIN.
            /// </summary>
            MAIN = 0,
            PIP = 1,
            BACKGROUND = 2,
            INVALID,
        }

        /// <summary>
        /// Values are cast to int and passed straight to SourceAPI, so each number must match what
        /// that API expects; the gaps in the numbering are part of it.
        /// </summary>
        private enum EP_SOURCE_TYPE
        {
            TV = 0,
            PC = 1,
            HDMI1 = 2,
            HDMI2 = 3,
            DP = 4,
            DVI = 5,
            MAGICINFO = 6,
            OPS = 7,
            HDBT = 8,
            AV = 9,
            COMP = 10,
            HDMI3 = 11,
            HDMI4 = 12,
            DVI2 = 13,
            AV2 = 14,
            AV3 = 15,
            COMP2 = 16,
            COMP3 = 17,
            S_VIDEO1 = 18,
            S_VIDEO2 = 19,
            S_VIDEO3 = 20,
            PC2 = 21,
            PC3 = 22,
            SCART1 = 23,
            SCART2 = 24,
            SCART3 = 25,
            DVI3 = 26,
            DUAL_VIEW_DTV = 27,
            DUAL_VIEW_HDMI = 28,
            DUAL_VIEW_AV = 29,
            DUAL_VIEW_SCART = 30,
            DUAL_VIEW_COMP = 31,
            DUAL_VIEW_PC = 32,
            PLAYBACK = 33,
            ANALYSIS = 34,
            HYBRID_TV = 35,
            PLAYBACK_AV = 36,
            MULTISCREEN = 37,
            MAGICINFOS = 100,
            INTERNAL_USB = 101,
            URL_LAUNCHER = 102,//Internet
            SCREEN_MIRRORING = 103,//ScreenShare
            WEB_BROWSER = 104,
            IWB = 105,
            BT_MUSICPLAYER = 106,
            PTP = 107,
            URL_LAUNCHER_HTV = 108,
            REMOTE_ACCESS = 109,
            MULTIVIEW = 110,
            SMARTVIEW_PLUS = 111,
            /* for system call */
            ALL = 200,
            INVALID = 201,
        }

        private readonly ILogger _logger;
        /// <summary>
        /// This order is the cycling order: SwitchToNextSource moves to the next entry that
        /// survived LoadSourceList, wrapping from the last back to the first. Sources absent here,
        /// such as PC or AV, never join the cycle.
        /// </summary>
        private readonly List<EP_SOURCE_TYPE> _orderedSourceList = new List<EP_SOURCE_TYPE>
        {
            EP_SOURCE_TYPE.TV,
            EP_SOURCE_TYPE.MAGICINFOS,
            EP_SOURCE_TYPE.URL_LAUNCHER,
            EP_SOURCE_TYPE.WEB_BROWSER,
            EP_SOURCE_TYPE.SCREEN_MIRRORING,
            EP_SOURCE_TYPE.REMOTE_ACCESS,
            EP_SOURCE_TYPE.MULTIVIEW,
            EP_SOURCE_TYPE.SMARTVIEW_PLUS,
            EP_SOURCE_TYPE.HDMI1,
            EP_SOURCE_TYPE.HDMI2,
            EP_SOURCE_TYPE.HDMI3,
            EP_SOURCE_TYPE.HDMI4,
            EP_SOURCE_TYPE.DP,
            EP_SOURCE_TYPE.DVI,
            EP_SOURCE_TYPE.MAGICINFO
        };
        private readonly List<EP_SOURCE_TYPE> _sourceList = new List<EP_SOURCE_TYPE>();
        /// <summary>
        /// -1 means either the data is not yet prepared or the current source is not in
        /// _sourceList; both cases disable switching.
        /// </summary>
        private int _currIndex = -1; // not calculate yet.

        public TizenEPSourceManager(ILogger logger)
        {
            _logger = logger;
        }

        public void PrepareSourceData()
        {
            LoadSourceList();
            var currSrc = GetCurrentSource();
            _currIndex = GetCurrentSourceIndex(_sourceList, currSrc);
        }

        public bool CanSwitchToNextSource()
        {
            if (_sourceList.Count <= 1)
            {
                return false;
            }

            if (_currIndex < 0)
            {
                return false;
            }

            return true;
        }

        public void SwitchToNextSource()
        {
            if (_sourceList.Count <= 1)
            {
                return;
            }

            if (_currIndex < 0)
            {
                return;
            }

            // Wraps around: with three sources and _currIndex 2, (2 + 1) % 3 = 0, back to the
            // first entry.
            var nextIndex = (_currIndex + 1) % _sourceList.Count;
            var resultSetSource = SourceAPI.SetSource((int)_sourceList[nextIndex], (int)EP_PROFILE_TYPE.MAIN);
            // The index advances only when SetSource returns 0; on failure it stays put, so the
            // next call retries the same target.
            if (resultSetSource == 0)
            {
                _currIndex = nextIndex;
            }
        }

        private void LoadSourceList()
        {
            // Cleared first so that calling PrepareSourceData again rebuilds the list instead of
            // appending duplicates.
            _sourceList.Clear();

            foreach (var type in _orderedSourceList)
            {
                // A result of 0 means the source exists; any other result drops the source without
                // logging.
                var result = SourceAPI.CheckSourceExisted((int)type);
                if (result == 0)
                {
                    // The play-via setting admits at most one of MAGICINFOS and URL_LAUNCHER: mode
                    // 0 keeps MAGICINFOS and skips URL_LAUNCHER, and any other mode does the
                    // reverse.
                    if (type == EP_SOURCE_TYPE.MAGICINFOS && GetPlayViaMode() != 0)
                    {
                        _logger.Info("skip MagicInfo player");
                    }
                    else if(type == EP_SOURCE_TYPE.URL_LAUNCHER && GetPlayViaMode() == 0)
                    {
                        _logger.Info("skip URL Launcher");
                    }    
                    else
                    {
                        _logger.Info("valid source added " + (int)type);
                        _sourceList.Add(type);
                    }
                }
            }
        }

        private int GetPlayViaMode()
        {
            // The setting is read again on every call, so a change is picked up the next time the
            // list is loaded.
            Vconf.GetInt("db/menu/system/play_via", out int playViaMode);

            _logger.Info($"Play Via is {playViaMode}");
            return playViaMode;
        }

        private EP_SOURCE_TYPE GetCurrentSource()
        {
            // Seeded with TV: if GetSource fails without writing to currSource, TV is returned and
            // only the log line is skipped.
            var currSource = (int)EP_SOURCE_TYPE.TV;
            var result = SourceAPI.GetSource(ref currSource, (int)EP_PROFILE_TYPE.MAIN);
            if (result == 0)
            {
                _logger.Info($"Current Source Is {(EP_SOURCE_TYPE)currSource}");
            }

            return (EP_SOURCE_TYPE)currSource;
        }

        private int GetCurrentSourceIndex(List<EP_SOURCE_TYPE> sourceList, EP_SOURCE_TYPE currSrc)
        {
            // Linear search that returns the first match; entries are unique because
            // _orderedSourceList has no repeats.
            for (int i = 0; i < sourceList.Count; i++)
            {
                if (sourceList[i] == currSrc)
                {
                    return i;
                }
            }

            return -1; // not found
        }

        public bool IsPCSource()
        {
            // Queries the live source rather than using _currIndex, so the answer does not depend
            // on PrepareSourceData having run.
            var source = GetCurrentSource();

            switch (source)
            {
                case EP_SOURCE_TYPE.PC:
                case EP_SOURCE_TYPE.PC2:
                case EP_SOURCE_TYPE.PC3:
                    return true;
                default:
                    break;
            }
            return false;
        }

        public bool IsDPSource()
        {
            //Tizen6.0 not support DP

            return false;
        }

        public bool IsExternalSource()
        {
            var externalSource = false;

            // HDMI, DVI and PC variants and INTERNAL_USB count as external; any other source,
            // including DP and TV, yields false.
            switch (GetCurrentSource())
            {
                case EP_SOURCE_TYPE.PC:
                case EP_SOURCE_TYPE.HDMI1:
                case EP_SOURCE_TYPE.HDMI2:
                case EP_SOURCE_TYPE.DVI:
                case EP_SOURCE_TYPE.HDMI3:
                case EP_SOURCE_TYPE.HDMI4:
                case EP_SOURCE_TYPE.DVI2:
                case EP_SOURCE_TYPE.PC2:
                case EP_SOURCE_TYPE.PC3:
                case EP_SOURCE_TYPE.DVI3:
                case EP_SOURCE_TYPE.INTERNAL_USB:
                    externalSource = true;
                    break;
            }

            return externalSource;
        }

        public bool IsTVPlusAvailable()
        {
            //Tizen6.0 not support TVplus
            return false;
        }
    }
}
