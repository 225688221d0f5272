using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The item changes the Edenview home's sidebar (034) makes through its bridge: an item
    /// replaced, inserted or removed in the bridge's data (the group's list must be a writable
    /// list) and the list told, or all data new.
    /// </summary>
    public abstract partial class FluxTileViewBridge
    {
        public void Reset(IReadOnlyList<IReadOnlyList<TileViewModel>> viewData, IReadOnlyList<TileViewModel> groupList)
        {
            SetData(viewData, groupList);
        }

        public TileViewModel GetDataItem(int groupIndex, int itemIndex)
        {
            return GetItem(groupIndex, itemIndex);
        }

        public TileViewModel GetGroupItem(int groupIndex)
        {
            return GroupList == null || groupIndex < 0 || groupIndex >= GroupList.Count ? null : GroupList[groupIndex];
        }

        public void Update(int groupIndex, int itemIndex, TileViewModel data)
        {
            if (GroupItems(groupIndex) is IList<TileViewModel> items && !items.IsReadOnly && itemIndex >= 0 && itemIndex < items.Count)
            {
                items[itemIndex] = data;
                NotifyDataChanged(groupIndex, itemIndex, 1);
            }
        }

        public void InsertItem(int groupIndex, int itemIndex, TileViewModel data)
        {
            if (GroupItems(groupIndex) is IList<TileViewModel> items && !items.IsReadOnly && itemIndex >= 0 && itemIndex <= items.Count)
            {
                items.Insert(itemIndex, data);
                NotifyDataInserted(groupIndex, itemIndex, 1);
            }
        }

        /// <summary>motionEnabled / keepFocus: how the list shows the removal (it has no motion; the focus follows its own rule).</summary>
        public void Remove(int groupIndex, int itemIndex, bool motionEnabled, bool keepFocus)
        {
            if (GroupItems(groupIndex) is IList<TileViewModel> items && !items.IsReadOnly && itemIndex >= 0 && itemIndex < items.Count)
            {
                items.RemoveAt(itemIndex);
                NotifyDataRemoved(groupIndex, itemIndex, 1);
            }
        }

        private IReadOnlyList<TileViewModel> GroupItems(int groupIndex)
        {
            // Changes go to the bridge's own copy, never to the view model's lists.
            Editable();
            return ViewData == null || groupIndex < 0 || groupIndex >= ViewData.Count ? null : ViewData[groupIndex];
        }
    }
}
