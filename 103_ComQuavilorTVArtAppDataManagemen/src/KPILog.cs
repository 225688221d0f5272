/*
 * Holds one shared logger object per tracked page or event and hands each out through a property
 * that builds it on first read. KPILog.Instance is the usual entry point, but every backing field
 * is static, so any KPILog object, including one made with the public constructor, reaches the
 * same loggers. Each property checks its field for null on every read, so the first read of, say,
 * EV016_SLIDE_SHOW creates a KPIEV016 and every later read returns that same object. Nothing in
 * this class sets a field back to null, and no set-up call is needed before reading any property.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Has no instance fields of its own; its instance properties return objects kept in static
    /// fields, so the result never depends on which KPILog object is used.
    /// </summary>
    public class KPILog
    {
        /// <summary>
        /// Built during static initialisation; it creates none of the loggers, which appear only
        /// when their property is first read.
        /// </summary>
        public static KPILog Instance { get; } = new KPILog();

        /// <summary>
        /// Null until PG002_GRID_VIEW is first read, so go through that property rather than this
        /// field.
        /// </summary>
        private static KPIPG002 instancePG002 = null;

        /// <summary>
        /// First read builds a KPIPG002 and stores it; every later read returns that same object.
        /// </summary>
        public KPIPG002 PG002_GRID_VIEW
        {
            get
            {
                // Null only before the first read, because nothing in KPILog assigns null to these
                // fields afterwards.
                if (instancePG002 == null)
                {
                    // Stored in the static field, so this object is the one every later caller
                    // receives.
                    instancePG002 = new KPIPG002();
                }

                return instancePG002;
            }
        }

        private static KPIPG003 instancePG003 = null;

        /// <summary>
        /// Returns the single KPIPG003, built on first read and kept in the static instancePG003.
        /// </summary>
        public KPIPG003 PG003_ARTIST_PAGE
        {
            get
            {
                if (instancePG003 == null)
                {
                    instancePG003 = new KPIPG003();
                }

                return instancePG003;
            }
        }

        private static KPIPG004 instancePG004 = null;

        /// <summary>
        /// KPIPG004 here is a separate type and object from the AmbientKPIPG004 that PG004_ROUTINE
        /// returns.
        /// </summary>
        public KPIPG004 PG004_DETAIL_PAGE
        {
            get
            {
                if (instancePG004 == null)
                {
                    instancePG004 = new KPIPG004();
                }

                return instancePG004;
            }
        }

        private static KPIPG005 instancePG005 = null;

        /// <summary>
        /// PG005_SHOW_NOTI_POP_UP lazily creates and then keeps returning one KPIPG005.
        /// </summary>
        public KPIPG005 PG005_SHOW_NOTI_POP_UP
        {
            get
            {
                if (instancePG005 == null)
                {
                    instancePG005 = new KPIPG005();
                }

                return instancePG005;
            }
        }

        private static KPIEV001 instanceEV001 = null;

        /// <summary>
        /// EV001_FULLSCREEN_IN gives one shared KPIEV001, constructed on the first read.
        /// </summary>
        public KPIEV001 EV001_FULLSCREEN_IN
        {
            get
            {
                if (instanceEV001 == null)
                {
                    instanceEV001 = new KPIEV001();
                }

                return instanceEV001;
            }
        }

        private static KPIEV002 instanceEV002 = null;

        /// <summary>
        /// One KPIEV002 serves every caller of EV002_POWER_OFF once the first read has built it.
        /// </summary>
        public KPIEV002 EV002_POWER_OFF
        {
            get
            {
                if (instanceEV002 == null)
                {
                    instanceEV002 = new KPIEV002();
                }

                return instanceEV002;
            }
        }

        private static KPIEV004 instanceEV004 = null;

        /// <summary>
        /// Returns the single KPIEV004; callers must use this exact mixed-case property name.
        /// </summary>
        public KPIEV004 EV004_Artstoreapp_OUT
        {
            get
            {
                if (instanceEV004 == null)
                {
                    instanceEV004 = new KPIEV004();
                }

                return instanceEV004;
            }
        }

        private static KPIEV007 instanceEV007 = null;

        /// <summary>
        /// EV007_MyPhotos builds its KPIEV007 on first access and reuses it after that.
        /// </summary>
        public KPIEV007 EV007_MyPhotos
        {
            get
            {
                if (instanceEV007 == null)
                {
                    instanceEV007 = new KPIEV007();
                }

                return instanceEV007;
            }
        }

        private static KPIEV008 instanceEV008 = null;

        /// <summary>
        /// Returns the one KPIEV008 held in instanceEV008, creating it if the field is still null.
        /// </summary>
        public KPIEV008 EV008_MYPHOTO_COPY
        {
            get
            {
                if (instanceEV008 == null)
                {
                    instanceEV008 = new KPIEV008();
                }

                return instanceEV008;
            }
        }

        private static KPIEV009 instanceEV009 = null;

        /// <summary>
        /// Returns the one KPIEV009, created on the first read of EV009_MYPHOTO_DEL.
        /// </summary>
        public KPIEV009 EV009_MYPHOTO_DEL
        {
            get
            {
                if (instanceEV009 == null)
                {
                    instanceEV009 = new KPIEV009();
                }

                return instanceEV009;
            }
        }

        private static KPIEV011 instanceEV011 = null;

        /// <summary>
        /// EV011_AUTO_FREE_TRIAL_START_POP_UP hands out a single KPIEV011, built lazily.
        /// </summary>
        public KPIEV011 EV011_AUTO_FREE_TRIAL_START_POP_UP
        {
            get
            {
                if (instanceEV011 == null)
                {
                    instanceEV011 = new KPIEV011();
                }

                return instanceEV011;
            }
        }

        private static KPIEV012 instanceEV012 = null;

        /// <summary>
        /// EV012_CONTENT_QUICKINFO and EV013_Quickinfo are separate properties backed by separate
        /// types and fields.
        /// </summary>
        public KPIEV012 EV012_CONTENT_QUICKINFO
        {
            get
            {
                if (instanceEV012 == null)
                {
                    instanceEV012 = new KPIEV012();
                }

                return instanceEV012;
            }
        }

        private static KPIEV013 instanceEV013 = null;

        /// <summary>
        /// Returns the single KPIEV013 from instanceEV013, created on first read.
        /// </summary>
        public KPIEV013 EV013_Quickinfo
        {
            get
            {
                if (instanceEV013 == null)
                {
                    instanceEV013 = new KPIEV013();
                }

                return instanceEV013;
            }
        }

        private static KPIEV014 instanceEV014 = null;

        /// <summary>
        /// EV014_MATTE returns one KPIEV014 built the first time it is read.
        /// </summary>
        public KPIEV014 EV014_MATTE
        {
            get
            {
                if (instanceEV014 == null)
                {
                    instanceEV014 = new KPIEV014();
                }

                return instanceEV014;
            }
        }

        private static KPIEV015 instanceEV015 = null;

        /// <summary>
        /// Returns the shared KPIEV015, created when EV015_GRID_VIEW_Opt is first read.
        /// </summary>
        public KPIEV015 EV015_GRID_VIEW_Opt
        {
            get
            {
                if (instanceEV015 == null)
                {
                    instanceEV015 = new KPIEV015();
                }

                return instanceEV015;
            }
        }

        private static KPIEV016 instanceEV016 = null;

        /// <summary>
        /// EV016_SLIDE_SHOW lazily builds and then reuses one KPIEV016.
        /// </summary>
        public KPIEV016 EV016_SLIDE_SHOW
        {
            get
            {
                if (instanceEV016 == null)
                {
                    instanceEV016 = new KPIEV016();
                }

                return instanceEV016;
            }
        }

        private static KPIEV017 instanceEV017 = null;

        /// <summary>
        /// EV017_MEMBERSHIP and EV018_MANAGE_MEMBERSHIP each keep their own object; reading one
        /// never creates the other.
        /// </summary>
        public KPIEV017 EV017_MEMBERSHIP
        {
            get
            {
                if (instanceEV017 == null)
                {
                    instanceEV017 = new KPIEV017();
                }

                return instanceEV017;
            }
        }

        private static KPIEV018 instanceEV018 = null;

        /// <summary>
        /// Returns the single KPIEV018 stored in instanceEV018.
        /// </summary>
        public KPIEV018 EV018_MANAGE_MEMBERSHIP
        {
            get
            {
                if (instanceEV018 == null)
                {
                    instanceEV018 = new KPIEV018();
                }

                return instanceEV018;
            }
        }

        private static KPIEV019 instanceEV019 = null;

        /// <summary>
        /// EV019_COUPON_POPUP yields one KPIEV019, built on the first read.
        /// </summary>
        public KPIEV019 EV019_COUPON_POPUP
        {
            get
            {
                if (instanceEV019 == null)
                {
                    instanceEV019 = new KPIEV019();
                }

                return instanceEV019;
            }
        }


        private static KPIEV021 instanceEV021 = null;

        /// <summary>
        /// EV021 through EV024 are each built independently on their own first read.
        /// </summary>
        public KPIEV021 EV021_SETTING_BRIGHT_COLOR
        {
            get
            {
                if (instanceEV021 == null)
                {
                    instanceEV021 = new KPIEV021();
                }

                return instanceEV021;
            }
        }

        private static KPIEV022 instanceEV022 = null;

        /// <summary>
        /// Returns the one KPIEV022 from instanceEV022, constructing it if null.
        /// </summary>
        public KPIEV022 EV022_SETTING_SLEEPAFTER
        {
            get
            {
                if (instanceEV022 == null)
                {
                    instanceEV022 = new KPIEV022();
                }

                return instanceEV022;
            }
        }

        private static KPIEV023 instanceEV023 = null;

        /// <summary>
        /// EV023_SETTING_MOTIONDETECT gives a single KPIEV023, created lazily.
        /// </summary>
        public KPIEV023 EV023_SETTING_MOTIONDETECT
        {
            get
            {
                if (instanceEV023 == null)
                {
                    instanceEV023 = new KPIEV023();
                }

                return instanceEV023;
            }
        }

        private static KPIEV024 instanceEV024 = null;

        /// <summary>
        /// Returns the shared KPIEV024 held in instanceEV024.
        /// </summary>
        public KPIEV024 EV024_SETTING_NIGHTMODE
        {
            get
            {
                if (instanceEV024 == null)
                {
                    instanceEV024 = new KPIEV024();
                }

                return instanceEV024;
            }
        }

        private static KPIEV025 instanceEV025 = null;

        /// <summary>
        /// EV025_SCREEN_ORIENTATION builds one KPIEV025 on first read and reuses it.
        /// </summary>
        public KPIEV025 EV025_SCREEN_ORIENTATION
        {
            get
            {
                if (instanceEV025 == null)
                {
                    instanceEV025 = new KPIEV025();
                }

                return instanceEV025;
            }
        }

        private static KPIEV026 instanceEV026 = null;

        /// <summary>
        /// Returns the one KPIEV026, created when EV026_PHOTO_FILTER is first read.
        /// </summary>
        public KPIEV026 EV026_PHOTO_FILTER
        {
            get
            {
                if (instanceEV026 == null)
                {
                    instanceEV026 = new KPIEV026();
                }

                return instanceEV026;
            }
        }

        private static KPIEV027 instanceEV027 = null;

        /// <summary>
        /// EV027_FREE_TRAIL_RESET returns the single KPIEV027 kept in instanceEV027.
        /// </summary>
        public KPIEV027 EV027_FREE_TRAIL_RESET
        {
            get
            {
                if (instanceEV027 == null)
                {
                    instanceEV027 = new KPIEV027();
                }

                return instanceEV027;
            }
        }

        private static KPIEV028 instanceEV028 = null;

        /// <summary>
        /// EV028_RELATED_VIDEO lazily creates and keeps one KPIEV028.
        /// </summary>
        public KPIEV028 EV028_RELATED_VIDEO
        {
            get
            {
                if (instanceEV028 == null)
                {
                    instanceEV028 = new KPIEV028();
                }

                return instanceEV028;
            }
        }

        private static KPIEV029 instanceEV029 = null;

        /// <summary>
        /// Returns the single KPIEV029, created on the first read of this property.
        /// </summary>
        public KPIEV029 EV029_SELECT_NOTICE_POP_UP_CLICK
        {
            get
            {
                if (instanceEV029 == null)
                {
                    instanceEV029 = new KPIEV029();
                }

                return instanceEV029;
            }
        }

        private static KPIEV900 instanceEV900 = null;

        /// <summary>
        /// EV900 to EV906 follow the same pattern: one object per type, built on first read, shared
        /// by all callers.
        /// </summary>
        public KPIEV900 EV900_CONTENT_IMPRESSION
        {
            get
            {
                if (instanceEV900 == null)
                {
                    instanceEV900 = new KPIEV900();
                }

                return instanceEV900;
            }
        }

        private static KPIEV901 instanceEV901 = null;

        /// <summary>
        /// Returns the one KPIEV901 stored in instanceEV901.
        /// </summary>
        public KPIEV901 EV901_CONTENT_CLICK
        {
            get
            {
                if (instanceEV901 == null)
                {
                    instanceEV901 = new KPIEV901();
                }

                return instanceEV901;
            }
        }

        private static KPIEV902 instanceEV902 = null;

        /// <summary>
        /// EV902_CONTENT_PLAY gives a single KPIEV902, constructed lazily.
        /// </summary>
        public KPIEV902 EV902_CONTENT_PLAY
        {
            get
            {
                if (instanceEV902 == null)
                {
                    instanceEV902 = new KPIEV902();
                }

                return instanceEV902;
            }
        }

        private static KPIEV903 instanceEV903 = null;

        /// <summary>
        /// Returns the shared KPIEV903 kept in instanceEV903.
        /// </summary>
        public KPIEV903 EV903_GROUP_IMPRESSION
        {
            get
            {
                if (instanceEV903 == null)
                {
                    instanceEV903 = new KPIEV903();
                }

                return instanceEV903;
            }
        }

        private static KPIEV904 instanceEV904 = null;

        /// <summary>
        /// EV904_BUTTON_CLICK builds one KPIEV904 on first read and reuses it.
        /// </summary>
        public KPIEV904 EV904_BUTTON_CLICK
        {
            get
            {
                if (instanceEV904 == null)
                {
                    instanceEV904 = new KPIEV904();
                }

                return instanceEV904;
            }
        }

        private static KPIEV905 instanceEV905 = null;

        /// <summary>
        /// Returns the single KPIEV905, created when first read.
        /// </summary>
        public KPIEV905 EV905_ENTITY_IMPRESSION
        {
            get
            {
                if (instanceEV905 == null)
                {
                    instanceEV905 = new KPIEV905();
                }

                return instanceEV905;
            }
        }

        private static KPIEV906 instanceEV906 = null;

        /// <summary>
        /// EV906_ENTITY_CLICK lazily creates and then returns one KPIEV906.
        /// </summary>
        public KPIEV906 EV906_ENTITY_CLICK
        {
            get
            {
                if (instanceEV906 == null)
                {
                    instanceEV906 = new KPIEV906();
                }

                return instanceEV906;
            }
        }

        /// <summary>
        /// Separate from instancePG004, which holds the KPIPG004; the two fields never hold the
        /// same object.
        /// </summary>
        private static AmbientKPIPG004 instanceAmbPG004 = null;

        /// <summary>
        /// Returns the one AmbientKPIPG004, built on the first read of PG004_ROUTINE.
        /// </summary>
        public AmbientKPIPG004 PG004_ROUTINE
        {
            get
            {
                if (instanceAmbPG004 == null)
                {
                    instanceAmbPG004 = new AmbientKPIPG004();
                }

                return instanceAmbPG004;
            }
        }

        /// <summary>
        /// Ambient fields from here on drop the Amb prefix, e.g. instanceEV102 holds an
        /// AmbientKPIEV102.
        /// </summary>
        private static AmbientKPIEV102 instanceEV102 = null;

        /// <summary>
        /// EV102_AMBIENT_SETTING returns the single AmbientKPIEV102, created lazily.
        /// </summary>
        public AmbientKPIEV102 EV102_AMBIENT_SETTING
        {
            get
            {
                if (instanceEV102 == null)
                {
                    instanceEV102 = new AmbientKPIEV102();
                }

                return instanceEV102;
            }
        }

        private static AmbientKPIEV103 instanceEV103 = null;

        /// <summary>
        /// Returns the shared AmbientKPIEV103 from instanceEV103.
        /// </summary>
        public AmbientKPIEV103 EV103_AMBIENT_DETAIL
        {
            get
            {
                if (instanceEV103 == null)
                {
                    instanceEV103 = new AmbientKPIEV103();
                }

                return instanceEV103;
            }
        }

        private static AmbientKPIEV104 instanceEV104 = null;

        /// <summary>
        /// EV104_AMBIENT_AUTOBRIGHT builds one AmbientKPIEV104 on first read.
        /// </summary>
        public AmbientKPIEV104 EV104_AMBIENT_AUTOBRIGHT
        {
            get
            {
                if (instanceEV104 == null)
                {
                    instanceEV104 = new AmbientKPIEV104();
                }

                return instanceEV104;
            }
        }

        private static AmbientKPIEV105 instanceEV105 = null;

        /// <summary>
        /// Returns the single AmbientKPIEV105, constructed the first time it is read.
        /// </summary>
        public AmbientKPIEV105 EV105_AMBIENT_SLEEPAFTER
        {
            get
            {
                if (instanceEV105 == null)
                {
                    instanceEV105 = new AmbientKPIEV105();
                }

                return instanceEV105;
            }
        }

        private static AmbientKPIEV106 instanceEV106 = null;

        /// <summary>
        /// EV106_RESET_PHOTOS gives one AmbientKPIEV106 shared by all callers.
        /// </summary>
        public AmbientKPIEV106 EV106_RESET_PHOTOS
        {
            get
            {
                if (instanceEV106 == null)
                {
                    instanceEV106 = new AmbientKPIEV106();
                }

                return instanceEV106;
            }
        }

        private static AmbientKPIEV108 instanceEV108 = null;

        /// <summary>
        /// Returns the one AmbientKPIEV108 kept in instanceEV108.
        /// </summary>
        public AmbientKPIEV108 EV108_BG_CUSTOM
        {
            get
            {
                if (instanceEV108 == null)
                {
                    instanceEV108 = new AmbientKPIEV108();
                }

                return instanceEV108;
            }
        }
        private static AmbientKPIEV111 instanceEV111 = null;

        /// <summary>
        /// EV111_AMBIENT_MOOD lazily builds and reuses one AmbientKPIEV111.
        /// </summary>
        public AmbientKPIEV111 EV111_AMBIENT_MOOD
        {
            get
            {
                if (instanceEV111 == null)
                {
                    instanceEV111 = new AmbientKPIEV111();
                }

                return instanceEV111;
            }
        }
        private static AmbientKPIEV112 instanceEV112 = null;

        /// <summary>
        /// EV112_AMBIENT_ON_SENSOR and EV113_AMBIENT_OFF_SENSOR are independent objects of
        /// different types.
        /// </summary>
        public AmbientKPIEV112 EV112_AMBIENT_ON_SENSOR
        {
            get
            {
                if (instanceEV112 == null)
                {
                    instanceEV112 = new AmbientKPIEV112();
                }

                return instanceEV112;
            }
        }
        private static AmbientKPIEV113 instanceEV113 = null;

        /// <summary>
        /// Returns the single AmbientKPIEV113, created on first read.
        /// </summary>
        public AmbientKPIEV113 EV113_AMBIENT_OFF_SENSOR
        {
            get
            {
                if (instanceEV113 == null)
                {
                    instanceEV113 = new AmbientKPIEV113();
                }

                return instanceEV113;
            }
        }

    }
}
