/*
 * Reads picture-mode state from the Avoc picture service, keeps some of it in static state, and
 * turns it into values and popups for the picture settings UI. CurrentPictureMode asks for the
 * active mode and casts it onto the PictureMode enum. UpdateHdrType and UpdateCallibrate query the
 * HDR type and the per-mode calibration status when they are called, and store the results. The
 * HdrType property and FlagCallibrate then read those stored results, so the update methods must
 * run first. ShowDisableInfomation uses config and menu-enable checks to decide whether a setting
 * is blocked; if it is, it shows a one-button message box giving the reason.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System.Avoc;
using static Tizen.TV.System.Avoc.LibavocEnum;
using Tizen.Tv.App.CoBA.Components.Hotel;
using static Tizen.Tv.App.CoBA.Components.Setting.ResourcePictureMode;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// PictureMode Component class, reads PictureMode Settings.
    /// </summary>
    public sealed class PictureModeCommon
    {
        /// <summary>
        /// Picture mode
        /// </summary>
        public enum PictureMode
        {
            /// <summary>
            /// Each member value must equal the matching Avoc picture-mode integer.
            /// CurrentPictureMode and FlagCallibrate convert between the two with plain integer
            /// casts, so renumbering a member silently maps it to a different mode.
            /// </summary>
            Dynamic = 65536,
            DynamicHdr = 393224,
            MultiviewDynamic = 327692,
            Entertain = 65541,
            DynamicPcHdr = 458755,

            Standard = 65537,
            MultiviewStandard = 327693,
            StandardHdr = 393216,
            PcStandard = 458753,
            PcStandardHdr = 458756,

            Movie = 65538,
            MultiviewMovie = 327695,
            MovieHdr = 393217,

            CalNight = 65539,
            CalDay = 65540,
            CalNightHdr = 393218,
            CalDayHdr = 393219,

            RetailBright = 327689,
            RetailDark = 327690,

            Game = 65547,
            GameHdr = 393222,
            GameHdrBasic = 393225,
            GameHdrAdv = 393226,

            GameHdr10p = 65549,
            GameHdr10pAdv = 65551,

            PcGame = 458754,
            PcGameHdr = 458757,
            PcGameHdr10p = 458764,
            PcGameHdr10pAdv = 458765,
            PcGameHdrBasic = 458766,
            PcGameHdrAdv = 458767,

            GameOrg = 458768,
            GameCustom1 = 458769,
            GameCustom2 = 458770,

            PcGameOrg = 458771,
            PcGameCustom1 = 458772,
            PcGameCustom2 = 458773,

            GameBoost = 524288,
            GameBoostHdr = 524289,

            GameFreeSyncPro = 327696,
            GamePCFreeSyncPro = 458759,

            GameHdrAmd = 393223,
            GamePcHdrAmd = 458758,

            GameRpg = 327701,
            GameRts = 327702,
            GameFps = 327703,
            GameSports = 327704,

            GamePcRpg = 458760,
            GamePcRts = 458761,
            GamePcFps = 458762,
            GamePcSports = 458763,

            SeeColors = 327687,

            AdativePicture = 589824,
            AdativePictureHdr = 589825,
            ComfortPicture = 589826,
            ComfortPictureHdr = 589827,
            FilmMaker = 655360,
            FilmMakerHdr = 655361,

            Eco = 65552,
            MultiviewEco = 327707,
            EcoHdr = 393227,
            EcoPc = 458775,
            EcoPcHdr = 458776,
            GameEco = 327711,
            GamePcEco = 458777,
            GameEcoHdr = 393233,
            GamePcEcoHdr = 393234,

            Srgb = 327712,
            SrgbHdr = 393228,
            Bt709 = 327713,
            Bt709Hdr = 393229,
            Dcip3 = 327714,
            Dcip3Hdr = 393230,
            Custom1 = 327715,
            Custom1Hdr = 393231,
            Custom2 = 327716,
            Custom2Hdr = 393232,

            NewHome = 327705,

            EyeSaverLowAv = 327697,
            EyeSaverHighAv = 327698,
            EyeSaverLowPc = 327699,
            EyeSaverHighPc = 327700,

            TVAccessPrj = 327709,
            TVAccessMonitor = 327710,
        }

        /// <summary>
        /// Current Picture mode
        /// </summary>
        /// <returns></returns>
        public static PictureMode CurrentPictureMode()
        {
            FSLogger.DebugC("");
            AvocPictureModee avocPictureMode;

            // If the query fails, Dynamic is returned as a fallback, so callers cannot tell a
            // failed read from a real Dynamic mode.
            if (false == Picture.GetCurrentPictureMode(out avocPictureMode))
            {
                return PictureModeCommon.PictureMode.Dynamic;
            }

            // An Avoc value that has no member here still casts without error and produces an
            // unnamed PictureMode value.
            PictureMode pictureMode = (PictureMode)avocPictureMode;
            FSLogger.DebugC("AvocGetPictureMode: %s1 /pictureMode: %s2", s1: FSLogger.GetEnumName(avocPictureMode), s2: FSLogger.GetEnumName(pictureMode));
            return pictureMode;
        }

        private static void ShowMessageBox(string message)
        {
            // A single OK button is created with a null handler, and the box title is the Picture
            // string.
            var buttons = new List<Button> { new Button(ResourcePictureMode.Text(TextType.OK), null)};
            var messageBox = new MessageBox(ResourcePictureMode.Text(TextType.STR_Picture), message, buttons, 0, DimType.Full);
            messageBox.Show();
        }

        /// <summary>
        /// Show popup message when disable
        /// </summary>
        /// <param name="uiType">if uiType is set or adjust</param>
        /// <returns>true if disable</returns>
        public static bool ShowDisableInfomation(UIType uiType)
        {
            string message;
            // Returns true exactly when GetDisableMessage found a reason and the box was shown;
            // otherwise nothing is displayed.
            if (GetDisableMessage(uiType, out message))
            {
                ShowMessageBox(message);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The checks run in a fixed order, and the first one that applies decides the message. The
        /// order is: the config flag, then the fixed list of UI types, then the picture-mode
        /// menu-enable state.
        /// </summary>
        private static bool GetDisableMessage(UIType uiType, out string message)
        {
            bool flagMenuUpdate;
            // If the config read succeeds and reports false, every uiType is blocked with the
            // not-available text before any other check. If the read fails or reports true, the
            // inactive-menu template is loaded for the later steps.
            if (FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SUPPORT_AUTO_MOTION_PLUS, out flagMenuUpdate) && !flagMenuUpdate)
            {
                message = ResourcePictureMode.Text(TextType.INFO_NOT_AVAILABLE);
                return true;
            }
            else
                message = ResourcePictureMode.Text(TextType.INFO_MENU_INACTIVE);

            // Once the config check passes, these UI types are always reported as inactive,
            // without asking the enable checker. The template is filled with the Picture title,
            // the setting that controls them and the value or menu to change; for example, UIGamma
            // gets Picture, HDR Mode and Off.
            switch (uiType)
            {
                case UIType.UIPixelShift:
                case UIType.UIGamma:
                case UIType.UIDynamicContrast:
                case UIType.UIBlackToneHDR:
                    message = String.Format(message, ResourcePictureMode.Text(TextType.STR_Picture), ResourcePictureMode.Text(TextType.STR_Picture_HDR_Mode), ResourcePictureMode.Text(TextType.STR_Off));
                    return true;
                case UIType.UIColorSpace:
                    message = String.Format(message, ResourcePictureMode.Text(TextType.STR_Picture), ResourcePictureMode.Text(TextType.STR_Advanced_Settings), ResourcePictureMode.Text(TextType.STR_Advanced_Settings));
                    return true;
                case UIType.UIAutoMotionPlus:
                case UIType.UIAutoMotionPlusCustom:
                case UIType.UIAutoMotionPlusCustomBlur:
                case UIType.UIAutoMotionPlusCustomJudder:
                    message = String.Format(message, ResourcePictureMode.Text(TextType.STR_Picture), ResourceHotel.Text(ResourceHotel.TextType.STR_Motion_Clarity), ResourcePictureMode.Text(TextType.STR_Off));
                    return true;
            }

            bool flagMenuEnable;
            // A failed enable query is logged and treated as not disabled, so no popup is shown.
            if (false == Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, out flagMenuEnable))
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }
            if (false == flagMenuEnable)
            {
                message = ResourcePictureMode.Text(TextType.INFO_NOT_AVAILABLE);
                // For the two Orbit settings, the current time is converted to UTC only to see
                // whether the conversion throws. An exception replaces the message with the
                // check-clock text.
                if (uiType == UIType.UIOrbitLogoBrightness || uiType == UIType.UIOrbitPixelStep)
                {
                    try
                    {
                        var noUse1 = TimeUtil.ConvertToUtcTime(TimeUtil.CurrentTime);
                    }
                    catch (Exception)
                    {
                        message = ResourcePictureMode.Text(TextType.INFO_CHECK_CLOCK);
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Current HDR Type
        /// </summary>
        public static HdrType HdrType { get; set; } = HdrType.None;

        /// <summary>
        /// Probes support by checking the Dynamic mode. Only an explicit AvocErrorNoSupport returns
        /// false; success, any other error code or an exception all return true. The call runs
        /// inside a CheckDeadlock scope.
        /// </summary>
        public static bool FlagSupportPictureMode()
        {
            using (new CheckDeadlock("AvocCheckPictureModeByMode"))
            {
                try
                {
                    var avocError = Avocd.AvocCheckPictureModeByMode(AvocPictureModee.AvocPmodeDynamic);
                    FSLogger.ErrorC("avocError: %s1, AvocExitNoSupport means OS Licensing", s1: FSLogger.GetEnumName(avocError));
                    if (avocError == AvocErrore.AvocErrorNoSupport)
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
        /// Update HDR Type
        /// </summary>
        public static void UpdateHdrType()
        {
            // The checks run in order: config support, then HDR status, then the type query. The
            // type query is skipped when either earlier check fails. HdrType ends as None whenever
            // a check fails, the query throws, or the reported type has no mapping.
            if (false == HdrSupport())
            {
                HdrType = HdrType.None;
            }
            else if (false == HdrStatus())
            {
                HdrType = HdrType.None;
            }
            else
            {
                using (new CheckDeadlock("AvocGetHdrType"))
                {
                    AvocHDRTypee hdrType;
                    try
                    {
                        var avocError = Avocd.AvocGetHdrType(out hdrType);
                        if (avocError != AvocErrore.AvocSuccess)
                        {
                            FSLogger.ErrorC("AvocGetHdrType failed");
                            HdrType = HdrType.None;
                            return;
                        }
                        FSLogger.ErrorC("AvocGetHdrType: %s1", s1: FSLogger.GetEnumName(hdrType));
                        switch (hdrType)
                        {
                            // Plain HDR10 and compatible HDR10 both map to the same HDR10 value.
                            case AvocHDRTypee.AvocHdrTypeHdr10:
                            case AvocHDRTypee.AvocHdrTypeCompatibleHdr10:
                                HdrType = HdrType.HDR10;
                                break;
                            case AvocHDRTypee.AvocHdrTypeHlg:
                                HdrType = HdrType.HLG;
                                break;
                            case AvocHDRTypee.AvocHdrTypeDolby:
                                HdrType = HdrType.DolbyVision;
                                break;
                            case AvocHDRTypee.AvocHdrTypeHdrPlus:
                                HdrType = HdrType.HDRPlus;
                                break;
                            default:
                                HdrType = HdrType.None;
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                        HdrType = HdrType.None;
                    }
                }
            }
        }

        /// <summary>
        /// Caches the calibration status of each picture mode, keyed by the integer mode value and
        /// holding an AvocSettingOnOffe integer. Every read and every replacement goes through
        /// calliLock.
        /// </summary>
        private static Dictionary<int, int> callibrateDic = new Dictionary<int, int>();
        private static object calliLock = new object();

        /// <summary>
        /// Update Callibrate info
        /// </summary>
        /// <param name="pictureModes">[In,Out] target picture modes</param>
        public static void UpdateCallibrate(Dictionary<int, int> pictureModes)
        {
            // The caller's dictionary holds the target modes on entry and is passed by ref, so the
            // service can write the statuses into it. On failure the cache is emptied, and every
            // mode then reads as not calibrated.
            AvocErrore avocError = Avocd.AvocGetEzcalStatusByPmodeGroup(ref pictureModes);
            if ((avocError != AvocErrore.AvocSuccess) && (avocError != AvocErrore.AvocSuccess))
            {
                FSLogger.DebugC("AvocGetEzcalStatusByPmode return false");
                lock (calliLock)
                {
                    callibrateDic.Clear();
                }
                return;
            }

            lock (calliLock)
            {
                callibrateDic.Clear();
                callibrateDic = null;
                // The cache keeps its own copy of the result, so later changes to the caller's
                // dictionary do not reach it.
                callibrateDic = new Dictionary<int, int>(pictureModes);
            }
        }

        /// <summary>
        /// Whether the callibrate is set
        /// </summary>
        /// <param name="mode">picture mode</param>
        /// <returns></returns>
        public static bool FlagCallibrate(PictureMode mode)
        {
            // Returns false when the mode is absent, including before any successful
            // UpdateCallibrate, or when its stored status equals Off. Any other stored value
            // counts as calibrated.
            lock(calliLock)
            {
                if (null == callibrateDic || !callibrateDic.ContainsKey((int)mode))
                {
                    return false;
                }
                FSLogger.DebugC("pictureMode: %s1, onOff : %s2", s1: FSLogger.GetEnumName(mode), s2: FSLogger.GetEnumName((AvocSettingOnOffe)callibrateDic[(int)mode]));
                if (callibrateDic[(int)mode] == (int)AvocSettingOnOffe.AvocSettingOnOffOff)
                    return false;
            }
            return true;
        }

        private static bool HdrSupport()
        {
            // Reports the SUPPORT_HDR_INFO config flag as read by GetConfigBool; UpdateHdrType
            // treats false as no HDR support.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SUPPORT_HDR_INFO, out bool flagSupport);
            FSLogger.DebugC("HdrSupport: %s1", s1: flagSupport ? "T" : "F");
            return flagSupport;
        }

        private static bool HdrStatus()
        {
            // Returns true only when the status query succeeds and returns On. An error code or an
            // exception returns false, which UpdateHdrType turns into HdrType None.
            using (new CheckDeadlock("HdrStatus"))
            {
                AvocSettingOnOffe value = 0;
                try
                {
                    var avocError = Avocd.AvocGetHdrStatus(out value);
                    if (avocError != AvocErrore.AvocSuccess)
                    {
                        FSLogger.ErrorC("AvocGetHdrStatus failed");
                        return false;
                    }
                    FSLogger.DebugC("AvocGetHdrStatus: %s1", s1: FSLogger.GetEnumName(value));
                    return value == AvocSettingOnOffe.AvocSettingOnOffOn;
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
