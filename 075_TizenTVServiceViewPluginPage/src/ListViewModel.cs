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
        private List<TileViewModel> groups = new List<TileViewModel>();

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

        /// <summary>A tile of the page model changed: the groups are read again when it is the root, a group or in one.</summary>
        internal void OnModelChanged(Tile tile)
        {
            if (Root == null || tile == null)
            {
                return;
            }
            if (tile == Root || tile.Parent == Root || tile.Parent?.Parent == Root)
            {
                Refresh(false);
            }
        }

        private void Refresh(bool rootChanged)
        {
            Tile oldEntry = groups.Count > 0 ? groups[0].Tile : null;
            var list = new List<TileViewModel>();
            if (Root != null)
            {
                foreach (var child in Root.Children)
                {
                    if (child.Visible && (KeepEmptyGroups || child.Children.Count > 0))
                    {
                        list.Add(new TileViewModel(child) { GroupIndex = list.Count });
                    }
                }
            }
            groups = list;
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

        private void Notify(PageViewModelEventArgs args)
        {
            foreach (var view in views.ToArray())
            {
                view.OnNotify(args);
            }
        }
    }
}
