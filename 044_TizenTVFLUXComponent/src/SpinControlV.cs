using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX vertical spin control: one column of texts; Up and Down move the current value
    /// through them. The current text shows in its "Text" element.
    /// </summary>
    public partial class SpinControlV : Component
    {
        readonly TextBox text = new TextBox("C_TextBoxSingleLine_01") { Name = "Text", HorizontalAlign = HorizontalAlignment.Center };
        List<string> texts = new List<string>();
        int current;

        public SpinControlV(string preset) : base(preset)
        {
            Focusable = true;
            Add(text);
            RegisterElement("Text", text);
        }

        public List<string> TextStringList
        {
            get => texts;
            set
            {
                texts = value ?? new List<string>();
                CurrentValue = current;
            }
        }

        /// <summary>Index of the current text, kept inside the list.</summary>
        public int CurrentValue
        {
            get => current;
            set
            {
                current = texts.Count == 0 ? 0 : global::System.Math.Clamp(value, 0, texts.Count - 1);
                text.Text = texts.Count == 0 ? "" : texts[current];
            }
        }

        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down && (key.KeyPressedName == "Up" || key.KeyPressedName == "Down"))
            {
                CurrentValue += key.KeyPressedName == "Down" ? 1 : -1;
                return true;
            }
            return base.OnKey(key);
        }
    }
}
