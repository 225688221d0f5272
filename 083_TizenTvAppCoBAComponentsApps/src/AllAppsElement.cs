/*
 * Supplies the UI description for the all-apps element: each Update call replaces UIJson with the
 * string ResourceApps.Data returns for UIType.AppsAllApps, with nothing kept between calls.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Components.Apps;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    class AllAppsElement : Element
    {
        public AllAppsElement(Entity parent)
            : base(parent)
        {
        }
        public override void Update()
        {
            FSLogger.DebugC("Update in.");
            UIJson = UIData();
        }

        private string UIData()
        {
            return ResourceApps.Data(ResourceApps.UIType.AppsAllApps, 0);
        }
    }
}
