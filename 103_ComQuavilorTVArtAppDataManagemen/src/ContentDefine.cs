/*
 * Collects the constants and enums the data management code shares: content types, purchase,
 * billing, coupon and free-trial codes, category and section ids, and attribute strings matched
 * against the Attribute lists. The class is sealed and partial, so other files add members such as
 * Tag and SubscriptionListType. Content's type, billing and path checks compare directly against
 * these numbers and strings, so changing a value changes their results.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public sealed partial class ContentDefine
    {
        internal const int INVALID_ID = -1;

        internal const int LatestArtStoreCategoryOrder = 99999;
        public const string LaunchedTimeFormat = "yyyyMMddHHmmss"; //eg 20200518094900 ex)2016.05.02 16:39:16 -> 20160502163916
        
        /* Content type */
        public enum ContentType
        {
            /// <summary>
            /// Counting from 0, Preinstall is 0 and the values run to Invalid = 12. A new Content
            /// left at its default ContentType is therefore Preinstall.
            /// </summary>
            Preinstall,
            Server,
            USB,
            Mobile,
            USBStorage,
            RelatedPhoto,
            RelatedVideo,
            Logo,
            SingleMyShelf,
            MultipleMyShelf,
            LimitedExhibition,
            Progressing,
            Invalid,
            /// <summary>
            /// The ambient block starts at 101, so App is 101, StaticImage 102, Video 103 and
            /// Routine 104. These four are exactly the types IsAmbientContentType accepts.
            /// </summary>
            App = 101,
            StaticImage,
            Video,
            Routine,
            ALL = 999,
            // names the art UI (067) uses
            VIDEO = Video,
            /// <summary>
            /// The remaining UI names take their own values from 1000 up and belong to none of
            /// Content's type groups. GetPath therefore sends them to the download folders, and
            /// they count as slideshow-capable.
            /// </summary>
            AMBIENT_MOBILE = 1000,
            CONTENT_TYPE_LOCAL_IMAGE = USBStorage,
            CONTENT_TYPE_VD = 1002,
            ContentType_AnimatedImage_44 = 1003,
            ContentType_App = App,
            ContentType_Art_31 = 1005,
            ContentType_Image_12 = 1006,
            ContentType_Image_DaliHard = 1007,
            ContentType_Image_NF_90 = 1008,
            ContentType_Image_NF_99 = 1009,
            ContentType_Image_download_3Dslideshow = 1010,
            ContentType_Image_download_Motion360 = 1011,
            ContentType_MSS = 1012,
            ContentType_WebSlideShow = 1013,
            GOOGLE_ARTS = 1014,
            GRAPHIC_AI = 1015,
            HotMY = 1016,
            INVALID = Invalid,
            Image = 1017,
            MY = 1018,
            Music = 1019,
            MyPhotos = 1020,
            Normal = 1021,
            PIXNET_N_PHOTO_ERROR = 1022,
            PIXNET_N_PHOTO_LOADING = 1023,
            PROGRAM = 1024,
            Photo = 1025,
            SlideshowContent = 1026,
            VideoAmbient = 1027,
        }

        /// <summary>
        /// Purchase state is kept as text rather than a bool, and IsPurchased matches only Yes.
        /// </summary>
        internal class PurchasedType
        {
            /* Purchased */
            public const string Yes = "Y";
            public const string ZeroPrice = "";
        }

        /// <summary>
        /// A three-state setting kept as text, so comparisons must use these exact lowercase
        /// strings.
        /// </summary>
        internal class StoreSupportType
        {
            internal const string Support = "true";
            internal const string NotSupport = "false";
            internal const string None = "none";
        }

        /// <summary>
        /// Content.GetBillingType returns Free for an empty BillingProductID and Paid otherwise.
        /// </summary>
        internal class BillingProductIDValue
        {
            internal const string Free = "FREE";
            internal const string Paid = "PAID";
        }

        /// <summary>
        /// The constants are internal although the class is public. Code outside this assembly sees
        /// the class but none of its values, and the same holds for the other public classes below.
        /// </summary>
        public class CouponRedeemCode
        {
            internal const string Initialized = "10000";
            internal const string Redeemed = "20000";
            internal const string None = "30000";
            internal const string Failed = "XXXXX";
        }

        /// <summary>
        /// Mirrors CouponRedeemCode member by member, giving each code a readable status name.
        /// </summary>
        public class CouponRedeemStatus
        {
            internal const string Initialized = "Initialized";
            internal const string Redeemed = "Redeemed";
            internal const string None = "None";
            internal const string Failed = "Failed";
        }

        /// <summary>
        /// Success has the same text as CouponRedeemCode.Initialized, so compare a code only
        /// against the class it belongs to.
        /// </summary>
        public class AutoFreeTrialResultCode
        {
            internal const string Success = "10000";
            internal const string ResetBeforeStarted = "40004";
            internal const string ResetCounterOver = "40005";
            internal const string ResetAlreadyReseted = "40006";
            internal const string StartAlreadyStarted = "40011";
        }

        public class AutoFreeTrialResult
        {
            internal const string Success = "success";
            internal const string Fail = "fail";
        }

        internal class MaxCount
        {
            /* Recent Content */
            internal const int RecentContent = 20;
        }

        public enum CategoryDepth
        {
            Menu,
            Category,
            SubCategory,
        }

        /// <summary>
        /// Content and Category are 0 and 1. The UI names ART and PARTNERLIST follow as separate
        /// values 2 and 3, not as aliases.
        /// </summary>
        public enum RelatedContentType
        {
            Content,
            Category,
            // names the art UI (067) uses
            ART,
            PARTNERLIST,
        }

        /// <summary>
        /// Each view type string equals its own member name.
        /// </summary>
        public class EdenViewType
        { 
            public const string WebBrowserType = "WebBrowserType";
            public const string ImageType = "ImageType";
            public const string AppDeeplinkType = "AppDeeplinkType";
            public const string CategoryType = "CategoryType";
            public const string ArtistType = "ArtistType";
            public const string MembershipType = "MembershipType";
            public const string NewsletterType = "NewsletterType";
        }

        public enum BannerItemType
        {
            Membership,
            Promotion,
            Recent
        }

        /// <summary>
        /// Section ids all begin with "SEC_", while the category types below begin with "M_" or
        /// "C_". All are matched as whole strings.
        /// </summary>
        public class CategoryType
        {
            public class Section
            {
                /* Sectoin type */
                public const string RecentAll = "SEC_RECENT_ALL";
                public const string Recent = "SEC_LAST_CONTENT";
                public const string Featured = "SEC_ART_STORE_FEATURED";
                public const string FeaturedSlideShow = "SEC_ART_STORE_FEATURED_SLIDESHOW";
                public const string ArtStoreContent = "SEC_ART_STORE_CONTENT";
                public const string ArtStoreContentSlideShow = "SEC_ART_STORE_CONTENT_SLIDESHOW";
                public const string ArtAmbientCategory = "SEC_ART_AMBIENT_CATEGORY";
                public const string AmbientContent = "SEC_AMBIENT_CONTENT";
                public const string ArtStoreCategory = "SEC_ART_STORE_CATEGORY";
                public const string Artist = "SEC_ART_STORE_ARTIST";
                public const string MyPage = "SEC_CLIENT_MY_PAGE";
                public const string ArtPopular = "SEC_ART_STORE_POPULAR_CATEGORY";
                public const string ArtistContent = "SEC_ART_ARTIST_CONTENT";
                public const string ArtistContentSlideShow = "SEC_ART_ARTIST_CONTENT_SLIDESHOW";
                public const string AmbientServerMyAlbum = "SEC_AMBIENT_MY_ALBUM";
                public const string FrameServerMyAlbum = "SEC_CLIENT_MY_ALBUM";
            }

            /* Category type */
            public const string Setting = "M_SETTING";
            public const string FreeArtwork = "C_SAM_CATEGORY";
            public const string Store = "M_STORE";
            public const string MyContent = "M_MYCONTENT";
            public const string Search = "M_SEARCH";
            public const string News = "M_NEWS";
            public const string Banner = "M_BANNER";
            public const string StoreSubscribe = "C_STORE_SUBSCRIBE";
            public const string StoreFeatured = "C_STORE_FEATURED";
            public const string StoreCategory = "C_STORE_CATEGORY";
            public const string StoreArtist = "C_STORE_ARTIST";
            public const string StoreArtistAll = "C_STORE_ARTIST_ALL";
            public const string Accessory = "C_ACCESSORY";
            public const string Purchased = "C_PURCHASED";
            public const string MyPhotos = "C_MYPHOTOS";
            public const string Motion = "C_MOTION";
            public const string BTSpeaker = "C_BT_SPEAKER";
            public const string SleepAfter = "C_SLEEP_AFTER";
            public const string OffTimer = "C_OFFTIMER";
            public const string MotionDetector = "C_MOTION_SENSITIVITY";
            public const string NightMode = "C_NIGHTMODE";
            public const string Brightness = "C_BRIGHTNESS";
            public const string ColorTone = "C_COLOR_TONE";
            public const string USB = "C_USB";
            public const string Favorite = "C_FAVORITE";
            public const string MyRecent = "C_RECENT";
            public const string MyPaymentInfo = "C_PAYMENT_INFO";
            public const string Ambient = "C_AMBIENT";
        }

        /// <summary>
        /// Ids come in several formats, such as "M0002", "MY-C0002" and "SAM22_C0006_SC_0001".
        /// FreeArtwork20 and FreeArtwork are two distinct id strings.
        /// </summary>
        public class CategoryID
        {
            public const string Root = "ROOT";
            public const string Recent = "M0002";
            /* Free Artwork Category ID */
            public const string FreeArtwork20 = "SAM20_C0001";
            public const string FreeArtwork = "SAM21_C0001";
            public const string MyContent = "M0004";
            public const string StoreArtist = "STORE-C000A";
            public const string MyPhotos = "MY-C0002";
            public const string MyPurchased = "MY-C0001";
            public const string MyFavorite = "MY-C0004";
            public const string MyMembership = "MY-C0006";
            public const string MyPaymentInfo = "MY-C0007";
            public const string MyRecent = "MY-C0008";
            public const string Classic = "SAM22_C0006_SC_0001";
            public const string Contemporary = "SAM22_C0006_SC_0002";
        }

        /// <summary>
        /// Case varies: Routine, Mood, Relaxation and Prism are capitalised while the rest are
        /// lowercase. List.Contains compares exactly, so the case must match the stored data.
        /// Decor's value is "deco", not its member name.
        /// </summary>
        public class CategoryAttribute
        {
            public const string BackgroundTheme = "quavilorbackgrounds";
            public const string Info = "info";
            public const string About = "about";
            public const string Routine = "Routine";
            public const string MyRoutine = "myroutine";
            public const string RoutinePreset = "routinepreset";

            public const string Photo = "photo";
            public const string FeatureWall = "featurewall";
            public const string MyCollection = "mycollection";
            public const string Artworks = "artworks";
            public const string Immersive = "immersive";
            public const string Decor = "deco";
            public const string SpecialEdition = "specialedition";
            public const string Mood = "Mood";
            public const string Relaxation = "Relaxation";
            public const string QCollection = "qcollection";
            public const string Cinemagraph = "cinemagraph";
            public const string ArtificialLandscapes = "artificiallandscapes";
            public const string Prism = "Prism";
            public const string NFT = "nft";
            public const string CustomComp = "customcomp";
            public const string Favorite = "favorite";
        }
        /// <summary>
        /// Some values contain a space, e.g. PhotoMono8K is "photo mono8k", and each is matched as
        /// one whole string, not as separate words. Routine here is lowercase, unlike
        /// CategoryAttribute.Routine.
        /// </summary>
        public class ContentAttribute
        {
            public const string Photo = "photo";
            public const string PhotoMono8K = "photo mono8k";
            public const string Routine = "routine";
            public const string CustomBG = "userdefinedbg";
            public const string Light = "light";
            public const string PhotoAutolayout = "photo autolayout";
            public const string PhotoMono = "photo mono";
            public const string PhotoBoard = "photo board";            
            public const string PhotoMonomatt = "photo monomatt";
            public const string PhotoDynamicfilter = "photo dynamicfilter";
            public const string Photo8k = "photo8k";
            public const string _8K = "8k";
            public const string Tlog = "tlog";
            public const string NoMatte = "NoMatte";
        }
    }
}
