using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// What FLUX text input fields share: a plate ("UIPlate") holding the input box ("InputBox",
    /// also named "InputText"), whose text, hint, input method and limits the field hands on.
    /// Keys that reach the field while it has the focus type into the box. The on-screen keyboard
    /// (input panel) is the host's: showing or hiding it raises InputPanelVisibilityChanged, and
    /// while it is open Return is its Done key (InputPanelKey).
    /// </summary>
    public partial class InputFieldBase : Component
    {
        readonly UIPlate plate = new UIPlate { Name = "UIPlate" };
        readonly InputBox box = new InputBox { Name = "InputBox" };
        bool panelShown;

        public InputFieldBase(string preset) : base(preset)
        {
            Focusable = true;
            box.Focusable = false;
            plate.Add(box);
            Add(plate);
            RegisterElement("UIPlate", plate);
            RegisterElement("InputBox", box);
            RegisterElement("InputText", box);
            box.TextChanged += (s, t) => TextChanged?.Invoke(this, t);
            box.MaxLengthReached += (s, n) => MaxLengthReached?.Invoke(this, n);
            FocusGained += (s, e) => FocusChanged?.Invoke(this, true);
            FocusLost += (s, e) => FocusChanged?.Invoke(this, false);
        }

        public event EventHandler<string> TextChanged;

        public event EventHandler<int> MaxLengthReached;

        /// <summary>A key pressed on the on-screen keyboard: its name (the host keyboard's Done is Return while it is open).</summary>
        public event EventHandler<string> InputPanelKey;

        /// <summary>A command the on-screen keyboard sent.</summary>
        public event EventHandler<string> InputPanelSpecificCommandReceived;

        public event EventHandler<bool> InputPanelVisibilityChanged;

        public event EventHandler<Rectangle> InputPanelAreaInfoChanged;

        /// <summary>The field got (true) or lost (false) the focus.</summary>
        public event EventHandler<bool> FocusChanged;

        public string Text
        {
            get => box.Text;
            set => box.Text = value;
        }

        public string HintText
        {
            get => box.HintText;
            set => box.HintText = value;
        }

        public InputBox.InputMethodTypes InputMethodType
        {
            get => box.InputMethodType;
            set => box.InputMethodType = value;
        }

        public int MaximumInputtedTextLength
        {
            get => box.MaximumInputtedTextLength;
            set => box.MaximumInputtedTextLength = value;
        }

        public InputBox.AutoCapitalTypes AutoCapitalType
        {
            get => box.AutoCapitalType;
            set => box.AutoCapitalType = value;
        }

        public bool TextPredictionEnabled
        {
            get => box.TextPredictionEnabled;
            set => box.TextPredictionEnabled = value;
        }

        /// <summary>Whether the focused field turns Selected when it is edited (kept).</summary>
        public bool EnableChangeStateFromFocusedToSelectedAutomatically { get; set; }

        /// <summary>Whether the keyboard opens by itself when the field is selected (kept).</summary>
        public bool StateEnableAutoInputPanel { get; set; } = true;

        public bool IsInputPanelShown => panelShown;

        public void ShowInputPanel()
        {
            if (!panelShown)
            {
                panelShown = true;
                InputPanelVisibilityChanged?.Invoke(this, true);
            }
        }

        public void HideInputPanel()
        {
            if (panelShown)
            {
                panelShown = false;
                InputPanelVisibilityChanged?.Invoke(this, false);
            }
        }

        /// <summary>Enables or disables a key of the on-screen keyboard (kept; the host keyboard has none).</summary>
        public void EnableMetaKeyAtInputPanel(bool enable, InputBox.InputPanelMetaKey key)
        {
        }

        /// <summary>Data for the on-screen keyboard (the host keyboard takes none).</summary>
        public void SendSpecificDataToInputPanel(string data)
        {
        }

        public override bool OnKey(Key key)
        {
            if (box.Type(key))
            {
                return true;
            }
            // While the on-screen keyboard is open, Return (Select, KP_Enter) is its Done key.
            if (panelShown && key.State == Key.StateType.Down && (key.KeyPressedName == "Return" || key.KeyPressedName == "Select" || key.KeyPressedName == "KP_Enter"))
            {
                InputPanelKey?.Invoke(this, key.KeyPressedName);
                return true;
            }
            return base.OnKey(key);
        }
    }
}
