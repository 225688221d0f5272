using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public partial class ImageTileBottom
    {
        /// <summary>The image of the image area ("AdditionalInfo2").</summary>
        public string MainImageResourceURL
        {
            get => imageArea.MainImageResourceURL;
            set => imageArea.MainImageResourceURL = value;
        }

        /// <summary>The icons of the info tray over the image, first to last (null: none).</summary>
        public List<string> InfoTrayResourceURLList { get; set; }
    }
}
