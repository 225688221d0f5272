/*
 * Keeps the fixed catalogue of four shadow effects and which one is selected, as a single shared
 * instance. The selection is stored in the vconf key db/ambientscreen/bginfo/shadow. Reading it
 * checks the stored ID against the catalogue. When the key is empty, unreadable or holds an
 * unknown ID, the read falls back to the NORMAL ID and writes that back. Every write, including
 * that fallback, stores the key, raises a ChangeShadow data event and posts the ambient settings,
 * so a plain read can trigger those notifications. Lookups return catalogue entries by ID and
 * throw for unknown IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public sealed class ArtShadow : IWallpaperImage
    {
        /// <summary>
        /// Only the rebuild in UpdateShadowList takes this lock; other members read shadowList
        /// without it.
        /// </summary>
        private readonly object lockObj = new object();

        /// <summary>
        /// Created when the type is first used; the private constructor builds the catalogue once
        /// at that point.
        /// </summary>
        private static readonly ArtShadow instance = new ArtShadow();

        private List<Wallpaper> shadowList;

        private const string Shadow = "shadow";

        private ArtShadow()
        {
            shadowList = GetShadowList();
        }

        /// <summary>
        /// The selected shadow ID is kept in vconf rather than in a field, so each read goes back
        /// to the store and checks it again.
        /// </summary>
        private string CurrentID
        {
            get
            {
                string id = string.Empty;
                try
                {
                    string safeValue = Vconf.GetString("db/ambientscreen/bginfo/shadow");
                    if (string.IsNullOrEmpty(safeValue))
                    {
                        throw new Exception("null string");
                    }

                    // An ID that is not in the catalogue is handled like a missing one. For
                    // example, a stored value that no longer matches any entry throws here, falls
                    // into the catch and is replaced with the default.
                    if (!GetList().Exists(a => a.ID == safeValue))
                    {
                        throw new Exception("invalid id : " + safeValue);
                    }
                    else
                    {
                        id = safeValue;
                    }
                }
                catch (Exception ex)
                {
                    ArtLog.I(ex.ToString());
                    id = GetDefaultID();
                    // Assigning through the setter stores the default and also fires the change
                    // event and the settings post, so a fallback read has side effects.
                    CurrentID = id;
                }

                return id;
            }

            set
            {
                try
                {
                    Vconf.SetString("db/ambientscreen/bginfo/shadow", value);
                }
                catch (Exception ex)
                {
                    ArtLog.I(ex.ToString());
                }
                // These run whether or not the vconf write succeeded, because a write exception is
                // only logged.
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.ChangeShadow));
                AmbientSettingPostControl.Instance.PostAmbientSetting();
            }
        }

        public static ArtShadow Instance => instance;

        public Wallpaper GetCurrentImage()
        {
            return GetWallpaperByID(CurrentID);
        }

        /// <summary>
        /// The lookup here only feeds the log line. The ID is stored even when it is not in the
        /// catalogue, and the next CurrentID read then replaces it with the NORMAL default.
        /// </summary>
        public void SetCurrentImage(string id)
        {
            string fullPath = null;
            try {
                fullPath = GetList().Find(x => x.ID.Equals(id)).FullSizeThumbnail;
            }
            catch (Exception ex) {
                ArtLog.E(ex.Message);
            }
            
            ArtLog.I("Set shadow effect : " + id + " , " + fullPath);

            CurrentID = id;
        }

        public List<Wallpaper> GetList()
        {
            // Returns a new list on each call, so callers can change the result without changing
            // the catalogue.
            return shadowList.ToList();
        }

        public Wallpaper GetWallpaperByID(string id)
        {
            // Searches the live catalogue; an unknown ID throws instead of returning a default
            // Wallpaper.
            int index = shadowList.FindIndex((x) => x.ID == id);
            if(index < 0)
            {
                throw new Exception("Cannot find shadow [" + id +"]");
            }

            Wallpaper ret = shadowList[index];

            ArtLog.I("Found [" + id + "] -> [ " + ret.ID + " | " + ret.Name + " | " + ret.FullSizeThumbnail + " ]");
            return ret;
        }

        public void UpdateShadowList()
        {
            lock (lockObj)
            {
                // The old list is emptied before it is replaced; copies returned earlier by
                // GetList are not affected.
                shadowList.Clear();
                shadowList = GetShadowList();
            }
        }

        public void ResetData()
        {
            ArtLog.E("ShadowControl Reset data");
            // Goes through the setter, so a reset also raises ChangeShadow and posts the settings.
            CurrentID = GetDefaultID();
        }

        private string GetDefaultID()
        {
            return WallpaperID.GetShadowID("NORMAL");
        }

        /// <summary>
        /// Builds the four entries in the order NORMAL, SHELF, CONCAVE, NONE. Each entry takes its
        /// full-size image from ambient/shadow/ and its _n and _f thumbnails from ambient/style/,
        /// passed in the constructor's full, normal, focused order.
        /// </summary>
        private List<Wallpaper> GetShadowList()
        {
            string shadowsPath = "ambient/shadow/";
            string shadowsThumbnailPath = "ambient/style/";

            return new List<Wallpaper>()
            {
                new Wallpaper(WallpaperID.GetShadowID("NORMAL"),
                    "TV_SID_AMBIENT_NOMAL_SHADOW", WallpaperTypes.ShadowEffect, Shadow,
                    Config.GetResourcePath(shadowsPath + "lifestyle_style_shadow_01_normalframe.9.webp"),
                    Config.GetResourcePath(shadowsThumbnailPath + "lifestyle_style_shadow_01_normalframe_n.webp"),
                    Config.GetResourcePath(shadowsThumbnailPath + "lifestyle_style_shadow_01_normalframe_f.webp")),
                new Wallpaper(WallpaperID.GetShadowID("SHELF"),
                    "TV_SID_AMBIENT_SHELF_SHADOW", WallpaperTypes.ShadowEffect, Shadow,
                    Config.GetResourcePath(shadowsPath + "lifestyle_style_shadow_02_shelf.9.webp"),
                    Config.GetResourcePath(shadowsThumbnailPath + "lifestyle_style_shadow_02_shelf_n.webp"),
                    Config.GetResourcePath(shadowsThumbnailPath + "lifestyle_style_shadow_02_shelf_f.webp")),
                new Wallpaper(WallpaperID.GetShadowID("CONCAVE"),
                    "TV_SID_AMBIENT_DEPP_SHADOW", WallpaperTypes.ShadowEffect, Shadow,
                    Config.GetResourcePath(shadowsPath + "lifestyle_style_shadow_03_concave.9.webp"),
                    Config.GetResourcePath(shadowsThumbnailPath + "lifestyle_style_shadow_03_concave_n.webp"),
                    Config.GetResourcePath(shadowsThumbnailPath + "lifestyle_style_shadow_03_concave_f.webp")),
                new Wallpaper(WallpaperID.GetShadowID("NONE"),
                    "TV_SID_AMBIENT_NO_SHADOWN", WallpaperTypes.ShadowEffect, Shadow,
                    Config.GetResourcePath(shadowsPath + "lifestyle_style_shadow_04_none.9.webp"),
                    Config.GetResourcePath(shadowsThumbnailPath + "lifestyle_style_shadow_04_none_n.webp"),
                    Config.GetResourcePath(shadowsThumbnailPath + "lifestyle_style_shadow_04_none_f.webp"))
            };
        }
    }
}
