/*
 * Builds the JSON for the URL launcher tile, using one icon from the hotel package for both the
 * focused and unfocused states.
 */
using Newtonsoft.Json;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Hotel.UrlLauncher
{
    public sealed class ResourceUrlLauncher
    {
        public static string GetLauncherResources(bool isDeveloperMode)
        {
            string icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "img_b2b_eden_url.svg");
            // Developer mode swaps in the dev icon for both focus states; the title stays the
            // same.
            if (isDeveloperMode)
            {
                icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "img_b2b_eden_urldev.svg");
            }
            //Make UI Json
            UIData uiData = new UIData()
            {
                Type = nameof(ApplicationType.WebAppLauncher),
                Title = "UrlLauncher Tile",
                FocusedIcon = icon,
                UnfocusedIcon = icon
            };

            // SubTitle is never set, so with Newtonsoft's default settings it is written as
            // "subtitle": null.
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
    }
}
