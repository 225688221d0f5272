/*
 * Exposes localized text as static read-only properties, one per resource key, covering device
 * labels, time lengths, ambient-mode colours and shadow options, account sign-in messages and art
 * store descriptions. Each property is an expression body that calls ResourceManager.GetString
 * with its own quoted key and resourceCulture every time it is read, so nothing is cached in this
 * class. The result therefore follows whatever resourceCulture holds at the moment of the read.
 * Callers bind to the property names, while the lookup binds to the quoted key strings, and the
 * two are kept apart: renaming a property leaves its lookup unchanged, but editing a key string
 * changes which entry is read.
 */
namespace ArtAppTextResources {
    public partial class Resources {

        /// <summary>
        /// C# identifiers cannot contain dots, so this dotted key is exposed under a name that uses
        /// underscores instead. Lookup uses the dotted text: asking for "REP_DEVICE_SMART_MONITOR"
        /// would not reach the same entry as "REP.DEVICE.SMART.MONITOR".
        /// </summary>
        public static string REP_DEVICE_SMART_MONITOR => ResourceManager.GetString("REP.DEVICE.SMART.MONITOR", resourceCulture);
        
        /// <summary>
        /// The same dot-to-underscore mapping applies here: the key REP.DEVICE.THE.FRAME is read
        /// through the property REP_DEVICE_THE_FRAME. Each dot in the key becomes one underscore in
        /// the name.
        /// </summary>
        public static string REP_DEVICE_THE_FRAME => ResourceManager.GetString("REP.DEVICE.THE.FRAME", resourceCulture);
        
        public static string REP_DEVICE_THE_WALL => ResourceManager.GetString("REP.DEVICE.THE.WALL", resourceCulture);
        
        /// <summary>
        /// The key mixes dots and underscores ("REP.DEVICE.THE.WALL_SID_..."), while the property
        /// name uses only underscores. Because of this, the key cannot be rebuilt from the name by
        /// turning every underscore into a dot. It has to be kept exactly as written.
        /// </summary>
        public static string REP_DEVICE_THE_WALL_SID_CBDEC_SET_TURN_OFF_AUTO_LIGHT_IN_ROOM => ResourceManager.GetString("REP.DEVICE.THE.WALL_SID_CBDEC_SET_TURN_OFF_AUTO_LIGHT_IN_ROOM", resourceCulture);
        
        public static string REP_DEVICE_TV => ResourceManager.GetString("REP.DEVICE.TV", resourceCulture);
        
        /// <summary>
        /// Keys without the TV_ prefix are separate entries. GetString matches the whole key
        /// string, so SID_2_HOURS_UPPER and TV_SID_3_HOURS below are unrelated lookups despite the
        /// shared SID_ text.
        /// </summary>
        public static string SID_2_HOURS_UPPER => ResourceManager.GetString("SID_2_HOURS_UPPER", resourceCulture);
        
        /// <summary>
        /// KR_KR and KR_NOTSPACE are two distinct keys for the same topic. Nothing in this class
        /// chooses between them by culture, so the caller picks the property. resourceCulture then
        /// picks only the translation of that one entry.
        /// </summary>
        public static string SID_COLOR_TONE_KR_KR => ResourceManager.GetString("SID_COLOR_TONE_KR_KR", resourceCulture);
        
        public static string SID_COLOR_TONE_KR_NOTSPACE => ResourceManager.GetString("SID_COLOR_TONE_KR_NOTSPACE", resourceCulture);
        
        public static string SID_DETAILS_KR_INFO => ResourceManager.GetString("SID_DETAILS_KR_INFO", resourceCulture);
        
        /// <summary>
        /// Every read calls GetString again. A caller that stores the returned string keeps the old
        /// text after resourceCulture changes, while a caller that reads the property again gets
        /// text for the new culture.
        /// </summary>
        public static string SID_LATER => ResourceManager.GetString("SID_LATER", resourceCulture);
        
        public static string SID_MEDIUM => ResourceManager.GetString("SID_MEDIUM", resourceCulture);
        
        public static string SID_NO_POSTS_TO_DISPLAY => ResourceManager.GetString("SID_NO_POSTS_TO_DISPLAY", resourceCulture);
        
        public static string SID_REPLAY_M_PLAY => ResourceManager.GetString("SID_REPLAY_M_PLAY", resourceCulture);
        
