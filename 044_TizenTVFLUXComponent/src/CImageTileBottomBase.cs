using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The base of image-tile-with-text-below presets: a column ("1", "RootLayout") of the image
    /// area ("1-1": the image "1-1-1" MainImage, with the check box "1-1-2" and the info fields
    /// "1-1-3" AdditionalInfo1 and "1-1-4" AdditionalInfo2 over it) and the text area ("1-2"),
    /// where a preset puts its text tile. Subclasses add the optional parts with the Create...
    /// methods; <see cref="elements"/> holds every element by its tree index.
    /// </summary>
    public abstract class CImageTileBottomBase : PresetBase
    {
        protected readonly Dictionary<string, ComponentBase> elements = new Dictionary<string, ComponentBase>();

        protected CImageTileBottomBase()
        {
            var root = new Layout(LayoutTypes.Vertical);
            root.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            root.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            Put("1", root, "RootLayout");

            var imageArea = new Layout(LayoutTypes.Frame);
            imageArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            imageArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            imageArea.LayoutParam.Weight = 1;
            Put("1-1", imageArea, "ImageArea");

            var image = new ImageBox();
            image.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            image.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            Put("1-1-1", image, "MainImage");

            var textArea = new Layout(LayoutTypes.Vertical);
            textArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            textArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            Put("1-2", textArea, "TextArea");
        }

        protected void Put(string treeIndex, ComponentBase element, string name)
        {
            elements[treeIndex] = element;
            AddToElementTree(treeIndex, element, name);
        }

        protected void CreateCheckBox()
        {
            Put("1-1-2", new CheckBox("C_CheckBox_01", false), "CheckBox");
        }

        protected void CreateAdditionalInfo1()
        {
            Put("1-1-3", new TextBox { PointSize = Constant.T20 }, "AdditionalInfo1");
        }

        protected void CreateAdditionalInfo2()
        {
            Put("1-1-4", new ImageBox { UnitSize = new UnitSize(4, 4) }, "AdditionalInfo2");
        }

        /// <summary>Puts a text tile of <paramref name="preset"/>, <paramref name="unitHeight"/> units high, at <paramref name="treeIndex"/>.</summary>
        protected void CreateTextTile(string treeIndex, string preset, int unitHeight)
        {
            var tile = new TextTileBase(preset) { UnitSizeHeight = unitHeight };
            tile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Put(treeIndex, tile, "TextTile");
        }
    }
}
