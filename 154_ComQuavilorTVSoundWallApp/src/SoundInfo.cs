/*
 * Enums for sound character, speaker setup and screen orientation, passed by value into native
 * renderer calls as their underlying integers.
 */
namespace Com.Quavilor.TV.SoundWallApp
{
    public enum SoundClass
    {
        Soft,
        Loud,
        Slow,
        Dynamic,
        Moderate,
        Calm,
        Light,
        Dark,
        Powerful
    }

    public enum SpeakerInfo
    {
        TV_1,
        TV_2,
        TV_3,

        TV_SoundBar_1,
        TV_SoundBar_2,
        TV_SoundBar_3,

        SoundBar_1,
        SoundBar_2,
        SoundBar_3,

        Sero
    }


    public enum RotateInfo
    {
        /// <summary>
        /// Stands for an orientation that could not be read.
        /// </summary>
        ERROR = -1,
        Landscape = 0,
        Portrait
    }
}
