/*
 * Holds the names and fixed values that the data layer writes into SQL text or compares against:
 * table, view and column names, key strings, sort keywords, database file paths, version tags and
 * retry limits. The nested classes only group constants, which DBControl reads directly. Examples
 * are TableName in its table list, KeyName.RawdataTable in its raw-data key map and
 * UserDataTable.Favorite in the favorite queries. Members are const except in DBPath, whose paths
 * are static readonly because they are built from Config.Path values when DBPath is initialized.
 * Values go verbatim into SQL, so where a constant's name differs from its value, the value is
 * what counts.
 */
#pragma warning disable CS1591 // ignore "Missing XML comment for publicly visible type or member"

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class DBDefine
    {
        /// <summary>
        /// Kept as text, so it matches the string "-1", not the number.
        /// </summary>
        internal const string InvalidValue = "-1";
        /// <summary>
        /// One-letter flag strings; under ordinal comparison "y" or "Yes" does not equal them.
        /// </summary>
        internal const string Yes = "Y";
        internal const string No = "N";
        internal const string FreeArtwork = "FreeArtwork";
        internal const string MyPhotos = "MyPhotos";
        internal const string Migrated = "Migrated";
        internal const int YearLength = 4;
        /// <summary>
        /// Separate limits, so initialization, migration and single-command execution each have
        /// their own count.
        /// </summary>
        internal const int DBInitializeRetryCount = 3;
        internal const int DBMigrationRetryCount = 2;
        internal const int DBExecuteRetryCount = 2;

        /// <summary>
        /// Version tags kept as whole strings; the tags do not all follow one pattern.
        /// </summary>
        internal class DBVersion
        {
            internal const string ArtAppDBTable20FirstVersion = "artapp2-db-0024";
            internal const string ArtAppDBTable20SecondVersion = "artapp4-db-0000";
            internal const string ArtAppDBTable21FirstVersion = "artapp5-db-0000";
            internal const string ArtAppDBTable21SecondVersion = "artapp5-db-0001";
            internal const string ArtAppDBTable22FirstVersion = "artapp6-db-0000";
            /// <summary>
            /// Equals "lifestyle_" + DefaultJson.Year23 + "_" + DefaultJson.FirstVersion; changing
            /// one side alone breaks that equality.
            /// </summary>
            internal const string ArtAppDBTable23FirstVersion = "lifestyle_23_0001";

            /// <summary>
            /// None is first, so it has the value 0 and is the default of any DBStatus field that
            /// is not set; inserting a member before it would change that default.
            /// </summary>
            internal enum DBStatus
            {
                None,
                needMigration,
                needVersionUp,
                versionError,
            }
        }

        /// <summary>
        /// Computed once when DBPath's static fields are initialized, no later than first access;
        /// later changes to Config.Path are not seen here.
        /// </summary>
        internal class DBPath
        {
            /// <summary>
            /// Config.Path.Data must end with a separator because "db/" is appended directly: a
            /// value of /data/ gives /data/db/, and File becomes /data/db/artapp.db.
            /// </summary>
            internal static readonly string Directory = Config.Path.Data + "db/";
            internal static readonly string File = Directory + "artapp.db";
            internal static readonly string HotelBakcupFile = Directory + "backup.db";

            /// <summary>
            /// These two build on Config.Path.Resource instead of Config.Path.Data, and
            /// DefaultJsonDirectory is a subfolder of DefaultDBDirectory.
            /// </summary>
            internal static readonly string DefaultDBDirectory = Config.Path.Resource + "data/";
            /// <summary>
            /// Sits in the same directory as File, so both depend on Config.Path.Data.
            /// </summary>
            internal static readonly string MigrationDBBackup = Directory + "artapp_backup.db";
            internal static readonly string DefaultJsonDirectory = Config.Path.Resource + "data/default_json/";
        }

        /// <summary>
        /// Values fall into Ambient, Frame and DynamicThumbnail groups; each equals its constant
        /// name except Freestyle, QD and Lite, which carry an Ambient prefix.
        /// </summary>
        internal class DefaultType
        {
            internal const string Freestyle = "AmbientFreestyle";
            internal const string QD = "AmbientQD";
            internal const string Lite = "AmbientLite";
            internal const string Ambient = "Ambient";

            internal const string Frame = "Frame";
            internal const string FrameDisney = "FrameDisney";
            internal const string FrameChina = "FrameChina";

            internal const string DynamicThumbnail = "DynamicThumbnail";
            internal const string DynamicThumbnailDisney = "DynamicThumbnailDisney";
        }

        /// <summary>
        /// Strings, not numbers, so leading zeros survive: "0001" keeps four characters where the
        /// int 1 would not.
        /// </summary>
        internal class DefaultJson
        {
            internal const string Year23 = "23";
            internal const string FirstVersion = "0001";
        }

        /// <summary>
        /// SQL sort keywords for ORDER BY; DBControl's favorite list writes "desc" literally
        /// instead of using Descending.
        /// </summary>
        internal class Order
        {
            internal const string Ascending = "asc";
            internal const string Descending = "desc";
        }

        /// <summary>
        /// Uppercase tag strings; an ordinal comparison with "json" or "Json" does not match JSON.
        /// </summary>
        internal class CategoryNameType
        {
            internal const string SID = "SID";
            internal const string Json = "JSON";
            internal const string Text = "TEXT";
        }

        /// <summary>
        /// Table names spliced into SQL. Subscribe is the only one missing from DBControl's
        /// tableList, and Subscription is a separate name.
        /// </summary>
        internal class TableName
        {
            internal const string ArtAppBasicInfo = "ArtAppBasicInfo";
            internal const string Category = "Category";
            internal const string ContentList = "ContentList";
            internal const string Content = "Content";
            internal const string RawData = "RawData";
            internal const string Subscribe = "Subscribe";
            internal const string Subscription = "Subscription";
            internal const string SubscriptionUser = "SubscriptionUser";
            internal const string RelatedInfo = "RelatedInfo";
            internal const string PartnerInfo = "PartnerInfo";
            internal const string Routine = "Routine";
            internal const string Recent = "Recent";
            /// <summary>
            /// DBControl creates a UserData row with INSERT OR IGNORE before each update to it.
            /// </summary>
            internal const string UserData = "UserData";
            /// <summary>
            /// MyPhoto is updated through ContentTable column names (ContentType, ImageWidth,
            /// ImageHeight), so those columns have to exist in MyPhoto as well.
            /// </summary>
            internal const string MyPhoto = "MyPhoto";
            /// <summary>
            /// Same text as KeyName.RawdataTable.AutoFreetrialMessage, although one is used as a
            /// table name and the other as a raw-data key.
            /// </summary>
            internal const string AutoFreetrialMessage = "AutoFreetrialMessage";
            internal const string Page = "Page";
        }

        internal class ViewName
        {
            /// <summary>
            /// A view, not a table. DBControl reads ContentID and Favorite from it and passes this
            /// name to GetContentListCondition.
            /// </summary>
            internal const string AllContentView = "AllContentView";
        }

        /// <summary>
        /// Several tables reuse the same column texts, such as ID, ParentID, CategoryVersion and
        /// ExtraData, so the nested class, not the string, tells them apart in code.
        /// </summary>
        internal class FieldName
        {
            internal class BasicIntoTable
            {
                internal const string Key = "Key";
                internal const string Value = "Value";
            }

            internal class PageTable
            {
                internal const string PageID = "PageID";
                internal const string PageVersion = "PageVersion";
            }

            /// <summary>
            /// Shares Deleted, ServerUpdated, RawData, UserRawData, Description and URL with
            /// ContentTable.
            /// </summary>
            internal class CategoryTable
            {
                internal const string ID = "ID";
                internal const string CategoryID = "CategoryID";
                internal const string ParentID = "ParentID";
                internal const string CategoryType = "CategoryType";
                internal const string Name = "Name";
                internal const string EnglishName = "EnglishName";
                internal const string Version = "Version";
                internal const string CategoryOrder = "CategoryOrder";
                internal const string ServerUpdated = "ServerUpdated";
                internal const string Num = "Num";
                internal const string LogoURL = "LogoURL";
                internal const string LogoPath = "LogoPath";
                internal const string SubCategoryType = "SubCategoryType";
                internal const string DynamicType = "DynamicType";
                internal const string Tag = "Tag";
                internal const string RawData = "RawData";
                internal const string UserRawData = "UserRawData";
                internal const string LinkID = "LinkID";
                internal const string Description = "Description";
                internal const string LanguageCode = "LanguageCode";
                internal const string NameType = "NameType";
                internal const string RepresentativeID = "RepresentativeID";
                internal const string Deleted = "Deleted";
                internal const string URL = "URL";
            }

            /// <summary>
            /// Repeats CategoryID, ParentID, CategoryType, SubCategoryType and DynamicType next to
            /// ContentID and ContentOrder, and names its version column CategoryVersion rather than
            /// Version.
            /// </summary>
            internal class ContentlistTable
            {
                internal const string ID = "ID";
                internal const string CategoryID = "CategoryID";
                internal const string ParentID = "ParentID";
                internal const string CategoryType = "CategoryType";
                internal const string ContentID = "ContentID";
                internal const string ContentOrder = "ContentOrder";
                internal const string SubCategoryType = "SubCategoryType";
                internal const string DynamicType = "DynamicType";
                internal const string CategoryVersion = "CategoryVersion";
            }

            /// <summary>
            /// Also applied to MyPhoto. UpdateUSBContent builds its SET clause from ContentType,
            /// ImageWidth and ImageHeight here but writes DefaultLandscapeMat and
            /// DefaultPortraitMat as literals, so renaming a constant affects only the first three
            /// in that query.
            /// </summary>
            internal class ContentTable
            {
                internal const string ID = "ID";
                internal const string ContentID = "ContentID";
                internal const string FileType = "FileType";
                internal const string FileSize = "FileSize";
                internal const string ImagePath = "ImagePath";
                internal const string DefaultLandscapeMat = "DefaultLandscapeMat";
                internal const string Deleted = "Deleted";
                internal const string ContentVersion = "ContentVersion";
                internal const string ArtistID = "ArtistID";
                internal const string ArtistName = "ArtistName";
                internal const string ArtworkTitle = "ArtworkTitle";
                internal const string Description = "Description";
                internal const string PreInstalled = "PreInstalled";
                internal const string BillingProductInfo = "BillingProductInfo";
                internal const string BillingTitle = "BillingTitle";
                internal const string BillingPrice = "BillingPrice";
                internal const string BillingDisplayPrice = "BillingDisplayPrice";
                internal const string BillingCurrency = "BillingCurrency";
                internal const string BillingDisplayCurrency = "BillingDisplayCurrency";
                internal const string CPID = "CPID";
                internal const string MasterKeyID = "MasterKeyID";
                internal const string ContentsKey = "ContentsKey";
                internal const string URL = "URL";
                internal const string LargeThumbnailURL = "LargeThumbnailURL";
                internal const string SmallThumbnailURL = "SmallThumbnailURL";
                internal const string ImageCRC32 = "ImageCRC32";
                internal const string LargeThumbnailCRC32 = "LargeThumbnailCRC32";
                internal const string SmallThumbnailCRC32 = "SmallThumbnailCRC32";
                /// <summary>
                /// DBControl compares and writes this column as quoted text: "11" to select, "2" or
                /// "12" to update.
                /// </summary>
                internal const string ContentType = "ContentType";
                internal const string ImagePhotoDate = "ImagePhotoDate";
                internal const string ImageWidth = "ImageWidth";
                internal const string ImageHeight = "ImageHeight";
                internal const string CPThumbnailURL = "CPThumbnailURL";
                internal const string ServerUpdated = "ServerUpdated";
                internal const string RawData = "RawData";
                internal const string UserRawData = "UserRawData";
                internal const string Tags = "Tags";
                internal const string PhotoFilterType = "PhotoFilterType";
                internal const string DefaultPortraitMat = "DefaultPortraitMat";
                internal const string PageID = "PageID";
                internal const string PageVersion = "PageVersion";
                internal const string AppID = "AppID";
                internal const string Attribute = "Attribute";
                internal const string UseWallpaper = "UseWallpaper";
                internal const string UseFrame = "UseFrame";
                internal const string UseNetwork = "UseNetwork";
                internal const string UseVideo = "UseVideo";
                internal const string BixbyName = "BixbyName";
                internal const string SourceStorage = "SourceStorage";
                internal const string SourceID = "SourceID";
                internal const string RootAttribute = "RootAttribute";
                internal const string DefaultThumbnail = "DefaultThumbnail";
            }
            /// <summary>
            /// Url is mixed case, unlike URL in ContentTable and CategoryTable. SQLite matches
            /// column names regardless of case, but C# comparisons of these strings do not.
            /// </summary>
            internal class RelatedInfoTable
            {
                internal const string ParentID = "ParentID";
                internal const string ParentType = "ParentType";
                internal const string ParentCategoryID = "ParentCategoryID";
                internal const string ID = "ID";
                internal const string Type = "Type";
                internal const string Version = "Version";
                internal const string Name = "Name";
                internal const string Url = "Url";
                internal const string Thumbnail = "Thumbnail";
                internal const string Deleted = "Deleted";
                internal const string ExtraData = "ExtraData";
                internal const string CategoryVersion = "CategoryVersion";
            }

            internal class PartnerInfoTable
            {
                internal const string CategoryID = "CategoryID";
                internal const string ParentCategoryID = "ParentCategoryID";
                internal const string Version = "Version";
                internal const string Name = "Name";
                internal const string Address = "Address";
                internal const string Logo = "Logo";
                internal const string Thumbnail = "Thumbnail";
                internal const string Description = "Description";
                /// <summary>
                /// The constants StartDate and EndDate hold the column texts StartPeriod and
                /// EndPeriod, and only the values reach SQL.
                /// </summary>
                internal const string StartDate = "StartPeriod";
                internal const string EndDate = "EndPeriod";
                internal const string ExhibitionName = "ExhibitionName";
                internal const string CategoryVersion = "CategoryVersion";
                internal const string ExtraData = "ExtraData";
            }

            internal class RawdataTable
            {
                internal const string Name = "Name";
                internal const string Data = "Data";
            }

            internal class SubscriptionTable
            {
                /// <summary>
                /// IndexID holds the text Indexid, a column separate from ID.
                /// </summary>
                internal const string IndexID = "Indexid";
                internal const string ID = "ID";
                internal const string Title = "Title";
                internal const string FreeTrialDuration = "FreeTrialDuration";
                internal const string OriginalDisplayPrice = "OriginalDisplayPrice";
                internal const string Price = "Price";
                internal const string DisplayPrice = "DisplayPrice";
                internal const string Currency = "Currency";
                internal const string DisplayCurrency = "DisplayCurrency";
                internal const string UpdateDate = "UpdateDate";
                internal const string Duration = "Duration";
                internal const string PlanTitle = "PlanTitle";
                internal const string Benefits = "Benefits";
                internal const string Disclaimer = "Disclaimer";
                internal const string DisplayOrder = "DisplayOrder";
                internal const string DiscountPrice = "DiscountPrice";
                internal const string IsSupportedProduct = "IsSupportedProduct";
                internal const string ExtraData = "ExtraData";
            }

            /// <summary>
            /// ID is the only column text shared with SubscriptionTable; the date and extra-data
            /// columns carry a User prefix and stay distinct from UpdateDate and ExtraData there.
            /// </summary>
            internal class SubscriptionUserTable
            {
                internal const string ID = "ID";
                internal const string IsSubscribed = "IsSubscribed";
                internal const string CancelStatus = "CancelStatus";
                internal const string RenewalDate = "RenewalDate";
                internal const string Description = "Description";
                internal const string UserUpdateDate = "UserUpdateDate";
                internal const string FirstSubsciptionStartDate = "FirstSubsciptionStartDate";
                internal const string UserExtraData = "UserExtraData";
            }

            /// <summary>
            /// TableName has no coupon entry and neither does DBControl's tableList; the only other
            /// coupon name here is the raw-data key.
            /// </summary>
            internal class CouponTable
            {
                internal const string IssueID = "IssueID";
                internal const string ID = "ID";
                internal const string SubscriptionID = "SubscriptionID";
                internal const string State = "State";
                internal const string Title = "Title";
                internal const string Description = "Description";
                internal const string NonmemberDescription = "NonmemberDescription";
                internal const string MemberDescription = "MemberDescription";
                internal const string ThumbnailUrl = "ThumbnailUrl";
                internal const string ValidationStartDate = "ValidationStartDate";
                internal const string ValidationEndDate = "ValidationEndDate";
                internal const string RedeemedStartDate = "RedeemedStartDate";
                internal const string ReddemedEndDate = "ReddemedEndDate";
                internal const string IsExpired = "IsExpired";
                internal const string UpdateDate = "UpdateDate";
                internal const string RedeemCode = "RedeemCode";
                internal const string RedeemStatus = "RedeemStatus";
                internal const string ExtraData = "ExtraData";
            }

            internal class RoutineTable
            {
                internal const string RoutineID = "RoutineID";

                internal const string ParentAttribute = "ParentAttribute";
                internal const string ParentOrder = "ParentOrder";

                /// <summary>
                /// The constant Order stands for the column ItemOrder; the bare word ORDER is an
                /// SQL keyword.
                /// </summary>
                internal const string Order = "ItemOrder";
                internal const string ContentIDList = "ContentIDList";
                internal const string Name = "Name";
                internal const string Description = "Description";
                internal const string StartTime = "StartTime";
                internal const string EndTime = "EndTime";
                internal const string Interval = "Interval";

                internal const string IconPath = "IconPath";
                internal const string Title = "Title";
                internal const string Subtitle = "SubTitle";
                internal const string PreviewDescription = "PreviewDescription";
                internal const string State = "State";
                internal const string IconOn = "IconOn";
                internal const string IconOff = "IconOff";

            }

            internal class RecentTable
            {
                internal const string ContentID = "ContentID";
                internal const string AffiliationID = "AffiliationID";
                internal const string FullscreenType = "FullscreenType";
                internal const string SelectedOrder = "SelectedOrder";
                internal const string ID = "ID";
            }

            /// <summary>
            /// DBControl reads ContentID and Favorite through these constants but writes the matte
            /// and filter columns as literals, so those literals must stay equal to the texts here.
            /// </summary>
            internal class UserDataTable
            {
                internal const string ContentID = "ContentID";
                /// <summary>
                /// Holds the favorite order number: 0 means not a favorite, and larger numbers were
                /// assigned later by SetFavoriteContent.
                /// </summary>
                internal const string Favorite = "Favorite";
                internal const string UserLandscapeMat = "UserLandscapeMat";
                internal const string UserPortraitMat = "UserPortraitMat";
                internal const string PhotoFilterType = "PhotoFilterType";
                internal const string Purchased = "Purchased";
                internal const string ExecutionTime = "ExecutionTime";
            }

            /// <summary>
            /// StartDate and EndDate keep their own texts here, unlike PartnerInfoTable, where they
            /// map to StartPeriod and EndPeriod.
            /// </summary>
            internal class AutoFreetrialMessageTable
            {
                internal const string MessageType = "MessageType";
                internal const string ShowType = "ShowType";
                internal const string Frequency = "Frequency";
                internal const string Interval = "Interval";
                internal const string StartDate = "StartDate";
                internal const string EndDate = "EndDate";
                internal const string MessageData = "MessageData";
                internal const string LastShownDate = "LastShownDate";
            }
        }

        internal class KeyName
        {
            /// <summary>
            /// An SQL aggregate expression rather than a column or key name.
            /// </summary>
            internal const string Count = "COUNT(*)";
            /// <summary>
            /// A few values differ from their constant names: FullScreenDefaultID holds
            /// FullScreenDefaultContentId and AutoRotationCategoryTYPE holds
            /// AutoRotationCategoryType. The string value is what gets compared.
            /// </summary>
            internal class BasicInfoTable
            {
                internal const string ContentTableVersion = "ContentTableVersion";
                internal const string Language = "Language";
                internal const string CategoryVersion = "CategoryVersion";
                internal const string ContentListUpdatedCateogryVersion = "ContentListUpdatedCateogryVersion";
                internal const string ContentUpdatedCategoryVersion = "ContentUpdatedCategoryVersion";
                internal const string UserInfoVersion = "UserInfoVersion";
                internal const string HomeVersion = "HomeVersion";
                internal const string PlacementVersion = "PlacementVersion";
                internal const string FullScreenContentID = "FullScreenContentID";
                internal const string FullScreenCategoryID = "FullScreenCategoryID";
                internal const string FullScreenPath = "FullScreenPath";
                internal const string FullScreenMatte = "FullScreenMatte";
                internal const string FullScreenDefaultID = "FullScreenDefaultContentId";
                internal const string MyContentIndex = "MyContentIndex";
                internal const string BannerVersion = "BannerVersion";
                internal const string NewsUpdateDate = "NewsUpdateDate";
                internal const string AutoRotationCategoryTYPE = "AutoRotationCategoryType";
                internal const string AutoRotationCategoryID = "AutoRotationCategoryID";
                internal const string AutoRotationInterval = "AutoRotationInterval";
                internal const string AutoRotationContentID = "AutoRotationContentID";
                internal const string AutoRotationSetTime = "AutoRotationSetTime";
                internal const string AutoRotationStatus = "AutoRotationStatus";
                internal const string SubscribeFreeTrialAvailable = "SubscribeFreeTrialAvailable";
                internal const string SubscribeListVersion = "SubscribeListVersion";
                internal const string EdenViewChecked = "EdenViewChecked";
                internal const string EdenViewVersion = "EdenViewVersion";
                internal const string EdenViewTitle = "EdenViewTitle";
                internal const string EdenViewType = "EdenViewType";
                internal const string EdenViewTypeData = "EdenViewTypeData";
                internal const string EdenViewThumbnailURL = "EdenViewThumbnailURL";
                internal const string ArtStoreSupport = "ArtStoreSupport";
                internal const string CurrencySymbolPosition = "CurrencySymbolPosition";
                internal const string SurveyUpdateDate = "SurveyUpdateDate";
                internal const string CouponVersion = "CouponVersion";
                /// <summary>
                /// Differs from RawdataTable.DeviceSubscriptionStatus only in the case of the first
                /// letter; MediatorInfo, by contrast, is identical in both classes.
                /// </summary>
                internal const string DeviceSubscriptionStatus = "DeviceSubscriptionStatus";
                internal const string FramePrivacyTerm = "FramePrivacyTerm";
                internal const string HomeFeaturedArtworksVersion = "HomeFeaturedArtworksVersion";
                internal const string AutoFreetrialMessageVersion = "AutoFreetrialMessageVersion";
                internal const string MediatorInfo = "MediatorInfo";
                internal const string DynamicThumbnailVersion = "DynamicThumbnailVersion";
                internal const string NFTCountrySupport = "NFTCountrySupport";
                internal const string DefaultJsonVersion = "DefaultJsonVersion";
            }

            /// <summary>
            /// Case must be kept exactly: keys from categories through homeLauncher start lowercase
            /// and those from FrameHomeConfig on start uppercase. DBControl's rawKeyNameDic maps
            /// every key except EdenView.
            /// </summary>
            internal class RawdataTable
            {
                internal const string Categories = "categories";
                internal const string Subscription = "subscription";
                internal const string SubscriptionUser = "subscriptionUser";
                internal const string EdenView = "edenview";
                /// <summary>
                /// Reached from RawDataType.ServeyList in rawKeyNameDic.
                /// </summary>
                internal const string Survey = "survey";
                internal const string Coupon = "coupon";
                internal const string Banner = "banner";
                internal const string DeviceSubscriptionStatus = "deviceSubscriptionStatus";
                internal const string TagDetail = "tagDetail";
                internal const string HomeBanner = "homeBanner";
                internal const string HomeLauncher = "homeLauncher";
                internal const string FrameHomeConfig = "FrameHomeConfig";
                internal const string AmbientPlacement = "AmbientPlacement";
                internal const string AmbientContentApp = "AmbientContentApp";
                internal const string AmbientContentArt = "AmbientContentArt";
                internal const string HomeFeaturedArtworks = "HomeFeaturedArtworks";
                internal const string AutoFreetrialMessage = "AutoFreetrialMessage";
                internal const string MediatorInfo = "MediatorInfo";
                internal const string DynamicThumbnail = "DynamicThumbnail";
            }
        }
    }
}
