using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The view model's lookups and calls that the page plug-ins' layer views (130, 036) make: the
    /// root, the item views' models by place, the counts, the selection of an item, and the view
    /// that stops listening.
    /// </summary>
    public partial class ListViewModel
    {
        /// <summary>Tile types the page's tile views treat on their own.</summary>
        public enum ContentType
        {
            SettingPreview,
        }

        public Tile GetRoot()
        {
            return Root;
        }

        /// <summary>The model of the item at (group, item); null when there is none.</summary>
        public TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            if (groupIndex < 0 || groupIndex >= items.Count || itemIndex < 0 || itemIndex >= items[groupIndex].Count)
            {
                return null;
            }
            return items[groupIndex][itemIndex];
        }

        /// <summary>The items of all groups, as the views show them.</summary>
        public IReadOnlyList<IReadOnlyList<TileViewModel>> GetDataList()
        {
            return items;
        }

        public int GetChildCount(int groupIndex)
        {
            return groupIndex >= 0 && groupIndex < items.Count ? items[groupIndex].Count : 0;
        }

        public int GetTotalCount()
        {
            return items.Sum(list => list.Count);
        }

        public Position GetPosition(Tile tile)
        {
            return FindChildPosition(tile);
        }

        /// <summary>The item at (group, item) was selected: its tile tells its entity (which acts on it).</summary>
        public virtual void OnItemClick(int groupIndex, int itemIndex)
        {
            GetTileViewModel(groupIndex, itemIndex)?.Tile?.InvokeSelected();
        }

        /// <summary>The view hears no more changes.</summary>
        public void RemoveObserver(PageViewBase view)
        {
            views.Remove(view);
        }
    }
}
