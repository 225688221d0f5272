/*
 * Wraps the native AVOC picture-quality calls that the picture mode settings need: reading the
 * current mode, checking auto-mode support, resolving the current HDR type, caching per-mode
 * calibration status, and explaining in a message box why an option is unavailable. Two pieces of
 * static state are shared with callers. HdrType is written by UpdateHdrType and read by
 * PictureModeElement.Update. The calibration cache is written by UpdateCallibrate and read by
 * FlagCallibrate, both under calliLock. Until the two update methods run, readers see Sdr and
 * false.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

using Tizen.TV.System.Avoc;

using static ResourcePictureMode;
using Tizen.TV.Application.Utility;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class PictureModeCommon
    {
        /// <summary>
        /// CurrentPictureMode converts the AVOC mode by a plain numeric cast, and FlagCallibrate
        /// looks up the cache by each member's integer value. These numbers are therefore the only
        /// link between a member and its native mode, so changing one breaks both lookups.
        /// </summary>
        public enum PictureMode
        {
            Dynamic = 0x00010000,
            DynamicHdr = 0x00060008,
            MultiviewDynamic = 0x0005000C,
            Entertain = 0x00010005,
            DynamicPcHdr = 0x00070003,
            Standard = 0x00010001,
            MultiviewStandard = 0x0005000D,
            StandardHdr = 0x00060000,
            PcStandard = 0x00070001,
            PcStandardHdr = 0x00070004,
            Movie = 0x00010002,
            MultiviewMovie = 0x0005000F,
            MovieHdr = 0x00060001,
            CalNight = 0x00010003,
            CalDay = 0x00010004,
            CalNightHdr = 0x00060002,
            CalDayHdr = 0x00060003,
            RetailBright = 0x00050009,
            RetailDark = 0x0005000A,
            Game = 0x0001000B,
            GameHdr = 0x00060006,
            GameHdrBasic = 0x00060009,
            GameHdrAdv = 0x0006000A,
            GameHdr10p = 0x0001000d,
            GameHdr10pAdv = 0x0001000F,
            PcGame = 0x00070002,
            PcGameHdr = 0x00070005,
            PcGameHdr10p = 0x0007000C,
            PcGameHdr10pAdv = 0x0007000D,
            PcGameHdrBasic = 0x0007000E,
            PcGameHdrAdv = 0x0007000F,
            GameOrg = 0x00070010,
            GameCustom1 = 0x00070011,
            GameCustom2 = 0x00070012,
            PcGameOrg = 0x00070013,
            PcGameCustom1 = 0x00070014,
            PcGameCustom2 = 0x00070015,
            GameBoost = 0x00080000,
            GameBoostHdr = 0x00080001,
            GameFreeSyncPro = 0x00050010,
            GamePCFreeSyncPro = 0x00070007,
            GameHdrAmd = 0x00060007,
            GamePcHdrAmd = 0x00070006,
            GameRpg = 0x00050015,
            GameRts = 0x00050016,
            GameFps = 0x00050017,
            GameSports = 0x00050018,
            GamePcRpg = 0x00070008,
            GamePcRts = 0x00070009,
            GamePcFps = 0x0007000A,
            GamePcSports = 0x0007000B,
            SeeColors = 0x00050007,
            AdativePicture = 0x00090000,
            AdativePictureHdr = 0x00090001,
            ComfortPicture = 0x00090002,
            ComfortPictureHdr = 0x00090003,
            FilmMaker = 0x000a0000,
            FilmMakerHdr = 0x000a0001,
            Eco = 0x00010010,
            MultiviewEco = 0x0005001B,
            EcoHdr = 0x0006000B,
            NewHome = 0x00050019,
            TVAccessPrj = 0x0005001D,
            TVAccessMonitor = 0x0005001E,
        }

        /// <summary>
        /// A failed query returns Dynamic, so callers cannot tell a failure from a real Dynamic
        /// mode. A native value with no member here still passes through the cast as an unnamed
        /// number.
        /// </summary>
        public static PictureMode CurrentPictureMode()
        {
            if (!Util.Picture.GetCurrentPictureMode(out LibavocEnum.AvocPictureModee method))
            {
                return PictureMode.Dynamic;
            }
            PictureMode ret = (PictureMode)method;

            FSLogger.DebugC("AvocGetPictureMode: %s1 /pictureMode: %s2", FSLogger.GetEnumName(method), FSLogger.GetEnumName(ret));
            return ret;
        }

        private static void ShowMessageBox(string message)
        {
            // The single OK button is given a null handler and only closes the box.
            var buttons = new List<MessageBox.Button> {
                new MessageBox.Button(ResourcePictureMode.Text(TextType.TextList_OK), null)
            };

            // The title is always the HDR option text, whichever message is shown.
            var msg = new MessageBox(ResourcePictureMode.Text(TextType.PictureOptionHDR), message, buttons, 0, DimType.Semitransparent);
            msg.Show();
        }

        //return true if the disable message box was shown
        public static bool ShowDisableInfomation(UIType uiType)
        {
            string message;
            // The message box is the only side effect. When GetDisableMessage returns false,
            // nothing is shown and the caller gets false.
            if (GetDisableMessage(uiType, out message))
            {
                ShowMessageBox(message);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The advanced UI types always report a reason. Every other type reports one only when the
        /// picture mode menu is flagged disabled. If the enable flag cannot be read, this returns
        /// false, so the option is treated as available.
        /// </summary>
        private static bool GetDisableMessage(UIType uiType, out string message)
        {
            message = ResourcePictureMode.Text(TextType.TextList_PQSettingsNotAvail);
            switch (uiType)
            {
                case UIType.AdvDynamic:
                case UIType.AdvStandard:
                case UIType.AdvMovie:
                case UIType.AdvEntertainment:
                    // The not-available template takes three arguments, filled here with the HDR
                    // label, the Enabled label and the adaptive-picture reason.
                    message = string.Format(message, ResourcePictureMode.Text(TextType.PictureOptionHDR), ResourcePictureMode.Text(TextType.PictureOptionEnabled), ResourcePictureMode.Text(TextType.TextList_PQAdvNotSupportedAdaptivePicture));
                    return true;
                case UIType.AdvGame:
                    // For advanced game, the second and third arguments are both the Disabled
                    // label.
                    message = string.Format(message, ResourcePictureMode.Text(TextType.PictureOptionHDR), ResourcePictureMode.Text(TextType.TextList_Disabled), ResourcePictureMode.Text(TextType.TextList_Disabled));
                    return true;
                default:
                    break;
            }

            bool flagMenuEnable;
            // A failed check is only logged and counts as enabled, so no message box appears.
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, out flagMenuEnable))
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }
            else if (!flagMenuEnable)
            {
                // The frozen-frame message applies to every UI type while the menu is disabled.
                message = ResourcePictureMode.Text(TextType.TextList_PictureModeSetToSDRForFrozenFrame);
                if (uiType == UIType.FilmMaker || uiType == UIType.FilmMakerHdr)
                {
                    // The converted time is never used; only whether the conversion throws
                    // matters. For the FilmMaker types, a throw switches the message to the
                    // time-not-set text.
                    try
                    {
                        DateTime currentTime = TimeUtil.ConvertToUtcTime(TimeUtil.CurrentTime);
                    }
                    catch (Exception)
                    {
                        message = ResourcePictureMode.Text(TextType.TextList_PictureModeSetToSDRForTimeNotSet);
                    }
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns false only when AVOC answers AvocExitNoSupport for the auto-support mode. Any
        /// other result, or an exception, yields true.
        /// </summary>
        public static bool FlagSupportPictureMode()
        {
            // The using scope disposes the checker whether the call returns or throws.
            using (var d = new CheckDeadlock("AvocCheckPictureModeByMode"))
            {
                try
                {
                    LibavocEnum.AvocErrore result = Avocd.AvocCheckPictureModeByMode(LibavocEnum.AvocPictureModee.AvocPictureModeAutoSupport);
                    FSLogger.ErrorC("avocError: %s1, AvocExitNoSupport means OS Licensing", FSLogger.GetEnumName(result));

                    if (result == LibavocEnum.AvocErrore.AvocExitNoSupport)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            return true;
        }

        /// <summary>
        /// The checks run in a fixed order: the config support flag, then HDR status On, then the
        /// native type. Failing any step, a failed call or an exception each leave HdrType as Sdr.
        /// </summary>
        public static void UpdateHdrType()
        {
            if (!HdrSupport())
            {
                HdrType = HdrType.Sdr;
                return;
            }

            if (!HdrStatus())
            {
                HdrType = HdrType.Sdr;
                return;
            }

            using (var d = new CheckDeadlock("AvocGetHdrType"))
            {
                try
                {
                    LibavocEnum.AvocHDRTypee hdrType;
                    if (LibavocEnum.AvocErrore.AvocExitSuccess != Avocd.AvocGetHdrType(out hdrType))
                    {
                        FSLogger.ErrorC("AvocGetHdrType failed");
                        HdrType = HdrType.Sdr;
                        return;
                    }
                    FSLogger.ErrorC("AvocGetHdrType: %s1", FSLogger.GetEnumName(hdrType));

                    switch (hdrType)
                    {
                        // HDR10 and HDR10+ both map to the same Hdr value.
                        case LibavocEnum.AvocHDRTypee.AvocHDRTypeHdr10:
                        case LibavocEnum.AvocHDRTypee.AvocHDRTypeHdr10p:
                            HdrType = HdrType.Hdr;
                            return;
                        case LibavocEnum.AvocHDRTypee.AvocHDRTypeHlg:
                            HdrType = HdrType.Hlg;
                            return;
                        case LibavocEnum.AvocHDRTypee.AvocHdrTypeDolbyVision:
                            HdrType = HdrType.DolbyVision;
                            return;
                        case LibavocEnum.AvocHDRTypee.AvocHdrTypeSDR:
                            HdrType = HdrType.HdrPlus;
                            return;
                        // Any native type not listed falls back to Sdr.
                        default:
                            HdrType = HdrType.Sdr;
                            return;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    HdrType = HdrType.Sdr;
                }
            }
        }

        /// <summary>
        /// Read by PictureModeElement.Update, and holds Sdr until UpdateHdrType sets another value.
        /// </summary>
        public static HdrType HdrType { get; set; } = HdrType.Sdr;

        /// <summary>
        /// Maps a picture mode's integer value to its native on/off calibration status. Every read
        /// and write goes through calliLock.
        /// </summary>
        private static Dictionary<int, int> callibrateDic = new Dictionary<int, int>();
        private static object calliLock = new object();
        public static void UpdateCallibrate(Dictionary<int, int> pictureModes)
        {
            // The dictionary is passed by ref for AVOC to fill in its status values.
            LibavocEnum.AvocErrore ret = Avocd.AvocGetEzcalStatusByPmodeGroup(ref pictureModes);
            if (ret != LibavocEnum.AvocErrore.AvocExitSuccess)
            {
                FSLogger.DebugC("AvocGetEzcalStatusByPmode return false");
                lock (calliLock)
                {
                    // A failed query empties the cache, so FlagCallibrate then returns false for
                    // every mode.
                    callibrateDic.Clear();
                }
            }
            else
            {
                lock (calliLock)
                {
                    callibrateDic.Clear();
                    callibrateDic = null;
                    // The cache gets its own copy, so the caller changing pictureModes afterwards
                    // does not alter what FlagCallibrate sees.
                    callibrateDic = new Dictionary<int, int>(pictureModes);
                }
            }
        }
        /// <summary>
        /// Returns true for any mode present in the cache whose status is not the error value, so a
        /// stored Off status also yields true. A mode absent from the cache yields false.
        /// </summary>
        public static bool FlagCallibrate(PictureMode mode)
        {
            lock (calliLock)
            {
                if (callibrateDic == null)
                {
                    return false;
                }

                if (!callibrateDic.ContainsKey((int)mode))
                {
                    return false;
                }
                FSLogger.DebugC("pictureMode: %s1, onOff : %s2", FSLogger.GetEnumName(mode), FSLogger.GetEnumName((LibavocEnum.AvocSettingOnOffe)callibrateDic[(int)mode]));
                if (callibrateDic[(int)mode] == (int)LibavocEnum.AvocSettingOnOffe.AvocSettingOnOffError)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Reads the HDR_SUPPORT config flag; the bool returned by GetConfigBool is not checked,
        /// only the out value is used.
        /// </summary>
        private static bool HdrSupport()
        {
            bool retsupport;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.HDR_SUPPORT, out retsupport);
            FSLogger.DebugC("HdrSupport: %s1", retsupport ? "T" : "F");
            return retsupport;
        }

        /// <summary>
        /// True only when AVOC succeeds and reports On. A failed call, an exception or any other
        /// status gives false.
        /// </summary>
        private static bool HdrStatus()
        {
            using (var d = new CheckDeadlock("HdrStatus"))
            {
                try
                {
                    LibavocEnum.AvocSettingOnOffe hdrStatus = LibavocEnum.AvocSettingOnOffe.AvocSettingOnOffError;
                    if (LibavocEnum.AvocErrore.AvocExitSuccess != Avocd.AvocGetHdrStatus(out hdrStatus))
                    {
                        FSLogger.ErrorC("AvocGetHdrStatus failed");
                        return false;
                    }
                    FSLogger.DebugC("AvocGetHdrStatus: %s1", FSLogger.GetEnumName(hdrStatus));

                    return hdrStatus == LibavocEnum.AvocSettingOnOffe.AvocSettingOnOffOn;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    return false;
                }
            }
        }
    }
}
