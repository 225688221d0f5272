namespace Tizen.TV.FLUX.Component
{
    public partial class TextBox
    {
        /// <summary>Whether the text aligns to the side its own script starts from (kept).</summary>
        public bool AutoHorizontalAlignmentEnabled { get; set; }

        /// <summary>Lays the text out again in the box's current size (LineCount then follows it).</summary>
        public void Update() => UpdateLayout();
    }
}
