/*
 * Produces the banner's child list by mapping each data child id of this component's instance to a
 * banner layer component id, keeping the data manager's order.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.SmartTip.Command;
using Tizen.TV.Service.CoBA.Core;
using Data = Tizen.TV.Service.CoBA.Components.LifeStyle.Data ;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleBannerCache : ComponentCache
    {
        public CompLifestyleBannerCache(Component component)
            : base(component)
        {
        }
        public override bool GetItems(out string[] items)
        {
            List<string> itemList = new List<string>();

            foreach (string id in Data.LifestyleHomeDataManager.GetInstance().Childs(m_component.InstanceID))
            {
                itemList.Add (Component.ComponentID (CompLifestyleBannerLayer.CLASS_ID, id));
            }
            // With no data children the result is an empty array, and success is still returned.
            items = itemList.ToArray();

            return true;
        }
    }
}
