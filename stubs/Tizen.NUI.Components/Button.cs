// Stand-in for the UI toolkit's components library (Tizen.NUI.Components): its button, a
// focusable view with a text that raises Clicked on Return. The library's other controls are not
// rebuilt.
using System;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Components
{
    public class Button : View
    {
        public class ClickedEventArgs : EventArgs
        {
        }

        public Button()
        {
            Focusable = true;
            KeyEvent += (s, e) =>
            {
                if (e.Key.KeyPressedName != "Return")
                {
                    return false;
                }
                if (e.Key.State == Key.StateType.Down)
                {
                    Clicked?.Invoke(this, new ClickedEventArgs());
                }
                return true;
            };
        }

        public event EventHandler<ClickedEventArgs> Clicked;

        public string Text { get; set; } = "";
    }
}
