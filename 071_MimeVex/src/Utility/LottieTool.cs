/*
 * Loads Lottie animation JSON and turns its scene entries and markers into named frame ranges.
 * IsMarkerExist only scans the raw text of a file. ReadLottieFile deserializes the whole file into
 * LottieFile without caching, and falls back to an empty model when reading or parsing fails.
 * ParseLottieMarkers then builds one dictionary keyed by scene type or marker title: scene entries
 * go in first, and markers only fill titles the scenes left undefined.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ZenlaLix.Common;

namespace MimeVex.Utility
{

    public static class LottieTool
    {
        /// <summary>
        /// Returns true as soon as any single line contains marker as an ordinal substring,
        /// anywhere on that line; a missing file yields false instead of an exception.
        /// </summary>
        public static bool IsMarkerExist(string lottiePath, string marker)
        {
            if (!File.Exists(lottiePath))
            {
                return false;
            }

            string[] lines = File.ReadAllLines(lottiePath);
            foreach (string l in lines)
            {
                if (l.Contains(marker))
            {
                    return true;
                }
            }

            return false;
        }

        public static LottieFile ReadLottieFile(string lottiePath)
        {
            // lottie file는 상당히 큰 json이므로 cache할 경우 memory에 부담이 된다.
            // scene 등은 앱 실행 당 1회만 사용하기 때문에 caching 필요없으므로 매번 strongly typed로 deserialize한다.
            try
            {
                string oneLine = File.ReadAllText(lottiePath);
                var deserialized = JsonConvert.DeserializeObject<LottieFile>(oneLine);

                // A file can deserialize without error yet leave the lists null or both empty;
                // that case is only logged, with the full content, and the object is still
                // returned.
                if ((deserialized.markers == null) || (deserialized.scenes == null) || ((deserialized.markers.Count + deserialized.scenes.Count) == 0))
                {
                    ZenlaLix.Common.Logger.Error($"lottie load might fail: Markers[{deserialized.markers?.Count ?? -1}] Scene[{deserialized.scenes?.Count ?? -1}]");
                    ZenlaLix.Common.Logger.Error($"Content was : {oneLine}");
                }

                return deserialized;

            }
            catch (Exception e)
            {
                // Any read or parse exception, including a null result dereferenced above, ends up
                // here and is swallowed, so callers get an empty LottieFile rather than null.
                ZenlaLix.Common.Logger.Error($"Failed to parse {lottiePath}");
                ZenlaLix.Common.Logger.Error(e);
                ZenlaLix.Common.Logger.Error($"Error occurred but not critical. continue");
            }

            return new LottieFile();
        }

        public static Dictionary<string, Scene> ParseLottieMarkers(LottieFile lottie)
        {
            var result = new Dictionary<string, Scene>();

            // 데이터가 쪼개져 와도 괜찮을 수 있다록 지원
            //
            // {
            //   "markers": [{
            //       "tm": 60.0,
            //       "cm": "inoff:start",
            //       "dr": 0.0,
            //   }{
            //       "tm": 120.0,
            //       "cm": "inoff:end",
            //       "dr": 0.0,
            //   }]
            // }
            lottie.scenes.ForEach((scene) =>
            {
                // Duplicate types keep the first scene. A loop of 0, which is also what a missing
                // loop field deserializes to, is stored as 1.
                if (!result.ContainsKey(scene.type))
                {
                    Logger.Debug($"scene with type {scene.type} added");
                    result.Add(
                        scene.type,
                        new Scene
                        {
                            Range = new Range(scene.startFrame, scene.endFrame),
                            Loop = (scene.loop != 0) ? scene.loop : 1
                        }
                    );
                }
                else
                {
                    Logger.Error($"scene with type {scene.type} already exist");
                }
            });

            // Titles are the text before the first ':', made distinct. The query is lazy and
            // re-checks result each time it is enumerated, so the marker filter below is
            // materialized with ToList before result changes.
            IEnumerable<string> newMarkerTitles = lottie.markers.Select((marker) =>
            {
                Logger.Debug($"title: {marker.cm}");
                return marker.cm.Split(':')[0];
            }).ToHashSet().Where((title) =>

            {
                return (!result.ContainsKey(title));
            });

            Logger.Debug($"Creating scene from markers: [{string.Join(", ", newMarkerTitles)}]");

            // Keeps markers whose cm starts with a new title. Example: 'inoff:start' at 60 then
            // 'inoff:end' at 120 first add Range(60,60), then end gives Range(60,120); in reverse
            // order end adds Range(120,120) and start makes Range(60,120).
            lottie.markers.Where((marker) =>
            {
                return newMarkerTitles.Any((prefix) => { return marker.cm.StartsWith(prefix); });
            }).ToList().ForEach((marker) =>
            {
                Logger.Debug($"Checking markers: [{marker.cm}]");

                var markerArr = marker.cm.Split(':');
                var title = markerArr[0];
                var action = (markerArr.Length > 1) ? markerArr[1] : string.Empty;
                if (result.ContainsKey(title))
                {
                    // Only start and end move a bound, keeping the other one; any other action,
                    // including the empty one from a cm without ':', is logged and changes
                    // nothing.
                    switch (action)
                    {
                        case "start":
                            result[title].Range = new Range(marker.tm, result[title].Range.End);
                            break;
                        case "end":
                            result[title].Range = new Range(result[title].Range.Start, marker.tm);
                            break;
                        default:
                            Logger.Error($"unsupported marker title: {marker.cm}");
                            break;
                    }

                    // update
                }
                else
                {
                    // The first marker of a title only seeds the scene: both bounds take its frame
                    // and its action is ignored.
                    Logger.Debug($"scene with prefix {title} added");
                    result.Add(title, new Scene()
                    {
                        Range = new Range(marker.tm, marker.tm),
                        Loop = 1
                    });
                }
            });

            return result;
        }

        public class LottieFile
        {
            public class Marker
            {
                [JsonIgnore]
                public int tm;

                /// <summary>
                /// The JSON frame may be fractional; this write-only setter rounds with
                /// Math.Round's default to-even rule, so 59.6 gives 60 and 60.5 gives 60.
                /// </summary>
                [JsonProperty(PropertyName = "tm")]
                private double tmValue { set { tm = (int)Math.Round(value); } }

                [JsonProperty(PropertyName = "cm")]
                public string cm = string.Empty;
            }

            public class Scene
            {
                // scene 중에 startFrame과 endFrame은 필드는 존재하지만 값이 없는 형식으로 구성됨
                [JsonProperty(PropertyName = "startFrame")]
                public int startFrame;

                [JsonProperty(PropertyName = "endFrame")]
                public int endFrame;

                [JsonProperty(PropertyName = "loop")]
                public int loop;

                [JsonProperty(PropertyName = "type")]
                public string type = string.Empty;
            }

            [JsonProperty(PropertyName = "markers")]
            public List<Marker> markers = new List<Marker>();

            [JsonProperty(PropertyName = "scenes")]
            public List<Scene> scenes = new List<Scene>();
        }

        public class Scene
        {
            public Range Range;
            public int Loop;
        }
    }
}
