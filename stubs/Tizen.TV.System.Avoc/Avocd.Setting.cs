// Stand-in for the TV's audio/video output control (avoc), the part the quick-settings components
// (011, 013, 022) use: picture modes by group, sound mode, HDR, eye saver, wide gaming, and the
// change events. Picture and sound modes are kept and printed when set ("avoc: <call> <values>")
// and raise their change events. Settings: avoc.picturemodes (the picture mode numbers the panel
// offers, comma separated; default every mode asked), avoc.soundmode (a sound mode name),
// avoc.hdr=on, avoc.gamemode (a game mode name), avoc.widegaming (a number), avoc.eyesaver (a name).
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.TV.System.Avoc
{
    public static partial class Avocd
    {
        static AvocAudioSoundModee? soundMode;
        static AvocEyeSaverModeTypee? eyeSaverMode;
        static int? wideGaming;

        public static event EventHandler<AvocPictureModeChangedEventArgs> PictureModeChanged;
        public static event EventHandler<AvocPictureSettingPeriodEventArgs> PictureSettingPeriod;
        public static event EventHandler<AvocGameItemChangedEventArgs> GameItemChanged;
        public static event EventHandler<AvocHdrModeChangedEventArgs> HdrModeChanged;
        public static event EventHandler<AvocFmmSignalStatusEventArgs> FmmSignalStatus;
        public static event EventHandler<AvocAiTechIlluminationStatusEventArgs> AiTechIlluminationStatus;
        public static event EventHandler<AvocSoundModeChangedEventArgs> SoundModeChanged;
        public static event EventHandler<AvocAiAudioSceneBasedEventArgs> AiAudioSceneBased;

        /// <summary>A picture mode given as the caller's own mode numbers (the panel's values): kept, printed with the caller's name, PictureModeChanged raised.</summary>
        /// <summary>Tells the picture control that the home is (1) or is no longer (0) over the picture (printed).</summary>
        public static int AvocSetNewHome(int onoff)
        {
            Host.Print("avoc", "AvocSetNewHome " + onoff);
            return 0;
        }

        public static int AvocSetPictureMode(Enum mode, AvocSaveTypee saveType)
        {
            pictureMode = (AvocPictureModee)Convert.ToInt32(mode);
            Host.Print("avoc", "SetPictureMode " + mode + " " + saveType);
            PictureModeChanged?.Invoke(null, new AvocPictureModeChangedEventArgs((int)pictureMode.Value));
            return 0;
        }

        /// <summary>Marks each asked picture mode 1 (offered) or 0, from the setting avoc.picturemodes (default: all offered).</summary>
        public static AvocErrore AvocCheckPictureModeByGroup(ref Dictionary<int, int> modes)
        {
            string offered = Host.Setting("avoc.picturemodes");
            var list = offered?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
            foreach (int key in modes.Keys.ToList())
            {
                modes[key] = list == null || list.Contains(key.ToString()) ? 1 : 0;
            }
            return AvocErrore.AVOC_OK;
        }

        public static AvocErrore AvocCheckPictureModeByMode(AvocPictureModee mode)
        {
            return AvocErrore.AVOC_OK;
        }

        /// <summary>No mode of the group is calibrated (0).</summary>
        public static AvocErrore AvocGetEzcalStatusByPmodeGroup(ref Dictionary<int, int> modes)
        {
            foreach (int key in modes.Keys.ToList())
            {
                modes[key] = 0;
            }
            return AvocErrore.AVOC_OK;
        }

        public static AvocErrore AvocGetHdrStatus(out AvocSettingOnOffe status)
        {
            status = Host.Setting("avoc.hdr", "off") == "on" ? AvocSettingOnOffe.AVOC_ON : AvocSettingOnOffe.AVOC_OFF;
            return AvocErrore.AVOC_OK;
        }

        public static AvocErrore AvocGetHdrType(out AvocHDRTypee type)
        {
            type = Host.Setting("avoc.hdr", "off") == "on" ? AvocHDRTypee.AvocHdrTypeHdr10 : AvocHDRTypee.AvocHdrTypeNone;
            return AvocErrore.AVOC_OK;
        }

        /// <summary>The sound mode: setting avoc.soundmode (a name), else standard.</summary>
        public static int AvocGetSoundMode(out AvocAudioSoundModee mode, AvocSaveTypee saveType)
        {
            if (soundMode != null)
            {
                mode = soundMode.Value;
            }
            else if (!Enum.TryParse(Host.Setting("avoc.soundmode", ""), out mode))
            {
                mode = AvocAudioSoundModee.AVOC_AUDIO_SOUND_MODE_STANDARD;
            }
            return 0;
        }

        public static int AvocSetSoundMode(AvocAudioSoundModee mode, AvocSaveTypee saveType)
        {
            soundMode = mode;
            Host.Print("avoc", "SetSoundMode " + mode + " " + saveType);
            SoundModeChanged?.Invoke(null, new AvocSoundModeChangedEventArgs((int)mode));
            return 0;
        }

        public static AvocErrore AvocCheckSoundModeByMode(AvocAudioSoundModee mode)
        {
            return AvocErrore.AVOC_OK;
        }

        /// <summary>A sound mode given as the caller's own mode numbers (the panel's values).</summary>
        public static AvocErrore AvocCheckSoundModeByMode(Enum mode)
        {
            return AvocCheckSoundModeByMode((AvocAudioSoundModee)Convert.ToInt32(mode));
        }

        /// <summary>A sound mode given as the caller's own mode numbers: kept, printed with the caller's name, SoundModeChanged raised.</summary>
        public static int AvocSetSoundMode(Enum mode, AvocSaveTypee saveType)
        {
            soundMode = (AvocAudioSoundModee)Convert.ToInt32(mode);
            Host.Print("avoc", "SetSoundMode " + mode + " " + saveType);
            SoundModeChanged?.Invoke(null, new AvocSoundModeChangedEventArgs((int)soundMode.Value));
            return 0;
        }

        /// <summary>AI sound (scene based): setting avoc.aiaudio (0 or 1, default 0).</summary>
        public static int AvocGetAiAudioSceneBased(out int enable)
        {
            enable = Host.Setting("avoc.aiaudio", "0") == "1" ? 1 : 0;
            return 0;
        }

        public static AvocErrore AvocGetGameBoost(out AvocSettingOnOffe status)
        {
            status = AvocSettingOnOffe.AVOC_OFF;
            return AvocErrore.AVOC_OK;
        }

        /// <summary>The eye saver mode: setting avoc.eyesaver (a name), else off.</summary>
        public static AvocErrore AvocGetEyeSaverMode(out AvocEyeSaverModeTypee mode)
        {
            if (eyeSaverMode != null)
            {
                mode = eyeSaverMode.Value;
            }
            else if (!Enum.TryParse(Host.Setting("avoc.eyesaver", ""), out mode))
            {
                mode = AvocEyeSaverModeTypee.AVOC_EYE_SAVER_MODE_OFF;
            }
            return AvocErrore.AVOC_OK;
        }

        public static AvocErrore AvocSetEyeSaverMode(AvocEyeSaverModeTypee mode)
        {
            eyeSaverMode = mode;
            Host.Print("avoc", "SetEyeSaverMode " + mode);
            return AvocErrore.AVOC_OK;
        }

        /// <summary>The wide game view of an input: setting avoc.widegaming (a number, default 0).</summary>
        public static AvocErrore AvocGetWideGaming(AvocInputSourcee source, out int status)
        {
            status = wideGaming ?? (int.TryParse(Host.Setting("avoc.widegaming"), out int value) ? value : 0);
            return AvocErrore.AVOC_OK;
        }

        public static AvocErrore AvocSetWideGaming(AvocInputSourcee source, int status)
        {
            wideGaming = status;
            Host.Print("avoc", "SetWideGaming " + source + " " + status);
            return AvocErrore.AVOC_OK;
        }
    }

    public class AvocPictureModeChangedEventArgs : EventArgs
    {
        public AvocPictureModeChangedEventArgs(int option) { Option = option; }
        public int Option { get; }
    }

    public class AvocPictureSettingPeriodEventArgs : EventArgs
    {
        public int Option { get; set; }
    }

    public class AvocGameItemChangedEventArgs : EventArgs
    {
        public int Option { get; set; }
    }

    public class AvocHdrModeChangedEventArgs : EventArgs
    {
        public int Option { get; set; }
    }

    public class AvocFmmSignalStatusEventArgs : EventArgs
    {
        public int Option { get; set; }
    }

    public class AvocAiTechIlluminationStatusEventArgs : EventArgs
    {
        public int Option { get; set; }
    }

    public class AvocSoundModeChangedEventArgs : EventArgs
    {
        public AvocSoundModeChangedEventArgs(int option) { Option = option; }
        public int Option { get; }
    }

    public class AvocAiAudioSceneBasedEventArgs : EventArgs
    {
        public int Option { get; set; }
    }
}
