using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The base of FLUX buttons: a component that takes the focus and raises Execute on Return,
    /// with its label text (element "Text") and StateChangedEvent on each change of its state.
    /// </summary>
    public partial class ButtonBase : Component
    {
        public class StateChangedArgs : EventArgs
        {
            public string StateName { get; set; }
        }

        public ButtonBase() : this(null)
        {
        }

        public ButtonBase(string preset) : base(preset)
        {
        }

        public event EventHandler<StateChangedArgs> StateChangedEvent;

        /// <summary>The label, where the button has one.</summary>
        public virtual string Text
        {
            get => (GetElement("Text") as TextBox)?.Text ?? "";
            set
            {
                if (GetElement("Text") is TextBox label)
                {
                    label.Text = value;
                }
            }
        }

        public string TtsText { get; set; }

        /// <summary>Send the Return key on (to KeyEvent listeners) instead of raising Execute.</summary>
        public bool SendKeyInsteadExecute { get; set; }

        bool returnPressed;

        public override bool OnKey(Key key)
        {
            if (SendKeyInsteadExecute)
            {
                return false;
            }
            // Return pressed and released on the focused button is a press like a pointer tap:
            // its release reports the focused state it ends in ("NormalFocused"), unless the press
            // already raised Execute (apps that listen to both run the same action on each).
            if (key.KeyPressedName == "Return" && !Disabled)
            {
                if (key.State == Key.StateType.Down)
                {
                    returnPressed = true;
                }
                else if (key.State == Key.StateType.Up && returnPressed)
                {
                    returnPressed = false;
                    if (!HasExecuteListener)
                    {
                        StateChangedEvent?.Invoke(this, new StateChangedArgs { StateName = CurrentStateName });
                    }
                }
            }
            return base.OnKey(key);
        }

        internal override void OnStateChanged(string newState)
        {
            base.OnStateChanged(newState);
            // A focused state is reported when a press on the button ends (apps run the button's
            // action on "NormalFocused", as for a tap; see OnKey for Return); the focus a key
            // moves onto the button reports nothing.
            if (newState.Contains(StateUtility.Focused))
            {
                return;
            }
            StateChangedEvent?.Invoke(this, new StateChangedArgs { StateName = newState });
        }
    }
}
