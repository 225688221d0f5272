/*
 * Describes the element tree of a tile card as a FLUX card preset: a centered frame holding a
 * padded column, which holds a row with an image area (image box plus one-line image text) and a
 * text column (device-type text and main text). CardTilePresetBase keeps the sizes in public
 * fields, and CreateLayout adds each element under a dash-separated key whose prefix is its
 * parent's key. The third argument of each AddToElementTree call is the name TileLayout.Initialize
 * looks up. The three subclasses only change flags and sizes: standard, monitor with narrower
 * widths, and a vertical variant.
 */
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;

namespace Tizen.TV.Service.ViewPlugin
{
    public class HorizontalCardPreset : CardTilePresetBase
    {
        /// <summary>
        /// Only sets isMonitor, already false by default, and does not call UpdateSize, so the tree
        /// the base constructor built with the default sizes (53, 49, 38, height 14) is the final
        /// one.
        /// </summary>
        public HorizontalCardPreset()
        {
            this.isMonitor = false;
        }
    }
    
    public class HorizontalCardMonitorTestPreset : CardTilePresetBase
    {
        /// <summary>
        /// Field initializers and the base constructor run before this body, so a tree with default
        /// sizes is built first and the UpdateSize call here builds it again with these values. The
        /// assignments match what UpdateSize sets anyway: isMonitor gives 46, 42 and 31, then isVer
        /// overrides with frame 22, pad 18, text 0 and height 22.
        /// </summary>
        public HorizontalCardMonitorTestPreset()
        {
            this.isMonitor = true;
            this.isVer = true;
            this.customHeight = 22;
            this.widthMainFrameLayout = 22;
            this.widthMainPadLayout = 18;
            this.widthTextLayout = 0;
            this.UpdateSize();
        }
    }
    
    public class HorizontalCardMonitorPreset : CardTilePresetBase
    {
        /// <summary>
        /// Through UpdateSize the widths become 46, 42 and 31 with the default height 14, and
        /// CreateLayout runs again with them.
        /// </summary>
        public HorizontalCardMonitorPreset()
        {
            this.isMonitor = true;
            this.UpdateSize();
        }
    }

    public class CardTilePresetBase : CardPresetBase
    {
        /// <summary>
        /// Default sizes of the outer frame, the inner padded row and the text column; the row is 4
        /// units narrower than the frame and its height is customHeight minus 4.
        /// </summary>
        public int widthMainFrameLayout = 53;
        public int widthMainPadLayout = 49;
        public int widthTextLayout = 38;
        public bool isMonitor = false;
        public bool isVer = false;
        public int customHeight = 14;
        /// <summary>
        /// UpdateSize already ends with CreateLayout, so this constructor runs CreateLayout twice
        /// with the same values.
        /// </summary>
        public CardTilePresetBase()
        {
            this.UpdateSize();
            this.CreateLayout();
        }

        public void UpdateSize()
        {
            // The branches run in order, so when both flags are set the isVer values replace the
            // monitor ones.
            if (isMonitor)
            {
                widthMainFrameLayout = 46;
                widthMainPadLayout = 42;
                widthTextLayout = 31;
            }
            if(isVer)
            {
                customHeight = 22;
                widthMainFrameLayout = 22;
                widthMainPadLayout = 18;
                widthTextLayout = 0;
            }
            this.CreateLayout();
        }

