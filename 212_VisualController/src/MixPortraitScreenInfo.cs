/*
 * Portrait screen variant with its own save file, a fixed default view and its own mode mapping.
 * Here the out-of-box mode picks Step_4 and the minimum is Semi_Step_1.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX;

namespace VisualController
{
    class MixPortraitScreenInfo : PortraitScreenInfo
    {
        public override string GetSaveFilePath()
        {
            return DEFINE.RW_DATA_PATH + DEFINE.MIX_PORTRAIT_POSITION_SCALE_INFO;
        }

        /// <summary>
        /// Uses fixed unit values instead of the base-class defaults and always pivots at the
        /// bottom centre, whatever the bottom-pivot switch says.
        /// </summary>
        internal override ViewInfo DefaultViewInfo()
        {
            return new ViewInfo
            {
                x = 0,
                y = 164,
                width = 135,
                height = 76,
                pivotX = MaxUnitWidth / 2,
                pivotY = MaxUnitHeight,
                scaleType = ScreenScaleType.Semi_FullScreen,
            };
        }

        public override ScreenScaleType GetScaleType(ScreenScaleMode mode)
        {
            switch (mode)
            {
                case ScreenScaleMode.Oobe:
                    return ScreenScaleType.Step_4;
                case ScreenScaleMode.Min:
                    return ScreenScaleType.Semi_Step_1;
                case ScreenScaleMode.Max:
                case ScreenScaleMode.FullScreen:
                    return ScreenScaleType.FullScreen;
                case ScreenScaleMode.Normal:
                default:
                    return viewInfo.scaleType;
            }
        }
    }
}
