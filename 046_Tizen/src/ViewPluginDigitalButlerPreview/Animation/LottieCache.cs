/*
 * Caches Lottie marker tables by file path in a single shared instance, so each file is read and
 * parsed once and later callers get the same dictionary object.
 */
using System.Collections.Generic;

namespace ViewPluginDigitalButlerPreview.Animation
{
    class LottieCache
    {
        static private LottieCache instance;
        static public LottieCache Instance => instance;

        static LottieCache()
        {
            instance = new LottieCache();
        }

        private Dictionary<string, Dictionary<string, LottieTool.Scene>> cachedMarkers = new Dictionary<string, Dictionary<string, LottieTool.Scene>>();

        /// <summary>
        /// A null url throws from the dictionary lookup. The returned table is shared by every
        /// caller of the same url, so any change to it is seen by all of them.
        /// </summary>
        public Dictionary<string, LottieTool.Scene> LoadMarkers(string url)
        {
            if(cachedMarkers.TryGetValue(url, out var markers))
            {
                return markers;
            }
            else
            {
                var markerDictionary = LottieTool.ParseLottieMarkers(LottieTool.ReadLottieFile(url));
                cachedMarkers.Add(url, markerDictionary);

                return markerDictionary;
            }
        }
    }
}
