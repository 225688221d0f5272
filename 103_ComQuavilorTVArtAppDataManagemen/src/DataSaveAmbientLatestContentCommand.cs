/*
 * Stores a full-screen request as the latest ambient content. The constructor wraps the argument
 * in a new RequestFullScreen, and Execute validates it. If the request has no category, a default
 * one is filled in, and if the content has no app ID, one is supplied. The result is then written
 * through DataAPI.UpdateFullScreenInfo.
 */
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataSaveAmbientLatestContentCommand : CommandBase
    {
        private RequestFullScreen artRequestFullScreen;

        public DataSaveAmbientLatestContentCommand(RequestFullScreen artRequestFullScreen)
        {
            // Because a new RequestFullScreen is built here, the Category assignment in Execute
            // lands on this command's own instance rather than on the caller's object.
            this.artRequestFullScreen = new RequestFullScreen(artRequestFullScreen);
        }

        public override void Execute()
        {
            // A null request, null Content or empty ContentID ends the command with only a log
            // entry.
            if (string.IsNullOrEmpty(artRequestFullScreen?.Content?.ContentID))
            {
                ArtLog.E("##### Invalid ArtRequestFullScreen #####");
                return;
            }

            ArtLog.C("[Start] Save ambient latest content info. [" + artRequestFullScreen.Content.ContentName + "(" + artRequestFullScreen.Content.ContentID + ")]");

            // If no default category is found for the content ID, Category stays null and the save
            // still proceeds.
            if (artRequestFullScreen.Category == null)
            {
                Category category;
                if (DataCategory.Instance.GetDefaultCategory(out category, artRequestFullScreen.Content.ContentID, false))
                {
                    artRequestFullScreen.Category = category;
                }
            }

            //set photo wallpaper appinfo internally
            if (string.IsNullOrWhiteSpace(artRequestFullScreen.Content.AppID))
            {
                // Static images and videos get a fixed app ID. Other content types look the ID up
                // in the app DB by content ID, and a failed lookup is only logged, leaving AppID
                // as it was.
                if (artRequestFullScreen.Content.ContentType == ContentDefine.ContentType.StaticImage || artRequestFullScreen.Content.ContentType == ContentDefine.ContentType.Video)
                {
                    artRequestFullScreen.Content.AppID = "com.quavilor.tv.contentimageapp";
                }
                else
                {
                    try
                    {
                        artRequestFullScreen.Content.AppID = DataUtil.AppDBInstance.GetAppId(artRequestFullScreen.Content.ContentID);
                    }
                    catch (Exception e)
                    {
                        ArtLog.I(e.Message);
                    }
                }
            }

            DataAPI.UpdateFullScreenInfo(artRequestFullScreen, true);

            ArtLog.C("[End] Save ambient latest content info. [" + artRequestFullScreen.Content.ContentName + "(" + artRequestFullScreen.Content.ContentID + ")]");
        }

        public override string ToString()
        {
            return $"{nameof(DataSaveAmbientLatestContentCommand)}, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
