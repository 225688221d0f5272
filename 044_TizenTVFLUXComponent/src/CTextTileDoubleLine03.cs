/*
 * Adds a pressable main image at 1-2-2 and a hidden, End-aligned SubText2 to the double-line text
 * tile. SubText2 gets layout weight 1, and its text weights are written through its State object.
 * UpdateSubText2 keeps End when the original direction settings apply and uses Begin otherwise.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileDoubleLine03 : TextTileDoubleLinePresetBase
    {
        public CTextTileDoubleLine03()
            : base()
        {
            this.MainImage = new ImageBox()
            {
                UnitSize = ImageDefaultUnitSize,
                MinimumUnitSize = ImageMinimumUnitSize,
                EnablePropagateState = false,
                PressedStateEnabled = true,
            };
            this.MainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            this.MainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            this.StateUtility.UpdateDisabledOpacityValue(this.MainImage, Constant.OPACITY_DIM);
            AddToElementTree("1-2-2", this.MainImage, "MainImage");

            this.SubText2 = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info180",
                                Constant.T20, HorizontalAlignment.End);
            this.SubText2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            this.SubText2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            this.SubText2.LayoutParam.Weight = 1;
            // Both calls target TextWeight, so the focused state renders at 600 against 400 in the
            // basic state.
            this.SubText2.State.ChangeStatePropertyValueInternal(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            this.SubText2.State.ChangeStatePropertyValueInternal(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            this.SubText2.Hide();
            AddToElementTree("1-2-3-2-2", this.SubText2, "SubText2");
        }

        /// <summary>
        /// Mirrors the creation alignment: End when original settings are kept, Begin otherwise.
        /// </summary>
        internal override void UpdateSubText2(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                this.SubText2.HorizontalAlign = HorizontalAlignment.End;
            }
            else
            {
                this.SubText2.HorizontalAlign = HorizontalAlignment.Begin;
            }
        }
    }
}