        /// <summary>
        /// If resourceCulture is null, the standard System.Resources.ResourceManager.GetString uses
        /// the current thread's UI culture. When the chosen culture lacks the key, it falls back
        /// through parent cultures to the neutral resources.
        /// </summary>
        public static string SID_RESET => ResourceManager.GetString("SID_RESET", resourceCulture);
        
        public static string SID_RESUME_PLAY => ResourceManager.GetString("SID_RESUME_PLAY", resourceCulture);
        
        public static string SID_RETURN => ResourceManager.GetString("SID_RETURN", resourceCulture);
        
        public static string SID_SATURATION => ResourceManager.GetString("SID_SATURATION", resourceCulture);
        
        public static string SID_SELECT => ResourceManager.GetString("SID_SELECT", resourceCulture);
        
        /// <summary>
        /// The ABBR_10 suffix is only part of the key text. Nothing here truncates the returned
        /// string or checks its length, so whatever length the resource entry holds is what the
        /// caller receives.
        /// </summary>
        public static string SID_SELECT_ALL_ABBR_10 => ResourceManager.GetString("SID_SELECT_ALL_ABBR_10", resourceCulture);
        
        public static string SID_SETUP_NOW => ResourceManager.GetString("SID_SETUP_NOW", resourceCulture);
        
        /// <summary>
        /// The text is returned as stored, with no string formatting or placeholder substitution in
        /// this class. Any composing of values into a message is left to the caller.
        /// </summary>
        public static string SID_SYNC_INSTALL_FAIL_MSG => ResourceManager.GetString("SID_SYNC_INSTALL_FAIL_MSG", resourceCulture);
        
        /// <summary>
        /// The 3, 30 and 6 in these keys are plain characters that only select an entry. Nothing
        /// parses them into durations, so a caller that needs an actual time span must keep it
        /// apart from this label.
        /// </summary>
        public static string TV_SID_3_HOURS => ResourceManager.GetString("TV_SID_3_HOURS", resourceCulture);
        
        public static string TV_SID_30_MIN => ResourceManager.GetString("TV_SID_30_MIN", resourceCulture);
        
        public static string TV_SID_6_HOURS => ResourceManager.GetString("TV_SID_6_HOURS", resourceCulture);
        
        /// <summary>
        /// The account messages are separate properties rather than one composed text. Each one
        /// triggers its own lookup, and this code does not join them or order them for display.
        /// </summary>
        public static string TV_SID_ACCOUNT_CDJAN_AVAIL_FEATURES_SERVICES_MSG => ResourceManager.GetString("TV_SID_ACCOUNT_CDJAN_AVAIL_FEATURES_SERVICES_MSG", resourceCulture);
        
        public static string TV_SID_ACCOUNT_CDJAN_CAN_ACCESS_CONTENT_APP_SMART_HUB => ResourceManager.GetString("TV_SID_ACCOUNT_CDJAN_CAN_ACCESS_CONTENT_APP_SMART_HUB", resourceCulture);
        
        public static string TV_SID_ACCOUNT_CDJAN_CHOOSE_NOT_SIGN_IN_INFO_MSG => ResourceManager.GetString("TV_SID_ACCOUNT_CDJAN_CHOOSE_NOT_SIGN_IN_INFO_MSG", resourceCulture);
        
        public static string TV_SID_ACCOUNT_CDJAN_COMPLETE_SMART_HUB_ENJOY_SERVICES => ResourceManager.GetString("TV_SID_ACCOUNT_CDJAN_COMPLETE_SMART_HUB_ENJOY_SERVICES", resourceCulture);
        
        public static string TV_SID_ACCOUNT_CDJAN_INFO_MSG_USER_SERVICES_BENEFIT => ResourceManager.GetString("TV_SID_ACCOUNT_CDJAN_INFO_MSG_USER_SERVICES_BENEFIT", resourceCulture);
        
        public static string TV_SID_ACCOUNT_CDJAN_START_SMART_HUB => ResourceManager.GetString("TV_SID_ACCOUNT_CDJAN_START_SMART_HUB", resourceCulture);
        
        /// <summary>
        /// The TV_SID_AMBIENT_ prefix groups these keys only by name. GetString has no notion of
        /// groups, so each property still fetches its single entry independently.
        /// </summary>
        public static string TV_SID_AMBIENT_5_MINUTES => ResourceManager.GetString("TV_SID_AMBIENT_5_MINUTES", resourceCulture);
        
