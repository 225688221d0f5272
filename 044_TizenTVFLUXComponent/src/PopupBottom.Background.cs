namespace Tizen.TV.FLUX.Component
{
    public partial class PopupBottom
    {
        /// <summary>The popup's background image (a 9-patch; kept, not drawn).</summary>
        public string BackgroundImageURL { get; set; }
    }
}
