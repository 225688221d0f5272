// Stand-in for the TV's audio/video output control (avoc): keeps the picture settings that the
// apps set (backlight, picture modes, motion and contrast, colour tone, game mode) and prints each
// one set, as "avoc: <call> <values>". The backlight starts at the setting avoc.backlight (default
// 50), the game mode at avoc.gamemode (default off); the colour sensor reads avoc.sensor.lux and
// avoc.sensor.cct.
using StubHost;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.TV.System.Avoc
{
    public static partial class Avocd
    {
        static int? backlight;
        static AvocPictureModee? pictureMode;
        static AvocDynamicContrastTypee dynamicContrast;
        static AvocColorToneModee colorTone = AvocColorToneModee.KAvocColorTempModeNormal;
        static AvocGameModee? gameMode;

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
            if (pictureMode != null)
            {
                mode = pictureMode.Value;
            }
            else if (!global::System.Enum.TryParse(Host.Setting("avoc.picturemode", ""), out mode))
            {
                mode = AvocPictureModee.AvocPictureModeStandard;
            }
            return 0;
        }

        static AvocSettingOnOffe panelMute;

        /// <summary>Whether the panel is to be muted (setting avoc.panelmute=on), else off.</summary>
        public static AvocErrore AvocGetPanelMuteCaseStatus(out AvocSettingOnOffe status)
        {
            status = Host.Setting("avoc.panelmute", "off") == "on" ? AvocSettingOnOffe.AVOC_ON : AvocSettingOnOffe.AVOC_OFF;
            return AvocErrore.AVOC_OK;
        }

        public static AvocErrore AvocSetPanelMute(AvocSettingOnOffe value)
        {
            panelMute = value;
            Host.Print("avoc", "SetPanelMute " + value);
            return AvocErrore.AVOC_OK;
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

        public static int AvocSetPictureMode(AvocPictureModee mode, AvocSaveTypee saveType)
        {
            pictureMode = mode;
            Host.Print("avoc", "SetPictureMode " + mode + " " + saveType);
            return 0;
        }

        public static int AvocGetDynamicContrast(out AvocDynamicContrastTypee mode, AvocSaveTypee saveType)
        {
            mode = dynamicContrast;
            return 0;
        }

        public static int AvocGetColorToneMode(out AvocColorToneModee mode, AvocSaveTypee saveType)
        {
            mode = colorTone;
            return 0;
        }

        public static int AvocSetColorToneMode(AvocColorToneModee mode, AvocSaveTypee saveType)
        {
            colorTone = mode;
            Host.Print("avoc", "SetColorToneMode " + mode + " " + saveType);
            return 0;
        }

        /// <summary>Multi view's picture-by-picture switch (1 on, 0 off), printed.</summary>
        public static int AvocSetMultipbpOnOffInMultiview(int onOff)
        {
            Host.Print("avoc", "AvocSetMultipbpOnOffInMultiview " + onOff);
            return 0;
        }

        /// <summary>The game mode: setting avoc.gamemode (a mode name), else off.</summary>
        public static int AvocGetGameMode(AvocSaveTypee saveType, out AvocGameModee mode)
        {
            if (gameMode != null)
            {
                mode = gameMode.Value;
            }
            else if (!global::System.Enum.TryParse(Host.Setting("avoc.gamemode", ""), out mode))
            {
                mode = AvocGameModee.AVOCEX_GAME_OFF;
            }
            return 0;
        }

        public static int AvocSetGameMode(AvocSaveTypee saveType, AvocGameModee mode)
        {
            gameMode = mode;
            Host.Print("avoc", "SetGameMode " + mode + " " + saveType);
            return 0;
        }

        /// <summary>The colour sensor: settings avoc.sensor.lux and avoc.sensor.cct (default 0).</summary>
        public static int AvocGetColorSensorInfoLibaveBypass(out AvocColorSensorInfos info)
        {
            info = new AvocColorSensorInfos
            {
                iLux = int.TryParse(Host.Setting("avoc.sensor.lux"), out int lux) ? lux : 0,
                iCCT = int.TryParse(Host.Setting("avoc.sensor.cct"), out int cct) ? cct : 0,
            };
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
            dynamicContrast = mode;
            Host.Print("avoc", "SetDynamicContrast " + mode + " " + saveType);
            return 0;
        }
    }
}
