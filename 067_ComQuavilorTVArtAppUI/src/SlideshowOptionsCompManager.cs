/*
 * Builds the two slideshow-option rows, playback order and rotation duration, and records the
 * current category in the slideshow usage log. Each row lists its choices and gets the stored
 * value from DataAPI so it can mark the active one.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class SlideshowOptionsCompManager : SettingComponentManager
    {
        /// <summary>
        /// Durations are whole counts with a minute equal to 60, so an hour is 3600 and a day
        /// 86400.
        /// </summary>
        private const int Minute = 60;
        private const int Hour = Minute * 60;
        private const int Day = Hour * 24;

        public override bool IsAllowLooping { get; protected set; }
        public override string Title { get; protected set; } = TextResourceHelper.GetText(TextTypes.SlideShowOptions);
        /// <summary>
        /// As a field initializer, this map exists before the base constructor calls
        /// CreateSettingComponents. Keys are exact duration values: 180 maps to the 3-minute text
        /// and 604800 to the 7-day text.
        /// </summary>
        private readonly Dictionary<int, TextTypes> durationToTextTypeMap = new Dictionary<int, TextTypes>
        {
            [Minute * 3] = TextTypes._3Min,
            [Minute * 15] = TextTypes._15Min,
            [Hour * 1] = TextTypes._1Hour,
            [Hour * 12] = TextTypes._12Hours,
            [Day * 1] = TextTypes._1Day,
            [Day * 7] = TextTypes._7Days,
        };

        public SlideshowOptionsCompManager(ViewInfo viewInfo) : base(viewInfo)
        {
        }

        protected override List<SettingComponentLayout> CreateSettingComponents(ViewInfo viewInfo)
        {
            var category = viewInfo.CategoryInfo as Category;
            // Only a Category in the view info updates the log; otherwise the previous
            // sub-category and art count stay.
            if (category != null)
            {
                KPILog.Instance.EV016_SLIDE_SHOW.SubCategory = category.CategoryID;
                KPILog.Instance.EV016_SLIDE_SHOW.ArtNum = category.NumOfContent;
            }

            return new List<SettingComponentLayout>
            {
                CreatePlaybackLayout(),
                CreateDurationLayout(),
            };
        }

        private SettingListHLayout CreatePlaybackLayout()
        {
            // Both playback items share this overlay colour preset.
            string overlayColorPreset = "CP_Info1100";

            var itmes = new List<SettingListHItem>
            {
                new SettingSlideshowPlaybackItem
                {
                    Name = TextResourceHelper.GetText(TextTypes.InOrder),
                    Value = SlideShowType.Ordered,
                    FocusedIcon = UIUtil.GetResourcePath("lifestyle_i_slideshow.svg"),
                    UnfocusedIcon = UIUtil.GetResourcePath("lifestyle_i_slideshow.svg"),

                    OverlayColorPreset = overlayColorPreset
                },
                new SettingSlideshowPlaybackItem
                {
                    Name = TextResourceHelper.GetText(TextTypes.Shuffle),
                    Value = SlideShowType.Shuffle,
                    FocusedIcon = UIUtil.GetResourcePath("lifestyle_i_slideshow_shuffle.svg"),
                    UnfocusedIcon = UIUtil.GetResourcePath("lifestyle_i_slideshow_shuffle.svg"),

                    OverlayColorPreset = overlayColorPreset
                }
            };

            SlideShowType data = default;
            // The stored slideshow type becomes the row's selected value.
            DataAPI.GetSlideShowType(out data);

            return new SettingListHLayout(
                new SettingListH(SettingTypes.SlideshowPlayback.ToString(), TextResourceHelper.GetText(TextTypes.DisplayOptions), itmes, data));
        }

        private SettingListHLayout CreateDurationLayout()
        {
            var itmes = new List<SettingListHItem>();
            DataAPI.GetSlideShowDurationDatas(out List<int> durationValues);

            foreach(var val in durationValues)
            {
                // A duration with no entry in the map is dropped, so a value such as 600 gets no
                // item.
                if(durationToTextTypeMap.TryGetValue(val, out TextTypes textType))
                {
                    itmes.Add(new SettingSlideshowDurationItem
                    {
                        Name = TextResourceHelper.GetText(textType),
                        Value = val,
                    });
                }
            }

            // The stored interval becomes the row's selected value.
            DataAPI.GetSlideShowInterval(out int data);

            return new SettingListHLayout(
                new SettingListH(SettingTypes.SlideshowDuration.ToString(), TextResourceHelper.GetText(TextTypes.Rotation), itmes, data));
        }
    }
}
