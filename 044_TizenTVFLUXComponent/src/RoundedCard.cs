using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX card with rounded corners (the radius in units) whose plane shows an image
    /// (PlaneImageResourceURL) filling the card.
    /// </summary>
    public partial class RoundedCard : Card
    {
        readonly ImageView plane = new ImageView
        {
            Name = "Plane",
            WidthResizePolicy = ResizePolicyType.FillToParent,
            HeightResizePolicy = ResizePolicyType.FillToParent,
        };

        public RoundedCard(string preset, int cornerRadius) : base(preset)
        {
            CornerRadiusUnit = cornerRadius;
            Add(plane);
        }

        /// <summary>The corners' radius in units.</summary>
        public int CornerRadiusUnit { get; set; }

        /// <summary>The image on the card's plane.</summary>
        public string PlaneImageResourceURL
        {
            get => plane.ResourceUrl;
            set => plane.ResourceUrl = value ?? "";
        }
    }
}
