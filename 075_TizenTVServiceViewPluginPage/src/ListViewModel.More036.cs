using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// What the page plug-ins' view models (036, 130) build on: the groups (the root's visible
    /// children) and the items of each group (the group's visible children) as GenerateGroupsAndItems
    /// makes them, and the changes told to the views item by item (Insert/Remove/Update in a group)
    /// and, with NeedNotifyGroup, group by group (InsertGroup/RemoveGroup/UpdateGroup).
    /// </summary>
    public partial class ListViewModel
    {
        protected List<List<TileViewModel>> items = new List<List<TileViewModel>>();

        /// <summary>The root tile (the page's or the layer's).</summary>
        protected Tile root => Root;

        /// <summary>The page model the view model watches.</summary>
        protected PageModelBase refModel => Model;

        public string LogTag { get; protected set; } = "[ListViewModel]";

        /// <summary>Whether the views are told groups inserted, removed and updated.</summary>
        public bool NeedNotifyGroup { get; set; }

        /// <summary>The items of the groups, as the views show them.</summary>
        public IReadOnlyList<IReadOnlyList<TileViewModel>> GetItemList()
        {
            return items;
        }

        /// <summary>Reads the groups and items again and tells the views what changed.</summary>
        public void UpdateAndNotifyViewChange()
        {
            Refresh(false);
        }

        protected virtual void OnDataChanged()
        {
            UpdateAndNotifyViewChange();
        }

        /// <summary>The groups and their items: a group a visible child of the root that has visible children (any with KeepEmptyGroups).</summary>
        protected virtual (List<TileViewModel> groups, List<List<TileViewModel>> items) GenerateGroupsAndItems()
        {
            var retGroups = new List<TileViewModel>();
            var retItems = new List<List<TileViewModel>>();
            foreach (var group in GetVisibleChildren(root, true))
            {
                var children = GetVisibleChildren(group.Tile, false);
                if (children.Count > 0 || KeepEmptyGroups)
                {
                    group.GroupIndex = retGroups.Count;
                    retGroups.Add(group);
                    GenerateItems(group.Tile.ID, children, ref retItems);
                }
            }
            return (retGroups, retItems);
        }

        /// <summary>The visible children of the tile as view models (asGroups: numbered as groups).</summary>
        protected List<TileViewModel> GetVisibleChildren(Tile tile, bool asGroups = false)
        {
            var list = new List<TileViewModel>();
            if (tile == null)
            {
                return list;
            }
            foreach (var child in tile.Children)
            {
                if (child.Visible)
                {
                    var vm = new TileViewModel(child);
                    if (asGroups)
                    {
                        vm.GroupIndex = list.Count;
                    }
                    else
                    {
                        vm.ItemIndex = list.Count;
                    }
                    list.Add(vm);
                }
            }
            return list;
        }

        protected int CountVisibleChildren(Tile tile)
        {
            return tile?.Children.Count(child => child.Visible) ?? 0;
        }

        /// <summary>Adds the group's items (numbered in the group) as the next group of ret.</summary>
        protected void GenerateItems(string groupId, IReadOnlyList<TileViewModel> groupItems, ref List<List<TileViewModel>> ret)
        {
            var list = new List<TileViewModel>(groupItems);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].GroupIndex = ret.Count;
                list[i].ItemIndex = i;
            }
            FSLogger.Debug($"{LogTag} items of {groupId}: {list.Describe()}");
            ret.Add(list);
        }

        /// <summary>The group and item of the tile; null when no item shows it.</summary>
        public virtual Position FindChildPosition(Tile tile)
        {
            for (int g = 0; g < items.Count; g++)
            {
                int i = items[g].FindIndex(vm => vm.Tile == tile);
                if (i >= 0)
                {
                    return new Position(g, i);
                }
            }
            return null;
        }

        /// <summary>The index of the group of the tile; -1 when no group is it.</summary>
        public int FindGroupIndex(Tile tile)
        {
            return tile == null ? -1 : groups.FindIndex(vm => vm.Tile == tile);
        }

        /// <summary>The place nearest to (group, item) that holds an item; null when no group has items.</summary>
        protected Position GetMaxBoundPosition(int groupIndex, int itemIndex)
        {
            if (items.Count == 0)
            {
                return null;
            }
            int g = global::System.Math.Clamp(groupIndex, 0, items.Count - 1);
            for (int k = 0; k < items.Count; k++)
            {
                int candidate = (g + k) % items.Count;
                if (items[candidate].Count > 0)
                {
                    return new Position(candidate, global::System.Math.Clamp(itemIndex, 0, items[candidate].Count - 1));
                }
            }
            return null;
        }

        /// <summary>Drops the groups and items (the views are not told).</summary>
        public void Clear()
        {
            groups = new List<TileViewModel>();
            items = new List<List<TileViewModel>>();
        }

        /// <summary>
        /// Takes the new groups and items and tells the views the changes: with NeedNotifyGroup the
        /// groups gone (last first), the new ones and those whose items changed; else a changed group
        /// list resets the views' children. In each group kept, the items gone (last first), the new
        /// ones and those with a new look; items kept in another order reset the group.
        /// </summary>
        private void SetGroupsAndItems(List<TileViewModel> newGroups, List<List<TileViewModel>> newItems)
        {
            var oldGroups = groups;
            var oldItems = items;
            groups = newGroups ?? new List<TileViewModel>();
            items = newItems ?? new List<List<TileViewModel>>();

            bool sameGroups = oldGroups.Count == groups.Count && oldGroups.Zip(groups, (a, b) => a.SameTile(b)).All(x => x);
            if (!sameGroups)
            {
                if (NeedNotifyGroup)
                {
                    for (int i = oldGroups.Count - 1; i >= 0; i--)
                    {
                        if (!groups.Any(g => g.SameTile(oldGroups[i])))
                        {
                            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.RemoveGroup, null, oldGroups[i], i, null));
                        }
                    }
                    for (int j = 0; j < groups.Count; j++)
                    {
                        if (!oldGroups.Any(g => g.SameTile(groups[j])))
                        {
                            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.InsertGroup, null, groups[j], j, null));
                        }
                    }
                }
                else if (oldGroups.Count > 0)
                {
                    Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ResetChild, null, null, null, null));
                    return;
                }
            }

            for (int j = 0; j < groups.Count && j < items.Count; j++)
            {
                int old = oldGroups.FindIndex(g => g.SameTile(groups[j]));
                if (old < 0 || old >= oldItems.Count)
                {
                    continue;
                }
                if (NotifyItemChanges(j, groups[j], oldItems[old], items[j]) && NeedNotifyGroup)
                {
                    Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.UpdateGroup, null, groups[j], j, null));
                }
            }
        }

        /// <summary>Tells the views the item changes of one group; true when there were any.</summary>
        private bool NotifyItemChanges(int groupIndex, TileViewModel group, List<TileViewModel> oldList, List<TileViewModel> newList)
        {
            var kept = oldList.Where(o => newList.Any(n => n.SameTile(o))).ToList();
            var keptInNew = newList.Where(n => oldList.Any(o => o.SameTile(n))).ToList();
            if (!kept.Zip(keptInNew, (a, b) => a.SameTile(b)).All(x => x))
            {
                Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ResetChild, group, null, groupIndex, null));
                return true;
            }
            bool changed = false;
            for (int i = oldList.Count - 1; i >= 0; i--)
            {
                if (!newList.Any(n => n.SameTile(oldList[i])))
                {
                    Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.Remove, group, oldList[i], groupIndex, i));
                    changed = true;
                }
            }
            for (int i = 0; i < newList.Count; i++)
            {
                TileViewModel before = oldList.FirstOrDefault(o => o.SameTile(newList[i]));
                if (before == null)
                {
                    Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.Insert, group, newList[i], groupIndex, i));
                    changed = true;
                }
                else if (!before.HasSameVersion(newList[i]))
                {
                    Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.Update, group, newList[i], groupIndex, i));
                    changed = true;
                }
            }
            return changed;
        }
    }
}
