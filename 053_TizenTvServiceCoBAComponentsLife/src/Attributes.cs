/*
 * Gathers shared constants into nested classes: string identifiers for components and apps, item,
 * section, album, category and membership keys, integer focus priorities, command names for
 * updates and popups, and data-event strings. Every member is const, so its value is copied into
 * each place that uses it at compile time. Changing a value means rebuilding every assembly that
 * reads it.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal static class Attributes
    {
        /// <summary>
        /// Identifiers and package or app names kept as exact strings. The category and
        /// first-screen ids carry different prefixes, so they are separate strings even though both
        /// name screen-level items.
        /// </summary>
        public class ComponentType
        {
            public const string categoryId = "d/art.category"; //frame
            public const string FSRootId = "s/firstscreen"; //firstscreen
            public const string ProjectDeleteOptionID = "d/art.category.setting.layer.deleteproject";
            public const string componentPackageName = "com.quavilor.tv.coba.art";
            public const string hostAppName = "org.tizen.art-app";
            public const string fteAppName = "com.quavilor.tv.ambientfte";
            public const string ownerAppName = "com.quavilor.tv.home.art";
        }

        public class ItemType
        {
            /// <summary>
            /// Values are upper-case. HowToType.ROUTINE is "Routine", so the two ROUTINE members
            /// share a name but are different strings under a case-sensitive comparison.
            /// </summary>
            public const string ROUTINE = "ROUTINE";
            public const string TEMPLATEAPP = "TEMPLATEAPP";
            public const string STATIC_IMAGE = "STATIC_IMAGE";
            public const string VIDEO = "VIDEO";
        }

        public class HowToType
        {
            public const string ROUTINE = "Routine";
            public const string PHOTO = "Photo";
        }

        public class MyAlbumType
        {
            public const string MYPHOTO = "C_MYPHOTOS";
        }

        public class Section
        {
            public const string RecentAll = "SEC_RECENT_ALL";
            public const string ArtContentSlideShow = "SEC_ART_STORE_CONTENT_SLIDESHOW";
            public const string ArtFeaturedSlideShow = "SEC_ART_STORE_FEATURED_SLIDESHOW";
            public const string ArtistSlideShow = "SEC_ART_ARTIST_CONTENT_SLIDESHOW";
        }

        public class FrameMyPageCategoryType
        {
            public const string MyMembership = "C_STORE_SUBSCRIBE";
        }

        /// <summary>
        /// The three values are lower-case with underscores, unlike the upper-case keys elsewhere
        /// in this class.
        /// </summary>
        public class MemberShipType
        {
            public const string MemberShip = "member";
            public const string NoMembership = "non_member";
            public const string AutoFreeTrial = "free_trial";
        }

        /// <summary>
        /// Priorities are plain ints in three tiers. The cold-boot pair, 300 and 301, sits 200
        /// above High and Highest, 100 and 101. Within each tier the second value is exactly 1 more
        /// than the first.
        /// </summary>
        public class FocusPriority
        {
            public const int Default = 0;
            public const int Medium = 10;
            public const int High = 100;
            public const int Highest = 101;
            public const int HighColdBoot = 300;
            public const int HighestColtBoot = 301;
        }

        /// <summary>
        /// The six Lifestyle names follow one "Lifestyle...Command" pattern. The popup names mix
        /// lower snake case, Pascal case and mixed case, so callers must use these constants
        /// instead of retyping the strings.
        /// </summary>
        public class ServiceCommand
        {
            public const string LFHOMEUPDATE = "LifestyleHomeUpdateCommand";
            public const string LFFAVORITEUPDATE = "LifestyleFavoriteUpdateCommand";
            public const string LFROUTINEUPDATE = "LifestyleRoutineUpdateCommand"; //return back to first screen
            public const string LFHOMEUIROTATIONUPDATE = "LifestyleUIRotationUpdateCommand"; //when orientation change, for FS update (OrientationCommand)
            public const string LFFRAMERECENTROWUPDATE = "LifestyleFrameRecentRowUpdateCommand"; //when victory/player/store contents update, for update recent row update 
            public const string LFMEMSTATUSUPDATE = "LifestyleMemStatusUpdateCommand";//when victory/player/store new login/logout final event
            public const string SLEEP_OPTION_POPUP = "sleep_option_popup";
            public const string SLEEP_OPTION_POPUP_UPDATE = "sleep_option_popup_update";
            public const string UPDATE_ROUTINE_POPUP = "update_routine_popup";
            public const string APP_DOWNLOADING_POPUP = "app_downloading_popup";
            public const string TOAST_POPUP = "ToastPopup";
            public const string Reset_Popup = "Reset_Popup";
            public const string Turn_Off_Art_Effect_Popup = "turn_off_art_effect_popup";
        }

        public class DataEvent
        {
            /// <summary>
            /// Unlike the five members below it, this one's value ends in "Event" rather than
            /// "Update" or "Launched".
            /// </summary>
            public const string DataEventKey = "DataUpdateEvent";
            public const string Default = "DefaultDataUpdate";
            public const string ServerSync = "ServerSyncUpdate";
            public const string FavUpdate = "FavoriteUpdate";
            public const string RoutUpdate = "RoutineUpdate";
            public const string FTELaunched = "FTELaunched";
        }
    }
}
