namespace ArtAppTextResources {
    public partial class Resources {
        
        public static string TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_9 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ARTWORK_DESCRIPTION_22_9", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CALIFORNIA_SPRING_1863 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CALIFORNIA_SPRING_1863", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CAMILLE_PISSARRO {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CAMILLE_PISSARRO", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_A_VIEW_OF_HET_STEEN_IN_THE_EARLY_MORNING_1636 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_A_VIEW_OF_HET_STEEN_IN_THE_EARLY_MORNING_1636", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_ALBERT_BIERSTADT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_ALBERT\u00A0BIERSTADT", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_ALMOND_BLOSSOM_1890 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_ALMOND_BLOSSOM_1890", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_AMONG_THE_SIERRA_NEVADA_CALIFORNIA_1875 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_AMONG_THE_SIERRA_NEVADA_CALIFORNIA_1875", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_AREAREA_1892 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_AREAREA_1892", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_BOY_IN_A_RED_WAISTCOAT_1890 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_BOY_IN_A_RED_WAISTCOAT_1890", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_BREEZING_UP_A_FAIR_WIND__1876 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_BREEZING_UP_A_FAIR_WIND\u00A0_1876", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_CHARLES_ANGRAND {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_CHARLES_ANGRAND", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_CLIFF_WALK_AT_POURVILLE_1882 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_CLIFF_WALK_AT_POURVILLE_1882", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_EDOUARD_MANET {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_EDOUARD_MANET", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_EMANUEL_LEUTZE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_EMANUEL_LEUTZE", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_FÉLIX_VALLOTTON {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_FÉLIX_VALLOTTON", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_FIELD_WITH_POPPIES_1888 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_FIELD_WITH_POPPIES_1888", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_FINE_WIND_CLEAR_MORNING {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_FINE_WIND_CLEAR_MORNING", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_GEORGES_SEURAT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_GEORGES_SEURAT", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_GIRL_WITH_A_PEARL_EARRING_1665 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_GIRL_WITH_A_PEARL_EARRING_1665", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_GUSTAVE_CAILLEBOTTE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_GUSTAVE_CAILLEBOTTE", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_HAYMAKING_ERAGNY_1887 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_HAYMAKING_ERAGNY_1887", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_HENRI_DE_TOULOUSE_LAUTREC {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_HENRI_DE_TOULOUSE_LAUTREC", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_HIERONYMUS_BOSCH {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_HIERONYMUS_BOSCH", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_IRISES_1889 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_IRISES_1889", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_JMW_TURNER {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_JMW_TURNER", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_JOHANNES_VERMEER {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_JOHANNES_VERMEER", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_JOHN_CONSTABLE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_JOHN_CONSTABLE", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_KATSUSHIKA_HOKUSAI {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_KATSUSHIKA_HOKUSAI", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_LAZINESS_LA_PARESSE_1896 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_LAZINESS_LA_PARESSE_1896", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_LEONARDO_DA_VINCI {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_LEONARDO_DA_VINCI", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_MARCELLE_LENDER_DANCING_THE_BOLERO_IN_CHILPERIC_1895_1896 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_MARCELLE_LENDER_DANCING_THE_BOLERO_IN_CHILPERIC_1895_1896", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_MONA_LISA_1503 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_MONA_LISA_1503", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_MOULIN_ROUGE_LA_GOULUE_POSTER_FOR_THE_DANCE_HALL_LE_MOULIN_ROUGE_1891 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_MOULIN_ROUGE_LA_GOULUE_POSTER_FOR_THE_DANCE_HALL_LE_MOULIN_ROUGE_1891", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_MUSIK_I_1895 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_MUSIK_I_1895", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_ODILON_REDON {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_ODILON_REDON", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_PARIS_STREET_RAINY_DAY_1877 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_PARIS_STREET_RAINY_DAY_1877", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_PAUL_CEZANNE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_PAUL_CEZANNE", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_PAUL_SIGNAC {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_PAUL_SIGNAC", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_PEDER_SEVERIN_KRØYER {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_PEDER_SEVERIN_KRØYER", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_PETER_PAUL_RUBENS {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_PETER_PAUL_RUBENS", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_SEASCAPE_NEAR_LES_SAINTES_MARIES_DE_LA_MER_1888 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_SEASCAPE_NEAR_LES_SAINTES_MARIES_DE_LA_MER_1888", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_SKIFFS__1877 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_SKIFFS\u00A0_1877", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_SPRINGTIME_1903 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_SPRINGTIME_1903", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_STACKS_OF_WHEAT_END_OF_SUMMER_1890_91 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_STACKS_OF_WHEAT_END_OF_SUMMER_1890_91", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_SUMMER_EVENING_AT_SKAGEN_BEACH_THE_ARTIST_AND_HIS_WIFE_1899 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_SUMMER_EVENING_AT_SKAGEN_BEACH_THE_ARTIST_AND_HIS_WIFE_1899", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_SUNDAY_AFTERNOON_ON_THE_ISLAND_OF_LA_GRANDE_JATTE_1884_1886 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_SUNDAY_AFTERNOON_ON_THE_ISLAND_OF_LA_GRANDE_JATTE_1884_1886", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_SUNFLOWERS_1889 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_SUNFLOWERS_1889", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_SUNRISE_MARINE_1873 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_SUNRISE_MARINE_1873", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_BASKET_OF_APPLES_C_1893 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_BASKET_OF_APPLES_C_1893", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_BATHERS_1899_1904 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_BATHERS_1899_1904", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_BOULEVARD_MONTMARTRE_ON_A_WINTER_MORNING_1897 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_BOULEVARD_MONTMARTRE_ON_A_WINTER_MORNING_1897", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_CARD_PLAYERS_1890__1892 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_CARD_PLAYERS_1890__1892", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_FIGHTING_TEMERAIRE_1839 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_FIGHTING_TEMERAIRE_1839", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_GARDEN_OF_EARTHLY_DELIGHTS_1505 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_GARDEN_OF_EARTHLY_DELIGHTS_1505", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_GREAT_WAVE_OFF_KANAGAWA_1833 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_GREAT_WAVE_OFF_KANAGAWA_1833", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_HAY_WAIN_1821 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_HAY_WAIN_1821", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_JETTY_OF_BOULOGNE_SUR_MER_1868 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_JETTY_OF_BOULOGNE_SUR_MER_1868", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_LAST_SUPPER_1498 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_LAST_SUPPER_1498", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_PINK_PEACH_TREE_1888 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_PINK_PEACH_TREE_1888", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_PONTON_DE_LA_FELICITE_AT_ASNIERES_OPUS_NO_143_1886 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_PONTON_DE_LA_FELICITE_AT_ASNIERES_OPUS_NO_143_1886", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_RED_TREE_1905 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_RED_TREE_1905", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_REHEARSAL_ONSTAGE_1874 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_REHEARSAL_ONSTAGE_1874", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_ROCKY_MOUNTAINS_LANDERS_PEAK_1863 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_ROCKY_MOUNTAINS_LANDERS_PEAK_1863", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_SEINE_AT_COURBEVOIE_1883_1884 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_SEINE_AT_COURBEVOIE_1883_1884", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_SEINE_MORNING_SAINT_OUEN_1886 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_SEINE_MORNING_SAINT_OUEN_1886", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_STARRY_NIGHT_1889 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_STARRY_NIGHT_1889", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THE_STREET_LA_RUE_POSTER_FOR_THE_PRINTER_CHARLES_VERNEAU_1896 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THE_STREET_LA_RUE_POSTER_FOR_THE_PRINTER_CHARLES_VERNEAU_1896", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_THEOPHILE_ALEXANDRE_STEINLEN {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_THEOPHILE_ALEXANDRE_STEINLEN", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_TULIP_FIELDS_NEAR_THE_HAGUE_1886 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_TULIP_FIELDS_NEAR_THE_HAGUE_1886", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_VINCENT_VAN_GOGH {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_VINCENT_VAN_GOGH", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_WASHINGTON_CROSSING_THE_DELAWARE_1851 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_WASHINGTON_CROSSING_THE_DELAWARE_1851", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_WATER_LILIES_1906 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_WATER_LILIES_1906", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CBOCT_WINSLOW_HOMER {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CBOCT_WINSLOW_HOMER", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_CLAUDE_MONET {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_CLAUDE_MONET", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_EASTERN_POINT_LIGHT_1880 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_EASTERN_POINT_LIGHT_1880", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_EDVARD_MUNCH {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_EDVARD_MUNCH", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_JEAN_FRANÇOIS_MILLET {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_JEAN-FRANÇOIS_MILLET", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_OPEN_AIR_BREAKFAST_1888 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_OPEN_AIR_BREAKFAST_1888", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_ORCHARD_IN_BLOOM_LOUVECIENNES_1872 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ORCHARD_IN_BLOOM_LOUVECIENNES_1872", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_RAPHAEL {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_RAPHAEL", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_ROCKY_MOUNTAIN_LANDSCAPE_1863 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ROCKY_MOUNTAIN_LANDSCAPE_1863", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_ROSA_BONHEUR {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_ROSA_BONHEUR", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_TERRACE_OF_THE_CAFÉ_ON_THE_PLACE_DU_FORUM_IN_ARLES_IN_THE_EVENING_1888 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_TERRACE_OF_THE_CAFÉ_ON_THE_PLACE_DU_FORUM_IN_ARLES_IN_THE_EVENING_1888", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_THE_GLEANERS_1857 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_THE_GLEANERS_1857", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_THE_HORSE_FAIR_1855 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_THE_HORSE_FAIR_1855", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_THE_OLIVE_TREES_1899 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_THE_OLIVE_TREES_1899", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_THE_SCHOOL_OF_ATHENS_1509 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_THE_SCHOOL_OF_ATHENS_1509", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_THE_SCREAM_1893 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_THE_SCREAM_1893", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_TWO_WOMEN_CHATTING_BY_THE_SEA_ST_THOMAS_1856 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_TWO_WOMEN_CHATTING_BY_THE_SEA_ST_THOMAS_1856", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_VIEW_OF_ARLES_FLOWERING_ORCHARDS_1889 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_VIEW_OF_ARLES_FLOWERING_ORCHARDS_1889", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_VINCENT_VAN_GOGH {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_VINCENT_VAN_GOGH", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_WHITE_FROST_SUNRISE_1888_1899 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_WHITE_FROST_SUNRISE_1888_1899", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CHI_WILLIAM_MERRITT_CHASE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CHI_WILLIAM_MERRITT_CHASE", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CLARE_E__ROJAS {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CLARE_E__ROJAS", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CLAUDE_MONET {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CLAUDE_MONET", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_CODY_COBB {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_CODY_COBB", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_COLLECTION {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_COLLECTION", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_COLORS {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_COLORS", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_DAVID_BURDENY {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_DAVID_BURDENY", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_DOWNLOADING_CONTENT_DOT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_DOWNLOADING_CONTENT_DOT", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_EDGAR_DEGAS {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_EDGAR_DEGAS", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_EDVARD_MUNCH {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_EDVARD_MUNCH", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_FILTERS {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_FILTERS", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_FREE_AND_UNLIMITED_ACCESS {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_FREE_AND_UNLIMITED_ACCESS", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_FREE_ARTWORKS {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_FREE_ARTWORKS", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_FULFILLMENT_1905 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_FULFILLMENT_1905", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_GARDEN_AT_SAINTE_ADRESSE_1867 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_GARDEN_AT_SAINTE_ADRESSE_1867", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_GET_TRIAL_MEMBERSHIP_KR_20 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_GET_TRIAL_MEMBERSHIP_KR_20", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_GET_TRIAL_MEMBERSHIP_KR_20_ABBR_IMG {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_GET_TRIAL_MEMBERSHIP_KR_20_ABBR_IMG", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_GUSTAV_KLIMT {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_GUSTAV_KLIMT", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_HELP_US_LEARN_MORE_ABOUT_WHY {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_HELP_US_LEARN_MORE_ABOUT_WHY", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_IMFOLOZI_GIRAFFE_2011 {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_IMFOLOZI_GIRAFFE_2011", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_INSUFFICIENT_SPACE {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_INSUFFICIENT_SPACE", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_INSUFFICIENT_STORAGE_SPACE_AVAILABLE_MSG {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_INSUFFICIENT_STORAGE_SPACE_AVAILABLE_MSG", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_JOIN_NOW {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_JOIN_NOW", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_JOIN_NOW_SYMBOL {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_JOIN_NOW_SYMBOL", resourceCulture);
            }
        }
        
        public static string TV_SID_FRAME_KEEP_MY_MEMBERSHIP {
            get {
                return ResourceManager.GetString("TV_SID_FRAME_KEEP_MY_MEMBERSHIP", resourceCulture);
            }
        }
    }
}
