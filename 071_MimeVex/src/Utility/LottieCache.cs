/*
 * Keeps the parsed Lottie markers for each URL in one shared instance, so a file is read and
 * parsed only once. Later calls for the same URL return the same dictionary object.
 */
using System.Collections.Generic;
using ZenlaLix.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MimeVex.Utility
{
    internal class LottieCache
    {
        private Dictionary<string, Dictionary<string, LottieTool.Scene>> cachedMarkers = new Dictionary<string, Dictionary<string, LottieTool.Scene>>();

        private static LottieCache instance;
        public static LottieCache Instance => instance;

        static LottieCache()
        {
            instance = new LottieCache();
        }

        public Dictionary<string, LottieTool.Scene> LoadMarkers(string url)
        {
            if (cachedMarkers.TryGetValue(url, out Dictionary<string, LottieTool.Scene> markers))
            {
                return markers;
            }

            Logger.Info($"Require to parse {url}");
            // If reading or parsing throws, Add is never reached and the URL stays uncached.
            var result = LottieTool.ParseLottieMarkers(LottieTool.ReadLottieFile(url));
            cachedMarkers.Add(url, result);
            return result;
        }
    }
}
