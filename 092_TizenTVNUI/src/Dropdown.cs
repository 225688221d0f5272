/*
 * Keeps a list of texts in step with a column of labels and drives open, focus, choose and close
 * from key-down events alone. Entries in listData and labels in listArea are appended together, so
 * entry i matches the label placed at Y = i * ListItemHeight. selectedIndex and focusIndex are
 * kept apart: focus moves while the list is open and becomes the selection only on Return.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>An item chosen from a dropdown's list.</summary>
    public class ItemSelectedEventArgs : EventArgs
    {
        public int Index { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// The TV's dropdown in a named style: a button showing the chosen text (ButtonText) over a list
    /// of texts. Return on the closed button opens the list with the focus on the chosen item;
    /// Up/Down move that focus (FocusListItemIndex); Return chooses the focused item (it becomes
    /// SelectedListItemIndex and ButtonText, ItemSelectedEvent is raised) and closes the list; Back
    /// closes it unchanged. A dropdown whose StateEnable is false does not open.
    /// </summary>
    public class Dropdown : Control
    {
        readonly List<string> listData = new List<string>();
        readonly TextLabel buttonLabel;
        readonly View listArea;
        /// <summary>
        /// -1 means nothing chosen yet; ButtonText then keeps whatever was set on it directly.
        /// </summary>
        int selectedIndex = -1;
        int focusIndex;

        public Dropdown(string style)
        {
            StyleName = style;
            buttonLabel = new TextLabel { Name = "ButtonText", WidthResizePolicy = ResizePolicyType.FillToParent, HeightResizePolicy = ResizePolicyType.FillToParent };
            Add(buttonLabel);
            listArea = new View { Name = "List" };
            listArea.Hide();
            Add(listArea);
            KeyEvent += OnDropdownKey;
        }

        public string StyleName { get; }

        public event EventHandler<ItemSelectedEventArgs> ItemSelectedEvent;

        public bool StateEnable { get; set; } = true;

        public bool IsListOpen { get; private set; }

        public string ButtonText
        {
            get => buttonLabel.Text;
            set => buttonLabel.Text = value ?? "";
        }

        /// <summary>
        /// Read when each label is added, to place it, and on every Up/Down, for the scroll bar;
        /// labels already placed keep the height they were given.
        /// </summary>
        public int ListItemHeight { get; set; } = 80;

        /// <summary>The size of the opened list.</summary>
        public Size SetListSize
        {
            get => listArea.Size;
            set => listArea.Size = value;
        }

        public int SelectedListItemIndex
        {
            get => selectedIndex;
            set
            {
                // Any value is stored, even out of range, but ButtonText changes only for a valid
                // index: 5 with 3 items keeps the old text while the getter reports 5.
                selectedIndex = value;
                if (value >= 0 && value < listData.Count)
                {
                    ButtonText = listData[value];
                }
            }
        }

        public int FocusListItemIndex => focusIndex;

        public int ListCount => listData.Count;

        public void AddListData(string text)
        {
            listData.Add(text ?? "");
            // The position comes from the new count: with the default height the third item gets Y
            // = 2 * 80 = 160.
            listArea.Add(new TextLabel(text ?? "") { PositionY = (listData.Count - 1) * ListItemHeight, SizeHeight = ListItemHeight });
        }

        public string ListTextString(int index) => index >= 0 && index < listData.Count ? listData[index] : "";

        public ScrollBar ListScrollBar { get; private set; }

        public void AttachListScrollBar(ScrollBar scrollBar)
        {
            ListScrollBar = scrollBar;
            // The bar becomes a child of the list area, so it shows and hides with the list.
            listArea.Add(scrollBar);
        }

        void Open()
        {
            IsListOpen = true;
            // Focus starts on the chosen item, or on item 0 when nothing is chosen (-1).
            focusIndex = selectedIndex >= 0 ? selectedIndex : 0;
            listArea.Show();
        }

        void Close()
        {
            IsListOpen = false;
            listArea.Hide();
        }

        bool OnDropdownKey(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            switch (e.Key.KeyPressedName)
            {
                case KeyNames.Return:
                    if (!IsListOpen)
                    {
                        // A disabled or empty dropdown still consumes Return, but does not open.
                        if (StateEnable && listData.Count > 0)
                        {
                            Open();
                        }
                        return true;
                    }
                    // Close runs before the selection is applied, so ItemSelectedEvent handlers
                    // already see IsListOpen as false.
                    Close();
                    SelectedListItemIndex = focusIndex;
                    // Text is read back from ButtonText, which SelectedListItemIndex has just set
                    // to the focused item's text.
                    ItemSelectedEvent?.Invoke(this, new ItemSelectedEventArgs { Index = focusIndex, Text = ButtonText });
                    return true;
                case KeyNames.Up:
                case KeyNames.Down:
                    if (!IsListOpen)
                    {
                        return false;
                    }
                    // Up subtracts one and Down adds one; Up with focus on item 0 gives -1, which
                    // closes the list below.
                    int to = focusIndex + (e.Key.KeyPressedName == KeyNames.Up ? -1 : 1);
                    if (to >= 0 && to < listData.Count)
                    {
                        focusIndex = to;
                        // Passes the focused label's top and the last label's top, floored at 0:
                        // with 5 items of height 80, moving to item 3 calls Update(240, 320).
                        ListScrollBar?.Update(focusIndex * ListItemHeight, Math.Max(0, (listData.Count - 1) * ListItemHeight));
                    }
                    else if (to < 0)
                    {
                        // Up from the first item closes the list.
                        Close();
                    }
                    // Down past the last item changes nothing, but the key is still consumed while
                    // the list is open.
                    return true;
                case KeyNames.Back:
                    if (IsListOpen)
                    {
                        Close();
                    }
                    // Back closes the list yet returns false, so the key still reaches other
                    // handlers.
                    return false;
                case KeyNames.Left:
                case KeyNames.Right:
                    // Left and Right are consumed while the list is open, so they do not move
                    // focus elsewhere.
                    return IsListOpen;
            }
            return false;
        }
    }
}
