/*
 * Supplies the layer's child items from the MostUsedManager device ID list, reporting failure when
 * that list is null.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    public class CompLauncherLayerList : ComponentCache
    {
        /// <summary>
        /// Constructor of CompLauncherLayerList
        /// </summary>
        public CompLauncherLayerList()
        {
            PreviewLogger.Entry();
        }

        ///<inheritdoc/>
        public override bool GetItems(out string[] items)
        {
            items = Singleton<MostUsedManager>.GetInstance().GetDeviceListIDs();
            // Only null counts as failure; an empty array returns true with no items.
            if (items == null)
            {
                return false;
            }
            return true;
        }
    }
}
