namespace Tizen.TV.FLUX.Component
{
    public partial class TextTileBase
    {
        /// <summary>The image of the tile's "MainImage" element (kept when the preset has none).</summary>
        public string MainImageResourceURL
        {
            get => (GetElement("MainImage") as ImageBox)?.ResourceUrl ?? mainImageResourceURL;
            set
            {
                mainImageResourceURL = value;
                if (GetElement("MainImage") is ImageBox image)
                {
                    image.ResourceUrl = value;
                }
            }
        }

        string mainImageResourceURL;

        /// <summary>The size of the component area (the "ComponentArea" element, where the preset has one), in units.</summary>
        public UnitSize ComponentAreaUnitSize
        {
            get => GetElement("ComponentArea")?.UnitSize ?? componentAreaUnitSize;
            set
            {
                componentAreaUnitSize = value;
                var area = GetElement("ComponentArea");
                if (area != null && value != null)
                {
                    area.UnitSize = value;
                }
            }
        }

        UnitSize componentAreaUnitSize;
    }
}
