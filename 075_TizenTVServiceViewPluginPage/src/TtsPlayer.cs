using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.Uix.Tts;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Reads text aloud after a short delay. Each new request restarts the wait, so only the last
    /// text in a quick series is spoken.
    /// </summary>
    public class TtsPlayer
    {
        public enum ContentPosition
        {
            Front,
            Back,
            Total,
            // Positions the PC-on-screen presentation (045) gives; read as Total.
            Ignore,
            Middle,
            WidgetButton,
            // The position the Edenview plug-in (116) gives for a focused tile; read as Total.
            Focus,
            // Names the Edenview home (034) uses.
            Idle,
            // The position the PC-on-screen page plug-in (130) gives for a focused item; read as Total.
            focused,
            // The position the Edenview page plug-in (036) gives for a spoken message behind the focus; read as Total.
            BACKGROUND,
        };
        public enum Mode
        {
            /**
             * The following conditions are prioritized.
             * 1. When entering Deep Mode.
             * 2. When entering content in Manual Mode.
             * 3. When entering Edit Mode.
             */
            FirstPlay,

            /**
             * Nth tile focus : [Content Title] [index] [Vertical or Horizontal] , [Tile Index]
             * ex. When 3rd tile of 1st container gets focus in Search List View,
             *     "Star Wars Episode Ⅰthe Phantom Menace, 1 of 3, vertical Tile List, 3" will be provided.
             */
            ContentInfo,

            /**
             * Nth tile focus : [Content Title] [contentIndex] [Vertical or Horizontal] [Tile Index], [index]
             */
            ContentInfoWithIndex,

            /**
             * Side Bar focus : [App/Category/Service Title] [Tab Index] tab, [side bar index]
             * ex. When the 3rd app of 2nd tab gets focus,
             *     "SmartHome, 2nd tab, 3"
             */
            SideBar,

            /**
             * Side Bar focus : [App/Category/Service Title] [Tab Index] tab, [side bar index] , [index]
             */
            SideBarWithIndex,

            /**
             * Launcher focus : [App/Category/Service Title] [Tab Index] tab, [launcher index]
             * ex. When the 2nd service of 2nd tab gets focus,
             *     "SmartHome, 2nd tab, 3"
             */
            Launcher,

            /**
             * Launcher focus : [App/Category/Service Title] [Tab Index] tab, [launcher index] , [index]
             */
            LauncherWithIndex,

            /**
             * Top banner is focused
             * ex. "Live"
             */
            TopBanner,

            /**
             * When side bar or launcher or tile is focused, the description is first read.
             * ex. "Description"
             */
            Description,

            /**
             * Buttons at the bottom
             * ex. "Button"
             */
            Bottom,

            /**
             * Used in Edit mode
             */
            MoveModeByAddToHome,

            /**
             *  Used in Edit mode
             */
            MoveModeByEditOption,

            /**
             * In recent usage, only the title and position are read without vertical Tile List or Horizontal Tile List.
             * ex. "1 of 1, Youtube, 1 " - If only one application has been used recently.
             * ex. "1 of 3, Youtube, 1 " - If 3 applications have been used recently.
             *     "2 of 3? Game of Throne, 2" when the second focus is moved by the right key.
             *     "3 of 3? House of Cards, 3" when the third focus is moved by the right key.
             */
            Recent,

            /**
             * Nth tile focus : [Content Title] [index]  , [Tile Index]
             * ex. When 3nd tile of 1st container gets focus in Search List View,
             *     "Star Wars Episode Ⅰthe Phantom Menace, 2 , 3"
             */
            ContentInfoOnlyTitle,

            /**
             * Nth tile focus : [Content Title] [contentIndex]  [Tile Index], [index]
             */
            ContentInfoOnlyTitleWithIndex,
            // Names the Edenview home (034) uses.
            Select,
            SideTile,
            // Names the PC-on-screen page plug-in (130) uses (what its texts are made for).
            NORMAL,
            DESCRIPTION,
            DESCRIPTION_WO_TITLE,
            DESCRIPTION_WITH_TITLE,
            DESCRIPTION_WITH_FOCUS,
            TOP_BANNER,
            AIR_SETUP,
            AIRBUTTON_FOCUS,
            Highlight,
            HighlightWithVGFirstPlay,
            HighlightWithoutVGFirstPlay,
            Move,
            MoveItemFocus,
            Remove,
            RemoveItemFocus,
            ResumeOfASEntry,
            // Names the Edenview page plug-in (036) uses.
            TTS_MODE_AD_INFO,
            TTS_MODE_APP_ICON,
            TTS_MODE_APP_ICON_WITH_LAYER,
            TTS_MODE_BTN_INFO,
            TTS_MODE_CATEGORY_INFO,
            TTS_MODE_CHANNEL_INFO,
            TTS_MODE_CHANNEL_INFO_WITHOUT_TITLE,
            TTS_MODE_RECENT_APP_INFO,
            TTS_MODE_SETUP_WITH_STATE,
            TTS_MODE_TU_INFO,
            RECOMMENDATION,
            NAVIGATION,
            ListDescription,
            // 036's banner row: the text queued behind the one spoken / spoken at once.
            SYSTEM_TTS_MODE_QUEUE,
            SYSTEM_TTS_MODE_WITHOUTQUEUE,
        };

        /// <summary>
        /// One timer is shared by all calls. It is created lazily and reused.
        /// </summary>
        private static Timer ttsTimer = null;
        /// <summary>
        /// The tick handler reads these fields when it fires, not when it is created, so the newest
        /// request wins.
        /// </summary>
        private static string ttsString = null;
        private static ContentPosition contentPosition = ContentPosition.Total;

        /// <summary>
        /// Does nothing unless speech is enabled for the current state and the wrapper flag is on.
        /// </summary>
        public static void Play(string tts, ContentPosition position = ContentPosition.Total)
        {
            FSLogger.InfoC("try to play %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tts);

            if (CurrentState.TtsEnabled == false)
            {
                FSLogger.DebugC("csfs isn't focused, no need play tts");
            }
            else if (FlagEnable() == false)
            {
                FSLogger.DebugC("ttsOn is false do nothing");
            }
            else
            {
                // Stops any pending tick before the text is replaced, so the older text is dropped
                // and not spoken.
                ttsTimer?.Stop();
                ttsString = tts;
                contentPosition = position;
                if (ttsTimer == null)
                {
                    // Delay is 300 ms. The handler is attached only once, when the timer is
                    // created, so repeated calls do not stack handlers.
                    ttsTimer = new Timer(300);
                    ttsTimer.Tick += (object source, Timer.TickEventArgs args) =>
                    {
                        TtsWrapper.GetInstance().Play(ttsString, contentPosition);
                        // Returning false makes the tick fire only once per Start.
                        return false;
                    };
                }
                ttsTimer.Start();
            }
        }
        public static bool FlagEnable()
        {
            return TtsWrapper.GetInstance().FlagEnable();
        }
    }
}
