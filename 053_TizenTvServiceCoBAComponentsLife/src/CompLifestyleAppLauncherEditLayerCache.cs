/*
 * Cache with a fixed item list of exactly one entry, the edit component class id, and it always
 * reports success.
 */
using Tizen.TV.Service.SmartTip.Command;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleAppLauncherEditLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] { CompLifestyleAppLauncherEdit.CLASS_ID };
            return true;
        }
    }
}
