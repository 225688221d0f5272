/*
 * Helpers for blueline downloads and for wallpaper type and year handling.
 * GetBLImageDownloadUrlJson fetches the raw download-URL response for one file ID, and
 * ParseBLImageDownloadUrlJson picks a URL out of it. The other two map type strings to
 * WallpaperTypes and push a new server year through each cache that embeds it.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common.HttpRequest;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// This class provides methods and specific data related to wallpaper control.
    /// </summary>
    internal static class WallpaperUtil
    {
        public const string BluelineFileExtension = ".jpg";

        /// <summary>
        /// Built once, when the class is first used, by appending to the shared trusted path from
        /// Config.
        /// </summary>
        public static readonly string BluelineFullsizeDirectoryPath = Config.Path.SharedTrusted + "blueline/full/";
        public static readonly string BluelineThumbnailDirectoryPath = Config.Path.SharedTrusted + "blueline/thumb/";

        public static async Task<string> GetBLImageDownloadUrlJson(string fileId)
        {
            HttpRequest httpRequestObj = new HttpRequest();
            RequestDataPackage packageData = new RequestDataPackage();
            // The request carries exactly one parameter, fileid, sent with GET to the API path
            // below.
            packageData.Parameter = new System.Collections.Generic.SortedDictionary<string, string>()
            {
                ["fileid"] = fileId
            };
            packageData.API = "/ciel/ambient/v2/config/bluelineimagedownloadurl";

            string returnJson = null;
            try
            {
                returnJson = await httpRequestObj.RequestData(packageData, RequestMethodType.GET, null);
            }
            catch (WebException ex)
            {
                // The response held by the exception is closed before the same exception is
                // rethrown with its stack intact. Other exception types propagate unchanged.
                ex.Response?.Close();
                throw;
            }

            return returnJson;
        }

        public static string ParseBLImageDownloadUrlJson(string json, string resolution = "original")
        {
            if (string.IsNullOrEmpty(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            JObject jsonObj = JObject.Parse(json);
            // The response must have rsp.stat equal to "ok"; otherwise a plain Exception including
            // the stat value is thrown.
            if (jsonObj["rsp"]["stat"].ToString() != "ok")
            {
                throw new Exception("stat is not ok" + jsonObj["rsp"]["stat"].ToString());
            }

            string detailUrl = string.Empty;
            // The loop does not stop at a match, so if several entries share the wanted
            // resolutionid, the last one's URL is returned.
            foreach (JObject item in jsonObj["rsp"]["downloadurllist"])
            {
                if (item["resolutionid"].ToString() == resolution)
                {
                    detailUrl = item["url"].ToString();
                    ArtLog.E("find! : " + detailUrl);
                }
            }

            if (string.IsNullOrEmpty(detailUrl))
            {
                throw new Exception("cannot find original one.");
            }

            return detailUrl;
        }

        public static WallpaperTypes ConvertStringToArtWallpaperType(string type)
        {
            // Matching ignores case, so "Pro", "professional" and "BASIC" all give
            // WallpaperBlueline. Any value not listed throws.
            switch (type.ToLowerInvariant())
            {
                case "pro":
                case "professional":
                case "basic":
                    return WallpaperTypes.WallpaperBlueline;
                case "quavilor":
                    return WallpaperTypes.WallpaperQuavilor;
                case "shadow":
                    return WallpaperTypes.ShadowEffect;
                default:
                    throw new Exception("inavlid type [" + type + "]");
            }
        }

        public static void UpdateWallpaperYear(string year)
        {
            // Order matters here. UpdateLazyYear reads the preference written here, and the
            // quavilor list is rebuilt and UpdateShadowList called after it, so new IDs use the
            // new year. An empty year is stored but leaves the cached year unchanged, so the
            // rebuilt list keeps the old IDs.
            PreferenceUtil.SetPreference(PreferenceKeyDefine.WallpaperServerYear, year);
            WallpaperID.UpdateLazyYear();
            WallpaperControl.Instance.UpdateQuavilorWallpaper();
            ArtShadow.Instance.UpdateShadowList();
        }
    }
}
