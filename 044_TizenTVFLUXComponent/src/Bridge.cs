using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Supplies a list (<see cref="ListBase"/>) with its data: the groups and items, a view for
    /// each item (made, bound to its item, destroyed), their sizes and dividers. The Notify...
    /// calls tell the list what changed so it rebinds its views and keeps the focus on the item.
    /// </summary>
    public abstract partial class Bridge
    {
        /// <summary>What changed in the data, for the list the bridge is set on.</summary>
        public class ItemEventArgs : EventArgs
        {
            public enum Kinds
            {
                Changed,
                Inserted,
                Removed,
                Moved,
                Reset,
            }

            public Kinds Kind { get; set; }
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
            public int Count { get; set; }
            public int ToIndex { get; set; }
        }

        public event EventHandler<ItemEventArgs> ItemEvent;

        public bool ItemDividerEnabled { get; set; }

        public bool GroupDividerEnabled { get; set; } = true;

        public abstract int GetGroupCount();

        public abstract int GetItemCount(int groupIndex);

        public abstract Component OnCreateItemView(string viewType);

        public abstract void OnBindItemView(Component itemView, int groupIndex, int itemIndex);

        public virtual void OnDestroyItemView(Component itemView)
        {
            itemView?.Dispose();
        }

        public virtual string GetItemViewType(int groupIndex, int itemIndex) => "";

        /// <summary>The item's size in units in a state ("Normal", "Focused" ...); null keeps the view's own.</summary>
        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => null;

        public virtual string GetTitleText(int groupIndex) => "";

        public virtual bool IsNeedItemDivider(int groupIndex, int itemIndex) => false;

        public virtual bool IsNeedGroupDivider(int groupIndex) => false;

        public virtual void OnViewAttachedToWindow(Component itemView)
        {
        }

        public virtual void OnViewDetachedFromWindow(Component itemView)
        {
        }

        public int GetTotalCount()
        {
            int total = 0;
            for (int g = 0; g < GetGroupCount(); g++)
            {
                total += GetItemCount(g);
            }
            return total;
        }

        public void NotifyDataChanged(int groupIndex, int itemIndex, int count)
            => Raise(ItemEventArgs.Kinds.Changed, groupIndex, itemIndex, count, 0);

        public void NotifyDataInserted(int groupIndex, int itemIndex, int count)
            => Raise(ItemEventArgs.Kinds.Inserted, groupIndex, itemIndex, count, 0);

        public void NotifyDataAdded(int groupIndex, int itemIndex, int count) => NotifyDataInserted(groupIndex, itemIndex, count);

        /// <summary><paramref name="count"/> items were added at the end of the group.</summary>
        public void NotifyDataAdded(int groupIndex, int count) => NotifyDataInserted(groupIndex, GetItemCount(groupIndex) - count, count);

        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count)
            => Raise(ItemEventArgs.Kinds.Removed, groupIndex, itemIndex, count, 0);

        public void NotifyDataMoved(int groupIndex, int fromIndex, int toIndex)
            => Raise(ItemEventArgs.Kinds.Moved, groupIndex, fromIndex, 1, toIndex);

        public void NotifyDataReset() => Raise(ItemEventArgs.Kinds.Reset, 0, 0, 0, 0);

        void Raise(ItemEventArgs.Kinds kind, int groupIndex, int itemIndex, int count, int toIndex)
            => ItemEvent?.Invoke(this, new ItemEventArgs { Kind = kind, GroupIndex = groupIndex, ItemIndex = itemIndex, Count = count, ToIndex = toIndex });
    }
}
