using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX tab bar (<see cref="TabPresetBase"/> presets): its items (AddTabItem) in a row, one
    /// text tile each, centred in the bar. The focused item is the selected tab: Left and Right
    /// move the focus along the items, SetFocusTo puts it on one; when the selected tab changes,
    /// TabEvent ON_TAB_INDEX_SELECTED_EVENT carries its index (clickItemIndex). Return on an item
    /// raises ON_TAB_ITEM_CLICKED_EVENT with its index.
    /// </summary>
    public partial class Tab : Component
    {
        public enum EventTypes
        {
            ON_TAB_INDEX_SELECTED_EVENT,
            ON_TAB_ITEM_CLICKED_EVENT,

            SelectedItemChanged = ON_TAB_INDEX_SELECTED_EVENT,
            ItemFocusedEventType = ON_TAB_INDEX_SELECTED_EVENT,
        }

        /// <summary>One tab: its text, and the presets of its text box and tile.</summary>
        public class TabItemData
        {
            public TabItemData(string mainTextString, string textBoxThemeID, string tileThemeID)
            {
                MainTextString = mainTextString;
                TextBoxThemeID = textBoxThemeID;
                TileThemeID = tileThemeID;
            }

            public string MainTextString { get; set; }

            public string TextBoxThemeID { get; }

            public string TileThemeID { get; }

            /// <summary>The tab's icon (the tile's main image).</summary>
            public string ResourceURL { get; set; }

            /// <summary>The colour preset laid over the icon (kept).</summary>
            public string ThemeIconOverlayColorPreset { get; set; }
        }

        public class TabEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }

            /// <summary>The item selected or pressed.</summary>
            public int clickItemIndex = -1;

            /// <summary>ON_TAB_INDEX_SELECTED_EVENT: the previous and the new tab item views (object[2]).</summary>
            public object data;

            /// <summary>The previous and the new item index (ON_TAB_INDEX_SELECTED_EVENT; -1: none), or the pressed item twice.</summary>
            public int[] index = { -1, -1 };
        }

        /// <summary>The items of the tab for its list: one group, a text tile an item.</summary>
        sealed class TabBridge : Bridge
        {
            readonly Tab tab;

            public TabBridge(Tab tab)
            {
                this.tab = tab;
            }

            public override int GetGroupCount() => 1;

            public override int GetItemCount(int groupIndex) => tab.items.Count;

            public override Component OnCreateItemView(string viewType)
            {
                var view = tab.itemTileThemeID != null ? new TextTileSingleLine(tab.itemTileThemeID, true) : (tab.preset as TabPresetBase)?.CreateTabItemView() ?? new TextTileSingleLine("C_TextTileSingleLine_01", true);
                view.Focusable = true;
                return view;
            }

            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                if (itemView is TextTileSingleLine tile && itemIndex < tab.items.Count)
                {
                    tile.MainText = tab.items[itemIndex].MainTextString;
                    if (!string.IsNullOrEmpty(tab.items[itemIndex].ResourceURL))
                    {
                        tile.MainImageResourceURL = tab.items[itemIndex].ResourceURL;
                    }
                }
                itemView.Selected = itemIndex == tab.selectedIndex;
            }

            public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => tab.ItemSize;
        }

        readonly List<TabItemData> items = new List<TabItemData>();
        readonly ListBase list;
        readonly TabBridge bridge;
        int selectedIndex = -1;

        public Tab(string themeID) : base(themeID)
        {
            EnablePropagateState = false;
            var tabPreset = preset as TabPresetBase;
            list = tabPreset?.List;
            if (list == null)
            {
                list = new ListH("P_ListH_01");
                Add(list);
                RegisterElement("List", list);
            }
            if (GetElement("MainLayout") is Layout mainLayout)
            {
                mainLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                mainLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            }
            bridge = new TabBridge(this);
            list.SetBridge(bridge);
            list.ListEvent += OnListEvent;
            list.ItemClickEvent += OnItemClicked;
        }

        public event EventHandler<TabEventArgs> TabEvent;

        /// <summary>The size of a tab item in units (the preset's, else 49x9).</summary>
        UnitSize ItemSize => tabItemSize ?? (preset as TabPresetBase)?.TabItemSize ?? new UnitSize(49, 9);

        /// <summary>Adds a tab after the others.</summary>
        public void AddTabItem(TabItemData itemData)
        {
            if (itemData == null)
            {
                return;
            }
            items.Add(itemData);
            var size = ItemSize;
            list.UnitSize = new UnitSize(items.Count * size.Width + (items.Count - 1) * list.ColumnGap, size.Height);
            bridge.NotifyDataInserted(0, items.Count - 1, 1);
        }

        /// <summary>Gives the window's focus to the tab item at <paramref name="index"/>, which becomes the selected tab.</summary>
        public void SetFocusTo(int index)
        {
            list.SetFocusTo(index);
            list.GetFocusIndex(out _, out int focused);
            if (focused == index)
            {
                Select(index);
            }
        }

        /// <summary>Left and Right, with the focus on an item, move it to the next item that way.</summary>
        public override bool OnKey(Key key)
        {
            if (key.KeyPressedName != "Left" && key.KeyPressedName != "Right")
            {
                return base.OnKey(key);
            }
            var current = FocusManager.Instance.GetCurrentFocusView();
            if (!list.IsFocused || current == null)
            {
                return false;
            }
            var direction = key.KeyPressedName == "Left" ? View.FocusDirection.Left : View.FocusDirection.Right;
            if (!(list.GetNextFocusableFluxView(current, direction) is Component next) || !list.GetChildIndex(next, out int group, out int item))
            {
                return false;
            }
            if (key.State == Key.StateType.Down)
            {
                list.SetFocusTo(group, item);
            }
            return true;
        }

        void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (e.EventType == ListBase.ListEventType.FocusChange)
            {
                Select(e.param[3]);
            }
        }

        void OnItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            TabEvent?.Invoke(this, new TabEventArgs { EventType = EventTypes.ON_TAB_ITEM_CLICKED_EVENT, clickItemIndex = e.ItemIndex, index = new[] { e.ItemIndex, e.ItemIndex } });
        }

        /// <summary>Makes the item the selected tab; a change raises ON_TAB_INDEX_SELECTED_EVENT.</summary>
        void Select(int index)
        {
            if (index == selectedIndex || index < 0 || index >= items.Count)
            {
                return;
            }
            var previous = list.GetLoadedItemView(0, selectedIndex);
            int previousIndex = selectedIndex;
            selectedIndex = index;
            for (int i = 0; i < items.Count; i++)
            {
                var view = list.GetLoadedItemView(0, i);
                if (view != null)
                {
                    view.Selected = i == selectedIndex;
                }
            }
            TabEvent?.Invoke(this, new TabEventArgs { EventType = EventTypes.ON_TAB_INDEX_SELECTED_EVENT, clickItemIndex = index, index = new[] { previousIndex, index }, data = new object[] { previous, list.GetLoadedItemView(0, index) } });
        }
    }
}
