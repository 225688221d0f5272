/*
 * Gathers as fixed strings the server paths, request parameter names, header name, response JSON
 * keys and set values that the request classes use. ServerGetContents,
 * ServerGetAutoFreeTrialMessage and ServerGetBillingCountry take their API path from APIName, add
 * parameters keyed by ParameterKey and read responses through DataKey. Nested classes group names
 * by use, and DataKey has one nested class per response, so a JSON key such as update_dt appears
 * in several of them. Every field is const or static readonly, so nothing here changes after type
 * initialization.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerDefine
    {
        /// <summary>
        /// The server's artwork genre tags asked for in a tag-detail request, by number.
        /// </summary>
        internal enum TAGID
        {
            /// <summary>
            /// Numbering starts at 1 and each later member is one more than the one before, so
            /// MODERN_ART is 2 and CULTURAL_ART is 12; inserting or reordering members shifts every
            /// number after it and changes which tag a request names.
            /// </summary>
            PHOTOGRAPH = 1,
            MODERN_ART,
            RENAISSANCE,
            ISLAMIC_ART,
            ASIAN_ART,
            ILLUSTRATION,
            DIGITAL_ART,
            PORTRAITS,
            LANDSCAPE,
            ABSTRACT,
            SCULPTURE,
            CULTURAL_ART,
        }

        internal static readonly string FrameAPIYearPrefix = "20";
        /// <summary>
        /// ServerGetAutoFreeTrialMessage sends this as its ClientID, and only while SSOControl
        /// reports an SSO login.
        /// </summary>
        internal static readonly string AppServiceID = "YOUR_APP_SERVICE_ID";
        /// <summary>
        /// This is the four-letter text null, not a null reference; ServerGetAutoFreeTrialMessage
        /// sends it as the version parameter when its caller gives no version.
        /// </summary>
        internal static readonly string DefaultVersion = "null";
        internal static readonly string ZeroLength = "0";
        internal static readonly string PUT = "PUT";

        internal static readonly string Yes = "Yes";
        internal static readonly string No = "No";
        internal static readonly string DynamicThumbnailSectionID = "DYNMC_THUMB";

        /// <summary>
        /// These are the values a billing country response may give under
        /// DataKey.BillingCountry.CurrencySymbolPosition; ServerGetBillingCountry stores that value
        /// as text and does not check it against Front or Back.
        /// </summary>
        internal class CurrencySymbolPosition
        {
            internal static readonly string Front = "Front";
            internal static readonly string Back = "Back";
        }

        /// <summary>
        /// HTTP method names kept as text; PUT has the same text as the PUT field of the outer
        /// class.
        /// </summary>
        internal class APIMethod
        {
            internal static readonly string POST = "POST";
            internal static readonly string PUT = "PUT";
        }

        /// <summary>
        /// Paths are built by string concatenation in static field initializers, which run in
        /// declaration order, so the three prefixes must stay above every field that uses them. If
        /// a prefix were moved below, it would still be null when the later fields are built, and
        /// those paths would lose their prefix.
        /// </summary>
        internal class APIName
        {
            /// <summary>
            /// Each prefix begins and ends with a slash, so a name appended to it needs no leading
            /// slash.
            /// </summary>
            internal static readonly string PrefixV3 = "/frame/store/v3/";
            internal static readonly string PrefixV4 = "/frame/store/v4/";
            internal static readonly string PrefixV5 = "/frame/store/v5/";

            /// <summary>
            /// These v5 paths resolve by plain joining; for example, DeviceAutoFreeTrialMessage
            /// becomes /frame/store/v5/device/autofreetrial/message, the path
            /// ServerGetAutoFreeTrialMessage requests.
            /// </summary>
            internal static readonly string SubscriptionUserList = PrefixV5 + "subscription/user/list";
            internal static readonly string DeviceAutoFreeTrialMessage = PrefixV5 + "device/autofreetrial/message";
            internal static readonly string HomescreenConfig = PrefixV5 + "homescreen/config";
            internal static readonly string HomescreenDynamicThumbnail = PrefixV5 + "homescreen/config/dynamic/thumbnail";
            internal static readonly string NftCountrySupport = PrefixV5 + "nft/country/support";
            internal static readonly string Details = PrefixV5 + "details";
            internal static readonly string MediatorInfo = PrefixV5 + "mediator/info";
            internal static readonly string RelatedContents = PrefixV5 + "related/contents";
            /// <summary>
            /// Contents resolves to /frame/store/v4/contents, the path ServerGetContents requests
            /// for a category.
            /// </summary>
            internal static readonly string Contents = PrefixV4 + "contents";
            internal static readonly string DeviceSubscriptionStatus = PrefixV4 + "device/subscription/status";
            internal static readonly string SubscriptionList = PrefixV4 + "subscription/list";
            internal static readonly string CouponDetails = PrefixV4 + "user/coupon/details";
            internal static readonly string UserAccountUpdate = PrefixV4 + "user/account/update";
            internal static readonly string UserAccountInformation = PrefixV4 + "user/account/information";
            internal static readonly string DynamicPersonal = PrefixV4 + "dynamic/personal";
            internal static readonly string TagDetail = PrefixV4 + "tag/detail";
            internal static readonly string HomescreenFeaturedArtworks = PrefixV4 + "homescreen/config/featured/artworks";
            internal static readonly string HomescreenVersion = PrefixV4 + "homescreen/config/version";
            internal static readonly string homescreenPersonal = PrefixV4 + "homescreen/config/personal";


            /// <summary>
            /// In this v3 group, BillingCountries resolves to /frame/store/v3/billing/countries,
            /// the path ServerGetBillingCountry requests.
            /// </summary>
            internal static readonly string Promotions = PrefixV3 + "promotions";
            internal static readonly string SettlementStart = PrefixV3 + "settlement/artmode/start";
            internal static readonly string SettlementEnd = PrefixV3 + "settlement/artmode/end";
            internal static readonly string BillingCountries = PrefixV3 + "billing/countries";
            internal static readonly string PromotionsVideo = PrefixV3 + "promotions/video";
            internal static readonly string DynamicContents = PrefixV3 + "dynamic/contents";
            internal static readonly string ServeyList = PrefixV3 + "survey/list";
            internal static readonly string CouponVersion = PrefixV3 + "user/coupon/version";
            internal static readonly string CouponRedeemStatus = PrefixV3 + "user/coupon/redeem/status";
            internal static readonly string CategoriesVersion = PrefixV3 + "categories/version";

            /// <summary>
            /// From here on the versions are mixed; a path's version comes only from the prefix it
            /// is joined to, so DeviceSubscriptionAutoFreeTrialStart is a v5 path while Favourite
            /// is a v3 path.
            /// </summary>
            internal static readonly string DeviceSubscriptionAutoFreeTrialStart = PrefixV5 + "device/subscription/autofreetrial/start";
            internal static readonly string DeviceSubscriptionAutoFreeTrialReset = PrefixV5 + "device/subscription/autofreetrial/reset";
            internal static readonly string DeviceSubscriptionInvoice = PrefixV4 + "device/subscription/invoice";
            internal static readonly string UserSurvey = PrefixV4 + "user/survey";
            internal static readonly string Terms = PrefixV4 + "user/terms";
            internal static readonly string Favourite = PrefixV3 + "favourite/artmode";
            /// <summary>
            /// Unlike SettlementStart and SettlementEnd, this ends in a slash, giving
            /// /frame/store/v3/settlement/artmode/.
            /// </summary>
            internal static readonly string Settlement = PrefixV3 + "settlement/artmode/";
            internal static readonly string CouponRedeem = PrefixV3 + "user/coupon/redeem";
        }


        /// <summary>
        /// Normal, Dynamic and Personal hold the same text as HomeCommandType.ArtNormal, ArtDynamic
        /// and ArtPersonal, so an ordinary string comparison between the two sets matches.
        /// </summary>
        internal class SubCategoryType
        {
            internal static readonly string None = "none";
            internal static readonly string Normal = "normal";
            internal static readonly string Dynamic = "dynamic";
            internal static readonly string Personal = "personal";
        }

        /// <summary>
        /// This group is public, unlike most of the groups here, so it can be read from outside
        /// this assembly; all the values are lower case, with an underscore in free_collection.
        /// </summary>
        public class DynamicType
        {
            public static readonly string None = "none";
            public static readonly string Personalize = "personalize";
            public static readonly string Popular = "popular";
            public static readonly string Latest = "latest";
            public static readonly string FreeCollection = "free_collection";
            public static readonly string Partner = "partner";
            public static readonly string Exhibition = "exhibition";
        }

        /// <summary>
        /// Item type names, also public; the promo entries use the short forms promo_img and
        /// promo_web rather than the full words.
        /// </summary>
        public class DynamicThumbnailItemType
        {
            public static readonly string FeaturedPlaylist = "featured_playlist";
            public static readonly string FeaturedPersonalPlaylist = "featured_personal_playlist";
            public static readonly string FeaturedArtistPlaylist = "featured_artist_playlist";
            public static readonly string Video = "video";
            public static readonly string Artwork = "artwork";
            public static readonly string ArtistFeaturedCuration = "artist_featured_curation";
            public static readonly string SubctgFeaturedCuration = "subctg_featured_curation";
            public static readonly string PersonalSubctgFeaturedCuration = "personal_subctg_featured_curation";
            public static readonly string PromoImage = "promo_img";
            public static readonly string PromoWeb = "promo_web";
            public static readonly string App = "app";
        }

        /// <summary>
        /// These are const rather than static readonly, so they can serve as case labels in a
        /// switch statement, which static readonly fields cannot.
        /// </summary>
        internal class HomeTargetServiceType
        {
            internal const string ArtStore = "ART_STORE";
            internal const string Ambient = "AMBIENT";
            internal const string Client = "CLIENT";
        }

        /// <summary>
        /// AmbientPlacement is upper case while the art and artist types are lower case; an
        /// ordinary string comparison is case-sensitive, so a value must match this exact case.
        /// </summary>
        internal class HomeCommandType
        {
            internal const string AmbientPlacement = "PLACEMENT";

            internal const string ArtNormal = "normal";
            internal const string ArtDynamic = "dynamic";
            internal const string ArtPersonal = "personal";
            internal const string Artist = "artist";
        }

        /// <summary>
        /// Parameter names added to the dictionary that GetDefaultParam returns; ServerGetContents
        /// adds CategoryID and ServerGetAutoFreeTrialMessage adds Version. Each value is used
        /// exactly as written.
        /// </summary>
        internal class ParameterKey
        {
            internal static readonly string Country = "country";
            internal static readonly string ContentID = "content_id";
            internal static readonly string CategoryID = "category_id";
            internal static readonly string SubCategoryID = "sub_cat_id";
            internal static readonly string LanguageCode = "vdlangcode";
            internal static readonly string ModelID = "model_id";
            internal static readonly string Year = "year";
            internal static readonly string DynamicType = "dynamic_type";
            internal static readonly string MemberType = "ptype";
            internal static readonly string ResolutionType = "resol_typ";
            internal static readonly string CouponIssueID = "cpn_issue_id";
            internal static readonly string CouponID = "coupn_id";
            /// <summary>
            /// SubscriptionID (subsid) and SubsID (subs_id) differ only by the underscore; they are
            /// different keys and cannot stand in for each other.
            /// </summary>
            internal static readonly string SubscriptionID = "subsid";
            internal static readonly string CancelReferenceID = "cancel_ref_id";
            internal static readonly string SubsID = "subs_id";
            internal static readonly string KeyID = "key_id";
            internal static readonly string Keyword = "keyword";
            internal static readonly string TagID = "tag_id";
            internal static readonly string SupportCountry = "sprt_cntry";
            internal static readonly string ArtistID = "artist_id";
            internal static readonly string SectionID = "section_id";
            internal static readonly string LinkID = "link_id";
            internal static readonly string Version = "version";
            /// <summary>
            /// Its text matches the HTTP Content-Length header name in lower case, although it is
            /// kept here with the parameter names.
            /// </summary>
            internal static readonly string ContentLength = "content-length";
            /// <summary>
            /// These have the same text as DataKey.ContentList.PageID and PageVersion, the keys
            /// ServerGetContents reads back from each content entry.
            /// </summary>
            internal static readonly string PageID = "page_id";
            internal static readonly string PageVersion = "page_version";
        }

        internal class HeaderKey
        {
            internal static readonly string DeviceUniqueID = "deviceuniqueid";
        }

        internal class MemberType
        {
            internal static readonly string Member = "member";
            internal static readonly string Nonmember = "nonmember";
        }

        /// <summary>
        /// ServerAutoFreeTrialMessage stores the type key as free text, so a message whose type is
        /// not one of these values still parses without error.
        /// </summary>
        internal class AutoFreeTrialMessageType
        {
            internal static readonly string BeforeTrial = "BEFORE_TRIAL";
            internal static readonly string DuringTrial1 = "DURING_TRIAL_1";
            internal static readonly string DuringTrial2 = "DURING_TRIAL_2";
            internal static readonly string DuringTrial3 = "DURING_TRIAL_3";
            internal static readonly string AfterTrial1 = "AFTER_TRIAL_1";
            internal static readonly string AfterTrial2 = "AFTER_TRIAL_2";
        }

        internal class AutoFreeTrialEventType
        {
            internal static readonly string FreeTrialStart = "freetrial_start";
            internal static readonly string Login = "login";
            internal static readonly string Membership = "membership";
            internal static readonly string Close = "close";
        }

        /// <summary>
        /// JSON key names read from responses. The parsers here index RSP first on the parsed
        /// object, reaching for example rsp.count in ServerGetContents and rsp.result in
        /// ServerGetBillingCountry; the nested groups name keys inside that object.
        /// </summary>
        internal class DataKey
        {
            internal static readonly string RSP = "rsp";
            internal static readonly string Status = "status";
            internal static readonly string Count = "count";
            internal static readonly string UpdatedDate = "update_dt";
            internal static readonly string Error = "err";
            internal static readonly string Code = "code";
            internal static readonly string Msg = "msg";
            internal static readonly string desc = "desc";

            internal class CategoryList
            {
                internal static readonly string Key = "category";
                internal static readonly string Index = "index";
                internal static readonly string ID = "id";
                internal static readonly string Order = "order";
                internal static readonly string ContentCount = "content_count";
                internal static readonly string UpdateDate = "update_date";
                internal static readonly string Type = "type";
                internal static readonly string SubCategoryCount = "sub_category_count";

                /// <summary>
                /// Key and Name hold the same text, name.
                /// </summary>
                internal class NameList
                {
                    internal static readonly string Key = "name";
                    internal static readonly string Index = "index";
                    internal static readonly string LanguageCode = "lang_cd";
                    internal static readonly string Name = "name";
                }
            }

            /// <summary>
            /// ServerGetContents reads these keys. List is the array under rsp, each list entry
            /// holds a Content array, and each content entry gives Index, ID, Version, Order,
            /// PageID and PageVersion. Count and RelatedInfo are not read through these fields,
            /// because ContentsResponseItem maps count and related_info through its own attributes.
            /// </summary>
            internal class ContentList
            {
                internal static readonly string List = "list";
                internal static readonly string Index = "index";
                internal static readonly string ID = "id";
                internal static readonly string Count = "count";
                internal static readonly string Content = "content";
                internal static readonly string Version = "version";
                internal static readonly string Order = "order";
                internal static readonly string RelatedInfo = "related_info";
                internal static readonly string UpdateDate = "update_date";
                internal static readonly string PageID = "page_id";
                internal static readonly string PageVersion = "page_version";
            }

            /// <summary>
            /// Key names for details entries; the listed checksums, sizes and dimensions are names
            /// only, and nothing here parses or converts their values.
            /// </summary>
            internal class Details
            {
                internal static readonly string List = "list";
                internal static readonly string Index = "index";
                internal static readonly string ID = "id";
                internal static readonly string Version = "version";
                internal static readonly string Title = "title";
                internal static readonly string ArtistName = "artist_name";
                internal static readonly string ArtistID = "artist_id";
                internal static readonly string CPID = "cp_id";
                internal static readonly string CPThumbnailUrl = "cp_thumbnail_url";
                internal static readonly string ImageDesciption = "image_description";
                internal static readonly string MidThumbnailURL = "mid_thumb_url";
                internal static readonly string LargeThumbnailURL = "large_org_thumbnail_url";
                internal static readonly string ContentURL = "content_url";
                internal static readonly string MasterKeyID = "masterkey_id";
                internal static readonly string ContentKey = "content_key";
                internal static readonly string BillingInfo = "billing_info";
                internal static readonly string ProductID = "product_id";
                internal static readonly string Price = "price";
                internal static readonly string DisplayPrice = "display_price";
                internal static readonly string Currency = "currency";
                internal static readonly string DisplayCurrency = "display_currency";
                internal static readonly string MatteType = "matte_type";
                internal static readonly string PortraitMatteType = "portrait_matte_type";
                internal static readonly string FileType = "file_type";
                internal static readonly string FileSize = "file_size_uncomp";
                internal static readonly string LowThumbnailChecksum = "low_thumbnail_checksum";
                internal static readonly string LargeThumbnailChecksum = "large_thumbnail_checksum";
                internal static readonly string ContentChecksum = "content_checksum";
                internal static readonly string ContentHeight = "content_height";
                internal static readonly string ContentWidth = "content_width";
                internal static readonly string Tags = "tags";
                internal static readonly string TagID = "tag_id";
                internal static readonly string TagName = "tag_name";
                internal static readonly string RelatedInfoList = "related_info_list";
                internal static readonly string LimitedExhibitionFlag = "limited_exhibition_flag";
            }

            /// <summary>
            /// ServerGetBillingCountry reads both keys under rsp; if either key is missing, the
            /// matching property becomes null rather than empty text.
            /// </summary>
            internal class BillingCountry
            {
                internal static readonly string Result = "result";
                internal static readonly string CurrencySymbolPosition = "currency_smbl_pos";
            }

            internal class SubscriptionList
            {
                internal static readonly string UpdateDate = "update_dt";
                internal static readonly string Description = "description";
                internal static readonly string Count = "count";
                internal static readonly string Subscription = "subscription";
                internal static readonly string Index = "index";
                internal static readonly string ID = "id";
                internal static readonly string Title = "title";
                internal static readonly string FreeTrialDuration = "free_trial_duration";
                internal static readonly string Price = "price";
                internal static readonly string DisplayPrice = "display_price";
                internal static readonly string Currency = "currency";
                internal static readonly string DisplayCurrency = "display_currency";
                internal static readonly string Duration = "duration";
                internal static readonly string PlanTitle = "plan_title";
                internal static readonly string Benefits = "benefits";
                internal static readonly string Disclaimer = "disclaimer";
                internal static readonly string Order = "order";
            }

            /// <summary>
            /// PreviewSectionCount uses preview_sec while PreviewSectionList uses preview_sect, so
            /// each key must be used exactly as spelled.
            /// </summary>
            internal class EdenView
            {
                internal static readonly string Version = "version";
                internal static readonly string Title = "promo_title";
                internal static readonly string ThumbnailUrl = "promo_thumbnail_url";
                internal static readonly string VideoUrl = "promo_video_url";
                internal static readonly string PromoType = "promo_type";
                internal static readonly string PromoAppInfo = "promo_app_info";
                internal static readonly string PromoImageURL = "promo_image_url";
                internal static readonly string PromoImageExtraInfo = "promo_app_extra_info";
                internal static readonly string PromoImageExtraParam = "param";
                internal static readonly string PromoImageErrorType = "error_type";
                internal static readonly string PromoImageErrorAppID = "error_appid";
                internal static readonly string PromoImageErrorParam = "error_param";
                internal static readonly string PreviewSectionCount = "preview_sec_count";
                internal static readonly string PreviewSectionList = "preview_sect_list";
                internal static readonly string SectionTitle = "section_title";
                internal static readonly string SectionID = "section_id";
                internal static readonly string SectionOrder = "section_odr";
                internal static readonly string Contents = "contents";
                internal static readonly string ContentID = "content_id";
                internal static readonly string ContPreviewURL = "cont_prev_url";
                internal static readonly string ContentOrder = "cont_odr";
            }

            internal class UserAccountUpdate
            {
                internal static readonly string UpdateDate = "update_dt";
            }

            internal class UserAccountInformaion
            {
                internal static readonly string List = "list";
                internal static readonly string Index = "index";
                internal static readonly string ID = "id";
            }

            internal class UserServey
            {
                internal static readonly string UpdateDate = "update_dt";
                internal static readonly string Count = "count";
                internal static readonly string Survey = "survey";
                internal static readonly string Index = "index";
                internal static readonly string SurveyID = "s_id";
                internal static readonly string Title = "title";
                internal static readonly string StartDate = "start_dt";
                internal static readonly string Options = "options";
                internal static readonly string OptionID = "opt_id";
                internal static readonly string Name = "name";
            }

            /// <summary>
            /// Description holds desc, the same text as the outer DataKey.desc.
            /// </summary>
            internal class Coupon
            {
                internal static readonly string IsCouponExist = "is_coupon_exist";
                internal static readonly string UpdateDate = "update_dt";
                internal static readonly string CouponCount = "cpn_count";
                internal static readonly string CouponList = "cpn_list";
                internal static readonly string ResultCode = "result_cd";
                internal static readonly string Result = "result";
                internal static readonly string Details = "details";
                internal static readonly string RedeemCode = "redeem_cd";
                internal static readonly string RedeemStatus = "redeem_stat";
                internal static readonly string AssignCode = "assign_cd";
                internal static readonly string AssignStatus = "assign_stat";
                internal static readonly string Description = "desc";
                internal static readonly string AssignCouponList = "couponList";
                internal static readonly string NonMemberDescription = "nonmember_desc";
                internal static readonly string MemberDescription = "member_desc";
                internal static readonly string RenewMemberDescription = "renew_member_desc";
            }

            /// <summary>
            /// IsSubscribed is in camel case, unlike the underscore style of the other keys.
            /// </summary>
            internal class DeviceSubscrptionStatus
            {
                internal static readonly string UpdateDate = "update_dt";
                internal static readonly string IsSubscribed = "isSubscribed";
            }

            internal class TagDetail
            {
                internal static readonly string Count = "count";
                internal static readonly string List = "list";
            }

            internal class Homescreen
            {
                internal static readonly string RowCount = "row_count";
                internal static readonly string ConfigUpdateDate = "config_update_dt";
                internal static readonly string VersionMatch = "version_match";
                internal static readonly string DynamicThumbVersion = "dynamic_thumb_version";
                internal static readonly string Row = "row";
            }

            internal class HomescreenFeaturedArtworks
            {
                internal static readonly string UpdateDate = "update_dt";
                internal static readonly string Items = "items";
            }
            /// <summary>
            /// These are const, like HomeTargetServiceType, so the banner and banner type names can
            /// be used as switch case labels.
            /// </summary>
            internal class HomescreenBanner
            {
                internal const string Banner = "banner";

                internal class BannerType
                {
                    internal const string MemberShip = "membership";
                    internal const string FTE = "fte";
                    internal const string NewsEvent = "news_event";
                    internal const string Exhibition = "exhibition";
                }
            }

            internal class ArtistContents
            {
                internal static readonly string ArtistName = "artist_name";
                internal static readonly string ArtistID = "artist_id";
                internal static readonly string Count = "count";
                internal static readonly string Contents = "contents";
            }

            internal class NFTCountrySupport
            {
                internal static readonly string Status = "status";
                internal static readonly string Support = "support";
            }

            /// <summary>
            /// ServerGetAutoFreeTrialMessage reads rsp.version into its Version and maps each entry
            /// of the rsp.message_info array to a ServerAutoFreeTrialMessage.
            /// </summary>
            internal class AutoFreeTrialMessage
            {
                internal static readonly string Version = "version";
                internal static readonly string MessageInfo = "message_info";
            }


            internal class MediatorInfo
            {
                internal static readonly string Version = "version";
                internal static readonly string Title = "title";
                internal static readonly string Info = "mediator_info";
            }

            /// <summary>
            /// Items here and in HomescreenFeaturedArtworks hold the same text, items; they are
            /// kept apart only by the group that names them.
            /// </summary>
            internal class DynamicThumbnail
            {
                internal static readonly string Version = "version";
                internal static readonly string Title = "title";
                internal static readonly string ThumbnailInfo = "thumbnail_info";
                internal static readonly string Items = "items";
                internal static readonly string MainText = "main_text";
                internal static readonly string SubText = "sub_text";
                internal static readonly string Count = "count";
            }

            internal class RelatedContents
            {
                internal static readonly string ID = "id";
                internal static readonly string RelatedIDs = "related_ids";
            }
        }

    }
}
