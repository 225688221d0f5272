using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The bridge's own copy of its groups and items as the page plug-in's layer views (130) change
    /// it change by change (groups added, removed, updated; items inserted, updated, moved), and the
    /// per-group "first focus" flags its spoken texts use. Every change is told to the list.
    /// </summary>
    public abstract partial class FluxTileViewBridge
    {
        private readonly HashSet<int> focusedGroups = new HashSet<int>();

        /// <summary>Whether the group has not had the focus yet since the flags were reset.</summary>
        protected bool GetFirstFocusOnGroup(int groupIndex)
        {
            return !focusedGroups.Contains(groupIndex);
        }

        /// <summary>value false: the group had its first focus; true: it counts as not focused again.</summary>
        protected void SetFirstFocusOnGroup(int groupIndex, bool value)
        {
            if (value)
            {
                focusedGroups.Remove(groupIndex);
            }
            else
            {
                focusedGroups.Add(groupIndex);
            }
        }

        protected void ResetFirstFocusOnGroup()
        {
            focusedGroups.Clear();
        }

        /// <summary>Takes the data (copied) and keeps the place of (group, item) at the offset for the list to restore.</summary>
        public void Reset(int groupIndex, int itemIndex, int offset, IReadOnlyList<IReadOnlyList<TileViewModel>> viewData, IReadOnlyList<TileViewModel> groupList)
        {
            Reset(viewData, groupList);
        }

        /// <summary>Drops all groups and items.</summary>
        public void Clear()
        {
            SetData(new List<List<TileViewModel>>(), new List<TileViewModel>());
        }

        public void AddGroup(int groupIndex, TileViewModel group)
        {
            InsertGroup(groupIndex, group);
        }

        public void InsertGroup(int groupIndex, TileViewModel group)
        {
            var (items, groups) = Editable();
            if (groupIndex < 0 || groupIndex > groups.Count)
            {
                return;
            }
            groups.Insert(groupIndex, group);
            items.Insert(groupIndex, new List<TileViewModel>());
            NotifyGroupAdded();
        }

        public void RemoveGroup(int groupIndex)
        {
            var (items, groups) = Editable();
            if (groupIndex < 0 || groupIndex >= groups.Count)
            {
                return;
            }
            groups.RemoveAt(groupIndex);
            if (groupIndex < items.Count)
            {
                items.RemoveAt(groupIndex);
            }
            NotifyDataReset();
        }

        public void UpdateGroup(int groupIndex, TileViewModel group)
        {
            var (items, groups) = Editable();
            if (groupIndex < 0 || groupIndex >= groups.Count)
            {
                return;
            }
            groups[groupIndex] = group;
            NotifyTitleChanged(groupIndex);
        }

        public void InsertItem(int groupIndex, int itemIndex, TileViewModel data, bool motionEnabled)
        {
            Editable();
            InsertItem(groupIndex, itemIndex, data);
        }

        public void Update(int groupIndex, int itemIndex, TileViewModel data, bool motionEnabled)
        {
            Editable();
            Update(groupIndex, itemIndex, data);
        }

        /// <summary>Moves the item of the group from one place to another (the list follows).</summary>
        public void Move(int groupIndex, int fromIndex, int toIndex)
        {
            var (items, groups) = Editable();
            if (groupIndex < 0 || groupIndex >= items.Count)
            {
                return;
            }
            var list = items[groupIndex];
            if (fromIndex < 0 || fromIndex >= list.Count || toIndex < 0 || toIndex >= list.Count || fromIndex == toIndex)
            {
                return;
            }
            var data = list[fromIndex];
            list.RemoveAt(fromIndex);
            list.Insert(toIndex, data);
            NotifyDataMoved(groupIndex, fromIndex, toIndex);
        }

        /// <summary>The data as lists of the bridge's own (copied from the view model's at the first change).</summary>
        private (List<List<TileViewModel>> items, List<TileViewModel> groups) Editable()
        {
            if (!(ViewData is List<List<TileViewModel>> items && ownData))
            {
                items = new List<List<TileViewModel>>();
                foreach (var group in ViewData ?? new List<List<TileViewModel>>())
                {
                    items.Add(group != null ? new List<TileViewModel>(group) : new List<TileViewModel>());
                }
                var groups = new List<TileViewModel>(GroupList ?? new List<TileViewModel>());
                ViewData = items;
                GroupList = groups;
                ownData = true;
            }
            return ((List<List<TileViewModel>>)ViewData, (List<TileViewModel>)GroupList);
        }
    }
}
