using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public partial class Tab
    {
        string itemTileThemeID;
        UnitSize tabItemSize;

        /// <summary>A tab whose items are text tiles of the preset <paramref name="itemTileThemeID"/>.</summary>
        public Tab(string themeID, string itemTileThemeID) : this(themeID)
        {
            this.itemTileThemeID = string.IsNullOrEmpty(itemTileThemeID) ? null : itemTileThemeID;
        }

        /// <summary>The size of a tab item in units (else the preset's).</summary>
        public UnitSize TabItemSize
        {
            get => ItemSize;
            set => tabItemSize = value;
        }

        /// <summary>All the tabs at once: they replace the tabs added before.</summary>
        public List<TabItemData> DataList
        {
            get => new List<TabItemData>(items);
            set
            {
                int count = items.Count;
                items.Clear();
                selectedIndex = -1;
                if (count > 0)
                {
                    bridge.NotifyDataRemoved(0, 0, count);
                }
                foreach (var item in value ?? new List<TabItemData>())
                {
                    AddTabItem(item);
                }
            }
        }

        /// <summary>Whether the tab keeps arrow keys that lead out of it (kept).</summary>
        public bool NavigationKeyConsumeEnabled { get; set; } = true;

        /// <summary>
        /// The item the focus goes to when it comes into the tab bar until an item had it (the
        /// bar then gives it back to the item that had it last).
        /// </summary>
        public void EnableFocusOutIndexKeeping(int index)
        {
            list.KeepFocusIndex(index);
        }

        /// <summary>Sets a state of an item's view ("Selected", "Disabled").</summary>
        public void SetItemState(int index, string state, bool on)
        {
            var view = list.GetLoadedItemView(0, index);
            if (view == null)
            {
                return;
            }
            switch (state)
            {
                case "Selected":
                    view.Selected = on;
                    break;
                case "Disabled":
                    view.Disabled = on;
                    break;
            }
        }
    }
}
