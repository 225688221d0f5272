// Stand-in for the TV's audio/video output control (avoc): keeps the picture settings that the
// apps set (backlight, picture modes, motion and contrast) and prints each one set, as
// "avoc: <call> <values>". The backlight starts at the setting avoc.backlight (default 50).
using StubHost;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.TV.System.Avoc
{
    public static class Avocd
    {
        static int? backlight;

        static int Backlight
        {
            get
            {
                if (backlight == null)
                {
                    backlight = int.TryParse(Host.Setting("avoc.backlight"), out int value) ? value : 50;
                }
                return backlight.Value;
            }
        }

        /// <summary>The picture mode: setting avoc.picturemode (a mode name), else the standard mode.</summary>
        public static int AvocGetPictureMode(out AvocPictureModee mode, AvocSaveTypee saveType)
        {
            if (!global::System.Enum.TryParse(Host.Setting("avoc.picturemode", ""), out mode))
            {
                mode = AvocPictureModee.AvocPictureModeStandard;
            }
            return 0;
        }

        public static int AvocGetBacklight(out int value, AvocSaveTypee saveType)
        {
            value = Backlight;
            return 0;
        }

        public static int AvocSetBacklight(int value, AvocSaveTypee saveType)
        {
            backlight = value;
            Host.Print("avoc", "SetBacklight " + value + " " + saveType);
            return 0;
        }

        public static int AvocSetCommonPictureMode(int mode)
        {
            Host.Print("avoc", "SetCommonPictureMode " + mode);
            return 0;
        }

        public static int AvocSetBasePictureModeForCommonPictureMode(AvocPictureModee mode)
        {
            Host.Print("avoc", "SetBasePictureModeForCommonPictureMode " + mode);
            return 0;
        }

        public static int AvocSetAutoMotionPlus(AvocAutoMotionPluse mode, AvocSaveTypee saveType)
        {
            Host.Print("avoc", "SetAutoMotionPlus " + mode + " " + saveType);
            return 0;
        }

        public static int AvocSetDynamicContrast(AvocDynamicContrastTypee mode, AvocSaveTypee saveType)
        {
            Host.Print("avoc", "SetDynamicContrast " + mode + " " + saveType);
            return 0;
        }
    }
}
