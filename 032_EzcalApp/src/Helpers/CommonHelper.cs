/*
 * Static utilities shared across the app, with no state between calls. They cover file renaming
 * and JSON writing, both of which log failures and return false instead of throwing.
 * Color-temperature text maps to index values through a fixed table, and through arithmetic for
 * the expert-monitor enum. The current media URI is reduced to a video tag, and raw picture-mode
 * values are classified or polled until they change. Thin invariant-culture Convert wrappers let
 * their exceptions reach the caller, except IsNumber, which turns a failed parse into false.
 */
using static EzcalApp.Configs.Enums;
using EzcalApp.Controls;
using EzcalApp.ExternalLib.AVOC;
using EzcalApp.Service.Multimedia;
using System;
using System.Globalization;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.System.Avoc.LibavocEnum;
using EzcalApp.Models;
using Tizen;
using Tizen.TV.FLUX;
using Tizen.NUI.UIComponents;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using System.IO;

namespace EzcalApp.Helpers
{
    static class CommonHelper
    {
        /// <summary>
        /// Raw picture-mode values matched by IsPcPictureMode: one single mode, a half-open expert
        /// range, and two runs of PcGamingPictureModeCount consecutive gaming modes.
        /// </summary>
        private const int PcStandardPictureMode = 65541;
        private const int ExpertPictureModeStart = 458752;
        private const int ExpertPictureModeEnd = 524288;
        private const int PcGamingPictureModeStart = 327712;
        private const int PcGamingFpsPictureModeStart = 393228;
        private const int PcGamingPictureModeCount = 5;

        /// <summary>
        /// An existing file at newPath is replaced only when oriPath exists and takes its place;
        /// otherwise it is kept.
        /// </summary>
        public static bool RenameFile(string oriPath, string newPath)
        {
            // File.Replace puts oriPath's content at newPath and removes oriPath, keeping no
            // backup because the third argument is null. File.Move handles the case with no
            // existing destination, since Replace requires one. The method returns false if
            // oriPath is missing or either call throws.
            try {
                if (File.Exists(oriPath)) {
                    if (File.Exists(newPath)) {
                        File.Replace(oriPath, newPath, null);
                    } else {
                        File.Move(oriPath, newPath);
                    }
                } else {
                    FSLogger.Error("Fail not Exists : " + oriPath);
                    return false;
                }
            } catch (Exception e) {
                FSLogger.Error(String.Format("Fail to mov {0}. err: {1}", oriPath, e));
                return false;
            }

            return true;
        }

        public static bool WriteJsonToFile(string jsonData, string path, bool deleteExistFile = true)
        {
            // A failed delete is only logged. The write below still runs, and WriteAllText
            // overwrites any file left in place.
            if (deleteExistFile) {
                try {
                    File.Delete(path);
                } catch (Exception e) {
                    FSLogger.Error(String.Format("Fail to delete {0}. err: {1}", path, e));
                }
            }

            // The write is bracketed by two Check calls on a CheckTime that is disposed when the
            // block ends. If WriteAllText throws, the error is logged and false is returned.
            using (CheckTime check = new CheckTime("WriteAllText checkTime")) {
                try {
                    check.Check();
                    File.WriteAllText(path, jsonData);
                    check.Check();
                } catch (Exception e) {
                    FSLogger.Error(String.Format("Fail to WriteJsonToFile. path: {0}, err: {1}", path, e));
                    return false;
                }
            }

            return true;
        }

        public static int ConvertColorTemptureToIndex(string value)
        {
            // Maps kelvin text to indexes: 2800 to 9000 become 0 to 14, and 9500 to 16000 become
            // 16 to 29, so no text maps to 15. Matching is on the exact string, so "6500.0", "
            // 6500" and null all return -1.
            switch (value) {
                case "2800":
                    return 0;

                case "3000":
                    return 1;

                case "3200":
                    return 2;

                case "3500":
                    return 3;

                case "4000":
                    return 4;

                case "4500":
                    return 5;

                case "5000":
                    return 6;

                case "5500":
                    return 7;

                case "6000":
                    return 8;

                case "6500":
                    return 9;

                case "7000":
                    return 10;

                case "7500":
                    return 11;

                case "8000":
                    return 12;

                case "8500":
                    return 13;

                case "9000":
                    return 14;

                case "9500":
                    return 16;

                case "10000":
                    return 17;

                case "10500":
                    return 18;

                case "11000":
                    return 19;

                case "11500":
                    return 20;

                case "12000":
                    return 21;

                case "12500":
                    return 22;

                case "13000":
                    return 23;

                case "13500":
                    return 24;

                case "14000":
                    return 25;

                case "14500":
                    return 26;

                case "15000":
                    return 27;

                case "15500":
                    return 28;

                case "16000":
                    return 29;

                default:
                    return -1;
            }
        }

