/*
 * Reads the TV's current picture mode from the Avoc service and turns it into a display label. The
 * enum overload queries the service and reports success as a bool. The string overload chains that
 * query with GetPictureMode, which folds many mode values into a smaller set of labels and returns
 * false with the Unknown text when a mode has no group. Each public entry point first calls
 * FSPrivilegeUtil.PrivilegeChecker, so the string overload runs the check three times on the
 * success path.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public sealed class Picture
    {
        public static bool GetCurrentPictureMode(out LibavocEnum.AvocPictureModee pictureModeType) //.CsAPI
        {
            FSPrivilegeUtil.PrivilegeChecker();

            // The CheckDeadlock instance is disposed when the using block exits, including through
            // the early returns inside it.
            using (new CheckDeadlock("GetCurrentPictureMode"))
            {
                // Set before the call so the out value is assigned even if the call throws. If the
                // call itself fails, the caller may still see a value the service wrote.
                pictureModeType = LibavocEnum.AvocPictureModee.pictureModeNone;
                try
                {
                    int ret = Avocd.AvocGetPictureMode(out pictureModeType, LibavocEnum.AvocSaveTypee.saveTypeCurrent);
                    FSLogger.DebugC("AvocGetPictureMode return: %d1 /pictureMode: %s1", ret, FSLogger.GetEnumName(pictureModeType));

                    // Any nonzero return code counts as failure.
                    if (ret != 0)
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                    return false;
                }
                
                return true;
            }
        }

        public static bool GetCurrentPictureMode(out string pictureModeText) //.CsAPI
        {
            FSPrivilegeUtil.PrivilegeChecker();

            LibavocEnum.AvocPictureModee pictureMode;
            // When the query fails, the label becomes Unknown and the mode is not mapped.
            if (!GetCurrentPictureMode(out pictureMode))
            {
                pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Unknown);
                return false;
            }

            return GetPictureMode(pictureMode, out pictureModeText);
        }

        public static bool GetPictureMode(LibavocEnum.AvocPictureModee pictureModeType, out string pictureModeText) //.CsAPI
        {
            FSPrivilegeUtil.PrivilegeChecker();
            
            FSLogger.DebugC("pictureModeType: %s1", FSLogger.GetEnumName(pictureModeType));

            // The label comes from each case group's TextType. For example, pictureModeSecSdr
            // gives the Standard text and true, and pictureModeSecHdSports gives the Game text.
            switch (pictureModeType)
            {
                case LibavocEnum.AvocPictureModee.pictureModeOptimization: //OPTIMIZATION/DYNAMIC/INTELLIGENT_DYNAMIC
                case LibavocEnum.AvocPictureModee.pictureModePcOptimization: //PC OPTIMIZATION
                case LibavocEnum.AvocPictureModee.pictureModeHdrDynamic: //HDR DYNAMIC
                case LibavocEnum.AvocPictureModee.pictureModeSecDynamic: //DYNAMIC
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Dynamic);
                    return true;

                case LibavocEnum.AvocPictureModee.pictureModeDolbyVision: //DOLBY VISION
                case LibavocEnum.AvocPictureModee.pictureModeHdr: //HDR
                case LibavocEnum.AvocPictureModee.pictureModeHdr10PlusVsNormal: //HDR10+
                case LibavocEnum.AvocPictureModee.pictureModeHdr10Plus: //HDR10+
                case LibavocEnum.AvocPictureModee.pictureModeHdr10Plus24: //HDR10+
                case LibavocEnum.AvocPictureModee.pictureModeSecSdr: //STANDARD
                case LibavocEnum.AvocPictureModee.pictureModeSecStandard: //STANDARD
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Standard);
                    return true;

                case LibavocEnum.AvocPictureModee.pictureModeAi: //NATURAL
                case LibavocEnum.AvocPictureModee.pictureModeAiPlus: //NATURAL
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Natural);
                    return true;

                case LibavocEnum.AvocPictureModee.pictureModeVoovIllusion: //MOVIE
                case LibavocEnum.AvocPictureModee.pictureModeVoovAiIllusion: //MOVIE
                case LibavocEnum.AvocPictureModee.pictureModeHdrIllusion: //MOVIE
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Movie);
                    return true;

                case LibavocEnum.AvocPictureModee.pictureModeGame: //GAME
                case LibavocEnum.AvocPictureModee.pictureModeVoovSports: //GAME
                case LibavocEnum.AvocPictureModee.pictureModeSecHdSports: //SPORTS
                case LibavocEnum.AvocPictureModee.pictureModeHdrSports: //GAME
                case LibavocEnum.AvocPictureModee.pictureModeVoovGame: //GAME
                case LibavocEnum.AvocPictureModee.pictureModeVoovGame2: //GAME
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Game);
                    return true;

                case LibavocEnum.AvocPictureModee.pictureModeHdrPlus: //HDR+
                case LibavocEnum.AvocPictureModee.pictureModeHdrPlusPictrueMode: //HDR+
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.HdrPlus);
                    return true;

                case LibavocEnum.AvocPictureModee.pictureModeHgExport:
                case LibavocEnum.AvocPictureModee.pictureModeSdExport:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.FilmMaker);
                    return true;

                case LibavocEnum.AvocPictureModee.pictureModeAmbient: //AMBIENT
                case LibavocEnum.AvocPictureModee.pictureModeAmbientBasic: //AMBIENT_INTELLIGENT
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Intelligent);
                    return true;

                case LibavocEnum.AvocPictureModee.pictureModeRetailMode: //POWER SAVING DEMO
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.RetailBright);
                    return true;

                case LibavocEnum.AvocPictureModee.pictureModeRetailDemoMode: //DISPLAY DEMO
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.RetailDark);
                    return true;

                case LibavocEnum.AvocPictureModee.pictureModeEco: //ECO
                case LibavocEnum.AvocPictureModee.pictureModeSecEco: //ECO_INTELLIGENT
                case LibavocEnum.AvocPictureModee.pictureModeSecEcoDynamic: //ECO_DYNAMIC
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Eco);
                    return true;
            }

            // Any value with no case, including pictureModeNone, gives the Unknown text and false.
            pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Unknown);
            return false;
        }
    }
}
