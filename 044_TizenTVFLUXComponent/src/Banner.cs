/*
 * Lays out a row of views in one horizontal layout and scrolls it by shifting the layout left, so
 * the focused item sits at its start. The items list mirrors the layout's children in adding
 * order; the index, the key handling and the scrolling all read it. Keys change the index only
 * through the FocusedItemIndex setter, which alone scrolls and raises FocusChangedEvent.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A banner: items side by side in its "BannerView" element, one of them focused
    /// (FocusedItemIndex); Left/Right move the focused item (looping when EnableLoopScroll) and the
    /// banner scrolls it into place. FocusChangedEvent tells the new index.
    /// </summary>
    public partial class Banner : Component
    {
        readonly Layout bannerView = new Layout(LayoutTypes.Horizontal) { Name = "BannerView" };
        readonly List<View> items = new List<View>();
        uint focusedItemIndex;

        public Banner(string preset) : base(preset)
        {
            // One row that scrolls: its items do not wrap.
            bannerView.LayoutParam.Rearrange = RearrangeRules.Off;
            Add(bannerView);
            RegisterElement("BannerView", bannerView);
            KeyEvent += OnBannerKey;
        }

        /// <summary>Units between the items.</summary>
        public int ItemGap
        {
            get => bannerView.LayoutParam.ItemGap;
            set => bannerView.LayoutParam.ItemGap = value;
        }

        public bool EnableLoopScroll { get; set; }

        public int ItemCount => items.Count;

        public uint FocusedItemIndex
        {
            get => focusedItemIndex;
            set
            {
                // With no items, or with the same index again, the value is only stored: there is
                // no scroll and no event. An index stored before any item exists takes effect when
                // AddItem scrolls.
                if (items.Count == 0 || value == focusedItemIndex)
                {
                    focusedItemIndex = value;
                    return;
                }
                focusedItemIndex = value;
                ScrollToFocused();
                FocusChangedEvent?.Invoke(this, (int)focusedItemIndex);
            }
        }

        public event EventHandler<int> FocusChangedEvent;

        public void AddItem(View item)
        {
            items.Add(item);
            bannerView.Add(item);
            // Items must be laid out before ScrollToFocused reads their PositionX. The scroll then
            // also applies an index that was set while the banner was empty.
            bannerView.UpdateLayout();
            ScrollToFocused();
        }

        public void RemoveItem(View item)
        {
            if (items.Remove(item))
            {
                bannerView.Remove(item);
                bannerView.UpdateLayout();
            }
        }

        bool OnBannerKey(object source, KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || items.Count == 0)
            {
                return false;
            }
            // Only Right (+1) and Left (-1) are handled; any other key returns false and passes
            // on.
            int step = e.Key.KeyPressedName == "Right" ? 1 : e.Key.KeyPressedName == "Left" ? -1 : 0;
            if (step == 0)
            {
                return false;
            }
            int next = (int)focusedItemIndex + step;
            // At an edge without looping, the key is not consumed, so a parent can handle it. With
            // looping the index wraps: with 5 items, -1 becomes (-1+5)%5 = 4 and 5 becomes 10%5 =
            // 0.
            if (next < 0 || next >= items.Count)
            {
                if (!EnableLoopScroll)
                {
                    return false;
                }
                next = (next + items.Count) % items.Count;
            }
            FocusedItemIndex = (uint)next;
            return true;
        }

        void ScrollToFocused()
        {
            // Skips an index past the end, which can occur after RemoveItem or when an index was
            // set before items existed.
            if (focusedItemIndex < items.Count)
            {
                bannerView.PositionX = -items[(int)focusedItemIndex].PositionX;
            }
        }
    }
}