        public static string ConvertColorTemptureToString(int value)
        {
            // Exact inverse of ConvertColorTemptureToIndex; 15 and any other unlisted index return
            // null.
            switch (value) {
                case 0:
                    return "2800";

                case 1:
                    return "3000";

                case 2:
                    return "3200";

                case 3:
                    return "3500";

                case 4:
                    return "4000";

                case 5:
                    return "4500";

                case 6:
                    return "5000";

                case 7:
                    return "5500";

                case 8:
                    return "6000";

                case 9:
                    return "6500";

                case 10:
                    return "7000";

                case 11:
                    return "7500";

                case 12:
                    return "8000";

                case 13:
                    return "8500";

                case 14:
                    return "9000";

                case 16:
                    return "9500";

                case 17:
                    return "10000";

                case 18:
                    return "10500";

                case 19:
                    return "11000";

                case 20:
                    return "11500";

                case 21:
                    return "12000";

                case 22:
                    return "12500";

                case 23:
                    return "13000";

                case 24:
                    return "13500";

                case 25:
                    return "14000";

                case 26:
                    return "14500";

                case 27:
                    return "15000";

                case 28:
                    return "15500";

                case 29:
                    return "16000";

                default:
                    return null;
            }
        }

        public static avoc_color_temperature_expert_monitor_e ConvertColorTemptureToIndexForExpertMonitor(string value)
        {
            avoc_color_temperature_expert_monitor_e index = avoc_color_temperature_expert_monitor_e.AVOC_COLOR_TEMPERATURE_INVALID;

            try {
                // The index is (kelvin - 4000) / 500 with integer division, so "6500" and "6700"
                // both give 5. The enum cast does no range check: "3000" gives -2, and null parses
                // to 0 and gives -8. Text that fails to parse is logged and returns
                // AVOC_COLOR_TEMPERATURE_INVALID.
                index = (avoc_color_temperature_expert_monitor_e)((ToInt32(value) - 4000) / 500);
            } catch (Exception e) {
                FSLogger.Error("Fail to ConvertColorTemptureToIndexForExpertMonitor. value: " + value + ". err: " + e.Message);
                return index;
            }

            FSLogger.Error(string.Format("ConvertColorTemptureToIndexForExpertMonitor. {0} -> {1}", value, index));

            return index;
        }

        public static string ConvertColorTemptureToStringForExpertMonitor(avoc_color_temperature_expert_monitor_e value)
        {
            string convertValue = "6500";

            try {
                // Inverse mapping of 4000 + index * 500, so index 5 gives "6500". The "6500"
                // default survives only if formatting throws.
                convertValue = (4000 + (int)value*500).ToString(CultureInfo.InvariantCulture);
            } catch (Exception e) {
                FSLogger.Error(string.Format("Fail to ConvertColorTemptureToStringForExpertMonitor. value: {0}. err: {1}",value, e.Message));
            }

            FSLogger.Error(string.Format("ConvertColorTemptureToIndexForExpertMonitor. {0} -> {1}", value, convertValue));

            return convertValue;
        }

        public static string GetCurVideoTag()
        {
            // The tag comes from case-sensitive substring tests on the current media URI. A null
            // URI returns null, and a URI that matches nothing returns "ETC".
            string uri = Singleton<MultimediaManager>.GetInstance().GetCurrentUri();

            FSLogger.Error("uri: " + uri);

            if (uri == null) {
                return null;
            }

            // White is tested first, so a URI containing both "white" and a color name is tagged
            // as white. Within white, "hdr" anywhere in the URI selects HDR: "white_hdr" gives
            // "WHITE HDR".
            if (uri.Contains("white")) {
                if (uri.Contains("hdr")) return "WHITE HDR";
                else return "WHITE SDR";
            }

            // Each color name must be followed by 100, so "red50" falls through to "ETC".
            if (uri.Contains("red100")) {
                return "RED";
            } else if (uri.Contains("green100")) {
                return "GREEN";
            } else if (uri.Contains("blue100")) {
                return "BLUE";
            } else if (uri.Contains("cyan100")) {
                return "CYAN";
            } else if (uri.Contains("magenta100")) {
                return "MAGENTA";
            } else if (uri.Contains("yellow100")) {
                return "YELLOW";
            }

            return "ETC";
        }

