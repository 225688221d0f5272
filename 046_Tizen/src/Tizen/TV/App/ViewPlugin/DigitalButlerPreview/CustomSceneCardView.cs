/*
 * Scene card that reuses the device card's elements and focus behaviour, repeating its loaded
 * flag, card size and resting-scale animation setup in its own constructor.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    public class CustomSceneCardView : CustomDeviceCardView
    {
        public CustomSceneCardView(string preseName) : base(preseName)
        {
            loadedFlag = true;
            UnitSize = Globals.F_CARD_SIZE;

            scaleAnimation.AnimateTo(this, "Scale", new Vector3(1f, 1f, 1f), new AlphaFunction(Constant.CURVE_OUT_V1, Constant.CURVE_OUT_V2));
        }
    }
}
