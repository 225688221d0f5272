/*
 * Builds the launcher element's UI JSON from the resource chosen by the TTS user-service config
 * value. It appends an extension block that selects the system edit-list layer type and style with
 * composition items enabled. Add throws if the resource already has an extension property.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.Tv.App.CoBA.Components.Setting

{
    sealed class SettingLauncherElement : Element
    {
        public SettingLauncherElement(Entity parent) : base(parent, null) { }

        public override void Update()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(IntKey.CONFIG_INT_TTS_USER_SERVICE, out int ttsUserService);
            UIJson = ResourceSettingLauncher.Data(ttsUserService);
            JObject obj = JObject.Parse(UIJson);
            JObject temp = new JObject();
            temp.Add("layer_type", "systemeditlist");
            temp.Add("layer_style", "systemeditlist01");
            temp.Add("composition_item", true);
            JObject ext = temp;
            obj.Add("extension", ext);
            UIJson = obj.ToString();
        }
    }
}
