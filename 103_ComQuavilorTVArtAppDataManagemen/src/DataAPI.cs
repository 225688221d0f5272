/*
 * DataAPI is a static front end that the rest of the app calls to reach data, screen, billing,
 * matte, image and messaging services. Each method hands its work to a singleton controller such
 * as DataManager, DataCategory, DataFullScreen, DBControl or MatteControl, or to the static
 * ArtScreenAPI, and usually logs an entry line and an exit line with the inputs, list counts and
 * result. Most queries return a bool and fill out parameters. Several first check their key
 * argument and, if it is missing, set the outputs and return false without calling any controller.
 * The class keeps no state beyond two strings; all shared state lives in the singletons it calls.
 */
using ScreenSettingsCases = Com.Quavilor.TV.ArtApp.DataManagement.ScreenSettingsCases;
using StyleAndSettingsCases = Com.Quavilor.TV.ArtApp.DataManagement.StyleAndSettingsCases;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.System.Screen;
using Tizen.TV.System.Manager;
using Tizen.NUI;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Holds only static members and keeps no instance or cached data. A call is worth making only
    /// once the singleton it forwards to is ready, which is why InitializeData and IsInitialize are
    /// part of the surface.
    /// </summary>
    public class DataAPI
    {
        /// <summary>
        /// Public identifier string. It is static readonly rather than const, so it is set when the
        /// type initializes and is not baked into other assemblies at compile time. No method in
        /// this class reads it.
        /// </summary>
        public static readonly string DataCommand = "ArtDataManager";
        /// <summary>
        /// Companion identifier to DataCommand, set up the same way. None of the methods here read
        /// it.
        /// </summary>
        public static readonly string ServerCommand = "ArtServerManager";

        /// <summary>
        /// Starts data loading through DataManager and passes its result straight back.
        /// IsInitialize reads the flag that the manager keeps for this.
        /// </summary>
        public static bool InitializeData()
        {
            ArtLog.I("InitializeData+");
            return DataManager.Instance.InitializeData();
        }

        /// <summary>
        /// Reads DataManager.IsInitialized twice, once for the log and once for the return. A value
        /// that changes between the two reads can make the log disagree with the value returned.
        /// </summary>
        public static bool IsInitialize()
        {
            ArtLog.I("IsInitialize:" + DataManager.Instance.IsInitialized);
            return DataManager.Instance.IsInitialized;
        }

        /// <summary>
        /// Returns the child categories of the given parent. A null or empty parent ID sets list to
        /// null and returns false, and DataCategory is never called. categoryType is accepted but
        /// not forwarded; the third argument to DataCategory is always true.
        /// </summary>
        public static bool GetCategoryList(out List<Category> list, string categoryID, string categoryType = null)
        {
            if (string.IsNullOrEmpty(categoryID))
            {
                ArtLog.E("input param (parent categoryID) is null");
                list = null;
                return false;
            }

            ArtLog.I("GetCategoryList+ parentID:" + categoryID);

            bool ret = DataCategory.Instance.GetCategoryList(out list, categoryID, true);
            // The count is worked out null-safely so that logging a failed lookup, where list can
            // be null, reports 0 instead of throwing.
            int count = (list != null) ? list.Count : 0;
            ArtLog.I(string.Format("GetCategoryList- list count: {0} , parentID:{1} , ret:{2}",
                                                                                                                            count, categoryID, ret));

            return ret;
        }

        /// <summary>
        /// Unlike its neighbours, this method does not check categoryID. Whatever is passed, null
        /// or empty included, goes straight to DataCategory, and that class alone decides the
        /// outcome.
        /// </summary>
        public static bool GetCategoryItem(out Category category, string categoryID)
        {
            ArtLog.I("GetCategoryItem+ categoryID:" + categoryID);

            bool ret = DataCategory.Instance.GetCategoryItem(out category, categoryID);
            ArtLog.I(string.Format("GetCategoryItem- categoryID:{0}, ret:{1}", categoryID, ret));

            return ret;
        }

        /// <summary>
        /// Returns content IDs, not Content objects, for a category. Call GetContentItem per ID to
        /// load details. An empty categoryID returns false with list set to null. categoryType is
        /// passed through, and a null value is sent as null.
        /// </summary>
        public static bool  GetContentList(out List<string> list, string categoryID, string categoryType = null)
        {
            if (string.IsNullOrEmpty(categoryID))
            {
                ArtLog.E("input param (categoryID) is null");
                list = null;
                return false;
            }

            ArtLog.I("GetContentList+ categoryID:" + categoryID  + " , categoryType:" + categoryType + " ");
            bool ret = DataContent.Instance.GetContentList(out list, categoryID, categoryType);
            int count = (list != null) ? list.Count : 0;
            ArtLog.I(string.Format("GetContentList- list count: {0}, categoryID:{1} , categoryType:{2}, ret:{3}", count, categoryID, categoryType, ret));

            return ret;
        }

        /// <summary>
        /// Loads one Content by ID. The exit log uses null-conditional access, so a failed lookup
        /// that leaves content null logs blank type and favorite fields and does not throw.
        /// </summary>
        public static bool GetContentItem(out Content content, string contentID)
        {
            if (string.IsNullOrEmpty(contentID))
            {
                ArtLog.E("input param (contentID) is null");
                content = null;
                return false;
            }

            ArtLog.I("GetContentItem+ contentID: " + contentID);

            bool ret = DataContent.Instance.GetContentItem(out content, contentID);
            ArtLog.I(string.Format("GetContentItem- contentID: {0} , type: {1}, favorite : {2},  ret:{3}",
                                                                                                                                    contentID, content?.ContentType, content?.Favorite, ret));
            return ret;
        }

        /// <summary>
        /// Looks up a recent-history entry by its ID through DataRecent. It follows the same guard
        /// pattern as GetContentItem: an empty ID sets recent to null and returns false.
        /// </summary>
        public static bool GetRecentItemByID(out Recent recent, string ID)
        {
            if (string.IsNullOrEmpty(ID))
            {
                ArtLog.E("input param (ID) is null");
                recent = null;
                return false;
            }

            ArtLog.I("GetContentItem+ contentID: " + ID);

            bool ret = DataRecent.Instance.GetRecentItemByID(out recent, ID);
            ArtLog.I(string.Format("GetContentItem- contentID: {0}, type: {1}, ret:{2}",
                                                                                                                               ID, recent?.Type, ret));
            return ret;
        }

        /// <summary>
        /// Fetches related-content info for an ID straight from DBControl, with no check on the
        /// input.
        /// </summary>
        public static bool GetRelatedContent(out RelatedInfo relatedInfo, string ID)
        {
            ArtLog.I("GetRelatedContents " + ID + "+");

            bool ret = DBControl.Instance.GetRelatedContent(out relatedInfo, ID);            
            ArtLog.I("GetRelatedContents- RelatedInfo ID: " + relatedInfo.ID);

            return ret;
        }

        /// <summary>
        /// Lists related content IDs for a parent. parentType tells DBControl which kind of parent
        /// the ID refers to. A null list is logged as a count of 0.
        /// </summary>
        public static bool GetRelatedContents(out List<string> list, string parentID,
                                                                            ContentDefine.RelatedContentType parentType)
        {
            ArtLog.I(string.Format("GetRelatedContents {0},{1}+", parentID, parentType));

            bool ret = DBControl.Instance.GetRelatedContents(out list, parentID, parentType);
            int count = (list != null) ? list.Count : 0;
            ArtLog.I(string.Format("GetRelatedContents- list count: {0} , ret:{1}", count, ret));

            return ret;
        }

        /// <summary>
        /// Both a null category and a category with an empty CategoryID fail the guard. The ||
        /// short-circuits, so CategoryID is read only when category is not null. Partner data is
        /// then resolved by DataManager from the whole Category object, not from the ID alone.
        /// </summary>
        public static bool GetPartnerInfo(out PartnerInfo item, Category category)
        {
            if( (category == null) || (string.IsNullOrEmpty(category.CategoryID)))
            {
                ArtLog.E("input param (category.CategoryID) is null");
                item = null;
                return false;
            }

            bool ret = DataManager.Instance.GetPartnerInfo(out item, category);
            ArtLog.I(string.Format("GetPartnerInfo- categoryID: {0}, ret:{1}",
                                                                                       category.CategoryID, ret));

            return ret;
        }

        /// <summary>
        /// Returns the survey list held by DataManager. The method takes no filter.
        /// </summary>
        public static bool GetSurveyList(out List<Survey> list)
        {
            ArtLog.I("GetSurveyList+");

            bool ret = DataManager.Instance.GetSurveyList(out list);            
            int count = (list != null) ? list.Count : 0;
            ArtLog.I(string.Format("GetSurveyList- list count: {0} , ret:{1}", count,ret));
            return ret;
        }

        /// <summary>
        /// The unedited-mode version of the full-screen query. It reports through isDefault whether
        /// the returned info is the default one. Its log line uses the same "GetFullScreenInfo"
        /// label as the other variants, so entries in the log cannot be told apart by label.
        /// </summary>
        public static bool GetFullScreenInfoAtUnEditableMode(out SaveFullScreen info, out bool isDefault)
        {

            bool ret;
            ret = DataFullScreen.Instance.GetFullScreenInfoAtUnEditableMode(out info, out isDefault);
            ArtLog.I(string.Format("GetFullScreenInfo- ret:{0}, Type:{1}, CategoryID:{2}, ContentID: {3}, isDefault:{4}",
                                                                                                                                    ret, info?.Type, info?.Category?.CategoryID, info?.Content?.ContentID, isDefault));

            return ret;
        }

        /// <summary>
        /// Calls DataFullScreen.GetValidFullScreenInfo. The isDefault output is only logged and is
        /// not given to the caller; use the two-out overload below to get it.
        /// </summary>
        public static bool GetFullScreenInfo(out SaveFullScreen info)
        {
            bool ret;
            bool isDefault;
            ret = DataFullScreen.Instance.GetValidFullScreenInfo(out info, out isDefault);

            ArtLog.I(string.Format("GetFullScreenInfo- ret:{0}, Type:{1}, CategoryID:{2}, ContentID: {3}, isDefault:{4}",
                                                                                                                                   ret, info?.Type, info?.Category?.CategoryID, info?.Content?.ContentID, isDefault));

            return ret;
        }

        /// <summary>
        /// Calls DataFullScreen.GetSaveFullScreenInfo instead of GetValidFullScreenInfo, so what
        /// comes back is whatever that method yields for the saved record.
        /// </summary>
        public static bool GetFullScreenInfoWithoutValidationCheck(out SaveFullScreen info)
        {
            bool ret;
            bool isDefault;
            ret = DataFullScreen.Instance.GetSaveFullScreenInfo(out info, out isDefault);

            ArtLog.I(string.Format("GetFullScreenInfo- ret:{0}, Type:{1}, CategoryID:{2}, ContentID: {3}, isDefault:{4}",
                                                                                                                                   ret, info?.Type, info?.Category?.CategoryID, info?.Content?.ContentID, isDefault));

            return ret;
        }

        /// <summary>
        /// Same source as the single-out GetFullScreenInfo overload, GetValidFullScreenInfo, but it
        /// also passes isDefault back to the caller.
        /// </summary>
        public static bool GetFullScreenInfo(out SaveFullScreen info, out bool isDefault)
        {
            bool ret = DataFullScreen.Instance.GetValidFullScreenInfo(out info, out isDefault);

            ArtLog.I(string.Format("GetFullScreenInfo- ret:{0}, Type:{1}, CategoryID:{2}, ContentID: {3}, isDefault:{4}",
                                                                                                                                  ret, info?.Type, info?.Category?.CategoryID, info?.Content?.ContentID, isDefault));


            return ret;
        }

        /// <summary>
        /// Reads the rollback full-screen record. It pairs with UpdateRollbackScreenInfo, which
        /// writes that record through DataContent.
        /// </summary>
        public static bool GetRollbackScreenInfo(out SaveFullScreen info, out bool isDefault)
        {
            bool ret = DataFullScreen.Instance.GetRollbackScreenInfo(out info, out isDefault);

            ArtLog.I(string.Format("GetFullScreenInfo- ret:{0}, Type:{1}, CategoryID:{2}, ContentID: {3}", ret, info?.Type, info?.Category?.CategoryID, info?.Content?.ContentID));


            return ret;
        }

        /// <summary>
        /// A null content returns false before DataFullScreen is asked. category is optional and
        /// may be null. IsSlideShowType tells the permission check whether the request is for a
        /// slideshow rather than a single image.
        /// </summary>
        public static bool HasPermissionFullScreen(Content content, Category category = null, bool IsSlideShowType = false)
        {
            if (content == null)
            {
                ArtLog.E("input param (content) is null");
                return false;
            }

            bool ret = DataFullScreen.Instance.HasPermissionFullScreen(content, category ,IsSlideShowType);
            ArtLog.I(string.Format("HasPermissionFullScreen - ret:{0}, ContentID({1}), CategoryID({2}), IsSlideShowType({3}) ",
                                                                                                                       ret, content.ContentID, category?.CategoryID, IsSlideShowType));

            return ret;
        }

        /// <summary>
        /// Fills durations with the slideshow duration choices from DataFullScreen. There is no
        /// bool result, so success is not reported.
        /// </summary>
        public static void GetSlideShowDurationDatas(out List<int> durations)
        {
            DataFullScreen.Instance.GetSlidshowDurationDatas(out durations);
        }

        /// <summary>
        /// Gets the current slideshow interval as an int. The unit is whatever DataFullScreen uses
        /// for it.
        /// </summary>
        public static void GetSlideShowInterval(out int interval)
        {
            DataFullScreen.Instance.GetSlideShowInterval(out interval);
        }

        public static void GetSlideShowType(out SlideShowType type)
        {
            DataFullScreen.Instance.GetSlideShowType(out type);
        }

        /// <summary>
        /// Returns the app UI status kept by ArtScreenAPI. SetArtPictureSettting() with no
        /// arguments uses this value.
        /// </summary>
        public static AppUIStatus GetUIStatus()
        {
            ArtLog.I("GetUIStatus+");
            return ArtScreenAPI.GetUIStatus();
        }

        /// <summary>
        /// With forced true, the request to ArtScreenAPI.SetUIStatus is marked as forced. The bool
        /// result from ArtScreenAPI is passed back to the caller unchanged.
        /// </summary>
        public static bool SetUIStatus(AppUIStatus status, bool forced = false)
        {
            ArtLog.I("SetUIStatus+");
            bool ret = ArtScreenAPI.SetUIStatus(status, forced);
            ArtLog.I("SetUIStatus- ret:" + ret);
            return ret;
        }

        /// <summary>Applies the picture settings of the current UI status.</summary>
        public static bool SetArtPictureSettting() => SetArtPictureSettting(GetUIStatus());

        /// <summary>
        /// Applies the ambient picture mode for the given status through ArtScreenAPI, passing sync
        /// and forced along. The result of that call is only logged; the caller always gets true.
        /// </summary>
        public static bool SetArtPictureSettting(AppUIStatus status, bool sync = false, bool forced = false)
        {
            ArtLog.E("SetArtPictureSettting+");
            bool ret = ArtScreenAPI.SetAmbientScreenPictureMode(status, sync, forced);
            ArtLog.E("SetArtPictureSettting- ret:" + ret);
            return true;
        }

        /// <summary>
        /// Resets every ambient picture setting at once by passing
        /// ScreenManagerAmbientPictureSetting.AllSetting, not only the brightness value.
        /// </summary>
        public static bool ResetBrightness()
        {
            ArtLog.I("ResetBrightness+");
            bool ret = ArtScreenAPI.ResetPictureSetting(ScreenManagerAmbientPictureSetting.AllSetting);
            ArtLog.I("ResetBrightness- ret:" + ret);
            return ret;
        }

        /// <summary>
        /// value is passed by ref, so the caller must set it before the call. If ArtScreenAPI does
        /// not write to it, the caller's starting value is what stays there and what gets logged.
        /// </summary>
        public static bool GetMotionSensorSettingValue(ref ScreenManagerMotionSensorSettingValue value)
        {
            ArtLog.I("GetMotionSensor+");
            bool ret = ArtScreenAPI.GetMotionSensorSettingValue(ref value);
            ArtLog.I("GetMotionSensor- ret:" + ret + " value:" + value);
            return ret;
        }

        /// <summary>
        /// Takes a plain int rather than the ScreenManagerMotionSensorSettingValue type that the
        /// getter returns. The caller must pass a number that ArtScreenAPI accepts.
        /// </summary>
        public static bool SetMotionSensorSettingValue(int value)
        {
            ArtLog.I("SetMotionSensor+");
            bool ret = ArtScreenAPI.SetMotionSensorSettingValue(value);
            ArtLog.I("SetMotionSensor- ret:" + ret + " value:" + value);
            return ret;
        }

        /// <summary>
        /// The second argument to ArtScreenAPI.SetAutoBrightness is always true here, and callers
        /// cannot change it. There is no return value, so a failed call cannot be seen.
        /// </summary>
        public static void SetAutoBrightness(bool value)
        {
            ArtScreenAPI.SetAutoBrightness(value, true);
        }

        public static bool GetAutoBrightness()
        {
            return ArtScreenAPI.GetAutoBrightness();
        }

        /// <summary>
        /// Checks the network once, with no wait. The async version below takes a retry limit.
        /// </summary>
        public static bool IsNetworkConnected()
        {
            ArtLog.I("GetDisclaimerAgreement+");
            bool ret = NetworkInfo.Instance.CheckNetworkStatus();
            ArtLog.I("GetDisclaimerAgreement- ret:" + ret);
            return ret;
        }

        /// <summary>
        /// retryLimitCount defaults to 10 and goes to NetworkInfo unchanged. ConfigureAwait(false)
        /// lets the log and return run on a pool thread rather than the caller's context. Code that
        /// runs after awaiting this from a UI thread is still resumed on that thread, because its
        /// own await captures the context.
        /// </summary>
        public static async Task<bool> CheckNetworkConnectedStatusAsync(int retryLimitCount = 10)
        {
            ArtLog.I("Network Check Async+");
            bool ret = await NetworkInfo.Instance.CheckNetworkStatusAsync(retryLimitCount).ConfigureAwait(false);
            ArtLog.I("Network Check Async+:" + ret);
            return ret;
        }

        /// <summary>
        /// Asks SSOControl whether a single sign-on session is active and logs the answer.
        /// </summary>
        public static bool IsSSOLogin()
        {
            ArtLog.I("IsSSOLogin+");
            bool ret = SSOControl.Instance.IsSSOLoginStatus();
            ArtLog.I("IsSSOLogin- ret:" + ret);
            return ret;
        }

        /// <summary>
        /// Asks SSOControl to start the single sign-on flow. The bool result is what SSOControl
        /// returns.
        /// </summary>
        public static bool LaunchSSOLogin()
        {
            ArtLog.I("LaunchSSOLogin+");
            bool ret = SSOControl.Instance.LaunchSSOLogin();
            ArtLog.I("LaunchSSOLogin- ret:" + ret);
            return ret;
        }

        /// <summary>
        /// Two overloads find matte info: this one from a matte string, the next from a type and
        /// colour pair. Both call the MatteControl singleton.
        /// </summary>
        public static bool GetMatteInfo(string matteStr, out MatteInfo matteInfo)
        {
            return MatteControl.Instance.GetMatteInfo(matteStr, out matteInfo);
        }

        public static bool GetMatteInfo(MatteType type, MatteColor color, out MatteInfo matteInfo)
        {
            return MatteControl.Instance.GetMatteInfo(type, color, out matteInfo);
        }

        /// <summary>
        /// Unlike the lookups above, the colour, SID and conversion helpers call static
        /// MatteControl methods, so they do not need the singleton instance.
        /// </summary>
        public static bool GetMatteColorRGB(MatteColor color, out Color hexColor)
        {            
            return MatteControl.GetMatteColorRGB(color, out hexColor);
        }

        public static bool ConvertFromMatteTypeToSID(MatteType matteType, out string matteTypeSID)
        {
            return MatteControl.ConvertFromMatteTypeToSID(matteType, out matteTypeSID);
        }
        public static bool ConvertMatteColorToSID(MatteColor matteColor, out string matteColorSID)
        {
            return MatteControl.ConvertMatteColorToSID(matteColor, out matteColorSID);
        }

        /// <summary>
        /// matteTypeList is passed by ref, and MatteControl fills or replaces the caller's list. A
        /// null content returns false and leaves the list as it was.
        /// </summary>
        public static bool GetSupportMatteTypeList(Content content, ref List<MatteType> matteTypeList)
        {
            if (content == null)
            {
                ArtLog.E("input param (content) is null");
                return false;
            }

            ArtLog.I(string.Format("GetSupportMatteTypeList+ contentID({0}),ContentType({1})", content.ContentID, content.ContentType));
            bool ret = MatteControl.Instance.GetSupportMatteTypeList(content, ref matteTypeList);
            ArtLog.I(string.Format("GetSupportMatteTypeList- contentID({0}) , ret:{1}", content.ContentID, ret));

            return ret;
        }

        /// <summary>
        /// Fills the caller's list, passed by ref, with the supported matte colours. Its exit log
        /// is labelled GetSupportMatteTypeList.
        /// </summary>
        public static bool GetSupportMatteColorList(ref List<MatteColor> list)
        {           
            ArtLog.I("GetSupportMatteColorList+");         
            bool ret = MatteControl.Instance.GetSupportMatteColorList(ref list);
            ArtLog.I(string.Format("GetSupportMatteTypeList-  ret:{0}", ret));

            return ret;
        }

        /// <summary>
        /// Starts a purchase of one content item through BillingControl. A null content is logged
        /// and returns false without contacting billing.
        /// </summary>
        public static bool BuyContent(Content content)
        {
            if (content == null)
            {
                ArtLog.E("Content is null");
                return false;
            }

            ArtLog.I("BuyContent+ ContentID: " + content.ContentID);
            bool ret = BillingControl.Instance.BuyContent(content);
            ArtLog.I(string.Format("BuyContent- ContentID: {0} , ret:{1}", content.ContentID, ret));

            return ret;
        }

        // MyPhotos
        public static bool IsAvailableMyPhotoMemoryExists()
        {
            // Only an available size of exactly 0 bytes reports false. Any other value returned,
            // including a negative one, reports true.
            long memorySize = StorageControl.Instance.GetMyphotoAvailableMemoryByte();
            ArtLog.E("availale memory for myPhoto : " + memorySize);

            if (memorySize == 0L)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the three coupon description texts from DBControl at once and logs all of them with
        /// the result.
        /// </summary>
        public static bool GetCouponDescription(out string memberDescription, out string nonMemberDescription, out string renewMemberDescription)
        {
            bool ret = DBControl.Instance.GetCouponDescription(out memberDescription, out nonMemberDescription, out renewMemberDescription);

            ArtLog.I(string.Format("ret:{0}, memberDescription: {1}, nonMemberDescription:{2}, renewMemberDescription: {3}",
                                                                                                               ret, memberDescription, nonMemberDescription, renewMemberDescription));
            return ret;
        }

        /// <summary>
        /// Returns coupons held by DataManager. A null list is logged as a count of 0.
        /// </summary>
        public static bool GetCoupon(out List<Coupon>list)
        {
            ArtLog.I("GetCoupon+");
            bool ret = DataManager.Instance.GetCoupon(out list);
            int listCount = list == null ? 0 : list.Count;
            ArtLog.I(string.Format("GetCoupon- listCount:{0} , ret:{1}", listCount, ret));
            return ret;
        }

        /// <summary>
        /// type defaults to SubscriptionListType.All, so a call with no second argument asks for
        /// every subscription list type.
        /// </summary>
        public static bool GetSubscriptionInfo(out List<SubscriptionInfo> list, ContentDefine.SubscriptionListType type = ContentDefine.SubscriptionListType.All)
        {
            ArtLog.I("GetSubscriptionInfoList+");
            bool ret = DataManager.Instance.GetSubscriptionInfo(out list, type);
            int listCount = list == null ? 0 : list.Count;
            ArtLog.I(string.Format("GetSubscriptionInfoList- listCount:{0}, type:{1} , ret:{2}", listCount, type, ret));
            return ret;
        }

        /// <summary>
        /// subscribeStatus is the subscription flag, and the return value is whether DataManager
        /// could answer at all. Callers should check the return before trusting the flag.
        /// </summary>
        public static bool GetSubscribeStatus(out bool subscribeStatus)
        {            
            ArtLog.I("GetSubscribeStatus+");
            bool ret = DataManager.Instance.GetSubscribeStatus(out subscribeStatus);
            ArtLog.I(string.Format("GetSubscribeStatus- ret({0}) , subscribeStatus({1})", ret, subscribeStatus));
            return ret;
        }

        /// <summary>
        /// Reads the stored value and turns it into a bool by exact, case-sensitive comparison with
        /// "Yes". "yes", null or a failed lookup all give false. The return value reports whether
        /// the lookup worked, not whether a free trial is available.
        /// </summary>
        public static bool GetSubscribeFreeTrialAvailable(out bool subscribeFreeTrialAvailable)
        {
            ArtLog.I("GetSubscribeFreeTrialAvailable+");
            string freeTrialAvailable;
            bool ret = DBControl.Instance.GetBasicInfoValue(out freeTrialAvailable, "SubscribeFreeTrialAvailable");
            subscribeFreeTrialAvailable = (freeTrialAvailable == "Yes") ? true : false;
            ArtLog.I(string.Format("GetSubscribeStatus- ret:{0} , subscribeFreeTrialAvailable:{1}", ret, subscribeFreeTrialAvailable));
            return ret;
        }

        /// <summary>
        /// Passes the chosen SubscriptionInfo to BillingControl to start a subscription, and logs
        /// the result.
        /// </summary>
        public static bool SetSubscribe(SubscriptionInfo subscribe)
        {
            ArtLog.I("SetSubscribe+");            
            bool ret = BillingControl.Instance.SetSubscribe(subscribe);
            ArtLog.I(string.Format("SetSubscribe- ret:{0}", ret));
            return ret;
        }

        /// <summary>
        /// Ends the subscription through BillingControl. This method and ShowPaymentInfo take no
        /// arguments and only log the exit result.
        /// </summary>
        public static bool SetUnsubscribe()
        {
            bool ret = BillingControl.Instance.SetUnsubscribe();
            ArtLog.I(string.Format("SetUnsubscribe- ret:{0}", ret));
            return ret;
        }

        public static bool ShowPaymentInfo()
        {
            bool ret = BillingControl.Instance.ShowPaymentInfo();
            ArtLog.I(string.Format("ShowPaymentInfo- ret:{0}", ret));
            return ret;
        }

        /// <summary>
        /// Finds the default category for a content ID. needLogoCategory is passed to DataCategory
        /// so that it can choose among candidate categories. An empty contentID sets category to
        /// null and returns false.
        /// </summary>
        public static bool GetDefaultCategory(out Category category, string contentID, bool needLogoCategory = false)
        {
            if (string.IsNullOrEmpty(contentID))
            {
                category = null;
                ArtLog.E("input param (contentID) is null");

                return false;
            }
            ArtLog.I("GetDefaultCategory+ contentID:" + contentID);

            bool ret = DataCategory.Instance.GetDefaultCategory(out category, contentID, needLogoCategory);
            ArtLog.I(string.Format("GetDefaultCategory-  categoryID:{0},  contentID:{1},needLogoCategory:{2}, ret:{3}",
                                                                                category?.CategoryID, contentID, needLogoCategory, ret));

            return ret;
        }

        /// <summary>
        /// Builds the default RequestFullScreen through DataFullScreen. The only log line is a bare
        /// "+" marker.
        /// </summary>
        public static bool GetDefaultFullscreen(out RequestFullScreen fullscreenInfo)
        {
            ArtLog.I("+");

            return DataFullScreen.Instance.GetDefaultRequestFullscreen(out fullscreenInfo);
        }

        /// <summary>
        /// Returns DataManager's promotion extra info and logs only the bool result.
        /// </summary>
        public static bool GetPromotionAppExtraInfo(out PromotionAppExtraInfo extraInfo)
        {
            bool ret = DataManager.Instance.GetPromotionAppExtraInfo(out extraInfo);
            ArtLog.I(string.Format("GetPromotionAppExtraInfo- ret:{0}", ret));

            return ret;
        }

        /// <summary>
        /// reason is passed by ref, so the caller's value stays in place if ArtScreenAPI does not
        /// write it. It pairs with SetAmbientAppTerminateReason below.
        /// </summary>
        public static bool GetAmbientAppTerminateReason(ref ScreenManagerAmbientappTerminateReason reason)
        {
            ArtLog.I("GetAmbientAppTerminateReason+ ");

            bool ret = ArtScreenAPI.GetAmbientAppTerminateReason(ref reason);

            ArtLog.I(string.Format("GetAmbientAppTerminateReason- ret:{0}", ret));
            return ret;
        }

        public static bool SetAmbientAppTerminateReason(ScreenManagerAmbientappTerminateReason reason)
        {
            ArtLog.I("SetAmbientAppTerminateReason+ " + reason.ToString());

            bool ret = ArtScreenAPI.SetAmbientAppTerminateReason(reason);

            ArtLog.I(string.Format("SetAmbientAppTerminateReason- ret:{0}", ret));
            return ret;
        }

        /// <summary>
        /// Adds a handler to DataEventManager's data events. Pair each registration with
        /// UnregisterArtDataEventHandler and the same delegate instance, or the manager keeps a
        /// reference to the subscriber.
        /// </summary>
        public static void RegisterArtDataEventHandler(System.EventHandler<DataEventArgs> handler)
        {
            DataEventManager.Instance.RegisterDataEventHandler(handler);
        }

        public static void UnregisterArtDataEventHandler(System.EventHandler<DataEventArgs> handler)
        {
            DataEventManager.Instance.UnregisterDataEventHandler(handler);
        }

        /// <summary>
        /// Asks ServerManager whether its service is ready. It can be checked before calling the
        /// sync methods further down.
        /// </summary>
        public static bool IsServicePrepared()
        {
            return ServerManager.Instance.IsServicePrepared();
        }

        /// <summary>
        /// Maps a numeric tag to a category ID through DBControl.
        /// </summary>
        public static bool GetCategoryIDbyTag(int tag, out string categoryID)
        {
            return DBControl.Instance.GetCategoryIDbyTag(tag, out categoryID);
        }

        /// <summary>
        /// Sends a preview-started event, built by MobileBroadcastEvent, through the IoT server.
        /// BroadcastPreviewStopped sends the matching stop event. Neither reports success.
        /// </summary>
        public static void BroadcastPreviewStarted()
        {
            IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastPreviewStarted());
        }

        public static void BroadcastPreviewStopped()
        {
            IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastPreviewStopped());
        }

        /// <summary>
        /// The fourth argument to the event builder is always "Yes". The method returns true
        /// whatever happens to the broadcast.
        /// </summary>
        public static bool SendBroadcastImageSelected(string contentID, string matteType, string portraitMatteType)
        {
            IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastImageSelected(contentID, matteType, portraitMatteType, "Yes"));
            return true;
        }

        /// <summary>
        /// Builds a slideshow-image-changed event from the content ID and type and broadcasts it.
        /// It returns true whatever the send does.
        /// </summary>
        public static bool SendBroadcastSlideshowImageChanged(string contentID, string type)
        {
            IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastSlideshowImageChanged(contentID, type));
            return true;
        }

        /// <summary>
        /// Sends an already formatted message string through IoTServerControl, first logging it as
        /// a response. It returns true without reporting the send result.
        /// </summary>
        public static bool SendIoTServerMessage(string message)
        {
            ArtLog.E("response : " + message);
            IoTServerControl.Instance.Send(message);
            return true;
        }

        /// <summary>
        /// An empty englishName sets category to null and returns false. Otherwise DataCategory
        /// alone does the lookup.
        /// </summary>
        public static bool GetCategoryByEnglishName(out Category category, string englishName)
        {
            if (string.IsNullOrEmpty(englishName))
            {
                ArtLog.E("input param (name) is null");
                category = null;
                return false;
            }

            return DataCategory.Instance.GetCategoryByEnglishName(out category, englishName);
        }

        // type : subscription/store
        public static bool GetCategoryIDByType(string type, out string categoryID)
        {
            // On empty input, categoryID is set to string.Empty rather than null, unlike the
            // Category-returning guards. Callers testing with string.IsNullOrEmpty cover both
            // cases.
            if (string.IsNullOrEmpty(type))
            {
                ArtLog.E("input param (type) is null");
                categoryID = string.Empty;
                return false;
            }
            return DataCategory.Instance.GetCategoryIDByType(type, out categoryID);
        }

        public static bool GetMembershipCategory(out Category category)
        {
            // Looks up the membership category with a fixed type key, so it depends on
            // DataCategory holding a category of that type.
            return DataCategory.Instance.GetCategoryByType(out category, "C_STORE_SUBSCRIBE");
        }

        /// <summary>
        /// Gets one store category ID from DataCategory. Which one it picks is up to DataCategory.
        /// </summary>
        public static bool GetRandomStoreCategoryID(out string categoryID)
        {
            return DataCategory.Instance.GetRandomStoreCategoryID(out categoryID);
        }

        /// <summary>
        /// onOff is an int, not a bool, and goes to ArtScreenAPI unchanged.
        /// </summary>
        public static bool SetLimitBrightMode(int onOff)
        {
            return ArtScreenAPI.SetLimitBrightMode(onOff);
        }

        /// <summary>
        /// Returns whether the server is syncing and, through syncType, which kind of sync. The log
        /// label is CheckServerSyncState.
        /// </summary>
        public static bool IsServerSyncState(out ServerSyncType syncType)
        {
            bool ret = ServerManager.Instance.IsServerSyncState(out syncType);
            ArtLog.I(string.Format("CheckServerSyncState- ret:{0}, syncType({1})", ret, syncType));
            return ret;
        }

        /// <summary>
        /// Asks ServerManager to start a sync when the sync state is None.
        /// </summary>
        public static bool RequestServerSyncForSyncStateNone()
        {
            return ServerManager.Instance.RequestServerSyncForSyncStateNone();
        }

        /// <summary>
        /// Only writes the given type string to the error log. It has no other effect.
        /// </summary>
        public static void TestAPI(string type)
        {
            ArtLog.E("type(" + type + ")");
        }

        /// <summary>
        /// Passes duration to ServerManager's sync wait timer. The unit is whatever ServerManager
        /// uses.
        /// </summary>
        public static void SetServerSyncWaitTimer(int duration)
        {
            ServerManager.Instance.SetServerSyncWaitTimer(duration);
        }

        /// <summary>
        /// This overload blurs an image for a given matte type, colour and panel rotation and
        /// returns the result as a BufferInfo. The next overload blurs to an explicit width and
        /// height and returns raw bytes and their size.
        /// </summary>
        public static bool ApplyGaussianBlurEffect(string imagePath, MatteType matteType, MatteColor matteColor, out BufferInfo bufferInfo,
                                                                                        PanelInfo.RotationState rotationState)
        {
            return ImageProcessingControl.Instance.ApplyGaussianBlurEffect(imagePath, matteType, matteColor, out bufferInfo, rotationState);
        }

        public static bool ApplyGaussianBlurEffect(string imagePath, int width, int height, out int size, out byte[] rawBuffer)
        {
            return ImageProcessingControl.Instance.ApplyGaussianBlurEffect(imagePath, width, height, out size, out rawBuffer);
        }

        /// <summary>
        /// Decodes an in-memory image buffer; png states its format. The result is limited by
        /// maxWidth and maxHeight. The final width, height, channel count and raw bytes come back
        /// through the out parameters. The next overload does the same from a file path.
        /// </summary>
        public static bool GetImageRawBuffer(byte[] buffer, bool png, int maxWidth, int maxHeight, out int width, out int height, out int channel, out byte[] rawBuffer)
        {
            return ImageProcessingControl.Instance.GetImageRawBuffer(buffer, png, maxWidth, maxHeight, out width, out height,out channel, out rawBuffer);
        }

        public static bool GetImageRawBuffer(string path, bool png, int maxWidth, int maxHeight, out int width, out int height,out int channel, out byte[] rawBuffer)
        {
            return ImageProcessingControl.Instance.GetImageRawBuffer(path, png, maxWidth, maxHeight, out width, out height,out channel, out rawBuffer);
        }

        /// <summary>
        /// Reads RGBA pixels from the native pointer and returns a new BGR byte array. The pointer
        /// must reference at least width*height four-byte pixels.
        /// </summary>
        public static void ConvertFromRGBAtoBGR(System.IntPtr buff, int width, int height, out byte[] outBuff)
        {
            ImageProcessingControl.Instance.ConvertFromRGBAtoBGR(buff, width, height, out outBuff);
        }

        /// <summary>
        /// This and ConvertFromBGRtoRGB take only a pointer and return nothing, so
        /// ImageProcessingControl works on the native buffer in place. The caller keeps the memory
        /// alive and sized for the width and height given.
        /// </summary>
        public static void ConvertFromRGBtoBGR(System.IntPtr buffer, int width, int height)
        {
            ImageProcessingControl.Instance.ConvertFromRGBtoBGR(buffer, width, height);
        }

        public static void ConvertFromBGRtoRGB(System.IntPtr buffer, int width, int height)
        {
            ImageProcessingControl.Instance.ConvertFromBGRtoRGB(buffer, width, height);
        }

        /// <summary>
        /// Restarts the off timer in OffTimerControl. ResetAmbientOfftimer further down goes
        /// through ArtScreenAPI instead.
        /// </summary>
        public static void ResetOffTimer()
        {
            OffTimerControl.Instance.ResetTimer();
        }

        /// <summary>
        /// The answer comes only through the out parameter; the return value is always true.
        /// </summary>
        public static bool IsExistPreinstallContent(out bool IsExistPreinstallContent)
        {
            IsExistPreinstallContent = StorageControl.Instance.IsExistPreinstallContent();
            ArtLog.I(string.Format("IsExistPreinstallContent:{0}", IsExistPreinstallContent));

            return true;
        }

        /// <summary>
        /// Sets one picture setting mode to value through SettingControl and returns its result.
        /// The setting's range can be read first with GetPictureSettingRange.
        /// </summary>
        public static bool SetPictureSetting(SettingPictureModes mode, int value)
        {
            bool ret = SettingControl.Instance.SetPictureSetting(mode, value);
            ArtLog.E(string.Format("- ret:{0} , value: {1}", ret, value));

            return ret;
        }

        /// <summary>
        /// The int value is read straight from SettingControl. The method always returns true, so
        /// true says nothing about whether the read worked.
        /// </summary>
        public static bool GetPictureSetting(SettingPictureModes mode, out int value)
        {
          	value = SettingControl.Instance.GetPictureSetting(mode);
            ArtLog.E(string.Format(" value: {0}", value));
            
            return true;
        }

        /// <summary>
        /// Returns the current, minimum and maximum of a mode together in a PictureSettingInfo. It
        /// returns true whatever happens. The log reads value's members, so SettingControl must
        /// always set value to an object.
        /// </summary>
        public static bool GetPictureSetting(SettingPictureModes mode, out PictureSettingInfo value)
        {
            SettingControl.Instance.GetPictureSettingInfo(mode, out value);
            ArtLog.E(string.Format(" value: {0}, range  min : {1}, max : {2}", value.CurrentValue, value.MinValue, value.MaxValue));

            return true;
        }

        /// <summary>
        /// Always returns true. minValue and maxValue are exactly what SettingControl put in them.
        /// </summary>
        public static bool GetPictureSettingRange(SettingPictureModes mode, out int minValue, out int maxValue)
        {
            SettingControl.Instance.GetPictureSettingRange(mode, out minValue, out maxValue);
            ArtLog.E($"minValue: {minValue}, maxValue: {maxValue}");

            return true;
        }

        /// <summary>
        /// status and ret both start false and become meaningful only when the stored value is
        /// read. status is true only for the exact string "Yes". Example: stored "No" gives ret
        /// true and status false; a missing entry gives false and false.
        /// </summary>
        public static bool GetDeviceSubscriptionStatus(out bool status)
        {
            bool ret = false;
            status = false;
            string subscribe;
            if (DBControl.Instance.GetBasicInfoValue(out subscribe, "DeviceSubscriptionStatus"))
            {
                ret = true;
                status = (subscribe == "Yes") ? true : false;
            }

            ArtLog.I(string.Format("ret:{0}, status:{1}", ret, status));
            return ret;
        }

        /// <summary>
        /// Passes the flag to ArtScreenAPI.SetScreenManagerWind, with nothing returned.
        /// </summary>
        public static void SetScreenManagerWind(bool value)
        {
            ArtScreenAPI.SetScreenManagerWind(value);
        }

        /// <summary>
        /// Releases the main scaler through ArtScreenAPI. The two methods below only read and write
        /// ArtScreenAPI.IsMainScalerReleased; they do not release or reacquire anything. Whether
        /// the release call updates that flag itself depends on ArtScreenAPI.
        /// </summary>
        public static bool ReleaseMainScaler()
        {
            return ArtScreenAPI.ReleaseMainScaler();
        }

        public static bool GetMainScalerReleasedFlag()
        {
            return ArtScreenAPI.IsMainScalerReleased;
        }

        public static void SetMainScalerReleasedFlag(bool value)
        {
            ArtScreenAPI.IsMainScalerReleased = value;
        }

        /// <summary>
        /// The return value says whether ArtScreenAPI could check; isExistFrameTVFlag says whether
        /// the flag exists. Both are logged.
        /// </summary>
        public static bool IsExistFrameTVFlag(out bool isExistFrameTVFlag)
        {
            bool ret = ArtScreenAPI.IsExistFrameTVFlag(out isExistFrameTVFlag);
            ArtLog.I(string.Format("- ret({0}) isExistFrameTVFlag({1}) ", ret, isExistFrameTVFlag));
            
            return ret;
        }

        /// <summary>
        /// isIncludeRecent defaults to true and is passed to DataManager with the full-screen
        /// request.
        /// </summary>
        public static void UpdateFullScreenInfo(RequestFullScreen fullScreenInfo, bool isIncludeRecent = true)
        {
            DataManager.Instance.UpdateFullScreenInfo(fullScreenInfo, isIncludeRecent);
        }

        /// <summary>
        /// Asks DataFullScreen to update the slideshow set time for the full-screen record. It
        /// takes no arguments and returns nothing.
        /// </summary>
        public static void UpdateFullScreenSlideShowSetTime()
        {
            DataFullScreen.Instance.UpdateFullScreenSlideShowSetTime();
        }

        /// <summary>
        /// Stores the rollback record through DataContent, which GetRollbackScreenInfo later reads
        /// through DataFullScreen. It always returns true.
        /// </summary>
        public static bool UpdateRollbackScreenInfo(RequestFullScreen fullScreenInfo)
        {
            ArtLog.E(" Update Rollbackscreen Info ");
            DataContent.Instance.UpdateRollbackScreenInfo(fullScreenInfo);
            return true;
        }

        /// <summary>
        /// Returns the wallpaper list from WallpaperControl, and GetShadows returns the list from
        /// ArtShadow. Both pass on whatever list object the controller gives back.
        /// </summary>
        public static List<Wallpaper> GetWallpapers()
        {
            return WallpaperControl.Instance.GetList();
        }

        public static List<Wallpaper> GetShadows()
        {
            return ArtShadow.Instance.GetList();
        }

        public static Wallpaper GetCurrentWallpaper()
        {
            ArtLog.C(" Get Current BG ");
            return WallpaperControl.Instance.GetCurrentImage();
        }

        public static Wallpaper GetDefaultWallpaper()
        {
            return WallpaperControl.Instance.GetDefaultWallpaper();
        }

        public static Wallpaper GetCurrentShadow()
        {
            return ArtShadow.Instance.GetCurrentImage();
        }

        public static void UpdateBluelineContentDB()
        {
            WallpaperControl.Instance.UpdateBluelineWallpaperDB();
        }

        public static void SetCurrentWallpaper(string id, WallpaperTypes type)
        {
            // Replaces WallpaperControl.CurrentWallpaperInfo with a new BGInfoSimple holding only
            // the ID and type. The shadow equivalent, SetCurrentShadow, calls a setter method on
            // ArtShadow instead.
            WallpaperControl.Instance.CurrentWallpaperInfo = new WallpaperControl.BGInfoSimple
            {
                ID = id, Type = type
            };
        }

        public static void SetCurrentShadow(string id)
        {
            ArtShadow.Instance.SetCurrentImage(id);
        }

        /// <summary>
        /// Returns the routine list from DBControl, logging 0 when the list is null.
        /// </summary>
        public static bool GetRoutineList(out List<AmbientContentRoutine> list)
        {
            ArtLog.I("GetRoutineList+");
            bool ret = DBControl.Instance.GetRoutineList(out list);
            int count = list != null ? list.Count : 0;
            ArtLog.I(string.Format("GetRoutineList- list count: {0} , ret:{1}", count, ret));
            return ret;
        }

        public static bool IsRoutineExist()
        {
            ArtLog.I("IsRoutineExist+");
            // routine 방식을 사용하지 않게되면 DB 에 routine 테이블 자체를 삭제하는 것으로 대체
            // routine 테이블에 row가 있으면 routine 방식을 사용하는 것, row가 없으면 routine 방식을 사용하지 않는 것으로 판단
            bool ret;
            // If the count query fails, what numberOfRoutine holds is whatever DBControl left in
            // it. ret is logged but does not affect the result.
            int numberOfRoutine;
            ret = DBControl.Instance.GetNumberOfRoutine(out numberOfRoutine);
            ArtLog.E(string.Format("IsRoutineExist- The number of routine : {0} , ret : {1}",
                                                                                              numberOfRoutine, ret));
            // Existence is decided by the count alone: 0 or less is false, 1 or more is true.
            return numberOfRoutine > 0;
        }

        // for replacing column check in DB
        public static void GetStyleAndSettingsCase(Content content,
                                                                                          out StyleAndSettingsCases styleAndSettingsCase,
                                                                                          out bool isSupportStyleAndSettings,
                                                                                          out bool isSupportCustomSetting,
                                                                                          out bool isSupportWallpaper,
                                                                                          out bool isSupportShadow)
        {
            // The case is worked out once from the content, and each support flag below is derived
            // from that case rather than from the content. The case must be computed first,
            // because every later call needs it.
            styleAndSettingsCase = SettingControl.Instance.GetStyleAndSettingsCase(content);
            isSupportStyleAndSettings = SettingControl.Instance.IsSupportStyleAndSettingsCase(styleAndSettingsCase);
            isSupportCustomSetting = SettingControl.Instance.IsSupportCustomSettingCase(styleAndSettingsCase);
            isSupportWallpaper = SettingControl.Instance.IsSupportWallpaperCase(styleAndSettingsCase);
            isSupportShadow = SettingControl.Instance.IsSupportShadowCase(styleAndSettingsCase);

            // content is read with null-conditional access, so a null content logs blank ID and
            // name. Whether SettingControl accepts a null content is up to SettingControl.
            ArtLog.I($"[{content?.ContentID} | {content?.ContentName}] case : {styleAndSettingsCase} ,"
                                      + $" support style&settings ? {isSupportStyleAndSettings}"
                                      + $" custom settings ? {isSupportCustomSetting}"
                                      + $" wallpaper ? {isSupportWallpaper}"
                                      + $" shadow ? {isSupportShadow}");
        }

        public static void GetScreenSettingsCase(Content content, out ScreenSettingsCases screenSettingsCase)
        {
            // Gets the single screen settings case for the content from SettingControl and logs
            // it.
            screenSettingsCase = SettingControl.Instance.GetScreenSettingsCase(content);

            ArtLog.I($"[{content?.ContentID} | {content?.ContentName}] case : {screenSettingsCase}");
        }

        /// <summary>
        /// Reads and writes the ambient off-timer setting through ArtScreenAPI. The value types are
        /// ScreenManager enums, not raw numbers.
        /// </summary>
        public static bool GetAmbientOfftimerSettingValue(out ScreenManagerAmbientOfftimerSettingValue value)
        {
            return ArtScreenAPI.GetAmbientOfftimerSettingValue(out value);
        }

        public static bool SetAmbientOfftimerSettingValue(ScreenManagerAmbientOfftimerSettingValue value)
        {
            return ArtScreenAPI.SetAmbientOfftimerSettingValue(value);
        }

        /// <summary>
        /// Asks SensorUtil whether the device has a motion sensor. The get and set motion sensor
        /// methods above can be skipped when this is false.
        /// </summary>
        public static bool IsMotionSensorSupported()
        {
            return SensorUtil.IsMotionSensorSupported();
        }

        /// <summary>
        /// Checks run in order and the first failure returns false: device type, then mobile plugin
        /// support, then an empty description, then a background-theme root attribute. A content
        /// passes only if it clears all four.
        /// </summary>
        public static bool IsSupportAmbientDetailInfo(Content content)
        {
            if (SystemInfoUtil.IsAmbientLuxoSupport)
            {
                ArtLog.E("The Freestyle ---> Not support ambient detail view");
                return false;
            }

            if (!SystemInfoUtil.IsSupportMobilePlugin)
            {
                ArtLog.E("Mobile Plugin isn't supported ---> Not support ambient detail view");
                return false;
            }

            if (string.IsNullOrEmpty(content.Description))
            {
                ArtLog.E("[" + content.ContentID + " (" + content.Title + ")]"
                                          + " Description is null or empty ---> Not support ambient detail view");
                return false;
            }

            // A null RootAttribute gives null, and ?? false turns that into false, so such content
            // is not treated as a background theme. Contains is an ordinal, case-sensitive search.
            if (content.RootAttribute?.Contains("quavilorbackgrounds") ?? false)
            {
                ArtLog.E("[" + content.ContentID + " (" + content.Title + ")]"
                                          + " Background Theme content ---> Not support ambient detail view");
                return false;
            }

            ArtLog.E("[" + content.ContentID + " (" + content.Title + ")]"
                                      + " support ambient detail view");
            return true;
        }

        public static bool GetBixbyContent(Dictionary<string, string> launchParam, out List<Content> artBixbyContents)
        {
            // generalized bixbyContents by filter(type & value)
            bool ret = false;
            string type = string.Empty;
            string value = string.Empty;
            // A null launchParam skips both lookups and leaves type and value as string.Empty. A
            // map without the key sets the variable to null. Either way the switch goes to
            // default.
            launchParam?.TryGetValue("type", out type);
            launchParam?.TryGetValue("value", out value);

            // Example: {"type":"categoryattr","value":"X"} sends "X" to GetContentsByCategory. Any
            // type not listed here, including a different letter case, gives a null list and
            // false.
            switch (type)
            {
                case "mood":
                    ret = DBControl.Instance.GetContentsByMood(out artBixbyContents, value);
                    break;
                case "categoryattr":
                    ret = DBControl.Instance.GetContentsByCategory(out artBixbyContents, value);
                    break;
                case "groupname":
                    ret = DBControl.Instance.GetContentsByGroupName(out artBixbyContents, value);
                    break;
                case "content":
                    ret = DBControl.Instance.GetContentsByContentId(out artBixbyContents, value);
                    break;
                default:
                    artBixbyContents = null;
                    break;
            }

            // A lookup that reports success but yields no contents still returns false, so a true
            // result always comes with at least one item.
            if (artBixbyContents == null || artBixbyContents.Count == 0)
            {
                ret = false;
            }

            ArtLog.I(string.Format("Bixby Type: {0}, Value: {1}, ret: {2}", type, value, ret));
            return ret;
        }

        /// <summary>
        /// Reads the photo reset enabled flag from AmbientPhotoResetControl.
        /// </summary>
        public static bool GetAmbientPhotoResetEnability()
        {
            return AmbientPhotoResetControl.Instance.PhotoResetEnability;
        }

        /// <summary>
        /// Passes immediately and checkVconf, both false by default, to AmbientSettingPostControl.
        /// </summary>
        public static void PostAmbientSetting(bool immediately = false, bool checkVconf = false)
        {
            AmbientSettingPostControl.Instance.PostAmbientSetting(immediately ,checkVconf);
        }

        // for check loading error when app cold boot
        public static bool IsDBAvailable()
        {
            // Asks DBControl whether the database can run queries. The comment above marks this as
            // the cold-boot loading check.
            var isExecutable = DBControl.Instance.IsExecutable();
            ArtLog.E($"isExecutable : {isExecutable}");
            return isExecutable;
        }

        public static bool ResetAmbientOfftimer()
        {
            // Resets the ambient off timer through ArtScreenAPI and logs the result.
            var ret = ArtScreenAPI.ResetAmbientOfftimer();
            ArtLog.E($"ret : {ret}");
            return ret;
        }

        public static bool IsNeedtoArtBootMode()
        {
            ArtLog.E($"IsNeedtoArtBootMode");
            // Starts at the cast value -1 so that a reason left unwritten by GetSuspendReason can
            // be recognised.
            ScreenManagerSensorType type = (ScreenManagerSensorType)(-1);
            // If the suspend reason cannot be read, the answer is false and the wakeup reason is
            // never queried.
            if (!ArtScreenAPI.GetSuspendReason(ref type))
            {
                return false;
            }

            PowerWakeupReason wakeupReason = Deviced.DevicePowerGetWakeupReason();
            ArtLog.E($"power wakeup Reason : {wakeupReason}");
            // Boot mode needs both conditions: the suspend reason must have changed from -1, and
            // the power wakeup reason must be one of the two sensor values. For example, a sensor
            // type paired with any other wakeup reason returns false.
            if (type != (ScreenManagerSensorType)(-1))
            {
                if (wakeupReason == PowerWakeupReason.WAKEUP_BY_SENSOR_POWER
                    || wakeupReason == PowerWakeupReason.WAKEUP_MOTIONSENSOR)
                {
                    ArtLog.E($"need to launch Art Boot mode for Sensor : {type}");
                    return true;
                }
            }

            return false;
        }

        public static bool IsAutoFreeTrialStatus()
        {
            // Asks DataAutoFreeTrial whether auto free trial status is active and logs the answer.
            bool ret = DataAutoFreeTrial.Instance.IsAutoFreeTrialStatus();
            ArtLog.I($"IsAutoFreeTrialStatus- ret({ret})");
            
            return ret;
        }

        public static bool GetAutoFreeTrialMessage(out AutoFreeTrialMessage autoFreetrialMessage, RequestFullScreen info)
        {
            // Builds the auto free-trial message for the given full-screen request and logs it
            // with its result.
            bool ret = DataAutoFreeTrial.Instance.GetAutoFreeTrialMessage(out autoFreetrialMessage, info);
            ArtLog.I($"GetAutoFreeTrialMessage- ret({ret}) {autoFreetrialMessage}");

            return ret;
        }

        public static bool IsDevicedFullPowerMode()
        {
            ArtLog.I("IsDevicedFullPowerMode+");

            // Reports whether the device is in full power mode, going through ArtScreenAPI rather
            // than calling Deviced directly.
            return ArtScreenAPI.IsDevicedFullPowerMode();
        }

        public static bool IsCurrencySymbolPositionBack()
        {
            // Asks DBControl whether the currency symbol goes after the amount.
            return DBControl.Instance.IsCurrencySymbolPositionBack();
        }

        public static bool GetMembershipDescription(out string text)
        {
            // Returns DataManager's membership description text and logs it with the result.
            bool ret = DataManager.Instance.GetMembershipDescription(out text);
            ArtLog.I($"({ret}) {text}");

            return ret;
        }

        public static bool IsNeededDisclaimerAgreementCheck(string categoryID)
        {
            // Asks DataCategory whether the category needs a disclaimer agreement check. The
            // categoryID is passed without a guard.
            bool ret = DataCategory.Instance.IsNeededDisclaimerAgreementCheck(categoryID);
            ArtLog.I($"({ret})");

            return ret;
        }

        public static void MakeChecksumListFile(string src, string dst, string resolution)
        {
            // Calls RecoveryControl.GetChecksumListFile with the source, destination and
            // resolution, and returns nothing.
            RecoveryControl.Instance.GetChecksumListFile(src, dst, resolution);
        }

        public static bool IsExistedLifestyleHomeResetFlag()
        {
            // Reads whether the reset flag exists, and CreateLifestyleHomeResetFlag below sets it.
            // Both go through ResetControl.
            bool ret = ResetControl.Instance.IsExistedLifestyleHomeResetFlag();
            ArtLog.I($"({ret})");

            return ret;
        }

        public static void CreateLifestyleHomeResetFlag()
        {
            ResetControl.Instance.CreateLifestyleHomeResetFlag();
        }

        public static bool UpdateAmbientScreenPictureType(ScreenManagerAmbientScreenPictureType type = ScreenManagerAmbientScreenPictureType.Invalid)
        {
            // With no argument, ScreenManagerAmbientScreenPictureType.Invalid is passed to
            // ArtScreenAPI.
            return ArtScreenAPI.UpdateAmbientScreenPictureType(type);
        }

        public static ScreenManagerAmbientScreenPictureType GetSavedPictureType()
        {
            // Returns ArtScreenAPI.LastSavedPictureType as it stands, without querying the screen.
            return ArtScreenAPI.LastSavedPictureType;
        }
    }
}
