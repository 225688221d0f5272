/*
 * Adds a pressable main image at 1-2-2 to the single-line text tile and ties the SubText1 name to
 * 1-2-3-1-2 with a null element. MainText weighting and direction handling are left to the base,
 * since nothing here overrides them.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileSingleLine03 : TextTileSingleLinePresetBase
    {
        public CTextTileSingleLine03()
            : base()
        {
            this.MainImage = new ImageBox();
            this.MainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            this.MainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;

            this.MainImage.UnitSize = ImageDefaultUnitSize;
            this.MainImage.MinimumUnitSize = ImageMinimumUnitSize;
            this.MainImage.EnablePropagateState = false;
            this.MainImage.PressedStateEnabled = true;
            this.StateUtility.UpdateDisabledOpacityValue(this.MainImage, Constant.OPACITY_DIM);
            AddToElementTree("1-2-2", this.MainImage, "MainImage");

            this.AddToElementTree("1-2-3-1-2", null, "SubText1");
        }
    }
}
