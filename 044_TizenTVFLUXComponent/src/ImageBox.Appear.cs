namespace Tizen.TV.FLUX.Component
{
    public partial class ImageBox
    {
        /// <summary>Shows the image as it appears (its fade-in is not drawn: it is shown at once, fully opaque).</summary>
        public void ShowWithAppearAnimation()
        {
            Opacity = 1.0f;
            Show();
        }

        /// <summary>Hides the image as it disappears (its fade-out is not drawn: it is hidden at once).</summary>
        public void HideWithDisappearAnimation()
        {
            Hide();
        }
    }
}
