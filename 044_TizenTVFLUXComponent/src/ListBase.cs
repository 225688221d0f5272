using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX list: the item views of its bridge (<see cref="Bridge"/>), in a row (horizontal) or a
    /// column, group after group, inside its padding (units) with ColumnGap/RowGap between items
    /// and GroupGap between groups. It keeps the focused item: focusing the list focuses that
    /// item, arrow keys on an item move along the items (<see cref="IFocusManageable"/>; the app
    /// moves them itself in edit mode) before the list's handlers see the key, and go on out of the
    /// list at its ends; each move raises ListEvent (FocusChange: param[0..3] = previous group,
    /// previous item, new group, new item), and Return on an item raises ItemClickEvent for it
    /// before the list's handlers see the key. The items
    /// scroll so the focused one stays inside the list. Data changes the bridge notifies rebind
    /// the views and keep the focus on the same item (a moved item carries it along).
    /// </summary>
    public partial class ListBase : Component, IFocusManageable
    {
        public class ItemClickEventArgs : EventArgs
        {
            public string Type;
            public int GroupIndex;
            public int ItemIndex;
            public Component ItemView;
        }

        public enum ListEventType
        {
            FocusChange,
            FocusMoveOut,
            FocusMoveIn,
            ItemMoved,
            ItemDeleted,
            ItemInserted,
            TouchScrollStarted,
            TouchScrollFinished,
            TouchEditExit,
            ItemClicked,

            FocusMove = FocusChange,
            FocusChanged = FocusChange,
            // Names the MyContents part (099) uses.
            FOCUS_CHANGED = FocusChange,
            ContentChanged = FocusChange,
            ItemSelected = FocusChange,
            ListEvent_Focus_Updated = FocusChange,
            // The hotel widget's (145) name.
            Update = FocusChange,
            // The contents browser widget's (112) names.
            eGainedFocusEvent = FocusChange,
            ListEventItemSelected = ItemClicked,
            // Names the account app (100 and its modules) uses.
            ITEM_FOCUSED = FocusChange,
            ItemFocused = FocusChange,
            ItemUnfocused = FocusMoveOut,
            // Names the IoT apps (071, 087) use.
            ItemFocusGained = FocusChange,
            // Names the multi-view setup app (102) uses; the list raises no appearing event.
            Changed = FocusChange,
            CompleteAppearing = 100,
            // names the art UI (067) uses
            FocusGained = 101,
            FocusLost = 102,
            ITEM_FOCUS_CHANGED = 103,
            ITEM_FOCUS_GAINED = ItemFocusGained,
            ITEM_FOCUS_LOST = 104,
            ItemChanged = 105,
            // The name the multi-view plug-in (037) uses.
            FocusedItemChanged = FocusChange,
            // Names the Edenview home (034) uses.
            ListEventTypeFocusGained = FocusMoveIn,
            ListEventTypeFocusIndexChanged = FocusChange,
            ListEventTypeFocusMoved = FocusMoveOut,
            // Names the page plug-ins (130, 036) use: the list engine's show/scroll/removal and
            // item-redrawn events, which this list does not raise.
            ShowStart = 110,
            MoveStart = 111,
            MoveStop = 112,
            ChildRemoved = 113,
            UpdateCurrentItemUIDone = 114,
        }

        public class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; } = ListEventType.FocusChange;

            /// <summary>
            /// FocusChange: previous group, previous item, new group, new item. FocusMoveOut:
            /// group, item, direction. FocusMoveIn: group, item. ItemMoved: group, from, group, to.
            /// ItemInserted/ItemDeleted: group, item, count.
            /// </summary>
            public int[] param = new int[4];
            public object[] data = new object[2];
        }

        /// <summary>How far past the list its items may still be drawn.</summary>
        public class ClippingArea
        {
            public string ExpandingType { get; set; }
            public Extents ClippingUnitArea { get; set; }
        }

        readonly bool horizontal;
        readonly ItemArea listArea = new ItemArea { Name = "List" };
        readonly ScrollBar scrollBar = new ScrollBar { Name = "ScrollBar" };
        readonly List<List<Component>> itemViews = new List<List<Component>>();
        Bridge bridge;
        int focusGroup;
        int focusItem;
        bool focusAnnounced;
        float scroll;
        (int group, int from, int to) editableRange = (0, 0, int.MaxValue);

        public ListBase(string preset, bool horizontal) : base(preset)
        {
            this.horizontal = horizontal;
            listArea.Horizontal = horizontal;
            EnablePropagateState = false;
            listArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            Add(listArea);
            Add(scrollBar);
            RegisterElement("List", listArea);
            RegisterElement("ScrollBar", scrollBar);
            if (horizontal)
            {
                // The shadows at a row's ends, shown while there is more beyond them.
                foreach (var type in new[] { ScrollShadow.Types.Left, ScrollShadow.Types.Right })
                {
                    var shadow = new ScrollShadow(type) { Name = "ScrollShadow" + type };
                    Add(shadow);
                    RegisterElement(shadow.Name, shadow);
                }
            }
            Relayout += (s, e) => ArrangeItems();
        }

        public event EventHandler<ItemClickEventArgs> ItemClickEvent;
        public event EventHandler<ListEventArgs> ListEvent;

        /// <summary>Space between the list's edge and its items, in units.</summary>
        public new Extents Padding { get; set; } = new Extents();

        public int ColumnGap { get; set; }
        public int RowGap { get; set; }
        public int GroupGap { get; set; }
        public int GroupLayoutGap { get; set; }
        public int TitleGap { get; set; }
        public int ScrollbarGap { get; set; }
        public bool EditModeEnabled { get; set; }
        public bool StateSelectEnabled { get; set; }
        public string SubtitleMotionType { get; set; }
        public bool BounceBackEnabled { get; set; }
        public bool PushedBackEnabled { get; set; }
        public bool RemindEnabled { get; set; }
        public bool LongPressMotionEnabled { get; set; }
        public bool EnableWheelScroll { get; set; }
        public bool MouseArrowEnabled { get; set; }
        public bool AutoFocusEnabled { get; set; }
        public bool PressFeedbackEnabled { get; set; }
        public bool BounceBackWithFocusMovementEnabled { get; set; }
        public bool ScrollShadowEnabled { get; set; }
        public bool ItemDividerEnabled { get; set; }
        public bool ClippingEnabled { get; set; } = true;
        public Extents ClippingOffset { get; set; } = new Extents();
        public bool ExpandClippingWidthToUIArea { get; set; }
        public ClippingArea ExpandingClippingArea { get; set; }
        public int CacheSize { get; set; }

        public bool ScrollBarEnable
        {
            get => scrollBar.Visibility;
            set
            {
                if (value)
                {
                    scrollBar.Show();
                }
                else
                {
                    scrollBar.Hide();
                }
            }
        }

        /// <summary>Whether the list or one of its items has the focus.</summary>
        public bool IsFocused => IsInside(FocusManager.Instance.GetCurrentFocusView());

        public int Count => bridge?.GetTotalCount() ?? 0;

        public void SetBridge(Bridge newBridge)
        {
            if (newBridge == null)
            {
                return;
            }
            if (bridge != null)
            {
                bridge.ItemEvent -= OnBridgeItemEvent;
                DestroyViews();
            }
            bridge = newBridge;
            bridge.ItemEvent += OnBridgeItemEvent;
            focusGroup = 0;
            focusAnnounced = false;
            focusItem = 0;
            SyncViews();
        }

        public Bridge GetBridge() => bridge;

        /// <summary>The focused item's place; -1, -1 unless that item holds the focus now (as the list engine reports it).</summary>
        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            bool holds = GetLoadedItemView(focusGroup, focusItem)?.HasFocus() ?? false;
            groupIndex = holds ? focusGroup : -1;
            itemIndex = holds ? focusItem : -1;
        }

        /// <summary>The place of the item the list focuses when it has the focus (whether or not it has it now).</summary>
        internal void GetFocusIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = focusGroup;
            itemIndex = focusItem;
        }

        public Component GetLoadedItemView(int groupIndex, int itemIndex)
            => groupIndex >= 0 && groupIndex < itemViews.Count && itemIndex >= 0 && itemIndex < itemViews[groupIndex].Count ? itemViews[groupIndex][itemIndex] : null;

        public bool IsLast(int groupIndex, int itemIndex)
            => groupIndex == itemViews.Count - 1 && itemIndex == itemViews[groupIndex].Count - 1;

        public bool GetChildIndex(Component child, out int groupIndex, out int itemIndex)
        {
            for (int g = 0; g < itemViews.Count; g++)
            {
                int i = itemViews[g].IndexOf(child);
                if (i >= 0)
                {
                    groupIndex = g;
                    itemIndex = i;
                    return true;
                }
            }
            groupIndex = -1;
            itemIndex = -1;
            return false;
        }

        /// <summary>Makes the item the focused one and gives it the window's focus.</summary>
        public void SetFocusTo(int groupIndex, int itemIndex)
        {
            if (GetLoadedItemView(groupIndex, itemIndex) == null)
            {
                return;
            }
            FocusItem(groupIndex, itemIndex);
        }

        /// <summary>The items a group-less caller counts: the index across all groups.</summary>
        public void SetFocusTo(int index)
        {
            if (ToGroupItem(index, out int g, out int i))
            {
                SetFocusTo(g, i);
            }
        }

        public void ScrollTo(int groupIndex, int itemIndex)
        {
            var view = GetLoadedItemView(groupIndex, itemIndex);
            if (view != null)
            {
                ScrollIntoView(view);
            }
        }

        /// <summary>Only items from <paramref name="itemIndex1"/> to <paramref name="itemIndex2"/> of the group can be moved in edit mode.</summary>
        public void SetEditableRange(int groupIndex, int itemIndex1, int itemIndex2)
        {
            editableRange = (groupIndex, Math.Min(itemIndex1, itemIndex2), Math.Max(itemIndex1, itemIndex2));
        }

        internal bool IsEditable(int groupIndex, int itemIndex)
            => groupIndex == editableRange.group && itemIndex >= editableRange.from && itemIndex <= editableRange.to;

        public Vector2 GetItemScreenPosition(int groupIndex, int itemIndex)
            => GetLoadedItemView(groupIndex, itemIndex)?.ScreenPosition ?? new Vector2(0, 0);

        public override void UpdateLayout()
        {
            base.UpdateLayout();
            ArrangeItems();
        }

        public override void OnFocusGained()
        {
            base.OnFocusGained();
            // The list hands the focus to its focused item.
            var item = GetLoadedItemView(focusGroup, focusItem);
            if (item != null && item.Focusable)
            {
                FocusManager.Instance.SetCurrentFocusView(item);
            }
        }

        public override bool OnKey(Key key)
        {
            // Return was an item's click already (see OnItemKeyEvent); it ends at the list.
            return key.KeyPressedName == "Return" && IsInside(FocusManager.Instance.GetCurrentFocusView());
        }

        /// <summary>
        /// A key on an item, before it goes on to the list and its handlers: an arrow moves the
        /// focus along the items and is taken (not in edit mode, where the app moves the item; at
        /// an end the key goes on); Return clicks the item and goes on.
        /// </summary>
        bool OnItemKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || !(sender is Component view))
            {
                return false;
            }
            if (ArrowDirection(e.Key.KeyPressedName) is View.FocusDirection direction)
            {
                if (!EditModeEnabled && GetNextFocusableFluxView(view, direction) is View next)
                {
                    FocusManager.Instance.SetCurrentFocusView(next);
                    return true;
                }
            }
            else if (e.Key.KeyPressedName == "Return" && !view.Disabled && GetChildIndex(view, out int g, out int i))
            {
                OnItemClicked(g, i, view);
            }
            return false;
        }

        static View.FocusDirection? ArrowDirection(string keyName)
        {
            switch (keyName)
            {
                case "Left": return View.FocusDirection.Left;
                case "Right": return View.FocusDirection.Right;
                case "Up": return View.FocusDirection.Up;
                case "Down": return View.FocusDirection.Down;
                default: return null;
            }
        }

        protected virtual void OnItemClicked(int groupIndex, int itemIndex, Component itemView)
        {
            ItemClickEvent?.Invoke(this, new ItemClickEventArgs { Type = "Click", GroupIndex = groupIndex, ItemIndex = itemIndex, ItemView = itemView });
        }

        /// <summary>Along the list: the next or previous item; across it, or past its ends: null (the focus may leave).</summary>
        public virtual View GetNextFocusableFluxView(View originView, View.FocusDirection direction)
        {
            if (!IsInside(originView) || bridge == null)
            {
                return null;
            }
            int step;
            switch (direction)
            {
                case View.FocusDirection.Left: step = horizontal ? (UIDirection == UIDirection.RTL ? 1 : -1) : 0; break;
                case View.FocusDirection.Right: step = horizontal ? (UIDirection == UIDirection.RTL ? -1 : 1) : 0; break;
                case View.FocusDirection.Up: step = horizontal ? 0 : -1; break;
                case View.FocusDirection.Down: step = horizontal ? 0 : 1; break;
                default: step = 0; break;
            }
            if (step == 0)
            {
                return null;
            }
            int index = ToLinear(focusGroup, focusItem);
            for (int next = index + step; ToGroupItem(next, out int g, out int i); next += step)
            {
                var view = GetLoadedItemView(g, i);
                if (view != null && view.Focusable && view.Visibility)
                {
                    return view;
                }
            }
            return null;
        }

        internal bool IsInside(View view)
        {
            for (var v = view; v != null; v = v.GetParent() as View)
            {
                if (v == this)
                {
                    return true;
                }
            }
            return false;
        }

        int GroupCount => bridge?.GetGroupCount() ?? 0;

        int ToLinear(int groupIndex, int itemIndex)
        {
            int index = 0;
            for (int g = 0; g < groupIndex && g < itemViews.Count; g++)
            {
                index += itemViews[g].Count;
            }
            return index + itemIndex;
        }

        internal bool ToGroupItem(int index, out int groupIndex, out int itemIndex)
        {
            groupIndex = -1;
            itemIndex = -1;
            if (index < 0)
            {
                return false;
            }
            for (int g = 0; g < itemViews.Count; g++)
            {
                if (index < itemViews[g].Count)
                {
                    groupIndex = g;
                    itemIndex = index;
                    return true;
                }
                index -= itemViews[g].Count;
            }
            return false;
        }

        void FocusItem(int groupIndex, int itemIndex)
        {
            var view = GetLoadedItemView(groupIndex, itemIndex);
            MoveFocusIndex(groupIndex, itemIndex);
            if (view != null && view.Focusable)
            {
                FocusManager.Instance.SetCurrentFocusView(view);
            }
        }

        /// <summary>Makes (g, i) the focused item and raises FocusChange when it changed.</summary>
        void MoveFocusIndex(int groupIndex, int itemIndex)
        {
            // The first item to take the focus after the bridge is set counts as a change from
            // none (-1, -1), so listeners learn the focused item even when it is the first one.
            if (groupIndex == focusGroup && itemIndex == focusItem && focusAnnounced)
            {
                ScrollIntoView(GetLoadedItemView(groupIndex, itemIndex));
                return;
            }
            int previousGroup = focusAnnounced ? focusGroup : -1, previousItem = focusAnnounced ? focusItem : -1;
            focusAnnounced = true;
            var previousView = GetLoadedItemView(previousGroup, previousItem);
            focusGroup = groupIndex;
            focusItem = itemIndex;
            ScrollIntoView(GetLoadedItemView(groupIndex, itemIndex));
            var args = new ListEventArgs { EventType = ListEventType.FocusChange };
            args.param[0] = previousGroup;
            args.param[1] = previousItem;
            args.param[2] = groupIndex;
            args.param[3] = itemIndex;
            args.data[0] = previousView;
            args.data[1] = GetLoadedItemView(groupIndex, itemIndex);
            NotifyListEvent(args);
        }

        internal void NotifyListEvent(ListEventArgs args) => ListEvent?.Invoke(this, args);

        void OnItemFocusGained(object sender, EventArgs e)
        {
            if (sender is Component view && GetChildIndex(view, out int g, out int i))
            {
                MoveFocusIndex(g, i);
            }
        }

        // ---- views ----

        void DestroyViews()
        {
            foreach (var group in itemViews)
            {
                foreach (var view in group)
                {
                    DestroyView(view);
                }
            }
            itemViews.Clear();
        }

        void DestroyView(Component view)
        {
            view.FocusGained -= OnItemFocusGained;
            view.KeyEvent -= OnItemKeyEvent;
            listArea.Remove(view);
            bridge?.OnDestroyItemView(view);
        }

        Component CreateView(int groupIndex, int itemIndex)
        {
            string viewType = bridge.GetItemViewType(groupIndex, itemIndex);
            var view = bridge.OnCreateItemView(viewType);
            view.FocusGained += OnItemFocusGained;
            view.KeyEvent += OnItemKeyEvent;
            listArea.Add(view);
            viewTypes.AddOrUpdate(view, viewType ?? "");
            return view;
        }

        /// <summary>Makes the views match the bridge's counts and binds each to its item.</summary>
        void SyncViews()
        {
            if (bridge == null)
            {
                return;
            }
            int groups = GroupCount;
            while (itemViews.Count > groups)
            {
                foreach (var view in itemViews[itemViews.Count - 1])
                {
                    DestroyView(view);
                }
                itemViews.RemoveAt(itemViews.Count - 1);
            }
            for (int g = 0; g < groups; g++)
            {
                if (itemViews.Count <= g)
                {
                    itemViews.Add(new List<Component>());
                }
                var views = itemViews[g];
                int count = bridge.GetItemCount(g);
                while (views.Count > count)
                {
                    DestroyView(views[views.Count - 1]);
                    views.RemoveAt(views.Count - 1);
                }
                while (views.Count < count)
                {
                    views.Add(CreateView(g, views.Count));
                }
                for (int i = 0; i < count; i++)
                {
                    // Items inserted or removed before it can leave a view of another kind at
                    // this place: it is made again for the item's kind.
                    if (viewTypes.TryGetValue(views[i], out string made) && made != (bridge.GetItemViewType(g, i) ?? ""))
                    {
                        DestroyView(views[i]);
                        views[i] = CreateView(g, i);
                        views[i].SiblingOrder = ToLinear(g, i);
                    }
                    // An item is bound first, then sized: a bridge may size an item by what it
                    // holds (the multi-view setup app's delete list asks its bound card).
                    bridge.OnBindItemView(views[i], g, i);
                    var size = bridge.GetItemSize(g, i, StateUtility.Normal);
                    if (size != null)
                    {
                        views[i].UnitSize = size;
                    }
                }
            }
            ArrangeItems();
        }

        void OnBridgeItemEvent(object sender, Bridge.ItemEventArgs e)
        {
            bool hadFocus = IsFocused;
            int g = focusGroup, i = focusItem;
            switch (e.Kind)
            {
                case Bridge.ItemEventArgs.Kinds.Moved:
                    if (g == e.GroupIndex && i == e.ItemIndex)
                    {
                        i = e.ToIndex;
                    }
                    break;
                case Bridge.ItemEventArgs.Kinds.Inserted:
                    // The focused item moves along when items go in before it.
                    if (g == e.GroupIndex && i >= e.ItemIndex && g < itemViews.Count && i < itemViews[g].Count)
                    {
                        i += e.Count;
                    }
                    break;
                case Bridge.ItemEventArgs.Kinds.Removed:
                    if (g == e.GroupIndex && i >= e.ItemIndex + e.Count)
                    {
                        i -= e.Count;
                    }
                    break;
            }
            SyncViews();
            if (e.Kind == Bridge.ItemEventArgs.Kinds.Moved || e.Kind == Bridge.ItemEventArgs.Kinds.Inserted || e.Kind == Bridge.ItemEventArgs.Kinds.Removed)
            {
                var args = new ListEventArgs
                {
                    EventType = e.Kind == Bridge.ItemEventArgs.Kinds.Moved ? ListEventType.ItemMoved
                        : e.Kind == Bridge.ItemEventArgs.Kinds.Inserted ? ListEventType.ItemInserted : ListEventType.ItemDeleted,
                };
                args.param[0] = e.GroupIndex;
                args.param[1] = e.ItemIndex;
                args.param[2] = e.Kind == Bridge.ItemEventArgs.Kinds.Moved ? e.GroupIndex : e.Count;
                args.param[3] = e.Kind == Bridge.ItemEventArgs.Kinds.Moved ? e.ToIndex : 0;
                NotifyListEvent(args);
            }
            // Keep the focus on an existing item.
            if (g >= itemViews.Count)
            {
                g = Math.Max(0, itemViews.Count - 1);
            }
            if (g < itemViews.Count)
            {
                i = Math.Clamp(i, 0, Math.Max(0, itemViews[g].Count - 1));
            }
            if (hadFocus)
            {
                FocusItem(g, i);
            }
            else
            {
                focusGroup = g;
                focusItem = i;
            }
        }

        // ---- placing the items ----

        float ListWidth => SizeWidth;
        float ListHeight => SizeHeight;

        void ArrangeItems()
        {
            float left = Px(Padding?.Start ?? 0), right = Px(Padding?.End ?? 0), top = Px(Padding?.Top ?? 0), bottom = Px(Padding?.Bottom ?? 0);
            float innerW = Math.Max(0, ListWidth - left - right);
            float innerH = Math.Max(0, ListHeight - top - bottom);
            float gap = Px(horizontal ? ColumnGap : RowGap);
            float groupGap = Px(GroupGap);
            float cursor = 0;
            float extent = 0;
            for (int g = 0; g < itemViews.Count; g++)
            {
                if (g > 0)
                {
                    cursor += groupGap;
                }
                var views = itemViews[g];
                for (int i = 0; i < views.Count; i++)
                {
                    var view = views[i];
                    if (horizontal)
                    {
                        float y = CellOffset(innerH, view.SizeHeight);
                        view.Position = new Position(cursor, y, view.PositionZ);
                        cursor += view.SizeWidth;
                        extent = Math.Max(extent, view.SizeHeight);
                    }
                    else
                    {
                        view.Position = new Position(0, cursor, view.PositionZ);
                        cursor += view.SizeHeight;
                        extent = Math.Max(extent, view.SizeWidth);
                    }
                    if (i < views.Count - 1)
                    {
                        cursor += gap;
                    }
                }
            }
            if (horizontal)
            {
                listArea.Size = new Size(cursor, Math.Max(extent, innerH), 0);
            }
            else
            {
                listArea.Size = new Size(Math.Max(extent, innerW), cursor, 0);
            }
            listArea.Position = new Position(left + (horizontal ? scroll : 0), top + (horizontal ? 0 : scroll), 0);
            if (horizontal && UIDirection == UIDirection.RTL)
            {
                // The row runs from the right.
                foreach (var view in itemViews.SelectMany(v => v))
                {
                    view.PositionX = listArea.SizeWidth - view.PositionX - view.SizeWidth;
                }
            }
            ScrollIntoView(GetLoadedItemView(focusGroup, focusItem));
            foreach (var view in itemViews.SelectMany(v => v))
            {
                view.UpdateLayout();
            }
        }

        float CellOffset(float inner, float size)
        {
            switch (listArea.CellVerticalAlignment)
            {
                case VerticalAlignmentType.Bottom: return Math.Max(0, inner - size);
                case VerticalAlignmentType.Center: return Math.Max(0, inner - size) / 2;
                default: return 0;
            }
        }

        /// <summary>Scrolls the items so <paramref name="view"/> is inside the list.</summary>
        void ScrollIntoView(View view)
        {
            if (view == null)
            {
                return;
            }
            float left = Px(Padding?.Start ?? 0), right = Px(Padding?.End ?? 0), top = Px(Padding?.Top ?? 0), bottom = Px(Padding?.Bottom ?? 0);
            float inner = horizontal ? ListWidth - left - right : ListHeight - top - bottom;
            if (inner <= 0)
            {
                return;
            }
            float start = horizontal ? view.PositionX : view.PositionY;
            float end = start + (horizontal ? view.SizeWidth : view.SizeHeight);
            float before = scroll;
            if (start + scroll < 0)
            {
                scroll = -start;
            }
            else if (end + scroll > inner)
            {
                scroll = inner - end;
            }
            if (scroll != before)
            {
                listArea.Position = new Position(left + (horizontal ? scroll : 0), top + (horizontal ? 0 : scroll), 0);
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            if (bridge != null)
            {
                bridge.ItemEvent -= OnBridgeItemEvent;
                DestroyViews();
                bridge = null;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// The area that holds the items: as long as they are (ArrangeItems sizes it), so an item
        /// that fills its parent along the list keeps its own length there and fills only across.
        /// </summary>
        internal class ItemArea : ComponentBase
        {
            internal bool Horizontal { get; set; }

            internal override void Arrange()
            {
                foreach (var child in LayoutChildren(false))
                {
                    bool keep = FillsParent(child, Horizontal);
                    SizeChild(child, InnerWidth, InnerHeight, keep && Horizontal ? child.SizeWidth : (float?)null, keep && !Horizontal ? child.SizeHeight : (float?)null);
                }
                LayoutDescendants();
            }
        }
    }
}
