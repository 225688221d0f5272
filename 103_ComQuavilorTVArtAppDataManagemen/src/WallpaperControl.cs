/*
 * Keeps the ambient wallpaper catalogue and the current wallpaper selection. A singleton holds one
 * source object per wallpaper type, merges their lists for callers, and resolves a stored
 * type-and-ID pair back to an image. The current selection is kept in Vconf as JSON. Reading it
 * repairs a missing or unresolvable entry by falling back to the first user image or the device
 * default and saving that back. Every save raises a ChangeWallpaper event and posts the ambient
 * setting. When the wallpaper year changes, the quavilor source is replaced so its IDs are
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tizen.TV.System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Wallpaper control class
    /// </summary>
    internal sealed class WallpaperControl
    {
        /// <summary>
        /// Keyed by wallpaper type; only the blueline and quavilor entries are ever added, so
        /// looking up any other type (such as ShadowEffect) throws KeyNotFoundException.
        /// </summary>
        private Dictionary<WallpaperTypes, IWallpaperImage> wallpaperImageObjDic;
        /// <summary>
        /// Guards only the swap in UpdateQuavilorWallpaper; reads of the dictionary elsewhere take
        /// no lock.
        /// </summary>
        private readonly object lockObj = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="WallpaperControl"/> class
        /// </summary>
        private WallpaperControl()
        {
            ArtLog.E("initialize");
            wallpaperImageObjDic = new Dictionary<WallpaperTypes, IWallpaperImage>()
            {
                { WallpaperTypes.WallpaperBlueline,  new WallpaperBlueline() },
                { WallpaperTypes.WallpaperQuavilor,  new WallpaperQuavilor() },
            };
        }

        /// <summary>
        /// Created eagerly with the class, so both sources are built, and the quavilor IDs fixed,
        /// on the first use of WallpaperControl.
        /// </summary>
        public static WallpaperControl Instance { get; } = new WallpaperControl();

        /// <summary>
        /// Latest blueline background info.
        /// </summary>
        public string LatestBLInfo
        {
            // Vconf failures are logged and turned into null, so callers must handle a null result
            // rather than an exception.
            get
            {
                string latestBlInfo = null;
                try
                {
                    latestBlInfo = Vconf.GetString("db/ambientscreen/latest_bl_info");
                }
                catch (Exception e)
                {
                    ArtLog.E("Failed to get blueline info : " + e.ToString());
                    latestBlInfo = null;
                }

                return latestBlInfo;
            }

            // A failed write is only logged, and the caller gets no signal that the value was not
            // stored.
            set
            {
                try
                {
                    Vconf.SetString("db/ambientscreen/latest_bl_info", value);
                }
                catch (Exception e)
                {
                    ArtLog.E("Failed to set blueline info : " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Reading may also write: when the stored entry cannot be resolved, the getter saves a
        /// fallback through the setter, which raises the change event and posts the setting.
        /// </summary>
        public BGInfoSimple CurrentWallpaperInfo
        {
            get
            {
                return GetCurrentWallpaperInfo();
            }

            set
            {
                SetCurrentWallpaperInfo(value);
            }
        }

        /// <summary>
        /// Get background art list
        /// </summary>
        /// <returns>Background art list</returns>
        public List<Wallpaper> GetList()
        {
            WallpaperBlueline wallpaperBluelineObj = (WallpaperBlueline)wallpaperImageObjDic[WallpaperTypes.WallpaperBlueline];
            WallpaperQuavilor wallpaperQuavilorObj = (WallpaperQuavilor)wallpaperImageObjDic[WallpaperTypes.WallpaperQuavilor];
            List<Wallpaper> bgList = new List<Wallpaper>();
            // Blueline (downloaded) entries come first, then the built-in quavilor entries.
            bgList = bgList.Concat(wallpaperBluelineObj.GetList()).Concat(wallpaperQuavilorObj.GetList()).ToList();
            ArtLog.E($"Count : {bgList.Count}");
            return bgList;
        }

        public Wallpaper GetCurrentImage()
        {
            // Going through the property means a broken stored entry is repaired and saved before
            // the lookup below.
            var curInfo = CurrentWallpaperInfo;
            ArtLog.E($"Current Wallpaper : [{curInfo.Type}] {curInfo.ID}");
            // Throws if the type has no source in the dictionary or the ID is not in that source's
            // list.
            return wallpaperImageObjDic[curInfo.Type].GetWallpaperByID(curInfo.ID);
        }

        /// <summary>
        /// Get user background art list
        /// </summary>
        /// <returns>Background art list</returns>
        public List<Wallpaper> GetUserBGList()
        {
            WallpaperBlueline wallpaperBluelineObj = (WallpaperBlueline)wallpaperImageObjDic[WallpaperTypes.WallpaperBlueline];
            List<Wallpaper> bgList = new List<Wallpaper>();
            // Only the blueline source is included, so built-in quavilor entries never appear
            // here. GetCurrentWallpaperInfo uses the first entry of this list as its blueline
            // fallback.
            bgList = bgList.Concat(wallpaperBluelineObj.GetList()).ToList();
            ArtLog.E($"Count : {bgList.Count}");
            return bgList;
        }

        /// <summary>
        /// Reset Wallpaper Data
        /// </summary>
        public void ResetBgData()
        {
            WallpaperBlueline wallpaperBluelineObj = (WallpaperBlueline)wallpaperImageObjDic[WallpaperTypes.WallpaperBlueline];
            ArtLog.E("ResetBgData");
            // Blueline data is cleared first, then the default quavilor selection is saved, which
            // raises ChangeWallpaper and posts the ambient setting.
            wallpaperBluelineObj.ResetAll();
            CurrentWallpaperInfo = this.GetDefaultWallpaperInfo();
        }

        public BGInfoSimple GetDefaultWallpaperInfo()
        {
            // Devices with Luxo support default to black, all others to ivory; both IDs exist in
            // the quavilor list.
            var defaultId = SystemInfoUtil.IsAmbientLuxoSupport ? "BLACK" : "IVORY";
            // For example, on a Luxo device with cached year Y this gives ID
            // "Y_LUXO_WALLPAPER_BLACK" with type WallpaperQuavilor.
            return new BGInfoSimple()
            {
                ID = WallpaperID.GetWallpaperID(defaultId),
                Type = WallpaperTypes.WallpaperQuavilor
            };
        }

        public Wallpaper GetDefaultWallpaper()
        {
            WallpaperQuavilor quavilorWpObj = (WallpaperQuavilor)wallpaperImageObjDic[WallpaperTypes.WallpaperQuavilor];
            // Resolves through the current quavilor source, so the default ID only matches if it
            // was built with the same year as that source's list.
            return quavilorWpObj.GetWallpaperByID(this.GetDefaultWallpaperInfo().ID);
        }

        public void DownloadBuleline(string id, string type, EventHandler<bool> completeHandler)
        {
            // The download runs on the thread pool and this method returns without waiting. The
            // task is not returned, and completeHandler is handed on to the blueline source's
            // Download.
            Task.Run(async () =>
            {
                WallpaperBlueline wallpaperBluelineObj = (WallpaperBlueline)wallpaperImageObjDic[WallpaperTypes.WallpaperBlueline];
                ArtLog.E("Download buleline. id : " + id + " , type : " + type);
                await wallpaperBluelineObj.Download(id, type, completeHandler);
            });
        }

        public void UpdateBluelineWallpaperDB()
        {
            WallpaperBlueline wallpaperBluelineObj = (WallpaperBlueline)wallpaperImageObjDic[WallpaperTypes.WallpaperBlueline];
            wallpaperBluelineObj.SetBluelineContentToDB(null, null, null);
        }

        public void UpdateQuavilorWallpaper()
        {
            // Replaces the quavilor source so its list is rebuilt with IDs from the current year
            // value; call after WallpaperID.UpdateLazyYear.
            lock (this.lockObj)
            {
                WallpaperQuavilor wallpaperQuavilorObj = (WallpaperQuavilor)wallpaperImageObjDic[WallpaperTypes.WallpaperQuavilor];
                wallpaperImageObjDic.Remove(WallpaperTypes.WallpaperQuavilor);
                wallpaperImageObjDic.Add(WallpaperTypes.WallpaperQuavilor, new WallpaperQuavilor());
            }
        }

        /// <summary>
        /// Loads the saved selection and checks that it resolves. If parsing or lookup fails, it
        /// picks a fallback, persists it and returns it.
        /// </summary>
        private BGInfoSimple GetCurrentWallpaperInfo()
        {
            BGInfoSimple info;
            // The Vconf read sits outside the try, so only parsing and lookup failures take the
            // fallback path below.
            var bgInfo = Vconf.GetString("db/ambientscreen/bginfo/wallpaper");
            try
            {
                ArtLog.E("load : " + bgInfo);
                info = Newtonsoft.Json.JsonConvert.DeserializeObject<BGInfoSimple>(bgInfo);
                if (string.IsNullOrEmpty(info.ID)) // 2019-10-02: for backward compatibility. Old version has saved id as 'GetWallpaperID(item.Path)'
                {
                    throw new Exception("failed to parse");
                }

                // The result is unused. The lookup throws when the stored ID is unknown to its
                // source, for example an ID built with an earlier year, so such entries also fall
                // back.
                var wallpaper = wallpaperImageObjDic[info.Type].GetWallpaperByID(info.ID);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                try
                {
                    ArtLog.E("load : " + bgInfo);
                    // The JSON is parsed again so the stored Type can still choose the fallback
                    // when the ID was empty or unknown. If the first parse itself failed, this one
                    // throws too and the default is used.
                    info = Newtonsoft.Json.JsonConvert.DeserializeObject<BGInfoSimple>(bgInfo);
                    if (info.Type == WallpaperTypes.WallpaperBlueline)
                    {
                        // If the user list is empty, contents[0] throws
                        // ArgumentOutOfRangeException, which the inner catch turns into the
                        // default wallpaper.
                        var contents = this.GetUserBGList();
                        info = new BGInfoSimple()
                        {
                            ID = contents[0].ID,
                            Type = contents[0].Type
                        };
                    }
                    else
                    {
                        info = GetDefaultWallpaperInfo();
                    }
                }
                catch (Exception ee)
                {
                    ArtLog.E(ee.ToString());
                    info = GetDefaultWallpaperInfo();
                }

                // Persists the repaired choice through the setter. The setter never reads this
                // property, so there is no recursion, but every repairing read does send
                // ChangeWallpaper and post the ambient setting.
                CurrentWallpaperInfo = info;
            }

            return info;
        }

        /// <summary>
        /// Saves value as JSON with an extra Path property holding the resolved image's
        /// FullSizeThumbnail.
        /// </summary>
        private void SetCurrentWallpaperInfo(BGInfoSimple value)
        {
            try
            {
                // Resolving first means an unknown type or ID throws before anything is written,
                // so the stored entry stays as it was.
                var wallpaper = wallpaperImageObjDic[value.Type].GetWallpaperByID(value.ID);
                var bgInfo = Newtonsoft.Json.JsonConvert.SerializeObject(value);
                // Re-parsed into a JObject so a Path property can be added next to the struct's
                // two serialized properties.
                var jsonInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(bgInfo);
                if (jsonInfo == null)
                {
                    return;
                }

                jsonInfo.Add(new JProperty("Path", wallpaper.FullSizeThumbnail));
                bgInfo = Newtonsoft.Json.JsonConvert.SerializeObject(jsonInfo);
                ArtLog.E("save : " + bgInfo);
                Vconf.SetString(
                           "db/ambientscreen/bginfo/wallpaper",
                           bgInfo);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            // These run after the try, so the change event and the setting post go out even when
            // resolving or saving failed.
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.ChangeWallpaper, null));
            AmbientSettingPostControl.Instance.PostAmbientSetting(false, false);
        }

        /// <summary>
        /// Plain value type with two settable properties. GetCurrentWallpaperInfo deserializes it
        /// and SetCurrentWallpaperInfo serializes it.
        /// </summary>
        public struct BGInfoSimple
        {
            public WallpaperTypes Type
            {
                get;
                set;
            }

            public string ID
            {
                get;
                set;
            }
        }
    }
}
