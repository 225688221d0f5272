using System;
using System.Linq;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX PIN entry: one row of PIN boxes under a message. Digit keys fill the next box,
    /// BackSpace empties the last filled one; each change raises PinInputEvent with the box index.
    /// An empty box reads -1.
    /// </summary>
    public partial class Pin1Line : Component
    {
        readonly TextBox message = new TextBox("C_TextBoxSingleLine_01") { Name = "Message" };
        readonly TextBox boxes = new TextBox("C_TextBoxSingleLine_01") { Name = "Pins" };
        protected int[] pins;

        public Pin1Line(uint pinBoxCount) : this(pinBoxCount, 1)
        {
        }

        protected Pin1Line(uint pinBoxCount, int lines) : base("C_Pin1Line_01")
        {
            PinBoxCount = pinBoxCount;
            Focusable = true;
            pins = Enumerable.Repeat(-1, (int)pinBoxCount * lines).ToArray();
            Add(message);
            Add(boxes);
            RegisterElement("Message", message);
            RegisterElement("Pins", boxes);
            ShowPins();
        }

        /// <summary>A box was filled or emptied: its index.</summary>
        public event EventHandler<int> PinInputEvent;

        public uint PinBoxCount { get; }

        public string MessageText
        {
            get => message.Text;
            set => message.Text = value;
        }

        /// <summary>One entry a box, -1 for a box not filled yet.</summary>
        public int[] GetInputtedPins() => (int[])pins.Clone();

        public void ResetPins()
        {
            for (int i = 0; i < pins.Length; i++)
            {
                pins[i] = -1;
            }
            ShowPins();
        }

        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down)
            {
                string c = key.KeyString;
                if (!string.IsNullOrEmpty(c) && c.Length == 1 && char.IsDigit(c[0]))
                {
                    int index = Array.IndexOf(pins, -1);
                    if (index >= 0)
                    {
                        pins[index] = c[0] - '0';
                        ShowPins();
                        PinInputEvent?.Invoke(this, index);
                    }
                    return true;
                }
                if (key.KeyPressedName == "BackSpace")
                {
                    int index = Array.FindLastIndex(pins, p => p != -1);
                    if (index >= 0)
                    {
                        pins[index] = -1;
                        ShowPins();
                        PinInputEvent?.Invoke(this, index);
                    }
                    return true;
                }
            }
            return base.OnKey(key);
        }

        /// <summary>Filled boxes show a star, empty ones a dash.</summary>
        protected virtual void ShowPins()
        {
            boxes.Text = new string(pins.Select(p => p == -1 ? '-' : '*').ToArray());
        }
    }
}
