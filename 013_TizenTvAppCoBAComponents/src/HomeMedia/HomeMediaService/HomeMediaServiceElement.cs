/*
 * Element of the hidden home media service. Each Update call rebuilds UIJson as a placeholder
 * object whose only property is "type": "Dummy", so the element carries no real UI content.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.Setting;
using CRes = Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.HomeMedia.HomeMediaService
{
    internal sealed class HomeMediaServiceElement : SettingAcceleratorElementBase
    {
        public HomeMediaServiceElement(Entity parent) : base(parent)
        {
            FSLogger.DebugC("HomeMediaServiceElement");
        }

        public override void Update()
        {
            FSLogger.DebugC("Update");
            JObject root = new JObject();
            root.Add("type", "Dummy");

            this.UIJson = root.ToString();
        }
    }
}
