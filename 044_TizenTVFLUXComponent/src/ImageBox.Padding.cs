using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class ImageBox
    {
        /// <summary>Space between the box's edges and its image, in units (kept).</summary>
        public Extents UnitPadding { get; set; } = new Extents();
    }
}
