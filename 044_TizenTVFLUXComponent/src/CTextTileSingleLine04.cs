/*
 * Adds a fixed 5 by 5 unit main image scaled to fit, gives the main info area a reserved width,
 * and forces the whole component to 49 by 10 units.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileSingleLine04 : TextTileSingleLinePresetBase
    {
        public CTextTileSingleLine04()
            : base()
        {
            this.MainImage = new ImageBox();
            this.MainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            this.MainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            this.MainImage.UnitSizeWidth = 5;
            this.MainImage.UnitSizeHeight = 5;
            this.MainImage.ScaleType = ImageBox.ScaleTypes.Fit;
            this.MainImage.EnablePropagateState = false;
            this.MainImage.PressedStateEnabled = true;
            this.StateUtility.UpdateDisabledOpacityValue(this.MainImage, Constant.OPACITY_DIM);
            AddToElementTree("1-2-2", this.MainImage, "MainImage");

            this.MainInfoArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
        }

        /// <summary>
        /// The base setup runs first, so the 49 by 10 size written afterwards replaces any size the
        /// base assigns.
        /// </summary>
        internal override void SetComponentProperty(Component component)
        {
            base.SetComponentProperty(component);

            component.UnitSizeWidth = 49;
            component.UnitSizeHeight = 10;
        }
    }
}
