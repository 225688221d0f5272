/*
 * Reads a Lottie JSON file and turns its explicit scenes and its markers into named frame ranges
 * with loop counts. Newtonsoft.Json fills LottieFile from the "markers" and "scenes" keys.
 * ParseLottieMarkers then builds a dictionary keyed by name: explicit scenes go in first, and
 * markers are used only for names that no scene already has. IsMarkerExist is a separate text
 * search of the file that does not parse the JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;

namespace ViewPluginDigitalButlerPreview.Animation;

/// <summary>
/// helper class to parse lottie file
/// focusing on markers(for loading scenes)
/// </summary>
public static class LottieTool
{
    public class LottieFile
    {
        [JsonProperty(PropertyName = "markers")]
        public List<Marker> markers = new();

        [JsonProperty(PropertyName = "scenes")]
        public List<Scene> scenes = new();

        public class Marker
        {
            [JsonProperty(PropertyName = "tm")]
            public int tm = 0;

            [JsonProperty(PropertyName = "cm")]
            public string cm = string.Empty;
        }

        public class Scene
        {
            [JsonProperty(PropertyName = "startFrame")]
            public int startFrame = 0;

            [JsonProperty(PropertyName = "endFrame")]
            public int endFrame = 0;

            [JsonProperty(PropertyName = "loop")]
            public int loop = 0;

            [JsonProperty(PropertyName = "type")]
            public string type = string.Empty;
        }
    }

    public class Scene
    {
        public System.Range Range;
        public int Loop = 0;
    }

    /// <summary>
    /// Matches the marker as plain text on any line of the file, so text that appears outside the
    /// markers array also counts. A missing file gives false instead of an exception.
    /// </summary>
    public static bool IsMarkerExist(string lottiePath, string marker)
    {
        if (!File.Exists(lottiePath))
        {
            return false;
        }

        foreach (string line in File.ReadAllLines(lottiePath))
        {
            if (line.Contains(marker))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Any read or parse error is logged and gives an empty LottieFile, so callers get empty lists
    /// instead of an exception.
    /// </summary>
    public static LottieFile ReadLottieFile(string lottiePath)
    {
        try
        {
            string json = File.ReadAllText(lottiePath);
            LottieFile? file = JsonConvert.DeserializeObject<LottieFile>(json);
            // If the JSON sets "markers" or "scenes" to null, that replaces the initialised list;
            // this case is only logged here.
            if (file != null && (file.markers == null || file.scenes == null || file.markers.Count + file.scenes.Count == 0))
            {
                PreviewLogger.Error($"lottie load might fail: Markers[{file.markers?.Count ?? -1}] Scene[{file.scenes?.Count ?? -1}]");
                PreviewLogger.Error($"Content was : {json}");
            }
            return file;
        }
        catch (Exception ex)
        {
            PreviewLogger.Error($"Failed to parse {lottiePath}");
            PreviewLogger.Error($"{ex.Message}");
            PreviewLogger.Error($"Error occurred but not critical. continue");
            return new LottieFile();
        }
    }

    /// <summary>
    /// Parse Lottie's markers\Scene
    /// </summary>
    /// <param name="lottie">lottie file</param>
    /// <returns>parsed markers</returns>
    public static Dictionary<string, Scene> ParseLottieMarkers(LottieFile lottie)
    {
        // Keys are scene types or marker name prefixes, and each key maps to a frame range and a
        // loop count.
        Dictionary<string, Scene> result = new();

        // First, load existing Scenes
        lottie.scenes.ForEach(scene =>
        {
            // The first scene with a given type wins. Later duplicates are logged and skipped.
            if (!result.ContainsKey(scene.type))
            {
                PreviewLogger.Debug($"scene with type {scene.type} added");
                // A loop value of 0 is stored as 1. For example, startFrame 10, endFrame 40 and
                // loop 0 become Range 10..40 with Loop 1.
                result.Add(scene.type, new Scene { Range = scene.startFrame..scene.endFrame, Loop = scene.loop != 0 ? scene.loop : 1 });
            }
            else
            {
                PreviewLogger.Error($"scene with type {scene.type} already exist");
            }
        });

        /*
           lottie marker summary
             markers:[{tm: 0, cm: "valid"},
                      {tm: 6, cm: "valid:start"},
                      {tm: 37, cm: "device_warning"},
                      {tm: 67, cm: "valid:end"},
                      {tm: 84, cm: "failed:start"},
                      {tm: 134, cm: "failed:end"}]

         */
        var newMarkerTitles = lottie.markers
            .Select(marker => marker.cm)
            .Select(title => title.Split(':')[0])
            .ToHashSet()
            .Where(title => !result.ContainsKey(title));

        // newMarkerTitles is lazy, so each enumeration rebuilds it and checks it against the
        // current contents of result.
        PreviewLogger.Debug($"Creating scene from markers: [{string.Join(", ", newMarkerTitles)}]");

        // ToList runs the filter before ForEach adds anything, so only names that are explicit
        // scene types are excluded. With the summary above and no scenes: "valid" (tm 0) creates
        // 0..0, "valid:start" changes it to 6..0, and "valid:end" changes it to 6..67.
        // "device_warning" becomes 37..37. "failed:start" creates 84..84, and "failed:end" changes
        // it to 84..134.
        lottie.markers
            .Where(marker => newMarkerTitles.Any(prefix => marker.cm.StartsWith(prefix))).ToList()
            .ForEach(marker =>
            {
                string[] titles = marker.cm.Split(':');
                string prefix = titles[0];
                // A title with no colon has an empty postfix. Any text after a second colon is
                // ignored.
                string postfix = titles.Length > 1 ? titles[1] : string.Empty;

                // The first marker for a prefix creates the entry at its own frame, whatever its
                // postfix. Only later markers with the same prefix move the start or end.
                if (result.ContainsKey(prefix))
                {
                    switch (postfix)
                    {
                        case "start":
                            result[prefix].Range = marker.tm..result[prefix].Range.End;
                            break;
                        case "end":
                            result[prefix].Range = result[prefix].Range.Start..marker.tm;
                            break;
                        default:
                            // A second bare marker, or any postfix other than start or end, leaves
                            // the range unchanged.
                            PreviewLogger.Error($"unsupported marker title: {marker.cm}");
                            break;
                    }
                }
                else
                {
                    PreviewLogger.Debug($"scene with prefix {prefix} added");
                    result.Add(prefix, new Scene { Range = marker.tm..marker.tm, Loop = 1 });
                }
            });

        return result;
    }
}
