/*
 * Builds spoken text for the art grid, its edit mode, option buttons and the empty-content view,
 * and hands each finished string to TTSControl.Instance.Play. The first-entry flags add a one-time
 * prefix to the first focus announcement (category and item count, or item count and checkbox) and
 * are cleared as soon as it is used. A private deletion flag links the calls in order:
 * PlayDeleteContentTTS sets it, and whichever grid focus, option button focus or no-content
 * announcement comes next passes true as Play's second argument and clears it.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Holds one-shot announcement state for a grid; the caller sets the three public flags through
    /// the constructor and can set them again later to have a prefix spoken once more.
    /// </summary>
    class GridViewTTS
    {
        /// <summary>
        /// Set only by PlayDeleteContentTTS and read and reset by the next PlayGridFocusTTS,
        /// PlayOptionButtonFocusTTS or PlayNoContentViewTTS, so exactly one announcement after a
        /// deletion passes true as the interrupt argument.
        /// </summary>
        private bool flagContentDeleted = false;
        public bool FlagFirstEntranceTTS { get; set; }
        public bool FlagFirstSlideSettingEnteredTTS { get; set; }
        public bool FlagFirstEditModeEnteredTTS { get; set; }

        public GridViewTTS(bool flagFirstEntranceTTS, bool flagFirstSlideSettingEnteredTTS, bool flagFirstEditModeEnteredTTS)
        {
            this.FlagFirstEntranceTTS = flagFirstEntranceTTS;
            this.FlagFirstSlideSettingEnteredTTS = flagFirstSlideSettingEnteredTTS;
            this.FlagFirstEditModeEnteredTTS = flagFirstEditModeEnteredTTS;
        }

        public void PlayGridFocusTTS(DataManagement.Category CurrentCategory, DataManagement.Content currentContent, GridOptionData gridOptionData, string itemCountText)
        {
            string strTTS = string.Empty;
            bool flagInterruptTTS = false;

            // The flag is cleared before the prefix is built, so only one focus gets it. Example:
            // a category that is the current slideshow, named "Favorites", with itemCountText "12
            // items", gives the TV_SID_FRAME_SLIDESHOW_ON text + ", Favorites, 12 items, " before
            // the title.
            if (FlagFirstEntranceTTS)
            {
                FlagFirstEntranceTTS = false;
                if (gridOptionData.IsCurrentSlideShowCategory(CurrentCategory))
                {
                    strTTS += ArtAppTextResources.Resources.TV_SID_FRAME_SLIDESHOW_ON + ", ";
                }

                strTTS += CurrentCategory.CategoryName + ", " + itemCountText + ", ";
            }

            // With null content both ?. reads give null, which concatenation treats as empty, so
            // the text ends in ", " with no title or artist.
            strTTS += currentContent?.Title + ", " + currentContent?.ArtistName;

            if (flagContentDeleted)
            {
                flagContentDeleted = false;
                flagInterruptTTS = true;
            }

            TTSControl.Instance.Play(strTTS, flagInterruptTTS);
        }

        public void PlayEditModeGridFocusTTS(int numOfItem, ComponentEventArgs args, ArtGridV gridComp, DataManagement.Category CurrentCategory, DataManagement.Content currentContent)
        {
            string strTTS = string.Empty;

            // numOfItem above 1 picks COM_TV_SID_ITEMS, while 1, 0 or a negative count picks
            // COM_ITEM. For 3 the prefix is "3, " + COM_TV_SID_ITEMS + ", " + COM_TV_SID_CHECKBOX
            // + ", ".
            if (FlagFirstEditModeEnteredTTS)
            {
                FlagFirstEditModeEnteredTTS = false;

                strTTS += numOfItem.ToString() + ", ";
				strTTS += numOfItem > 1 ? ArtAppTextResources.Resources.COM_TV_SID_ITEMS : ArtAppTextResources.Resources.COM_ITEM;
                strTTS += ", " + ArtAppTextResources.Resources.COM_TV_SID_CHECKBOX + ", ";
            }

            // If the bridge is not an ArtGridBridge or GetItem returns null, the ?? false makes it
            // speak the unchecked text instead of throwing.
            strTTS += ((gridComp.GetBridge() as ArtGridBridge)?.GetItem(args.CurrentItemIndex)?.Checked ?? false) ? ArtAppTextResources.Resources.COM_TV_SID_CHECKED : ArtAppTextResources.Resources.COM_TV_SID_UNCHECKED_KR_UN;
            strTTS += ", " + currentContent?.Title + ", " + currentContent?.ArtistName;

            // This method ignores the deletion flag and uses the one-argument Play.
            TTSControl.Instance.Play(strTTS);
        }

        public void PlayChangeStateTTS(ComponentEventArgs args, ArtGridV gridComp)
        {
            string strTTS = string.Empty;
            // The title part of the log is empty when ItemData is not a Content.
            ArtLog.I($"{args.CurrentGroupIndex} - {args.CurrentItemIndex} : {(args.ItemData as DataManagement.Content)?.Title}");

            // Same null-tolerant lookup as in edit-mode focus; only the state word is spoken,
            // without the title.
            if ((gridComp.GetBridge() as ArtGridBridge)?.GetItem(args.CurrentItemIndex)?.Checked ?? false)
            {
                strTTS += ArtAppTextResources.Resources.COM_TV_SID_CHECKED;
            }
            else
            {
                strTTS +=  ArtAppTextResources.Resources.COM_TV_SID_UNCHECKED_KR_UN;
            }

            TTSControl.Instance.Play(strTTS);
        }

        public void PlaySlideShowStartTTS(OptionButton button, DataManagement.Category CurrentCategory, GridOptionData gridOptionData)
        {
            // A null button is logged and nothing is spoken.
            if (button == null)
            {
                ArtLog.E($"button is null");
                return;
            }

            string strTTS = string.Empty;

            if (button.Action == OptionAction.GridStartSlideShow)
            {
                // If this category is already the running slideshow, only the changed interval is
                // spoken. Otherwise the set-slideshow text comes first, then the rotate text. In
                // both cases the button label passes through GetButtonTTSStr before string.Format
                // inserts it.
                if (gridOptionData.IsCurrentSlideShowCategory(CurrentCategory))
                {
                    strTTS += string.Format(ArtAppTextResources.Resources.TV_SID_FRAME_MIX_DURATION_HAS_BEEN_CHANGED_TO, GetButtonTTSStr(button.DisplayName));
                }
                else
                {
                    strTTS += ArtAppTextResources.Resources.TV_SID_FRAME_SLIDESHOW_IS_SET + ", ";
                    strTTS += string.Format(ArtAppTextResources.Resources.TV_SID_FRAME_MIX_COLLECTION_WILL_ROTATE_EVERY, GetButtonTTSStr(button.DisplayName));
                }
            }
            else if (button.Action == OptionAction.GridResumeSlideShow)
            {
                strTTS += ArtAppTextResources.Resources.TV_SID_FRAME_SLIDESHOW_HAS_BEEN_RESUMED;
            }

            // An action other than start or resume leaves strTTS empty, and Play is still called
            // with it.
            TTSControl.Instance.Play(strTTS);
        }

        /// <summary>
        /// Compares the label with == against the resources in order. The first four matches return
        /// a different resource. The last four (COM_SID_1_HOUR, TV_SID_6_HOURS,
        /// TV_SID_FRAMETV20_12_HOURS_LENGTH10, TV_SID_REACH_1_DAY) return themselves. Any unmatched
        /// label, including null, comes back unchanged.
        /// </summary>
        public string GetButtonTTSStr(string displayStr)
        {
            if (displayStr == ArtAppTextResources.Resources.TV_SID_FRAME_CANOV_3_MIN)
            {
                return ArtAppTextResources.Resources.TV_SID_SYSTEM_3_MINUTES;
            }
            else if (displayStr == ArtAppTextResources.Resources.TV_SID_FRAME_CAAUG_5_MIN)
            {
                return ArtAppTextResources.Resources.TV_SID_AMBIENT_5_MINUTES;
            }
            else if (displayStr == ArtAppTextResources.Resources.TV_SID_FRAME_CAAUG_10_MIN)
            {
                return ArtAppTextResources.Resources.TV_SID_FRAMETV20_10_MINUTES_LENGTH10;
            }
            else if (displayStr == ArtAppTextResources.Resources.TV_SID_30_MIN)
            {
                return ArtAppTextResources.Resources.TV_SID_GENERAL_30_MINUTES;
            }
            else if (displayStr == ArtAppTextResources.Resources.COM_SID_1_HOUR)
            {
                return ArtAppTextResources.Resources.COM_SID_1_HOUR;
            }
            else if (displayStr == ArtAppTextResources.Resources.TV_SID_6_HOURS)
            {
                return ArtAppTextResources.Resources.TV_SID_6_HOURS;
            }
            else if (displayStr == ArtAppTextResources.Resources.TV_SID_FRAMETV20_12_HOURS_LENGTH10)
            {
                return ArtAppTextResources.Resources.TV_SID_FRAMETV20_12_HOURS_LENGTH10;
            }
            else if (displayStr == ArtAppTextResources.Resources.TV_SID_REACH_1_DAY)
            {
                return ArtAppTextResources.Resources.TV_SID_REACH_1_DAY;
            }

            return displayStr;
        }

        public void PlayOptionButtonFocusTTS(OptionButton button)
        {
            bool flagInterruptTTS = false;
            string strTTS = string.Empty;

            // A non-empty TtsText replaces the default of DisplayName + ", " +
            // COM_IDS_CATEGORY_CALENDAR_BUTTON.
            if (!string.IsNullOrEmpty(button.TtsText))
            {
                strTTS = button.TtsText;
            }
            else
            {
                strTTS += button.DisplayName + ", " + ArtAppTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
            }

            // Same one-shot deletion handling as grid focus.
            if (flagContentDeleted)
            {
                flagInterruptTTS = true;
                flagContentDeleted = false;
            }

            TTSControl.Instance.Play(strTTS, flagInterruptTTS);
        }

        public void PlayDeleteContentTTS(string categoryName)
        {
            // The flag is set before speaking so that the following announcement carries the
            // interrupt argument. The deletion message itself uses the one-argument Play.
            flagContentDeleted = true;

            string strTTS = string.Format(ArtAppTextResources.Resources.TV_SID_MIX_DELETED_FROM, categoryName);
            TTSControl.Instance.Play(strTTS);
        }

        public void PlayNoContentViewTTS(string ttsStr)
        {
            bool flagInterruptTTS = false;

            // The caller's text is spoken as given; only the deletion flag is applied to it.
            if (flagContentDeleted)
            {
                flagInterruptTTS = true;
                flagContentDeleted = false;
            }

            TTSControl.Instance.Play(ttsStr, flagInterruptTTS);
        }
    }
}
