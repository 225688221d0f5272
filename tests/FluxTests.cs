/*
 * Runs FLUX lists and popups in process on the window and checks how focus and key presses move
 * through them. TextBridge feeds a one-group list with button items built and labelled from its
 * Items list. Each test initializes the components, adds its views to the default layer and drives
 * focus and keys. It finally unparents and disposes its root, so the next test starts on an empty
 * layer.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Xunit;

namespace Tests
{
    /// <summary>The FLUX rules the programs rest on, in process on the window stand-in (one class: its tests run one after another).</summary>
    public class FluxTests
    {
        /// <summary>
        /// A bridge with a single group whose items are the strings in Items. The list makes item
        /// views through OnCreateItemView and labels each one by index in OnBindItemView.
        /// </summary>
        sealed class TextBridge : Bridge
        {
            /// <summary>
            /// Public and mutable so a test can reorder it and then notify the list of the move.
            /// </summary>
            public readonly List<string> Items;

            public TextBridge(params string[] items)
            {
                Items = new List<string>(items);
            }

            public override int GetGroupCount() => 1;

            public override int GetItemCount(int groupIndex) => Items.Count;

            public override Component OnCreateItemView(string viewType) => new ButtonBasicText("C_ButtonBasicText_01") { UnitSize = new UnitSize(20, 10) };

            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex) => ((ButtonBasicText)itemView).Text = Items[itemIndex];
        }

        /// <summary>
        /// Builds a key-down event with the given key name and no modifiers.
        /// </summary>
        static Key Down(string name) => new Key(name, Key.StateType.Down, 0);

        [Fact]
        public void ArrowsMoveAlongTheListThenOutToItsNeighbour()
        {
            ComponentEntry.Initialize();
            var root = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Vertical);
            // DownFocusableView names the view that Down goes to when the focus leaves the list.
            var list = new ListH("P_ListH_01") { UnitSize = new UnitSize(240, 12), Focusable = true };
            var below = new ButtonBasicText("C_ButtonBasicText_01") { UnitSize = new UnitSize(29, 9), Text = "below" };
            list.DownFocusableView = below;
            root.Add(list);
            root.Add(below);
            list.SetBridge(new TextBridge("a", "b", "c"));
            root.UpdateLayout();
            var events = new List<int[]>();
            // Every list event's parameters are kept, so the last one can be checked after a move.
            list.ListEvent += (s, e) => events.Add(e.param);

            // Focusing the list itself puts the focus on its first loaded item, group 0 item 0.
            FocusManager.Instance.SetCurrentFocusView(list);
            Assert.Same(list.GetLoadedItemView(0, 0), FocusManager.Instance.GetCurrentFocusView());
            Assert.True(FocusManager.Instance.MoveFocus(View.FocusDirection.Right));
            list.GetFocusedItemIndex(out int group, out int item);
            Assert.Equal((0, 1), (group, item));
            Assert.Equal(new[] { 0, 0, 0, 1 }, events[events.Count - 1]);
            FocusManager.Instance.MoveFocus(View.FocusDirection.Right);
            // Once on the last item, Right has nowhere to go: it returns false and the focus stays
            // on item 2.
            Assert.False(FocusManager.Instance.MoveFocus(View.FocusDirection.Right));
            Assert.Same(list.GetLoadedItemView(0, 2), FocusManager.Instance.GetCurrentFocusView());
            // Down then leaves the list for the view set as its DownFocusableView.
            Assert.True(FocusManager.Instance.MoveFocus(View.FocusDirection.Down));
            Assert.Same(below, FocusManager.Instance.GetCurrentFocusView());
            root.Unparent();
            root.Dispose();
        }

        [Fact]
        public void ReturnClicksTheFocusedItemAndAMovedItemKeepsTheFocus()
        {
            ComponentEntry.Initialize();
            var list = new ListH("P_ListH_01") { UnitSize = new UnitSize(240, 12), Focusable = true };
            Window.Instance.GetDefaultLayer().Add(list);
            var bridge = new TextBridge("a", "b", "c");
            list.SetBridge(bridge);
            int clicked = -1;
            list.ItemClickEvent += (s, e) => clicked = e.ItemIndex;

            list.SetFocusTo(0, 1);
            Window.Instance.FeedKey(Down("Return"));
            Assert.Equal(1, clicked);
            // Reversing two items from index 1 turns a, b, c into a, c, b. NotifyDataMoved reports
            // item 1 of group 0 moving to 2, and the focus must follow b to index 2.
            bridge.Items.Reverse(1, 2);
            bridge.NotifyDataMoved(0, 1, 2);
            list.GetFocusedItemIndex(out _, out int item);
            Assert.Equal(2, item);
            Assert.Equal("b", ((ButtonBasicText)FocusManager.Instance.GetCurrentFocusView()).Text);
            list.Unparent();
            list.Dispose();
        }

        [Fact]
        public void PopupStartsOnItsFocusedButtonMovesWithLeftRightAndReportsReturn()
        {
            ComponentEntry.Initialize();
            var popup = new PopupBottom("P_PopupBasicBottom_01") { TitleText = "title", ButtonCount = 2 };
            popup.SetButtonText(0, "OK");
            popup.SetButtonText(1, "Cancel");
            // Button indexes start at 0 while element names start at 1, so index 1 is Button2.
            popup.FocusedButtonIndex = 1;
            var selected = new List<int>();
            popup.ButtonEvent += (s, e) =>
            {
                if (e.EventType == PopupBase.EventTypes.Selected)
                {
                    selected.Add(e.ButtonIndex);
                }
            };
            Window.Instance.GetDefaultLayer().Add(popup);

            Assert.Same(popup.GetElement("Button2"), FocusManager.Instance.GetCurrentFocusView());
            Assert.True(popup.OnKey(Down("Left")));
            Assert.Same(popup.GetElement("Button1"), FocusManager.Instance.GetCurrentFocusView());
            // A second Left on the first button is still consumed, and the focus cannot move up
            // out of the popup.
            Assert.True(popup.OnKey(Down("Left")));
            Assert.False(FocusManager.Instance.MoveFocus(View.FocusDirection.Up));
            // Return reports Selected once, for the focused button at index 0.
            Assert.True(popup.OnKey(Down("Return")));
            Assert.Equal(new[] { 0 }, selected);
            popup.Unparent();
            popup.Dispose();
        }
    }
}