        public static string TV_SID_AMBIENT_ABOUT_SHOW_EFFECTS_ABBR_30 => ResourceManager.GetString("TV_SID_AMBIENT_ABOUT_SHOW_EFFECTS_ABBR_30", resourceCulture);
        
        public static string TV_SID_AMBIENT_ALL_PHOTOS_BEEN_RESET => ResourceManager.GetString("TV_SID_AMBIENT_ALL_PHOTOS_BEEN_RESET", resourceCulture);
        
        /// <summary>
        /// Each colour name, such as ALMOND, APRICOT or TURQUOISE, is its own lookup. A colour list
        /// built by reading these in turn costs one GetString call per colour every time the list
        /// is built.
        /// </summary>
        public static string TV_SID_AMBIENT_ALMOND => ResourceManager.GetString("TV_SID_AMBIENT_ALMOND", resourceCulture);
        
        /// <summary>
        /// The key must match the resource entry character for character, spelling included.
        /// Editing the quoted text without making the same change to the entry's name makes the
        /// lookup miss that entry.
        /// </summary>
        public static string TV_SID_AMBIENT_ALSO_CHOOSE_TURN_OFF_SHAODW => ResourceManager.GetString("TV_SID_AMBIENT_ALSO_CHOOSE_TURN_OFF_SHAODW", resourceCulture);
        
        public static string TV_SID_AMBIENT_AMBIENT_MODE => ResourceManager.GetString("TV_SID_AMBIENT_AMBIENT_MODE", resourceCulture);
        
        public static string TV_SID_AMBIENT_AMETHYST => ResourceManager.GetString("TV_SID_AMBIENT_AMETHYST", resourceCulture);
        
        /// <summary>
        /// ABBR_195 is key text like ABBR_30 and ABBR_80 elsewhere. It only selects which entry is
        /// read and does not change how the read is done.
        /// </summary>
        public static string TV_SID_AMBIENT_APPLY_RANGE_SHADOW_EFFECT_MSG_ABBR_195 => ResourceManager.GetString("TV_SID_AMBIENT_APPLY_RANGE_SHADOW_EFFECT_MSG_ABBR_195", resourceCulture);
        
        public static string TV_SID_AMBIENT_APRICOT => ResourceManager.GetString("TV_SID_AMBIENT_APRICOT", resourceCulture);
        
        public static string TV_SID_AMBIENT_ASH_GRAY => ResourceManager.GetString("TV_SID_AMBIENT_ASH_GRAY", resourceCulture);
        
        public static string TV_SID_AMBIENT_BACKGROUND_THEME => ResourceManager.GetString("TV_SID_AMBIENT_BACKGROUND_THEME", resourceCulture);
        
        public static string TV_SID_AMBIENT_BACKGROUNDS => ResourceManager.GetString("TV_SID_AMBIENT_BACKGROUNDS", resourceCulture);
        
        public static string TV_SID_AMBIENT_BEIGE => ResourceManager.GetString("TV_SID_AMBIENT_BEIGE", resourceCulture);
        
        public static string TV_SID_AMBIENT_BJDEC_CINEMAGRAPH => ResourceManager.GetString("TV_SID_AMBIENT_BJDEC_CINEMAGRAPH", resourceCulture);
        
        public static string TV_SID_AMBIENT_BJDEC_SLEEP_AFTER => ResourceManager.GetString("TV_SID_AMBIENT_BJDEC_SLEEP_AFTER", resourceCulture);
        
        public static string TV_SID_AMBIENT_BYZANTINE => ResourceManager.GetString("TV_SID_AMBIENT_BYZANTINE", resourceCulture);
        
        public static string TV_SID_AMBIENT_CAJUL_Q_COLLECTION => ResourceManager.GetString("TV_SID_AMBIENT_CAJUL_Q_COLLECTION", resourceCulture);
        
        public static string TV_SID_AMBIENT_CARDINAL_RED => ResourceManager.GetString("TV_SID_AMBIENT_CARDINAL_RED", resourceCulture);
        
        public static string TV_SID_AMBIENT_CBJAN_BEIGE_STRIPE => ResourceManager.GetString("TV_SID_AMBIENT_CBJAN_BEIGE_STRIPE", resourceCulture);
        
        public static string TV_SID_AMBIENT_CBJAN_WHITE_STRIPE => ResourceManager.GetString("TV_SID_AMBIENT_CBJAN_WHITE_STRIPE", resourceCulture);
        
