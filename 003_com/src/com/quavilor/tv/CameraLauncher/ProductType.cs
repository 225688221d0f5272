using System.Collections.Generic;

namespace com.quavilor.tv.CameraLauncher
{
    /// <summary>
    /// The numbers are set explicitly, so any code that casts or stores them as integers keeps its
    /// meaning.
    /// </summary>
    public enum ProductType
    {
        TV = 0,
        LFD = 1,
        SBOX = 2,
    }
    // onUpdateTileDelegate (the camera services as a list of groups, one inner list per group)
    // is declared once, beside CameraServiceProvider (CameraServiceProvider.cs).
    /// <summary>
    /// Fixed numbers let values cast from integers map to the same choice.
    /// </summary>
    public enum FMS_ENUM_WORKOUT_SUPPORT
    {
        FMS_WORKOUT_ENUM_SHOW_YOUTUBE_CAM = 0,
        FMS_WORKOUT_ENUM_SHOW_LASTSOURCE_CAM = 1,
        FMS_WORKOUT_ENUM_NO_SHOW = 2,
    }
}
