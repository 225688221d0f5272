using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX image tile with its text below: the image area (element "AdditionalInfo2", an
    /// <see cref="ImageTileBasic"/>) above the text tile (element "TextTile", main text "MainText"),
    /// stacked in a column (element "RootLayout").
    /// </summary>
    public partial class ImageTileBottom : Component
    {
        readonly Layout column = new Layout(LayoutTypes.Vertical) { Name = "RootLayout" };
        readonly ImageTileBasic imageArea = new ImageTileBasic("C_ImageTileBasic_03") { Name = "AdditionalInfo2", UnitSize = new UnitSize(12, 12) };
        readonly TextTileBase textTile = new TextTileBase("C_TextTileSingleLine_01") { Name = "TextTile", UnitSizeHeight = 6 };

        public ImageTileBottom(string themeDataId) : base(themeDataId)
        {
            column.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            column.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            column.LayoutParam.Align = Aligns.Center;
            column.LayoutParam.ItemGap = 2;
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            (textTile.GetElement("MainText") as TextBox).HorizontalAlign = HorizontalAlignment.Center;
            // The text tile is a part of this tile, which takes the focus itself.
            textTile.Focusable = false;
            column.Add(imageArea);
            column.Add(textTile);
            Add(column);
            RegisterElement("RootLayout", column);
            RegisterElement("AdditionalInfo2", imageArea);
            RegisterElement("TextTile", textTile);
            RegisterElement("MainImage", imageArea.GetElement("MainImage"));
            RegisterElement("MainText", textTile.GetElement("MainText"));
        }

        public string MainText
        {
            get => textTile.MainTextBase;
            set => textTile.MainTextBase = value;
        }

        public string SubText1 { get; set; }

        public bool CheckBoxVisibility { get; set; }

        public bool StateEnabled { get; set; } = true;
    }
}
