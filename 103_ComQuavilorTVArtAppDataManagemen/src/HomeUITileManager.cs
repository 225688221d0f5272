/*
 * Maps each HomeUITileType value to the string name of its tile type.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class HomeUITileManager
    {
        /// <summary>
        /// ALL is set to 999 and has no entry in typeMap.
        /// </summary>
        public enum HomeUITileType
        {
            Common,
            Banner,
            Launcher,
            NFT,
            Routine,
            FrameBanner,
            FrameContent,
            FrameCategory,

            ALL = 999
        }

        private static Dictionary<HomeUITileType, string> typeMap = new Dictionary<HomeUITileType, string>()
        {
            { HomeUITileType.Common, "CommonTile" },
            { HomeUITileType.Banner, "BannerTile" },
            { HomeUITileType.Launcher, "LauncherTile" },
            { HomeUITileType.NFT, "NFTItemTile" },
            { HomeUITileType.Routine, "RoutineTile" },
            { HomeUITileType.FrameBanner, "FrameBannerTile" },
            { HomeUITileType.FrameContent, "FrameContentTile" },
            { HomeUITileType.FrameCategory, "FrameCategoryTile" },
        };

        /// <summary>
        /// Looks the value up in typeMap. ALL, or any integer cast to the enum with no entry,
        /// returns "UNKNOWN" instead of throwing.
        /// </summary>
        public static string TypeString(HomeUITileType type)
        {
            if (typeMap.ContainsKey(type))
            {
                return typeMap[type];
            }
            return "UNKNOWN";
        }

    }
}