        public static string TV_SID_AMBIENT_CBMAY_FUNCTION_OPTIMIZED_LANDSCAPE => ResourceManager.GetString("TV_SID_AMBIENT_CBMAY_FUNCTION_OPTIMIZED_LANDSCAPE", resourceCulture);
        
        public static string TV_SID_AMBIENT_COCOA => ResourceManager.GetString("TV_SID_AMBIENT_COCOA", resourceCulture);
        
        public static string TV_SID_AMBIENT_CONTENTINFO_CANOV_Q_COLLECTION_SPECIAL_FEATURE => ResourceManager.GetString("TV_SID_AMBIENT_CONTENTINFO_CANOV_Q_COLLECTION_SPECIAL_FEATURE", resourceCulture);
        
        public static string TV_SID_AMBIENT_COOL_WARM_0 => ResourceManager.GetString("TV_SID_AMBIENT_COOL_WARM_0", resourceCulture);
        
        public static string TV_SID_AMBIENT_DECOR => ResourceManager.GetString("TV_SID_AMBIENT_DECOR", resourceCulture);
        
        public static string TV_SID_AMBIENT_DEEP_SHADOW_GIVE_GREATER_LEVEL_NORMAL_SHADOW_ABBR_80 => ResourceManager.GetString("TV_SID_AMBIENT_DEEP_SHADOW_GIVE_GREATER_LEVEL_NORMAL_SHADOW_ABBR_80", resourceCulture);
        
        /// <summary>
        /// This key is spelled DEPP, while the key two entries above is spelled DEEP. They are
        /// distinct strings, and changing one to match the other would point this property at a
        /// different entry.
        /// </summary>
        public static string TV_SID_AMBIENT_DEPP_SHADOW => ResourceManager.GetString("TV_SID_AMBIENT_DEPP_SHADOW", resourceCulture);
        
        /// <summary>
        /// ABBR_IMG is part of the key string, as with the other ABBR_ suffixes. It has no effect
        /// on the call, which returns the entry's text unchanged.
        /// </summary>
        public static string TV_SID_AMBIENT_ELEVATE_LIVING_SPACE_USEFUL_MSG_ABBR_IMG => ResourceManager.GetString("TV_SID_AMBIENT_ELEVATE_LIVING_SPACE_USEFUL_MSG_ABBR_IMG", resourceCulture);
        
        public static string TV_SID_AMBIENT_GRAPE => ResourceManager.GetString("TV_SID_AMBIENT_GRAPE", resourceCulture);
        
        public static string TV_SID_AMBIENT_GUIDE_MSG_PHOTO_CONTENT => ResourceManager.GetString("TV_SID_AMBIENT_GUIDE_MSG_PHOTO_CONTENT", resourceCulture);
        
        public static string TV_SID_AMBIENT_HONED_MARBLE => ResourceManager.GetString("TV_SID_AMBIENT_HONED_MARBLE", resourceCulture);
        
        public static string TV_SID_AMBIENT_HOW_HYPEN_TO => ResourceManager.GetString("TV_SID_AMBIENT_HOW_HYPEN_TO", resourceCulture);
        
        public static string TV_SID_AMBIENT_HOW_TO_CREATE_YOUR_OWN_BACKROUND_ABBR_30 => ResourceManager.GetString("TV_SID_AMBIENT_HOW_TO_CREATE_YOUR_OWN_BACKROUND_ABBR_30", resourceCulture);
        
        public static string TV_SID_AMBIENT_HOW_TO_CREATE_YOUR_OWN_ROUTINE_ABBR_30 => ResourceManager.GetString("TV_SID_AMBIENT_HOW_TO_CREATE_YOUR_OWN_ROUTINE_ABBR_30", resourceCulture);
        
        public static string TV_SID_AMBIENT_HOW_TO_SELELCT_PHOTOS_ABBR_30 => ResourceManager.GetString("TV_SID_AMBIENT_HOW_TO_SELELCT_PHOTOS_ABBR_30", resourceCulture);
        
        public static string TV_SID_AMBIENT_IVORY => ResourceManager.GetString("TV_SID_AMBIENT_IVORY", resourceCulture);
        
        public static string TV_SID_AMBIENT_LAST_STEP_GUIDE_GUIDE_ROUTINE_ABBR_80 => ResourceManager.GetString("TV_SID_AMBIENT_LAST_STEP_GUIDE_GUIDE_ROUTINE_ABBR_80", resourceCulture);
        
