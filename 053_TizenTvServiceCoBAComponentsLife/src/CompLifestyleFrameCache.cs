/*
 * Lists a frame's child layers by mapping each child ID from the lifestyle data manager to a
 * frame-layer component ID, keeping the manager's order.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleFrameCache : ComponentCache
    {
        public CompLifestyleFrameCache(Component component) : base(component)
        {
        }

        public override bool GetItems(out string[] items)
        {

            List<string> childItems = new List<string>();

            foreach (var id in Singleton<LifestyleHomeDataManager>.GetInstance().Childs(m_component.InstanceID))
            {
                childItems.Add(Component.ComponentID(CompLifestyleFrameLayer.CLASS_ID, id));
            }

            items = childItems.ToArray();

            // Always reports success; a frame without children yields an empty array rather than
            // false.
            return true;
        }
    }
}
