using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The view model of a page that lists groups: the children of its root tile (one group a
    /// visible child; a child without children of its own only when KeepEmptyGroups). It watches
    /// the page model and tells its views when its entry tile (the first group) or its groups
    /// change.
    /// </summary>
    public partial class ListViewModel
    {
        private readonly List<PageViewBase> views = new List<PageViewBase>();
        protected List<TileViewModel> groups = new List<TileViewModel>();

        public ListViewModel(PageModelBase model)
        {
            Model = model;
        }

        public PageModelBase Model { get; }

        /// <summary>Whether a group with no tiles of its own is listed.</summary>
        public bool KeepEmptyGroups { get; set; }

        public Tile Root { get; private set; }

        public void SetRoot(Tile root)
        {
            Root = root;
            Refresh(true);
        }

        /// <summary>The view hears the changes from now on; with groups already there it is told its entry tile at once.</summary>
        public void AddObserver(PageViewBase view)
        {
            if (view != null && !views.Contains(view))
            {
                views.Add(view);
                if (groups.Count > 0)
                {
                    view.OnNotify(new PageViewModelEventArgs(PageEventArgs.PageEventType.PATentrytile));
                }
            }
        }

        public IReadOnlyList<TileViewModel> GetGroupList()
        {
            return groups;
        }

        /// <summary>A tile of the page model changed: the groups are read again when it is the root or below it.</summary>
        internal void OnModelChanged(Tile tile)
        {
            OnNotify(new PageModelEventArgs(PageEventArgs.PageEventType.DataChanged, tile));
        }

        /// <summary>The page model changed (args.Parent: the tile that changed); the view model reads its groups again when it is concerned.</summary>
        public virtual void OnNotify(PageModelEventArgs args)
        {
            Tile tile = args?.Parent;
            if (Root == null || tile == null)
            {
                return;
            }
            // Any tile below the root counts: a page's groups show (and count) the tiles in their rows.
            for (Tile t = tile; t != null; t = t.Parent)
            {
                if (t == Root)
                {
                    OnDataChanged();
                    return;
                }
            }
        }

        private void Refresh(bool rootChanged)
        {
            Tile oldEntry = groups.Count > 0 ? groups[0].Tile : null;
            var (newGroups, newItems) = GenerateGroupsAndItems();
            SetGroupsAndItems(newGroups, newItems);
            Tile entry = groups.Count > 0 ? groups[0].Tile : null;
            FSLogger.Debug($"ListViewModel groups of {Root?.ID}: {groups.Describe()}");
            if (entry != oldEntry || (rootChanged && entry != null))
            {
                Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.PATentrytile));
            }
            else
            {
                Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.PATgroups));
            }
        }

        protected void Notify(PageViewModelEventArgs args)
        {
            foreach (var view in views.ToArray())
            {
                view.OnNotify(args);
            }
        }
    }
}
