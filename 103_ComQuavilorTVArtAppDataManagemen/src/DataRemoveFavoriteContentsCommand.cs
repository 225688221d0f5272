/*
 * Clears the favorite flag for a list of content IDs, but only when the given category is
 * "MY-C0004". For each content it updates the DB, may push the change to the server, and removes
 * the recent-favorite entry. Afterwards, if "MY-C0004" holds no content, it clears that category's
 * recent entry, asks HomeDataManager to refresh frame recent content and sends a DataUpdated
 * event. If the saved full-screen content is one of the removed IDs, it resets that info and
 * invokes the handler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataRemoveFavoriteContentsCommand : CommandBase
    {
        /// <summary>
        /// Holds the caller's list object itself, read only when Execute runs, so any changes made
        /// to that list before then are seen here.
        /// </summary>
        private readonly List<string> contentList;

        private readonly EventHandler handler;
        private Category category;

        public DataRemoveFavoriteContentsCommand(ref List<string> contentList, Category category, EventHandler handler)
        {
            this.contentList = contentList;
            this.category = category;
            this.handler = handler;
        }

        public override void Execute()
        {
            // A null category is logged as an exception and nothing is changed; the handler is not
            // invoked.
            if(this.category == null)
            {
                ArtLog.Exception(new Exception("category is null"));
                return;
            }

            string categoryId = this.category.CategoryID;
            string subCategoryId = null;
            ArtLog.I(this.category.CategoryID + ", " + this.category.CategoryType);

            // Any other category makes the command a silent no-op, and State is left as it was.
            if(this.category.CategoryID != "MY-C0004")
            {
                return;
            }

            foreach(string content in this.contentList)
            {
                // State keeps only the result of the last SetFavoriteContent call, so an earlier
                // failure is overwritten by a later success; with an empty list State is
                // untouched.
                State = DBControl.Instance.SetFavoriteContent(content, false);
                ArtLog.I($"favorite : {false}, contentID : {content}, categoryID : {categoryId}, subCategoryID : {subCategoryId}");

                // The server update happens only when SSO is logged in and the China service is
                // not supported. The request is started without being awaited.
                if(SSOControl.Instance.IsSSOLoginStatus() && !SystemInfoUtil.IsSupportedArtAppChinaService)
                {
                    ServerPutFavorite serverPutFavorite = new ServerPutFavorite(false, content, categoryId, subCategoryId);
                    serverPutFavorite.RequestSyncServerDataAsync(false);
                }

                //Delete Recent Favorite item
                DataRecent.Instance.DeleteRecentFavoriteItem(content);
            }

            int recentCount;
            // The recent cleanup and UI event happen only when the count query succeeds and
            // reports zero items left in "MY-C0004".
            if(DBControl.Instance.GetContentCountOfCategory(out recentCount, "MY-C0004") && recentCount == 0)
            {
                //Change Recent Categroy Thumbnail
                DataRecent.Instance.DeleteRecentItemByCategoryID("MY-C0004");

                Singleton<Com.Quavilor.TV.ArtApp.DataManagement.HomeDataManager>.GetInstance().RequestUpdateFrameRecentContent();

                DataEventMessage message = new DataEventMessage();
                message.AddItem("mode", DataUpdatedMode.UpdateList);
                message.AddItem("categoryid", "MY-C0004");
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, message), DataManager.GetMainContext());
            }

            bool hasLastContentInfo;
            SaveFullScreen latestInfo;

            // Exists matches the saved full-screen content ID against the removed IDs. For
            // example, removing ["A","B"] while "B" is saved from "MY-C0004" resets that info and
            // calls the handler with null event args.
            if(DataFullScreen.Instance.GetSaveFullScreenInfo(out latestInfo, out hasLastContentInfo) &&
                latestInfo != null && latestInfo.Category?.CategoryID == "MY-C0004" && latestInfo.Content != null
                && this.contentList.Exists(x => x == latestInfo.Content.ContentID))
            {
                ArtLog.I("Delete recent favorite fullscreen ContentID(" + latestInfo.Content.ContentID + ")");
                DataFullScreen.Instance.ResetFullScreenInfo(latestInfo.Content.ContentID, null);
                this.handler?.Invoke(this, null);
            }
        }

        public override string ToString()
        {
            return "DataRemoveFavoriteContentsCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
