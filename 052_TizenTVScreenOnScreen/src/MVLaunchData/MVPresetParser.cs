/*
 * Loads preset layout data from a cached JSON file or from a JSON string and converts it into
 * MVPresetLayoutData. Calls flow from preset type to file path, then to raw text, then to a parsed
 * server response, which MVDataConverter turns into layout data. The item-data methods run the
 * same chain and return only MVPresetLayoutItems. Read and parse failures are logged and rethrown,
 * and a response whose stat is not OK also becomes an exception, so callers must catch rather than
 * inspect a result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    public class MVPresetParser
    {
        private const string PRESET_DATA_PATH = "/home/owner/apps_rw/com.quavilor.tv.csfs/shared/trusted/data/mvdata/";

        private const string PRESET_CACHE_FILE_NAME = "mvpresetcache";
        private const string WORKOUT_PRESET_FILE_NAME = "mvpresetlayoutcache_WORKOUT";
        private const string SPORTS_PRESET_FILE_NAME = "mvpresetlayoutcache_SPORTS";


        public static MVPresetLayoutData PresetLayoutDataFromType(PresetType type)
        {
             FSLogger.Error($"PresetLayoutDataFromType {type}");
            String fileName = string.Empty;
            // Only SPORTS and HOMEWORKOUT map to files. Any other type leaves fileName empty, so
            // File.OpenText throws and ReadDataFile logs and rethrows the error.
            switch (type)
            {
                case PresetType.SPORTS:
                    fileName = PRESET_DATA_PATH + SPORTS_PRESET_FILE_NAME;
                    break;

                case PresetType.HOMEWORKOUT:
                    fileName = PRESET_DATA_PATH + WORKOUT_PRESET_FILE_NAME;
                    break;

                default:
                    break;
            }
            return PresetLayoutDataFromFile(fileName);
        }

        public static MVPresetLayoutData PresetLayoutDataFromFile(string path)
        {
            FSLogger.Error("PresetLayoutDataFromFile " + path);
            return PresetLayoutDataFromData(ReadDataFile(path));
        }

        public static MVPresetLayoutData PresetLayoutDataFromData(string data)
        {
            FSLogger.Error("PresetLayoutDataFromData " + data);
            return MVDataConverter.FromMVPresetServerResponse.ToPresetLayoutData(Parse(data));
        }

        public static List<MVPresetLayoutItemData> PresetLayoutItemDataFromType(PresetType type)
        {
             FSLogger.Error($"PresetLayoutItemDataFromType {type}");
            return PresetLayoutDataFromType(type).MVPresetLayoutItems;
        }

        public static List<MVPresetLayoutItemData> PresetLayoutItemDataFromFile(string path)
        {
            FSLogger.Error("PresetLayoutItemDataFromFile " + path);
            return PresetLayoutDataFromFile(path).MVPresetLayoutItems;
        }

        public static List<MVPresetLayoutItemData> PresetLayoutItemDataFromString(string data)
        {
             FSLogger.Error("PresetLayoutItemDataFromString");
            return PresetLayoutDataFromData(data).MVPresetLayoutItems;
        }

        private static String ReadDataFile(string path)
        {
            try
            {
                // The using block closes the file even when ReadToEnd throws. A missing file or a
                // bad path surfaces as the caught exception.
                using (StreamReader reader = File.OpenText(path))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("ReadDataFile Exception : " + e.Message);
                throw e;
            }
        }

        private static MVPresetServerResponse Parse(String data)
        {
            try
            {
                RSP rSP = JsonConvert.DeserializeObject<RSP>(data);
                if (rSP != null)
                    FSLogger.Error("DeserializeObject : " + rSP.rsp.stat + " : " +rSP.rsp.title + " : " + rSP.rsp.guide);

                RSP rsp = JsonConvert.DeserializeObject<RSP>(data);
                // stat is upper-cased before the comparison, so "ok" or "Ok" is accepted too. A
                // null result or any other stat goes to the else branch.
                if (rsp != null && rsp.rsp.stat.ToUpperInvariant() == "OK")
                {
                    return rsp.rsp;
                }
                else
                {
                    FSLogger.Error("Parse Exception");
                    // Caught by the enclosing catch, which logs it a second time and rethrows it
                    // to the caller.
                    throw new Exception();
                }

            }
            catch (Exception e)
            {
                FSLogger.Error("Parse Exception : "+e.Message);
                throw e;
            }



        }
    }
}
