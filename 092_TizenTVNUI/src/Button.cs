using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The TV's basic button: a view built in a named style (e.g. "C_ButtonBasic_WhiteText") that
    /// shows its text in a label filling the button. What a key does is up to the app's KeyEvent.
    /// </summary>
    public partial class Button : View
    {
        private readonly TextLabel textLabel;

        public Button(string style)
        {
            StyleName = style;
            textLabel = new TextLabel
            {
                Name = "Text",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            Add(textLabel);
        }

        /// <summary>The style the button was built in.</summary>
        public string StyleName { get; }

        public string Text
        {
            get => textLabel.Text;
            set => textLabel.Text = value ?? "";
        }
    }
}
