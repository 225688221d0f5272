using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX image tile whose texts lie over its image: the main image (element "MainImage")
    /// filling the tile, a small sub image ("SubImage") at the top left, the info tray
    /// ("InfoTray") at the top right, the main info line ("MainInfo") and the text tile
    /// ("TextTile": main text and sub text) at the bottom, all in one frame ("RootLayout").
    /// </summary>
    public partial class ImageTileOverlay : Component
    {
        readonly Layout root = new Layout(LayoutTypes.Frame) { Name = "RootLayout" };
        readonly ImageBox mainImage = new ImageBox { Name = "MainImage" };
        readonly ImageBox subImage = new ImageBox { Name = "SubImage", UnitSize = new UnitSize(6, 6) };
        readonly InfoTray infoTray = new InfoTray { Name = "InfoTray" };
        readonly TextTileSingleLine mainInfo = new TextTileSingleLine("C_TextTileSingleLine_01", false) { Name = "MainInfo", UnitSizeHeight = 5 };
        readonly TextTileSingleLine textTile = new TextTileSingleLine("C_TextTileSingleLine_01", false) { Name = "TextTile", UnitSizeHeight = 8 };

        public ImageTileOverlay(string preset) : base(preset)
        {
            root.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            root.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            mainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            mainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            mainInfo.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // The texts and the tray are parts of this tile, which takes the focus itself.
            textTile.Focusable = false;
            mainInfo.Focusable = false;
            infoTray.Focusable = false;
            root.Add(mainImage);
            root.Add(subImage);
            root.Add(infoTray);
            root.Add(mainInfo);
            root.Add(textTile);
            Add(root);
            RegisterElement("RootLayout", root);
            RegisterElement("MainImage", mainImage);
            RegisterElement("SubImage", subImage);
            RegisterElement("InfoTray", infoTray);
            RegisterElement("MainInfo", mainInfo);
            RegisterElement("TextTile", textTile);
            RegisterElement("MainText", textTile.GetElement("MainText"));
        }

        /// <summary>Lays the parts out: the image fills the tile, the texts sit at its bottom, the sub image and tray at its top.</summary>
        public override void UpdateLayout()
        {
            UnitSize size = UnitSize;
            root.UnitSize = size;
            mainImage.UnitSize = size;
            textTile.UnitSizeWidth = size.Width;
            textTile.UnitPositionY = size.Height - textTile.UnitSize.Height;
            mainInfo.UnitSizeWidth = size.Width;
            mainInfo.UnitPositionY = textTile.UnitPosition.Y - mainInfo.UnitSize.Height;
            infoTray.UnitPositionX = size.Width - infoTray.UnitSize.Width;
            base.UpdateLayout();
        }

        public bool CheckBoxVisibility { get; set; }

        public string MainText
        {
            get => textTile.MainText;
            set => textTile.MainText = value;
        }

        public string SubText1
        {
            get => textTile.SubText1;
            set => textTile.SubText1 = value;
        }

        public string MainImageResourceURL
        {
            get => mainImage.ResourceUrl;
            set => mainImage.ResourceUrl = value;
        }

        public string SubImageResourceURL
        {
            get => subImage.ResourceUrl;
            set => subImage.ResourceUrl = value;
        }

        public List<string> InfoTrayResourceURLList
        {
            get => infoTray.ResourceUrlList;
            set => infoTray.ResourceUrlList = value;
        }
    }
}
