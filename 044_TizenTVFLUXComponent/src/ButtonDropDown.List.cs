using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The drop-down's label (element "Text"), indicator (element "Icon") and option list
    /// (<see cref="GetListOption"/>): ShowListOption puts the list on the default layer just above
    /// the button and gives the focus to its ListOptionFocusedItemIndex item; HideListOption takes
    /// it away and gives the focus back to the button.
    /// </summary>
    public partial class ButtonDropDown
    {
        public enum IndicatorDirectionType
        {
            ARROW,
            UP,
            DOWN,
            NONE,

            // Names the account app (100 and its modules) uses.
            Up = UP,
            // The name the voice assistant setup app (073) uses.
            Right = ARROW,
            // Names the IoT apps (071, 087) use.
            Bottom = DOWN,
            Down = DOWN
        }

        public enum ListOptionTypes
        {
            INNER_LIST_OPTION,
            OUTER_LIST_OPTION,

            // Names the account app (100 and its modules) uses.
            Popup = OUTER_LIST_OPTION,
            // The name the voice assistant setup app (073) uses.
            Default = INNER_LIST_OPTION,
            // Names the IoT apps (071, 087) use.
            List = INNER_LIST_OPTION,
            Wrap = INNER_LIST_OPTION,
            WrapLayout = INNER_LIST_OPTION,
            WrapList = INNER_LIST_OPTION
        }

        TextBox label;
        ImageBox icon;
        ListOption listOption;
        int focusedItemIndex;

        /// <summary>A drop-down of <paramref name="preset"/> with its label, indicator and option list.</summary>
        public ButtonDropDown(string preset) : this(preset, null)
        {
        }

        /// <summary>Builds the label, the indicator and the option list (every constructor does).</summary>
        void InitElements()
        {
            Focusable = true;
            label = new TextBox
            {
                Name = "Text",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T28,
            };
            label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            label.WidthResizePolicy = ResizePolicyType.FillToParent;
            label.HeightResizePolicy = ResizePolicyType.FillToParent;
            label.EnablePropagateState = true;
            icon = new ImageBox { Name = "Icon", UnitSize = new UnitSize(4, 4) };
            Add(label);
            Add(icon);
            RegisterElement("Text", label);
            RegisterElement("Icon", icon);
            listOption = new ListOption("P_ListOption_01") { Name = "ListOption" };
            listOption.Hide();
        }

        public IndicatorDirectionType IndicatorDirection { get; set; }

        public ListOptionTypes ListOptionType { get; set; }

        /// <summary>The height of an option in units.</summary>
        public int ListOptionItemHeight
        {
            get => listOption?.ItemHeight ?? 0;
            set
            {
                if (listOption != null)
                {
                    listOption.ItemHeight = value;
                }
            }
        }

        public int ListOptionMaxWrapItemNum
        {
            get => listOption?.MaxWrapItemNum ?? 0;
            set
            {
                if (listOption != null)
                {
                    listOption.MaxWrapItemNum = value;
                }
            }
        }

        /// <summary>The option that takes the focus when the list opens (the focused one while it is open).</summary>
        public int ListOptionFocusedItemIndex
        {
            get
            {
                if (IsListOptionShown)
                {
                    listOption.GetFocusIndex(out _, out int item);
                    return item;
                }
                return focusedItemIndex;
            }
            set
            {
                focusedItemIndex = value;
                if (IsListOptionShown)
                {
                    listOption.SetFocusTo(value);
                }
            }
        }

        public bool IsListOptionShown => listOption != null && listOption.GetParent() != null && listOption.Visibility;

        public ListOption GetListOption() => listOption;

        public void ShowListOption()
        {
            if (listOption == null)
            {
                return;
            }
            if (listOption.GetParent() == null)
            {
                Window.Instance.GetDefaultLayer().Add(listOption);
            }
            int count = Math.Max(1, listOption.NumOfItem);
            listOption.UnitSize = new UnitSize(Math.Max(UnitSizeWidth, 40), count * listOption.ItemHeight);
            var at = ScreenPosition;
            listOption.Position = new Position(at.X, Math.Max(0, at.Y - listOption.SizeHeight), 0);
            listOption.Show();
            listOption.RaiseToTop();
            listOption.UpdateLayout();
            listOption.SetFocusTo(Math.Clamp(focusedItemIndex, 0, Math.Max(0, listOption.NumOfItem - 1)));
        }

        public void HideListOption()
        {
            if (listOption == null)
            {
                return;
            }
            bool hadFocus = listOption.IsFocused;
            listOption.Hide();
            listOption.Unparent();
            if (hadFocus && Focusable)
            {
                FocusManager.Instance.SetCurrentFocusView(this);
            }
        }
    }
}
