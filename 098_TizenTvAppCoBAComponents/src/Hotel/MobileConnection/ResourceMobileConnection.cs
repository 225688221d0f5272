/*
 * Builds the JSON description of the mobile connection launcher tile. A type selector dispatches
 * to a builder, which fills a private DTO with a fixed title and focused and unfocused icon paths
 * from the hotel package, then serializes it with Newtonsoft. Only the launcher type produces
 * data; every other type gives an empty string.
 */
using Newtonsoft.Json;
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Hotel.MobileConnection
{
    public sealed class ResourceMobileConnection
    {
        public enum MobileConnectionTileType
        {
            Launcher,
            Layer,
            Preview,

            // The names the hotel and setting components (013, 011) give these.
            BASE = Launcher,
        }

        /// <summary>
        /// The result depends only on type. Launcher, and its alias BASE, which shares its value,
        /// return the tile JSON. Layer and Preview fall through to a debug log and string.Empty, so
        /// callers must treat empty as "no tile".
        /// </summary>
        public static string GetUIResources(MobileConnectionTileType type, string strTileId = "")
        {
            switch(type)
            {
                case MobileConnectionTileType.Launcher:

                    return GetLauncherResources();
            }

            FSLogger.Debug("Wrong type !!! : " + type.ToString());
            return string.Empty;
        }


        #region Launcher
        private static string GetLauncherResources()
        {
            //Make UI Json
            UIData uiData = new UIData
            {
                Type = nameof(ApplicationType.WebAppLauncher),
                Title = "MobileConnection Tile",
                FocusedIcon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "img_mc_foc_1_1.svg"),
                UnfocusedIcon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "img_mc_nor_1_1.svg")
            };

            // SubTitle is never set, so Newtonsoft's default settings write it as "subtitle":
            // null.
            return JsonConvert.SerializeObject(uiData);
        }

        private class UIData
        {
            [JsonProperty("title")] public string Title { get; set; }
            [JsonProperty("subtitle")] public string SubTitle { get; set; }
            [JsonProperty("focused_icon")] public string FocusedIcon { get; set; }
            [JsonProperty("unfocused_icon")] public string UnfocusedIcon { get; set; }
            [JsonProperty("type")] public string Type { get; set; }
        }
        #endregion
    }
}
