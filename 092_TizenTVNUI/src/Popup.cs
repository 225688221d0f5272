using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The TV's popup: a view built in a named style (e.g. "C_PopupBasic_WhiteRight") with a title
    /// label at its top; the app adds its content views to it and shows, hides and disposes it.
    /// </summary>
    public partial class Popup : View
    {
        private readonly TextLabel titleLabel;

        public Popup(string style)
        {
            StyleName = style;
            titleLabel = new TextLabel
            {
                Name = "Title",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                SizeHeight = 80,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            Add(titleLabel);
        }

        /// <summary>The style the popup was built in.</summary>
        public string StyleName { get; }

        public string TitleText
        {
            get => titleLabel.Text;
            set => titleLabel.Text = value ?? "";
        }
    }
}
