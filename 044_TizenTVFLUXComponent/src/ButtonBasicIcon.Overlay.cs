namespace Tizen.TV.FLUX.Component
{
    public partial class ButtonBasicIcon
    {
        /// <summary>The button's plane takes its ThemeColor "PlaneColorInternal" preset as an overlay (kept, not drawn).</summary>
        public bool UseOverlayColor { get; set; }
    }
}