        public static string TV_SID_AMBIENT_LAVENDER => ResourceManager.GetString("TV_SID_AMBIENT_LAVENDER", resourceCulture);
        
        public static string TV_SID_AMBIENT_LIGHT_KHAKI => ResourceManager.GetString("TV_SID_AMBIENT_LIGHT_KHAKI", resourceCulture);
        
        public static string TV_SID_AMBIENT_MELD_MIX_CANOV_INDIVIDUAL_CONTENT_SELECTED => ResourceManager.GetString("TV_SID_AMBIENT_MELD_MIX_CANOV_INDIVIDUAL_CONTENT_SELECTED", resourceCulture);
        
        /// <summary>
        /// MELD_MIX here and MLED_MIX further down are different key prefixes. Each property has to
        /// keep its own exact string, or it stops reading its intended entry.
        /// </summary>
        public static string TV_SID_AMBIENT_MELD_MIX_CANV_SELECT_CONNECTED_TV_AMBIENT_MODE_ABBR_IMG => ResourceManager.GetString("TV_SID_AMBIENT_MELD_MIX_CANV_SELECT_CONNECTED_TV_AMBIENT_MODE_ABBR_IMG", resourceCulture);
        
        /// <summary>
        /// AM and PM are separate entries, so a caller that labels a time chooses one of the two
        /// properties itself. This class does no time formatting.
        /// </summary>
        public static string TV_SID_AMBIENT_MIX_AM => ResourceManager.GetString("TV_SID_AMBIENT_MIX_AM", resourceCulture);
        
        public static string TV_SID_AMBIENT_MIX_CBMAY_CONTENT_ONLY_AVAIL_LANDSCAPE => ResourceManager.GetString("TV_SID_AMBIENT_MIX_CBMAY_CONTENT_ONLY_AVAIL_LANDSCAPE", resourceCulture);
        
        public static string TV_SID_AMBIENT_MIX_CBMAY_CONTETN_OPTIMIZED_LANDSCAPE_ROTATE => ResourceManager.GetString("TV_SID_AMBIENT_MIX_CBMAY_CONTETN_OPTIMIZED_LANDSCAPE_ROTATE", resourceCulture);
        
        public static string TV_SID_AMBIENT_MIX_COOL_TONE => ResourceManager.GetString("TV_SID_AMBIENT_MIX_COOL_TONE", resourceCulture);
        
        /// <summary>
        /// MIX_PM follows MIX_COOL_TONE because the properties are listed by their names as text.
        /// The position in this list has no effect on lookup.
        /// </summary>
        public static string TV_SID_AMBIENT_MIX_PM => ResourceManager.GetString("TV_SID_AMBIENT_MIX_PM", resourceCulture);
        
        public static string TV_SID_AMBIENT_MIX_TAP_AMBIENT_MODE_SCREEN_ABBR_80 => ResourceManager.GetString("TV_SID_AMBIENT_MIX_TAP_AMBIENT_MODE_SCREEN_ABBR_80", resourceCulture);
        
        public static string TV_SID_AMBIENT_MIX_WARM_TONE => ResourceManager.GetString("TV_SID_AMBIENT_MIX_WARM_TONE", resourceCulture);
        
        public static string TV_SID_AMBIENT_MLED_MIX_CANOV_AFTER_TAKING_PHOTO_TV_BG_SETTINGS_MSG_ABBR_IMG => ResourceManager.GetString("TV_SID_AMBIENT_MLED_MIX_CANOV_AFTER_TAKING_PHOTO_TV_BG_SETTINGS_MSG_ABBR_IMG", resourceCulture);
        
        public static string TV_SID_AMBIENT_MLED_MIX_CANOV_DESCRIPTION_RESET_PHOTO => ResourceManager.GetString("TV_SID_AMBIENT_MLED_MIX_CANOV_DESCRIPTION_RESET_PHOTO", resourceCulture);
        
        public static string TV_SID_AMBIENT_MLED_MIX_CANOV_DOWNLOAD_SMARTHINGS_APP_TV => ResourceManager.GetString("TV_SID_AMBIENT_MLED_MIX_CANOV_DOWNLOAD_SMARTHINGS_APP_TV", resourceCulture);
        
