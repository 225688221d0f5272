/*
 * Manages the recently-set content list. It reads entries by ID and deletes them by ID list,
 * category or content through DBControl or a DataManager command. It records a new entry when
 * content is requested full screen. After a successful record it raises a DataUpdated event for
 * the recent category, asks the frame home data to refresh on frame devices, and broadcasts the
 * change to mobile. It also picks the default recent content ID from a lifestyle capability check.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataRecent
    {
        public static DataRecent Instance { get; } = new DataRecent();

        internal bool GetRecentItemByID(out Recent recent, string ID)
        {
            return DBControl.Instance.GetRecentItemByID(out recent, ID);
        }

        /// <summary>
        /// Deletion by ID list goes through DataManager as a command rather than directly to
        /// DBControl. The result is what RequestCommand returns.
        /// </summary>
        internal bool DeleteRecentItems(List<string> deletedIDList)
        {
            return DataManager.Instance.RequestCommand(new DataDeleteRecentContentCommand(deletedIDList));
        }

        internal bool DeleteRecentItemByCategoryID(string categoryID)
        {
            // Null or empty category IDs are refused before they reach the database.
            if (string.IsNullOrEmpty(categoryID))
            {
                return false;
            }

            return DBControl.Instance.DeleteRecentItemByCategoryID(categoryID);
        }

        internal bool DeleteRecentItemByContentID(string contentID)
        {
            // Null or empty content IDs are refused before they reach the database.
            if (string.IsNullOrEmpty(contentID))
            {
                return false;
            }

            return DBControl.Instance.DeleteRecentItemByContentID(contentID);
        }

        internal bool DeleteRecentFavoriteItem(string contentID)
        {
            return DBControl.Instance.DeleteRecentFavoriteItem(contentID);
        }

        internal void UpdateRecent(RequestFullScreen fullScreenInfo)
        {
            ArtLog.E($"Update recent Content : {fullScreenInfo.Type}");

            // Only full, slideshow and routine requests are recorded, and other request types
            // leave the recent list untouched.
            if (fullScreenInfo.Type == RequestFullScreenType.Full || fullScreenInfo.Type == RequestFullScreenType.SlideShow || fullScreenInfo.Type == RequestFullScreenType.Routine)
            {
                // Records only when the saved fullscreen info is read successfully and one of
                // these holds: nothing is saved, the request is a routine, or the saved category
                // isn't My Photos. For example, a Full request while the saved category is My
                // Photos is not recorded.
                if (DataFullScreen.Instance.GetSaveFullScreenInfo(out SaveFullScreen saveFullScreen, out bool isRoutine) && (saveFullScreen == null || fullScreenInfo.Type == RequestFullScreenType.Routine || saveFullScreen?.Category?.CategoryID != ContentDefine.CategoryID.MyPhotos))
                {
                    string categoryID = fullScreenInfo.Category?.CategoryID;
                    ArtLog.E("affiliatedID : " + categoryID);

                    // The request type's numeric value is stored with the entry. On failure the
                    // error is written back into the request, and no event or broadcast is sent.
                    if (!DBControl.Instance.UpdateRecentContent(fullScreenInfo.Content?.ContentID, categoryID, (int)fullScreenInfo.Type))
                    {
                        ArtLog.I("Fail to update recent database");
                        fullScreenInfo.ErrorType = ErrorDefine.ErrorType.DataBaseExecuteFailed;
                    }
                    else
                    {
                        DataEventMessage message = new DataEventMessage();
                        message.AddItem(LaunchDefine.Mode, DataUpdatedMode.UpdateList);
                        message.AddItem(LaunchDefine.CategoryID, ContentDefine.CategoryID.Recent);
                        DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, message), DataManager.GetMainContext());

                        // Only frame lifestyle devices refresh the home frame's recent content.
                        if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
                        {
                            Tizen.TV.Service.CoBA.Common.Singleton<HomeDataManager>.GetInstance().RequestUpdateFrameRecentContent();
                        }

                        IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastRecentlySetUpdated());
                    }
                }
            }
        }

        public string GetDefaultRecentContentID()
        {
            return LifestyleCapability.Instance.IsDisneyCollaborationSupported() ? DataFullScreen.DisneyDefaultFullScreenContentID : DataFullScreen.DefaultFullScreenContentID;
        }
    }
}
