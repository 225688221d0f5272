// Stand-in for the content service's thumbnailers (Tizen.TV.Multimedia.ContentService.
// ThumbnailAdapter, FolderThumbnail). A thumbnail of a picture is the picture itself, copied to
// the save path; other media give no thumbnail (the request reports a failure). A folder's
// thumbnail answer names its first picture, else says whether it holds sub-folders or nothing.
// Answers come on a worker thread, as the service's do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Tizen.TV.Multimedia.ContentService
{
    public static class ThumbnailAdapter
    {
        static readonly string[] Pictures = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".webp", ".heic", ".mpo" };
        static int generation;

        internal static bool IsPicture(string path) => Pictures.Contains(Path.GetExtension(path ?? "").ToLowerInvariant());

        public static ErrorCode Init() => ErrorCode.None;

        public static ErrorCode ThumbnailFlashCacheInit() => ErrorCode.None;

        public static ErrorCode RequestAsyncCheckJpeg(string originPath, ItemMediaType type, Orientation orientation, ExtendDevType source,
            int width, int height, byte videoFrameCount, bool needFrameSeek, bool need16Byte, List<string> savePaths, RequestThumbnailCB cb, int userData)
        {
            if (string.IsNullOrEmpty(originPath) || savePaths == null || savePaths.Count == 0)
            {
                return ErrorCode.InvalidParameter;
            }
            int request = generation;
            var paths = savePaths.ToArray();
            Task.Run(() =>
            {
                bool ok = false;
                try
                {
                    if (IsPicture(originPath) && File.Exists(originPath))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(paths[0]));
                        File.Copy(originPath, paths[0], true);
                        ok = true;
                    }
                }
                catch (Exception)
                {
                    ok = false;
                }
                if (request != generation)
                {
                    return;
                }
                cb?.Invoke(new ThumbnailResult
                {
                    Thumb_error_code = ok ? ThumbnailResultType.EV_CSF_REQUEST_THUMBNAIL_SUCCESS : ThumbnailResultType.EV_CSF_REQUEST_THUMBNAIL_FAIL,
                    Save_path = paths,
                    UserData = userData,
                });
            });
            return ErrorCode.None;
        }

        /// <summary>Drops the answers of every request still running.</summary>
        public static ErrorCode RequestCancelAll()
        {
            generation++;
            return ErrorCode.None;
        }
    }

    public static class FolderThumbnail
    {
        public static ErrorCode RequestFolderThumbnailPathV2(string folderPath, string contentType, string extension, int requestNum,
            FolderThumbCB cb, IntPtr userData, out FolderThumbHandle handle)
        {
            handle = (FolderThumbHandle)new IntPtr(1);
            var h = handle;
            if (string.IsNullOrEmpty(folderPath))
            {
                return ErrorCode.InvalidParameter;
            }
            Task.Run(() =>
            {
                var answer = new JsonObject();
                if (!Directory.Exists(folderPath))
                {
                    answer["csf_folder_thumbnail_error_code"] = 1;
                }
                else
                {
                    var pictures = Directory.GetFiles(folderPath).Where(ThumbnailAdapter.IsPicture).OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                        .Take(Math.Max(1, requestNum)).ToList();
                    answer["csf_folder_thumbnail_error_code"] = 0;
                    // 0: has a picture, 1: holds folders only, 2: holds nothing to show.
                    answer["csf_folder_thumbnail_type"] = pictures.Count > 0 ? 0 : Directory.GetDirectories(folderPath).Length > 0 ? 1 : 2;
                    var items = new JsonArray();
                    var types = new JsonArray();
                    foreach (var p in pictures)
                    {
                        items.Add(p);
                        types.Add(((int)MediaType.Image).ToString());
                    }
                    answer["csf_folder_thumbnail_items"] = items;
                    answer["csf_folder_thumbnail_itemstype"] = types;
                }
                cb?.Invoke(userData, h, answer.ToJsonString());
            });
            return ErrorCode.None;
        }

        public static ErrorCode CancelRequestFolderThumbnailPathV2(string folderPath, string contentType, string extension, int requestNum, FolderThumbHandle handle)
        {
            return ErrorCode.None;
        }
    }
}
