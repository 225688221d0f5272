/*
 * Builds a tile whose single image fills it, set through MainImageResourceURL.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX image tile: its main image (element "MainImage") filling the tile.</summary>
    public partial class ImageTileBasic : Component
    {
        readonly ImageBox mainImage = new ImageBox { Name = "MainImage" };

        public ImageTileBasic() : this("C_ImageTileBasic_01")
        {
        }

        public ImageTileBasic(string preset) : base(preset)
        {
            // Fill is set both through the FLUX LayoutParam and through NUI's resize policy, so
            // the image follows the tile's size either way.
            mainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            mainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            mainImage.WidthResizePolicy = ResizePolicyType.FillToParent;
            mainImage.HeightResizePolicy = ResizePolicyType.FillToParent;
            Add(mainImage);
            RegisterElement("MainImage", mainImage);
        }

        public string MainImageResourceURL
        {
            get => mainImage.ResourceUrl;
            // OnMainImageSet runs after the URL is stored, so it sees the new image already set.
            set { mainImage.ResourceUrl = value; OnMainImageSet(value); }
        }

        public bool CheckBoxVisibility { get; set; }
    }
}
