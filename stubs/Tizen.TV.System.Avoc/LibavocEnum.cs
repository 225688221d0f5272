// Stand-in for the TV's audio/video output control (avoc): the enumerations of its C# API, nested
// in the static class LibavocEnum (callers name them LibavocEnum.X, or import it with using static).
namespace Tizen.TV.System.Avoc
{
    public static class LibavocEnum
    {
        public enum AvocSaveTypee
        {
            AvocSaveTypeOn,
            USER,
            saveTypeCurrent,
        }

        public enum AvocPictureModee
        {
            AvocPictureModeStandard,
            pictureModeAi,
            pictureModeAiPlus,
            pictureModeAmbient,
            pictureModeAmbientBasic,
            pictureModeDolbyVision,
            pictureModeEco,
            pictureModeGame,
            pictureModeHdr,
            pictureModeHdr10Plus,
            pictureModeHdr10Plus24,
            pictureModeHdr10PlusVsNormal,
            pictureModeHdrDynamic,
            pictureModeHdrIllusion,
            pictureModeHdrPlus,
            pictureModeHdrPlusPictrueMode,
            pictureModeHdrSports,
            pictureModeHgExport,
            pictureModeNone,
            pictureModeOptimization,
            pictureModePcOptimization,
            pictureModeRetailDemoMode,
            pictureModeRetailMode,
            pictureModeSdExport,
            pictureModeSecDynamic,
            pictureModeSecEco,
            pictureModeSecEcoDynamic,
            pictureModeSecHdSports,
            pictureModeSecSdr,
            pictureModeSecStandard,
            pictureModeVoovAiIllusion,
            pictureModeVoovGame,
            pictureModeVoovGame2,
            pictureModeVoovIllusion,
            pictureModeVoovSports,
        }

        public enum AvocAutoMotionPluse
        {
            AvocAutoMotionPlusOff,
        }

        public enum AvocDynamicContrastTypee
        {
            AvocDynamicContrastTypeOff,
        }
    }
}
