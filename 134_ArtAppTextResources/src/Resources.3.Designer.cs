namespace ArtAppTextResources {
    public partial class Resources {
        public static string TV_SID_FRAME_BUILD_ART_COLLECTION_CUSMIZE_MSG {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_BUILD_ART_COLLECTION_CUSMIZE_MSG", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_BUILD_YOUR_ART_COLLECTION_AND_CUSTOMIZE_THE_ART_DISPLAY {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_BUILD_YOUR_ART_COLLECTION_AND_CUSTOMIZE_THE_ART_DISPLAY", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAAUG_10_MIN {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAAUG_10_MIN", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAAUG_15_MIN {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAAUG_15_MIN", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAAUG_5_MIN {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAAUG_5_MIN", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAAUG_ALREADY_SUBSCRIBED_ANOTHER_ACCOUNT_PROCEED_NEW_SUBSCRIPTION {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAAUG_ALREADY_SUBSCRIBED_ANOTHER_ACCOUNT_PROCEED_NEW_SUBSCRIPTION", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAAUG_MANAGE_MEMBERSHIP {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAAUG_MANAGE_MEMBERSHIP", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAAUG_ORIGINAL_PRICE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAAUG_ORIGINAL_PRICE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAAUG_RESUME_SLIDESHOW_RANDOM {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAAUG_RESUME_SLIDESHOW_RANDOM", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CADEC_AYA_OKAWA {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CADEC_AYA_OKAWA", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CADEC_BERTHE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CADEC_BERTHE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CADEC_COASTAL_ANDALUCIA {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CADEC_COASTAL_ANDALUCIA", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CADEC_COASTAL_CITY_ANDALUCIA_SMALL_PLANE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CADEC_COASTAL_CITY_ANDALUCIA_SMALL_PLANE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CADEC_PRETORS_KOUBLIS {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CADEC_PRETORS_KOUBLIS", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CADEC_WILD_GOAT_ISLAND_OF_TINOS_GREECE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CADEC_WILD_GOAT_ISLAND_OF_TINOS_GREECE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAFEB_UNEXPECTED_ERR_OCCURRED_PLZ_CONTACT_ADM {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAFEB_UNEXPECTED_ERR_OCCURRED_PLZ_CONTACT_ADM", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_A {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_A", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_ACCESS_MUSEUM_WITH_AS_MEMBERSHIP {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_ACCESS_MUSEUM_WITH_AS_MEMBERSHIP", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_APPLYING_DOT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_APPLYING_DOT", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_B {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_B", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_C {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_C", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_D {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_D", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_E {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_E", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_F {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_F", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_G {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_G", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_GO_TO_COLLECT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_GO_TO_COLLECT", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_H {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_H", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_I {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_I", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_ICON_SET {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_ICON_SET", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_J {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_J", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_K {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_K", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_L {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_L", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_M {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_M", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_MODERN_MAT_AUTO {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_MODERN_MAT_AUTO", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_N {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_N", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_NEW_AND_EVENT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_NEW_AND_EVENT", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_NO_COUPON_AVAILABLE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_NO_COUPON_AVAILABLE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_O {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_O", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_P {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_P", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_Q {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_Q", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_R {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_R", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_REGISTER_MEMBER_BENEFIT_COUPON_BELOW {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_REGISTER_MEMBER_BENEFIT_COUPON_BELOW", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_RELATED_CONTENT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_RELATED_CONTENT", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_RESET_COLOR_TO_DEFSULT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_RESET_COLOR_TO_DEFSULT", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_S {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_S", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_SEARCH_ARTIST_ARTWORK_PARTNER_ABBBR_IMG {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_SEARCH_ARTIST_ARTWORK_PARTNER_ABBBR_IMG", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_START_SLIDESHOW_RANDOM {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_START_SLIDESHOW_RANDOM", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_T {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_T", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_U {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_U", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_V {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_V", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_W {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_W", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_X {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_X", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_Y {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_Y", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAJUL_Z {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAJUL_Z", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAMAR_ADJUST_COLOR_UR_ARTWORK {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAMAR_ADJUST_COLOR_UR_ARTWORK", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAMAY_FAVORITE_CHECKED {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAMAY_FAVORITE_CHECKED", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAMAY_FAVORITE_UNCHECKED {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAMAY_FAVORITE_UNCHECKED", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CAMILLE_PISSARRO {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CAMILLE_PISSARRO", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CANOV_3_MIN {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CANOV_3_MIN", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CANOV_BRING_BEAUTY_DIVERSE_ART {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CANOV_BRING_BEAUTY_DIVERSE_ART", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CANOV_LOADING_SLIDESHOW_NW_SPEED {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CANOV_LOADING_SLIDESHOW_NW_SPEED", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CASEP_MAT_COLOR {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CASEP_MAT_COLOR", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CASEP_SLIDESHOW_IS_ON {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CASEP_SLIDESHOW_IS_ON", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CASEP_SYMBOL_PREVIEW {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CASEP_SYMBOL_PREVIEW", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CATHEDRAL_PEAK_2011 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CATHEDRAL_PEAK_2011", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CBMAR_ART_MODE_UPDATE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CBMAR_ART_MODE_UPDATE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CBMAR_ART_MODE_UPDATE_COMPLETE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CBMAR_ART_MODE_UPDATE_COMPLETE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CBMAR_CONTAINS_UNSUPPORTED_TYP_MSG {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CBMAR_CONTAINS_UNSUPPORTED_TYP_MSG", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CBMAR_DESELELCT_ALL {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CBMAR_DESELELCT_ALL", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CBMAR_FIND_ENJOY_ARTWORK_ART_MODE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CBMAR_FIND_ENJOY_ARTWORK_ART_MODE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CBMAR_PRODUCT_MY_SHELF {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CBMAR_PRODUCT_MY_SHELF", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CBMAR_UPDATE_ART_MODE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CBMAR_UPDATE_ART_MODE", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ALBERT_BIERSTADT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ALBERT_BIERSTADT", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_1 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_1", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_10 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_10", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_11 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_11", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_12 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_12", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_13 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_13", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_14 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_14", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_15 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_15", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_16 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_16", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_17 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_17", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_18 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_18", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_19 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_19", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_2 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_2", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_20 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_20", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_21 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_21", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_22 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_22", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_23 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_23", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_24 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_24", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_25 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_25", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_26 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_26", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_27 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_27", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_28 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_28", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_29 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_29", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_3 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_3", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_30 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_30", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_31 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_31", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_32 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_32", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_33 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_33", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_34 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_34", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_35 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_35", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_36 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_36", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_37 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_37", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_38 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_38", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_39 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_39", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_4 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_4", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_40 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_40", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_41 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_41", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_42 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_42", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_43 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_43", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_44 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_44", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_45 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_45", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_46 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_46", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_47 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_47", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_5 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_5", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_6 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_6", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_8 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_8", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_9 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_21_9", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_1 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_1", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_10 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_10", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_11 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_11", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_12 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_12", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_13 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_13", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_14 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_14", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_2 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_2", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_3 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_3", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_4 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_4", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_5 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_5", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_6 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_6", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_7 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_7", resourceCulture);
            }
        }

        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_8 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_8", resourceCulture);
            }
        }
    }
}
