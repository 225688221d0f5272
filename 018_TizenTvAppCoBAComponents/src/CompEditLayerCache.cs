/*
 * Supplies the edit layer's items. In work mode it returns the single item "d/pconscreen.edit" and
 * shows or hides the owning component depending on whether DeviceDataManager reports any items.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompEditLayerCache : ComponentCache
    {
        private string InstanceId { get; set; }

        private Component component = null;

        public CompEditLayerCache(string componentID, Component comp)
        {
            InstanceId = componentID;
            component = comp;
        }

        public override bool GetItems(out string[] items)
        {
            List<string> itemList = new List<string>();

            // Outside work mode nothing is added and visibility is left as it was, but the method
            // still reports success with an empty array.
            if (PConScreen.ResourcePConScreen.workMode)
            {
                if (DeviceDataManager.GetItemCount() > 0)
                {
                    FSLogger.Debug("CompEditLayer::GetItems: visible = true -yh9");
                    itemList.Add("d/pconscreen.edit");
                    component.Visible = true;

                    component.UpdateItem();
                }
                else
                {
                    FSLogger.Debug("CompEditLayer::GetItems: visible = false -yh9");
                    itemList.Add("d/pconscreen.edit");
                    component.Visible = false;
                    component.UpdateItem();
                }
            }
            items = itemList.ToArray();

            return true;
        }

    }
}
