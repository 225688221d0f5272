/*
 * Supplies the contextual menu layer's fixed item ids, each built by Component.ComponentID from a
 * name and a slot label. GetItems always reports success.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class ComponentContextualMenuLayerCache : ComponentCache
    {
        private List<string> listPackageId = new List<string>();

        public ComponentContextualMenuLayerCache()
        {
        }

        public override bool GetItems(out string[] items)
        {
            // Four entries, with s/mvcontents appearing twice: once for Left and once for graphic.
            string[] list = {
                Component.ComponentID("s/mvcontents", "Left"),
                Component.ComponentID("s/mvmobile", "Left"),
                Component.ComponentID("s/mviotcamera", "Left"),
                Component.ComponentID("s/mvcontents", "graphic"),
            };
            items = list;
            return true;
        }
        public void SetItems(List<string> list)
        {
            // Keeps the caller's list reference as is.
            listPackageId = list;
        }
    }
}
