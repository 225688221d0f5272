/*
 * Sets or clears the favorite flag of one content item and spreads the change. It updates the DB
 * and, when clearing, drops the recent-favorite entry. If the saved full-screen info shows this
 * content, it is kept in step. It then sends a DataUpdated event to the UI, may push the change to
 * the server with resolved category IDs, broadcasts it through the IoT server, and asks
 * HomeDataManager to refresh ambient favorites. Any exception is logged and skips the remaining
 * steps.
 */
using System;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataSetFavoriteContentCommand : CommandBase
    {
        private readonly bool favorite;
        private readonly string contentID;
        /// <summary>
        /// Optional; when null, any server request carries an empty category ID and an empty
        /// sub-category ID.
        /// </summary>
        private Category category;

        public DataSetFavoriteContentCommand(bool favorite, string contentID, Category category = null)
        {
            this.contentID = contentID;
            this.favorite = favorite;
            this.category = category;
        }

        public override void Execute()
        {
            try
            {
                // State reflects only this DB update; none of the later steps change it.
                State = DBControl.Instance.SetFavoriteContent(contentID, favorite);

                if (!favorite)
                {
                    DataRecent.Instance.DeleteRecentFavoriteItem(contentID);
                }

                SaveFullScreen lastContentInfo;
                bool exist;
                DataFullScreen.Instance.GetValidFullScreenInfo(out lastContentInfo, out exist);
                // The full-screen info is touched only when it shows this same content ID.
                if(lastContentInfo != null && lastContentInfo.Content != null && lastContentInfo.Content.ContentID == contentID)
                {
                    //It can not change value directly, need to upadte to db.
                    ArtLog.E(" Latest Content : " + lastContentInfo.Content.ContentID);
                    lastContentInfo.Content.Favorite = favorite;
                    // All other saved fields are passed back unchanged, so only Favorite differs
                    // in what is written.
                    DataFullScreen.Instance.SetFullScreenInfo(lastContentInfo.Type, lastContentInfo.Category, lastContentInfo.Content, lastContentInfo.SlideShowSetTime, lastContentInfo.RotationInfo);

                    if(!favorite)
                    {
                        // When clearing a favorite that was shown from "MY-C0004", the saved
                        // full-screen info is reset right after being rewritten above.
                        if(lastContentInfo.Category?.CategoryID == "MY-C0004")
                        {
                            ArtLog.I("Delete recent favorite fullscreen ContentID(" + lastContentInfo.Content.ContentID + ")");
                            DataFullScreen.Instance.ResetFullScreenInfo(lastContentInfo.Content.ContentID, null);
                        }
                    }
                }

                // The UI event goes out before any server request is started.
                SendEventToUI();

                string categoryId = category != null ? category.CategoryID : "";
                string subCategoryId = string.Empty;
                string subLinkId = string.Empty;

                if(category != null)
                {
                    // With a category, all three IDs come from GetCategoryAndSubCategoryID and
                    // replace the defaults above.
                    DataCategory.Instance.GetCategoryAndSubCategoryID(out categoryId, out subCategoryId, out subLinkId, category);
                }

                ArtLog.I($"favorite({favorite}), contentID({contentID}), categoryID({categoryId}), subCategoryID({subCategoryId}), subLinkID({subLinkId})");

                // A non-empty sub-link ID takes the sub-category's place; for example,
                // sub-category "S1" with sub-link "L1" sends "L1".
                subCategoryId = string.IsNullOrEmpty(subLinkId) ? subCategoryId : subLinkId;

                // The server update happens only when SSO is logged in and the China service is
                // not supported; the task is not awaited.
                if(SSOControl.Instance.IsSSOLoginStatus() && !SystemInfoUtil.IsSupportedArtAppChinaService)
                {
                    ServerPutFavorite serverPutFavorite = new ServerPutFavorite(favorite, contentID, categoryId, subCategoryId);
                    serverPutFavorite.RequestSyncServerDataAsync(false);
                }
                // The broadcast value is "on" when favorited and "off" otherwise.
                IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastFavoriteChanged(contentID, (favorite) ? "on" : "off"));

                Singleton<HomeDataManager>.GetInstance().RequestUpdateAmbientFavoriteContent();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public override string ToString()
        {
            return "DataSetFavoriteContentCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }

        private void SendEventToUI()
        {
            // Keys sent on the main context: mode UpdateList, categoryID "MY-C0004", this content
            // ID and the new favorite value.
            DataEventMessage message = new DataEventMessage();
            message.AddItem("mode", DataUpdatedMode.UpdateList);
            message.AddItem("categoryID", "MY-C0004");
            message.AddItem("contentID", this.contentID);
            message.AddItem("favorite", this.favorite);

            ArtLog.I("SendEvent [DataUpdated][UpdateList]");
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, message), DataManager.GetMainContext());
        }
    }
}
