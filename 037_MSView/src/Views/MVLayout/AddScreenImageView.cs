/*
 * Shows one fixed background image anchored at the bottom right of a vertical layout. The image
 * loads synchronously so it is ready on the first layout, and it is resized to a 16:9 box matching
 * a given height.
 */
using MSView.Models.MVLayout;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;


namespace MSView.Views.MVLayout
{
    class AddScreenImageView : Layout
    {
        private ImageBox image;

        public AddScreenImageView() : base(LayoutTypes.VERTICAL)
        {
            FSLogger.Error("Create");
            this.LayoutParam.Align = Aligns.BOTTOM_RIGHT;
            this.BackgroundColor = Utility.Hex2Color(0x193386U, 1.0f);

            CreateImageLayout();
            this.UpdateLayout();
        }

        private void CreateImageLayout()
        {
            image = new ImageBox("C_ImageBox_01");
            image.Name = "AddScreenImage";
            image.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            image.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            image.ResourceUrl = MVLayoutConfig.DescriptionAddScreenBGImg;
            image.SynchronousLoading = true;
            this.Add(image);
        }

        internal void UpdateLayoutSize(MVScreenInfoSizeJson originalSize)
        {
            // Width follows a 16:9 ratio of the height, minus one unit: a height of 540 gives 540
            // / 9 = 60, times 16 = 960, minus 1 = 959.
            image.UnitSizeWidth = (int)((originalSize.Height / 9) * 16) - 1;
            image.UnitSizeHeight = (int)originalSize.Height;
            FSLogger.Error($"UpdateLayoutSize width:[{image.UnitSizeWidth}] height:[{image.UnitSizeHeight}]");
            image.UpdateLayout();
            this.UpdateLayout();
        }
    }
}
