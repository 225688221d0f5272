using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public partial class PageModelBase
    {
        /// <summary>The view model no longer watches the model.</summary>
        public void RemoveObserver(ListViewModel viewModel)
        {
            observers.Remove(viewModel);
        }

        public IReadOnlyList<Tile> GetChildren(Tile tile)
        {
            return tile?.Children;
        }

        /// <summary>
        /// Moves the tile curr in parent's children to just after prev (to the front when prev is
        /// null) and tells the view models. Nothing happens when curr is not a child of parent.
        /// </summary>
        public void MoveItem(Tile parent, Tile prev, Tile curr)
        {
            if (parent == null || curr == null || curr == prev || !parent.Children.Remove(curr))
            {
                return;
            }
            int index = prev == null ? 0 : parent.Children.IndexOf(prev) + 1;
            parent.Children.Insert(index, curr);
            if (childOrder.ContainsKey(parent.ID))
            {
                childOrder[parent.ID] = parent.Children.ConvertAll(child => child.ID);
            }
            Notify(parent);
        }
    }
}
