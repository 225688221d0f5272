/*
 * Exposes localized text as read-only static string properties, one per resource key, and each
 * property forwards its key and the shared resourceCulture value to ResourceManager.GetString and
 * returns the result unchanged. No state is kept here: the only shared inputs are ResourceManager
 * and resourceCulture, and both are read afresh on every property access, so the culture in effect
 * at read time decides which text a caller gets. The entries fall into prefix groups: catalogue
 * titles, billing and network messages, ordinal day names and frame-related labels. Nothing in
 * this file links one entry to another or formats the returned text.
 */
namespace ArtAppTextResources
{
    public partial class Resources {
        
        /// <summary>
        /// Every getter in this class has the same two-step shape. The key is a compile-time
        /// literal, and resourceCulture is passed alongside it, so the result depends only on that
        /// pair and on what the resource store holds. Nothing is cached, so repeated reads repeat
        /// the lookup.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_COCO_THE_MARIGOLD_BRIDGE {
            get {
                // The store is searched with this literal, not with the property name. Renaming
                // the property does not affect the lookup, but editing the string without a
                // matching resource entry means the read no longer returns the intended text.
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_COCO_THE_MARIGOLD_BRIDGE", resourceCulture);
            }
        }

        /// <summary>
        /// Members are kept in key order, with digits sorting ahead of letters and underscore
        /// sorting ahead of letters. So TV_SID_FRAME_A_WIDE... precedes
        /// TV_SID_FRAME_ACCESSIBILITY..., and THE_PRINCE_AND... precedes THE_PRINCESS.... Placing a
        /// new entry by that rule keeps each prefix group together.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_DOCTOR_STRANGE {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_DOCTOR_STRANGE", resourceCulture);
            }
        }

        /// <summary>
        /// resourceCulture is read inside the getter rather than captured once. Assigning it
        /// between two reads of this property can therefore give the caller text for two different
        /// cultures.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_ENCANTO {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_ENCANTO", resourceCulture);
            }
        }

        /// <summary>
        /// A long descriptive key like this one is matched as one whole string. No part of the
        /// name, such as a trailing place word, is split off or used on its own.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_GALAPAGOS_SEA_LION_ECUADOR {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_GALAPAGOS_SEA_LION_ECUADOR", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_GAMORA {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_GAMORA", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_GIANT_MANTA_RAY_AND_SHARKS_PALAU {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_GIANT_MANTA_RAY_AND_SHARKS_PALAU", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_GREEN_TURTLE_GLIDES_THROUGH_THE_SEA_COSTA_RICA {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_GREEN_TURTLE_GLIDES_THROUGH_THE_SEA_COSTA_RICA", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_HONEYCOMB_MORAY_EEL_ON_A_BED_OF_SUN_CORALS_GABON {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_HONEYCOMB_MORAY_EEL_ON_A_BED_OF_SUN_CORALS_GABON", resourceCulture);
            }
        }

        /// <summary>
        /// This key is a strict prefix of the next one. GetString looks up by exact name, so the
        /// two entries stay independent, and a read of one never returns the other's text.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_INSIDE_OUT_JOY {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_INSIDE_OUT_JOY", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_INSIDE_OUT_JOY_AND_SADNESS {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_INSIDE_OUT_JOY_AND_SADNESS", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_INSIDE_OUT_THE_ROCKET_WAGON {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_INSIDE_OUT_THE_ROCKET_WAGON", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_IRON_MAN {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_IRON_MAN", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_JELLYFISH_FLOATING_IN_CAPE_HORN_KELP_FOREST_CHILE {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_JELLYFISH_FLOATING_IN_CAPE_HORN_KELP_FOREST_CHILE", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_JELLYFISH_IN_A_KELP_FOREST_ARGENTINA {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_JELLYFISH_IN_A_KELP_FOREST_ARGENTINA", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_KHUMBU_ICEFALL_DESCENT_NEPAL {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_KHUMBU_ICEFALL_DESCENT_NEPAL", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_KHUMBU_VALLEY_AND_VILLAGE_OF_PHORTSE_NEPAL {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_KHUMBU_VALLEY_AND_VILLAGE_OF_PHORTSE_NEPAL", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_LIGHTYEAR_TURNIP {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_LIGHTYEAR_TURNIP", resourceCulture);
            }
        }

        /// <summary>
        /// The repeated word in this key is part of the literal and must stay exactly as written
        /// for the lookup to match.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_LUCA_LUCA_AND_ALBERTOS_SCOOTER {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_LUCA_LUCA_AND_ALBERTOS_SCOOTER", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_MARVELS_AVENGERS {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_MARVELS_AVENGERS", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_MARVELS_GUARDIANS_OF_THE_GALAXY {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_MARVELS_GUARDIANS_OF_THE_GALAXY", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_MS_MARVEL_AND_CAPTAIN_MARVEL {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_MS_MARVEL_AND_CAPTAIN_MARVEL", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_ONWARD_THE_BROTHERS {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_ONWARD_THE_BROTHERS", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_PATAGONIAN_RED_OCTOPUS_ARGENTINA {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_PATAGONIAN_RED_OCTOPUS_ARGENTINA", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_PLUTO_AND_THE_ARMADILLO {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_PLUTO_AND_THE_ARMADILLO", resourceCulture);
            }
        }

        /// <summary>
        /// The four keys that share this title prefix are separate entries with no shared parent
        /// value, so changing one resource text does not affect the others.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_RATATOUILLE_CHEF_REMY {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_RATATOUILLE_CHEF_REMY", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_RATATOUILLE_GUSTEAUS_KITCHEN {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_RATATOUILLE_GUSTEAUS_KITCHEN", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_RATATOUILLE_PARIS {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_RATATOUILLE_PARIS", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_RATATOUILLE_REMY_ON_THE_ROOF {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_RATATOUILLE_REMY_ON_THE_ROOF", resourceCulture);
            }
        }

        /// <summary>
        /// This key sorts before the next because F precedes L at the first character where they
        /// differ. Shared leading words do not group entries in any other way.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_SEA_LIFE_IN_THE_BLUE_CORNER_PALAU {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_SEA_LIFE_IN_THE_BLUE_CORNER_PALAU", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_SEA_LILIES_CAPTURE_PLANKTON_NEW_CALEDONIA {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_SEA_LILIES_CAPTURE_PLANKTON_NEW_CALEDONIA", resourceCulture);
            }
        }

        /// <summary>
        /// The letters of this key are taken exactly as they stand, because the lookup matches
        /// character for character. Changing them in code alone would separate the property from
        /// its resource.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_SHANGAHIED {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_SHANGAHIED", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_SHIMMERING_RAINBOW_WRASSE_CORSICA {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_SHIMMERING_RAINBOW_WRASSE_CORSICA", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_SILVER_SURFER {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_SILVER_SURFER", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_SOUL_JAZZ_CLUB {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_SOUL_JAZZ_CLUB", resourceCulture);
            }
        }

        /// <summary>
        /// The five entries that share this prefix sort by the words after it, so RETURN precedes
        /// REVENGE and both precede the THE_ entries. The sequence implies no other relation among
        /// them.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_STAR_WARS_A_NEW_HOPE {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_STAR_WARS_A_NEW_HOPE", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_STAR_WARS_RETURN_OF_THE_JEDI {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_STAR_WARS_RETURN_OF_THE_JEDI", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_STAR_WARS_REVENGE_OF_THE_SITH {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_STAR_WARS_REVENGE_OF_THE_SITH", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_STAR_WARS_THE_EMPIRE_STRIKES_BACK {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_STAR_WARS_THE_EMPIRE_STRIKES_BACK", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_STAR_WARS_THE_LAST_JEDI {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_STAR_WARS_THE_LAST_JEDI", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_SYMPHONY_HOUR {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_SYMPHONY_HOUR", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_TANGLED {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_TANGLED", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THANOS {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THANOS", resourceCulture);
            }
        }

        /// <summary>
        /// The chapter number in each of these four keys is plain text inside the literal, and
        /// nothing parses it. Chapter order and member order agree here only because single digits
        /// sort the same way in both.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THE_MANDALORIAN_CHAPTER_1_THE_MANDALORIAN {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THE_MANDALORIAN_CHAPTER_1_THE_MANDALORIAN", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THE_MANDALORIAN_CHAPTER_2_THE_CHILD {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THE_MANDALORIAN_CHAPTER_2_THE_CHILD", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THE_MANDALORIAN_CHAPTER_3_THE_SIN {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THE_MANDALORIAN_CHAPTER_3_THE_SIN", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THE_MANDALORIAN_CHAPTER_4_SANCTUARY {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THE_MANDALORIAN_CHAPTER_4_SANCTUARY", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THE_PRINCE_AND_THE_PAUPER {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THE_PRINCE_AND_THE_PAUPER", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THE_PRINCESS_AND_THE_FROG {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THE_PRINCESS_AND_THE_FROG", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THE_SORCERERS_APPRENTICE_FROM_FANTASIA {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THE_SORCERERS_APPRENTICE_FROM_FANTASIA", resourceCulture);
            }
        }

        /// <summary>
        /// This key and the next differ only by a suffix. Each getter carries its own literal, so
        /// adding or removing one leaves the other's lookup untouched.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THOR {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THOR", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THOR_JANE_FOSTER {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THOR_JANE_FOSTER", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THRIVING_HARD_CORAL {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THRIVING_HARD_CORAL", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_THRU_THE_MIRROR {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_THRU_THE_MIRROR", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_TOP_OF_THE_WORLD_EVEREST_BASE_CAMP_NEPAL {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_TOP_OF_THE_WORLD_EVEREST_BASE_CAMP_NEPAL", resourceCulture);
            }
        }

        /// <summary>
        /// Digits inside a key, as in this one, are literal characters of the name and play no part
        /// in choosing the resource.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_TOY_STORY_4_WOODY_AND_BO_PEEP {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_TOY_STORY_4_WOODY_AND_BO_PEEP", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_TOY_STORY_4_WOODY_AND_DUKE_CABOOM {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_TOY_STORY_4_WOODY_AND_DUKE_CABOOM", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_TUBE_ANEMONE_SWAYS_IN_AN_UNDERWATER_CAVE_CORSICA {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_TUBE_ANEMONE_SWAYS_IN_AN_UNDERWATER_CAVE_CORSICA", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_TURNING_RED_ASTRAL_PLANE {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_TURNING_RED_ASTRAL_PLANE", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_TURNING_RED_PANDA_MEI {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_TURNING_RED_PANDA_MEI", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_UNDERWATER_KELP_IRISH_MOSS_AND_SEA_LETTUCE_USA {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_UNDERWATER_KELP_IRISH_MOSS_AND_SEA_LETTUCE_USA", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_WEATHER_STATION_ATOP_MT_EVEREST_NEPAL {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_WEATHER_STATION_ATOP_MT_EVEREST_NEPAL", resourceCulture);
            }
        }

        public static string TV_SID_ARTSTORE_CDAPR_TITLE_WISH {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_WISH", resourceCulture);
            }
        }

        /// <summary>
        /// This is the last of the title entries. A new title key belongs before the billing group
        /// so that the prefix groups do not interleave.
        /// </summary>
        public static string TV_SID_ARTSTORE_CDAPR_TITLE_YELLOW_ANGEL_PITCAIRN_ISLANDS {
            get {
                return ResourceManager.GetString("TV_SID_ARTSTORE_CDAPR_TITLE_YELLOW_ANGEL_PITCAIRN_ISLANDS", resourceCulture);
            }
        }

        /// <summary>
        /// The billing, network and message entries from here on use the same lookup as the titles.
        /// Nothing in a getter tells a short label from a full sentence, so the class has no notion
        /// of message kind.
        /// </summary>
        public static string TV_SID_BILLING_FREE_TRIAL {
            get {
                return ResourceManager.GetString("TV_SID_BILLING_FREE_TRIAL", resourceCulture);
            }
        }

        public static string TV_SID_BILLING_INVALID {
            get {
                return ResourceManager.GetString("TV_SID_BILLING_INVALID", resourceCulture);
            }
        }

        /// <summary>
        /// The returned string is not formatted here. If the resource text holds a placeholder for
        /// an error code, filling it is left to whoever reads this property.
        /// </summary>
        public static string TV_SID_BIXBY_MIX_CBDEC_ERROR_OCCURRED_ERROR_CODE {
            get {
                return ResourceManager.GetString("TV_SID_BIXBY_MIX_CBDEC_ERROR_OCCURRED_ERROR_CODE", resourceCulture);
            }
        }

        /// <summary>
        /// Property name and key are identical here, as in almost every entry. The only exceptions
        /// in this file are the twenty-something day ordinals, whose keys contain a hyphen.
        /// </summary>
        public static string TV_SID_CALSSIC {
            get {
                return ResourceManager.GetString("TV_SID_CALSSIC", resourceCulture);
            }
        }

        /// <summary>
        /// The token after TV_SID_ in these three keys is used as it stands. The entries share it
        /// only as part of their names, and grouping them by it has no effect at run time.
        /// </summary>
        public static string TV_SID_CBJAN_CONNECTING_WIFI_NW {
            get {
                return ResourceManager.GetString("TV_SID_CBJAN_CONNECTING_WIFI_NW", resourceCulture);
            }
        }

        public static string TV_SID_CBJAN_NO_WIFI_CONNECTION {
            get {
                return ResourceManager.GetString("TV_SID_CBJAN_NO_WIFI_CONNECTION", resourceCulture);
            }
        }

        public static string TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION {
            get {
                return ResourceManager.GetString("TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION", resourceCulture);
            }
        }

        public static string TV_SID_CHANGING_SETTING_IMPACT_POWER {
            get {
                return ResourceManager.GetString("TV_SID_CHANGING_SETTING_IMPACT_POWER", resourceCulture);
            }
        }

        /// <summary>
        /// Reading this property checks no connectivity or other condition. It only returns
        /// whatever text the key maps to under the current culture.
        /// </summary>
        public static string TV_SID_CHANNEL_MIX_NOT_CONNECTED_INTERNET_FEATURE {
            get {
                return ResourceManager.GetString("TV_SID_CHANNEL_MIX_NOT_CONNECTED_INTERNET_FEATURE", resourceCulture);
            }
        }

        public static string TV_SID_CHI_HOME_CCMAY_PREPARING_TRY_AGAIN_LATER {
            get {
                return ResourceManager.GetString("TV_SID_CHI_HOME_CCMAY_PREPARING_TRY_AGAIN_LATER", resourceCulture);
            }
        }

        public static string TV_SID_CONNECTED_POINT {
            get {
                return ResourceManager.GetString("TV_SID_CONNECTED_POINT", resourceCulture);
            }
        }

        public static string TV_SID_COUPON_INVALID_CHECK_TRY_AGAIN {
            get {
                return ResourceManager.GetString("TV_SID_COUPON_INVALID_CHECK_TRY_AGAIN", resourceCulture);
            }
        }

        /// <summary>
        /// Thirty-one day ordinals follow, one for each day from the first to the thirty-first.
        /// They are in alphabetical rather than numeric order, so EIGHTEENTH comes first and
        /// TWENTY_THIRD last. There is no array or indexer keyed by day number, so a caller turning
        /// day 18 into text must pick TV_SID_DATE_EIGHTEENTH itself.
        /// </summary>
        public static string TV_SID_DATE_EIGHTEENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_EIGHTEENTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_EIGHTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_EIGHTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_ELEVENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_ELEVENTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_FIFTEENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_FIFTEENTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_FIFTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_FIFTH", resourceCulture);
            }
        }

        /// <summary>
        /// FIRST, TWENTY_FIRST and THIRTY_FIRST are three separate keys. Day 21 is covered by its
        /// own single entry rather than by combining the TWENTIETH and FIRST texts.
        /// </summary>
        public static string TV_SID_DATE_FIRST {
            get {
                return ResourceManager.GetString("TV_SID_DATE_FIRST", resourceCulture);
            }
        }

        public static string TV_SID_DATE_FOURTEENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_FOURTEENTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_FOURTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_FOURTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_NINETEENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_NINETEENTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_NINTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_NINTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_SECOND {
            get {
                return ResourceManager.GetString("TV_SID_DATE_SECOND", resourceCulture);
            }
        }

        public static string TV_SID_DATE_SEVENTEENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_SEVENTEENTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_SEVENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_SEVENTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_SIXTEENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_SIXTEENTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_SIXTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_SIXTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_TENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TENTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_THIRD {
            get {
                return ResourceManager.GetString("TV_SID_DATE_THIRD", resourceCulture);
            }
        }

        public static string TV_SID_DATE_THIRTEENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_THIRTEENTH", resourceCulture);
            }
        }

        /// <summary>
        /// THIRTIETH and THIRTY_FIRST close the group. No entry exists past the thirty-first, so a
        /// day value above 31 has no text here.
        /// </summary>
        public static string TV_SID_DATE_THIRTIETH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_THIRTIETH", resourceCulture);
            }
        }

        /// <summary>
        /// Unlike the TWENTY_ entries below, this key keeps the underscore from its property name.
        /// Code that builds date keys from a pattern therefore cannot use one separator for every
        /// compound ordinal.
        /// </summary>
        public static string TV_SID_DATE_THIRTY_FIRST {
            get {
                return ResourceManager.GetString("TV_SID_DATE_THIRTY_FIRST", resourceCulture);
            }
        }

        public static string TV_SID_DATE_TWELFTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWELFTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_TWENTIETH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWENTIETH", resourceCulture);
            }
        }

        /// <summary>
        /// A hyphen cannot appear in a C# identifier, so the property name uses an underscore while
        /// the literal keeps the hyphen. The lookup uses the hyphenated form, and writing the key
        /// with an underscore would not find the same entry.
        /// </summary>
        public static string TV_SID_DATE_TWENTY_EIGHTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWENTY-EIGHTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_TWENTY_FIFTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWENTY-FIFTH", resourceCulture);
            }
        }

        /// <summary>
        /// For example, TV_SID_DATE_TWENTY_FIRST reads the key "TV_SID_DATE_TWENTY-FIRST", so the
        /// two names differ only in the separator between TWENTY and FIRST.
        /// </summary>
        public static string TV_SID_DATE_TWENTY_FIRST {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWENTY-FIRST", resourceCulture);
            }
        }

        public static string TV_SID_DATE_TWENTY_FOURTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWENTY-FOURTH", resourceCulture);
            }
        }

        /// <summary>
        /// The nine hyphenated keys, twenty-first through twenty-ninth, sort among themselves by
        /// the word after the hyphen. That is why NINTH sits between FOURTH and SECOND.
        /// </summary>
        public static string TV_SID_DATE_TWENTY_NINTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWENTY-NINTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_TWENTY_SECOND {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWENTY-SECOND", resourceCulture);
            }
        }

        public static string TV_SID_DATE_TWENTY_SEVENTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWENTY-SEVENTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_TWENTY_SIXTH {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWENTY-SIXTH", resourceCulture);
            }
        }

        public static string TV_SID_DATE_TWENTY_THIRD {
            get {
                return ResourceManager.GetString("TV_SID_DATE_TWENTY-THIRD", resourceCulture);
            }
        }

        /// <summary>
        /// This single key sits between the date and frame groups only because of key order. Its
        /// getter has the same shape as all the others, and nothing ties it to the entries around
        /// it.
        /// </summary>
        public static string TV_SID_EDEN_INFORMATION {
            get {
                return ResourceManager.GetString("TV_SID_EDEN_INFORMATION", resourceCulture);
            }
        }

        /// <summary>
        /// The frame group starts with a key whose first word begins with a digit, so it sorts
        /// ahead of every key in this group that starts with a letter.
        /// </summary>
        public static string TV_SID_FRAME_30_SECOND_PREVIEW {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_30_SECOND_PREVIEW", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_A_WIDE_ARRAY_OF_ART_AVAILABLE_FOR_INSTANT_DOWNLOAD {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_A_WIDE_ARRAY_OF_ART_AVAILABLE_FOR_INSTANT_DOWNLOAD", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_ACCESSIBILITY_MAT_BEEN_SET {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_ACCESSIBILITY_MAT_BEEN_SET", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_ADDED_TO_FAVORITES {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_ADDED_TO_FAVORITES", resourceCulture);
            }
        }

        /// <summary>
        /// In this group, name-style and title-style keys are interleaved purely by key order. They
        /// are not paired by creator and work.
        /// </summary>
        public static string TV_SID_FRAME_ALBERT_BIERSTADT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_ALBERT_BIERSTADT", resourceCulture);
            }
        }

        /// <summary>
        /// The trailing digits in this key and in similar keys are part of the literal. No date or
        /// number handling is applied to them.
        /// </summary>
        public static string TV_SID_FRAME_ALEPH_2015 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_ALEPH_2015", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_ANUAR_PATJANE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_ANUAR_PATJANE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_ARTSTORE_COLOR {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_ARTSTORE_COLOR", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_ARTWORK {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_ARTWORK", resourceCulture);
            }
        }

        /// <summary>
        /// ARTWORK and ARTWORKS are two separate entries. Nothing here picks the singular or the
        /// plural from a count, so the caller chooses which property to read.
        /// </summary>
        public static string TV_SID_FRAME_ARTWORKS {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_ARTWORKS", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_BALLET_REHEARSAL_ON_STAGE_1874 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_BALLET_REHEARSAL_ON_STAGE_1874", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_BARRY_MCGEE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_BARRY_MCGEE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_BLACK_LINE_2016 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_BLACK_LINE_2016", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_BLUE_PATIO_2015 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_BLUE_PATIO_2015", resourceCulture);
            }
        }

        /// <summary>
        /// This is the last entry. A new FRAME key goes after it only if the key sorts after this
        /// one; otherwise it goes among the earlier entries so the ordering rule still holds.
        /// </summary>
        public static string TV_SID_FRAME_BOULEVARD_MONTMARTRE_SPRING_1897 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_BOULEVARD_MONTMARTRE_SPRING_1897", resourceCulture);
            }
        }
    }
}
