/*
 * Extends the double-line text tile with a pressable main image at 1-2-2 and a hidden SubText2
 * beside SubText1. SubText1 and SubText2 get layout weights of 3 and 7. UpdateSubText2 flips
 * SubText2's alignment according to the UI direction.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileDoubleLine02 : TextTileDoubleLinePresetBase
    {
        public CTextTileDoubleLine02()
            : base()
        {
            // Maps the MainImage name to 1-2-2 before the image is created and added at that same
            // index.
            this.ElementName["MainImage"] = "1-2-2";
            this.MainImage = new ImageBox();
            this.MainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            this.MainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;

            this.MainImage.UnitSize = ImageDefaultUnitSize;
            this.MainImage.MinimumUnitSize = ImageMinimumUnitSize;
            this.MainImage.EnablePropagateState = false;
            this.MainImage.PressedStateEnabled = true;
            this.StateUtility.UpdateDisabledOpacityValue(this.MainImage, Constant.OPACITY_DIM);

            AddToElementTree("1-2-2", this.MainImage, "MainImage");

            if (this.SubText1 != null)
            {
                this.SubText1.LayoutParam.Weight = 3;
            }

            this.SubText2 = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info180",
                                Constant.T20, HorizontalAlignment.Begin);
            this.SubText2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            this.SubText2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            this.SubText2.LayoutParam.Weight = 7;
            // Both calls target TextWeight, so the focused state uses weight 600 against 400 in
            // the basic state.
            this.SubText2.UpdateStateProperty(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            this.SubText2.UpdateStatePropertyInternal(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            this.SubText2.Hide();

            AddToElementTree("1-2-3-2-2", this.SubText2, "SubText2");
        }

        /// <summary>
        /// Keeps Begin when the original settings apply and switches to End otherwise, mirroring
        /// the Begin alignment given when the box was created.
        /// </summary>
        internal override void UpdateSubText2(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                this.SubText2.HorizontalAlign = HorizontalAlignment.Begin;
            }
            else
            {
                this.SubText2.HorizontalAlign = HorizontalAlignment.End;
            }
        }
    }
}