        public static bool IsPcPictureMode(AvocPictureModee picMode)
        {
            int mode = (int)picMode;

            // Compares the enum's underlying integer against the constants: the PC standard value,
            // the expert range, and two five-value gaming runs. Example: 327714 lies in 327712 to
            // 327716 and returns true.
            if (mode == PcStandardPictureMode) {
                return true;
            }

            if (mode >= ExpertPictureModeStart && mode < ExpertPictureModeEnd) {
                return true;
            }

            if ((mode >= PcGamingPictureModeStart && mode < PcGamingPictureModeStart + PcGamingPictureModeCount) ||
                (mode >= PcGamingFpsPictureModeStart && mode < PcGamingFpsPictureModeStart + PcGamingPictureModeCount)) {
                return true;
            }

            return false;
        }

        public static double[] RgbToArray(RGB rgb)
        {
            return new double[] { rgb.R, rgb.G, rgb.B };
        }

        /// <summary>
        /// Reads elements 0 to 2 as R, G and B. A shorter array throws IndexOutOfRangeException,
        /// and extra elements are ignored; ArrayToXYY reads x, y and Y the same way.
        /// </summary>
        public static RGB ArrayToRgb(double[] rgb)
        {
            return new RGB(rgb[0], rgb[1], rgb[2]);
        }

        public static double[] XYYToArray(XYY xyY)
        {
            return new double[] { xyY.x, xyY.y, xyY.Y };
        }

        public static XYY ArrayToXYY(double[] xyY)
        {
            return new XYY(xyY[0], xyY[1], xyY[2]);
        }

        /// <summary>
        /// Truncates toward zero to num decimal places instead of rounding: 1.23456 gives 1.2345
        /// and -1.23456 gives -1.2345. Used here to shorten logged values.
        /// </summary>
        public static double Pad(double input, int num = 4)
        {
            double padding = Math.Pow(10, num);

            return Math.Truncate((input * padding)) / padding;
        }

        /// <summary>
        /// Convert.ToInt32 rounds halves to the even neighbor, so 2.5 gives 2 and 3.5 gives 4.
        /// Values outside the int range throw OverflowException.
        /// </summary>
        public static int DoubleToInt32(double input)
        {
            return System.Convert.ToInt32(input, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses as a 16-bit value before widening to int, so text outside -32768 to 32767 throws
        /// OverflowException.
        /// </summary>
        public static int ToInt16(this string input)
        {
            return Convert.ToInt16(input, CultureInfo.InvariantCulture);
        }

        public static int ToInt16(byte input)
        {
            return Convert.ToInt16(input, CultureInfo.InvariantCulture);
        }

        public static int ToInt32(this string input)
        {
            return Convert.ToInt32(input, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the UTF-16 code of the character, not its digit value: '5' gives 53.
        /// </summary>
        public static int ToInt32(char input)
        {
            return Convert.ToInt32(input, CultureInfo.InvariantCulture);
        }

        public static int ToInt32(byte input)
        {
            return Convert.ToInt32(input, CultureInfo.InvariantCulture);
        }

        public static long ToInt64(string input)
        {
            return Convert.ToInt64(input, CultureInfo.InvariantCulture);
        }

        public static double ToDouble(this string input)
        {
            return Convert.ToDouble(input, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// True when the text parses as a 64-bit integer with invariant culture. "1.5", "abc" and
        /// values past the long range give false. A null string converts to 0, so it gives true.
        /// </summary>
        public static bool IsNumber(string input)
        {
            try {
                Convert.ToInt64(input, CultureInfo.InvariantCulture);
            } catch {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Polls the current picture mode up to 30 times, sleeping 100 ms after each miss, so it
        /// blocks the calling thread for about 3 seconds at most. The first check is immediate. On
        /// timeout, the last mode read is logged next to the expected one and false is returned.
        /// </summary>
        public static bool WaitUntilPictureModeChanged(AvocPictureModee pictureMode)
        {
            AvocPictureModee curPictureMode = 0;
            int retry = 0;
            PictureQulityControl pqc = new PictureQulityControl();

            while (retry < 30) {
                retry++;
                curPictureMode = pqc.GetPictureMode();

                if (curPictureMode == pictureMode) {
                    FSLogger.Error("pictureMode is changed to " + ConvertHelper.GetPictureModeString(pictureMode) + ".");
                    return true;
                }

                Thread.Sleep(100);
            }

            FSLogger.Error("timout!!! Fail to change pictureMode.");
            FSLogger.Error("curPictureMode: " + ConvertHelper.GetPictureModeString(curPictureMode) + ", pictureMode: " + ConvertHelper.GetPictureModeString(pictureMode));
            return false;
        }

    }
}
