namespace Tizen.TV.FLUX.Component
{
    public partial class TextArea
    {
        /// <summary>The text box that shows the text (the preset's "Text" element).</summary>
        public TextBox GetTextElement() => GetElement("Text") as TextBox;
    }
}
