using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// What the PC-on-screen page plug-in (130) asks of the model: that the core brings the
    /// children a page shows (the first rows, "sync range") into the model, that the rows a stopped
    /// page no longer keeps leave it again, and that the home's placeholder tiles go.
    /// </summary>
    public partial class PageModelBase
    {
        /// <summary>Removes the placeholder tiles (Dummy) from the tree.</summary>
        public void ClearDummyTiles()
        {
            foreach (var tile in tiles.Values.ToList())
            {
                foreach (var dummy in tile.Children.Where(child => child.Dummy).ToList())
                {
                    tile.Children.Remove(dummy);
                    dummy.Parent = null;
                    Notify(tile);
                }
            }
        }

        /// <summary>
        /// Asks the core for the children of the tile parentId that the model does not hold yet:
        /// only childId when one is given, else the first range of its child list (all when range is 0 or less).
        /// </summary>
        public void SyncChild(string parentId, string childId, int range)
        {
            if (parentId == null || !childOrder.TryGetValue(parentId, out List<string> order))
            {
                return;
            }
            tiles.TryGetValue(parentId, out Tile parent);
            IEnumerable<string> ids = childId != null ? order.Where(id => id == childId) : (range > 0 ? order.Take(range) : order);
            foreach (var id in ids.ToList())
            {
                if (!tiles.ContainsKey(id))
                {
                    FSLogger.Debug($"SyncChild {id} of {parentId}");
                    RequestManager.GetInstance().RequestCreate(id, parent?.ViewPluginEntity, true);
                }
            }
        }

        /// <summary>Asks the core for every child below the entity's tile that the model does not hold yet.</summary>
        public void SyncAll(Entity entity)
        {
            Tile tile = GetTile(entity);
            if (tile == null)
            {
                return;
            }
            SyncChild(tile.ID, null, 0);
            foreach (var child in tile.Children.ToList())
            {
                SyncAll(child.ViewPluginEntity);
            }
        }

        /// <summary>Asks the core for the first SyncRange children of each child of the entity's tile.</summary>
        public void CreateChildSyncRange(Entity entity)
        {
            Tile tile = GetTile(entity);
            foreach (var child in tile?.Children.ToList() ?? new List<Tile>())
            {
                SyncChild(child.ID, null, SyncRange);
            }
        }

        /// <summary>The child (with all below it) leaves the model under root, and the core is asked to destroy it.</summary>
        public void DeleteAll(Tile root, Tile child)
        {
            if (root == null || child == null || !root.Children.Remove(child))
            {
                return;
            }
            child.Parent = null;
            var stack = new Stack<Tile>();
            stack.Push(child);
            while (stack.Count > 0)
            {
                var tile = stack.Pop();
                if (tile.ID != null)
                {
                    tiles.Remove(tile.ID);
                }
                foreach (var c in tile.Children)
                {
                    stack.Push(c);
                }
            }
            RequestManager.GetInstance().RequestChild(child.ViewPluginEntity, RequestType.DestroyRequest, false);
            Notify(root);
        }
    }
}
