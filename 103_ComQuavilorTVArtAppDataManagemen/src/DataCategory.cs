/*
 * Reads categories through DBControl and adjusts them before returning them to callers. It fills
 * in content counts and representative images, and filters lists by type, device features and
 * privacy consent. A single lookup tries the category ID, then a tag, then an artist lookup under
 * "STORE-C000A", and only non-artist results get their counts refreshed. List lookups under
 * "STORE-C000A" go straight to the artist query; other parents pass through CheckCategory, which
 * edits the DB list in place. CheckNumOfContent writes NumOfContent and RepresentativeContentID
 * onto the Category objects themselves, so callers see the changed instances. DeleteCategory
 * cleans up the images, content and recent entries of categories the DB reports as deleted.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Manages categories from DB and APIs.
    /// </summary>
    public class DataCategory
    {
        /// <summary>
        /// List of supported category types.
        /// </summary>
        private static readonly List<string> supportCategoryTypeList = new List<string>
        {
            "C_STORE_SUBSCRIBE",
            "C_STORE_FEATURED",
            "C_STORE_CATEGORY",
            "C_STORE_ARTIST",
            "C_PURCHASED",
            "C_MYPHOTOS",
            "C_USB",
            "C_BRIGHTNESS",
            "C_SLEEP_AFTER",
            "C_OFFTIMER",
            "C_MOTION_SENSITIVITY",
            "C_NIGHTMODE",
            "C_FAVORITE",
            "C_COLOR_TONE",
            "C_AMBIENT",
            "C_STORE_ARTIST_ALL",

            "SEC_RECENT_ALL",
            "SEC_LAST_CONTENT",
            "SEC_ART_STORE_FEATURED",
            "SEC_ART_STORE_CONTENT",
            "SEC_AMBIENT_MY_ALBUM",
            "SEC_ART_AMBIENT_CATEGORY",
            "SEC_ART_STORE_CATEGORY",
            "SEC_ART_STORE_ARTIST",
            "SEC_CLIENT_MY_PAGE",
            "SEC_ART_STORE_POPULAR_CATEGORY",
            "SEC_AMBIENT_CONTENT",
            "C_RECENT",
            "C_PAYMENT_INFO",
            "C_SAM_CATEGORY",
            "SEC_CLIENT_MY_ALBUM",
            "SEC_ART_STORE_FEATURED_SLIDESHOW",
            "SEC_ART_STORE_CONTENT_SLIDESHOW",
            "SEC_ART_ARTIST_CONTENT",
            "SEC_ART_ARTIST_CONTENT_SLIDESHOW"

        };

        /// <summary>
        /// Gets the unique instance of DataCategory.
        /// </summary>
        public static DataCategory Instance { get; } = new DataCategory();

        /// <summary>
        /// Gets the category item.
        /// </summary>
        /// <param name="category">Category info</param>
        /// <param name="categoryID">categoryID</param>
        /// <returns>success or fail</returns>
        public bool GetCategoryItem(out Category category, string categoryID)
        {
            bool ret = false;
            // A null or empty ID returns false at once with category set to null, without touching
            // the DB.
            if (string.IsNullOrEmpty(categoryID))
            {
                ArtLog.E("input param (categoryID) is null");
                category = null;
                return false;
            }

            // The first attempt treats the string as a category ID.
            ret = DBControl.Instance.GetCategoryItem(out category, categoryID);

            if (ret == false)
            {
                ArtLog.E("Try one more time by Tag");
                // The same string is then tried as a tag, so one input can match either kind of
                // key.
                ret = DBControl.Instance.GetCategoryByTag(out category, categoryID);
            }

            // This branch runs when both lookups failed or the match is an artist category. The
            // result is then replaced by the artist lookup under "STORE-C000A", so an unknown ID
            // gets one last try as an artist ID. Artist results skip CheckNumOfContent, so their
            // count comes from GetArtistCategory alone.
            if (!ret || category?.CategoryType == "C_STORE_ARTIST")
            {
                ret = DBControl.Instance.GetArtistCategory(out category, "STORE-C000A", "C_STORE_ARTIST", categoryID);
            }
            else
            {
                // For other types the count is refreshed from the content table. A
                // C_STORE_CATEGORY with no representative item is forced to zero here.
                CheckNumOfContent(ref category);
            }

            // Null-conditional access is needed because category can still be null when every
            // lookup failed.
            ArtLog.E($"ret:{ret}----- RepresentativeContentID: {category?.RepresentativeContentID} , CategoryID: {categoryID} , NumOfConten : {category?.NumOfContent}");

            return ret;
        }

        /// <summary>
        /// Gets what makes Artist Category List.
        /// Extract artist information from each item by calling GetArtistCategory().
        /// </summary>
        /// <param name="artistCategoryList">categoryList saved as Category type</param>
        /// <param name="categoryID">category ID</param>
        /// <param name="includeDeletedCategory">include DeletedCategory or not</param>
        /// <returns>success or fail</returns>
        public bool GetArtistCategoryList(out List<Category> artistCategoryList, string categoryID, bool includeDeletedCategory)
        {
            List<Category> list;
            // The output list is created before the DB call, so callers always get a non-null
            // list, even on failure.
            artistCategoryList = new List<Category>();

            if (DBControl.Instance.GetCategoryList(out list, categoryID, includeDeletedCategory))
            {
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        // Each artist entry is swapped for the full record from GetArtistCategory,
                        // keyed by the entry's own CategoryID.
                        if (item.CategoryType == "C_STORE_ARTIST")
                        {
                            if (DBControl.Instance.GetArtistCategory(out Category artist, "STORE-C000A", "C_STORE_ARTIST", item.CategoryID))
                            {
                                // Artists with no content are dropped, so an artist row with zero
                                // works never reaches the result.
                                if (artist.NumOfContent == 0)
                                {
                                    continue;
                                }

                                // The logo from the parent list entry overwrites whatever logo the
                                // artist record carried.
                                artist.LogoURL = item.LogoURL; //default fallback
                                artistCategoryList.Add(artist);
                            }
                        }
                        else if (item.CategoryType == "C_STORE_ARTIST_ALL")
                        {
                            // The "all artists" entry is kept as it came from the list, with no
                            // lookup or count check.
                            artistCategoryList.Add(item);
                        }
                        else
                        {
                            ArtLog.E("not support type : " + item.CategoryType);
                        }
                    }
                }
            }

            // Success means at least one usable entry was collected. For example, if the DB
            // returns three artist rows and all have zero content, the call returns false with an
            // empty list.
            bool ret = artistCategoryList.Count > 0;
            ArtLog.I($"{ret} : {categoryID}");
            return ret;
        }

        /// <summary>
        /// Gets category list.
        /// </summary>
        /// <param name="list">getted value</param>
        /// <param name="categoryID">category ID</param>
        /// <param name="includeDeletedCategory">include DeletedCategory or not</param>
        /// <returns>success or fail</returns>
        public bool GetCategoryList(out List<Category> list, string categoryID, bool includeDeletedCategory = true)
        {
            bool ret = true;

            // The artist parent ID is handled by a dedicated artist query and skips CheckCategory,
            // so no count, type or privacy filtering is applied to it.
            if (categoryID == "STORE-C000A")
            {
                ret = DBControl.Instance.GetArtistCategoryList(out list, categoryID, "C_STORE_ARTIST");
            }
            else
            {
                ret = DBControl.Instance.GetCategoryList(out list, categoryID, includeDeletedCategory);
                // The count is logged before and after CheckCategory to show how many entries
                // filtering removed.
                ArtLog.E($" CategoryID:  {categoryID}  List : {list.Count}");

                // The list is filtered in place, but ret still reflects only the DB call. For
                // example, if 5 rows are returned and 2 empty store categories are removed, 3
                // remain and ret stays true; it stays true even if filtering empties the list.
                CheckCategory(ref list, categoryID);
                ArtLog.E($" After Check CategoryID:  {categoryID}  List : {list.Count}");
            }

            return ret;
        }

        /// <summary>
        /// Gets categoryID and SubCategoryID.
        /// </summary>
        /// <param name="categoryID">category ID</param>
        /// <param name="subCategoryID">sub category ID</param>
        /// <param name="subLinkID">sub link ID</param>
        /// <param name="category">category</param>
        internal void GetCategoryAndSubCategoryID(out string categoryID, out string subCategoryID, out string subLinkID, Category category)
        {
            // apply to get content list
            if (category.SubCategoryType == ServerDefine.SubCategoryType.None)
            {
                // A top-level category is queried by its own ID with no sub-category or link.
                categoryID = category.CategoryID;
                subCategoryID = string.Empty; // default empty string
                subLinkID = string.Empty; // default empty string
            }
            else
            {
                // A sub-category is queried through its parent, with its own ID passed as the
                // sub-category ID and its LinkID as the link.
                categoryID = category.ParentID;
                subCategoryID = category.CategoryID;
                subLinkID = category.LinkID;
            }
        }

        /// <summary>
        /// Gets category info by english name.
        /// </summary>
        /// <param name="category">category</param>
        /// <param name="englishName">english name</param>
        /// <returns>success or fail</returns>
        internal bool GetCategoryByEnglishName(out Category category, string englishName)
        {
            if (!DBControl.Instance.GetCategoryByEnglishName(out category, englishName))
            {
                ArtLog.E("failed to get " + englishName);
                return false;
            }

            // A category that exists but has no content counts as a failure. category is still
            // assigned, so callers must check the return value, not just null.
            if (!DBControl.Instance.GetContentCountOfCategory(out int count, category.CategoryID) || count <= 0)
            {
                ArtLog.E(" " + category.CategoryID + " count 0");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets categoryID and return true, otherwise return false.
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="categoryID">category ID</param>
        /// <returns>true or false</returns>
        internal bool GetCategoryIDByType(string type, out string categoryID)
        {
            // This is a direct pass-through to DBControl, with no count or type checks.
            return DBControl.Instance.GetCategoryIDByType(type, out categoryID);
        }

        /// <summary>
        /// Gets category info by type.
        /// </summary>
        /// <param name="category">category info</param>
        /// <param name="type">type</param>
        /// <returns>true or false</returns>
        internal bool GetCategoryByType(out Category category, string type)
        {
            // This is also a direct pass-through, so the category is returned without refreshing
            // NumOfContent.
            return DBControl.Instance.GetCategoryByType(out category, type);
        }

        /// <summary>
        /// Gets RandomStore CategoryID
        /// </summary>
        /// <param name="categoryID">category ID</param>
        /// <returns>true or false</returns>
        internal bool GetRandomStoreCategoryID(out string categoryID)
        {
            // categoryID stays null on every failing path.
            categoryID = null;

            // The loop tries at most 10 random picks. A pick with no content is skipped and
            // redrawn, but a failed or empty DB result ends the search at once.
            for (int i = 0; i < 10; i++)
            {
                // get randmom category
                if (!DBControl.Instance.GetRandomStoreCategoryID(out string selectedCategoryID) || string.IsNullOrEmpty(selectedCategoryID))
                {
                    ArtLog.E("failed to get random category");
                    return false;
                }

                // recheck
                if (!DBControl.Instance.GetContentCountOfCategory(out int count, selectedCategoryID) || count <= 0)
                {
                    ArtLog.E($"invalid category retry : {i}");
                    continue;
                }

                ArtLog.E("cat id " + selectedCategoryID);
                categoryID = selectedCategoryID;
                return true;
            }

            // If all 10 picks were empty, the method reports failure.
            return false;
        }

        /// <summary>
        /// Gets default category.
        /// </summary>
        /// <param name="category">category</param>
        /// <param name="contentID">contentID</param>
        /// <param name="needLogoCategory">needLogoCategory</param>
        /// <returns>true or false</returns>
        internal bool GetDefaultCategory(out Category category, string contentID, bool needLogoCategory)
        {
            // The first call passes false as the last DBControl argument. Only if it fails is the
            // same request repeated with true.
            bool ret = DBControl.Instance.GetDefaultCategory(out category, contentID, needLogoCategory, false);
            if (!ret)
            {
                ret = DBControl.Instance.GetDefaultCategory(out category, contentID, needLogoCategory, true);
            }

            if (ret)
            {
                // Counts and the representative item are refreshed only for a found category. A
                // store category without a representative ends up with NumOfContent 0 but the
                // method still returns true.
                CheckNumOfContent(ref category);
            }

            return ret;
        }

        /// <summary>
        /// Returns false only for the exact ID "MY-C0002". Every other value, including null, means
        /// the disclaimer check is needed.
        /// </summary>
        internal bool IsNeededDisclaimerAgreementCheck(string categoryID)
        {
            ArtLog.E("cat id " + categoryID);
            if (categoryID == "MY-C0002")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the number of contents in each category from List<'Category'>.
        /// </summary>
        /// <param name="list"> ref List<Category></param>
        /// <param name="updateAllCateogryCount"> if false, break at first hit</param>
        /// <param name="hasAnyContent">if there are any contents in the list</param>
        private void CheckNumOfContent(ref List<Category> list, bool updateAllCateogryCount, out bool hasAnyContent)
        {
            // hasAnyContent becomes true as soon as any category ends the pass with a positive
            // count.
            hasAnyContent = false;

            foreach (var category in list)
            {
                // The count is overwritten only when the DB query succeeds. Otherwise the category
                // keeps whatever NumOfContent it already had.
                if (DBControl.Instance.GetContentCountOfCategory(out int count, category.CategoryID))
                {
                    ArtLog.I("category.CategoryID:" + category.CategoryID + " , count: " + count.ToString());
                    category.NumOfContent = count;
                }

                // Store categories also need a representative item. Without one, the count is
                // forced to 0 so that later filtering removes the category.
                if (category.CategoryType == "C_STORE_CATEGORY") // store need to more work
                {
                    ArtLog.I("ParentID:" + category.ParentID + ", CategoryID" + category.CategoryID + " , NumOfContent: " + category.NumOfContent.ToString());

                    // check and get again
                    if (DBControl.Instance.GetRepresentativeContentItem(category.CategoryID, out string repID))
                    {
                        category.RepresentativeContentID = repID;
                    }
                    else
                    {
                        ArtLog.I("remove! CategoryID:" + category.CategoryID);
                        category.NumOfContent = 0;
                    }
                }

                if (category.NumOfContent > 0)
                {
                    hasAnyContent = true;
                    // With updateAllCateogryCount false, the loop stops at the first category that
                    // has content. Categories after it keep their old counts and representative
                    // IDs.
                    if (!updateAllCateogryCount)
                    {
                        ArtLog.I("break!");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies to one category the same count refresh and store representative rule as the list
        /// overload, with no early exit and no content flag.
        /// </summary>
        private void CheckNumOfContent(ref Category category)
        {
            if (DBControl.Instance.GetContentCountOfCategory(out int count, category.CategoryID))
            {
                ArtLog.I("category.CategoryID:" + category.CategoryID + " , count: " + count.ToString());
                category.NumOfContent = count;
            }

            if (category.CategoryType == "C_STORE_CATEGORY") // store need to more work
            {
                ArtLog.I("ParentID:" + category.ParentID + " , CategoryID: " + category.CategoryID + " , NumOfContent: " + category.NumOfContent.ToString());

                // check and get again
                if (DBControl.Instance.GetRepresentativeContentItem(category.CategoryID, out string repID))
                {
                    category.RepresentativeContentID = repID;
                    ArtLog.E("================== 2 RepresentativeContentID: " + category.RepresentativeContentID + " , CategoryID: " + category.CategoryID);
                }
                else
                {
                    ArtLog.I("remove! CategoryID:" + category.CategoryID);
                    category.NumOfContent = 0;
                }
            }
        }

        /// <summary>
        /// Checks supported category type only.
        /// </summary>
        /// <param name="list">category list</param>
        private void CheckSupportCategoryType(ref List<Category> list)
        {
            // The loop runs from the end because RemoveAt shifts later items down. Going forward
            // would skip the element that moves into the removed slot.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                var item = list[i];

                string type = item.CategoryType;

                // The match is exact and case-sensitive, so a type not spelled exactly as in
                // supportCategoryTypeList is removed.
                if (!(supportCategoryTypeList.Exists(x => x == type)))
                {
                    ArtLog.I("not suppot category! item.CategoryType: " + type);
                    list.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Checks Motion Category.
        /// </summary>
        /// <param name="list">category list</param>
        private void CheckMotionCategory(ref List<Category> list)
        {
            // Devices with a motion sensor lose the off-timer entry. Devices without one lose the
            // motion sensitivity and sleep-after entries, so only one of the two kinds of setting
            // is listed.
            if (SensorUtil.IsMotionSensorSupported())
            {
                list.RemoveAll(x => x.CategoryType == "C_OFFTIMER");
            }
            else
            {
                list.RemoveAll(x => x.CategoryType == "C_MOTION_SENSITIVITY" || x.CategoryType == "C_SLEEP_AFTER");
            }
        }

        /// <summary>
        /// Checks Night Mode Category.
        /// </summary>
        /// <param name="list">category list</param>
        private void CheckNightmodeCategory(ref List<Category> list)
        {
            // The night mode entry is removed only when the light sensor is to be ignored;
            // otherwise the list is unchanged.
            if (SystemInfoUtil.IsIgnoreLightsensor())
            {
                list.RemoveAll(x => x.CategoryType == "C_NIGHTMODE");
            }
        }

        /// <summary>
        /// Filters a child category list in place. Counts must be refreshed before the
        /// empty-category removal so that it sees current NumOfContent values and zeroed store
        /// categories.
        /// </summary>
        private void CheckCategory(ref List<Category> list, string parentID)
        {
            try
            {
                // The ROOT list returns unfiltered: no counts, type check or privacy filter are
                // applied.
                if (parentID == "ROOT") // category list under ROOT have special process
                {
                    return;
                }

                ArtLog.I(" CheckCategory  else");

                // check number of contents
                CheckNumOfContent(ref list, true, out bool hasAnyContent);

                // remove catetory in case number of contents is 0
                list.RemoveAll(x => x.NumOfContent == 0 && (x.CategoryType == "C_STORE_CATEGORY" || x.CategoryType == "C_SAM_CATEGORY"));
                // After empty store and SAM categories are removed, any type not in
                // supportCategoryTypeList is also dropped.
                CheckSupportCategoryType(ref list);

                // remove personal category type
                CheckPersonalCategory(ref list);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the caller may receive a list that was
                // only partly filtered.
                ArtLog.E(ex.ToString());
            }
        }

        /// <summary>
        /// Checks Personal Category.
        /// </summary>
        /// <param name="list">category list</param>
        private void CheckPersonalCategory(ref List<Category> list)
        {
            // Without privacy disclaimer consent, every sub-category of Personal type is removed
            // from the list.
            if (!VconfKeyUtil.IsFramePrivacyDisclaimerAgreed())
            {
                ArtLog.E("Not support personal sub_ctg_type");
                list.RemoveAll(x => x.SubCategoryType == ServerDefine.SubCategoryType.Personal);
            }
        }

        /// <summary>
        /// Delete category from Database where category will be no more exist in server.
        /// </summary>
        public void DeleteCategory()
        {
            try
            {
                // If the query for deleted categories fails, nothing is cleaned up, but the call
                // after this block still runs.
                if (DBControl.Instance.GetDeletedCategoryList(out List<Category> deleteList))
                {
                    if (deleteList.Count > 0)
                    {
                        foreach (var item in deleteList)
                        {
                            ArtLog.E($"{item.CategoryID}");
                            // For each deleted category, its logo image, its content rows and its
                            // recent items are removed.
                            DownloadManager.Instance.RemoveImage(item.LogoURL, DownloadManager.ImageType.CategoryLogo);
                            DBControl.Instance.DeleteContentListByCategoryID(item.CategoryID);
                            DBControl.Instance.DeleteRecentItemByCategoryID(item.CategoryID);
                        }
                    }
                }

                // This runs whether or not any deleted categories were returned. An exception in
                // the loop above jumps to the catch and skips it, along with the remaining items.
                DBControl.Instance.DeletedCategoryList();
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
        }
    }
}
