/*
 * Adapts the nested item lists and their titles for a grouped list, creating, binding and
 * disposing the item views and title text boxes the list asks for. Groups are rows of the supplied
 * list, and titles are matched to them by index. Every index lookup is bounds-checked, so a bad
 * index yields 0, null, an empty title or a logged no-op instead of an exception. Group titles
 * hide while they hold focus and show again when they lose it.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Color = Tizen.NUI.Color;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class DetailListHBridge : NListBridge
    {
        /// <summary>
        /// Kept by reference, not copied, so it is the same nested list that DetailListH built and
        /// indexes.
        /// </summary>
        private List<List<DetailListHItem>> items;
        private List<string> titles = null;

        public DetailListHBridge(List<List<DetailListHItem>> items, List<string> titles) 
        {
            
            this.items = items;
            this.titles = titles;
            ListInfo.FixedFocus = true;        
        }

        public override int GetGroupCount()
        {
            return items.Count;
        }

        /// <summary>
        /// Returns 0 for an out-of-range group instead of throwing.
        /// </summary>
        public override int GetItemCount(int groupIndex)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return 0;
            }

            return items[groupIndex].Count;
        }

        /// <summary>
        /// Only DetailListHItemView instances are bound; any other view is left as it was. The name
        /// records the cell, e.g. RelatedArtwork_(1,4).
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            ArtLog.I("");
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                ArtLog.E($"Invalid index [{groupIndex},{itemIndex}]. Cannot bind item view");
                return;
            }

            DetailListHItemView view = itemView as DetailListHItemView;
            if (view != null)
            {
                DetailListHItem item = items[groupIndex][itemIndex];
                view.OnBindItemView(item);
                view.Name = $"RelatedArtwork_({groupIndex},{itemIndex})";
                ArtLog.I($"OnBindItemView... groupIndex : {groupIndex} itemIndex: {itemIndex}");
            }
        }

        /// <summary>
        /// The same view class is returned whatever viewType is asked for.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            ArtLog.I("");

            return new DetailListHItemView();
        }

        public override void OnDestroyItemView(Component itemView)
        {
            ArtLog.I("");
            UIUtil.DisposeAndErase(ref itemView);
        }

        [Obsolete]
        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            ArtLog.I("");

            return GUIDefines.DetailListItemSize.Width;
        }

        /// <summary>
        /// Every item reports the same size regardless of its group or index.
        /// </summary>
        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            ArtLog.I("");

            return GUIDefines.DetailListItemSize;
        }

        /// <summary>
        /// Each title box subscribes to its own focus events here; OnDestroyGroupTitle removes the
        /// same handlers before disposing it.
        /// </summary>
        public override Component OnCreateGroupTitle(string titleType)
        {
            ArtLog.I("");
            var textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "NListH_GroupTitle",
                UnitSize = new UnitSize((int)GUIDefines.SizeUnit.SS43, (int)GUIDefines.SizeUnit.SS6),
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_500",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
            };

            textBox.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            textBox.FocusGained += OnGroupTitleFocusGained;
            textBox.FocusLost += OnGroupTitleFocusLost;

            return textBox;
        }

        public override string GetGroupTitleType(int groupIndex)
        {
            ArtLog.I("");

            return base.GetGroupTitleType(groupIndex);
        }

        public override void OnBindGroupTitle(Component titleView, int groupIndex)
        {
            ArtLog.I("");

            // Text is set only when titles exist and the index is in range; otherwise the box
            // keeps its current text.
            if (titles != null)
            {
                if (groupIndex >= 0 && groupIndex < titles.Count)
                {
                    TextBox textBox = titleView as TextBox;

                    if (textBox != null)
                    {
                        textBox.Text = titles[groupIndex];
                    }
                }
            }
        }

        public override void OnDestroyGroupTitle(Component titleView)
        {
            ArtLog.I("");
            if (titleView == null)
            {
                return;
            }

            titleView.FocusGained -= OnGroupTitleFocusGained;
            titleView.FocusLost -= OnGroupTitleFocusLost;

            UIUtil.DisposeAndErase(ref titleView);
        }

        /// <summary>
        /// Same bounds rule as OnBindGroupTitle, but a null list or bad index gives an empty
        /// string.
        /// </summary>
        public string GetGroupTitle(int groupIndex)
        {
            string title = string.Empty;
            if (titles != null)
            {
                if (groupIndex >= 0 && groupIndex < titles.Count)
                {
                    title = titles[groupIndex];
                }
            }

            return title;
        }

        /// <summary>
        /// Returns null for an out-of-range cell, so callers must check before reading ContentInfo.
        /// </summary>
        public DetailListHItem GetItem(int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                ArtLog.E($"Invalid index group({groupIndex}), item({itemIndex})");
                return null;
            }


            return items[groupIndex][itemIndex];
        }

        private bool IsValidGroupIndex(int groupIndex)
        {
            return (groupIndex >= 0 && groupIndex < items.Count);
        }

        private bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            // The group is checked first so items[groupIndex] is never read with a bad group
            // index.
            return (IsValidGroupIndex(groupIndex) && (itemIndex >= 0 && itemIndex < items[groupIndex].Count));
        }

        /// <summary>
        /// The Visibility checks skip Hide and Show calls when the title is already in that state.
        /// </summary>
        private void OnGroupTitleFocusGained(object sender, EventArgs e)
        {
            Component titleView = sender as Component;

            if ((titleView != null) && titleView.Visibility)
            {
                titleView.Hide();
            }
        }

        private void OnGroupTitleFocusLost(object sender, EventArgs e)
        {
            Component titleView = sender as Component;

            if ((titleView != null) && (!titleView.Visibility))
            {
                titleView.Show();
            }
        }
    }
}
