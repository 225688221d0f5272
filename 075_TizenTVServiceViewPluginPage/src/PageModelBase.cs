using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The home's model of its pages: the tree of tiles it builds from the entities the CoBA core
    /// adds (one tile an entity, its elements read from their UIJson, its children in the order
    /// of the child list the core gives), and the view models that watch it. While UI updates are
    /// off (a bulk operation, or before the presentation starts) changes are kept and told when
    /// they are on again.
    /// </summary>
    public partial class PageModelBase
    {
        private readonly Dictionary<string, Tile> tiles = new Dictionary<string, Tile>();
        private readonly Dictionary<string, List<string>> childOrder = new Dictionary<string, List<string>>();
        private readonly List<ListViewModel> observers = new List<ListViewModel>();
        private readonly List<Tile> pending = new List<Tile>();
        private bool uiUpdateEnabled = true;
        private PriorityHandler priorityHandler;
        private GetPathHandler getURLHandler;
        private UseDoneImageHandler useDoneHandler;

        /// <summary>How many rows the views keep in step (kept for the views).</summary>
        public int SyncRange { get; set; }

        public void SetPriorityHandler(PriorityHandler handler)
        {
            priorityHandler = handler;
        }

        public void SetGetURLHandler(GetPathHandler handler)
        {
            getURLHandler = handler;
            JsonParser.SetPathHandler(handler);
        }

        public void SetUseDoneHandler(UseDoneImageHandler handler)
        {
            useDoneHandler = handler;
        }

        /// <summary>
        /// The view model watches the model from now on; one without a root takes the page's root
        /// when the core added it before the view model was made.
        /// </summary>
        public void AddObserver(ListViewModel viewModel)
        {
            if (viewModel != null && !observers.Contains(viewModel))
            {
                observers.Add(viewModel);
                if (viewModel.Root == null && RootTile != null)
                {
                    viewModel.SetRoot(RootTile);
                }
            }
        }

        public void EnableUiUpdate()
        {
            uiUpdateEnabled = true;
            var changed = new List<Tile>(pending);
            pending.Clear();
            foreach (var tile in changed)
            {
                Notify(tile);
            }
        }

        public void DisableUiUpdate()
        {
            uiUpdateEnabled = false;
        }

        private void Notify(Tile tile)
        {
            if (!uiUpdateEnabled)
            {
                if (!pending.Contains(tile))
                {
                    pending.Add(tile);
                }
                return;
            }
            foreach (var viewModel in observers.ToArray())
            {
                viewModel.OnModelChanged(tile);
            }
        }

        /// <summary>The page's root tile (the parent FindFocusPriorityChild takes when given none).</summary>
        protected virtual Tile RootTile => null;

        /// <summary>The tile of the entity; null when it was not added.</summary>
        public Tile GetTile(Entity entity)
        {
            return entity?.ID != null && tiles.TryGetValue(entity.ID, out Tile tile) ? tile : null;
        }

        public Entity MapEntity(Tile tile)
        {
            return tile?.ViewPluginEntity;
        }

        /// <summary>
        /// The child of parent (the root when null) that takes the focus first: the visible one the priority handler
        /// ranks highest, else the first visible one; null when it has none.
        /// </summary>
        public Entity FindFocusPriorityChild(Entity parent = null)
        {
            Tile tile = parent == null ? RootTile : GetTile(parent);
            if (tile == null)
            {
                return null;
            }
            Tile best = null;
            int bestPriority = int.MinValue;
            foreach (var child in tile.Children)
            {
                if (!child.Visible || child.ViewPluginEntity == null)
                {
                    continue;
                }
                int priority = priorityHandler?.Invoke(child.ViewPluginEntity) ?? 0;
                if (best == null || priority > bestPriority)
                {
                    best = child;
                    bestPriority = priority;
                }
            }
            return best?.ViewPluginEntity;
        }

        /// <summary>
        /// Adds the entity's tile under the parent's (a root when parent is null); childList is
        /// the order of its children. An entity added again is updated and moved to parent.
        /// </summary>
        public virtual Tile AddItem(Entity parent, Entity entity, List<string> childList, bool force = false)
        {
            if (entity?.ID == null)
            {
                return null;
            }
            if (!tiles.TryGetValue(entity.ID, out Tile tile))
            {
                tile = new Tile(entity);
                tiles[entity.ID] = tile;
            }
            tile.ViewPluginEntity = entity;
            ReadElements(tile, entity);
            if (childList != null)
            {
                childOrder[entity.ID] = new List<string>(childList);
                Reorder(tile);
            }

            Tile parentTile = GetTile(parent);
            if (parentTile != null && tile.Parent != parentTile)
            {
                tile.Parent?.Children.Remove(tile);
                tile.Parent = parentTile;
                parentTile.Children.Add(tile);
                Reorder(parentTile);
            }
            FSLogger.Debug($"AddItem {entity.ID} under {parentTile?.ID}: {tile.CurrentElement?.Type}");
            Notify(tile);
            return tile;
        }

        /// <summary>Reads the entity's (or replace's) elements and visibility again.</summary>
        public void UpdateItem(Entity entity, Entity replace = null)
        {
            Tile tile = GetTile(entity);
            if (tile == null)
            {
                return;
            }
            if (replace != null)
            {
                tile.ViewPluginEntity = replace;
            }
            ReadElements(tile, tile.ViewPluginEntity);
            Notify(tile);
        }

        /// <summary>The entity's children in a new order (their ids).</summary>
        public void UpdateChild(Entity entity, List<string> childList)
        {
            Tile tile = GetTile(entity);
            if (tile == null)
            {
                return;
            }
            childOrder[entity.ID] = childList != null ? new List<string>(childList) : new List<string>();
            Reorder(tile);
            Notify(tile);
        }

        /// <summary>An image a tile waits for is there: its tile reads its elements again.</summary>
        public void NotifyDownloadDone(string url)
        {
            foreach (var tile in new List<Tile>(tiles.Values))
            {
                if (tile.CurrentElement?.UnloadedUrls?.Contains(url) == true)
                {
                    ReadElements(tile, tile.ViewPluginEntity);
                    Notify(tile);
                }
            }
        }

        private static void ReadElements(Tile tile, Entity entity)
        {
            tile.Elements.Clear();
            tile.CurrentElement = null;
            tile.Visible = entity.Visible;
            tile.LoadError = false;
            foreach (var element in entity.Elements ?? new Element[0])
            {
                var tileElement = new TileElement(tile, element);
                if (!JsonParser.Parse(element, tileElement))
                {
                    tile.LoadError |= element == entity.CurrentElement;
                }
                tile.Elements.Add(tileElement);
                if (element == entity.CurrentElement)
                {
                    tile.CurrentElement = tileElement;
                }
            }
        }

        /// <summary>Orders the tile's children by its child list; children not in it keep their place after.</summary>
        private void Reorder(Tile tile)
        {
            if (tile?.ID == null || !childOrder.TryGetValue(tile.ID, out List<string> order))
            {
                return;
            }
            var sorted = tile.Children.OrderBy(child => Rank(order, child)).ToList();
            tile.Children.Clear();
            tile.Children.AddRange(sorted);
        }

        private static int Rank(List<string> order, Tile tile)
        {
            int i = order.IndexOf(tile.ID);
            return i < 0 ? int.MaxValue : i;
        }
    }
}
