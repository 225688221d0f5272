/*
 * Builds a text button whose centred 28-point label fills the button, and forwards the Text
 * property to that label.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX text button: a plate with its label (element "Text") centred on it.</summary>
    public partial class ButtonBasicText : ButtonBase
    {
        readonly TextBox label = new TextBox
        {
            Name = "Text",
            HorizontalAlign = HorizontalAlignment.Center,
            VerticalAlign = VerticalAlignment.Center,
            PointSize = Constant.T28,
        };

        /// <summary>
        /// Uses the "C_ButtonBasicText_01" preset and keeps the base's name.
        /// </summary>
        public ButtonBasicText() : this("C_ButtonBasicText_01")
        {
        }

        public ButtonBasicText(string themeID) : this(themeID, null)
        {
        }

        public ButtonBasicText(string preset, string name) : base(preset)
        {
            if (name != null)
            {
                Name = name;
            }
            Focusable = true;
            // Fill is set both through the FLUX LayoutParam and, below, through NUI's own resize
            // policy, so the label fills the button under either kind of sizing.
            label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            label.EnablePropagateState = true;
            Add(label);
            RegisterElement("Text", label);
            // The label is sized with the button.
            label.WidthResizePolicy = ResizePolicyType.FillToParent;
            label.HeightResizePolicy = ResizePolicyType.FillToParent;
        }

        public override string Text
        {
            get => label.Text;
            set => label.Text = value;
        }
    }
}
