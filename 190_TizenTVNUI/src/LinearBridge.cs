using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// What a <see cref="LinearView"/> shows: its groups and their items, the view of each item
    /// (made when the item is loaded, updated when its data changes, destroyed when it is dropped),
    /// the item sizes normal / focused / selected, and what happens to an item's look when the
    /// focus comes or goes. A list shown through a bridge asks it again when told the data changed
    /// (<see cref="NotifyDataSetChanged"/>).
    /// </summary>
    public abstract class LinearBridge
    {
        internal LinearView Owner { get; set; }

        public abstract int GetGroupCount();

        public abstract int GetItemCount(int groupIndex);

        /// <summary>Makes the view of an item.</summary>
        public abstract View GetItemView(int groupIndex, int itemIndex);

        /// <summary>The item's data changed: its view shows the new data.</summary>
        public virtual void UpdateItemView(int groupIndex, int itemIndex, View itemView)
        {
        }

        /// <summary>The item is dropped: its view goes.</summary>
        public virtual void DestroyItemView(int groupIndex, int itemIndex, View itemView)
        {
            itemView?.Dispose();
        }

        /// <summary>The data behind an item (item index first, then its group).</summary>
        public virtual object GetData(int itemIndex, int groupIndex) => null;

        public virtual Size GetNormalSize(int groupIndex, int itemIndex) => new Size(100, 100, 0);

        public virtual Size GetFocusedSize(int groupIndex, int itemIndex) => GetNormalSize(groupIndex, itemIndex);

        public virtual Size GetSelectedSize(int groupIndex, int itemIndex) => GetNormalSize(groupIndex, itemIndex);

        /// <summary>Whether the focused item grows by scaling (else its view is resized).</summary>
        public virtual bool IsNeedScale(int groupIndex, int itemIndex) => true;

        /// <summary>A disabled item is passed over by the focus.</summary>
        public virtual bool IsItemEnabled(int groupIndex, int itemIndex) => true;

        public virtual View GetGroupTitleView(int groupIndex) => null;

        /// <summary>The part of the item view that breathes when the focus rests on it (null: the whole view).</summary>
        public virtual View GetRemindView(int groupIndex, int itemIndex, View itemView) => null;

        public virtual bool IsGroupTitleNeedBounce(int groupIndex) => true;

        public virtual bool IsItemDividerNeedBounce(int groupIndex, int itemIndex) => true;

        public virtual bool IsGroupDividerNeedBounce(int groupIndex) => true;

        /// <summary>The focus came to (focused) or left the item.</summary>
        public virtual void FocusChange(int groupIndex, int itemIndex, View itemView, bool focused, bool selectEnabled)
        {
        }

        /// <summary>Tells the list showing this bridge that the data changed: it builds its items again.</summary>
        public void NotifyDataSetChanged()
        {
            Owner?.ReloadItems();
        }
    }
}
