/*
 * Launches the art app with a view deeplink chosen by the "type" extra. The command is the part of
 * the type after view_, and the content type and id come from a fixed table. Unknown or missing
 * types launch nothing.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace ArtApp.src.Common.Test
{
    class ViewTestHandler : TestHandlerBase
    {
        private static readonly string GridView = "view_grid";
        private static readonly string BookmarkView = "view_bookmark";
        private static readonly string HowtoView = "view_howto";
        private static readonly string BLMarkerView = "view_blmarker";
        private static readonly string AutoWallpaperView = "view_autowallpaper";
        private static readonly string FreeTrialMembershipView = "view_freetrialmembership"; 
        private static readonly string ViewFailTest = "view_fail";

        /// <summary>
        /// Entries with id none open a view by command and content type alone. view_fail sends
        /// command fail with failtest as both content type and id.
        /// </summary>
        private static readonly Dictionary<string, KeyValuePair<string, string>> ViewTestHandlerDic = new Dictionary<string, KeyValuePair<string, string>>()
        {
            { GridView, new KeyValuePair<string, string>("art_artist", "101") }, // 아티스트별 콜렉션 
            { BookmarkView, new KeyValuePair<string, string>("category", "STORE21_C0008") },
            { HowtoView, new KeyValuePair<string, string>("shadow", "none") },

            { BLMarkerView, new KeyValuePair<string, string>("left", "none") },
            { AutoWallpaperView,  new KeyValuePair<string, string> ("autowallpaper", "none") },
            { FreeTrialMembershipView, new KeyValuePair<string, string> ("freetrialmembership", "none") },

            { ViewFailTest, new KeyValuePair<string, string> ("failtest", "failtest") },
        };

        private const string KeywordSplit = "_";

        public override void Invoke(ReceivedAppControl arg)
        {
            string type = string.Empty;
            arg.ExtraData?.TryGet("type", out type);

            if (!string.IsNullOrEmpty(type) && ViewTestHandlerDic.TryGetValue(type, out KeyValuePair<string, string> info))
            {
                // Splitting on underscore and taking index 1 gives the command: view_grid becomes
                // grid and view_freetrialmembership becomes freetrialmembership. Every key here
                // has exactly one underscore, so index 1 is the whole suffix; a type with more
                // underscores would keep only the second part.
                LaunchApp(type.Split(KeywordSplit)[1], info.Key, info.Value);
            }
        }
    }
}
