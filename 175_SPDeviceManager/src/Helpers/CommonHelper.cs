/*
 * Holds small static helpers: file moves and JSON writes that report failure as false after
 * logging rather than throwing, plus invariant-culture numeric conversions. The file helpers catch
 * their own exceptions, while the conversion helpers let Convert's exceptions reach the caller.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace SPDeviceManager.Helpers
{
    class CommonHelper
    {
        /// <summary>
        /// Replaces newPath with oriPath; an existing target is replaced in one step because File.Move fails when
        /// the destination exists. Returns false when the source is missing or any step throws.
        /// </summary>
        public static bool RenameFile(string oriPath, string newPath)
        {
            try
            {
                // The old target is kept unless the source actually takes its place.
                if (File.Exists(oriPath))
                {
                    // File.Replace with a null backup name keeps no copy of the old target and
                    // removes the source.
                    if (File.Exists(newPath))
                    {
                        File.Replace(oriPath, newPath, null);
                    }
                    else
                    {
                        File.Move(oriPath, newPath);
                    }
                }
                else
                {
                    FSLogger.Error("Fail not Exists : " + oriPath);
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Fail to mov {0}. err: {1}", oriPath, e));
                return false;
            }

            return true;
        }

        public static bool WriteJsonToFile(string jsonData, string path, bool deleteExistFile = true)
        {
            // A failed delete is only logged; the write still runs, and WriteAllText overwrites an
            // existing file anyway.
            if (deleteExistFile)
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("Fail to delete {0}. err: {1}", path, e));
                }
            }

            using (var ct = new CheckTime("WriteAllText checkTime"))
            {
                try
                {
                    // The Check calls bracket only the write, inside the CheckTime scope.
                    ct.Check();
                    File.WriteAllText(path, jsonData);
                    ct.Check();
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("Fail to WriteJsonToFile. path: {0}, err: {1}", path, e));
                    return false;
                }
            }                
            return true;
        }

        /// <summary>
        /// Truncates toward zero to num decimals rather than rounding: 3.14159 with num 4 gives p =
        /// 10000, 31415.9 truncated to 31415, then 3.1415; -3.14159 gives -3.1415.
        /// </summary>
        public static double Pad(double input, int num = 4)
        {
            double p = Math.Pow(10, num);
            return Math.Truncate(input * p) / p;
        }

        /// <summary>
        /// Rounds to nearest with ties to even (2.5 gives 2, 3.5 gives 4) and throws
        /// OverflowException outside the int range.
        /// </summary>
        public static int DoubleToInt32(double input)
        {
            return Convert.ToInt32(input, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses as a 16-bit value, so text outside -32768..32767 throws OverflowException even
        /// though the result is widened to int.
        /// </summary>
        public static int ToInt16(string input)
        {
            return Convert.ToInt16(input, CultureInfo.InvariantCulture);
        }

        public static int ToInt32(string input)
        {
            // A null string returns 0; non-numeric text throws FormatException.
            return Convert.ToInt32(input, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the character's UTF-16 code, not its digit value: '7' gives 55.
        /// </summary>
        public static int ToInt32(char input)
        {
            return Convert.ToInt32(input, CultureInfo.InvariantCulture);
        }

        public static long ToInt64(string input)
        {
            return Convert.ToInt64(input, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Invariant culture treats '.' as the decimal point and ',' as a group separator, so "1,5"
        /// parses as 15.
        /// </summary>
        public static double ToDouble(string input)
        {
            return Convert.ToDouble(input, CultureInfo.InvariantCulture);
        }
    }
}
