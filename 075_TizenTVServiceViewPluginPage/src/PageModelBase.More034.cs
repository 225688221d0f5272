using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The model calls of the Edenview home (034's PageModelManager): adds, updates and removes
    /// that tell the view models only when asked (tryNotify), the children of a parent set as a
    /// whole, and a tile's change told afterwards.
    /// </summary>
    public partial class PageModelBase
    {
        public Tile AddItem(Entity parent, Entity entity, bool tryNotify)
        {
            bool enabled = uiUpdateEnabled;
            uiUpdateEnabled = uiUpdateEnabled && tryNotify;
            Tile tile = AddItem(parent, entity, null);
            if (!tryNotify && tile != null)
            {
                pending.Remove(tile);
            }
            uiUpdateEnabled = enabled;
            return tile;
        }

        public void UpdateItem(Entity entity, bool tryNotify)
        {
            Tile tile = GetTile(entity);
            if (tile == null)
            {
                return;
            }
            ReadElements(tile, tile.ViewPluginEntity);
            if (tryNotify)
            {
                Notify(tile);
            }
        }

        /// <summary>The entity's tile (and its subtree) leaves the model and its parent.</summary>
        public void RemoveItem(Entity parent, Entity entity, bool tryNotify)
        {
            Tile tile = GetTile(entity);
            if (tile == null)
            {
                return;
            }
            Tile parentTile = tile.Parent ?? GetTile(parent);
            parentTile?.Children.Remove(tile);
            tile.Parent = null;
            Forget(tile);
            if (tryNotify && parentTile != null)
            {
                Notify(parentTile);
            }
        }

        private void Forget(Tile tile)
        {
            foreach (var child in tile.Children)
            {
                Forget(child);
            }
            if (tile.ID != null)
            {
                tiles.Remove(tile.ID);
                childOrder.Remove(tile.ID);
            }
            pending.Remove(tile);
        }

        /// <summary>The parent's children are these tiles, in this order.</summary>
        public void UpdateTileMap(Tile parentTile, List<Tile> children)
        {
            if (parentTile == null || children == null)
            {
                return;
            }
            foreach (var child in parentTile.Children)
            {
                if (!children.Contains(child))
                {
                    child.Parent = null;
                }
            }
            parentTile.Children.Clear();
            var order = new List<string>();
            foreach (var child in children)
            {
                child.Parent?.Children.Remove(child);
                child.Parent = parentTile;
                parentTile.Children.Add(child);
                order.Add(child.ID);
            }
            childOrder[parentTile.ID] = order;
        }

        /// <summary>Tells the view models that the tile changed.</summary>
        public void TryNotifyDataChanged(Tile tile)
        {
            if (tile != null)
            {
                Notify(tile);
            }
        }
    }
}
