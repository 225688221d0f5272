/*
 * Keeps a static whitelist of app ids read from a fixed file and answers membership checks against
 * it. Preload reads the file line by line, skips empty lines and returns how many entries were
 * kept. ExistInWhiteList returns false until Preload has created the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    static class WhiteListLoader
    {
        private static readonly string WHITELIST_FILE = "/home/owner/share/mvwhitelist";
        private static List<string> whiteList = null;

        static public int Preload()
        {
            using (var checkTime = new CheckTime("Preloading WhiteListLoader"))
            {
                try
                {
                    // The list is created before reading, so a missing or unreadable file leaves
                    // it empty or partly filled rather than null.
                    whiteList = new List<string>();
                    int count = 0;
                    foreach (string line in File.ReadLines(WHITELIST_FILE))
                    {
                        FSLogger.Error(string.Format("[MVP] WL - [{0}] {1}", count++, line));
                        if (!string.IsNullOrEmpty(line))
                        {
                            whiteList.Add(line);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] Fail to read mvwhitelist file : " + e.Message);
                }
            }

            // Returns 0 when nothing was read.
            return whiteList?.Count ?? 0;
        }

        public static bool ExistInWhiteList(string appId)
        {
            if (whiteList == null)
            {
                FSLogger.Debug(string.Format("[MVP] REL:[{0}]", !FSSystemProperty.IsDebugMode && !FSSystemProperty.IsPerfMode));
                return false;
            }

            // Lines are neither trimmed nor case-folded, so a match needs the exact text.
            bool isExist = whiteList.Contains(appId);
            FSLogger.Info(string.Format("[MVP] WL - {0}:{1}", appId, isExist));
            return isExist;
        }
    }
}
