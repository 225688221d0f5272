using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>Where a focused tile stands, as the text to speak reads it: in its group (grouped) or in the whole layer.</summary>
    internal class TTSItemPosition
    {
        public TTSItemPosition(bool grouped, int totalCount, int groupIndex, int itemIndex, int groupItemCount)
        {
            Grouped = grouped;
            TotalCount = totalCount;
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
            GroupItemCount = groupItemCount;
        }

        public bool Grouped { get; }
        public int TotalCount { get; }
        public int GroupIndex { get; }
        public int ItemIndex { get; }
        public int GroupItemCount { get; }
    }

    /// <summary>
    /// The text spoken for a focused tile: the layer's (group's) title and subtitle, the tile's
    /// title and subtitle, and its place ("N of M") in its group or layer. Null when speech is off.
    /// </summary>
    internal static class MakeTTS
    {
        public static string MakeTtsString(TileViewModel tile, TtsPlayer.Mode mode = TtsPlayer.Mode.FirstPlay, TTSItemPosition position = null, string title = null, string subtitle = null, bool partialUI = false)
        {
            if (TtsPlayer.FlagEnable() == false || CurrentState.MovingState)
            {
                return null;
            }
            var parts = new List<string>();
            Add(parts, title);
            if (!partialUI)
            {
                Add(parts, subtitle);
            }
            Add(parts, tile?.CurrentElement?.Title);
            Add(parts, tile?.CurrentElement?.Subtitle);
            if (position != null)
            {
                int count = position.Grouped ? position.GroupItemCount : position.TotalCount;
                if (count > 0 && position.ItemIndex >= 0)
                {
                    parts.Add(string.Format(ResourceTts.Text(ResourceTts.TextType.RT_TTS_Ordering) ?? "{0} of {1}", (position.ItemIndex + 1).ToString(), count.ToString()));
                }
            }
            string text = string.Join(", ", parts);
            FSLogger.DebugC($"make tts ({mode}): {text}");
            return text;
        }

        private static void Add(List<string> parts, string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                parts.Add(text);
            }
        }
    }
}