        /// <summary>
        /// The _CHI key is a separate entry from the one above, not a culture setting.
        /// resourceCulture still applies to it: the caller decides between the two properties, and
        /// the culture then selects that entry's translation.
        /// </summary>
        public static string TV_SID_AMBIENT_MLED_MIX_CANOV_DOWNLOAD_SMARTHINGS_APP_TV_CHI => ResourceManager.GetString("TV_SID_AMBIENT_MLED_MIX_CANOV_DOWNLOAD_SMARTHINGS_APP_TV_CHI", resourceCulture);
        
        public static string TV_SID_AMBIENT_MOCHA => ResourceManager.GetString("TV_SID_AMBIENT_MOCHA", resourceCulture);
        
        public static string TV_SID_AMBIENT_MOOD => ResourceManager.GetString("TV_SID_AMBIENT_MOOD", resourceCulture);
        
        public static string TV_SID_AMBIENT_MY_ALBUM => ResourceManager.GetString("TV_SID_AMBIENT_MY_ALBUM", resourceCulture);
        
        public static string TV_SID_AMBIENT_MY_BACKGROUND => ResourceManager.GetString("TV_SID_AMBIENT_MY_BACKGROUND", resourceCulture);
        
        public static string TV_SID_AMBIENT_NO_SHADOWN => ResourceManager.GetString("TV_SID_AMBIENT_NO_SHADOWN", resourceCulture);
        
        public static string TV_SID_AMBIENT_NOMAL_SHADOW => ResourceManager.GetString("TV_SID_AMBIENT_NOMAL_SHADOW", resourceCulture);
        
        public static string TV_SID_AMBIENT_NORMAL_SHADOW_GIVES_ILLUSION_SPACE_ABBR_80 => ResourceManager.GetString("TV_SID_AMBIENT_NORMAL_SHADOW_GIVES_ILLUSION_SPACE_ABBR_80", resourceCulture);
        
        public static string TV_SID_AMBIENT_OLIVE => ResourceManager.GetString("TV_SID_AMBIENT_OLIVE", resourceCulture);
        
        public static string TV_SID_AMBIENT_POLISHED_MARBLE => ResourceManager.GetString("TV_SID_AMBIENT_POLISHED_MARBLE", resourceCulture);
        
        public static string TV_SID_AMBIENT_PORCELAIN_GRAY => ResourceManager.GetString("TV_SID_AMBIENT_PORCELAIN_GRAY", resourceCulture);
        
        public static string TV_SID_AMBIENT_RED_ORANGE => ResourceManager.GetString("TV_SID_AMBIENT_RED_ORANGE", resourceCulture);
        
        public static string TV_SID_AMBIENT_RELAXATION => ResourceManager.GetString("TV_SID_AMBIENT_RELAXATION", resourceCulture);
        
        /// <summary>
        /// RESET_ALL_PHOTOS and ALL_PHOTOS_BEEN_RESET are two independent entries. Reading one has
        /// no effect on the other, and neither property performs any action beyond returning text.
        /// </summary>
        public static string TV_SID_AMBIENT_RESET_ALL_PHOTOS => ResourceManager.GetString("TV_SID_AMBIENT_RESET_ALL_PHOTOS", resourceCulture);
        
        public static string TV_SID_AMBIENT_RT => ResourceManager.GetString("TV_SID_AMBIENT_RT", resourceCulture);
        
        public static string TV_SID_AMBIENT_SAND => ResourceManager.GetString("TV_SID_AMBIENT_SAND", resourceCulture);
        
        public static string TV_SID_AMBIENT_SAND_BROWN => ResourceManager.GetString("TV_SID_AMBIENT_SAND_BROWN", resourceCulture);
        
        public static string TV_SID_AMBIENT_SCREEN_OFF_1_MINUTE_SCREEN => ResourceManager.GetString("TV_SID_AMBIENT_SCREEN_OFF_1_MINUTE_SCREEN", resourceCulture);
        
        public static string TV_SID_AMBIENT_SHADOW_EFFECTS => ResourceManager.GetString("TV_SID_AMBIENT_SHADOW_EFFECTS", resourceCulture);
        
        public static string TV_SID_AMBIENT_SHELF_SHADOW => ResourceManager.GetString("TV_SID_AMBIENT_SHELF_SHADOW", resourceCulture);
        
        public static string TV_SID_AMBIENT_SHELF_SHADOW_CREATES_MSG_ABBR_80 => ResourceManager.GetString("TV_SID_AMBIENT_SHELF_SHADOW_CREATES_MSG_ABBR_80", resourceCulture);
        
