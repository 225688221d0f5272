using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The bridge between a layer's rows of data (groups of items) and an NList: the list asks it
    /// for the counts and item types, it makes a view for a type (CreateViewForType), binds the
    /// item's data to it (BindData), follows its focus (Tile_FocusGained / Tile_FocusLost) and
    /// disposes it (DisposeItem). (FluxTileViewBridge of 075 is the same for the FLUX ListBase.)
    /// </summary>
    public abstract class NextHomeBindBridge<TData, TView> : NListBridge where TData : class where TView : Component
    {
        protected NextHomeBindBridge(IReadOnlyList<IReadOnlyList<TData>> viewData, IReadOnlyList<TData> groupList)
        {
            ViewData = viewData;
            GroupList = groupList;
        }

        private readonly Dictionary<int, bool> firstFocusOnGroup = new Dictionary<int, bool>();

        /// <summary>The items, a list a group.</summary>
        public IReadOnlyList<IReadOnlyList<TData>> ViewData { get; private set; }

        /// <summary>Whether the group has not had the focus yet since the last reset (its title is read then).</summary>
        protected bool GetFirstFocusOnGroup(int groupIndex)
        {
            return !firstFocusOnGroup.TryGetValue(groupIndex, out bool first) || first;
        }

        protected void SetFirstFocusOnGroup(int groupIndex, bool first)
        {
            firstFocusOnGroup[groupIndex] = first;
        }

        protected void ResetFirstFocusOnGroup()
        {
            firstFocusOnGroup.Clear();
        }

        /// <summary>The bridge's own copy of the data, changed item by item by the layer (the list redraws on NotifyDataChanged).</summary>
        private List<List<TData>> Rows()
        {
            var rows = new List<List<TData>>();
            if (ViewData != null)
            {
                foreach (var row in ViewData)
                {
                    rows.Add(row == null ? new List<TData>() : new List<TData>(row));
                }
            }
            return rows;
        }

        /// <summary>New data: the layer's rows and their groups.</summary>
        public void Reset(IReadOnlyList<IReadOnlyList<TData>> viewData, IReadOnlyList<TData> groupList)
        {
            ViewData = viewData;
            GroupList = groupList;
            ViewData = Rows();
        }

        public void Clear()
        {
            ViewData = new List<List<TData>>();
            GroupList = new List<TData>();
            ResetFirstFocusOnGroup();
        }

        public void InsertItem(int groupIndex, int itemIndex, TData data, bool preLoading = false)
        {
            var rows = Rows();
            while (rows.Count <= groupIndex)
            {
                rows.Add(new List<TData>());
            }
            rows[groupIndex].Insert(global::System.Math.Clamp(itemIndex, 0, rows[groupIndex].Count), data);
            ViewData = rows;
        }

        public void Remove(int groupIndex, int itemIndex, bool notify = true, bool enableMotion = false)
        {
            var rows = Rows();
            if (groupIndex >= 0 && groupIndex < rows.Count && itemIndex >= 0 && itemIndex < rows[groupIndex].Count)
            {
                rows[groupIndex].RemoveAt(itemIndex);
                ViewData = rows;
            }
        }

        public void Update(int groupIndex, int itemIndex, TData data, bool notify = true)
        {
            var rows = Rows();
            if (groupIndex >= 0 && groupIndex < rows.Count && itemIndex >= 0 && itemIndex < rows[groupIndex].Count)
            {
                rows[groupIndex][itemIndex] = data;
                ViewData = rows;
            }
        }

        public void UpdateGroup(int groupIndex, TData data)
        {
            if (GroupList != null && groupIndex >= 0 && groupIndex < GroupList.Count)
            {
                var groups = new List<TData>(GroupList);
                groups[groupIndex] = data;
                GroupList = groups;
                NotifyTitleChanged(groupIndex);
            }
        }

        /// <summary>Moves an item in its group (edit mode).</summary>
        public void Move(int groupIndex, int fromItemIndex, int toItemIndex)
        {
            var rows = Rows();
            if (groupIndex < 0 || groupIndex >= rows.Count)
            {
                return;
            }
            var row = rows[groupIndex];
            if (fromItemIndex < 0 || fromItemIndex >= row.Count || toItemIndex < 0 || toItemIndex >= row.Count)
            {
                return;
            }
            TData item = row[fromItemIndex];
            row.RemoveAt(fromItemIndex);
            row.Insert(toItemIndex, item);
            ViewData = rows;
            NotifyDataMoved(groupIndex, fromItemIndex, toItemIndex);
        }

        /// <summary>The data of each group (its title tile).</summary>
        public IReadOnlyList<TData> GroupList { get; private set; }

        /// <summary>New data (the list is told to reset).</summary>
        public void SetData(IReadOnlyList<IReadOnlyList<TData>> viewData, IReadOnlyList<TData> groupList)
        {
            ViewData = viewData;
            GroupList = groupList;
            NotifyDataReset();
        }

        public TData GetDataItem(int groupIndex, int itemIndex)
        {
            if (ViewData == null || groupIndex < 0 || groupIndex >= ViewData.Count)
            {
                return null;
            }
            var group = ViewData[groupIndex];
            return group == null || itemIndex < 0 || itemIndex >= group.Count ? null : group[itemIndex];
        }

        public TData GetGroupItem(int groupIndex)
        {
            return GroupList == null || groupIndex < 0 || groupIndex >= GroupList.Count ? null : GroupList[groupIndex];
        }

        public override int GetGroupCount() => ViewData?.Count ?? 0;

        public override int GetItemCount(int groupIndex)
        {
            return ViewData == null || groupIndex < 0 || groupIndex >= ViewData.Count ? 0 : ViewData[groupIndex]?.Count ?? 0;
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            return GetItemType(GetDataItem(groupIndex, itemIndex)) ?? "";
        }

        /// <summary>The type of the view an item gets.</summary>
        protected virtual string GetItemType(TData data)
        {
            return "";
        }

        public override Component OnCreateItemView(string viewType)
        {
            return CreateViewForType(viewType);
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            TData data = GetDataItem(groupIndex, itemIndex);
            if (itemView is TView view && data != null)
            {
                BindData(view, data);
            }
        }

        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView is TView view)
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

        /// <summary>The view of that type.</summary>
        protected abstract TView CreateViewForType(string type);

        protected virtual void BindData(TView view, TData data)
        {
        }

        public override void OnUnbindItemView(Component itemView)
        {
            OnUnBindItemView((itemView as TileView)?.TileType, itemView);
        }

        /// <summary>The view no longer shows its item (it may be bound to another).</summary>
        public virtual void OnUnBindItemView(string itemViewType, Component itemView)
        {
        }

        public virtual void DisposeItem(TView view)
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
