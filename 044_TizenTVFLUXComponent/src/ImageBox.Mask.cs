namespace Tizen.TV.FLUX.Component
{
    public partial class ImageBox
    {
        /// <summary>Whether the image is cut to the mask's size (kept).</summary>
        public bool CropToMask { get; set; } = true;
    }
}
