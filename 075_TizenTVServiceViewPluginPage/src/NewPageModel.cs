using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The Edenview home's (034) page model: the tree of tiles of the first screen ("s/firstscreen":
    /// the sidebar's categories, their pages, rows and tiles) on PageModel, looked up by id
    /// (also under a given parent), by entity and by position (parents, children, the child that
    /// takes the focus first). The widgets (138) find the category tiles through it.
    /// </summary>
    public partial class NewPageModel : PageModel
    {
        private static readonly NewPageModel instance = new NewPageModel();

        private NewPageModel()
        {
        }

        public static new NewPageModel GetInstance()
        {
            return instance;
        }

        /// <summary>The tile of that id under the tile of parentId (searched in its subtree).</summary>
        public Tile GetTile(string id, string parentId)
        {
            return Find(Find(Root, parentId), id);
        }

        public Entity GetEntity(Tile tile)
        {
            return MapEntity(tile);
        }

        public IReadOnlyList<Tile> GetChildren(Tile tile)
        {
            return tile?.Children;
        }

        /// <summary>The ancestor depth levels up (1 = the parent); null above the root.</summary>
        public Tile GetParent(Tile tile, int depth = 1)
        {
            Tile current = tile;
            for (int i = 0; i < depth && current != null; i++)
            {
                current = current.Parent;
            }
            return current;
        }

        /// <summary>The child of parent (the root when null) that takes the focus first.</summary>
        public Tile FindFocusPriorityChild(Tile parent = null)
        {
            Tile tile = parent ?? Root;
            if (tile == null || (tile != Root && MapEntity(tile) == null))
            {
                return null;
            }
            return GetTile(base.FindFocusPriorityChild(tile == Root ? null : MapEntity(tile)));
        }

        /// <summary>From parent down, the chain of children that take the focus first (parent not included).</summary>
        public List<Tile> FindFocusPriorityChildList(Tile parent)
        {
            var list = new List<Tile>();
            for (Tile child = FindFocusPriorityChild(parent); child != null; child = FindFocusPriorityChild(child))
            {
                list.Add(child);
            }
            return list;
        }
    }
}
