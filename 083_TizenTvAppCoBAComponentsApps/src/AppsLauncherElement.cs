/*
 * Builds the launcher element's UIJson from ResourceApps.Data for UIType.AppsLauncher and
 * normalizes it through Json.NET.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Components.Apps;
using Tizen.TV.Service.CoBA.Common;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    class AppsLauncherElement : Element
    {
        public AppsLauncherElement(Entity parent)
            : base(parent)
        {
        }

        public override void Update()
        {
            UIJson = UIData();
            // Re-serializing stores Json.NET's indented form; a string that is not a JSON object
            // makes Parse throw, leaving UIJson as the raw text set just above.
            var parsedObject = JObject.Parse(UIJson);
            UIJson = parsedObject.ToString();
        }

        private string UIData()
        {
            return ResourceApps.Data(ResourceApps.UIType.AppsLauncher, 0);
        }
    }
}
