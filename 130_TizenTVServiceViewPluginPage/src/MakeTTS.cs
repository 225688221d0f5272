/*
 * Builds the spoken text-to-speech string for a focused tile, or returns null when speech should
 * not happen. MakeTtsString runs a few guard checks, then joins text from the private helpers in a
 * fixed order: first-play app title and banner, the edit-mode notice, the group title and count,
 * device type, the title and content detail or subtitle, tooltip, position in the element set,
 * button label, and the more-option hint. Static flags on ResourcePConScreen decide which parts
 * are spoken, and MakeTtsString clears isFirstVoiceGuideForEdit partway through. Content detail
 * and button text are read from JSON tokens on the tile's current element through Newtonsoft.
 */
using System;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Text.PConScreen;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    static class MakeTTS
    {
        /// <summary>
        /// Returns null when TTS is disabled, the power state is not active, or
        /// CurrentState.MovingState is set, so callers must handle null. Otherwise it returns the
        /// comma-joined text, with the optional group, edit and status parts left out when they do
        /// not apply.
        /// </summary>
        public static string MakeTtsString(TileViewModel tile, TtsPlayer.Mode mode, int groupCount = 0, string groupTitle = null, string groupSubtitle = null)
        {
            FSPowerManager fsPowerManager = new FSPowerManager();
            if (TtsPlayer.FlagEnable() == false || fsPowerManager.PowerState() != FSPowerManager.PowerStates.PowerStateActive)
            {
                return null;
            }

            if (CurrentState.MovingState)
            {
                return null;
            }

            // On the first highlight after a resume with a device, the focused tile's ID is stored
            // in ResourcePConScreen.FirstVoiceGuideItem for use elsewhere. The null-conditional
            // means a tile without a Tile object stores null.
            if (ResourcePConScreen.isFirstVoiceGuideWithDeviceForResume && mode == TtsPlayer.Mode.HighlightWithVGFirstPlay)
            {
                ResourcePConScreen.FirstVoiceGuideItem = tile.Tile?.ID;
                FSLogger.Debug("ResourcePConScreen.FirstVoiceGuideItem : " + ResourcePConScreen.FirstVoiceGuideItem);
            }

            string Tts = "";

            Tts += GetTextFirstPlay(mode);
            Tts += GetTextEditmode(groupCount);
            Tts += GetTextGroupTitle(mode, groupTitle, groupSubtitle, groupCount);
            // The flag is cleared only after GetTextEditmode and GetTextGroupTitle have read it.
            // Clearing it earlier would drop the edit-mode notice and let the group title be
            // spoken instead. Clearing it here makes the edit notice a one-time announcement.
            ResourcePConScreen.isFirstVoiceGuideForEdit = false;
            Tts += GetTextDeviceType(tile);
            bool existContentTitle;
            string ContentOrSubtitle = GetTextContentOrSubtitle(mode, tile, out existContentTitle);
            // A non-blank content title stands in for the element title, so only one of the two is
            // spoken.
            if (existContentTitle)
            {
                Tts = Tts + ", " + ContentOrSubtitle;
            }
            else
            {
                Tts = Tts + ", " + tile?.CurrentElement?.Title + ", " + ContentOrSubtitle;
            }
            Tts += GetTextExtension(tile);
            Tts += GetTextStatus(tile);
            Tts += GetTextButton(tile);

            // The more-option hint is added only when the tile has menu items, and never in the
            // Move or MoveItemFocus modes.
            if (tile?.HasMenuItem() == true && mode != TtsPlayer.Mode.Move && mode != TtsPlayer.Mode.MoveItemFocus)
            {
                Tts = Tts + ", " + ResourceTts.Text(ResourceTts.TextType.MoreOption);
            }

            // Removes any NUL characters from the assembled text before it is logged and returned.
            Tts = Tts.Replace("\0", string.Empty);

            FSLogger.Debug("make tts : " + Tts);
            return Tts;
        }

        /// <summary>
        /// Reads the "device_type_text" key from the element's UiExtension. It returns ", " plus
        /// that value, or an empty string when the key is absent or its value is empty.
        /// </summary>
        private static string GetTextDeviceType(TileViewModel tile)
        {
            string deviceTypeText = "";

            if (tile?.CurrentElement?.UiExtension != null)
            {
                FSLogger.Debug(string.Format("make tts UiExtension: {0}", tile?.CurrentElement?.UiExtension));
                string tempTypeText = tile?.CurrentElement?.UiExtension["device_type_text"]?.ToString();
                if (!string.IsNullOrEmpty(tempTypeText))
                {
                    deviceTypeText = deviceTypeText + ", " + tempTypeText;
                    FSLogger.Debug("make tts device_type_text: " + deviceTypeText);
                }
            }

            return deviceTypeText;
        }

        /// <summary>
        /// Runs only while isFirstVoiceGuideForEdit is set. It announces entering or leaving edit
        /// mode, then appends the MixItems count phrase. string.Format is applied to the whole
        /// accumulated text, so the count fills the placeholder of the MixItems resource. When
        /// editing has started, the count is reduced by one first. For example, a groupCount of 5
        /// is spoken as 4.
        /// </summary>
        private static string GetTextEditmode(int groupCount)
        {
            string text = "";
            if (ResourcePConScreen.isFirstVoiceGuideForEdit)
            {
                if (ResourcePConScreen.isStartedEdit)
                {
                    text += Resources.TV_SID_EDIT_MODE_VG + ", ";
                }
                else
                {
                    text += $"{Resources.COM_SID_EXIT} {Resources.TV_SID_EDIT_MODE_VG}, ";
                }
                text += $"{ResourceTts.Text(ResourceTts.TextType.MixItems)}, ";
                if (ResourcePConScreen.isStartedEdit)
                {
                    groupCount--;
                }
                text = string.Format(text, groupCount.ToString());
            }

            return text;
        }

        /// <summary>
        /// Adds text only in HighlightWithVGFirstPlay mode. It returns the app title and the top
        /// banner guide, each followed by ", ".
        /// </summary>
        private static string GetTextFirstPlay(TtsPlayer.Mode mode)
        {
            string text = "";
            if (mode == TtsPlayer.Mode.HighlightWithVGFirstPlay)
            {
                text += $"{ResourcePConScreen.GetAppTitle()}, ";
                text += $"{ResourcePConScreen.GetTopBannerGuide()}, ";
            }
            return text;
        }

        /// <summary>
        /// Returns nothing while either edit flag is set, so the edit notice and the group title
        /// are never both spoken. Otherwise it speaks the title, subtitle and item count, and only
        /// in the two HighlightWith modes and MoveItemFocus.
        /// </summary>
        private static string GetTextGroupTitle(TtsPlayer.Mode mode, string groupTitle, string groupSubtitle, int groupCount)
        {
            string text = "";
            if (ResourcePConScreen.isFirstVoiceGuideForEdit || ResourcePConScreen.isStartedEdit)
            {
                return text;
            }

            if (mode == TtsPlayer.Mode.HighlightWithVGFirstPlay || mode == TtsPlayer.Mode.HighlightWithoutVGFirstPlay || mode == TtsPlayer.Mode.MoveItemFocus)
            {
                if (!string.IsNullOrWhiteSpace(groupTitle))
                {
                    text = groupTitle + " ";
                }
                if (!string.IsNullOrWhiteSpace(groupSubtitle))
                {
                    text = text + groupSubtitle + " ";
                }
                if (mode != TtsPlayer.Mode.Remove && mode != TtsPlayer.Mode.RemoveItemFocus)
                {
                    string countText = $"{ResourceTts.Text(ResourceTts.TextType.MixItems)}, ";
                    // Only the item-count resource is used as the format string; group title and
                    // subtitle are appended as plain text.
                    text = text + string.Format(countText, groupCount.ToString());
                }
            }

            return text;
        }

        /// <summary>
        /// Reads content detail only in the Highlight and HighlightWithoutVGFirstPlay modes, by
        /// converting the element's ContentDetail token. existContentTitle is true only when
        /// content_title is non-blank. In other modes, or when no detail text results, it falls
        /// back to the subtitles.
        /// </summary>
        private static string GetTextContentOrSubtitle(TtsPlayer.Mode mode, TileViewModel tile, out bool existContentTitle)
        {
            existContentTitle = false;
            string text = "";
            if (mode == TtsPlayer.Mode.Highlight || mode == TtsPlayer.Mode.HighlightWithoutVGFirstPlay)
            {
                ContentDetail contentDetail = tile?.CurrentElement?.ContentDetail?.ToObject<ContentDetail>();

                if (contentDetail != null)
                {
                    if (!string.IsNullOrWhiteSpace(contentDetail.content_title))
                    {
                        text = text + contentDetail.content_title + " ";
                        existContentTitle = true;
                    }
                    bool onAir = contentDetail.on_air;
                    // For on-air content, a movie speaks its year, channel and rating. Any other
                    // type speaks its season, episode, channel and rating. In both cases
                    // ContentDetail appends the on-now phrase.
                    if (onAir)
                    {
                        switch (contentDetail.contents_type)
                        {
                            case "movie":
                                string channelName = contentDetail.ch_name;
                                text += ContentDetail(year: contentDetail.year, channelName: channelName, parentalRating: contentDetail.parental_rating, onAir: onAir);
                                break;
                            default:
                                text += ContentDetail(season: contentDetail.season, episode: contentDetail.episode, channelName: contentDetail.ch_name, parentalRating: contentDetail.parental_rating, onAir: onAir);
                                break;
                        }
                    }
                    else
                    {
                        // For content that is not on air, the spoken fields depend on
                        // contents_type. An unrecognized type adds nothing, which lets the
                        // subtitle fallback below apply.
                        switch (contentDetail.contents_type)
                        {
                            case "season":
                                text += ContentDetail(season: contentDetail.season);
                                break;
                            case "episode":
                                text += ContentDetail(season: contentDetail.season, episode: contentDetail.episode, parentalRating: contentDetail.parental_rating);
                                break;
                            case "show":
                                text += ContentDetail(numberOfSeason: contentDetail.number_of_seasons, numberOfEpisode: contentDetail.number_of_episodes);
                                break;
                            case "movie":
                                text += ContentDetail(year: contentDetail.year);
                                break;
                            default:
                                break;
                        }
                    }
                    FSLogger.Debug($"tts={text}, Contents_type : {contentDetail.contents_type}, onAir : {onAir}");
                }
            }

            // The subtitle is used only when no content detail text was produced. Subtitle2 is
            // added only together with a non-empty Subtitle.
            if (string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(tile?.CurrentElement?.Subtitle))
            {
                text = text + ", " + tile.CurrentElement.Subtitle;

                if (!string.IsNullOrEmpty(tile?.CurrentElement?.Subtitle2))
                {
                    text = text + ", " + tile.CurrentElement.Subtitle2;
                }
            }
            return text;
        }

        /// <summary>
        /// Each non-empty argument adds a space-prefixed piece, in this fixed order: season,
        /// episode, channel name, year, rating, season count, episode count, then on-now. The
        /// arguments callers leave out stay null and add nothing.
        /// </summary>
        private static string ContentDetail(
            string season = null,
            string episode = null,
            string year = null,
            string channelNum = null,
            string channelName = null,
            string numberOfSeason = null,
            string numberOfEpisode = null,
            string parentalRating = null,
            bool onAir = false
            )
        {
            string text = "";
            if (!string.IsNullOrEmpty(season))
            {
                text = text + " " + string.Format(ResourceTts.Text(ResourceTts.TextType.Season), season);
            }
            if (!string.IsNullOrEmpty(episode))
            {
                text = text + " " + string.Format(ResourceTts.Text(ResourceTts.TextType.Episode), episode);
            }
            if (!string.IsNullOrEmpty(channelName))
            {
                text = text + " " + channelName;
            }
            if (!string.IsNullOrEmpty(year))
            {
                text = text + " " + year;
            }
            if (!string.IsNullOrEmpty(parentalRating))
            {
                text = text + " " + parentalRating;
            }
            // The count is parsed only to choose between the singular and plural resource, and the
            // original string is what gets formatted. For example, "3" uses NumberOfSeasons with
            // "3", while "1" uses NumberOfSeason. A value of 0, or one that does not parse, adds
            // nothing.
            if (!string.IsNullOrEmpty(numberOfSeason))
            {
                int intNumberOfSeason = StringToInt(numberOfSeason);
                if (intNumberOfSeason > 1)
                {
                    text = text + " " + string.Format(ResourceTts.Text(ResourceTts.TextType.NumberOfSeasons), numberOfSeason);
                }
                else if (intNumberOfSeason == 1)
                {
                    text = text + " " + string.Format(ResourceTts.Text(ResourceTts.TextType.NumberOfSeason), numberOfSeason);
                }
            }
            if (!string.IsNullOrEmpty(numberOfEpisode))
            {
                int intNumberOfEpisode = StringToInt(numberOfEpisode);
                if (intNumberOfEpisode > 1)
                {
                    text = text + " " + string.Format(ResourceTts.Text(ResourceTts.TextType.NumberOfEpisodes), numberOfEpisode);
                }
                else if (intNumberOfEpisode == 1)
                {
                    text = text + " " + string.Format(ResourceTts.Text(ResourceTts.TextType.NumberOfEpisode), numberOfEpisode);
                }
            }
            if (onAir)
            {
                text = text + " " + ResourceTts.Text(ResourceTts.TextType.OnNow);
            }

            return text;
        }

        /// <summary>
        /// Parses with NumberStyles.Any in the invariant culture, so input such as " 1,000 " yields
        /// 1000. Any failure is logged and returns 0, which the count checks in ContentDetail treat
        /// as nothing to say.
        /// </summary>
        private static int StringToInt(string str)
        {
            try
            {
                int intValue = Int32.Parse(str, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
                return intValue;
            }
            catch (Exception)
            {
                FSLogger.Error(str + " is not in the correct format");
                return 0;
            }
        }

        /// <summary>
        /// Appends the element's tooltip message after a space when it is non-empty.
        /// </summary>
        private static string GetTextExtension(TileViewModel tile)
        {
            string text = "";
            if (!string.IsNullOrEmpty(tile?.CurrentElement?.TooltipMsg))
            {
                text = text + " " + tile?.CurrentElement?.TooltipMsg;
            }
            return text;
        }
        /// <summary>
        /// IndexInAllElements holds a zero-based index in Item1 and a total in Item2. The position
        /// is spoken only when the total is above 1. For example, Item1 0 and Item2 3 speak the
        /// Item phrase, then MixOf formatted with "1" and "3".
        /// </summary>
        private static string GetTextStatus(TileViewModel tile)
        {
            string text = "";
            if ((tile?.CurrentElement?.IndexInAllElements) != null)
            {
                int max = tile.CurrentElement.IndexInAllElements.Item2;
                if (max > 1)
                {
                    text = text + " " + ResourceTts.Text(ResourceTts.TextType.Item);
                    int i = tile.CurrentElement.IndexInAllElements.Item1 + 1;
                    text = text + " " + string.Format(ResourceTts.Text(ResourceTts.TextType.MixOf), i.ToString(), max.ToString());
                }
            }
            return text;
        }

        /// <summary>
        /// Converts UiExtension to Extension and appends ", &lt;btn_text&gt; &lt;Button phrase&gt;"
        /// when btn_text is present.
        /// </summary>
        private static string GetTextButton(TileViewModel tile)
        {
            string text = "";
            if (tile?.CurrentElement?.UiExtension != null)
            {
                Extension extension = tile.CurrentElement.UiExtension.ToObject<Extension>();
                if (extension?.btn_text != null)
                {
                    text = text + ", " + extension?.btn_text + " " + ResourceTts.Text(ResourceTts.TextType.Button);
                }
            }

            return text;
        }
    }

    /// <summary>
    /// Target type for the UiExtension conversion. Newtonsoft matches the btn_text property to the
    /// JSON key of the same name.
    /// </summary>
    class Extension
    {
        public string btn_text { get; set; }
    }
}
