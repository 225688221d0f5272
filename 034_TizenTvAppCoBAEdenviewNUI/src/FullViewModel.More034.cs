using System;
using System.Collections.Generic;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>
    /// What the home's full view (034) asks more of the full-screen view model (045's class, built
    /// into 034 too): the sidebar's items (the categories and the composite groups), the focused
    /// tile, the positions of tiles, and the two special tiles among the root's children, the vendor logo
    /// (element type "VendorLogo") and the partial UI's root (the menu category, element type
    /// "SysMultiLayer": the source and settings keys open its page; it stays in the sidebar too), with
    /// an event when one of them comes, changes or goes.
    /// </summary>
    partial class FullViewModel
    {
        internal const string VendorLogoType = "VendorLogo";
        internal const string PartialUIType = "SysMultiLayer";

        internal enum ChangedEventType
        {
            Added,
            Changed,
            Deleted
        }

        internal class SpecialTVMChangedEventArgs : EventArgs
        {
            internal SpecialTVMChangedEventArgs(ChangedEventType eventType)
            {
                EventType = eventType;
            }

            internal ChangedEventType EventType { get; }
        }

        internal event EventHandler<SpecialTVMChangedEventArgs> VendorLogoChangedEventHandler;
        internal event EventHandler<SpecialTVMChangedEventArgs> PartialUIChangedEventHandler;

        private Tile focusedTile = null;
        private Tile vendorLogoTile = null;
        private Tile partialUITile = null;

        internal Tile GetRoot()
        {
            return Root;
        }

        internal void SetFocusedTile(Tile tile)
        {
            focusedTile = tile;
        }

        internal Tile GetFocusedTile()
        {
            return focusedTile;
        }

        /// <summary>
        /// The items of each group as the sidebar lists them: group 0 holds the root's tiles (the
        /// categories, and system tiles of their own), whose height HomeController.UpdateGroupGap
        /// measures to put the next group at the bottom; each composite tile ("SysMultiLayer") is a
        /// group after it, followed by its visible system tiles. The vendor logo is no item.
        /// </summary>
        internal IReadOnlyList<IReadOnlyList<TileViewModel>> GetDataList()
        {
            CheckSpecialTiles();
            var categories = new List<TileViewModel>();
            var list = new List<IReadOnlyList<TileViewModel>> { categories };
            foreach (var group in GetGroupList())
            {
                if (group.Tile == vendorLogoTile)
                {
                    continue;
                }
                if (group.Type != "SysMultiLayer")
                {
                    categories.Add(new TileViewModel(group.Tile) { GroupIndex = 0, ItemIndex = categories.Count });
                    continue;
                }
                var items = new List<TileViewModel> { new TileViewModel(group.Tile) { GroupIndex = list.Count, ItemIndex = 0 } };
                foreach (var child in group.Tile.Children)
                {
                    if (child.Visible)
                    {
                        items.Add(new TileViewModel(child) { GroupIndex = list.Count, ItemIndex = items.Count });
                    }
                }
                list.Add(items);
            }
            return list;
        }

        internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            var data = GetDataList();
            if (groupIndex < 0 || groupIndex >= data.Count || itemIndex < 0 || itemIndex >= data[groupIndex].Count)
            {
                return null;
            }
            return data[groupIndex][itemIndex];
        }

        internal int GetTotalCount()
        {
            int count = 0;
            foreach (var group in GetDataList())
            {
                count += group.Count;
            }
            return count;
        }

        /// <summary>The place of the tile in the list; null when it is not in it.</summary>
        internal ListViewModel.Position GetPosition(Tile tile)
        {
            if (tile == null)
            {
                return null;
            }
            var data = GetDataList();
            for (int g = 0; g < data.Count; g++)
            {
                for (int i = 0; i < data[g].Count; i++)
                {
                    if (data[g][i].Tile == tile || data[g][i].Tile.ID == tile.ID)
                    {
                        return new ListViewModel.Position(g, i);
                    }
                }
            }
            return null;
        }

        internal Tile GetTile(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            foreach (var group in GetDataList())
            {
                foreach (var item in group)
                {
                    if (item.Tile.ID == id)
                    {
                        return item.Tile;
                    }
                }
            }
            return null;
        }

        /// <summary>The item was chosen: the tile tells its app (the presentation sends OnSelected).</summary>
        internal void OnItemClick(int groupIndex, int itemIndex)
        {
            GetTileViewModel(groupIndex, itemIndex)?.Tile?.InvokeSelected();
        }

        /// <summary>Whether the focused tile is a system tile ("Global..." or "SystemTileView").</summary>
        internal bool FocusOnSystemTile()
        {
            string type = focusedTile?.CurrentElement?.Type;
            return type != null && (type.StartsWith("Global") || type == "SystemTileView");
        }

        /// <summary>The item whose element asks for the default focus, else the first item.</summary>
        internal Tile DefaultFocusTile()
        {
            Tile first = null;
            foreach (var group in GetDataList())
            {
                foreach (var item in group)
                {
                    if (item.CurrentElement?.DefaultFocus == true)
                    {
                        return item.Tile;
                    }
                    first = first ?? item.Tile;
                }
            }
            return first;
        }

        internal TileViewModel GetVendorLogo()
        {
            CheckSpecialTiles();
            return vendorLogoTile != null ? new TileViewModel(vendorLogoTile) : null;
        }

        internal TileViewModel GetPartialUITVM()
        {
            CheckSpecialTiles();
            return partialUITile != null ? new TileViewModel(partialUITile) : null;
        }

        private Tile FindRootChild(string type)
        {
            if (Root == null)
            {
                return null;
            }
            foreach (var child in Root.Children)
            {
                if (child.CurrentElement?.Type == type)
                {
                    return child;
                }
            }
            return null;
        }

        private void CheckSpecialTiles()
        {
            CheckSpecialTile(ref vendorLogoTile, FindRootChild(VendorLogoType), VendorLogoChangedEventHandler);
            CheckSpecialTile(ref partialUITile, FindRootChild(PartialUIType), PartialUIChangedEventHandler);
        }

        private void CheckSpecialTile(ref Tile current, Tile found, EventHandler<SpecialTVMChangedEventArgs> handler)
        {
            if (current == found)
            {
                return;
            }
            ChangedEventType type = current == null ? ChangedEventType.Added : (found == null ? ChangedEventType.Deleted : ChangedEventType.Changed);
            current = found;
            handler?.Invoke(this, new SpecialTVMChangedEventArgs(type));
        }
    }
}
