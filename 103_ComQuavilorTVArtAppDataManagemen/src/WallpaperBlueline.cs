/*
 * Manages a single downloaded user background, where the files on disk are the record of which
 * image is current. Download asks a service for the image's original URL and queues it with
 * DownloadManager. OnDownload picks up the matching completion, deletes other full-size files,
 * makes a 320×320 thumbnail and checks the folders with Arrange. Only then does it write the image
 * into the content database and save its type. Arrange requires exactly one full-size file with a
 * matching thumbnail, and otherwise wipes both folders and the database entries. GetList and
 * GetWallpaperByID expose that one image, or nothing, as a Wallpaper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;


namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class WallpaperBlueline : IWallpaperImage
    {
        /// <summary>
        /// ID of the image last passed to Download; OnDownload ignores completions for any other
        /// ID.
        /// </summary>
        private string bluelineId;

        /// <summary>
        /// Type passed to Download; it is saved to the ArtBluelineType preference only after a
        /// successful download.
        /// </summary>
        private string bluelineType;

        /// <summary>
        /// Holds one callback: each Download call replaces it, and OnDownload invokes it with the
        /// outcome.
        /// </summary>
        private event EventHandler<bool> bluelineDownloaded;

        public WallpaperBlueline()
        {
            ArtLog.E("constructor");
        }

        /// <summary>
        /// Deletes both image folders recursively and recreates them empty; database entries are
        /// left for the caller to remove.
        /// </summary>
        public void ResetAll()
        {
            ArtLog.E("Reset WallpaperBlueline");

            if (Directory.Exists(WallpaperUtil.BluelineFullsizeDirectoryPath))
            {
                Directory.Delete(WallpaperUtil.BluelineFullsizeDirectoryPath, true);
            }

            if (Directory.Exists(WallpaperUtil.BluelineThumbnailDirectoryPath))
            {
                Directory.Delete(WallpaperUtil.BluelineThumbnailDirectoryPath, true);
            }

            CreateDir();
        }

        /// <summary>
        /// GetList holds at most one entry, so this succeeds only for the ID of the image currently
        /// on disk and throws for any other ID.
        /// </summary>
        public Wallpaper GetWallpaperByID(string id)
        {
            foreach (Wallpaper wp in GetList())
            {
                if (id == wp.ID)
                {
                    ArtLog.E("[WallpaperBlueline] Found " + id);
                    return wp;
                }
            }

            throw new Exception("[WallpaperBlueline] cannot find " + id);
        }

        /// <summary>
        /// Returns an empty list instead of throwing when no valid image exists; by then Arrange
        /// may already have reset the folders.
        /// </summary>
        public List<Wallpaper> GetList()
        {
            List<Wallpaper> ret = new List<Wallpaper>();
            try
            {
                ret.Add(GetCurrentWallpaper());
            }
            catch(Exception ex)
            {
                ArtLog.I(ex.Message);
            }

            return ret;
        }

        private Wallpaper GetCurrentWallpaper()
        {
            string bluelineID;
            if(!Arrange(out bluelineID))
            {
                throw new Exception("There is no Blueline image.");
            }

            // Each path is the folder path plus the ID plus .jpg, so ID 1234 gives .../1234.jpg in
            // each folder; the thumbnail serves as both the normal and the focused image.
            string fullPath = WallpaperUtil.BluelineFullsizeDirectoryPath + bluelineID + ".jpg";
            string thumbnailPath = WallpaperUtil.BluelineThumbnailDirectoryPath + bluelineID + ".jpg";

            string blType; 
            // Falls back to "basic" when no type has been saved yet.
            if (!PreferenceUtil.GetPreference("ArtBluelineType", out blType))
            {
                blType = "basic";
            }

            Wallpaper bluelineWP = new Wallpaper(bluelineID, "TV_SID_AMBIENT_MY_BACKGROUND", WallpaperTypes.WallpaperBlueline, blType, fullPath, thumbnailPath, thumbnailPath);
            ArtLog.I("[WallpaperBlueline] current blueline :  " + bluelineID + " , full path : " + fullPath);

            return bluelineWP;
        }

        public async Task Download(string id, string type, EventHandler<bool> handler)
        {
            string downloadUrl = null;
            try
            {
                // Any failure while getting or parsing the URL reports false to the handler at
                // once, and nothing is queued.
                string jsonString = await WallpaperUtil.GetBLImageDownloadUrlJson(id).ConfigureAwait(false);
                ArtLog.I("[WallpaperBlueline] Response json : " + jsonString);

                downloadUrl = WallpaperUtil.ParseBLImageDownloadUrlJson(jsonString, "original");
                ArtLog.I("[WallpaperBlueline] Download URL : " + downloadUrl);
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.Message);
                handler?.Invoke(this, false);
                return;
            }


            // Removing the handler before adding it keeps a single subscription when Download is
            // called again before an earlier download finishes.
            DownloadManager.Instance.DownloadEventHandler -= OnDownload;
            DownloadManager.Instance.DownloadEventHandler += OnDownload;
            bluelineId = id;
            bluelineType = type;

            string downloadFullPath = WallpaperUtil.BluelineFullsizeDirectoryPath + id + ".jpg";
            DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(
                id, downloadUrl, downloadFullPath, DownloadManager.ImageType.Original, false));

            bluelineDownloaded = handler;
        }

        /// <summary>
        /// With no ID, the current image on disk is used, and if none is valid nothing changes.
        /// Existing entries are deleted before the category check, so a missing category leaves the
        /// database with no background entry.
        /// </summary>
        public void SetBluelineContentToDB(string id = null, string fullPath = null, string thumbPath = null)
        {
            ArtLog.E(" SetBluelineContentToDB ");

            if (id == null)
            {
                ArtLog.E(" ID is NULL!! TRY to GET CURRENT BL IMAGE");

                try
                {
                    id = GetCurrentWallpaper().ID;
                }
                catch(Exception ex)
                {
                    ArtLog.I(ex.Message);
                    return;
                }

                if(id == null)
                {
                    ArtLog.E(" ID IS NULL. FAIL to update blcontent db");
                    return;
                }
            }

            // Deletes every userdefinedbg entry first, so the database holds only the image being
            // added.
            RemoveBluelineContentFromDB();
            ArtLog.E(" remove done ");

            Category musicCategory;
            if (!DBControl.Instance.GetCategoryByTag(out musicCategory, "quavilorbackgrounds"))
            {
                return;
            }

            id = id ?? bluelineId;
            fullPath = fullPath ?? (WallpaperUtil.BluelineFullsizeDirectoryPath + id + ".jpg");
            thumbPath = thumbPath ?? (WallpaperUtil.BluelineThumbnailDirectoryPath + id + ".jpg");

            ArtLog.E(" ID : " + id);

            Content content = new Content();
            content.ContentID = id;
            content.ImagePath = fullPath;
            content.SmallThumbnailPath = thumbPath;
            content.LargeThumbnailPath = thumbPath;
            // Order 0 in both the content and its list entry places it first in the category.
            content.Order = "0";
            content.Title = "TV_SID_AMBIENT_MY_BACKGROUND";
            content.ContentType = ContentDefine.ContentType.StaticImage;
            content.AppID = "com.quavilor.tv.contentimageapp";
            content.Attribute = new List<string> { "userdefinedbg" };
            content.UseWallPaper = false;
            content.UseFrame = true;
            content.UseNetwork = false;
            content.UseVideo = true; // default true
            content.RootAttribute = new List<string> { "quavilorbackgrounds" };

            ContentList contentList = new ContentList();
            contentList.CategoryID = musicCategory.CategoryID;
            contentList.ParentID = musicCategory.CategoryID;
            contentList.ContentID = id;
            contentList.ContentOrder = 0;

            DBControl.Instance.AddContentItem(content, "Content");
            DBControl.Instance.AddContentListItem(contentList);

            // Asks the home data to resync so the new entry is picked up.
            Singleton<HomeDataManager>.GetInstance().RequestSyncAmbientHomeData(false, null);
        }

        /// <summary>
        /// DownloadManager raises this for every download. Only the Original image for the
        /// requested ID is handled, and the handler then unsubscribes so later downloads no longer
        /// reach it.
        /// </summary>
        private void OnDownload(object sender, DownloadManager.DownloadEventHandlerArgs e)
        {
            ArtLog.E(string.Format("[WallpaperBlueline] Request id : {0}, Downloaded id : {1}, result : {2}, DownloadedType : {3}",
                this.bluelineId, e.DownloadedContentID, e.Result, e.DownloadedType));

            if (this.bluelineId != e.DownloadedContentID || e.DownloadedType != DownloadManager.ImageType.Original)
            {
                return;
            }

            DownloadManager.Instance.DownloadEventHandler -= OnDownload;

            bool result = false;
            if (e.Result)
            {
                string id = e.DownloadedContentID;

                // remove older file
                if (Directory.Exists(WallpaperUtil.BluelineFullsizeDirectoryPath))
                {
                    // Clears out previous images so that Arrange finds only the new one; any file
                    // whose name without extension differs from the ID is deleted.
                    foreach (string file in Directory.GetFiles(WallpaperUtil.BluelineFullsizeDirectoryPath))
                    {
                        string fileID = Path.GetFileNameWithoutExtension(file);
                        if(fileID != id)
                        {
                            ArtLog.E("[WallpaperBlueline] remove old!!! : " + file);
                            File.Delete(file);
                        }
                    }
                }

                string downloadedMainPath = WallpaperUtil.BluelineFullsizeDirectoryPath + id + ".jpg";
                string thumbnailPath = WallpaperUtil.BluelineThumbnailDirectoryPath + id + ".jpg";

                if (!File.Exists(downloadedMainPath))
                {
                    ArtLog.E("Full size file dosen't exsit : " + downloadedMainPath);
                }
                else
                {
                    // The thumbnail has to exist before Arrange runs, because Arrange resets
                    // everything when the thumbnail folder has no file with the same ID.
                    ImageProcessing.Instance.Resize(downloadedMainPath,
                        thumbnailPath, 320, 320, false);
                    result = Arrange(out var _);
                }

                // The database and preference are updated only when the file exists and Arrange
                // accepted the folders; otherwise the handler receives false.
                if (result)
                {
                    SetBluelineContentToDB(id, downloadedMainPath, thumbnailPath);
                    PreferenceUtil.SetPreference("ArtBluelineType", this.bluelineType);
                }
            }

            ArtLog.E(string.Format("Invoke DowmloadCompleteHandler. result : {0}", result));
            this.bluelineDownloaded?.Invoke(this, result);
        }

        private void CreateDir()
        {
            string bluelineFullsize = WallpaperUtil.BluelineFullsizeDirectoryPath;
            string bluelineThumbnail = WallpaperUtil.BluelineThumbnailDirectoryPath;

            Directory.CreateDirectory(bluelineFullsize);
            Directory.CreateDirectory(bluelineThumbnail);
        }

        // return : file name, such as 1234.jpg -> 1234
        private bool Arrange(out string bluelineID)
        {
            bluelineID = null;

            if (Directory.Exists(WallpaperUtil.BluelineFullsizeDirectoryPath))
            {
                int cnt = 0;

                // After the loop, bluelineID holds the last file's name, which is the only one
                // when cnt is 1. A missing or empty folder leaves it null, which returns false
                // below.
                foreach (string file in Directory.GetFiles(WallpaperUtil.BluelineFullsizeDirectoryPath))
                {
                    bluelineID = Path.GetFileNameWithoutExtension(file);
                    cnt++;
                }

                // Two or more files, such as 1234.jpg and 5678.jpg, count as invalid: both folders
                // are wiped and the database entries are removed.
                if (cnt > 1)
                {
                    ArtLog.E("[WallpaperBlueline] invalid! more than 1");
                    ResetAll();
                    RemoveBluelineContentFromDB();
                    return false;
                }
            }

            if(bluelineID == null)
            {
                ArtLog.I("[WallpaperBlueline] There is no blueline image.");
                return false;
            }

            ArtLog.I("[WallpaperBlueline] fullsize image : " + bluelineID);

            if (Directory.Exists(WallpaperUtil.BluelineThumbnailDirectoryPath))
            {
                int cnt = 0;
                // Thumbnails whose name differs from the ID are deleted, and at least one must
                // match or everything is reset. If the thumbnail folder does not exist, this check
                // is skipped and true is returned.
                foreach (string file in Directory.GetFiles(WallpaperUtil.BluelineThumbnailDirectoryPath))
                {
                    if (Path.GetFileNameWithoutExtension(file) == bluelineID)
                    {
                        cnt++;
                    }
                    else
                    {
                        ArtLog.E("[WallpaperBlueline] remove because not mine : " + file);
                        File.Delete(file);
                    }
                }

                if (cnt == 0)
                {
                    ArtLog.E("[WallpaperBlueline] There is no thumbanil. Reset all !!!");
                    ResetAll();
                    RemoveBluelineContentFromDB();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes every content carrying the userdefinedbg attribute; if the lookup reports
        /// failure, nothing is deleted.
        /// </summary>
        private void RemoveBluelineContentFromDB()
        {
            List<Content> contents;

            if (DBControl.Instance.GetContentsByAttribute(out contents, "userdefinedbg"))
            {
                if (contents.Any())
                {
                    foreach (Content content in contents)
                    {
                        DBControl.Instance.DeleteContent(content.ContentID, "Content");
                    }
                }
            }
        }

    }
}
