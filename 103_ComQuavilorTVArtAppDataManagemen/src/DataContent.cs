/*
 * Manages art content records on top of the DBControl database wrapper and the StorageControl file
 * store, reached through the static Instance. Callers fetch content lists by category ID, where a
 * chain of fixed IDs picks the DBControl query, and some results are filtered afterwards. Server
 * sync passes lists to UpdateContent or UpdateAmbientContent, which insert new rows, update
 * changed ones and remove old files; ambient sync also repoints saved fullscreen and rollback
 * state when an item comes back under a new ID. Deletion paths remove database rows and files,
 * then reset the saved fullscreen state in DataFullScreen if it refers to removed content.
 * Fullscreen requests are recorded here too, along with a rollback copy, a vconf key and, on Frame
 * devices, a slideshow broadcast to mobile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ArtAppTextResources;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataContent
    {
        /// <summary>
        /// Looks up one content row by ID straight from DBControl; the returned bool is the lookup
        /// result and content is whatever DBControl fills in.
        /// </summary>
        internal bool GetContentItem(out Content content, string contentID, bool? isCurrencySymbolPositionBack = null)
        {
            return DBControl.Instance.GetContentItem(out content, contentID);
        }

        /// <summary>
        /// Reads the integer PreInstalled column for the item; only a stored value of exactly 1
        /// gives true, and a failed lookup leaves the result false, so 0, 2 or a missing row all
        /// report not preinstalled.
        /// </summary>
        internal bool IsPreinstallContentItem(string contentID)
        {
            bool result = false;
            int preinstallvaue;
            if (DBControl.Instance.GetContentIntValue(out preinstallvaue, "PreInstalled", contentID))
            {
                result = (preinstallvaue == 1) ? true : false;
            }
            ArtLog.I($"contentID({contentID}), {result}");
            return result;
        }

        /// <summary>
        /// Returns full Content objects for a category, picking the DBControl query by comparing
        /// categoryID, and categoryType for artist lists, against fixed IDs in order; the first
        /// match wins, so STORE-C000A or an artist type is checked before any MY- ID. The result is
        /// the chosen query's success flag.
        /// </summary>
        public bool GetContentList(out List<Content> list, string categoryID, string categoryType = null)
        {
            var isSucceedGetList = true;
            if (categoryID == "STORE-C000A" || categoryType == "C_STORE_ARTIST")
            {
                isSucceedGetList = DBControl.Instance.GetArtistContentList(out list, categoryID);
            }
            else if (categoryID == "MY-C0008")
            {
                // Unlike the string-list overload, this query passes 20 as an extra argument.
                isSucceedGetList = DBControl.Instance.GetRecentContentList(out list, 20);
            }
            else if (categoryID == "MY-C0004")
            {
                isSucceedGetList = DBControl.Instance.GetFavoriteContentList(out list);
                // Favorites are filtered after loading, so items the user may not currently open
                // are dropped from the returned list; see CheckFavoriteValidataion.
                CheckFavoriteValidataion(ref list, categoryID);
            }
            else if (categoryID == "MY-C0001")
            {
                isSucceedGetList = DBControl.Instance.GetPurchasedContentList(out list);
            }
            else if (categoryID == "MY-C0002")
            {
                isSucceedGetList = DBControl.Instance.GetMyPhotoContentList(out list, categoryID);
            }
            else
            {
                isSucceedGetList = DBControl.Instance.GetContentList(out list, categoryID);
                // For these two category IDs, a static image is dropped when it has neither a
                // local small thumbnail file nor a thumbnail URL; an image with either one stays,
                // as does every item of another content type.
                if (categoryID == "SAM21_C0001" || categoryID == "SAM20_C0001")
                {
                    list.RemoveAll(x => x.ContentType == ContentDefine.ContentType.StaticImage
                    && !File.Exists(x.SmallThumbnailPath)
                    && string.IsNullOrEmpty(x.SmallThumbnailUrl));
                }
            }
            return isSucceedGetList;
        }

        /// <summary>
        /// Same category dispatch as the Content overload but returns only content IDs; favorites
        /// are not filtered on this path.
        /// </summary>
        public bool GetContentList(out List<string> list, string categoryID, string categoryType = null)
        {
            var isSucceedGetList = true;
            if (categoryID == "STORE-C000A" || categoryType == "C_STORE_ARTIST")
            {
                isSucceedGetList = DBControl.Instance.GetArtistContentList(out list, categoryID);
            }
            else if (categoryID == "MY-C0008")
            {
                isSucceedGetList = DBControl.Instance.GetRecentContentList(out list);
            }
            else if (categoryID == "MY-C0004")
            {
                isSucceedGetList = DBControl.Instance.GetFavoriteContentList(out list);
            }
            else if (categoryID == "MY-C0001")
            {
                isSucceedGetList = DBControl.Instance.GetPurchasedContentList(out list);
            }
            else if (categoryID == "MY-C0002")
            {
                isSucceedGetList = DBControl.Instance.GetMyPhotoContentList(out list, categoryID);
            }
            else if (categoryID == "SAM21_C0001" || categoryID == "SAM20_C0001")
            {
                // The thumbnail filter needs ContentType and thumbnail fields, so full Content
                // rows are loaded first, filtered by the same rule as the other overload, then
                // projected to their IDs in their original order.
                List<Content> contentList;
                isSucceedGetList = DBControl.Instance.GetContentList(out contentList, categoryID);
                contentList.RemoveAll(x => x.ContentType == ContentDefine.ContentType.StaticImage
                    && !File.Exists(x.SmallThumbnailPath)
                    && string.IsNullOrEmpty(x.SmallThumbnailUrl));
                list = new List<string>();
                foreach (var myContent in contentList)
                {
                    list.Add(myContent.ContentID);
                }
            }
            else
            {
                isSucceedGetList = DBControl.Instance.GetContentList(out list, categoryID);
            }
            return isSucceedGetList;
        }

        /// <summary>
        /// Passes the enum's int value, which is the form DBControl takes for the type query.
        /// </summary>
        public bool GetContentsByContentType(out List<Content> list, ContentDefine.ContentType type)
        {
            return DBControl.Instance.GetContentsByContentType(out list, (int)type);
        }

        /// <summary>
        /// Builds the next ID for a user photo from the MyContentIndex counter in the basic info
        /// table: read it, add one, write it back, then format. Both paths return true whether or
        /// not the write-back succeeds.
        /// </summary>
        internal bool GetNextMyContentID(out string contentID)
        {
            string indexText;

            if (DBControl.Instance.GetBasicInfoValue(out indexText, "MyContentIndex"))
            {
                int myContentIndex;
                NumericUtil.TryParse(indexText, out myContentIndex);
                ArtLog.I($"current index ={myContentIndex}");
                myContentIndex++;

                //update  content  index
                if (!DBControl.Instance.SetBasicInfoValue("MyContentIndex", myContentIndex.ToString()))
                {
                    ArtLog.I("fail to update my content index in basic table.");
                }

                // The custom numeric format copies MY_F literally and pads the number to at least
                // four digits, e.g. index 7 gives MY_F0007 and 12345 gives MY_F12345.
                contentID = string.Format("{0:MY_F0000}", myContentIndex);
                ArtLog.E("contentID: " + contentID + " ");
                return true;
            }

            // With no stored counter, the counter is seeded at 1 and MY_F0001 is returned, the
            // same ID the format above yields for index 1.
            ArtLog.I("Fail to get index from db");
            if (!DBControl.Instance.SetBasicInfoValue("MyContentIndex", "1"))
            {
                ArtLog.I("fail to update my content index in basic table.");
            }

            contentID = "MY_F0001";
            ArtLog.E("contentID: " + contentID + " ");
            return true;
        }

        /// <summary>
        /// Clears the saved fullscreen selection when its content can no longer be shown: the row
        /// is missing, it is flagged deleted, or IsExistContentList reports false for its ID.
        /// Nothing happens when there is no saved info or it holds no content.
        /// </summary>
        internal void UpdateFullScreenImage()
        {
            SaveFullScreen info;
            bool isPreview;
            if (DataFullScreen.Instance.GetSaveFullScreenInfo(out info, out isPreview) && info?.Content != null)
            {
                Content content;
                // The || chain short-circuits, so content.DeleteFlag is only read after
                // GetContentItem has succeeded.
                if (!DBControl.Instance.GetContentItem(out content, info.Content.ContentID)
                || content.DeleteFlag
                || !DBControl.Instance.IsExistContentList(info.Content.ContentID))
                {
                    DataFullScreen.Instance.ResetFullScreenInfo(info.Content.ContentID, null);
                }
            }
        }

        /// <summary>
        /// Registers a user photo in two places: a content-list row placing it in category MY-C0002
        /// at order 0, then the content row itself in the MyPhoto table.
        /// </summary>
        internal bool UpdateMyPhotosContent(Content content)
        {
            ArtLog.E("UpdateMyPhotosContent+");
            var contentList = new ContentList
            {
                CategoryID = "MY-C0002",
                ParentID = "M0004",
                CategoryType = "C_MYPHOTOS",
                ContentID = content.ContentID,
                ContentOrder = 0,
                SubCategoryType = ServerDefine.SubCategoryType.None,
                DynamicType = ServerDefine.DynamicType.None,
                CategoryVersion = "MyPhotos"
            };
            // Because && short-circuits, the content row is only added once the list row was
            // added; the result is true only when both succeed.
            if (DBControl.Instance.AddContentListItem(contentList) == true
            && DBControl.Instance.AddContentItem(content, "MyPhoto") == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Merges a server content list into the database one item at a time: unknown IDs are
        /// inserted, and known ones are updated when their version changed or the language changed.
        /// Null or empty input returns false without touching the database; a failure on one item
        /// sets the result to false but the loop goes on with the rest.
        /// </summary>
        internal bool UpdateContent(ref List<Content> contentList, bool changedLanguage)
        {
            try
            {
                if (contentList == null || contentList.Count == 0)
                {
                    ArtLog.I("list is null or Count is 0");
                    return false;
                }

                ArtLog.E($"  contentList.Count : {contentList.Count}");

                var result = true;
                foreach (Content content in contentList)
                {
                    // Blocks the calling thread 20 ms per item, so a list of 50 items takes at
                    // least one second.
                    Task.Delay(20).Wait();
                    // Text fields are converted in place on the caller's objects before they are
                    // written, so the items in the caller's list change as well.
                    content.Description = DataUtil.ChangeFromDoubleQuotationMarksToCaret(content.Description, true);
                    content.Title = DataUtil.ChangeFromDoubleQuotationMarksToCaret(content.Title, true);
                    content.ArtistName = DataUtil.ChangeFromDoubleQuotationMarksToCaret(content.ArtistName, true);
                    content.BillingTitle = DataUtil.ChangeFromDoubleQuotationMarksToCaret(content.BillingTitle, true);
                    Content oldContent;
                    if (DBControl.Instance.GetContentItem(out oldContent, content.ContentID) == true)
                    {
                        bool changedMatte = false;
                        bool changedVersion;
                        // CheckVersion reports a change only when both versions are non-empty and
                        // differ.
                        this.CheckVersion(out changedVersion, oldContent, content);

                        //for preinstall content which user deleted but db status still be delete so update it.
                        bool needDeleteRecovery;
                        // Runs for every existing item regardless of version; it can rewrite a
                        // preinstalled row still marked deleted and may also ask for the recovered
                        // file to be removed.
                        bool needUpdateForPreinstallDelete = StorageControl.Instance.NeedUpdatePreinstallContent(oldContent, content, out needDeleteRecovery);
                        if (needUpdateForPreinstallDelete == true)
                        {
                            ArtLog.E("Recovery logic when deleting preinstalled! ContentID : " + content.ContentID);
                            DBControl.Instance.UpdatePreinstallContent(content, changedVersion);
                            if (needDeleteRecovery == true)
                            {
                                StorageControl.Instance.DeleteRecoveredPreinstallContentFile(content.ContentID);
                            }
                        }
                        // changedLanguage sends every existing item down the update path even when
                        // versions match, so a language switch refreshes all stored text.
                        if (changedVersion || changedLanguage)
                        {
                            // An empty stored PortraitMatteType counts as a matte change, which is
                            // passed on to UpdateArtStoreContent.
                            if (string.IsNullOrEmpty(oldContent.PortraitMatteType) == true)
                            {
                                changedMatte = true;
                            }

                            // Preinstalled rows are not rewritten here; for them only the raw data
                            // below is refreshed.
                            if (oldContent.PreInstalled == false)
                            {
                                if (DBControl.Instance.UpdateArtStoreContent(oldContent.ContentID, content, changedMatte) == false)
                                {
                                    ArtLog.E("Fail to update content (id = " + content.ContentID);
                                    result = false;
                                }
                                if (changedVersion)
                                {
                                    // On a version change the old image goes through RemoveImage,
                                    // and the image file is also deleted directly if it still
                                    // exists afterwards.
                                    StorageControl.Instance.RemoveImage(oldContent);
                                    if (File.Exists(oldContent.ImagePath))
                                    {
                                        ArtLog.E("Original image is not deleted.");
                                        StorageControl.Instance.DeleteFile(oldContent.ImagePath);
                                    }
                                }
                            }

                            // Raw data is stored only when the server sent some; an empty value
                            // leaves the stored raw data as it was.
                            if (string.IsNullOrEmpty(content.RawData) == false)
                            {
                                DBControl.Instance.SetRawData(RawDataType.Content, content.RawData, content.ContentID);
                            }
                        }
                    }
                    else
                    {
                        // Add New Content Item
                        if (DBControl.Instance.AddContentItem(content, "Content") == true)
                        {
                            // Raw data is saved only when the insert succeeded.
                            if (string.IsNullOrEmpty(content.RawData) == false)
                            {
                                DBControl.Instance.SetRawData(RawDataType.Content, content.RawData, content.ContentID);
                            }
                        }
                        else
                        {
                            ArtLog.E("Fail to add content (id =" + content.ContentID);
                            result = false;
                        }
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // Exceptions are logged and rethrown, so one bad item stops the remaining items
                // and the caller sees the exception rather than false.
                ArtLog.E("error!!! " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// The non-short-circuit &amp; makes the file deletion run even when the database delete
        /// fails; the result is true only if both succeed, and the leading result is always true so
        /// it doesn't change the outcome.
        /// </summary>
        internal bool DeleteContent(Content content, string tableName)
        {
            var result = true;
            return result & DBControl.Instance.DeleteContent(content.ContentID, tableName) & StorageControl.Instance.DeleteContentFile(content);
        }

        /// <summary>
        /// Deletes a store item by ID alone: DataUtil.GetContentPath derives the three file paths
        /// from the ID, those files are deleted, then the row is removed from the Content table.
        /// Only the database result is returned; file deletion results are ignored.
        /// </summary>
        internal bool DeleteArtStoreContent(string contentID)
        {
            // delete media file and image file.
            string filePath;
            string smallThumbnailPath;
            string originalThumbnailPath;
            DataUtil.GetContentPath(contentID, false, out filePath, out smallThumbnailPath, out originalThumbnailPath);
            StorageControl.Instance.DeleteFile(filePath);
            StorageControl.Instance.DeleteFile(smallThumbnailPath);
            StorageControl.Instance.DeleteFile(originalThumbnailPath);

            return DBControl.Instance.DeleteContent(contentID, "Content");
        }

        /// <summary>
        /// Deletes each given user photo, then decides whether the saved fullscreen selection must
        /// be reset. The first failed delete returns false at once, so later items and the
        /// fullscreen check are not processed.
        /// </summary>
        internal bool DeleteMyPhotoContentList(List<Content> contentList)
        {
            SaveFullScreen saveFullScreenInfo;
            string changedContentID = string.Empty;
            string changedCategoryID = string.Empty;
            bool needResetFullscreenInfo = false;

            // The saved info is read once before any deletion, so every comparison below uses the
            // state as it was when the call began.
            bool hasSaveFullScreenInfo = DataFullScreen.Instance.GetSaveFullScreenInfo(out saveFullScreenInfo, out _);

            foreach (Content content in contentList)
            {
                ArtLog.I($"[delete] contentID({content.ContentID}), contentType({content.ContentType})");

                if (!this.DeleteContent(content, "MyPhoto"))
                {
                    ArtLog.E("Fail to delete content id(" + content.ContentID + ")");
                    return false;
                }

                // Each successful deletion refreshes the recent list and broadcasts the deleted ID
                // to mobile before the fullscreen checks.
                Singleton<HomeDataManager>.GetInstance().RequestUpdateFrameRecentContent();
                IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastImageDeleted(content.ContentID));

                if (hasSaveFullScreenInfo == false) continue;
                if (saveFullScreenInfo == null) continue;
                // Slideshow selections are handled after the loop, because whether they must
                // change depends on the category once all deletions are done.
                if (saveFullScreenInfo.IsSlideShowType()) continue;

                // For a single-content selection, deleting the shown item marks a reset for that
                // ID.
                if (content.ContentID == saveFullScreenInfo.Content?.ContentID)
                {
                    ArtLog.I($"Type({saveFullScreenInfo.Type}) ResetFullScreenInfo {content.ContentID}");
                    needResetFullscreenInfo = true;
                    changedContentID = content.ContentID;
                }
            }

            if (hasSaveFullScreenInfo == true
                && saveFullScreenInfo != null
                && saveFullScreenInfo.IsSlideShowType()
                && saveFullScreenInfo.Category != null
                && string.IsNullOrEmpty(saveFullScreenInfo.Category.CategoryID) == false)
            {
                Category category;
                // The category is read after all deletions, so NumOfContent counts only the photos
                // that remain.
                if (DataCategory.Instance.GetCategoryItem(out category, saveFullScreenInfo.Category.CategoryID))
                {
                    // An emptied category resets with its category ID; otherwise a reset happens
                    // only when the shown content is a MyPhoto item among the deleted ones.
                    if (category.NumOfContent == 0)
                    {
                        ArtLog.I($"Type({saveFullScreenInfo.Type}) ResetFullScreenInfo");
                        needResetFullscreenInfo = true;
                        changedCategoryID = saveFullScreenInfo.Category.CategoryID;
                    }
                    else if (saveFullScreenInfo.Content != null
                             && saveFullScreenInfo.Content.IsMyPhotoContentType()
                             && contentList.Exists(x => x.ContentID == saveFullScreenInfo.Content.ContentID))
                    {
                        ArtLog.I("Fullscreen Content(" + saveFullScreenInfo.Content.ContentID + ") is deleted. Change representative content in same category(" + saveFullScreenInfo.Category.CategoryID + ").");
                        needResetFullscreenInfo = true;
                        changedContentID = saveFullScreenInfo.Content.ContentID;
                    }
                }
            }

            ArtLog.E($"+ isNeedResetFullScreen{needResetFullscreenInfo}, {changedCategoryID}, {changedContentID}");
            if (needResetFullscreenInfo)
            {
                // Empty strings are passed for whichever of the two IDs was not set above.
                DataFullScreen.Instance.ResetFullScreenInfo(changedContentID, changedCategoryID);
            }

            return true;
        }


        /// <summary>
        /// Records a fullscreen request. Full, SlideShow, ScreenSetting and Routine become the
        /// saved selection, ContentPreview becomes a separate preview state, and any other type is
        /// ignored.
        /// </summary>
        internal void UpdateSaveFullScreenInfo(RequestFullScreen fullScreenInfo)
        {
            if (fullScreenInfo.Type == RequestFullScreenType.Full ||
                fullScreenInfo.Type == RequestFullScreenType.SlideShow ||
                fullScreenInfo.Type == RequestFullScreenType.ScreenSetting ||
                fullScreenInfo.Type == RequestFullScreenType.Routine)
            {
                // Every accepted type but Routine writes the rollback copy first, so a Routine
                // request leaves the previous rollback state in place.
                if (fullScreenInfo.Type != RequestFullScreenType.Routine)
                {
                    this.UpdateRollbackScreenInfo(fullScreenInfo);
                }

                string strValue = string.Empty;
                // The vconf key is written on every accepted request: the app ID for ambient
                // content, otherwise an empty string that replaces any earlier value.
                bool isAmbientContent = fullScreenInfo.Content?.IsAmbientContentType() ?? false;
                if (isAmbientContent == true)
                {
                    strValue = fullScreenInfo.Content.AppID ?? string.Empty;
                }
                VconfKeyUtil.SetVconfString("db/boot/dyboost/ambient_last_app", strValue);

                // The set time is stored as Unix seconds taken from the local clock.
                long currentTime = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
                SaveFullScreenType type = fullScreenInfo.ConvertType();

                ArtLog.E(string.Format("(requestType:{0} =>saveType:{1} ), CategoryID:{2}, setTime:{3}", fullScreenInfo.Type, type, fullScreenInfo.Category?.CategoryID, currentTime));
                SaveFullScreen beforeInfo;
                bool isPreview;
                // The previous info has to be read before SetFullScreenInfo overwrites it, since
                // the broadcast compares old and new state to decide what to send.
                DataFullScreen.Instance.GetSaveFullScreenInfo(out beforeInfo, out isPreview);
                if (!DataFullScreen.Instance.SetFullScreenInfo(type, fullScreenInfo.Category, fullScreenInfo.Content, currentTime, fullScreenInfo.RotationInfo))
                {
                    ArtLog.E("Fail to SetFullScreenInfo");
                    // On failure the error is reported through the request object and no broadcast
                    // is sent.
                    fullScreenInfo.ErrorType = ErrorDefine.ErrorType.DataSaveFailed;
                    return;
                }

                this.SendBroadcastSlideshowChangedMobile(type, fullScreenInfo.Category, beforeInfo);
                return;
            }

            if (fullScreenInfo.Type == RequestFullScreenType.ContentPreview)
            {
                DataFullScreen.Instance.SetPreviewFullScreenInfo(fullScreenInfo);
                return;
            }
        }

        /// <summary>
        /// Stores the request in the rollback slot with the same type conversion and timestamp as
        /// the saved selection; a failure is reported by setting ErrorType on the request.
        /// </summary>
        public void UpdateRollbackScreenInfo(RequestFullScreen fullScreenInfo)
        {
            long currentTime = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
            SaveFullScreenType type = fullScreenInfo.ConvertType();

            if (!DataFullScreen.Instance.SetRollbackScreenInfo(type, fullScreenInfo.Category, fullScreenInfo.Content, currentTime, fullScreenInfo.RotationInfo))
            {
                ArtLog.E("Fail to SetFullScreenInfo");
                fullScreenInfo.ErrorType = ErrorDefine.ErrorType.DataSaveFailed;
                return;
            }
        }

        /// <summary>
        /// Tells mobile about slideshow changes, on Frame lifestyle devices only. Entering a
        /// slideshow or switching its category sends the category pair and interval, leaving a
        /// slideshow sends off, and anything else sends nothing.
        /// </summary>
        internal void SendBroadcastSlideshowChangedMobile(SaveFullScreenType currentType, Category category, SaveFullScreen previousInfo)
        {
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
            {
                ArtLog.I("no need type!");
                return;
            }

            ArtLog.I($"previousInfo({previousInfo?.Type}),currentType({currentType})");
            if (currentType == SaveFullScreenType.SlideShow)
            {
                if (category == null)
                {
                    ArtLog.E("category is null!");
                    return;
                }
                // Sends when either the category or the type differs from before; a null previous
                // info always counts as different.
                if (previousInfo?.Category?.CategoryID != category.CategoryID
                || previousInfo?.Type != currentType)
                {
                    string categoryID = category.ParentID;
                    string subCategoryId = category.CategoryID;
                    // A category with no subcategory type is sent as itself with an empty
                    // subcategory; otherwise its parent is sent as the category and the category
                    // itself becomes the subcategory.
                    if (category.SubCategoryType == ServerDefine.SubCategoryType.None)
                    {
                        categoryID = category.CategoryID;
                        subCategoryId = string.Empty;
                    }
                    int slideShowInterval;
                    DataFullScreen.Instance.GetSlideShowInterval(out slideShowInterval);
                    // Integer division by 60, e.g. 300 becomes 5 and 90 becomes 1.
                    slideShowInterval = slideShowInterval / 60;

                    ArtLog.I($"categoryID({categoryID}),subCategoryID({subCategoryId}),interval({slideShowInterval})");
                    IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastSlideshowChanged(slideShowInterval.ToString(), categoryID, subCategoryId, currentType.ToString().ToLowerInvariant()));
                }
            }
            else if (previousInfo?.IsSlideShowType() == true)
            {
                // Sent only when the previous selection was a slideshow and the new one is not.
                IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastSlideshowChanged("off", "", "", string.Empty));
            }
        }

        /// <summary>
        /// Drops favorites the user may not currently open: an item is removed when
        /// IsQuavilorCollectionContent is false for it, it needs purchase, and the user is not
        /// subscribed. During auto free trial every item is kept.
        /// </summary>
        private void CheckFavoriteValidataion(ref List<Content> list, string categoryID)
        {
            ArtLog.I("categoryID: " + categoryID);
            if (categoryID != "MY-C0004")
            {
                // Return with out anythings.
                return;
            }

            if (DataAutoFreeTrial.Instance.IsAutoFreeTrialStatus())
            {
                // If account is free trial, bring all of content.
                return;
            }

            bool isSubscribed;
            DataManager.Instance.GetSubscribeStatus(out isSubscribed);

            // IDs are gathered first and removed afterwards because a List can't be changed while
            // it is being enumerated; all entries sharing a collected ID are removed together.
            List<string> removeList = new List<string>();
            foreach (Content content in list)
            {
                ArtLog.I($"ContentID : {content.ContentID} , subscribed: {isSubscribed}");
                if ((!DBControl.Instance.IsQuavilorCollectionContent(content.ContentID) && content.IsNeedPurchase() && !isSubscribed))
                {
                    ArtLog.I("remove ContentID : " + content.ContentID);
                    removeList.Add(content.ContentID);
                }
            }
            list.RemoveAll(x => removeList.Contains(x.ContentID));
        }

        /// <summary>
        /// A missing version on either side counts as unchanged, e.g. "1" to "2" is a change but ""
        /// to "2" is not.
        /// </summary>
        private void CheckVersion(out bool changedVersion, Content oldContent, Content newContent)
        {
            changedVersion = false;
            if (!string.IsNullOrEmpty(newContent.ContentVersion) && !string.IsNullOrEmpty(oldContent.ContentVersion)
                && newContent.ContentVersion != oldContent.ContentVersion)
            {
                changedVersion = true;
            }
        }

        /// <summary>
        /// Ambient counterpart of UpdateContent: existing rows are updated through
        /// UpdateAmbientContentAfterServerSync and new IDs are inserted, without the preinstall,
        /// version and file handling of UpdateContent.
        /// </summary>
        internal bool UpdateAmbientContent(ref List<Content> contentList)
        {
            try
            {
                if (contentList == null || contentList.Count == 0)
                {
                    ArtLog.I("list is null or Count is 0");
                    return false;
                }

                ArtLog.E($"+  contentList.Count({contentList.Count})");

                var result = true;
                List<Content> idChangedContents = new List<Content>();

                foreach (Content content in contentList)
                {
                    // Blocks the calling thread 10 ms per item.
                    Task.Delay(10).Wait();
                    content.Description = DataUtil.ChangeFromDoubleQuotationMarksToCaret(content.Description, false);
                    content.Title = DataUtil.ChangeFromDoubleQuotationMarksToCaret(content.Title, false);
                    content.ArtistName = DataUtil.ChangeFromDoubleQuotationMarksToCaret(content.ArtistName, false);
                    content.BillingTitle = DataUtil.ChangeFromDoubleQuotationMarksToCaret(content.BillingTitle, false);

                    Content oldContent;
                    if (DBControl.Instance.GetContentItem(out oldContent, content.ContentID) == true)
                    {
                        if (DBControl.Instance.UpdateAmbientContentAfterServerSync(oldContent.ContentID, content) == false)
                        {
                            ArtLog.E("Fail to update content (id = " + content.ContentID);
                            result = false;
                        }
                    }
                    else
                    {
                        // An unknown ID for an image or video may be an existing item issued under
                        // a new ID; a stored row with the same SourceStorage and SourceID is
                        // treated as its old copy.
                        if (content.ContentType == ContentDefine.ContentType.StaticImage || content.ContentType == ContentDefine.ContentType.Video)
                        {
                            if (IsContentSourceInfoValid(content))
                            {
                                if (DBControl.Instance.GetContentItemBySourceStorageAndSourceID(out Content oldUpdatedContent, content.SourceStorage, content.SourceID))
                                {
                                    // The old row is kept before its deletion because the
                                    // fullscreen repointing after the loop needs its old ID and
                                    // source fields.
                                    idChangedContents.Add(oldUpdatedContent);

                                    // If id is changed, delete old content in DB.
                                    DBControl.Instance.DeleteContent(oldUpdatedContent.ContentID, "Content");
                                }
                            }
                        }

                        // Add New Content Item
                        if (DBControl.Instance.AddContentItem(content, "Content") == false)
                        {
                            ArtLog.E("Fail to add content (id =" + content.ContentID);
                            result = false;
                        }
                    }
                }

                // Must run after the loop: GetIDUpdatedContent finds the replacement by source
                // fields, which only works once the new row has been added above.
                this.UpdateSaveFullScreenInfoIfContentIDChanged(idChangedContents);
                this.UpdateRollbackScreenInfoIfContentIDChanged(idChangedContents);

                ArtLog.E("-  contentList.Count(" + contentList.Count + ")");
                return result;
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
                // Rethrown as in UpdateContent, so an exception stops the remaining items and
                // skips the fullscreen repointing.
                throw e;
            }
        }

        /// <summary>
        /// When the saved selection points at a replaced ID, it is rewritten with the new content
        /// while keeping its type, category, set time and rotation.
        /// </summary>
        private void UpdateSaveFullScreenInfoIfContentIDChanged(List<Content> contents)
        {
            if (contents == null || !contents.Any())
            {
                ArtLog.E("There is no ID changed content.");
                return;
            }

            DataFullScreen.Instance.GetSaveFullScreenInfo(out var saveFullScreenInfo, out _);
            if (string.IsNullOrEmpty(saveFullScreenInfo?.Content?.ContentID))
            {
                ArtLog.E("Invalid save fullscreen info.");
                return;
            }

            if (GetIDUpdatedContent(out var idUpdatedContent, contents, saveFullScreenInfo.Content.ContentID))
            {
                ArtLog.E("Save updated content info. [" + idUpdatedContent.ContentID + "(" + idUpdatedContent.ContentName + ")]");
                DataFullScreen.Instance.SetFullScreenInfo(saveFullScreenInfo.Type,
                                                          saveFullScreenInfo.Category,
                                                          idUpdatedContent,
                                                          saveFullScreenInfo.SlideShowSetTime,
                                                          saveFullScreenInfo.RotationInfo);
            }
        }

        /// <summary>
        /// Same repointing for the rollback copy, with an added null check on the found content.
        /// </summary>
        private void UpdateRollbackScreenInfoIfContentIDChanged(List<Content> contents)
        {
            if (contents == null || !contents.Any())
            {
                ArtLog.E("There is no ID changed content.");
                return;
            }

            SaveFullScreen rollbackInfo;
            bool isPreview;
            DataFullScreen.Instance.GetRollbackScreenInfo(out rollbackInfo, out isPreview);
            if (string.IsNullOrEmpty(rollbackInfo?.Content?.ContentID))
            {
                ArtLog.E("Invalid rollback screen info.");
                return;
            }

            if (GetIDUpdatedContent(out var idUpdatedContent, contents, rollbackInfo.Content.ContentID) && idUpdatedContent != null)
            {
                ArtLog.E("Save updated content info. [" + idUpdatedContent.ContentID + "(" + idUpdatedContent.ContentName + ")]");
                DataFullScreen.Instance.SetRollbackScreenInfo(rollbackInfo.Type, rollbackInfo.Category, idUpdatedContent, rollbackInfo.SlideShowSetTime, rollbackInfo.RotationInfo);
            }
        }

        /// <summary>
        /// Finds savedContentID among the replaced rows and, if present, looks up the row that now
        /// holds the same SourceStorage and SourceID. A null list gives index -1 and false; an
        /// exception is logged and returns false with idUpdatedContent null.
        /// </summary>
        private bool GetIDUpdatedContent(out Content idUpdatedContent, List<Content> idChangedContents, string savedContentID)
        {
            idUpdatedContent = null;
            try
            {
                int idx = idChangedContents?.FindIndex(x => x.ContentID == savedContentID) ?? -1;
                if (idx < 0)
                {
                    ArtLog.E("saved content id(" + savedContentID + ") hasn't changed.");
                    return false;
                }

                Content content = idChangedContents[idx];
                ArtLog.E("id changed content. Old ID : " + content.ContentID + " , SourceStorage : " + content.SourceStorage + " , SourceID : " + content.SourceID);

                if (IsContentSourceInfoValid(content) == false) return false;
                else return DBControl.Instance.GetContentItemBySourceStorageAndSourceID(out idUpdatedContent, content.SourceStorage, content.SourceID);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Both source fields must be non-blank for a source match to be attempted; null content
        /// also fails.
        /// </summary>
        private bool IsContentSourceInfoValid(Content content)
        {
            if (string.IsNullOrWhiteSpace(content?.SourceStorage)) return false;
            if (string.IsNullOrWhiteSpace(content?.SourceID)) return false;
            return true;
        }

        /// <summary>
        /// Housekeeping pass: removes the store items returned by GetNonExistArtStoreContentList,
        /// then checks that the saved fullscreen selection still exists. Exceptions are logged and
        /// not rethrown.
        /// </summary>
        public void DeleteContent()
        {
            try
            {
                var nonExistartStoreContentList = new List<string>();

                // Delete wrong art store content.
                if (DBControl.Instance.GetNonExistArtStoreContentList(out nonExistartStoreContentList) == true)
                {
                    // Delete non exist art store content which is exist in server.
                    foreach (string content in nonExistartStoreContentList)
                    {
                        ArtLog.E("IsNotExistContentList : " + content);
                        if (Instance.DeleteArtStoreContent(content) == false)
                        {
                            ArtLog.W("Fail to delete content (content id = ", content);
                        }
                        // Waits 20 ms after each deletion.
                        Task.Delay(20).Wait();
                    }
                }

                // Runs after the deletions so it sees their effect on the saved selection.
                Instance.UpdateFullScreenImage();
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
        }

        /// <summary>
        /// Shared instance created once with the class; the methods above reach each other through
        /// it or through this.
        /// </summary>
        public static DataContent Instance { get; } = new DataContent();
    }
}
