/*
 * Maps a view type to the component manager that builds its setting rows. Screen settings choose
 * between two managers by the device's lifestyle type, and an unrecognised view type throws.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class SettingComponentFactory
    {
        public static SettingComponentManager CreateSettingComponents(ViewTypes viewType, ViewInfo viewInfo)
        {
            switch (viewType)
            {
                case ViewTypes.StyleAndSettings:
                    return new EditCompManager(viewInfo);
                case ViewTypes.ScreenSettings:
                    // The FRAME lifestyle type gets the frame manager, and every other type falls
                    // through to the ambient one.
                    if (DataManagement.SystemInfoUtil.LifeStyleType == DataManagement.LifeStyleTypes.FRAME)
                    {
                        return new FrameScreenSettingsCompManager(viewInfo);
                    }
                    else
                    {
                        return new AmbientScreenSettingsCompManager(viewInfo);
                    }
                case ViewTypes.SlideshowOptions:
                    return new SlideshowOptionsCompManager(viewInfo);
                case ViewTypes.MattePhotoFilter:
                    return new MatAndFilterCompManager(viewInfo);
                default:
                    throw new Exception($"Invalid ViewType : {viewType}");
            }
        }
    }
}