        public static string TV_SID_AMBIENT_SILVER_GRAY => ResourceManager.GetString("TV_SID_AMBIENT_SILVER_GRAY", resourceCulture);
        
        public static string TV_SID_AMBIENT_SKY_BLUE => ResourceManager.GetString("TV_SID_AMBIENT_SKY_BLUE", resourceCulture);
        
        public static string TV_SID_AMBIENT_SPECIAL_EDITION => ResourceManager.GetString("TV_SID_AMBIENT_SPECIAL_EDITION", resourceCulture);
        
        public static string TV_SID_AMBIENT_STONE_GRAY => ResourceManager.GetString("TV_SID_AMBIENT_STONE_GRAY", resourceCulture);
        
        public static string TV_SID_AMBIENT_SYLE_AND_SETTINGS => ResourceManager.GetString("TV_SID_AMBIENT_SYLE_AND_SETTINGS", resourceCulture);
        
        public static string TV_SID_AMBIENT_TAKE_WHILE_DEPEDNING_CONTENT => ResourceManager.GetString("TV_SID_AMBIENT_TAKE_WHILE_DEPEDNING_CONTENT", resourceCulture);
        
        public static string TV_SID_AMBIENT_TAP_BUTTON_ON_AMBIENT_MODE_SET_BG_ABBR_80 => ResourceManager.GetString("TV_SID_AMBIENT_TAP_BUTTON_ON_AMBIENT_MODE_SET_BG_ABBR_80", resourceCulture);
        
        public static string TV_SID_AMBIENT_TAP_SELECT_PHOTOS_TO_CHOOSE_YOUR_PHOTOS_ABBR_80 => ResourceManager.GetString("TV_SID_AMBIENT_TAP_SELECT_PHOTOS_TO_CHOOSE_YOUR_PHOTOS_ABBR_80", resourceCulture);
        
        /// <summary>
        /// This key shares its stem with the ABBR_80 entry above but ends in KR_LUXO, so it is a
        /// separate entry. resourceCulture does not switch between the two; the caller names the
        /// one it wants.
        /// </summary>
        public static string TV_SID_AMBIENT_TAP_SELECT_PHOTOS_TO_CHOOSE_YOUR_PHOTOS_KR_LUXO => ResourceManager.GetString("TV_SID_AMBIENT_TAP_SELECT_PHOTOS_TO_CHOOSE_YOUR_PHOTOS_KR_LUXO", resourceCulture);
        
        public static string TV_SID_AMBIENT_TURQUOISE => ResourceManager.GetString("TV_SID_AMBIENT_TURQUOISE", resourceCulture);
        
        public static string TV_SID_AMBIENT_VIEW_HELP => ResourceManager.GetString("TV_SID_AMBIENT_VIEW_HELP", resourceCulture);
        
        public static string TV_SID_AMBIENT_WHAT_AMBIENT_MODE => ResourceManager.GetString("TV_SID_AMBIENT_WHAT_AMBIENT_MODE", resourceCulture);
        
        /// <summary>
        /// The art store description keys end in a number that is only text. No code here maps an
        /// index to a property, so fetching description n means naming the property for n directly.
        /// </summary>
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_MSG => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_MSG", resourceCulture);
        
        /// <summary>
        /// The numbered properties appear in text order, so they run 1, then 10 through 19, then 2,
        /// 20 and 22, then 3 through 8. That places description 2 after description 19 in this
        /// list.
        /// </summary>
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_1 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_1", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_10 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_10", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_11 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_11", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_12 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_12", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_13 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_13", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_14 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_14", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_15 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_15", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_16 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_16", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_17 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_17", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_18 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_18", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_19 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_19", resourceCulture);
        
        /// <summary>
        /// This is description 2. It sits after 19 because the digit 1 in "10" to "19" sorts before
        /// 2 when the names are compared as text.
        /// </summary>
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_2 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_2", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_20 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_20", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_22 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_22", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_3 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_3", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_4 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_4", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_5 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_5", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_6 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_6", resourceCulture);
        
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_7 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_7", resourceCulture);
        
        /// <summary>
        /// The highest number used is 22, yet 8 comes last because the numbers sort as text. A new
        /// entry placed by numeric value would break that ordering, although lookup works
        /// regardless of position.
        /// </summary>
        public static string TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_8 => ResourceManager.GetString("TV_SID_ART_STORE_CDAPR_DESCRPTION_DISNEY_PIXAR_8", resourceCulture);
    }
}
