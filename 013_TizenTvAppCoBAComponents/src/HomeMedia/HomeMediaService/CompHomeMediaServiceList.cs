/*
 * Supplies the service component's child list: GetItems always succeeds and returns exactly one
 * fixed service id, "s/htv.plateauhome.service".
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.HomeMedia.HomeMediaService
{
    class CompHomeMediaServiceList : ComponentCache
    {
        public CompHomeMediaServiceList(Component component) : base(component)
        {
        }
        public override bool GetItems(out string[] items)
        {
            items = new string[]
            {
                "s/htv.plateauhome.service",   // Service Items
            };
            return true;
        }
    }
}
