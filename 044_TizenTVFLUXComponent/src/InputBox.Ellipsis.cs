namespace Tizen.TV.FLUX.Component
{
    public partial class InputBox
    {
        /// <summary>Whether a text too long for the box ends in an ellipsis (kept; not drawn).</summary>
        public bool Ellipsis { get; set; }
    }
}
