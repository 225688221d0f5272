using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.ViewModels.Items
{
    /// <summary>A badge image drawn over a device card's icon, at Aligns, in units.</summary>
    public class IconDecoration
    {
        public string Path { get; set; }

        public Aligns Aligns { get; set; }

        public int UnitSizeWidth { get; set; }

        public int UnitSizeHeight { get; set; }
    }
}
