/*
 * Supplies the fixed catalogue of built-in quavilor wallpapers and looks entries up by ID. The
 * constructor builds the whole list once and takes each ID from WallpaperID at that moment. The
 * IDs therefore carry the year and ambient variant current at construction, and a later year
 * change needs a new instance, which WallpaperControl.UpdateQuavilorWallpaper provides. Devices
 * without slide-show-only support get an extra block of colours placed before NAVY. Callers
 * receive copies of the list, and lookups throw on unknown IDs.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class WallpaperQuavilor : IWallpaperImage
    {
        /// <summary>
        /// Passed as the fourth constructor argument of every entry.
        /// ConvertStringToArtWallpaperType maps this same lower-case word to WallpaperQuavilor.
        /// </summary>
        private const string Quavilor = "quavilor";

        /// <summary>
        /// Filled only in the constructor and never reassigned. Its order is the order GetList
        /// returns.
        /// </summary>
        private readonly List<Wallpaper> wallpaperQuavilorList = null;

        public WallpaperQuavilor()
        {
            // Relative resource folders. Each file name is appended and resolved through
            // Config.GetResourcePath, and every entry uses both this folder and stylePath.
            string path = @"ambient/wallpaper/";
            string stylePath = @"ambient/style/";

            // The base list has 13 entries in a fixed order: BEIGE, IVORY, BLACK, then greys and
            // browns, NAVY at index 10, and the two marbles last. Each entry passes the ID, a
            // string key, the type, the quavilor word, one .jpg path and two .webp paths. IVORY
            // and BLACK must stay in this base block, because GetDefaultWallpaperInfo picks one of
            // them on every device.
            this.wallpaperQuavilorList = new List<Wallpaper>()
            {
                new Wallpaper(WallpaperID.GetWallpaperID("BEIGE"), "TV_SID_AMBIENT_BEIGE", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_01_beige.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_01_beige_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_01_beige_f.webp")),
                new Wallpaper(WallpaperID.GetWallpaperID("IVORY"), "TV_SID_AMBIENT_IVORY", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_02_ivory.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_02_ivory_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_02_ivory_f.webp")),
                new Wallpaper(WallpaperID.GetWallpaperID("BLACK"), "COM_SID_BLACK_KR_FRAMETV", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_27_black.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_27_black_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_27_black_f.webp")),

                new Wallpaper(WallpaperID.GetWallpaperID("ASHGRAY"), "TV_SID_AMBIENT_ASH_GRAY", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_03_1_ash_gray.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_03_1_ash_gray_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_03_1_ash_gray_f.webp")),
                new Wallpaper(WallpaperID.GetWallpaperID("PORCELAINGRAY"), "TV_SID_AMBIENT_PORCELAIN_GRAY", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_03_2_porcelain_gray.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_03_2_porcelain_gray_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_03_2_porcelain_gray_f.webp")),
                new Wallpaper(WallpaperID.GetWallpaperID("SILVERGRAY"), "TV_SID_AMBIENT_SILVER_GRAY", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_04_silver_gray.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_04_silver_gray_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_04_silver_gray_f.webp")),
                new Wallpaper(WallpaperID.GetWallpaperID("STONEGRAY"), "TV_SID_AMBIENT_STONE_GRAY", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_05_stone_gray.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_05_stone_gray_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_05_stone_gray_f.webp")),
                new Wallpaper(WallpaperID.GetWallpaperID("SANDBROWN"), "TV_SID_AMBIENT_SAND_BROWN", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_06_sand_brown.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_06_sand_brown_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_06_sand_brown_f.webp")),
                new Wallpaper(WallpaperID.GetWallpaperID("MOCHA"), "TV_SID_AMBIENT_MOCHA", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_07_mocha.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_07_mocha_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_07_mocha_f.webp")),
                new Wallpaper(WallpaperID.GetWallpaperID("COCOA"), "TV_SID_AMBIENT_COCOA", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_08_cocoa.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_08_cocoa_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_08_cocoa_f.webp")),
                new Wallpaper(WallpaperID.GetWallpaperID("NAVY"), "COM_IDS_CLR_NAVY", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_22_navy.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_22_navy_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_22_navy_f.webp")),

                new Wallpaper(WallpaperID.GetWallpaperID("HONEDMARBLE"), "TV_SID_AMBIENT_HONED_MARBLE", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_25_honed_marble.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_25_honed_marble_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_25_honed_marble_f.webp")),
                new Wallpaper(WallpaperID.GetWallpaperID("POLISHEDMARBLE"), "TV_SID_AMBIENT_POLISHED_MARBLE", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_26_polished_marble.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_26_polished_marble_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_26_polished_marble_f.webp")),
            };

            // Slide-show-only devices keep the 13 base entries; all others also get 13 colours,
            // for 26 in total.
            if (!SystemInfoUtil.IsAmbientSlideShowOnlySupport)
            {
                // These IDs go through the same WallpaperID call, so they share the year and
                // variant of the base entries.
                List<Wallpaper> colorObjects = new List<Wallpaper>()
                {
                    new Wallpaper(WallpaperID.GetWallpaperID("LIGHTKHAKI"), "TV_SID_AMBIENT_LIGHT_KHAKI", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_09_light_khaki.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_09_light_khaki_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_09_light_khaki_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("LAVENDER"), "TV_SID_AMBIENT_LAVENDER", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_10_lavender.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_10_lavender_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_10_lavender_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("SKYBLUE"), "TV_SID_AMBIENT_SKY_BLUE", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_11_sky_blue.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_11_sky_blue_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_11_sky_blue_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("TURQUOISE"), "TV_SID_AMBIENT_TURQUOISE", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_12_turquoise.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_12_turquoise_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_12_turquoise_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("OLIVE"), "TV_SID_AMBIENT_OLIVE", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_13_olive.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_13_olive_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_13_olive_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("ALMOND"), "TV_SID_AMBIENT_ALMOND", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_14_almond.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_14_almond_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_14_almond_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("APRICOT"), "TV_SID_AMBIENT_APRICOT", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_15_apricot.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_15_apricot_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_15_apricot_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("ORANGE"), "COM_SID_ORANGE", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_16_orange.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_16_orange_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_16_orange_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("REDORANGE"), "TV_SID_AMBIENT_RED_ORANGE", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_17_red_orange.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_17_red_orange_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_17_red_orange_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("CARDINALRED"), "TV_SID_AMBIENT_CARDINAL_RED", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_18_cardinal_red.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_18_cardinal_red_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_18_cardinal_red_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("AMETHYST"), "TV_SID_AMBIENT_AMETHYST", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_19_amethyst.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_19_amethyst_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_19_amethyst_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("BYZANTINE"), "TV_SID_AMBIENT_BYZANTINE", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_20_byzantine.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_20_byzantine_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_20_byzantine_f.webp")),
                    new Wallpaper(WallpaperID.GetWallpaperID("GRAPE"), "TV_SID_AMBIENT_GRAPE", WallpaperTypes.WallpaperQuavilor, Quavilor, Config.GetResourcePath(path + "lifestyle_wallpaper_3840_21_grape.jpg"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_21_grape_n.webp"), Config.GetResourcePath(stylePath + "lifestyle_style_bg_21_grape_f.webp")),
               };

                // NAVY is in the base list built just above with the same ID function, so the
                // index found is 10.
                var index = this.wallpaperQuavilorList.FindIndex(x => x.ID == WallpaperID.GetWallpaperID("NAVY"));
                // Inserting at NAVY's index puts the colours at indices 10 to 22. NAVY moves to 23
                // and the marbles to 24 and 25, so the marbles stay last.
                this.wallpaperQuavilorList.InsertRange(index, colorObjects);
            }
        }

        public List<Wallpaper> GetList()
        {
            // A new list is returned, so callers can add, remove or reorder entries without
            // changing this instance's list. WallpaperControl.GetList appends it after the
            // blueline entries.
            return new List<Wallpaper>(this.wallpaperQuavilorList);
        }

        /// <summary>
        /// Lookup is a linear scan with exact, case-sensitive string comparison and returns the
        /// first match.
        /// </summary>
        public Wallpaper GetWallpaperByID(string id)
        {
            int index = this.wallpaperQuavilorList.FindIndex(x => x.ID == id);
            // An ID built with another year or variant does not match and lands here, for example
            // one saved before UpdateWallpaperYear.
            if (index < 0)
            {
                // Callers in WallpaperControl rely on this exception. Reading the current
                // wallpaper treats it as a broken entry and falls back, and saving skips the
                // write.
                throw new Exception("Cannot find WallpaperQuavilor [" + id + "]");
            }

            Wallpaper item = this.wallpaperQuavilorList[index];
            ArtLog.I("Found [" + id + "] -> [ " + item.ID + " | " + item.Name + " | " + item.FullSizeThumbnail + " ]");
            return item;
        }
    }
}
