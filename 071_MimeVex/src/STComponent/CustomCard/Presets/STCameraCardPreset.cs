/*
 * Builds the visual template for a camera card as a tree of nested layouts and components, each
 * registered under a dash-separated id through AddToElementTree. The constructor adds every
 * container layout first and then fills the leaves. The leaves are a Lottie device icon, an error
 * icon, a loading spinner, a placeholder thumbnail and three single-line text rows. Every
 * container gets its FluxLayoutParam from MakeLayoutParam, which applies one padding value to all
 * sides. The static test value is the alpha of the coloured tints on several layouts, so at 0.0
 * those tints draw fully transparent.
 */
using MimeVex;
using MimeVex.Utility;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.CustomCard.Presets
{
    internal class STCameraCardPreset : CardPresetBase
    {
        /// <summary>
        /// Alpha shared by the red, green, blue and indigo tints below; at 0.0 each tint is
        /// invisible, and a positive value makes them show.
        /// </summary>
        private static float test = 0.0F;
        /// <summary>
        /// Evaluates to 1 only when test is positive, so with test at 0.0 it is 0.
        /// </summary>
        private static uint border = (uint)((test > 0.0F) ? 1 : 0);

        public STCameraCardPreset()
        {
            // Layouts go in before components because every component id extends a layout id, such
            // as "1-2-1-3-1" under the loading area "1-2-1-3".
            InitializeLayouts();
            InitializeComponents();
        }

        /// <summary>
        /// Each id here adds one segment to an id added earlier in this method, so the order of
        /// these calls follows the hierarchy from "1-2" down. The four areas "1-2-1-1" to "1-2-1-4"
        /// all sit under the OVERLAP container "1-2-1".
        /// </summary>
        private void InitializeLayouts()
        {
            Layout layout = new Layout() { };
            layout.LayoutParam = MakeLayoutParam(LayoutTypes.HORIZONTAL, 0, Aligns.CENTER_VERTICAL, 0);
            AddToElementTree("1-2", layout);

            Layout detailsLayout = new Layout() { };
            detailsLayout.LayoutParam = MakeLayoutParam(LayoutTypes.OVERLAP, 0, Aligns.CENTER_VERTICAL, 0);
            detailsLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            detailsLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            AddToElementTree("1-2-1", detailsLayout, "Background");

            Layout playAreaLayout = new Layout() { };
            // The last argument of 1 gives the play area a padding of 1 on each of its four sides.
            playAreaLayout.LayoutParam = MakeLayoutParam(LayoutTypes.VERTICAL, 0, Aligns.CENTER_VERTICAL, 1);
            playAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            playAreaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            AddToElementTree("1-2-1-1", playAreaLayout, "PlayArea");

            Layout videoAreaLayout = new Layout() { };
            videoAreaLayout.LayoutParam = MakeLayoutParam(LayoutTypes.VERTICAL, 0, Aligns.CENTER_VERTICAL, 0);
            videoAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            videoAreaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            AddToElementTree("1-2-1-1-1", videoAreaLayout, "VideoArea");

            // The info area draws the camera gradient image behind the icon row and text rows, and
            // MakeLayoutParam pads it by 4 on every side.
            Layout infoAreaLayout = new Layout()
            {
                BackgroundImage = GlobalImageResourceManager.GetImageResourcePath("st_card_camera_gradient.9.png")
            };
            infoAreaLayout.LayoutParam = MakeLayoutParam(LayoutTypes.VERTICAL, 0, Aligns.CENTER_VERTICAL, 4);
            infoAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            infoAreaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            AddToElementTree("1-2-1-2", infoAreaLayout, "InfoArea");

            Layout roomCategoryAreaLayout = new Layout()
            {
                BackgroundColor = new Color(1.0F, 0.0F, 0.0F, test)
            };
            roomCategoryAreaLayout.LayoutParam = MakeLayoutParam(LayoutTypes.HORIZONTAL, 0, Aligns.CENTER_VERTICAL, 0);
            roomCategoryAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            // Height comes from a fixed style unit size rather than a resize policy. The width
            // assignment on the next line replaces the FILL set above, so the final width policy
            // is MATCH_PARENT.
            roomCategoryAreaLayout.UnitSizeHeight = Style.BigCard.IconAreaHeight;
            roomCategoryAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            AddToElementTree("1-2-1-2-1", roomCategoryAreaLayout);

            // Left slot of the icon row. Its width is VARIABLE and bounded by the style's minimum
            // and maximum sizes, and it holds the device icon "1-2-1-2-1-1-1".
            Layout roomCategoryArea1 = new Layout()
            {
                BackgroundColor = new Color(0.0F, 1.0F, 0.0F, test)
            };
            roomCategoryArea1.LayoutParam = MakeLayoutParam(LayoutTypes.HORIZONTAL, 0, Aligns.CENTER_VERTICAL_LEFT, 0);
            roomCategoryArea1.UnitSize = Style.BigCard.Layout_1_2_1_2_1_1_Size;
            roomCategoryArea1.MinimumUnitSize = Style.BigCard.Layout_1_2_1_2_1_1_Min_Size;
            roomCategoryArea1.MaximumUnitSize = Style.BigCard.Layout_1_2_1_2_1_1_Max_Size;
            roomCategoryArea1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.VARIABLE;
            AddToElementTree("1-2-1-2-1-1", roomCategoryArea1);

            // Right slot of the icon row, fixed at ErrorIconSize so it matches the errorIcon
            // placed in "1-2-1-2-1-2-1".
            Layout roomCategoryArea2 = new Layout()
            {
                BackgroundColor = new Color(0.0F, 0.0F, 1.0F, test)
            };
            roomCategoryArea2.LayoutParam = MakeLayoutParam(LayoutTypes.HORIZONTAL, 0, Aligns.CENTER, 0);
            roomCategoryArea2.UnitSize = Style.BigCard.ErrorIconSize;
            roomCategoryArea2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            AddToElementTree("1-2-1-2-1-2", roomCategoryArea2);

            // Vertical text column with a style-defined height. It holds roomName, deviceName and
            // deviceStatus as children "-1", "-2" and "-3".
            Layout textArea = new Layout() { };
            textArea.LayoutParam = MakeLayoutParam(LayoutTypes.VERTICAL, 0, Aligns.LEFT, 0);
            textArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            textArea.UnitSizeHeight = Style.BigCard.TextAreaHeight;
            AddToElementTree("1-2-1-2-2", textArea);

            Layout loadingAreaLayout = new Layout() 
            {
                BackgroundColor = new Color(1.0F, 0.0F, 0.0F, test)
            };
            loadingAreaLayout.LayoutParam = MakeLayoutParam(LayoutTypes.VERTICAL, 0, Aligns.CENTER_VERTICAL, 0);
            loadingAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            loadingAreaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            AddToElementTree("1-2-1-3", loadingAreaLayout, "LoadingArea");

            Layout noThumbnailAreaLayout = new Layout() { };
            noThumbnailAreaLayout.LayoutParam = MakeLayoutParam(LayoutTypes.VERTICAL, 0, Aligns.CENTER_VERTICAL, 0);
            noThumbnailAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            noThumbnailAreaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            AddToElementTree("1-2-1-4", noThumbnailAreaLayout, "NoThumbnailArea");
        }

        private void InitializeComponents()
        {
            Icons();
            TextBoxs();
        }

        /// <summary>
        /// The Lottie view takes a pixel Size2D, so IconSize is converted from units with
        /// DisplayMetrics. The other elements here set unit sizes directly.
        /// </summary>
        private void Icons()
        {
            // device icon
            LottieAnimationView lottieView = new LottieAnimationView(1.0F, true)
            {
                Name = "deviceAnimation",
                Size2D = new Size2D(DisplayMetrics.Instance.UnitToPixel(Style.BigCard.IconSize.Width),
                DisplayMetrics.Instance.UnitToPixel(Style.BigCard.IconSize.Height))
            };
            
            // The wrapper uses the same IconSize as the animation, and it is the wrapper, not the
            // Lottie view, that goes into the tree.
            Layout deviceIconLayout = new Layout()
            {
                UnitSize = Style.BigCard.IconSize,
                BackgroundColor = new Color(0.2F, 0.2F, 0.8F, test)
            };
            deviceIconLayout.LayoutParam = MakeLayoutParam(LayoutTypes.HORIZONTAL, 0, Aligns.CENTER, 0);
            deviceIconLayout.Add(lottieView);
            AddToElementTree("1-2-1-2-1-1-1", deviceIconLayout, "deviceIcon");

            ImageBox errorIcon = new ImageBox()
            {
                Name = "errorIcon",
                UnitSize = Style.BigCard.ErrorIconSize,
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_card_disconnected.svg")
            };
            AddToElementTree("1-2-1-2-1-2-1", errorIcon, "errorIcon");

            // The spinner lives in the LoadingArea branch.
            Loading loading = new Loading("C_Loading_01")
            {
                Name = "loading",
                UnitSize = Style.BigCard.LoadingSize
            };
            AddToElementTree("1-2-1-3-1", loading, "loading");

            // The placeholder image lives in the NoThumbnailArea branch.
            ImageBox thumbnail = new ImageBox()
            {
                Name = "thumbnail",
                UnitSize = Style.BigCard.ThumbnailSize,
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_card_camera_nothumbnail.svg")
            };
            AddToElementTree("1-2-1-4-1", thumbnail, "noThumbnail");
        }

        /// <summary>
        /// All three rows share one style: single line, weight 600, T24 size, start-aligned, and a
        /// 2-unit inset on the start side only. They differ only in name, id and colour preset.
        /// </summary>
        private void TextBoxs()
        {
            // room name
            TextBox roomName = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "roomName",
                UnitSize = Style.BigCard.TextBox,
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T24,
                OverflowOption = 4,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Extents(2, 0, 0, 0)
            };
            roomName.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
            AddToElementTree("1-2-1-2-2-1", roomName, "roomName");

            // device name
            TextBox deviceName = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "deviceName",
                UnitSize = Style.BigCard.TextBox,
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T24,
                OverflowOption = 4,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Extents(2, 0, 0, 0)
            };
            deviceName.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
            AddToElementTree("1-2-1-2-2-2", deviceName, "deviceName");

            // device status
            TextBox deviceStatus = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "deviceStatus",
                UnitSize = Style.BigCard.TextBox,
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T24,
                OverflowOption = 4,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Extents(2, 0, 0, 0)
            };
            // The status row uses CP_Info160, while the room and device names use CP_Info1100.
            deviceStatus.ThemeColor["TextColor"].ColorPreset = "CP_Info160";
            AddToElementTree("1-2-1-2-2-3", deviceStatus, "deviceStatus");
        }

        /// <summary>
        /// A single padding value is copied to all four sides. For example, the info area's padding
        /// of 4 gives Top, Bottom, Left and Right all 4.
        /// </summary>
        private FluxLayoutParam MakeLayoutParam(LayoutTypes type = LayoutTypes.HORIZONTAL, int gap = 0, Aligns align = Aligns.CENTER_VERTICAL, int padding = 0)
        {
            return new FluxLayoutParam()
            {
                type = type,
                ItemGap = gap,
                Align = align,
                Padding = {
                    Top = padding, Bottom = padding, Left = padding, Right = padding
                }
            };
        }
    }    
}
