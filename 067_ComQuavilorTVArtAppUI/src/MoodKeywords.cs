/*
 * Translates spoken mood words into content tag strings. Three static maps turn color, feeling and
 * sound vocabulary into tags starting with "color_", "feeling_" or "sound_". Each map has an exact
 * lookup and a random pick over its entries. Two classifiers tell which kinds of mood tag a list
 * or a single tag holds, using substring tests on those prefixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal static class MoodKeywords
    {
        /// <summary>
        /// One shared generator serves all three random pickers, so they draw from one sequence.
        /// </summary>
        private static readonly Random Rand = new Random();
        /// <summary>
        /// Many words share a tag. Eight of the 26 keys (warm, vivid, orange, yellow_orange,
        /// yellow, brown, beige, gold) map to "color_yellow".
        /// </summary>
        private static readonly Dictionary<string, string> ColorMap = new Dictionary<string, string>
        {
            ["warm"] = "color_yellow",
            ["bright"] = "color_white",
            ["cool"] = "color_blue",
            ["dark"] = "color_black",
            ["vivid"] = "color_yellow",
            ["red"] = "color_red",
            ["red_orange"] = "color_red",
            ["orange"] = "color_yellow",
            ["yellow_orange"] = "color_yellow",
            ["yellow"] = "color_yellow",
            ["yellow_green"] = "color_green",
            ["green"] = "color_green",
            ["blue_green"] = "color_green",
            ["blue"] = "color_blue",
            ["blue_violet"] = "color_blue",
            ["purple"] = "color_purple",
            ["red_violet"] = "color_purple",
            ["pink"] = "color_red",
            ["black"] = "color_black",
            ["grey"] = "color_black",
            ["silver"] = "color_white",
            ["white"] = "color_white",
            ["brown"] = "color_yellow",
            ["beige"] = "color_yellow",
            ["ivory"] = "color_white",
            ["gold"] = "color_yellow"
        };

        /// <summary>
        /// Two keys differ from their tags: "good" maps to "feeling_goodfornow" and "decorative"
        /// maps to "feeling_modern". All nine tags are distinct.
        /// </summary>
        private static readonly Dictionary<string, string> FeelingMap = new Dictionary<string, string>
        {
            ["good"] = "feeling_goodfornow",
            ["exciting"] = "feeling_exciting",
            ["happy"] = "feeling_happy",
            ["relaxing"] = "feeling_relaxing",
            ["dreamy"] = "feeling_dreamy",
            ["romantic"] = "feeling_romantic",
            ["refreshing"] = "feeling_refreshing",
            ["decorative"] = "feeling_modern",
            ["useful"] = "feeling_useful"
        };

        /// <summary>
        /// Keys are mostly plural and tags singular. Note that the key "crowdeds" maps to
        /// "sound_crowd". All 17 tags are distinct.
        /// </summary>
        private static readonly Dictionary<string, string> SoundMap = new Dictionary<string, string>
        {
            ["bells"] = "sound_bell",
            ["birds"] = "sound_bird",
            ["bonfire"] = "sound_bonfire",
            ["bubbles"] = "sound_bubbles",
            ["clap"] = "sound_clap",
            ["crowdeds"] = "sound_crowd",
            ["footsteps"] = "sound_footsteps",
            ["lasers"] = "sound_laser",
            ["laugh"] = "sound_laugh",
            ["rain"] = "sound_rain",
            ["rustle"] = "sound_rustle",
            ["sirens"] = "sound_sirens",
            ["thunder"] = "sound_thunder",
            ["typewriters"] = "sound_typewriter",
            ["underwater"] = "sound_underwater",
            ["water"] = "sound_water",
            ["wind"] = "sound_wind"
        };

        internal const string RandomVocab = "other";
        internal const string Intensity = "intensity";
        internal const string More = "more";
        internal const string Less = "less";

        private const string PrefixColor = "color_";
        private const string Black = "color_black";
        private const string Blue = "color_blue";
        private const string Green = "color_green";
        private const string Purple = "color_purple";
        private const string Red = "color_red";
        private const string White = "color_white";
        private const string Yellow = "color_yellow";

        private const string PrefixFeeling = "feeling_";
        private const string Dreamy = "feeling_dreamy";
        private const string Exciting = "feeling_exciting";
        private const string GoodForNow = "feeling_goodfornow";
        private const string Happy = "feeling_happy";
        private const string Modern = "feeling_modern";
        private const string Refreshing = "feeling_refreshing";
        private const string Relaxing = "feeling_relaxing";
        private const string Romantic = "feeling_romantic";
        private const string Useful = "feeling_useful";

        private const string PrefixSound = "sound_";

        /// <summary>
        /// Lookup uses the dictionary's default comparer, so it is exact and case-sensitive: "Rain"
        /// or "RAIN" would not match. A null vocab makes TryGetValue throw ArgumentNullException.
        /// </summary>
        internal static bool TryGetColorTag(string vocab, out string tag)
        {
            return ColorMap.TryGetValue(vocab, out tag);
        }

        internal static string GetRandomColorTag()
        {
            // Next(Count) returns 0 to Count-1, and ElementAt walks the dictionary's enumeration
            // to that position. Picks are uniform over keys, not tags, so "color_yellow" comes up
            // 8 times in 26 while "color_purple" comes up 2 in 26.
            var index = Rand.Next(ColorMap.Count);
            return ColorMap.ElementAt(index).Value;
        }

        internal static bool TryGetFeelingTag(string vocab, out string tag)
        {
            return FeelingMap.TryGetValue(vocab, out tag);
        }

        internal static string GetRandomFeelingTag()
        {
            var index = Rand.Next(FeelingMap.Count);
            // Keys and tags are one-to-one here, so each of the nine feeling tags has a 1 in 9
            // chance.
            return FeelingMap.ElementAt(index).Value;
        }

        internal static bool TryGetSoundTag(string vocab, out string tag)
        {
            return SoundMap.TryGetValue(vocab, out tag);
        }

        internal static string GetRandomSoundTag()
        {
            var index = Rand.Next(SoundMap.Count);
            // The 17 sound tags are one-to-one with keys, so each has a 1 in 17 chance.
            return SoundMap.ElementAt(index).Value;
        }

        internal static void CheckContainedTag(List<string> moodTags, out bool feeling, out bool color, out bool sound)
        {
            feeling = false;
            color = false;
            sound = false;
            // A null list leaves all three flags false. The tests are else-if and substring-based,
            // so a tag containing two prefixes counts only for the first in the order feeling,
            // color, sound. For example, "x_feeling_color_y" sets only feeling.
            if (moodTags != null)
                foreach (var tag in moodTags)
                    if (tag.Contains(PrefixFeeling))
                        feeling = true;
                    else if (tag.Contains(PrefixColor))
                        color = true;
                    else if (tag.Contains(PrefixSound))
                        sound = true;

            ArtLog.I($"Mood tag. Feeling : {feeling} , Color : {color} , Sound : {sound}");
        }

        internal static bool IsMoodTag(string tag)
        {
            // Null and empty are rejected before any substring test.
            if (string.IsNullOrEmpty(tag))
                return false;

            var feeling = tag.Contains(PrefixFeeling);
            var color = tag.Contains(PrefixColor);
            var sound = tag.Contains(PrefixSound);
            ArtLog.E($"Tag : {tag} , Feeling : {feeling} , Color : {color} , Sound : {sound}");
            // Unlike CheckContainedTag, all three prefixes are tested independently, and a match
            // on any one makes it a mood tag.
            return feeling || color || sound;
        }
    }
}
