/*
 * Supplies the display-all layer's only child: one display-all item built with the layer's own
 * instance ID, which is the key that item later uses to look up its section on selection.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleFrameDisplayAllLayerCache : ComponentCache
    {
        public CompLifestyleFrameDisplayAllLayerCache(Component component) : base(component)
        {
        }
        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC("CompLifestyleFrameDisplayAllLayerCache  InstanceID : %s1", m_component.InstanceID);

            List<string> childItems = new List<string>();
            childItems.Add(Component.ComponentID(CompLifestyleDisplayAll.CLASS_ID, m_component.InstanceID));

            items = childItems.ToArray();
            // Always succeeds with one item, whatever the data manager holds.
            return true;
        }
    }
}
