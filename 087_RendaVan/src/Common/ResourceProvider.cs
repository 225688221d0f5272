/*
 * Resolves local paths for bundled images and downloads device, scene and routine icons into the
 * app's shared-data folders, reusing earlier downloads where it can. Device icons are cloned and
 * their key flattened, and DownloadImage runs only when CheckNeedUpdateIcon finds the database
 * record missing or stale, or finds its file missing or empty; otherwise the stored path is used.
 * Scene icons are checked against a database cache by id, and routine icons by whether a non-empty
 * file already exists. Every fetch in this class goes through DownloadImage, which writes the HTTP
 * body to disk, may add a .json or .png extension, and returns the final path or null.
 */
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Tizen.Applications;

namespace RendaVan.Common
{
    /// <summary>
    /// Static helper with no instance state; the only stored data is the read-only d2dIcons table.
    /// </summary>
    public static class ResourceProvider
    {
        /// <summary>
        /// Rebuilt from the application's resource directory on each access, so it needs
        /// Application.Current to be available.
        /// </summary>
        public static string NoRoomMapPath => Application.Current.DirectoryInfo.Resource + "/image_internal/no_room.fmap";

        /// <summary>
        /// Root folder for device icons; each icon is stored under &lt;root&gt;/&lt;flattened icon
        /// key&gt;/&lt;second-to-last URL segment&gt;.
        /// </summary>
        public static string DeviceIconDirectory => Application.Current.DirectoryInfo.SharedData + "/res/device_icon_info";

        public static string SceneIconDirectory => Application.Current.DirectoryInfo.SharedData + "/res/scene_icon_info";

        public static string RoutineIconDirectory => Application.Current.DirectoryInfo.SharedData + "/res/routine_icon_info";

