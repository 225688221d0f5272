using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX input box: the editable text of an input field (its "InputText" element). The
    /// on-screen keyboard is the host's: a key whose KeyString is one character types it, BackSpace
    /// deletes the last one. A password box shows its text as dots ("Text" keeps the real text).
    /// </summary>
    public partial class InputBox : Component
    {
        public enum AutoCapitalTypes
        {
            None,
            Sentence,
            AllCharacter,
            Word,
            // The name the PC-on-screen presentation (045) uses.
            INPUTSTRFIRST = Sentence,
        }

        public enum InputMethodTypes
        {
            Normal,
            Email,
            Password,
            EntPassword,
            Number,
            UseButtonPanel,
            // The name the PC-on-screen presentation (045) uses.
            NUMBER = Number,
        }

        public enum InputPanelMetaKey
        {
            Return,
            Done,
            Next,
        }

        readonly TextBox shown = new TextBox("C_TextBoxSingleLine_01") { Name = "Text" };
        string text = string.Empty;
        string hintText = string.Empty;
        InputMethodTypes inputMethodType = InputMethodTypes.Normal;

        public InputBox() : this("C_InputBox_01")
        {
        }

        public InputBox(string preset) : base(preset)
        {
            Focusable = true;
            shown.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            shown.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            shown.WidthResizePolicy = ResizePolicyType.FillToParent;
            shown.HeightResizePolicy = ResizePolicyType.FillToParent;
            Add(shown);
            Show(text);
        }

        /// <summary>The text changed (typed, deleted or set): the new text.</summary>
        public event EventHandler<string> TextChanged;

        /// <summary>A character was refused because the text is at MaximumInputtedTextLength: its length.</summary>
        public event EventHandler<int> MaxLengthReached;

        public string Text
        {
            get => text;
            set
            {
                string next = value ?? string.Empty;
                if (next == text)
                {
                    return;
                }
                text = next;
                Show(text);
                TextChanged?.Invoke(this, text);
            }
        }

        public string HintText
        {
            get => hintText;
            set
            {
                hintText = value ?? string.Empty;
                Show(text);
            }
        }

        public InputMethodTypes InputMethodType
        {
            get => inputMethodType;
            set
            {
                inputMethodType = value;
                Show(text);
            }
        }

        /// <summary>0 = no limit.</summary>
        public int MaximumInputtedTextLength { get; set; }

        public AutoCapitalTypes AutoCapitalType { get; set; } = AutoCapitalTypes.Sentence;

        public bool TextPredictionEnabled { get; set; } = true;

        /// <summary>Types the key's character, or deletes one on BackSpace; true when the key was used.</summary>
        internal bool Type(Key key)
        {
            if (key.State != Key.StateType.Down)
            {
                return false;
            }
            if (key.KeyPressedName == "BackSpace")
            {
                if (text.Length > 0)
                {
                    Text = text.Substring(0, text.Length - 1);
                }
                return true;
            }
            string c = key.KeyString;
            if (string.IsNullOrEmpty(c) || c.Length != 1 || char.IsControl(c[0]))
            {
                return false;
            }
            if (MaximumInputtedTextLength > 0 && text.Length >= MaximumInputtedTextLength)
            {
                MaxLengthReached?.Invoke(this, text.Length);
                return true;
            }
            Text = text + c;
            return true;
        }

        public override bool OnKey(Key key) => Type(key) || base.OnKey(key);

        void Show(string value)
        {
            bool secret = inputMethodType == InputMethodTypes.Password || inputMethodType == InputMethodTypes.EntPassword;
            shown.Text = value.Length == 0 ? hintText : secret ? new string('\u2022', value.Length) : value;
        }
    }
}
