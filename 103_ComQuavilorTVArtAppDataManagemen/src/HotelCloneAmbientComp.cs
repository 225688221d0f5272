/*
 * Copies the TV's ambient-screen state into files in a folder the caller gives, and reads it back.
 * BackUp writes three files: config.json, built from two Vconf keys plus auto brightness and
 * picture settings, and two files that hold the fullscreen and rollback preference strings.
 * Restore reads the same files and pushes their values back into Vconf, the screen API and
 * preferences. strPath is joined to each file name by plain concatenation, so it must end with a
 * separator. Each step catches and logs its own errors, so one failed step does not stop the next.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal sealed class HotelCloneAmbientComp : IHotelCloneComp
    {
        // 필드 정의
        private const string FileNameSetting = "setting.json";
        private const string FileNameDB = "backup.db";
        private const string FileNameConfig = "config.json";
        private const string FileNameLatestFullscreenData = "latestfullscreen.json";
        private const string FileNameRollbackFullscreenData = "rollbackfullscreen.json";
        /// <summary>
        /// Maps each config.json key to the picture setting it is read from on backup and written
        /// to on restore. Both directions walk this same list, so an added entry is both saved and
        /// restored with no other change.
        /// </summary>
        public readonly List<KeyValuePair<string, Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting>> pictureSettingList
            = new List<KeyValuePair<string, Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting>>()
            {
                new KeyValuePair<string, Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting>
                    ("brightness", Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.Brightness),
                new KeyValuePair<string, Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting>
                    ("colortone", Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.ColorMode),
                new KeyValuePair<string, Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting>
                    ("saturation", Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.ColorTone),
                new KeyValuePair<string, Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting>
                    ("color_red", Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.ColorRed),
                new KeyValuePair<string, Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting>
                    ("color_green", Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.ColorGreen),
                 new KeyValuePair<string, Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting>
                    ("color_blue", Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.ColorBlue)
            };
        // 생성자
        internal HotelCloneAmbientComp() {}
        /// <summary>
        /// The three helpers catch and log their own exceptions, so a failure in one neither
        /// reaches this catch nor stops the later ones, and the result stays true.
        /// </summary>
        public bool BackUp(string strPath)
        {
            ArtLog.E(string.Format("strPath: {0}", strPath));

            bool result = true;
            try
            {
                BackupAmbientConfig(strPath);
                BackupLatestFullscreenData(strPath);
                BackupRollbackFullscreenData(strPath);
            }
            catch (Exception e)
            {
                ArtLog.E("exception is " + e.ToString());
                result = false;
            }

            return result;
        }
        /// <summary>
        /// Restores in the same order as BackUp. Because each step catches its own errors, a
        /// missing or bad file is logged and skipped while the other two are still restored.
        /// </summary>
        public bool Restore(string strPath)
        {
            ArtLog.E(string.Format("strPath: {0}", strPath));

            bool result = true;
            try
            {
                RestoreAmbientConfig(strPath);
                RestoreLatestFullscreenData(strPath);
                RestoreRollbackFullscreenData(strPath);
            }
            catch (Exception e)
            {
                ArtLog.E("exception is " + e.ToString());
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Writes one object, e.g. {"wallpaper":…, "shadow":…, "auto_brightness":"Y",
        /// "brightness":"…", …}, with every value stored as a string. The optional keys appear only
        /// when the matching SystemInfoUtil flag is set. On restore, a missing picture key is
        /// skipped, while a missing auto_brightness turns auto brightness off.
        /// </summary>
        private void BackupAmbientConfig(string strPath)
        {
            ArtLog.E("strPath : " + strPath);
            try
            {
                string wallpaperType = Tizen.TV.System.Vconf.GetString("db/ambientscreen/bginfo/wallpaper");
                string framType = Tizen.TV.System.Vconf.GetString("db/ambientscreen/bginfo/shadow");
                JObject obj = new JObject(
                    new JProperty("wallpaper", wallpaperType),
                    new JProperty("shadow", framType));

                /// auto brightness 값을 획득해두면 이후 작업에서 auto brightness 값이 변경가능하기 때문에 주의가 필요합니다.
                if(SystemInfoUtil.IsAutoBrightnessSupport)
                {
                    // RestoreAmbientConfig compares against "Y" exactly.
                    string strAutoBrightness = ArtScreenAPI.GetAutoBrightness() ? "Y" : "N";
                    obj.Add("auto_brightness", strAutoBrightness);
                }

                if(SystemInfoUtil.IsAmbientPictureSettingSupport)
                {
                    foreach(var item in pictureSettingList)
                    {
                        // Stored as a decimal string, which NumericUtil.TryParse turns back into
                        // an int on restore.
                        ArtScreenAPI.GetPictureSetting(item.Value, out int value);
                        obj.Add(item.Key, value.ToString());
                    }
                }

                string strJson = obj.ToString();
                ArtLog.I("json : " + strJson);
                
                // A StreamWriter given only a path creates the file or truncates it, so an older
                // config.json in the folder is replaced.
                using (StreamWriter sw = new StreamWriter(strPath + FileNameConfig))
                {
                    sw.Write(strJson);
                }

                ArtLog.E("done " + strPath + FileNameConfig);
            }
            catch(Exception e)
            {
                ArtLog.E("exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Saves the preference string verbatim, without parsing it. If the preference can't be
        /// read, nothing is written and any latestfullscreen.json from an earlier backup in the
        /// folder stays.
        /// </summary>
        private void BackupLatestFullscreenData(string strPath)
        {
            try
            {
                if(!PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtFullScreenData, out string strJson))
                {
                    ArtLog.E("Failed to get valid fullscreen info");
                    return;
                }

                ArtLog.E("json : " + strJson);
                
                using (StreamWriter sw = new StreamWriter(strPath + FileNameLatestFullscreenData))
                {
                    sw.Write(strJson);
                }
                ArtLog.E("done. " + strPath + FileNameLatestFullscreenData);
            }
            catch(Exception e)
            {
                ArtLog.E("exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Same as BackupLatestFullscreenData, for the rollback content preference and
        /// rollbackfullscreen.json.
        /// </summary>
        private void BackupRollbackFullscreenData(string strPath)
        {
            try
            {
                if(!PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtRollbackContentData, out string strJson))
                {
                    ArtLog.E("Failed to get rollback screen info");
                    return;
                }

                ArtLog.E("json : " + strJson);
                
                using (StreamWriter sw = new StreamWriter(strPath + FileNameRollbackFullscreenData))
                {
                    sw.Write(strJson);
                }
                ArtLog.E("done. " + strPath + FileNameRollbackFullscreenData);
            }
            catch(Exception e)
            {
                ArtLog.E("exception : " + e.ToString());
            }
        }

        /// <summary>
        /// The existence check sits outside the try because File.Exists returns false rather than
        /// throwing. A malformed file throws in Parse before anything is applied, while a throw
        /// partway through keeps the values already set and skips the rest. Auto brightness is
        /// always set, and an absent "auto_brightness" key compares unequal to "Y", so it turns the
        /// feature off.
        /// </summary>
        private void RestoreAmbientConfig(string strPath)
        {
            var filePath = strPath + FileNameConfig;
            ArtLog.E("filePath : " + filePath);
            if(!File.Exists(filePath))
            {
                ArtLog.E("no file. " + filePath);
                return;
            }
            
            try
            {

                var strJson = File.ReadAllText(filePath);
                ArtLog.E("json : " + strJson);
                var obj = JObject.Parse(strJson);
                
                if(obj.TryGetValue("wallpaper", out JToken wallpaperToken))
                {
                    // The backup stored these as JSON strings, so ToString gives the raw text
                    // without quotes.
                    Tizen.TV.System.Vconf.SetString("db/ambientscreen/bginfo/wallpaper", wallpaperToken.ToString());
                }

                if(obj.TryGetValue("shadow", out JToken shadowToken))
                {
                    Tizen.TV.System.Vconf.SetString("db/ambientscreen/bginfo/shadow", shadowToken.ToString());
                }

                /// restore autoBrightness
                ArtScreenAPI.SetAutoBrightness(obj["auto_brightness"]?.ToString() == "Y", false);

                // Runs without the support check that backup uses. Keys absent from the file pass
                // null to NumericUtil.TryParse, and a setting changes only when that parse
                // succeeds.
                foreach(var item in pictureSettingList)
                {
                    if(NumericUtil.TryParse(obj[item.Key]?.ToString(), out int intvalue))
                    {
                        ArtScreenAPI.SetPictureSetting(item.Value, intvalue);
                    }
                }

                ArtLog.E("done");
            }
            catch(Exception e)
            {
                ArtLog.E("exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Puts the file's raw text into the fullscreen preference without parsing it. With no
        /// file, the preference is left unchanged.
        /// </summary>
        private void RestoreLatestFullscreenData(string strPath)
        {
            try
            {
                var filePath = strPath + FileNameLatestFullscreenData;
                if(!File.Exists(filePath))
                {
                    ArtLog.E("no file. " + filePath);
                    return;
                }
                
                var strJson = File.ReadAllText(filePath);
                ArtLog.E("json : " + strJson);

                PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtFullScreenData, strJson);
                
                ArtLog.E("done");
            }
            catch(Exception e)
            {
                ArtLog.E("exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Same as RestoreLatestFullscreenData, for rollbackfullscreen.json and the rollback
        /// content preference.
        /// </summary>
        private void RestoreRollbackFullscreenData(string strPath)
        {
            try
            {
                var filePath = strPath + FileNameRollbackFullscreenData;
                if(!File.Exists(filePath))
                {
                    ArtLog.E("no file. " + filePath);
                    return;
                }
                
                var strJson = File.ReadAllText(filePath);
                ArtLog.E("json : " + strJson);

                PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtRollbackContentData, strJson);
                
                ArtLog.E("done");
            }
            catch(Exception e)
            {
                ArtLog.E("exception : " + e.ToString());
            }
        }
    }
}
