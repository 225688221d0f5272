/*
 * Builds the JSON text for the language setting tile. The title comes from the hotel text table
 * and the subtitle is the language string the caller passes in, shown as given. The focused and
 * unfocused icons both point to the same animation sequence file inside the editor package.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
using System.Runtime.CompilerServices;
using Tizen;
using Tizen.Applications;
using static Tizen.Applications.PackageManager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.Adids;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceHotelLanguage
    {
        public static string GetUIResources(string strLanguage)
        {
            Tizen.Tv.App.CoBA.Components.Setting.ResourcePreview resource = new Tizen.Tv.App.CoBA.Components.Setting.ResourcePreview()
            {
                title = ResourceHotel.Text(ResourceHotel.TextType.SID_LANGUAGE),
                subtitle = strLanguage,
                focused_icon = ResourceUtility.GetResourcePath("com.quavilor.ep.hotel-quicksetting-editor",
                                                               "sequence/02_b2b_language.json"),
                unfocused_icon = ResourceUtility.GetResourcePath("com.quavilor.ep.hotel-quicksetting-editor",
                                                                 "sequence/02_b2b_language.json")
            };

            // The preview object is serialized as a whole, so the caller gets its title, subtitle
            // and both icon paths in one JSON string.
            return Newtonsoft.Json.JsonConvert.SerializeObject(resource);
        }
    }
}
