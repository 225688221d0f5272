// Stand-in for the TV's audio/video output control (avoc): the enumerations the quick-settings
// components (011, 013, 022) use beside those in LibavocEnum.cs.
namespace Tizen.TV.System.Avoc
{
    public static partial class LibavocEnum
    {
        public enum AvocAudioSoundModee
        {
            AVOC_AUDIO_SOUND_MODE_STANDARD,
            AVOC_AUDIO_SOUND_MODE_MOVIE,
            AVOC_AUDIO_SOUND_MODE_MUSIC,
            AVOC_AUDIO_SOUND_MODE_CLEARVOICE,
            AVOC_AUDIO_SOUND_MODE_AMPLIFY,
            AVOC_AUDIO_SOUND_MODE_ADAPTIVE,
        }

        public enum AvocEyeSaverModeTypee
        {
            AVOC_EYE_SAVER_MODE_OFF,
            AVOC_EYE_SAVER_MODE_ON,
        }

        /// <summary>A call's result as a number (0 is success).</summary>
        public enum AvocRetValue
        {
            AVOC_SUCCESS,
            AVOC_FAIL,
        }

        public enum AvocInputSourcee
        {
            AvocInputHDMI1,
            AvocInputHDMI2,
            AvocInputHDMI3,
            AvocInputHDMI4,
        }

        public enum AvocHDRTypee
        {
            AvocHdrTypeNone,
            AvocHdrTypeHdr10,
            AvocHdrTypeCompatibleHdr10,
            AvocHdrTypeHlg,
            AvocHdrTypeHdrPlus,
            AvocHdrTypeDolby,
        }
    }
}
