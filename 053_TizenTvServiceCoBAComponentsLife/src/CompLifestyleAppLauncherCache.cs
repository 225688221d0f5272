/*
 * Supplies the child component ids for the app launcher. It emits one launcher layer id for each
 * data child of this component's instance, followed by one edit layer entry.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.SmartTip.Command;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleAppLauncherCache : ComponentCache
    {
        public CompLifestyleAppLauncherCache(Component parent)
            : base(parent)
        {

        }

        public override bool GetItems(out string[] items)
        {
            List<string> itemList = new List<string>();

            foreach (string id in Data.LifestyleHomeDataManager.GetInstance().Childs(m_component.InstanceID))
            {
                itemList.Add(Component.ComponentID (CompLifestyleAppLauncherLayer.CLASS_ID, id));
            }
            // Appended after the loop, so the edit layer is always last; with no data children it
            // is the only item.
            itemList.Add(CompLifestyleAppLauncherEditLayer.CLASS_ID);
            items = itemList.ToArray();

            return true;
        }
    }
}
