/*
 * Holds the camera launcher's string constants in one static class: a log tag, the event names
 * raised through EventMediator, FLUX preset and colour names, and the names of the preview
 * layout's views. The class is partial, so these members join the rest of Constants at compile
 * time. Every member is const, so each value is written into the code that uses it.
 */
namespace com.quavilor.tv.CameraLauncher
{
    internal static partial class Constants
    {
        /// <summary>
        /// Same value as TAG, available under a second name.
        /// </summary>
        public const string LOG_TAG = TAG;

        // Events raised through EventMediator, under the names the layouts use (see EventType).
        public const string SHOW_CAMERA_SUCCESS_TOAST = EventType.SHOW_CAMERA_SUCCESS_TOAST;
        /// <summary>
        /// These are const copies of EventType's constants, so EventType's values must themselves
        /// be compile-time constants, and each copy always equals its source.
        /// </summary>
        public const string SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE = EventType.SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE;
        public const string SHOW_FIRST_TIME_EXPERIENCE_PAGE = EventType.SHOW_FIRST_TIME_EXPERIENCE_PAGE;
        public const string START_TIMER_FOR_JUMP_TO_FTE_PAGE = EventType.START_TIMER_FOR_JUMP_TO_FTE_PAGE;
        public const string STOP_TIMER_FOR_JUMP_TO_FTE_PAGE = EventType.STOP_TIMER_FOR_JUMP_TO_FTE_PAGE;

        // FLUX presets and theme colour names the preview layout uses.
        public const string C_ButtonBasicIcon_01 = "C_ButtonBasicIcon_01";
        public const string C_TooltipSingleLine_01 = "C_TooltipSingleLine_01";
        public const string OverlayColor = "OverlayColor";

        // Names of the preview layout's views (each value is its name).
        public const string preview_layoutF_1_1 = "preview_layoutF_1_1";
        public const string preview_layoutF_1_1_1 = "preview_layoutF_1_1_1";
        public const string preview_layoutF_1_1_2 = "preview_layoutF_1_1_2";
        public const string preview_layoutF_1_1_2_1 = "preview_layoutF_1_1_2_1";
        /// <summary>
        /// The values are matched as strings against the preview layout's view names, so a constant
        /// can be renamed freely but changing its value breaks the match.
        /// </summary>
        public const string preview_layoutH_1_1 = "preview_layoutH_1_1";
        public const string preview_layoutH_1_1_1 = "preview_layoutH_1_1_1";
        public const string preview_layoutH_1_1_2 = "preview_layoutH_1_1_2";
        public const string preview_layoutH_1_1_3 = "preview_layoutH_1_1_3";
        public const string preview_layoutH_PreviewArea = "preview_layoutH_PreviewArea";
        public const string preview_layoutH_PreviewBk = "preview_layoutH_PreviewBk";
        public const string preview_layoutH_TextBox = "preview_layoutH_TextBox";
        public const string preview_imageBoxSuccess = "preview_imageBoxSuccess";
        public const string preview_textBoxSuccess = "preview_textBoxSuccess";
        public const string preview_buttonExperience = "preview_buttonExperience";
        public const string preview_buttonExperienceTooltip = "preview_buttonExperienceTooltip";
    }
}