        public void CreateLayout()
        {
            // The outermost row at key "1-2" centers its only child, the main frame; deeper keys
            // extend their parent's key, e.g. "1-2-1-1" sits inside "1-2-1".
            Layout LRalign = new Layout(LayoutTypes.LINEAR_HORIZONTAL);
            LRalign.LayoutParam.ItemGap = 0;
            LRalign.LayoutParam.Align = Aligns.CENTER;
            base.AddToElementTree("1-2", LRalign);

            Layout pconScreentilelayout_2 = new Layout(LayoutTypes.FRAME);
            pconScreentilelayout_2.Name = "R_MainFrameLayout";
            // Frame and main column share one size; with the defaults that is 53 by 14.
            pconScreentilelayout_2.UnitSize = new UnitSize(widthMainFrameLayout, customHeight);
            Layout pconScreentilelayout_1 = pconScreentilelayout_2;
            pconScreentilelayout_1.LayoutParam.Align = Aligns.CENTER;
            base.AddToElementTree("1-2-1", pconScreentilelayout_1, "mainFrameLayout");

            Layout pconScreentilelayout = new Layout(LayoutTypes.LINEAR_VERTICAL);
            pconScreentilelayout.Name = "R_MainLayout";
            pconScreentilelayout.UnitSize = new UnitSize(widthMainFrameLayout, customHeight);
            Layout pconScreentilelayout_0 = pconScreentilelayout;
            pconScreentilelayout_0.LayoutParam.Align = Aligns.CENTER;
            // Padding 2 on every side leaves 53 minus 4 = 49 by 14 minus 4 = 10, which is exactly
            // the pad row's default size; monitor gives 46 minus 4 = 42 and the vertical variant
            // 22 minus 4 = 18.
            pconScreentilelayout_0.LayoutParam.Padding.All = 2;
            base.AddToElementTree("1-2-1-1", pconScreentilelayout_0, "mainLayout");

            // In the vertical variant the image area and the text column stack instead of sitting
            // side by side, and the text column has width 0.
            LayoutTypes ttype = (isVer == true ? LayoutTypes.LINEAR_VERTICAL : LayoutTypes.LINEAR_HORIZONTAL);
            Layout pconScreentilelayout_3 = new Layout(ttype);
            pconScreentilelayout_3.Name = "R_MainPadLayout";
            pconScreentilelayout_3.UnitSize = new UnitSize(widthMainPadLayout, customHeight - 4);
            Layout LRselectTypes = pconScreentilelayout_3;
            LRselectTypes.LayoutParam.ItemGap = 1;
            LRselectTypes.LayoutParam.Align = Aligns.CENTER_V;
            base.AddToElementTree("1-2-1-1-1", LRselectTypes, "mainPadLayout");
            //for img
            Layout pconScreentilelayout_4 = new Layout(LayoutTypes.FRAME);
            pconScreentilelayout_4.Name = "R_ImageFrameLayout";
            // The image frame and its background layer are fixed at 10 by 10, matching the pad
            // row's default height of 10.
            pconScreentilelayout_4.UnitSize = new UnitSize(10, 10);
            Layout pconScreentilelayout_00 = pconScreentilelayout_4;
            pconScreentilelayout_00.LayoutParam.Align = Aligns.CENTER;
            base.AddToElementTree("1-2-1-1-1-1", pconScreentilelayout_00, "imageFrameLayout");

            Layout pconScreentilelayout_5 = new Layout(LayoutTypes.LINEAR_HORIZONTAL);
            pconScreentilelayout_5.Name = "R_ImageBgLayout";
            pconScreentilelayout_5.UnitSize = new UnitSize(10, 10);
            Layout pconScreentilelayout_01 = pconScreentilelayout_5;
            pconScreentilelayout_01.LayoutParam.Align = Aligns.CENTER;
            base.AddToElementTree("1-2-1-1-1-1-1", pconScreentilelayout_01, "imageBgLayout");

            ImageBox pconScreentileimagebox = new ImageBox();
            pconScreentileimagebox.Name = "R_ImageBox";
            // The vertical variant uses a 22 by 22 image cropped to fill, larger than its 10 by 10
            // frames; the other variants fit a 10 by 10 image.
            pconScreentileimagebox.UnitSize = (isVer == true) ? new UnitSize(22, 22) : new UnitSize(10, 10);
            pconScreentileimagebox.SynchronousLoading = true;
            pconScreentileimagebox.ScaleType = (isVer == true) ? ImageBox.ScaleTypes.CenterCrop : ImageBox.ScaleTypes.Fit;
            ImageBox pconScreentileimagebox_0 = pconScreentileimagebox;
            base.AddToElementTree("1-2-1-1-1-1-1-1", pconScreentileimagebox_0, "mainImage");
            
            // One-line text shown in the image area in place of the picture; TileLayout fills it
            // and shrinks the image when firstCharAtDomain is present.
            TextBox pconScreentiletextbox = new TextBox("C_TextBoxSingleLine_01");
            pconScreentiletextbox.Name = "R_ImageText";
            pconScreentiletextbox.UnitSize = new UnitSize(8, 6);
            pconScreentiletextbox.TextWeight = "QuavilorOneUI_400";
            pconScreentiletextbox.PointSize = Constant.T40;
            pconScreentiletextbox.VerticalAlign = VerticalAlignment.Center;
            pconScreentiletextbox.HorizontalAlign = HorizontalAlignment.Center;
            pconScreentiletextbox.OverflowOption = 1;

            TextBox pconScreentiletextbox_10 = pconScreentiletextbox;
            pconScreentiletextbox_10.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            base.AddToElementTree("1-2-1-1-1-1-2", pconScreentiletextbox_10, "imageText");

            Layout pconScreentilelayout_6 = new Layout(LayoutTypes.LINEAR_VERTICAL);
            pconScreentilelayout_6.Name = "R_TextLayout";
            pconScreentilelayout_6.UnitSize = new UnitSize(widthTextLayout, 10);
            Layout LRalign_5 = pconScreentilelayout_6;
            LRalign_5.LayoutParam.Align = Aligns.CENTER_V;
            LRalign_5.LayoutParam.ItemGap = 0;
            LRalign_5.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            LRalign_5.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            base.AddToElementTree("1-2-1-1-1-2", LRalign_5, "textLayout");

            Layout pconScreentilelayout_7 = new Layout(LayoutTypes.LINEAR_VERTICAL);
            pconScreentilelayout_7.Name = "R_DeviceTextLayout";
            pconScreentilelayout_7.UnitSize = new UnitSize(widthTextLayout, 5);
            Layout pconScreentilelayout_6_2 = pconScreentilelayout_7;
            pconScreentilelayout_6_2.LayoutParam.Padding.Top = 1;
            pconScreentilelayout_6_2.LayoutParam.Align = Aligns.BOTTOM;
            pconScreentilelayout_6_2.LayoutParam.ItemGap = 0;
            pconScreentilelayout_6_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            pconScreentilelayout_6_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            base.AddToElementTree("1-2-1-1-1-2-1", pconScreentilelayout_6_2, "deviceTextLayout");

            // Device-type and main text are both as wide as the text column (38 by default, 31 on
            // monitor, 0 in the vertical variant), and 4 and 5 units tall.
            TextBox pconScreentiletextbox_1_2 = new TextBox("C_TextBoxSingleLine_01");
            pconScreentiletextbox_1_2.Name = "R_DeviceTypeText";
            pconScreentiletextbox_1_2.UnitSize = new UnitSize(widthTextLayout, 4);
            pconScreentiletextbox_1_2.TextWeight = "QuavilorOneUI_400";
            pconScreentiletextbox_1_2.PointSize = Constant.T16;
            pconScreentiletextbox_1_2.VerticalAlign = VerticalAlignment.Center;
            pconScreentiletextbox_1_2.HorizontalAlign = HorizontalAlignment.Begin;
            pconScreentiletextbox_1_2.AutoScrollLoopDelay = 1;
            pconScreentiletextbox_1_2.OverflowOption = 4;
            TextBox pconScreentiletextbox_1_1 = pconScreentiletextbox_1_2;
            pconScreentiletextbox_1_1.ThemeColor["TextColor"].ColorPreset = "CP_Info180";
            base.AddToElementTree("1-2-1-1-1-2-1-1", pconScreentiletextbox_1_1, "deviceTypeText");

            TextBox pconScreentiletextbox2 = new TextBox("C_TextBoxSingleLine_01");
            pconScreentiletextbox2.Name = "R_MainText";
            pconScreentiletextbox2.UnitSize = new UnitSize(widthTextLayout, 5);
            pconScreentiletextbox2.TextWeight = "QuavilorOneUI_500";
            // The main text font is chosen from workMode when the preset is built;
            // TileLayout.UpdateSize sets PointSize again later.
            pconScreentiletextbox2.PointSize = ResourcePConScreen.workMode ? Constant.T20 : Constant.T24;
            pconScreentiletextbox2.VerticalAlign = VerticalAlignment.Center;
            pconScreentiletextbox2.HorizontalAlign = HorizontalAlignment.Begin;
            pconScreentiletextbox2.AutoScrollLoopDelay = 1;
            pconScreentiletextbox2.OverflowOption = 4;
            TextBox pconScreentiletextbox2_1 = pconScreentiletextbox2;
            pconScreentiletextbox2_1.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
            base.AddToElementTree("1-2-1-1-1-2-2", pconScreentiletextbox2_1, "mainText");
        }
    }
}
