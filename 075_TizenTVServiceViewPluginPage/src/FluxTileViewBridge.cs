using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The bridge between a page's rows of tile view models (groups of items) and a FLUX list:
    /// the list asks it for the counts and item types, it makes a TileView for a type
    /// (CreateViewForType), binds the item's view model to it (BindData), follows its focus
    /// (Tile_FocusGained / Tile_FocusLost) and disposes it (DisposeItem).
    /// </summary>
    public abstract partial class FluxTileViewBridge : Bridge
    {
        /// <summary>The attribute the made views get (set by the page's layer).</summary>
        protected TileViewAttribute tileViewAttribute = null;

        protected FluxTileViewBridge(IReadOnlyList<IReadOnlyList<TileViewModel>> viewData, IReadOnlyList<TileViewModel> groupList)
        {
            ViewData = viewData;
            GroupList = groupList;
        }

        /// <summary>The items, a list a group.</summary>
        public IReadOnlyList<IReadOnlyList<TileViewModel>> ViewData { get; private set; }

        /// <summary>The view model of each group (its title tile).</summary>
        public IReadOnlyList<TileViewModel> GroupList { get; private set; }

        // Whether ViewData/GroupList are the bridge's own copies (made at the first change, see Editable).
        private bool ownData;

        /// <summary>New data (the list is told to reset).</summary>
        public void SetData(IReadOnlyList<IReadOnlyList<TileViewModel>> viewData, IReadOnlyList<TileViewModel> groupList)
        {
            ViewData = viewData;
            GroupList = groupList;
            ownData = false;
            NotifyDataReset();
        }

        public TileViewModel GetItem(int groupIndex, int itemIndex)
        {
            if (ViewData == null || groupIndex < 0 || groupIndex >= ViewData.Count)
            {
                return null;
            }
            var group = ViewData[groupIndex];
            return group == null || itemIndex < 0 || itemIndex >= group.Count ? null : group[itemIndex];
        }

        public override int GetGroupCount() => ViewData?.Count ?? 0;

        public override int GetItemCount(int groupIndex)
        {
            return ViewData == null || groupIndex < 0 || groupIndex >= ViewData.Count ? 0 : ViewData[groupIndex]?.Count ?? 0;
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            TileViewModel data = GetItem(groupIndex, itemIndex);
            return data == null ? "" : GetItemType(data) ?? "";
        }

        /// <summary>The type of the view an item gets: its tile's type.</summary>
        protected virtual string GetItemType(TileViewModel data)
        {
            return data?.Type;
        }

        public override Component OnCreateItemView(string viewType)
        {
            TileView view = CreateViewForType(viewType);
            if (view == null)
            {
                return null;
            }
            if (view.Attribute == null)
            {
                view.Attribute = tileViewAttribute;
            }
            view.FocusGained += Tile_FocusGained;
            view.FocusLost += Tile_FocusLost;
            return view;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            TileViewModel data = GetItem(groupIndex, itemIndex);
            if (itemView is TileView view && data != null)
            {
                data.GroupIndex = groupIndex;
                data.ItemIndex = itemIndex;
                BindData(view, data);
            }
        }

        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView is TileView view)
            {
                view.FocusGained -= Tile_FocusGained;
                view.FocusLost -= Tile_FocusLost;
                DisposeItem(view);
            }
            else
            {
                base.OnDestroyItemView(itemView);
            }
        }

        /// <summary>The view of that type (null: the list makes none).</summary>
        protected abstract TileView CreateViewForType(string type);

        protected virtual void BindData(TileView view, TileViewModel data)
        {
            view.BindData(data);
        }

        public virtual void DisposeItem(TileView view)
        {
            view?.DisposeItem();
        }

        /// <summary>The look of a group's divider (the layers fill the map; none by default).</summary>
        public virtual void GetGroupDividerProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
        }

        protected virtual void Tile_FocusGained(object sender, EventArgs e)
        {
        }

        protected virtual void Tile_FocusLost(object sender, EventArgs e)
        {
        }
    }
}
