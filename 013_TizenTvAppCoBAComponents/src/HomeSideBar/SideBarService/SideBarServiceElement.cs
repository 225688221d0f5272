/*
 * Supplies the single element of the sidebar service component. Its Update publishes a fixed JSON
 * object whose type is "Dummy" as UIJson, rather than any settings content.
 */
using Newtonsoft.Json.Linq;
using Tizen.Tv.App.CoBA.Components.Setting;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.HomeSideBar.SideBarService
{
    internal sealed class SideBarServiceElement : SettingAcceleratorElementBase
    {
        public SideBarServiceElement(Entity parent) : base(parent)
        {
            FSLogger.DebugC("SideBarServiceElement");
        }

        public override void Update()
        {
            FSLogger.DebugC("Update");
            JObject jobj = new JObject();
            jobj.Add("type", "Dummy");
            string json = jobj.ToString();
            UIJson = json;
        }
    }
}
