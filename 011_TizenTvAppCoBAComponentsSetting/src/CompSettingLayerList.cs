/*
 * Supplies the setting layer's child class IDs. It prefers the list manager's current list, and
 * when that list is null or empty it falls back to the default list from the factory-provided
 * creator. A default built this way is recorded with the manager through SetDefaultList. It
 * returns false with null items when no creator exists or no non-empty list results.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingLayerList : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            var currentList = Singleton<CompSettingListManager>.GetInstance().GetCurrentList();

            var layerListFactory = new LayerListFactory();
            var layerListCreator = layerListFactory.LayerListCreatorInstance();
            if (layerListCreator == null)
            {
                items = null;
                return false;
            }

            var defaultList = false;
            if (currentList == null || currentList.Count == 0)
            {
                currentList = layerListCreator.ComponentList();
                defaultList = true;
            }

            if (currentList == null)
            {
                items = null;
                return false;
            }

            if (currentList.Count <= 0)
            {
                items = null;
                return false;
            }

            items = new string[currentList.Count];
            for (int idx = 0; idx < currentList.Count; idx++)
            {
                items[idx] = currentList[idx];
            }

            // Only a freshly built default is stored; a list already held by the manager is copied
            // without being registered again.
            if (defaultList)
            {
                Singleton<CompSettingListManager>.GetInstance().SetDefaultList(currentList);
            }

            return true;
        }
    }
}
