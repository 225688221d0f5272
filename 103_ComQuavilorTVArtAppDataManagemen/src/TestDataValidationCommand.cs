/*
 * Runs one data-validation check, chosen by the "check" extra of a received app control, and
 * writes its JSON report to a file. Execute sends control to TagDetail, HomeDynamicThumbnail or
 * CategoryCountCheck. Each of these builds a JObject of findings and returns a pass flag. The
 * Check* helpers collect failures into a JObject keyed by field name, where an empty object means
 * the check passed. AddItemResult folds those objects into per-item results and tells the caller
 * whether to count a pass. The typeDic table holds the expected layout for each thumbnail group
 * type and index, and CheckType reads it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// A command whose work happens in Execute, driven by the app control that the constructor
    /// stores.
    /// </summary>
    public class TestDataValidationCommand : CommandBase
    {
        /// <summary>
        /// CheckAppInfo compares app IDs against this value to pick a route. A match goes to
        /// CheckPromotionAppInfo, which checks error type and error parameters instead of checking
        /// that the error fields are present.
        /// </summary>
        private const string PROMOTINO_APP_ID = "yL49PNFmjW.PromotionApp";
        /// <summary>
        /// Source of the check mode, read from its ExtraData in Execute.
        /// </summary>
        ReceivedAppControl arg;
        /// <summary>
        /// Expected layout for each group type and item index. For example, group "A_B" with index
        /// 3 expects "portrait_2". If the type or index is not in the table, the expected layout is
        /// null, so CheckType reports any non-empty server layout as unmatched.
        /// </summary>
        Dictionary<string, Dictionary<int, string>> typeDic = new Dictionary<string, Dictionary<int, string>>
        {
            { "A_A", new Dictionary<int, string>
                {
                    { 1, "square_1"},
                    { 2, "portrait_2" },
                    { 3, "square_2" },
                    { 4, "landscape_2" },
                }
            },
            { "A_B", new Dictionary<int, string>
                {
                    { 1, "portrait_1"},
                    { 2, "square_2" },
                    { 3, "portrait_2" },
                }
            },
            { "B_A", new Dictionary<int, string>
                {
                    { 1, "portrait_1"},
                    { 2, "square_2" },
                    { 3, "square_2" },
                    { 4, "square_2" },
                }
            },
            { "B_B", new Dictionary<int, string>
                {
                    { 1, "landscape_1"},
                    { 2, "landscape_2" },
                    { 3, "square_2" },
                }
            },
            { "C_A", new Dictionary<int, string>
                {
                    { 1, "landscape_1"},
                    { 2, "landscape_2" },
                    { 3, "square_2" },
                }
            },
            { "C_B", new Dictionary<int, string>
                {
                    { 1, "square_2"},
                    { 2, "landscape_2" },
                    { 3, "landscape_1" },
                }
            }
        };
        /// <summary>
        /// Only stores the app control; no checks run until Execute is called.
        /// </summary>
        public TestDataValidationCommand(ReceivedAppControl arg)
        {
            this.arg = arg;
        }

        /// <summary>
        /// Every exception is caught and only its message is logged. An exception thrown before
        /// SaveFile means no report file is written.
        /// </summary>
        public override void Execute()
        {
            try
            {
                JObject result = new JObject();
                // When ExtraData is null, the ?. skips TryGet, checkMode stays empty, and the
                // switch takes the default branch.
                string checkMode = string.Empty;
                arg.ExtraData?.TryGet("check", out checkMode);

                ArtLog.I("checkMode(" + checkMode + ")");
                // Stays false for an unknown mode, so the saved file name then ends in False.
                bool testResult = false;
                // Each case nests its check's JObject under the mode name, so "tag" produces
                // {"tag": {...}}.
                switch(checkMode)
                {
                    case "tag" :
                        JObject tagDetailResult;
                        testResult = TagDetail(out tagDetailResult);
                        result.Add(checkMode, tagDetailResult);
                        break;
                    case "dynamicThumbnail" :
                        JObject dynamicThumbnailResult;
                        testResult = HomeDynamicThumbnail(out dynamicThumbnailResult);
                        result.Add(checkMode, dynamicThumbnailResult);
                        break;
                    case "category":
                        JObject categoryResult;
                        testResult = CategoryCountCheck(out categoryResult);
                        result.Add(checkMode, categoryResult);
                        break;
                    // For an unknown mode nothing is added, and an empty JSON object is still
                    // saved below.
                    default:
                        ArtLog.E("checkMode(" + checkMode + ")");
                        break;
                }

                TestUtil tu = new TestUtil();
                // A null USB path is replaced with an empty string. The file name joins the mode,
                // the UTC time text and the verdict; a failing tag check gives
                // "tag_<time>_False.json".
                tu.SaveFile(result.ToString(), tu.GetTestUSBPath() ?? "", $"{checkMode}_{tu.GetUTCDateTime()}_{testResult}.json");
            }
            catch(Exception e)
            {
                ArtLog.E(e.Message);
            }
        }

        /// <summary>
        /// Passes only when the tag list loads and every tag's CategoryID resolves through
        /// DataCategory. Each unresolved tag is keyed as TagID_TagName_CategoryID; for example, tag
        /// 7 "Sky" in category "c1" gives the key "7_Sky_c1".
        /// </summary>
        private bool TagDetail(out JObject result)
        {
            ArtLog.I("+");
            bool testResult = false;
            result = new JObject();
            try
            {
                JObject resultInfo;
                List<TagDetail> list;
                // On success, the call fills both the server response and the tag list; the list
                // is enumerated without a null check.
                if (DBControl.Instance.GetTagDetailList(out resultInfo, out list))
                {
                    foreach(var item in list)
                    {
                        Category category;
                        if(!DataCategory.Instance.GetCategoryItem(out category, item.CategoryID))
                        {
                            result.Add(item.TagID + "_" + item.TagName + "_" + item.CategoryID, $"fail(GetCategoryItem return false)");
                        }
                    }
                }
                else
                {
                    result.Add("TagDetail_result", "fail(GetTagDetailList return false)");
                }

                // The verdict rests only on whether any failure keys were added. The test must run
                // before server_response is attached, because that entry would make Count
                // non-zero.
                if(result.Count == 0)
                {
                    result.Add("TagDetail_result", $"pass");
                    testResult = true;
                }

                // The raw server response is attached after the verdict, so it never affects pass
                // or fail.
                if(resultInfo != null)
                {
                    result.Add("server_response", resultInfo);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            // Logs the verdict and the full result whatever the outcome.
            ArtLog.E($"({testResult}){result.ToString()}");
            return testResult;
        }

        /// <summary>
        /// Records key only when data is null or empty, with the value "null (info)". When info is
        /// null, concatenation yields "null ()". AddItemResult depends on the exact key name
        /// "description2" passed here.
        /// </summary>
        private void CheckNullString(string data, string key, JObject result, string info = null)
        {
            if (string.IsNullOrEmpty(data))
            {
                result.Add(key, "null" + " (" + info + ")");
            }
        }

        /// <summary>
        /// Returns an empty object for a null link, which AddItemResult would count as a pass.
        /// Subcategory, exhibition and partner links must resolve to a category. Exhibition and
        /// partner links must also match the category's dynamic type.
        /// </summary>
        private JObject CheckLink(HomeBannerLink linkInfo)
        {
            JObject result = new JObject();
            if (linkInfo == null)
            {
                ArtLog.I("");
                return result;
            }

            string linkType = linkInfo.Type;
            switch (linkType)
            {
                case "subcategory":
                case "exhibition":
                case "partner":
                    CheckNullString(linkInfo.SubctgId, "subctg_id", result);
                    // The lookup runs even when SubctgId is empty, so one link can record both the
                    // null entry and a lookup failure.
                    if (DataAPI.GetCategoryItem(out Category ci, linkInfo.SubctgId))
                    {
                        if (linkInfo.Type == "exhibition" && !ci.IsExhibitionType())
                        {
                            result.Add("linkType_error", $"category({linkInfo.SubctgId}) DynamicType({ci.DynamicType}) mismach!");
                        }
                        else if (linkInfo.Type == "partner" && !ci.IsPartnerType())
                        {
                            result.Add("linkType_error", $"category({linkInfo.SubctgId}) DynamicType({ci.DynamicType}) mismach!");
                        }
                    }
                    else
                    {
                        result.Add("linkType_error", $"GetCategoryItem({linkInfo.SubctgId}) fail");
                    }
                    break;
                case "image":
                    CheckNullString(linkInfo.ImgUrl, "img_url", result);
                    break;
                case "app":
                    CheckNullString(linkInfo.AppId, "app_id", result);
                    // Breaks early because CheckAppInfo indexes into AppInfo.
                    if (linkInfo.AppInfo == null)
                    {
                        result.Add("AppInfo", "null");
                        break;
                    }
                    CheckAppInfo(linkInfo.AppId, linkInfo.AppInfo, result);
                    break;
                case "webbrowser":
                    CheckNullString(linkInfo.ImgUrl, "img_url", result);
                    break;
                case "video":
                    CheckNullString(linkInfo.ImgUrl, "vid_url", result);
                    break;
                // Here an unknown link type is recorded as a failure. The thumbnail CheckLink
                // overload only logs it.
                default:
                    ArtLog.E("not suport type!");
                    result.Add("link_type", "not support type!");
                    break;
            }
            return result;
        }

        /// <summary>
        /// For the promotion app, any error type other than "Launch" is a failure, including a
        /// missing type, which is stored as a null value. For "Launch", each element of error_param
        /// must have Sub_Menu "detail" and widget_id equal to the fixed literal below.
        /// </summary>
        private void CheckPromotionAppInfo(string errorType, JObject appInfo, JObject result)
        {
            try
            {
                if (errorType != "Launch")
                {
                    result.Add("errorType", errorType);
                    return;
                }

                // A missing or non-array error_param is not reported on this path.
                JArray ep = appInfo["error_param"] as JArray;
                if (ep != null)
                {
                    // Only the first failing element per key can be recorded. JObject.Add throws
                    // on a repeated key, and the catch below logs the exception and ends the loop.
                    foreach (JToken jtoken in ep)
                    {
                        // ?.ToString() gives null when the property is missing. Null differs from
                        // "detail", so it is recorded as a null value.
                        string param_detail = jtoken["Sub_Menu"]?.ToString();
                        if (param_detail != "detail")
                        {
                            result.Add("error_param_detail", param_detail);
                        }

                        string param_widget = jtoken["widget_id"]?.ToString();
                        if (param_widget != "3201807016658")
                        {
                            result.Add("error_param_widgetID", param_widget);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Picks the check by app ID. The promotion app goes to CheckPromotionAppInfo; any other
        /// app needs param to be an array and needs error_type, plus error_appid and an error_param
        /// array when the type is "Launch".
        /// </summary>
        private void CheckAppInfo(string appID, JObject appInfo, JObject result)
        {
            try
            {
                string error_type = appInfo["error_type"]?.ToString();
                if (appID == PROMOTINO_APP_ID)
                {
                    CheckPromotionAppInfo(error_type, appInfo, result);
                }
                else
                {
                    // A missing param, or one that is not a JSON array, is reported as "null".
                    JArray param = appInfo["param"] as JArray;
                    if (param == null)
                    {
                        result.Add("param", "null");
                    }

                    CheckNullString(error_type, "error_type", result);
                    // The error_appid and error_param checks apply only to the "Launch" error
                    // type. The app id finding is stored under the key "erro_appid".
                    if (error_type == "Launch")
                    {
                        string error_appid = appInfo["error_appid"]?.ToString();
                        CheckNullString(error_appid, "erro_appid", result);
                        var ep = appInfo["error_param"];

                        if ((ep as JArray) == null)
                        {
                            result.Add("error_param", "null");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Looks up the expected layout by group type and the item's Index. An empty server layout
        /// is reported first; otherwise the layout must equal the expected one. For example, type
        /// "C_B" at index 1 passes with "square_2" and fails with "landscape_1".
        /// </summary>
        private JObject CheckType(string type, HomeDynamicThumbnailItem dynamicThumbnail)
        {
            JObject result = new JObject();
            // For an unknown type, layoutDic is null, the ?. below skips the lookup, and
            // typeLayout stays null.
            typeDic.TryGetValue(type, out Dictionary<int, string> layoutDic);
            string typeLayout = null;
            layoutDic?.TryGetValue(dynamicThumbnail.Index, out typeLayout);

            if (string.IsNullOrEmpty(dynamicThumbnail.Layout))
            {
                result.Add("layout", $"index({dynamicThumbnail.Index}, layout is null");
            }
            else if (typeLayout != dynamicThumbnail.Layout)
            {
                result.Add("layout", $"type : {type}, index({dynamicThumbnail.Index}, layout({typeLayout}) and server {dynamicThumbnail.Layout} unmatched");
            }

            return result;
        }

        /// <summary>
        /// Layout and main_text are always required. Sub_text and a non-zero Count are required
        /// only when optional is true, and count false turns off the Count rule. The artwork case
        /// passes (true, false), so sub_text is required but Count 0 is allowed.
        /// </summary>
        private JObject CheckDisplayText(HomeDynamicThumbnailItem dynamicThumbnail, bool optional = false, bool count = true)
        {
            JObject result = new JObject();
            CheckNullString(dynamicThumbnail.Layout, "layout", result);
            CheckNullString(dynamicThumbnail.MainText, "main_text", result);
            if (optional)
            {
                CheckNullString(dynamicThumbnail.SubText, "sub_text", result);
                if (count && dynamicThumbnail.Count == 0)
                {
                    result.Add("count", "count is zero");
                }
            }
            return result;
        }

        /// <summary>
        /// Checks thumbnail URLs, then validates LinkInfo by item type. ID-based types must also
        /// resolve in local data through DataAPI. "app" and unknown types add nothing, so they
        /// pass.
        /// </summary>
        private JObject CheckLink(HomeDynamicThumbnailItem dynamicThumbnail)
        {
            JObject result = new JObject();
            foreach (var url in dynamicThumbnail.ThumbURL)
            {
                // Records only the first empty URL, which keeps the "thumb_url" key from being
                // added twice.
                if (!result.ContainsKey("thumb_url"))
                {
                    CheckNullString(url, "thumb_url", result);
                }
            }

            string dynamicType = dynamicThumbnail.Type;
            switch (dynamicType)
            {
                case "featured_playlist":
                    CheckNullString(dynamicThumbnail.LinkInfo, "subctg_id", result);
                    if (!DataAPI.GetCategoryItem(out Category subcategory, dynamicThumbnail.LinkInfo))
                    {
                        result.Add("subcategoryID", $"GetCategoryItem({dynamicThumbnail.LinkInfo}) fail");
                    }
                    break;

                case "subctg_featured_curation":
                    CheckNullString(dynamicThumbnail.LinkInfo, "subctg_id", result);
                    if (!DataAPI.GetCategoryItem(out Category dynamicSubcategory, dynamicThumbnail.LinkInfo))
                    {
                        result.Add("subcategoryID", $"GetCategoryItem({dynamicThumbnail.LinkInfo}) fail");
                    }
                    break;

                // Artist IDs are resolved through the category lookup, the same one used for
                // subcategories.
                case "artist_featured_curation":
                    CheckNullString(dynamicThumbnail.LinkInfo, "artist_id", result);
                    if (!DataAPI.GetCategoryItem(out Category artist, dynamicThumbnail.LinkInfo))
                    {
                        result.Add("artistID", $"GetCategoryItem({dynamicThumbnail.LinkInfo}) fail");
                    }
                    break;

                // Artwork is the only type resolved as a content item rather than a category.
                case "artwork":
                    CheckNullString(dynamicThumbnail.LinkInfo, "artwork_id", result);
                    if (!DataAPI.GetContentItem(out Content artwork, dynamicThumbnail.LinkInfo))
                    {
                        result.Add("contentID", $"GetContentItem({dynamicThumbnail.LinkInfo}) fail");
                    }
                    break;

                case "video":
                    CheckNullString(dynamicThumbnail.LinkInfo, "vid_url", result);
                    break;
                case "promo_img":
                    CheckNullString(dynamicThumbnail.LinkInfo, "img_url", result);
                    break;
                case "promo_web":
                    CheckNullString(dynamicThumbnail.LinkInfo, "web_url", result);
                    break;
                case "app":
                    {
                        ArtLog.E("pass");
                    }
                    break;
                default:
                    ArtLog.E("not supported type!");
                    break;
            }

            return result;
        }

        /// <summary>
        /// A null launch info is a failure. Otherwise app_id is required and the typed CheckAppInfo
        /// overload adds its findings to the same object.
        /// </summary>
        private JObject CheckLaunchInfo(HomeDynamicThumbnailLaunchInfo launchInfo)
        {
            JObject result = new JObject();
            if (launchInfo == null)
            {
                ArtLog.I("");
                result.Add("launch_info", "null");
                return result;
            }

            CheckNullString(launchInfo.AppID, "app_id", result);
            CheckAppInfo(launchInfo, result);

            return result;
        }

        /// <summary>
        /// A null launch-app info is a failure. Otherwise duration, text and thumb_url must each be
        /// a non-empty string.
        /// </summary>
        private JObject CheckLaunchAppLink(HomeDynamicThumbnailLaunchAppInfo launchAppInfo)
        {
            JObject result = new JObject();
            if (launchAppInfo == null)
            {
                ArtLog.I("");
                result.Add("launch_app_info", "null");
                return result;
            }
            CheckNullString(launchAppInfo.Duration, "duration", result);
            CheckNullString(launchAppInfo.Text, "text", result);
            CheckNullString(launchAppInfo.ThumbURL, "thumb_url", result);

            return result;
        }

        /// <summary>
        /// Same rules as the JObject overload, but error_param comes from the typed ErrorParam. The
        /// as JArray cast means a null or non-array value skips the per-element checks.
        /// </summary>
        private void CheckPromotionAppInfo(string errorType, HomeDynamicThumbnailLaunchInfo launchInfo, JObject result)
        {
            try
            {
                if (errorType != "Launch")
                {
                    result.Add("errorType", errorType);
                    return;
                }

                JArray ep = launchInfo.ErrorParam as JArray;
                if (ep != null)
                {
                    foreach (JToken jtoken in ep)
                    {
                        string param_detail = jtoken["Sub_Menu"]?.ToString();
                        if (param_detail != "detail")
                        {
                            result.Add("error_param_detail", param_detail);
                        }

                        string param_widget = jtoken["widget_id"]?.ToString();
                        if (param_widget != "3201807016658")
                        {
                            result.Add("error_param_widgetID", param_widget);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Applies the JObject overload's rules to typed fields, without the "param" check.
        /// </summary>
        private void CheckAppInfo(HomeDynamicThumbnailLaunchInfo launchInfo, JObject result)
        {
            try
            {
                string error_type = launchInfo.Error;
                if (launchInfo.AppID == PROMOTINO_APP_ID)
                {
                    CheckPromotionAppInfo(error_type, launchInfo, result);
                }
                else
                {
                    CheckNullString(error_type, "error_type", result);
                    if (error_type == "Launch")
                    {
                        CheckNullString(launchInfo.ErrorAppID, "erro_appid", result);

                        if ((launchInfo.ErrorParam as JArray) == null)
                        {
                            result.Add("error_param", "null");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// A null extra info fails. With no Mode, ID is checked as a category. Otherwise Command
        /// decides the rule: membership and unknown commands pass unchecked; grid and detail need
        /// an art_subcategory or art_artist content type plus a resolvable category; fullscreen
        /// needs content type "art" plus a resolvable content item.
        /// </summary>
        private JObject CheckExtraInfo(HomeDynamicThumbnailExtraInfo extraInfo)
        {
            JObject result = new JObject();
            if (extraInfo == null)
            {
                result.Add("extra_info", "extra info is null");
                return result;
            }

            if (extraInfo.Mode == null)
            {
                if (!DataAPI.GetCategoryItem(out Category category, extraInfo.ID))
                {
                    result.Add("categoryID", $"GetCategoryItem({extraInfo.ID}) fail");
                }
            }
            else
            {
                switch (extraInfo.Command)
                {
                    case "membership":
                        // pass
                        break;
                    case "grid":
                    case "detail":
                        // A bad content type breaks before the lookup, so each command records at
                        // most one finding.
                        if (extraInfo.ContentType != "art_subcategory" && extraInfo.ContentType != "art_artist")
                        {
                            result.Add("content_type", $"ContentType({extraInfo.ContentType}) invalid");
                            break;
                        }
                        if (!DataAPI.GetCategoryItem(out Category category, extraInfo.ID))
                        {
                            result.Add("categoryID", $"GetCategoryItem({extraInfo.ID}) fail");
                        }
                        break;
                    case "fullscreen":
                        if (extraInfo.ContentType != "art")
                        {
                            result.Add("content_type", $"ContentType({extraInfo.ContentType}) invalid");
                            break;
                        }
                        if (!DataAPI.GetContentItem(out Content content, extraInfo.ID))
                        {
                            result.Add("ContentID", $"GetContentItem({extraInfo.ID}) fail");
                        }
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Requires title, description1 and btn_label.
        /// </summary>
        private JObject CheckDisplayType1(HomeBanner bannerItem)
        {
            JObject result = new JObject();
            CheckNullString(bannerItem.Title, "title", result);
            CheckNullString(bannerItem.Description1, "description1", result);
            CheckNullString(bannerItem.BtnLabel, "btn_label", result);
            return result;
        }

        /// <summary>
        /// Requires the display type 1 fields plus banner_url.
        /// </summary>
        private JObject CheckDisplayType2(HomeBanner bannerItem)
        {
            JObject result = new JObject();
            CheckNullString(bannerItem.Title, "title", result);
            CheckNullString(bannerItem.Description1, "description1", result);
            CheckNullString(bannerItem.BtnLabel, "btn_label", result);
            CheckNullString(bannerItem.BannerUrl, "banner_url", result);
            return result;
        }

        /// <summary>
        /// Requires the display type 2 fields plus description2. The "Optional" note marks
        /// description2, which AddItemResult still passes when it is the only failure.
        /// </summary>
        private JObject CheckDisplayType3(HomeBanner bannerItem)
        {
            JObject result = new JObject();
            CheckNullString(bannerItem.Title, "title", result);
            CheckNullString(bannerItem.Description1, "description1", result);
            CheckNullString(bannerItem.Description2, "description2", result, "Optional");
            CheckNullString(bannerItem.BtnLabel, "btn_label", result);
            CheckNullString(bannerItem.BannerUrl, "banner_url", result);
            return result;
        }

        /// <summary>
        /// Requires the display type 1 fields plus description2, which is marked optional as in
        /// display type 3.
        /// </summary>
        private JObject CheckDisplayType4(HomeBanner bannerItem)
        {
            JObject result = new JObject();
            CheckNullString(bannerItem.Title, "title", result);
            CheckNullString(bannerItem.Description1, "description1", result);
            CheckNullString(bannerItem.Description2, "description2", result, "Optional");
            CheckNullString(bannerItem.BtnLabel, "btn_label", result);
            return result;
        }

        /// <summary>
        /// Folds one check's findings into output under key and returns whether the caller should
        /// count a pass. An empty input stores the plain string "pass". For example, key "display"
        /// with input {"main_text":"null ()"} stores {"main_text":"null ()","result":"fail"} and
        /// returns false.
        /// </summary>
        private bool AddItemResult(string key, JObject input, JObject output, string info = null)
        {
            if (input.Count == 0)
            {
                output.Add(key, "pass" + (info == null ? "" : " (" + info + ")"));
                return true;
            }
            else if(input.Count==1 && input.ContainsKey("description2"))
            {
                input.Add("result", "pass(Only optional items failed)" + (info == null ? "" : " (" + info + ")"));
                output.Add(key, input);
                return true;
            }
            else
            {
                input.Add("result", "fail" + (info == null ? "" : " (" + info + ")"));
                output.Add(key, input);
                return false;
            }
        }

        /// <summary>
        /// Reads the raw JSON stored under "DynamicThumbnail" and deserializes it. A null response
        /// or any exception returns false with a null list. A true return can still carry a null
        /// list, so the caller checks for both.
        /// </summary>
        internal bool GetDynamicThumbnail(out List<HomeDynamicThumbnail> thumbnail)
        {
            try
            {
                // The success flag from GetRawData is ignored; a bad or missing string surfaces
                // through deserialization instead.
                DBControl.Instance.GetRawData(out string resultString, "DynamicThumbnail");
                HomeDynamicThumbnailRSP rspInfo = JsonConvert.DeserializeObject<HomeDynamicThumbnailRSP>(resultString);
                ArtLog.I(resultString);
                if (rspInfo == null)
                {
                    thumbnail = null;
                    return false;
                }

                thumbnail = rspInfo.DynamicThumbnailInfo;
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                thumbnail = null;
                return false;
            }
        }

        /// <summary>
        /// Walks every item of every group. Each item gets type and link checks, and display,
        /// extra, launch and launch-app checks depending on its type. Each counter pair compares
        /// passes with items the check applied to; a category passes when the two are equal, and
        /// the whole check passes only when all six pairs are equal.
        /// </summary>
        private bool HomeDynamicThumbnail(out JObject result)
        {
            ArtLog.I("+");
            bool testResult = false;
            result = new JObject();
            try
            {
                string typeKey = "type";
                string linkKey = "link";
                string extraKey = "extra";
                string launchKey = "launch";
                string displayKey = "display";
                string launchAppKey = "launchApp";
                int displayTextPassCount = 0;
                int typeInfoPassCount = 0;
                int linkInfoPassCount = 0;
                int extraLinkInfoPassCount = 0;
                int launchLinkInfoPassCount = 0;
                int launchAppInfoPassCount = 0;
                // itemCount is the denominator for display, type and link. The other *Count
                // variables count only items whose type runs that check.
                int itemCount = 0;
                int extraLinkInfoCount = 0;
                int launchLinkInfoCount = 0;
                int launchAppInfoCount = 0;

                // A running index across all groups, so result keys run "0", "1", and so on
                // without colliding between groups.
                int subResultCount = 0;

                List<HomeDynamicThumbnail> list;
                // This early return leaves testResult false, with only thumbnail_info in the
                // result.
                if (!GetDynamicThumbnail(out list) || list == null)
                {
                    result.Add("thumbnail_info", "Dynamic Thumbnail is null");
                    return false;
                }

                foreach (var item in list)
                {
                    foreach (var dti in item.Items)
                    {
                        ArtLog.I(dti.Type ?? "");
                        itemCount++;
                        JObject subResultInfo = new JObject();

                        // Passes the group's Type rather than the item's, because typeDic is keyed
                        // by group type.
                        if (AddItemResult(typeKey, CheckType(item.Type, dti), subResultInfo))
                        {
                            typeInfoPassCount++;
                        }

                        if (AddItemResult(linkKey, CheckLink(dti), subResultInfo))
                        {
                            linkInfoPassCount++;
                        }

                        // Only the listed types run a display check. An item of any other type
                        // still raises itemCount but never displayTextPassCount, so the display
                        // result fails.
                        switch (dti.Type)
                        {
                            case "featured_playlist":
                            case "featured_personal_playlist":
                            case "featured_artist_playlist":
                                if (AddItemResult(displayKey, CheckDisplayText(dti, true), subResultInfo))
                                {
                                    displayTextPassCount++;
                                }
                                break;
                            // Artwork needs sub_text but may have a zero count.
                            case "artwork":
                                if (AddItemResult(displayKey, CheckDisplayText(dti, true, false), subResultInfo))
                                {
                                    displayTextPassCount++;
                                }

                                if (AddItemResult(extraKey, CheckExtraInfo(dti.ExtraInfo), subResultInfo))
                                {
                                    extraLinkInfoPassCount++;
                                }
                                extraLinkInfoCount++;
                                break;
                            case "artist_featured_curation":
                            case "subctg_featured_curation":
                            case "personal_subctg_featured_curation":
                                if (AddItemResult(displayKey, CheckDisplayText(dti, true), subResultInfo))
                                {
                                    displayTextPassCount++;
                                }
                                break;
                            // Video's display check needs only layout and main_text, and video is
                            // the only type that also runs the launch-app check.
                            case "video":
                                if (AddItemResult(displayKey, CheckDisplayText(dti), subResultInfo))
                                {
                                    displayTextPassCount++;
                                }

                                if (AddItemResult(extraKey, CheckExtraInfo(dti.ExtraInfo), subResultInfo))
                                {
                                    extraLinkInfoPassCount++;
                                }
                                extraLinkInfoCount++;

                                if (AddItemResult(launchAppKey, CheckLaunchAppLink(dti.LaunchAppInfo), subResultInfo))
                                {
                                    launchAppInfoPassCount++;
                                }
                                launchAppInfoCount++;
                                break;
                            case "promo_img":
                            case "promo_web":
                            case "app":
                                if (AddItemResult(displayKey, CheckDisplayText(dti), subResultInfo))
                                {
                                    displayTextPassCount++;
                                }

                                if (AddItemResult(launchKey, CheckLaunchInfo(dti.LaunchInfo), subResultInfo))
                                {
                                    launchLinkInfoPassCount++;
                                }
                                launchLinkInfoCount++;
                                break;
                            default:
                                ArtLog.E("not supported type!");
                                break;
                        }

                        JObject subResult = new JObject();

                        // Serializes the item back to JSON so the server data sits next to its
                        // check results.
                        JObject dynamicThumbnailInfo = JObject.Parse(JsonConvert.SerializeObject(dti));
                        subResult.Add("server_response", dynamicThumbnailInfo);
                        subResult.Add("check_result", subResultInfo);
                        result.Add(subResultCount.ToString(), subResult);
                        subResultCount++;
                    }
                }

                ArtLog.E($"{displayTextPassCount}:{itemCount}");
                // With zero items, every pass count equals its denominator of 0, so every entry
                // and the overall verdict are pass.
                result.Add("diplayTextResult", $"{(displayTextPassCount==itemCount?"pass":"fail")}");
                ArtLog.E($"{typeInfoPassCount}:{itemCount}");
                result.Add("typeInfoResult", $"{(typeInfoPassCount==itemCount?"pass":"fail")}");
                ArtLog.E($"{linkInfoPassCount}:{itemCount}");
                result.Add("linkInfoResult", $"{(linkInfoPassCount==itemCount?"pass":"fail")}");

                ArtLog.E($"{extraLinkInfoPassCount}:{extraLinkInfoCount}");
                result.Add("extraLinkInfoResult", $"{(extraLinkInfoPassCount==extraLinkInfoCount?"pass":"fail")}");
                ArtLog.E($"{launchLinkInfoPassCount}:{launchLinkInfoCount}");
                result.Add("launchLinkInfoPassCount", $"{(launchLinkInfoPassCount==launchLinkInfoCount?"pass":"fail")}");
                ArtLog.E($"{launchAppInfoPassCount}:{launchAppInfoCount}");
                result.Add("launchAppInfoPassCount", $"{(launchAppInfoPassCount==launchAppInfoCount?"pass":"fail")}");

                if (displayTextPassCount == itemCount && typeInfoPassCount == itemCount &&
                    linkInfoPassCount == itemCount && extraLinkInfoPassCount == extraLinkInfoCount &&
                    launchLinkInfoPassCount == launchLinkInfoCount && launchAppInfoPassCount == launchAppInfoCount)
                {
                    testResult = true;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            ArtLog.E($"({testResult}){result.ToString()}");
            return testResult;
        }

        /// <summary>
        /// Compares each normal subcategory's item_count from the home config with the local DB
        /// count. Subscription state and HomeVersion are added as context only when they can be
        /// read. A missing or unparsable FrameHomeConfig returns false.
        /// </summary>
        private bool CategoryCountCheck(out JObject result)
        {
            ArtLog.I("+");
            bool testResult = false;
            result = new JObject();
            try
            {
                if (DataManager.Instance.GetSubscribeStatus(out bool subscribed))
                {
                    ArtLog.I("subscribed :" + subscribed.ToString());
                    result.Add("Type", subscribed ? "member" : "nonmember");
                }

                if (DBControl.Instance.GetBasicInfoValue(out string version, "HomeVersion"))
                {
                    ArtLog.I("Home version", version);
                    result.Add("HomeVersion", version);
                }

                // ServerGetHomescreenConfig needs RawData set before Parse, and needs Parse to
                // succeed before HomeRowList is read.
                ServerGetHomescreenConfig screenConfig = new ServerGetHomescreenConfig();
                if (!DBControl.Instance.GetRawData(out string rawData, "FrameHomeConfig") || string.IsNullOrEmpty(rawData))
                {
                    ArtLog.E("homeconfig is null");
                    result.Add("homeconfig", "null");
                    return false;
                }

                screenConfig.RawData = rawData;
                if (!screenConfig.Parse())
                {
                    ArtLog.E("Fail to parse homeConfig");
                    result.Add("homeconfig", "parse fail");
                    return false;
                }

                // Starts as true and turns false on any mismatch, so a config without matching
                // sections passes.
                testResult = true;
                foreach (HomeRow row in screenConfig.HomeRowList)
                {
                    foreach (HomeSection section in row.SectionList)
                    {
                        // Only these two section types are counted.
                        if (section.SectionType == "SEC_ART_STORE_CATEGORY" || section.SectionType == "SEC_ART_STORE_POPULAR_CATEGORY")
                        {
                            foreach(HomeItem item in section.Items)
                            {
                                if (item.Command == ServerDefine.SubCategoryType.Normal)
                                {
                                    // The return values of both calls are ignored, so whatever
                                    // counts come back are compared.
                                    NumericUtil.TryParse(item.ItemCount, out int serverCount);
                                    DBControl.Instance.GetContentCountOfCategory(out int dbCount, item.ItemID);
                                    ArtLog.E($"CategoryID : {item.ItemID}, Server item_count : {serverCount}, DB item_count : {dbCount}");
                                    if (serverCount != dbCount)
                                    {
                                        JObject unitResult = new JObject();
                                        unitResult.Add("Server Count", serverCount);
                                        unitResult.Add("DB Count", dbCount);
                                        // Keyed by item ID. If the same ID mismatches in two
                                        // sections, JObject.Add throws, and the catch below sets
                                        // the verdict to false.
                                        result.Add(item.ItemID, unitResult);
                                        testResult = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception forces failure, and the partial result gathered so far is kept.
                ArtLog.E(e.ToString());
                testResult = false;
            }

            ArtLog.E($"({testResult}){result.ToString()}");
            return testResult;
        }

        /// <summary>
        /// Identifies the command together with the ID of the managed thread that calls it.
        /// </summary>
        public override string ToString()
        {
            return "TestDataValidationCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
