/*
 * Gathers string keys for lifecycle, page, focus, timer and camera events as compile-time
 * constants, and each value is spelled exactly like its constant's name.
 */
namespace com.quavilor.tv.CameraLauncher
{
    internal static class EventType
    {
        /// <summary>
        /// The first-time-experience show and hide keys form a pair, as do the start and stop timer
        /// keys below.
        /// </summary>
        public const string SHOW_FIRST_TIME_EXPERIENCE_PAGE = "SHOW_FIRST_TIME_EXPERIENCE_PAGE";
        public const string HIDE_FIRST_TIME_EXPERIENCE_PAGE = "HIDE_FIRST_TIME_EXPERIENCE_PAGE";
        public const string CREATE_CAMERA_SUCCESS = "CREATE_CAMERA_SUCCESS";
        public const string SHOW_CAMERA_SUCCESS_TOAST = "SHOW_CAMERA_SUCCESS_TOAST";
        public const string ON_RESUME_APPLICAION = "ON_RESUME_APPLICAION";
        public const string ON_PALSE_APPLICAION = "ON_PALSE_APPLICAION";
        public const string ON_TERMINATE_APPLICAION = "ON_TERMINATE_APPLICAION";

        /// <summary>
        /// The MAIN_PAGE_ and FTE_PAGE_ prefixes mark which page a key concerns.
        /// </summary>
        public const string MAIN_PAGE_HIDE_POPUP = "MAIN_PAGE_HIDE_POPUP";
        public const string MAIN_PAGE_UPDATE_CAMERA_VIEW = "MAIN_PAGE_UPDATE_CAMERA_VIEW";
        public const string MAIN_PAGE_UPDATE_NO_CAMERA_VIEW = "MAIN_PAGE_UPDATE_NO_CAMERA_VIEW";
        public const string FTE_PAGE_UPDATE_WITH_PROMOTIN_DATA = "FTE_PAGE_UPDATE_WITH_PROMOTIN_DATA";
        public const string SET_FOCUS_ON_FOOT_LAYOUT_IN_MAIN_PAGE = "SET_FOCUS_ON_FOOT_LAYOUT_IN_MAIN_PAGE";
        public const string SET_FOCUS_ON_CLOSE_BUTTON_IN_FTE_PAGE = "SET_FOCUS_ON_CLOSE_BUTTON_IN_FTE_PAGE";
        public const string SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE = "SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE";
        public const string START_TIMER_FOR_JUMP_TO_FTE_PAGE = "START_TIMER_FOR_JUMP_TO_FTE_PAGE";

        /// <summary>
        /// This key pairs with START_TIMER_FOR_JUMP_TO_FTE_PAGE above and names the same timer.
        /// </summary>
        public const string STOP_TIMER_FOR_JUMP_TO_FTE_PAGE = "STOP_TIMER_FOR_JUMP_TO_FTE_PAGE";
        public const string STOP_CAMERA_AND_CLEAR_PREVIEWSIZE = "STOP_CAMERA_AND_CLEAR_PREVIEWSIZE";

    }

}
