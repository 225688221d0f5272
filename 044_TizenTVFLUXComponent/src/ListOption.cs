/*
 * Shows a column of ItemData through a single-group bridge. The bridge's Items list is the data;
 * the list creates an OptionItem per visible row and binds it from that list. Every data change
 * edits Items first and then sends the matching Notify call, so the list reloads only those rows.
 * The selected index lives in the list and is applied to loaded rows when it is set, and to each
 * row when it is bound.
 */
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX option list: a column of text items (ItemData) of ItemHeight units each, one of which
    /// can be the selected one (SelectItemIndex, shown in the Selected state). Items are given with
    /// AddData and changed with UpdateData/RemoveData/ResetData.
    /// </summary>
    public partial class ListOption : ListV
    {
        public class ItemData
        {
            public string MainText { get; set; }
            public string SubText { get; set; }
            public bool Disabled { get; set; }
            /// <summary>An image before the text, its size and the colour preset over it (kept).</summary>
            public string MainImageURL { get; set; }
            public UnitSize MainImageSize { get; set; }
            public string ThemeOverlayColorPreset { get; set; }
        }

        /// <summary>An option: its text (element "MainText") across the row.</summary>
        public class OptionItem : Component
        {
            readonly TextBox mainText = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "MainText",
                PointSize = Constant.T28,
                VerticalAlign = VerticalAlignment.Center,
            };

            /// <summary>
            /// Rows are focusable, and their text fills the row under both the FLUX and the NUI
            /// sizing.
            /// </summary>
            public OptionItem()
            {
                Focusable = true;
                mainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                mainText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                mainText.WidthResizePolicy = ResizePolicyType.FillToParent;
                mainText.HeightResizePolicy = ResizePolicyType.FillToParent;
                Add(mainText);
                RegisterElement("MainText", mainText);
            }

            public string MainText
            {
                get => mainText.Text;
                set => mainText.Text = value;
            }
        }

        /// <summary>
        /// Adapts Items to the list as one group (index 0) whose item count is the size of Items.
        /// </summary>
        sealed class OptionBridge : Bridge
        {
            readonly ListOption owner;
            internal readonly List<ItemData> Items = new List<ItemData>();

            internal OptionBridge(ListOption owner)
            {
                this.owner = owner;
            }

            public override int GetGroupCount() => 1;

            public override int GetItemCount(int groupIndex) => Items.Count;

            public override Component OnCreateItemView(string viewType) => new OptionItem();

            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                var item = (OptionItem)itemView;
                var data = Items[itemIndex];
                // A null entry binds as an empty, enabled row.
                item.MainText = data?.MainText ?? "";
                item.Disabled = data?.Disabled ?? false;
                // Reads the owner's selection at bind time, so rows loaded after a change of
                // SelectItemIndex still show it.
                item.Selected = itemIndex == owner.selectIndex;
                // Row width is the list's width less its start and end padding, never below 0. For
                // example, width 100 with padding 4 and 4 gives 92 units; the height is
                // ItemHeight.
                item.UnitSize = new UnitSize(global::System.Math.Max(0, owner.UnitSizeWidth - (owner.Padding?.Start ?? 0) - (owner.Padding?.End ?? 0)), owner.ItemHeight);
            }
        }

        readonly OptionBridge options;
        /// <summary>
        /// -1 means no selection; values are not range-checked.
        /// </summary>
        int selectIndex = -1;

        public ListOption() : this("P_ListOption_01")
        {
        }

        public ListOption(string preset) : base(preset)
        {
            Focusable = true;
            options = new OptionBridge(this);
            SetBridge(options);
        }

        /// <summary>The height of an item in units.</summary>
        public int ItemHeight { get; set; } = 10;

        public int MaxWrapItemNum { get; set; }

        public bool DefaultSelectMotionEnabled { get; set; }

        public string BackgroundImageURL
        {
            get => BackgroundImage;
            set => BackgroundImage = value;
        }

        public int NumOfItem => options.Items.Count;

        /// <summary>The selected item (-1: none).</summary>
        public int SelectItemIndex
        {
            get => selectIndex;
            set
            {
                selectIndex = value;
                // Only rows already loaded are updated here; other rows pick the value up in
                // OnBindItemView. Any value that matches no row, such as -1, clears every row's
                // Selected.
                for (int i = 0; i < NumOfItem; i++)
                {
                    var view = GetLoadedItemView(0, i);
                    if (view != null)
                    {
                        view.Selected = i == value;
                    }
                }
            }
        }

        public void AddData(List<ItemData> items)
        {
            // A null or empty list changes nothing and sends no notification.
            if (items == null || items.Count == 0)
            {
                return;
            }
            // New rows go at the end: with 3 items, adding 2 reports an insert at 3 of 2 rows.
            int at = options.Items.Count;
            options.Items.AddRange(items);
            options.NotifyDataInserted(0, at, items.Count);
        }

        public void UpdateData(int index, ItemData item)
        {
            if (index < 0 || index >= options.Items.Count)
            {
                return;
            }
            // The new data may be null; it then binds as an empty row.
            options.Items[index] = item;
            options.NotifyDataChanged(0, index, 1);
        }

        public void RemoveData(int index)
        {
            if (index < 0 || index >= options.Items.Count)
            {
                return;
            }
            options.Items.RemoveAt(index);
            options.NotifyDataRemoved(0, index, 1);
        }

        public void ResetData()
        {
            options.Items.Clear();
            // The selection is cleared with the data, since no row remains.
            selectIndex = -1;
            options.NotifyDataReset();
        }

        public void DisableItem(int index, bool disabled = true)
        {
            if (index < 0 || index >= options.Items.Count)
            {
                return;
            }
            // Changes the stored data, then rebinds that row so its Disabled state shows.
            options.Items[index].Disabled = disabled;
            options.NotifyDataChanged(0, index, 1);
        }

        public override void UpdateLayout()
        {
            // The items take the list's width.
            options.NotifyDataChanged(0, 0, NumOfItem);
            base.UpdateLayout();
        }
    }
}
