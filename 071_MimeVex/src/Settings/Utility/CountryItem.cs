/*
 * Stores a single selected country code as a JSON object in the shared data directory.
 * GetCountryCode returns that code, or a DEFAULT label built from the current country info when
 * the file is missing or holds null. WriteCountryData deletes the file when the chosen code is
 * empty or matches the current country, so that fallback applies again.
 */
using Newtonsoft.Json;
using RendaVan.Common;
using ZenlaLix.Common;
using System;
using System.IO;

namespace MimeVex.Settings.Utility
{
    class CountryItem
    {
        public CountryItem(string countryCode)
        {
            SelectedCountryCode = countryCode;
        }

        public string SelectedCountryCode { get; set; }

        public override string ToString()
        {
            return "{SelectedCountryCode:" + SelectedCountryCode + "}";
        }
    }

    public class CountryFileUtils
    {
        //to store the country configurations.
        private static readonly string FilePath = Tizen.Applications.Application.Current.DirectoryInfo.SharedData + "Country";

        public static bool GetCountryCode(out string countrycode)
        {
            // The fallback is set first so every return carries a value. For example, current info
            // "kr" gives "DEFAULT (KR)".
            countrycode = ("DEFAULT (" + VconfTool.GetCurrentCountryInfo().ToUpper() + ")");

            if (!File.Exists(FilePath))
            {
                Logger.Error("File not exist: " + FilePath + ". Return Default Country " + countrycode);
                // A missing file still returns true with the fallback. Only an exception while
                // reading or parsing returns false.
                return true;
            }

            try
            {
                string json = File.ReadAllText(FilePath);
                CountryItem country_item = JsonConvert.DeserializeObject<CountryItem>(json);
                Logger.Info(string.Format("countryItem: {0}", country_item));

                if (country_item != null)
                {
                    countrycode = country_item.SelectedCountryCode;
                    return true;
                }

                Logger.Error("Return Default Country " + countrycode);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Message: " + e.Message);
                return false;
            }
        }

        public static bool WriteCountryData(string countryCode)
        {
            // Choosing the current country, checked by prefix, removes the stored code instead of
            // saving it and returns false. For example, current "kr" with code "KR" deletes the
            // file.
            if (countryCode.IsNullOrEmpty() || countryCode.StartsWith(VconfTool.GetCurrentCountryInfo().ToUpper()))
            {
                Logger.Info("Delete file. countryCode: " + countryCode);
                DeleteFile();
                return false;
            }

            if (!File.Exists(FilePath))
            {
                return WriteToFile(new CountryItem(countryCode));
            }

            // The read and the parse are outside any try block, so a file or JSON error here
            // reaches the caller.
            string json = File.ReadAllText(FilePath);
            CountryItem country_item = JsonConvert.DeserializeObject<CountryItem>(json);
            if (country_item == null)
            {
                return WriteToFile(new CountryItem(countryCode));
            }
            else
            {
                country_item.SelectedCountryCode = countryCode;
                return WriteToFile(country_item);
            }
        }

        /// <summary>
        /// Returns true only when a file existed and was deleted.
        /// </summary>
        public static bool DeleteFile()
        {
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false after logging when serializing or writing throws, and true otherwise.
        /// </summary>
        private static bool WriteToFile(CountryItem country_item)
        {
            try
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(country_item, Formatting.Indented));
            }
            catch (Exception e)
            {
                Logger.Error("Message " + e.Message + " Trace " + e.StackTrace);
                return false;
            }
            return true;
        }
    }
}
