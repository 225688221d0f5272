using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{

    /// <summary>
    /// The class manages the layer of the sound output menu
    /// </summary>
    public sealed class ResourceSettingSoundOutputLayer
    {

        /// <summary>
        /// This method provides the contents of resources for the Sub Menu directly.
        /// </summary>
        /// <returns>Recource string for Sound Output</returns>
        public static string Data()
        {
            // The output layer header is a fixed layer entry with separators between items and a
            // localized title; it takes no input, so every call yields the same JSON for a given
            // language.
            ResourceCommon res = new ResourceCommon();
            res.type = "Layer";
            res.item_separator = true;
            res.title = ResourceSettingHelper.Text("COM_BDP_SID_SOUND_MODE_TEXT");
            return JsonConvert.SerializeObject(res);
        }
    }
}
