/*
 * Holds the layout numbers for a guide screen: an image path and its size, the sizes of a top and
 * a bottom layout, their top paddings, the gap between bottom items and a maximum content width.
 * There is no logic here, and values come in through the full constructor or are set on the public
 * fields directly.
 */
using Tizen.TV.FLUX;

namespace EzcalApp.Models
{
    internal class GuideLayoutInfo
    {
        /// <summary>
        /// Leaves every field at its default: null path and sizes, zero spacing and false for
        /// IsJsonImg.
        /// </summary>
        public GuideLayoutInfo()
        {
        }

        public GuideLayoutInfo(string imgPath, UnitSize imgUnitSize, UnitSize topLayoutUnitSize, UnitSize bottomLayoutUnitSize, int topLayoutPaddingTop, int bottomLayoutPaddingTop, int bottomLayoutItemGap, int contentsMaxWidth, bool isJsonImg = false)
        {
            this.ImgPath = imgPath;
            this.ImgUnitSize = imgUnitSize;
            this.TopLayoutUnitSize = topLayoutUnitSize;
            this.BottomLayoutUnitSize = bottomLayoutUnitSize;
            this.TopLayoutPaddingTop = topLayoutPaddingTop;
            this.BottomLayoutPaddingTop = bottomLayoutPaddingTop;
            this.BottomLayoutItemGap = bottomLayoutItemGap;
            this.ContentsMaxWidth = contentsMaxWidth;
            this.IsJsonImg = isJsonImg;
        }

        public UnitSize TopLayoutUnitSize;
        public UnitSize BottomLayoutUnitSize;
        public string ImgPath;
        public UnitSize ImgUnitSize;
        public int TopLayoutPaddingTop;
        public int BottomLayoutPaddingTop;
        public int BottomLayoutItemGap;
        public int ContentsMaxWidth;
        public bool IsJsonImg;
    }
}
