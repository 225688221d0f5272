using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// The adapter between an app's data and an <see cref="NList"/>: it tells the groups and items,
    /// makes, binds and destroys their views (and the group titles), gives the list's settings
    /// (<see cref="ListInfo"/>) and tells the list of data changes (Notify...).
    /// </summary>
    public abstract class NListBridge
    {
        /// <summary>Settings the list takes when the bridge is bound.</summary>
        public class NListInfo
        {
            /// <summary>The focus stays at the list's leading edge and the items scroll under it.</summary>
            public bool FixedFocus { get; set; } = false;
            /// <summary>Scroll duration in ms.</summary>
            public int MoveDurationTime { get; set; } = 1000;
            /// <summary>The focused item's growth pushes its neighbours aside.</summary>
            public bool PushBackEnabled { get; set; } = false;
            /// <summary>Views of items that leave the screen are unbound and reused.</summary>
            public bool UseLocalRecycler { get; set; } = true;
            public int LocalRecyclerCacheSize { get; set; } = 10;
            /// <summary>Where the focus is when the bridge is bound.</summary>
            public int InitGroupIndex { get; set; } = 0;
            public int InitItemIndex { get; set; } = 0;
        }

        public enum ItemEventTypes
        {
            Insert,
            Remove,
            Move,
            Change,
            Reset,
            TitleChange,
            InsertGroup,
            RemoveGroup,
        }

        public class ItemEventArgs : EventArgs
        {
            public ItemEventTypes EventType { get; set; }
            /// <summary>Insert: group, item, count, 1 = make the views now. Remove/Change: group, item. Move: group, from, to. TitleChange: group.</summary>
            public int[] param = new int[4];
            public bool MotionEnabled { get; set; }
        }

        /// <summary>Pointer gestures on the bound item views, handed to the list.</summary>
        internal class TouchGestureDetector
        {
            public event Action<Component, EventArgs> TapDetected;
            public event Action<Component, EventArgs> LongPressDetected;
            public event Func<Component, View.TouchEventArgs, bool> TouchDetected;

            private readonly TapGestureDetector tap = new TapGestureDetector();
            private readonly LongPressGestureDetector longPress = new LongPressGestureDetector();

            public TouchGestureDetector()
            {
                tap.Detected += (s, e) => TapDetected?.Invoke(e.View as Component, e);
                longPress.Detected += (s, e) => LongPressDetected?.Invoke(e.View as Component, e);
            }

            internal void Attach(Component comp)
            {
                tap.Attach(comp);
                longPress.Attach(comp);
                comp.TouchEvent += OnTouch;
            }

            internal void Detach(Component comp)
            {
                tap.Detach(comp);
                longPress.Detach(comp);
                comp.TouchEvent -= OnTouch;
            }

            private bool OnTouch(object source, View.TouchEventArgs e)
            {
                return TouchDetected?.Invoke(source as Component, e) ?? false;
            }
        }

        public NListInfo ListInfo { get; } = new NListInfo();

        /// <summary>The list the bridge is bound to (its ID).</summary>
        public uint ID { get; internal set; }

        public event EventHandler<ItemEventArgs> ItemEvent;

        /// <summary>Set by the list: an item view changed its size.</summary>
        protected internal Action<Component> SizeChanged;

        internal readonly TouchGestureDetector nListTouchGestureDetector = new TouchGestureDetector();

        public abstract int GetGroupCount();

        public abstract int GetItemCount(int groupIndex);

        public abstract Component OnCreateItemView(string viewType);

        public abstract void OnBindItemView(Component itemView, int groupIndex, int itemIndex);

        /// <summary>The view leaves its item (it goes to the recycler or is destroyed next).</summary>
        public virtual void OnUnbindItemView(Component itemView)
        {
        }

        public virtual void OnDestroyItemView(Component itemView)
        {
            itemView?.Dispose();
        }

        /// <summary>The item's data changed: update the view in place and return true, or false to have it bound again.</summary>
        public virtual bool OnUpdateItemView(Component itemView, int groupIndex, int itemIndex)
        {
            return false;
        }

        public virtual string GetItemViewType(int groupIndex, int itemIndex)
        {
            return "default";
        }

        /// <summary>Width of the item in pixels, when ExpectedItemUnitSize gives none.</summary>
        [Obsolete("Use ExpectedItemUnitSize.")]
        public virtual int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            return 0;
        }

        /// <summary>Size of the item in units (null: GetExpectedWidth).</summary>
        public virtual UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            return null;
        }

        public virtual string GetGroupTitleType(int groupIndex)
        {
            return "default";
        }

        public virtual Component OnCreateGroupTitle(string titleType)
        {
            return null;
        }

        public virtual void OnBindGroupTitle(Component titleView, int groupIndex)
        {
        }

        public virtual void OnDestroyGroupTitle(Component titleView)
        {
            titleView?.Dispose();
        }

        /// <summary>Properties of the divider after the group ("UnitSizeHeight", "MainColorChip", "SubColorChip", "UnitPadding").</summary>
        public virtual void GetGroupDividerProperty(int groupIndex, Dictionary<string, object> attribute)
        {
        }

        /// <summary>The user moved an item in edit mode: move it in the data.</summary>
        public virtual void OnItemMoved(int groupIndex, int fromItemIndex, int toItemIndex)
        {
        }

        public void NotifyDataInserted(int groupIndex, int itemIndex, int count = 1, bool preLoading = false, bool enableMotion = false)
        {
            Raise(ItemEventTypes.Insert, enableMotion, groupIndex, itemIndex, count, preLoading ? 1 : 0);
        }

        public void NotifyDataRemoved(int groupIndex, int itemIndex, bool enableMotion = false)
        {
            Raise(ItemEventTypes.Remove, enableMotion, groupIndex, itemIndex);
        }

        public void NotifyDataMoved(int groupIndex, int fromItemIndex, int toItemIndex)
        {
            Raise(ItemEventTypes.Move, false, groupIndex, fromItemIndex, toItemIndex);
        }

        public void NotifyDataChanged(int groupIndex, int itemIndex)
        {
            Raise(ItemEventTypes.Change, false, groupIndex, itemIndex);
        }

        /// <summary>count items from itemIndex on changed: each is bound again.</summary>
        public void NotifyDataChanged(int groupIndex, int itemIndex, int count)
        {
            for (int i = 0; i < count; i++)
            {
                NotifyDataChanged(groupIndex, itemIndex + i);
            }
        }

        /// <summary>Everything changed: the list takes all groups and items again.</summary>
        public void NotifyDataReset()
        {
            Raise(ItemEventTypes.Reset, false);
        }

        public void NotifyTitleChanged(int groupIndex)
        {
            Raise(ItemEventTypes.TitleChange, false, groupIndex);
        }

        private void Raise(ItemEventTypes type, bool motion, int p0 = -1, int p1 = -1, int p2 = -1, int p3 = -1)
        {
            ItemEvent?.Invoke(this, new ItemEventArgs { EventType = type, param = new int[4] { p0, p1, p2, p3 }, MotionEnabled = motion });
        }

        internal Component OnCreateItemComponent(string viewType)
        {
            return OnCreateItemView(viewType);
        }

        internal void OnBindItemComponent(Component itemView, int groupIndex, int itemIndex)
        {
            nListTouchGestureDetector.Attach(itemView);
            OnBindItemView(itemView, groupIndex, itemIndex);
        }

        internal void OnUnBindComponent(string viewType, Component itemView)
        {
            nListTouchGestureDetector.Detach(itemView);
            OnUnbindItemView(itemView);
        }

        internal void OnDestroyItemComponent(Component itemView)
        {
            OnDestroyItemView(itemView);
        }

        internal Component OnCreateGroupTitleComponent(string titleType)
        {
            return OnCreateGroupTitle(titleType);
        }

        /// <summary>Requests of the list on the app's behalf. "MOVE" {group, from, to}: the edited item moves.</summary>
        internal void TC_API(string request, int[] args)
        {
            if (request == "MOVE" && args != null && args.Length >= 3)
            {
                OnItemMoved(args[0], args[1], args[2]);
                NotifyDataMoved(args[0], args[1], args[2]);
            }
        }
    }
}
