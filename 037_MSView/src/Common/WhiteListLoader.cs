/*
 * Loads app ids from a fixed file, one per line, into a static list and answers membership checks.
 * Preload must run before ExistInWhiteList, because until then every check returns false.
 */
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Common
{
    internal static class WhiteListLoader
    {
        const string WHITELIST_FILE = "/home/owner/share/mvwhitelist";
        static List<string> whiteList = null;

        public static void Preload()
        {
            try
            {
                // Created before reading, so a missing file leaves an empty list, and an error
                // partway keeps the lines already read.
                whiteList = new List<string>();

                int i = 0;
                foreach (string line in File.ReadLines(WHITELIST_FILE))
                {
                    FSLogger.Error(string.Format("WL - [{0}] {1}", i++, line));
                    // Lines are kept untrimmed, so matching requires the exact text, including any
                    // spaces.
                    if (!string.IsNullOrEmpty(line))
                    {
                        whiteList.Add(line);
                    }
                }
            }
            catch (System.Exception e)
            {
                FSLogger.Error("Fail to read mvwhitelist file : " + e.Message);
            }
        }

        public static bool ExistInWhiteList(string appId)
        {
            if (whiteList == null)
            {
                FSLogger.Debug($"{CommonConfig.ImageType}");
                return false;
            }
            bool exist = whiteList.Contains(appId);
            FSLogger.Info($"WL - {appId}:{exist}");

            return exist;
        }
    }
}
