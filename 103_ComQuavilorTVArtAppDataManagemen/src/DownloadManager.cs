/*
 * Wraps an FSDownloadManager in a process-wide singleton that downloads content images and
 * thumbnails into cached directories. The private constructor creates the target directories,
 * initialises the library with a lazily built FSInit and subscribes this object as its global
 * handler. Callers describe a download with a DownloadInfo. RequestDownload turns it into an FSUrl
 * keyed "id#ImageType", with a category directory, a size cap and a priority. Completion comes
 * back through OnDownloadComponet, which splits the key back into ID and type and raises
 * DownloadEventHandler. CheckDownloaded and GetDownloadedPath ask the library's cache where a
 * URL's file lives.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public sealed class DownloadManager : IFSGlobalHandler
    {
        #region inner class
        /// <summary>
        /// Plain request description with public fields. RequestDownload rejects it unless Id,
        /// DownloadUrl, FilePath and UrlKey are all non-empty.
        /// </summary>
        public class DownloadInfo
        {
            public string Id;

            public string DownloadUrl;
            public string FilePath;

            public ImageType DownloadImageType;
            public bool Urgent;

            /// <summary>
            /// Per-URL size cap in bytes. Zero means unset, and RequestDownload then leaves the
            /// FSUrl's own cap alone.
            /// </summary>
            public int FileSize;

            /// <summary>
            /// Built as "contentID#TypeName", for example "3201712015375#Large".
            /// GetImageInfoFromKey splits it back apart when the download completes.
            /// </summary>
            public string UrlKey;

            /// <summary>
            /// Raw-field constructor. It does not set FileSize, so it stays 0 and no per-URL cap is
            /// applied.
            /// </summary>
            public DownloadInfo(string id, string downloadUrl, string filePath, ImageType downloadImageType,
                bool urgent = false)
            {
                Id = id;
                DownloadUrl = downloadUrl;
                FilePath = filePath;
                DownloadImageType = downloadImageType;
                Urgent = urgent;
                UrlKey = GetUrlKey(id, downloadImageType);
            }

            /// <summary>
            /// Chooses the URL, target path and size cap from the content according to the image
            /// type. Original takes its size from content.FileSize, and a parse failure is only
            /// logged. Large and Small get fixed caps. Any other type, such as CategoryLogo,
            /// throws.
            /// </summary>
            public DownloadInfo(Content content, ImageType downloadImageType,
                bool urgent = false)
            {
                Id = content.ContentID;
                DownloadImageType = downloadImageType;

                if (DownloadImageType == ImageType.Original)
                {
                    DownloadUrl = content.Url;
                    FilePath = content.ImagePath;
                    if (!NumericUtil.TryParse(content.FileSize, out FileSize))
                        ArtLog.E("Failed to parse filesize : " + content.ContentID);
                }
                else if (DownloadImageType == ImageType.Large)
                {
                    DownloadUrl = content.LargeThumbnailUrl;
                    FilePath = content.LargeThumbnailPath;
                    FileSize = MaxFileSizeImageTypeLarge;
                }
                else if (DownloadImageType == ImageType.Small)
                {
                    DownloadUrl = content.SmallThumbnailUrl;
                    FilePath = content.SmallThumbnailPath;
                    FileSize = MaxFileSizeImageTypeSmall;
                }
                else
                    throw new Exception($"Not supported image type {downloadImageType}");

                Urgent = urgent;
                UrlKey = GetUrlKey(content.ContentID, DownloadImageType);
            }
            

            /// <summary>
            /// Always uses the related item's small thumbnail URL and path, whatever type is
            /// passed. The key still embeds the passed type, so the completion event reports that
            /// type.
            /// </summary>
            public DownloadInfo(RelatedInfo relatedInfo, ImageType downloadImageType, bool urgent = false)
            {
                Id = relatedInfo.ID;
                DownloadImageType = downloadImageType;

                // related is only  small 
                DownloadUrl = relatedInfo.ThumbnailURL;
                FilePath = relatedInfo.ThumbnailPath;
                FileSize = MaxFileSizeImageTypeSmall;
                Urgent = urgent;
                UrlKey = GetUrlKey(relatedInfo.ID, downloadImageType);
            }

            private string GetUrlKey(string contentID, ImageType imageType)
            {
                // For example, ID "abc" with ImageType.Small gives "abc#Small". An ID that itself
                // contains '#' would break the split in GetImageInfoFromKey.
                return contentID + "#" + imageType.ToString();
            }
        }

        public class DownloadEventHandlerArgs : EventArgs
        {
            public string DownloadedContentID { get; }
            public ImageType DownloadedType { get; }
            public bool Result { get; }

            public DownloadEventHandlerArgs(string contentID, ImageType type, bool result)
            {
                DownloadedContentID = contentID;
                DownloadedType = type;
                Result = result;
            }
        }
        #endregion

        #region public interface
        /// <summary>
        /// The static initialiser runs the private constructor on first access, so directory
        /// creation and library initialisation happen then.
        /// </summary>
        public static DownloadManager Instance { get; } = new DownloadManager();

        /// <summary>
        /// Raised once for each completed download that the library reports to OnDownloadComponet,
        /// with the ID and type recovered from the key.
        /// </summary>
        public event EventHandler<DownloadEventHandlerArgs> DownloadEventHandler;
        #endregion 

        #region field
        /// <summary>
        /// 2 MiB, which is 2,097,152 bytes, the cap for large thumbnails.
        /// </summary>
        private const int MaxFileSizeImageTypeLarge = (2 * 1024 * 1024);
        /// <summary>
        /// 700 KiB, which is 716,800 bytes, the cap for small and related thumbnails.
        /// </summary>
        private const int MaxFileSizeImageTypeSmall = (700 * 1024);

        private FSDownloadManager.FSInit fsInit = null;
        private FSDownloadManager downloadManager = null;

        private const int downloadManagerMaxThread = 2;
        private const int downloadManagerMaxFileSize = (10 * 1024 * 1024);      // DownloadManager 한 URL 당 최대 파일 사이즈
        /// <summary>
        /// The overall cache budget equals the thumbnail storage allotment. It is the same value
        /// given to the thumbnail category in GetFSInit.
        /// </summary>
        private readonly int downloadManagerMaxSize = (int)StorageDefine.GetMemory(StorageTypes.ArtStoreThumbnail);                 // DownloadManager Cache 사이즈

        #endregion

        #region constructor
        private DownloadManager()
        {
            ArtLog.E("constructor");
            // The directories are created before FSDownloadManager.Initialize, which receives
            // these paths as its image path and category keys.
            StorageControl.Instance.CreateDirectory(Config.Path.DownloadContentDirectory);
            StorageControl.Instance.CreateDirectory(Config.Path.DownloadThumbnailContentDirectory);
            StorageControl.Instance.CreateDirectory(Config.Path.RecoveredPreinstallDirectory);

            FSDownloadManager.Initialize(GetFSInit());

            if (downloadManager == null)
                downloadManager = new FSDownloadManager();
            downloadManager.SubscribeHandler(this);
        }

        /// <summary>
        /// Builds the FSInit once and caches it, so ClearCache reinitialises with identical
        /// settings. Each category directory gets its own size budget. PreserveSize is 200 MiB,
        /// which is 209,715,200 bytes.
        /// </summary>
        private FSDownloadManager.FSInit GetFSInit()
        {
            if (fsInit == null)
                fsInit = new FSDownloadManager.FSInit
                {
                    ImagePath =Config.Path.DownloadThumbnailContentDirectory,
                    DownloadableMax = downloadManagerMaxThread,
                    MaxSize = downloadManagerMaxSize,               
                    MaxFileSize = downloadManagerMaxFileSize,
                    CategoryList = new Dictionary<string, int>()
                    {
                        { Config.Path.DownloadContentDirectory, (int)StorageDefine.GetMemory(StorageTypes.ArtStore)},
                        { Config.Path.DownloadThumbnailContentDirectory, (int)StorageDefine.GetMemory(StorageTypes.ArtStoreThumbnail)},
                    },
                    PreserveSize = 200 * 1024 * 1024
                };

            return fsInit;
        }
        #endregion

        /// <summary>
        /// Returns the library category for a type: the content directory for Original, the
        /// thumbnail directory for the thumbnail-like types, and string.Empty for None and
        /// CommonData. Alias members share values with these cases and map the same way.
        /// </summary>
        private string GetCategoryByImageType(ImageType type)
        {
            var category = String.Empty;

            switch (type)
            {
                case ImageType.Original:
                    category = Config.Path.DownloadContentDirectory;
                    break;

                case ImageType.Large:
                case ImageType.Small:
                case ImageType.CategoryLogo:
                case ImageType.PartnerImage:
                case ImageType.NewsImage:
                case ImageType.NewsPopupImage:
                    category = Config.Path.DownloadThumbnailContentDirectory;
                    break;
            }

            return category;
        }

        #region IFSGlobalHandler implement

        /// <summary>
        /// The cache is cleared first and the static library setup is then run again with the
        /// cached FSInit, so later requests use the same limits.
        /// </summary>
        public void ClearCache()
        {
            ArtLog.E($"Clear download manager cache");
            downloadManager.Clear();
            FSDownloadManager.Initialize(GetFSInit());
        }

        public bool RemoveImage(string url, ImageType imageType)
        {
            ArtLog.I($"Remove image url = {url}");
            
            return downloadManager.RemoveImage(url, GetCategoryByImageType(imageType));
        }

        /// <summary>
        /// Returns true as soon as the request is queued, not when the file arrives; the actual
        /// outcome comes later through DownloadEventHandler. No per-request listener is passed, so
        /// completion reaches this object as the subscribed handler.
        /// </summary>
        public bool RequestDownload(DownloadInfo info)
        {
            ArtLog.I($"RequestDownload. ID : {info.Id}, url: {info.DownloadUrl}, path:{info.FilePath}, urlKey: {info.UrlKey}, type:{info.DownloadImageType}, urgent:{info.Urgent}");
            if (string.IsNullOrEmpty(info.Id) || string.IsNullOrEmpty(info.DownloadUrl) || string.IsNullOrEmpty(info.FilePath) || string.IsNullOrEmpty(info.UrlKey))
            {
                ArtLog.E("input param error!");
                return false;
            }

            var url = new FSDownloadManager.FSUrl("org.tizen.art-app", info.UrlKey, info.DownloadUrl);
            // For example, a Small request from the Content constructor sets maxFileSize to
            // 716,800, while a raw DownloadInfo with FileSize 0 keeps the library default.
            if (info.FileSize != 0)
                url.maxFileSize = info.FileSize;
            url.category = GetCategoryByImageType(info.DownloadImageType);
            // Urgent requests are queued with high priority; all others are queued with low
            // priority.
            url.priority = info.Urgent?FSDownloadManager.Priority.High:FSDownloadManager.Priority.Low;
            ArtLog.E($"start download - key:{info.UrlKey}, url:{info.DownloadUrl}, category: {url.category}, priority : {url.priority}");
            downloadManager.RequestDownloadImage(url, (FSListener)null, info.FilePath);
            return true;
        }

        /// <summary>
        /// Preinstalled or default-resource paths are checked only by whether the file exists.
        /// Otherwise a non-empty URL is looked up in the library cache. The method returns true
        /// only when the cache knows a path for the URL and that file exists.
        /// </summary>
        public bool CheckDownloaded(string downloadUrl,string filePath, bool isPreInstalled = false)
        {
            var exist = File.Exists(filePath);

            ArtLog.D($"Preinstalled: {isPreInstalled} url: {downloadUrl} path: {filePath} exist: {exist}");
            if ((isPreInstalled&&filePath.Contains(Config.Path.PreinstalledContentDirectory)) || filePath.Contains(Config.Path.DefaultResourcePath))
                return exist;

            //fullfil downloadName after edit content metadata
            if (!string.IsNullOrEmpty(downloadUrl))
            {
                var path = downloadManager.GetPath(downloadUrl, false);
                var exist_down = !string.IsNullOrEmpty(path);
                // File.Exists returns false for a null or empty path, so a cache miss gives false
                // here without throwing.
                var exist_file = File.Exists(path);

                //Target media path is changed, remove previous file. Fail to update metadata. Should remove in update. 
                if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(filePath) && exist_file && (path != filePath))
                {
                    ArtLog.E("tarPath: " + filePath + "!, Delete GetPath:" + path);
                    File.Delete(path);
                    return false;
                }

                ArtLog.D($"{downloadUrl}, {path} , {filePath} , {exist_file} / {exist_down}");
                if (exist_down&&!exist_file)
                {
                    ArtLog.E("critical case! "+ path);
                }
                return exist_down && exist_file;
            }

            ArtLog.D($"End");
            // With no URL to check, the result rests only on the target file existing.
            return exist;

        }

        /// <summary>
        /// A key without '#' is used whole as the ID, with type None. If parsing fails, for example
        /// when the part after '#' is not an ImageType name, the ID falls back to the whole key.
        /// The type stays None because Enum.Parse threw before it was assigned.
        /// </summary>
        public void OnDownloadComponet(FSDownloadManager.FSUrl url, FSDLResult success)
        {
            var id = url.key;
            var type = ImageType.None;

            if (url.key.Contains("#"))
            {
                try
                {
                    GetImageInfoFromKey(url.key, out id, out type);
                }
                catch (Exception e)
                {
                    ArtLog.E(e.ToString());
                    id = url.key;
                }
            }

            // Only FSDLResult.Success counts as a successful download; every other result is
            // reported as false.
            var downloadResult = success == FSDLResult.Success
                ? true
                : false;

            ArtLog.E($"downloaded [{success}] : {url.key} : {url.srcUrl} / {id}, {type}, {downloadResult}");
            DownloadEventHandler?.Invoke(this, new DownloadEventHandlerArgs(id, type, downloadResult));
        }

        public void OnRemove(string url)
        {
            ArtLog.E($"removed : {url}");
        }

        /// <summary>
        /// Splits on '#' and parses the second piece as an ImageType. Because alias members share
        /// values, a key ending in "Detail" still parses to the Large value, so the value survives
        /// even if ToString picked an alias name.
        /// </summary>
        public void GetImageInfoFromKey(string urlKey, out string contentID, out ImageType imageType)
        {
            var keys = urlKey.Split('#');

            contentID = keys[0];
            imageType = (ImageType)Enum.Parse(typeof(ImageType), keys[1]);
        }
        #endregion
        /// <summary>
        /// On failure the out path is "" rather than null. It is non-empty only when the library
        /// cache returns a path for the URL.
        /// </summary>
        public bool GetDownloadedPath(string downloadUrl, out string path)
        {
            path = "";
            if (string.IsNullOrEmpty(downloadUrl))
            {
                ArtLog.E("downloadURL is empty");
                return false;
            }

            path = downloadManager.GetPath(downloadUrl, false);
            if (string.IsNullOrEmpty(path))
            {
                ArtLog.E("Fail to Get Path");
                return false;
            }

            ArtLog.E("Downloaded Path : " + path);
            return true;
        }

        /// <summary>
        /// Queues the large thumbnail and then the small one, each only if CheckDownloaded reports
        /// it missing. These requests use the raw-field constructor, so no per-URL size cap is set.
        /// </summary>
        public void RequestDownload(Content item)
        {
            //data already has empty value if not exist file.
            if (false == CheckDownloaded(item.LargeThumbnailUrl, item.LargeThumbnailPath, false))
            {
                RequestDownload(new DownloadInfo(item.ContentID, item.LargeThumbnailUrl,
                    item.LargeThumbnailPath, DownloadManager.ImageType.Large, false));
            }

            // When both sizes share one URL, only the large request is made, which avoids fetching
            // the same image twice.
            if (item.LargeThumbnailUrl == item.SmallThumbnailUrl)
                return;

            if (false == CheckDownloaded(item.SmallThumbnailUrl, item.SmallThumbnailPath, false))
            {
                RequestDownload(new DownloadInfo(item.ContentID, item.SmallThumbnailUrl,
                    item.SmallThumbnailPath, DownloadManager.ImageType.Small, false));
            }
        }

        #region enum

        public enum ImageType
        {
            Original,
            Large,
            Small,
            CategoryLogo,
            PartnerImage,
            NewsImage,
            NewsPopupImage,
            /// <summary>
            /// None and CommonData have values outside the downloadable range, and
            /// GetCategoryByImageType gives both an empty category.
            /// </summary>
            None = 99,
            // names the art UI (067) uses
            CommonData = 100,
            /// <summary>
            /// These aliases carry no values of their own, so comparisons, category mapping and key
            /// parsing treat them as the member they equal.
            /// </summary>
            Detail = Large,
            PartnerLogo = CategoryLogo,
            LOGO = CategoryLogo,
            THUMBNAIL = PartnerImage,
            SMALL_THUMBNAIL = Small,
            SmallThumbnail = Small,
            Thumbnail_ArtistCi = PartnerImage,
            Thumbnail_ArtistLogo = CategoryLogo,
        }
        #endregion
    }
}
