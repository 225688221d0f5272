using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX popup: a title ("Title"), a message ("Message"), a custom area the caller fills
    /// ("CustomArea", AddToCustom) and a row of text buttons ("ButtonArea", "Button1"...). Shown
    /// with buttons or focusable content, it takes the focus: the first focusable view of the
    /// custom area, else the focused button (FocusedButtonIndex). Left/Right move along the
    /// buttons (mirrored in RTL), Return on a button raises ButtonEvent (Selected, its index)
    /// and then hides the popup if it is still shown; hiding raises ButtonEvent (HideEvent);
    /// Down from the custom area goes to the buttons, Up from the buttons to the custom area,
    /// and the focus does not leave the popup otherwise.
    /// </summary>
    public partial class PopupBase : Component, IFocusManageable
    {
        public enum EventTypes
        {
            Selected,
            FocusChanged,
            Back,

            Clicked = Selected,
            // Names the PC-on-screen presentation (045) uses.
            LeftButtonClicked = Selected,
            HardkeyBack = Back,
            Click = Selected,
            ButtonClicked = Selected,
            OnButtonClicked = Selected,
            BUTTON_PRESSED = Selected,
            ButtonFocusChanged = FocusChanged,
            // Names the MyContents part (099) uses.
            BUTTON_CLICKED = Selected,
            EventTypeButtonClicked = Selected,
            PopupButtonClicked = Selected,
            PopupFocusChanged = FocusChanged,
            // Names the account app (100 and its modules) uses.
            Focus = FocusChanged,
            FocusIn = FocusChanged,
            FocusedChanged = FocusChanged,
            // Names the voice music player (068) uses.
            ButtonSelect = Selected,
            ButtonChange = FocusChanged,
            // Names the IoT apps (071, 087) use.
            ButtonClick = Selected,
            Highlight = FocusChanged,
            Moved = FocusChanged,
            // A button released (071 and 102 act on it): the button is selected.
            Up = Selected,
            // Names the multi-view setup app (102) uses; a press (Down) is not raised.
            EVENT_CLICK_COMPLETED = Selected,
            CLICK = Selected,
            OK = Selected,
            DISMISS = Back,
            Down = Back,
            // The names the multi-view plug-in (037) uses.
            ButtonResetByFlux = FocusChanged,
            EventClicked = Selected,
            EventFocusChanged = FocusChanged,
            Focused = FocusChanged,
            Select = Selected,
            // The names the contents browser widget (112) uses.
            ButtonClickedEvent = Selected,
            ButtonSelectFocus = FocusChanged,
            // The lifestyle widget's (138) names.
            KeyClick = Selected,
            PopupButtonPress = Selected,
            // The popup was hidden (112 tears its popup down on it).
            HideEvent = 100,
            // Names the Edenview home (034) uses.
            ChangedButtonFocus = FocusChanged,
        }

        public class ButtonEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }
            public int ButtonIndex { get; set; }
        }

        readonly Layout body = new Layout(LayoutTypes.Vertical) { Name = "PopupBody" };
        readonly TextBox title = new TextBox("C_TextBoxSingleLine_01") { Name = "Title", PointSize = Constant.T40, HorizontalAlign = HorizontalAlignment.Center, VerticalAlign = VerticalAlignment.Center };
        readonly TextBox message = new TextBox("C_TextBoxMultiLine_01") { Name = "Message", PointSize = Constant.T28, MultiLine = true, HorizontalAlign = HorizontalAlignment.Center, VerticalAlign = VerticalAlignment.Center };
        readonly Layout customArea = new Layout(LayoutTypes.Absolute) { Name = "CustomArea" };
        readonly Layout buttonArea = new Layout(LayoutTypes.Horizontal) { Name = "ButtonArea" };
        readonly List<ButtonBasicText> buttons = new List<ButtonBasicText>();
        int focusedButtonIndex;

        public PopupBase(string preset) : base(preset)
        {
            EnablePropagateState = false;
            body.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            body.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            body.LayoutParam.Padding = new Padding(4, 4, 3, 3);
            body.LayoutParam.ItemGap = 2;
            body.LayoutParam.Align = Aligns.TopCenter;
            foreach (var text in new[] { title, message })
            {
                text.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                text.Hide();
            }
            title.UnitSizeHeight = 8;
            message.UnitSizeHeight = 12;
            customArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            buttonArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            buttonArea.UnitSizeHeight = 9;
            buttonArea.LayoutParam.ItemGap = 2;
            buttonArea.LayoutParam.Align = Aligns.Center;
            buttonArea.LayoutParam.Rearrange = RearrangeRules.Off;
            body.Add(title);
            body.Add(message);
            body.Add(customArea);
            body.Add(buttonArea);
            Add(body);
            RegisterElement("Title", title);
            RegisterElement("Message", message);
            RegisterElement("CustomArea", customArea);
            RegisterElement("Custom", customArea);
            RegisterElement("ButtonArea", buttonArea);
            // The popup's body under the name popup presets give their root.
            RegisterElement("RootLayout", body);
            AddedToWindow += OnPopupAddedToWindow;
            RemovedFromWindow += (sender, e) => shownOnWindow = false;
            VisibilityChanged += OnPopupVisibilityChanged;
        }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public string PopupID { get; set; }

        public string TitleText
        {
            get => title.Text;
            set
            {
                title.Text = value;
                ShowIf(title, !string.IsNullOrEmpty(value));
            }
        }

        public string MessageText
        {
            get => message.Text;
            set
            {
                message.Text = value;
                ShowIf(message, !string.IsNullOrEmpty(value));
            }
        }

        public int MessageOverflowOption
        {
            get => message.OverflowOption;
            set => message.OverflowOption = value;
        }

        /// <summary>The height of the custom area in units (0: what the rest leaves).</summary>
        public int CustomHeight
        {
            get => customArea.UnitSizeHeight;
            set
            {
                customArea.UnitSizeHeight = value;
                customArea.LayoutParam.HeightResizePolicy = value > 0 ? ResizePolicyTypes.Fixed : ResizePolicyTypes.Shared;
            }
        }

        public string ThemeCustomAreaColorChip
        {
            get => customArea.ThemeBackgroundColorChip;
            set => customArea.ThemeBackgroundColorChip = value;
        }

        public int ButtonCount
        {
            get => buttons.Count;
            set
            {
                value = Math.Max(0, value);
                while (buttons.Count > value)
                {
                    var last = buttons[buttons.Count - 1];
                    buttons.RemoveAt(buttons.Count - 1);
                    RegisterElement("Button" + (buttons.Count + 1), null);
                    buttonArea.Remove(last);
                    last.Dispose();
                }
                while (buttons.Count < value)
                {
                    var button = new ButtonBasicText("C_ButtonBasicText_01") { Name = "Button" + (buttons.Count + 1), UnitSize = new UnitSize(29, 9) };
                    buttons.Add(button);
                    buttonArea.Add(button);
                    RegisterElement(button.Name, button);
                }
                if (focusedButtonIndex >= buttons.Count)
                {
                    focusedButtonIndex = Math.Max(0, buttons.Count - 1);
                }
                // A popup on the window that gets its buttons only now takes the focus, as it
                // does when it comes on the window with them.
                if (shownOnWindow && buttons.Count > 0 && !HasFocusInside())
                {
                    TakeFocus();
                }
            }
        }

        /// <summary>
        /// The button that has (or gets) the focus; setting it moves the focus there while the
        /// popup has it, or the view the popup sits in has it (a popup shown by focusing its root).
        /// </summary>
        public int FocusedButtonIndex
        {
            get => focusedButtonIndex;
            set
            {
                if (value < 0 || value >= buttons.Count)
                {
                    return;
                }
                focusedButtonIndex = value;
                var focused = FocusManager.Instance.GetCurrentFocusView();
                if (HasFocusInside() || (focused != null && IsWithin(this, focused)))
                {
                    FocusManager.Instance.SetCurrentFocusView(buttons[value]);
                }
            }
        }

        public void SetButtonText(int index, string text)
        {
            if (index >= 0 && index < buttons.Count)
            {
                buttons[index].Text = text;
            }
        }

        public void SetButtonText(uint index, string text) => SetButtonText((int)index, text);

        public string GetButtonText(int index) => index >= 0 && index < buttons.Count ? buttons[index].Text : null;

        public void DisableButton(int index, bool disable = true)
        {
            if (index >= 0 && index < buttons.Count)
            {
                buttons[index].Disabled = disable;
                buttons[index].Focusable = !disable;
            }
        }

        public void AddToCustom(View view) => customArea.Add(view);

        public void RemoveFromCustom(View view) => customArea.Remove(view);

        /// <summary>Gives the focus to the popup (which passes it on).</summary>
        public void FocusToSelf()
        {
            if (!TakeFocus())
            {
                FocusManager.Instance.SetCurrentFocusView(this);
            }
        }

        public void ShowWithAppearAnimation() => Show();

        public void HideWithDisappearAnimation() => Hide();

        public void Destroy() => Dispose();

        public override void OnFocusGained()
        {
            base.OnFocusGained();
            TakeFocus();
        }

        public override bool OnKey(Key key)
        {
            var current = FocusManager.Instance.GetCurrentFocusView();
            int index = buttons.IndexOf(current as ButtonBasicText);
            if (index < 0)
            {
                return base.OnKey(key);
            }
            switch (key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    if (key.State == Key.StateType.Down)
                    {
                        bool forward = (key.KeyPressedName == "Right") != (UIDirection == UIDirection.RTL);
                        MoveButtonFocus(index, forward ? 1 : -1);
                    }
                    return true;
                case "Return":
                    if (key.State == Key.StateType.Down && !buttons[index].Disabled)
                    {
                        focusedButtonIndex = index;
                        ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = EventTypes.Selected, ButtonIndex = index });
                        // A chosen button closes the popup, unless its listener already closed it.
                        if (!disposed && Visibility)
                        {
                            Hide();
                        }
                    }
                    return true;
            }
            return base.OnKey(key);
        }

        public View GetNextFocusableFluxView(View originView, View.FocusDirection direction)
        {
            bool inButtons = buttons.Any(b => IsWithin(originView, b));
            if (inButtons)
            {
                if (direction == View.FocusDirection.Up)
                {
                    return FirstFocusable(customArea) ?? originView;
                }
                return originView;
            }
            if (IsWithin(originView, customArea) && direction == View.FocusDirection.Down && buttons.Count > 0)
            {
                return buttons[Math.Min(focusedButtonIndex, buttons.Count - 1)];
            }
            return originView;
        }

        void MoveButtonFocus(int from, int step)
        {
            for (int i = from + step; i >= 0 && i < buttons.Count; i += step)
            {
                if (buttons[i].Focusable && !buttons[i].Disabled)
                {
                    focusedButtonIndex = i;
                    FocusManager.Instance.SetCurrentFocusView(buttons[i]);
                    ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = EventTypes.FocusChanged, ButtonIndex = i });
                    return;
                }
            }
        }

        bool TakeFocus()
        {
            var target = FirstFocusable(customArea) ?? (buttons.Count > 0 ? buttons[Math.Min(focusedButtonIndex, buttons.Count - 1)] : null);
            return target != null && FocusManager.Instance.SetCurrentFocusView(target);
        }

        /// <summary>Whether the popup is on the window (buttons given after it came there take the focus, see ButtonCount).</summary>
        bool shownOnWindow;

        void OnPopupAddedToWindow(object sender, EventArgs e)
        {
            shownOnWindow = true;
            if (!HasFocusInside() && (buttons.Count > 0 || Focusable))
            {
                TakeFocus();
            }
        }

        void OnPopupVisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            if (!e.Visibility)
            {
                ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = EventTypes.HideEvent, ButtonIndex = -1 });
            }
        }

        bool HasFocusInside() => IsWithin(FocusManager.Instance.GetCurrentFocusView(), this);

        static bool IsWithin(View view, View container)
        {
            for (var v = view; v != null; v = v.GetParent() as View)
            {
                if (v == container)
                {
                    return true;
                }
            }
            return false;
        }

        static View FirstFocusable(View root)
        {
            foreach (var child in root.Children.ToList())
            {
                if (!child.Visibility)
                {
                    continue;
                }
                if (child.Focusable)
                {
                    return child;
                }
                var inner = FirstFocusable(child);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }

        static void ShowIf(View view, bool show)
        {
            if (show)
            {
                view.Show();
            }
            else
            {
                view.Hide();
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            AddedToWindow -= OnPopupAddedToWindow;
            VisibilityChanged -= OnPopupVisibilityChanged;
            base.Dispose(type);
        }
    }
}
