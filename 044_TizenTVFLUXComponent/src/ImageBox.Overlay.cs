using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class ImageBox
    {
        Color overlayColor;

        /// <summary>The colour the image is tinted with (setting one turns the overlay on); kept, not drawn.</summary>
        public Color OverlayColor
        {
            get => overlayColor;
            set
            {
                overlayColor = value;
                UseOverlayColor = value != null;
            }
        }
    }
}
