/*
 * Builds the element tree of an info tray: a centred horizontal flex row with gap 1 that sizes to
 * its children. Images are added to it on demand and tracked in a list until Destroy.
 */
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The preset of info trays: a row ("RootLayout") of up to four images made as needed.</summary>
    public partial class InfoTrayPreset : PresetBase
    {
        internal Layout RootLayout = null;
        internal readonly List<ImageBox> ImageBoxList = new List<ImageBox>();

        public InfoTrayPreset()
        {
            RootLayout = new Layout(LayoutTypes.FlexH);
            RootLayout.LayoutParam.ItemGap = 1;
            RootLayout.LayoutParam.Align = Aligns.Center;
            RootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            RootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            AddToElementTree("1", RootLayout, "RootLayout");
        }

        /// <summary>Adds image <paramref name="number"/> (1-based) to the row.</summary>
        internal ImageBox CreateImageBox(int number)
        {
            var image = new ImageBox { UnitSize = new UnitSize(6, 6) };
            ImageBoxList.Add(image);
            // Element ID "1-n" puts the image under the row's ID "1". The number is not checked,
            // so a repeated number adds a second image.
            AddToElementTree("1-" + number, image, "Image" + number);
            RootLayout.Add(image);
            return image;
        }

        internal override void Destroy()
        {
            // Clears the local references after the base tears down.
            base.Destroy();
            ImageBoxList.Clear();
            RootLayout = null;
        }
    }
}
