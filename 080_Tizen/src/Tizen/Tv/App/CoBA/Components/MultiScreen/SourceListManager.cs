/*
 * Counts usable external sources that are connected, so callers can tell whether at least two
 * exist. GetDeviceStatus walks SourceManager's current list and stores the tally in the
 * singleton's DeviceCount field, which IsValidDeviceConnectedTwoOrMore then reads. The count is
 * only as fresh as the last GetDeviceStatus call and is zero before the first one. IsGameConsole
 * lets sources outside the allowed categories still count when their detected name looks like a
 * console.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    class SourceListManager : Singleton<SourceListManager>
    {
        private int DeviceCount = 0;

        /// <summary>
        /// Names are matched exactly and case-sensitively against DetectedName, so "playstation 4"
        /// would not match. Only the xbox prefix check ignores case.
        /// </summary>
        private static readonly List<string> GameConsoleSourceList = new List<string>
            { "XBOX", "XBOX One", "XBOX 360", "PlayStation", "PlayStation 4", "PlayStation 3", "NintendoSwitch", "Nintendo Switch" };

        public bool IsValidDeviceConnectedTwoOrMore()
        {
            FSLogger.Error($"[MVP] {DeviceCount}");
            return DeviceCount >= 2 ? true : false;
        }

        /// <summary>
        /// Recounts from zero on each call. Only connected sources not of the listed types count, and
        /// only when their category is in the allowed set or they are a game console.
        /// </summary>
        public void GetDeviceStatus()
        {
            // Resetting first keeps repeated calls from adding to an earlier tally.
            DeviceCount = 0;

            List<string> sourceList;
            SourceManager.GetInstance().GetCurrentList(out sourceList);

            foreach (string source in sourceList)
            {
                SourceInfo sourceInfo;
                SourceManager.GetInstance().GetSourceInfo(source, out sourceInfo);

                FSLogger.Error($"[MVP] source SourceType = {sourceInfo.SourceType}, SourceCategory = {sourceInfo.SourceCategory}");

                if (!sourceInfo.ConnectionState)
                {
                    FSLogger.Error($"[MVP] {sourceInfo.SourceType} ConnectionState is false. skip");
                }
                else if (!(sourceInfo.SourceType == SourceType.WEBBROWSER || sourceInfo.SourceType == SourceType.DMP ||
                         sourceInfo.SourceType == SourceType.FMM || sourceInfo.SourceType == SourceType.MAGIC_INFO ||
                         sourceInfo.SourceType == SourceType.IDAT_2018 || sourceInfo.SourceType == SourceType.IDAT_2019))
                {
                    // A source in a category not listed here still counts when IsGameConsole
                    // recognises its detected name.
                    if ((sourceInfo.SourceCategory == SourceCategory.COMMON) ||
                        (sourceInfo.SourceCategory == SourceCategory.INTERNAL) ||
                        (sourceInfo.SourceCategory == SourceCategory.HDMI_MHL) ||
                        (sourceInfo.SourceCategory == SourceCategory.HIDDEN_FOR_ALL) ||
                        (sourceInfo.SourceCategory == SourceCategory.HIDDEN_HOME_SOURCE_ONLY) ||
                        IsGameConsole(sourceInfo))
                    {
                        DeviceCount++;
                    }
                }
            }

            FSLogger.Error($"[MVP] validDeviceCount {DeviceCount}");
        }

        public bool IsGameConsole(SourceInfo sourceInfo)
        {
            if (sourceInfo == null)
            {
                FSLogger.Error("source info is null.");
                return false;
            }

            // A detected name starting with "xbox" in any letter case counts, such as "Xbox Series
            // X", before the list is checked. A null DetectedName fails both this test and the
            // list lookup, so it gives false.
            if (sourceInfo?.DetectedName?.StartsWith("xbox", global::System.StringComparison.CurrentCultureIgnoreCase) == true)
            {
                return true;
            }

            var isGameConsole = GameConsoleSourceList.Any(item => sourceInfo.DetectedName == item);
            FSLogger.Error($"[MVP] Is [{sourceInfo.DetectedName}] GameConsole? => [{isGameConsole}]");
            return isGameConsole;
        }
    }
}
