/*
 * Adds a pressable main image at 1-2-2 to the single-line text tile, gives MainText layout weight
 * 3, and registers a null element as SubText1 at 1-2-3-1-2. UpdateSubText1 sets SubText1 to Begin
 * when original settings are kept and to End otherwise.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileSingleLine02 : TextTileSingleLinePresetBase
    {
        public CTextTileSingleLine02()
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

            if (this.MainText != null)
            {
                this.MainText.LayoutParam.Weight = 3;
            }

            // Passes null instead of a view, so the SubText1 name is tied to index 1-2-3-1-2
            // without an element being created here.
            this.AddToElementTree("1-2-3-1-2", null, "SubText1");
        }

        internal override void UpdateSubText1(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                this.SubText1.HorizontalAlign = HorizontalAlignment.Begin;
            }
            else
            {
                this.SubText1.HorizontalAlign = HorizontalAlignment.End;
            }
        }
    }
}
