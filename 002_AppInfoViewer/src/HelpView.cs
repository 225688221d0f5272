/*
 * Builds a one-line key hint: a view holding a single text label that fills it, left-aligned and
 * vertically centred, naming the Left/Right, OK and Back keys.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace AppInfoViewer
{
    /// <summary>The line under the info area that names the keys it takes.</summary>
    class HelpView : View
    {
        public HelpView()
        {
            Name = "help View";
            // The label fills the view, so the view's own size decides where the hint sits.
            var text = new TextLabel
            {
                Name = "help Text",
                Text = "Left/Right: Move   OK: Select   Back: Close",
                PointSize = 20.0f,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center,
            };
            Style.SetFontStyle(text, FontStyle.R_BLACKTEXT_INFO);
            Add(text);
        }
    }
}