        /// <summary>
        /// Built once when the class is first initialized, reading paths from Application.Current
        /// at that moment. Several types share one image, e.g. BTPhone, BLEAndroid and BLEIOS all
        /// map to phone_on.svg. Only AnimationIcon is set, so IconKey and LastUpdateDate stay at
        /// their defaults.
        /// </summary>
        private static readonly Dictionary<D2DDeviceType, ZenlaLix.AppCoreData.DeviceIconInfo> d2dIcons = new Dictionary<D2DDeviceType, DeviceIconInfo>
        {
            { D2DDeviceType.Default, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/smart_home.svg"
            } },
            { D2DDeviceType.BTPhone, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/phone_on.svg"
            } },
            { D2DDeviceType.BTHeadPhone, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/sound_accessory_on.svg"
            } },
            { D2DDeviceType.BTSpeaker, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/speaker_on.svg"
            } },
            { D2DDeviceType.BTKeyboard, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/keyboard.svg"
            } },
            { D2DDeviceType.BTMouse, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/mouse_on.svg"
            } },
            { D2DDeviceType.BTGamePad, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/game_pad_on.svg"
            } },
            { D2DDeviceType.BLEAndroid, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/phone_on.svg"
            } },
            { D2DDeviceType.BLEIOS, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/phone_on.svg"
            } },
            { D2DDeviceType.SourceUSB, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/usb_on.svg"
            } },
            { D2DDeviceType.SourceHDMI, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/hdmi_on.svg"
            } },
            { D2DDeviceType.SourceHDMISpeaker, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/speaker_running.svg"
            } },
            { D2DDeviceType.WiFiFloorAirConditioner, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/floor_ac_on.svg"
            } },
            { D2DDeviceType.WiFiRoomAirConditioner, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/vent_on.svg"
            } },
            { D2DDeviceType.WiFiAirPurifier, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/air_purifier_on.svg"
            } },
            { D2DDeviceType.IRHumidifier, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/humidifier.svg"
            } },
            { D2DDeviceType.WiFiRobotCleaner, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/robot_vaccum_on.svg"
            } },
            { D2DDeviceType.WiFiSystemAirConditioner, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/floor_ac_on.svg"
            } },
            { D2DDeviceType.IRAirConditioner, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/floor_ac_on.svg"
            } },
            { D2DDeviceType.IRFan, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/floor_ac_on.svg"
            } },
            { D2DDeviceType.IRAirPurifier, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/air_purifier_on.svg"
            } },
            { D2DDeviceType.IRRobotVacuumCleaner, new DeviceIconInfo
            {
                AnimationIcon = Application.Current.DirectoryInfo.Resource + "/image_internal/d2dicon/robot_vaccum_on.svg"
            } },
        };

        /// <summary>
        /// Same value as the NoRoomMapPath property, offered as a method.
        /// </summary>
        public static string GetNoRoomMapPath()
        {
            return NoRoomMapPath;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any D2DDeviceType not listed in
        /// d2dIcons.
        /// </summary>
        public static DeviceIcon GetPreloadedD2DIcon(string deviceId, D2DDeviceType type)
        {
            return new DeviceIcon
            {
                DeviceId = deviceId,
                Icons = d2dIcons[type]
            };
        }

        /// <summary>
        /// Returns null if the input lacks a key or animation URL, or if a needed download fails.
        /// Otherwise it returns a clone whose IconKey is flattened and whose AnimationIcon is a
        /// local file path, either freshly downloaded or read from the database.
        /// </summary>
        public static DeviceIcon DownloadDeviceIcon(ZenlaLix.AppCoreData.DeviceIcon icon)
        {
            Logger.Start();
            Logger.Info($"Icon : {icon}");

            // Both IconKey and AnimationIcon are needed: the key names the folder and the database
            // record, and the URL is the download source.
            if (icon == null || icon.Icons == null || icon.Icons.IconKey.IsNullOrEmpty() || icon.Icons.AnimationIcon.IsNullOrEmpty())
            {
                Logger.Error("iconInfo is null.");
                return null;
            }

            // server response dto has '/' but local dto has no '/', because device icon folder name has '/'. 
            // ex) /profile/shp/default/icon_key -> profile_shp_default_icon_key
            var iconForDownload = icon.Clone() as ZenlaLix.AppCoreData.DeviceIcon;
            // The flattened key is also the one passed to CheckNeedUpdateIcon and
            // GetDeviceIconInfos, so database lookups use the flattened form.
            iconForDownload.Icons.IconKey = iconForDownload.Icons.IconKey.Replace('/', '_');

            var resourcePath = iconForDownload.Icons.AnimationIcon.Split('/');
            string resourceFolderName = resourcePath[resourcePath.Length - 2];
            Logger.Info("resourceFolderName : " + resourceFolderName);
            var directory = DeviceIconDirectory + "/" + iconForDownload.Icons.IconKey + "/" + resourceFolderName;
            // CreateDirectory also creates missing parent folders and does nothing if the folder
            // already exists.
            Directory.CreateDirectory(directory);

            var lastUpdatedDate = iconForDownload.Icons.LastUpdateDate;
            var downloadUrl = iconForDownload.Icons.AnimationIcon;
            var fileName = GetFileNameFromUrl(downloadUrl);
            var downloadPath = directory + "/" + fileName;
            if (CheckNeedUpdateIcon(iconForDownload.Icons.IconKey, lastUpdatedDate))
            {
                var resultPath = DownloadImage(downloadUrl, downloadPath);
                if (resultPath != null)
                {
                    // resultPath can differ from downloadPath because DownloadImage may add
                    // ".json" or ".png" based on the response content type.
                    iconForDownload.Icons.AnimationIcon = resultPath;
                    Logger.Info($"Download completed. Icon : {iconForDownload}");
                }
                else
                {
                    Logger.Error($"Download failed. Icon : {iconForDownload}");
                    return null;
                }
            }
            else
            {
                // Reached only when CheckNeedUpdateIcon found a stored date, an existing non-empty
                // file, and a matching server date, so Item1 points at that file.
                var iconPath = Database.DatabaseHandler.GetInstance().GetDeviceIconInfos(iconForDownload.Icons.IconKey).Item1;
                iconForDownload.Icons.AnimationIcon = iconPath;
                Logger.Info($"Already downloaded. Icon : {iconForDownload}");
            }

            return iconForDownload;
        }

        /// <summary>
        /// All scene icons go into one flat folder named by the URL's file name, so two URLs ending
        /// in the same file name resolve to the same local path. Returns null if the download
        /// fails.
        /// </summary>
        public static SceneIcon DownloadSceneIcon(SceneIcon icon)
        {
            Logger.Start();
            Logger.Info($"icon : {icon}");
            Directory.CreateDirectory(SceneIconDirectory);

            var iconCache = Database.DatabaseHandler.GetInstance();
            var iconClone = icon.Clone() as SceneIcon;

            var directory = SceneIconDirectory;
            var downloadUrl = iconClone.IconPath;
            var fileName = GetFileNameFromUrl(downloadUrl);
            var downloadPath = directory + "/" + fileName;
            
            var cachedIcon = iconCache.GetSceneIconCache(icon.IconId);
            // An empty cached path means the icon was never downloaded. Unlike device icons, the
            // cached file is not checked for existence and no date is compared.
            if (cachedIcon.IconPath.IsNullOrEmpty())
            {
                var resultPath = DownloadImage(downloadUrl, downloadPath);
                if (resultPath != null)
                {
                    iconClone.IconPath = resultPath;
                    // The original icon is logged here, not the clone holding the new path.
                    Logger.Info($"Download completed. Icon : {icon}");
                }
                else
                {
                    Logger.Error($"Download failed. Icon : {icon}");
                    return null;
                }
            }
            else
            {
                // scene icon has full path already.
                iconClone.IconPath = cachedIcon.IconPath;
                Logger.Info($"Already downloaded. Icon : {icon}");
            }

            return iconClone;
        }

        /// <summary>
        /// A cache hit is any existing non-empty file with the given name; no date check is made.
        /// For fileName "r1" the target is &lt;RoutineIconDirectory&gt;/r1.png. Returns null if the
        /// download fails.
        /// </summary>
        public static string DownloadRoutineIcon(string url, string fileName)
        {
            if (!Directory.Exists(RoutineIconDirectory))
            {
                Directory.CreateDirectory(RoutineIconDirectory); 
            }

            // Because the path already contains ".png", DownloadImage will not add it again, but a
            // JSON response would still turn the path into r1.png.json.
            fileName += ".png";
            string downloadPath = RoutineIconDirectory + "/" + fileName;
            var info = new FileInfo(downloadPath);
            if (info.Exists && info.Length != 0)
            {
                Logger.Info("Already downloaded. File name : " + info.Name);
                return downloadPath;
            }

            return DownloadImage(url, downloadPath);
        }

        /// <summary>
        /// Returns the final file path on HTTP 200, and null for a null request, a null response or
        /// any other status it receives. Exceptions are logged and rethrown, and
        /// HttpWebRequest.GetResponse throws WebException for error statuses, so those reach the
        /// caller rather than returning null.
        /// </summary>
        public static string DownloadImage(string url, string path)
        {
            Logger.Start();
            try
            {
                Logger.Info("Try to download contents. " + url + " --> " + path, Logger.LogColor.Bold);
                // WebRequest.Create returns an HttpWebRequest only for http and https URLs; other
                // schemes make the cast give null.
                var request = WebRequest.Create(url) as HttpWebRequest;
                if (request == null)
                {
                    Logger.Error("request is null.");
                    return null;
                }

                request.AllowAutoRedirect = true;
                request.Headers.Add("Accept", "*/*");

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    if (response == null)
                    {
                        Logger.Error("response is null.");
                        return null;
                    }

                    Logger.Info($"Https response status : {response.StatusCode}");
                    Logger.Info("Https ContentType : " + response.ContentType);

                    // The extension test looks for ".json" or ".png" anywhere in the path. For
                    // example, content type "application/json" with path ".../anim" gives
                    // ".../anim.json". This happens before the status check, so the failure log
                    // also shows the extended path.
                    if (response.ContentType.Contains("json") && !path.Contains(".json"))
                    {
                        path += ".json";
                    }
                    else if (response.ContentType.Contains("png") && !path.Contains(".png"))
                    {
                        path += ".png";
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = response.GetResponseStream())
                        using (var writeStream = new FileStream(path, FileMode.Create, FileAccess.Write))
                        {
                            var buffer = new byte[4096];
                            int fileSize = 0;
                            int size;
                            do
                            {
                                // The loop ends when Read returns 0; that last Write of zero bytes
                                // writes nothing.
                                size = stream.Read(buffer, 0, buffer.Length);
                                fileSize += size;
                                writeStream.Write(buffer, 0, size);
                            }
                            while (size > 0);

                            // fileSize counts bytes; 10240 bytes is logged as 10.00 kb.
                            Logger.Debug($"Save done. file size : {fileSize / 1024d: .00} kb");
                            Logger.Debug("Download completed. {" + url + " --> " + path + "}");
                        }

                        return path;
                    }

                    Logger.Error("Download failed... " + url + " --> " + path);
                }
            }
            catch (Exception e)
            {
                Logger.Fatal("Message : " + e.Message);
                Logger.Fatal("Source device : " + e.Source);
                Logger.Fatal("StackTrace : " + e.StackTrace);
                Logger.Fatal("Url : " + url);
                Logger.Fatal("DownloadPath : " + path);
                // Rethrowing with "throw e" resets the exception's stack trace, so the trace
                // logged just above is where the original location survives.
                throw e;
            }
            
            return null;
        }

        /// <summary>
        /// new Uri throws UriFormatException for relative or malformed URLs, and that exception
        /// reaches callers of every download method.
        /// </summary>
        public static string GetFileNameFromUrl(string url)
        {
            var uri = new Uri(url);
            return Path.GetFileName(uri.LocalPath);            
        }

        /// <summary>
        /// True means download. It returns true when the database has no date for the key, when the
        /// stored file is missing or empty, or when the server date differs from the stored one.
        /// Dates are compared as exact, case-sensitive strings.
        /// </summary>
        private static bool CheckNeedUpdateIcon(string iconKey, string lastUpdatedDate)
        {
            Logger.Start();

            // if db has lastUpdatedDate and icon file already downloaded, then check once.
            var (filePath, lastwd) = Database.DatabaseHandler.GetInstance().GetDeviceIconInfos(iconKey);
            if (!lastwd.IsNullOrEmpty())
            {
                Logger.Info("last updated date from server : " + lastUpdatedDate);
                Logger.Info("last updated date from db : " + lastwd);

                if (!(File.Exists(filePath) && new FileInfo(filePath).Length != 0))
                {
                    // has date in db, but file does not exists. download again.
                    Logger.Info("File is invalid. Need to download icon again.");
                    return true;
                }

                if (!lastUpdatedDate.Equals(lastwd))
                {
                    Logger.Info("Need to update icon.");
                    return true;
                }

                Logger.Info("Do not need to update icon.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Downloads each possible icon into &lt;rootDirectory&gt;/possible_icons, skipping any
        /// file that already exists regardless of its size. An exception from DownloadImage stops
        /// the loop, leaving the remaining icons undownloaded.
        /// </summary>
        private static void DownloadPossibleIconList(List<PossibleIcon> possibleIcons, string rootDirectory)
        {
            Logger.Start();
            var pdirectory = rootDirectory + "/possible_icons";
            if (!Directory.Exists(pdirectory)) 
            {
                Directory.CreateDirectory(rootDirectory + "/possible_icons"); 
            }
            foreach (var pIcon in possibleIcons)
            {
                var pDownloadUrl = pIcon.IconPath;
                var pFileName = GetFileNameFromUrl(pDownloadUrl);
                var pDownloadPath = pdirectory + "/" + pFileName;
                if (File.Exists(pDownloadPath))
                {
                    Logger.Info($"Already downloaded. Icon : {pIcon}");
                }
                else
                {
                    DownloadImage(pDownloadUrl, pDownloadPath);
                    Logger.Info($"Download completed. Icon : {pIcon}");
                }
            }
        }
    }
}
