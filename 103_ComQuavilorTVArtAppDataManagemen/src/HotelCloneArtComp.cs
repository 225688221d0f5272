/*
 * Saves the TV's art-mode state into files in a folder the caller gives, and restores it: a
 * setting.json with screen and sensor values, a zip of the photo directory, and a copy of the
 * fullscreen image. BackUp and Restore each run their three steps in a fixed order, and strPath is
 * joined to each file name by concatenation, so it needs a trailing separator. Unlike the ambient
 * component, these steps do not catch errors, so the first exception skips the remaining steps and
 * makes the call return false.
 */
using System;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// 각 설정 component json 저장 구조체
    /// </summary>
    public struct SettingInfo
    {
        /// <summary>
        /// BackUpSetting always writes 0 here, and RestoreSetting does not read it.
        /// </summary>
        public int Brightness { get; set;}
        public int Colortone { get; set;}
        public int MotionSensitivity { get; set;}
        public int BrightnessSensor { get; set;}
        /// <summary>
        /// The motion sensor enum value is stored cast to int and passed back as an int on restore.
        /// </summary>
        public int MotionSensor { get; set; }
    }
    internal sealed class HotelCloneArtComp : IHotelCloneComp {

        // 필드 정의
        private const string FileNameSetting = "setting.json";
        private const string FileNameDB = "backup.db";
        private const string FileNameFullscreenImg = "fullscreen.jpg";
        private const string FileNamePhoto = "myphoto.zip";
        // 생성자
        internal HotelCloneArtComp() {}
        /// <summary>
        /// A throw in BackUpSetting skips the photo and image steps, but files already written stay
        /// in the folder.
        /// </summary>
        public bool BackUp(string strPath) 
        {
            ArtLog.E(string.Format("strPath: {0}", strPath));

            bool result = true;
            try
            {
                BackUpSetting(strPath);
                BackUpPhoto(strPath);
                BackupFullscreenImg(strPath);
            }
            catch (Exception e)
            {
                ArtLog.E("exception is " + e.ToString());
                result = false;
            }
            return result;
        }
        public bool Restore(string strPath) 
        {
            ArtLog.E(string.Format("strPath: {0}", strPath));

            bool result = true;
            try
            {
                RestoreSetting(strPath);
                RestorePhoto(strPath);
                RestoreFullscreenImg(strPath);
            }
            catch (Exception e)
            {
                ArtLog.E("exception is " + e.ToString());
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Overwrites any earlier copy in the folder. When there is no current image, nothing is
        /// written and an older fullscreen.jpg there remains.
        /// </summary>
        private void BackupFullscreenImg(string strPath)
        {
            string curFile = Config.Path.Fullscreen;
            string changePath = strPath + FileNameFullscreenImg;
            if(!File.Exists(curFile))
            {
                ArtLog.E("no fullscreen " + curFile);
                return;
            }
            File.Copy(curFile, changePath, true);
            ArtLog.E("done " + curFile + " -> " + changePath);
        }

        private void BackUpPhoto(string strPath)
        {
            string changeDir = Config.Path.MyPhotoDirectory;
            if(!Directory.Exists(changeDir))
            {
                ArtLog.E("no my photo " + changeDir);
                return;
            }
            // Any zip left from an earlier backup in the same folder is replaced.
            File.Delete(strPath + FileNamePhoto);
            // CreateFromDirectory throws if the archive already exists, which is why the delete
            // must come first.
            ZipFile.CreateFromDirectory(changeDir, strPath + FileNamePhoto);
            ArtLog.E("done " + changeDir + " -> " + strPath + FileNamePhoto);
        }
        
        /// <summary>
        /// Json.NET names the properties after SettingInfo, giving e.g.
        /// {"Brightness":0,"Colortone":…,"MotionSensitivity":…,"BrightnessSensor":…,"MotionSensor":…}.
        /// </summary>
        private void BackUpSetting(string strPath)
        {
            ArtScreenAPI.GetPictureSetting(Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.ColorMode, out int colortone);
            SensorUtil.GetMotionSensitivityValue(out int motionSensitivity);
            ArtScreenAPI.GetBrightnessSensorSettingValue(out int brightnessSensor);
            ScreenManagerMotionSensorSettingValue motionSensor = default(ScreenManagerMotionSensorSettingValue);
            ArtScreenAPI.GetMotionSensorSettingValue(ref motionSensor);

            SettingInfo settingInfo = new SettingInfo { Brightness = 0, Colortone = colortone, BrightnessSensor = brightnessSensor, 
                MotionSensor = (int)motionSensor, MotionSensitivity = motionSensitivity };
            var strJson = JsonConvert.SerializeObject(settingInfo);
            ArtLog.E("json:"+strJson);
            using (StreamWriter sw = new StreamWriter(strPath+FileNameSetting)) 
            {
                sw.Write(strJson);
            }
            ArtLog.E("done " + strPath + FileNameSetting);
        }

        /// <summary>
        /// File.Copy does not create folders, so DownloadContentPrePath is created first if
        /// missing, and the copy then overwrites the current image.
        /// </summary>
        private void RestoreFullscreenImg(string strPath)
        {
            var filePath = strPath + FileNameFullscreenImg;
            string backUpFile = Config.Path.Fullscreen;
            if(!File.Exists(filePath))
            {
                ArtLog.E("no file " + filePath);
                return;
            }
            if(!Directory.Exists(Config.Path.DownloadContentPrePath))
            {
                Directory.CreateDirectory(Config.Path.DownloadContentPrePath);
            }
            File.Copy(filePath, backUpFile, true);
            ArtLog.E("done " + filePath + " -> " + backUpFile);
        }

        /// <summary>
        /// Extraction only adds or overwrites files, so photos in the folder that are not in the
        /// zip are kept.
        /// </summary>
        private void RestorePhoto(string strPath)
        {
            var filePath = strPath + FileNamePhoto;
            var backUpDir = Config.Path.MyPhotoDirectory;
            if(!File.Exists(filePath))
            {
                ArtLog.E("no file " + filePath);
                return;
            }
            if(!Directory.Exists(backUpDir))
            {
                Directory.CreateDirectory(backUpDir);
            }
            // Files that already exist in the photo folder are overwritten.
            ZipFile.ExtractToDirectory(filePath, backUpDir, true);
            ArtLog.E("done " + filePath + " -> " + backUpDir);
        }

        /// <summary>
        /// Properties absent from setting.json deserialize to 0, since SettingInfo holds plain
        /// ints. Each KPI AccessDevice assignment sits directly before the setter it is paired
        /// with.
        /// </summary>
        private void RestoreSetting(string strPath)
        {
            var filePath = strPath + FileNameSetting;
            if(!File.Exists(filePath))
            {
                ArtLog.E("no file " + filePath);
                return;
            }
            var strJson = File.ReadAllText(strPath+FileNameSetting);
            ArtLog.E("json " + strJson);
            var settingInfo = JsonConvert.DeserializeObject<SettingInfo>(strJson);

            KPILog.Instance.EV021_SETTING_BRIGHT_COLOR.AccessDevice = KPILogUtil.AccessDeviceTypes.Remote;
            ArtScreenAPI.SetPictureSetting(Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.ColorMode, settingInfo.Colortone);
            KPILog.Instance.EV023_SETTING_MOTIONDETECT.AccessDevice = KPILogUtil.AccessDeviceTypes.Remote;
            SensorUtil.SetMotionSensitivityValue(settingInfo.MotionSensitivity);
            KPILog.Instance.EV024_SETTING_NIGHTMODE.AccessDevice = KPILogUtil.AccessDeviceTypes.Remote;
            ArtScreenAPI.SetBrightnessSensorSettingValue(settingInfo.BrightnessSensor);
            KPILog.Instance.EV022_SETTING_SLEEPAFTER.AccessDevice = KPILogUtil.AccessDeviceTypes.Remote;
            ArtScreenAPI.SetMotionSensorSettingValue(settingInfo.MotionSensor);
            ArtLog.E("done");
        }
    }
}
