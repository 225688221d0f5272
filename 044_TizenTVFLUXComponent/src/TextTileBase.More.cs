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

        /// <summary>
        /// The size of the component area (the "ComponentArea" element), in units. Presets leave
        /// the area out until it is sized: the first size makes it, a layout at its place in the
        /// tile (after the main info), where the app puts its own views.
        /// </summary>
        public UnitSize ComponentAreaUnitSize
        {
            get => GetElement("ComponentArea")?.UnitSize ?? componentAreaUnitSize;
            set
            {
                componentAreaUnitSize = value;
                var area = GetElement("ComponentArea");
                if (area == null && value != null)
                {
                    area = new Layout(LayoutTypes.Frame) { Name = "ComponentArea" };
                    if (preset != null)
                    {
                        preset.AddToElementTree("1-2-4", area, "ComponentArea");
                        preset.AddToParent(area);
                    }
                    else
                    {
                        Add(area);
                        RegisterElement("ComponentArea", area);
                    }
                }
                if (area != null && value != null)
                {
                    area.UnitSize = value;
                }
            }
        }

        UnitSize componentAreaUnitSize;
    }
}
