/*
 * Builds a routine layer's child list from the base cache's sorted nodes, keeping their order and
 * taking each node value as a component id. When the config value
 * LIFESTYLE_ROUTINE_HASTOHAVEITEMENABLE equals 1, a how-to item with instance "Routine" is added
 * last. Missing base data returns false.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleContentRoutineLayerCache : CompLifestyleBaseCache
    {
        public CompLifestyleContentRoutineLayerCache(Component component) : base(component)
        {
        }

        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC("CompLifestyleContentRoutineLayerCache  InstanceID : %s1", m_component.InstanceID);
            // Only the success of base.GetItems matters; its items are replaced below by the node
            // values from GetNodes.
            if (!base.GetItems(out items))
            {
                FSLogger.ErrorC("CompLifestyleContentRoutineLayerCache [%s1] data was missing!", m_component.InstanceID);
                return false;
            }

            List<SortNode> list = base.GetNodes();
            List<string> strList = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                // A value that is not a string becomes a null entry.
                strList.Add(list[i].Value as string);
                FSLogger.ErrorC(list[i].Value as string);
            }
            int hastohaveitemenable = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LIFESTYLE_ROUTINE_HASTOHAVEITEMENABLE, out hastohaveitemenable);

            if (hastohaveitemenable == 1)
            {
                strList.Add(Component.ComponentID(CompLifestyleHowToContent.CLASS_ID, "Routine"));
            }
            items = strList.ToArray();
            return true;
        }
    }
}
