/*
 * A static helper class for the camera launcher that answers device questions from feature
 * configuration keys read through system_info. It also builds localized title, subtitle and
 * device-name strings from those answers, decides whether a camera is supported, launches its own
 * app, and disposes NUI views. Each config read is wrapped so that a failure logs and falls back
 * to a default. A few answers are cached in static fields that use -1 or an empty string as the
 * "not read yet" marker. Supported USB cameras are found by matching the USB product name to the
 * camera name, then the vendor and product ids to a JSON list loaded from one of two files.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tizen;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Device.Terms;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using Tizen.TV.Multimedia.Aifw.Api;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using Tizen.TV.System.Information;
using Tizen.TV.System.Manager;

namespace com.quavilor.tv.CameraLauncher
{
    public class Utils
    {
        /// <summary>
        /// Cached wall version; -1 means not read yet. If the read throws, the field stays -1, so
        /// the next call retries the read.
        /// </summary>
        private static int sWallVersion = -1;

        /// <summary>
        /// Cached AI coaching answer: -1 unknown, 1 supported, 0 unsupported or the check failed.
        /// Once it is 0 or 1, it is never re-queried.
        /// </summary>
        private static int sAICocahing = -1;
        /// <summary>
        /// Cached region string. While it is empty, whether because it was never read, the read
        /// failed or the read returned empty, IsChinaTV reads it again.
        /// </summary>
        private static string sLocalset = "";
        /// <summary>
        /// Cached chipset string with the same empty-means-retry rule as sLocalset.
        /// </summary>
        private static string sIsKantSU2E = "";

        private static object dicSettingsInfoLock = new object();
        /// <summary>
        /// Shared, mutable orientation for the whole process; it starts as Horizontal.
        /// </summary>
        public static TvOrientation orientation = TvOrientation.Horizontal;

        /// <summary>
        /// Not cached: each access calls IsMultiviewSupport, which reads the config key again.
        /// </summary>
        public static bool sIsMultiviewSupport
        {
            get { return IsMultiviewSupport(); }
        }

        public enum TvOrientation
        {
            Horizontal,
            Vertical
        }
    
        /// <summary>
        /// Takes the locale value and keeps only the part before the first '.', so "en_US.UTF-8"
        /// becomes "en_US" and a value with no dot is returned whole. The status result of
        /// GetValueString is ignored; only a null value maps to "".
        /// </summary>
        public static string GetLanguageCode()
        {
            SystemSettings.GetValueString(SystemSettingsKey.LocaleCountry,out string language);
            Log.Info("CameraLauncher", "language:"+language);
            if( language == null)
            {
                return "";
            } else {
                return (string)language.Split(".").GetValue(0);
            }
        }

        /// <summary>
        /// Returns true only for wall version 2. A failed read leaves sWallVersion at -1, so the
        /// answer is false.
        /// </summary>
        public static bool IsMicroLED()
        {
            Log.Info("CameraLauncher", "IsMicroLED");
            try
            {
                if(-1 == sWallVersion)
                {
                    sWallVersion = system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
                }
                Log.Info("CameraLauncher", "sWallVersion = " + sWallVersion);
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher", e.Message);
            }

            if(2 == sWallVersion)
            {
                return true;
            }
            else{
                return false;
            }
        }

        public static bool IsSmartMonitor()
        {
            Log. Info("CameraLauncher", "IsSmartMonitor");
            bool isSmartMonitor = false;
            try
            {
                // Same pattern as the other feature checks: the result defaults to false, and any
                // exception from the config read keeps that default.
                isSmartMonitor = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher", e.Message);
            }

            Log.Info("CameraLauncher","IsSmartMonitor = " + isSmartMonitor);
            
            return isSmartMonitor;
        }

        public static bool IsTunerlessTV()
        {
            Log. Info("CameraLauncher", "IsTunerlessTV");
            bool isTunerless = false;
            try
            {
                isTunerless = system_info.GetCustomBoolean("com.quavilor/featureconf/broadcast.removable_rf_tuner_support");
            }
                catch (Exception e)
            {
                Log.Error("CameraLauncher", e.Message);
            }

            Log.Info("CameraLauncher","IsTunerlessTV = " + isTunerless);

            return isTunerless;
        }

        /// <summary>
        /// Returns false both when the file is absent and when the check throws, for example on an
        /// invalid path. A false result therefore does not prove the file is missing.
        /// </summary>
        public static bool IsExistFile(String path,string fileName)
        {
            try
            {
                string filepath = System.IO.Path.Combine(path, fileName);
                Log.Info("CameraLauncher", "check path : " + filepath);
                if (File.Exists(filepath))
                {
                    Log.Error("CameraLauncher", "File Exist : " + filepath);
                    return true;
                }
                else
                {
                    Log.Error("CameraLauncher", "File Not Exist : " + filepath);
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.Error("CameraLauncher", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true only when this call created the file. It returns false when the file
        /// already exists or creation throws, so callers can't tell those two cases apart.
        /// </summary>
        public static bool CreateFile(String path,string fileName)
        {
            try
            {
                if (!IsExistFile(path,fileName))
                {
                    string filepath = System.IO.Path.Combine(path, fileName);
                    // The using block disposes the returned FileStream at once, leaving an empty
                    // file with no open handle.
                    using(File.Create(filepath))
                    {
                        Log.Error("CameraLauncher", "Success to Create File! Path: " + filepath);
                    }
                
                    return true;
                }
                else
                {
                    Log.Error("CameraLauncher",  fileName + " is already created");
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.Error("CameraLauncher", e.ToString());
                return false;
            }
        }

        public static bool IsSmartGameMonitor()
        {
            Log. Info("CameraLauncher", "IsSmartGameMonitor");
            bool isSmartGameMonitor = false;
            try
            {
                isSmartGameMonitor = system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor");
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher",e.Message);
            }

            Log.Info("CameraLauncher","isSmartGameMonitor = " + isSmartGameMonitor);
            
            return isSmartGameMonitor;
        }

        public static bool IsFrameTV()
        {
            Log. Info("CameraLauncher", "IsFrameTV");
            bool isFrameTV = false;
            try
            {
                isFrameTV = system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher",e.Message);
            }

            Log.Info("CameraLauncher","isFrameTV = " + isFrameTV);
            
            return isFrameTV;
        }

        /// <summary>
        /// The chipset value is compared with exact, case-sensitive equality. A failed read leaves
        /// the cache empty, returns false, and retries on the next call.
        /// </summary>
        public static bool IsKantSU2E()
        {
            Log. Info("CameraLauncher", "IsKantSU2E");
            if(string.IsNullOrEmpty(sIsKantSU2E))
            {
                try
                {
                    sIsKantSU2E = system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
                }
                catch(Exception e)
                {
                    Log.Error("CameraLauncher",e.Message);
                }
            }

            Log.Info("CameraLauncher","IsKantSU2E = " + sIsKantSU2E);
             
            return sIsKantSU2E == "KANTSU2E";
        }

        public static bool IsMultiviewSupport()
        {
            Log.Info("CameraLauncher", "IsMultiviewSupport");
            bool isMultiviewSupport = false;
            try
            {
                isMultiviewSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/multiview.support");
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher",e.Message);
            }

            Log.Info("CameraLauncher","isMultiviewSupport = " + isMultiviewSupport);
            
            return isMultiviewSupport;
        }

        /// <summary>
        /// Any product type other than 4 gives TV. Type 4 reads the sub type: "SBOX" gives SBOX and
        /// anything else, such as "BAR", gives LFD. A failure reading the main type gives TV. The
        /// type is read on every call.
        /// </summary>
        public static ProductType GetProductType()
        {
            ProductType productType = ProductType.TV;
            int type= 0;
            string subType = string.Empty;
            
            try
            {
                type = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                // If product type is 4(LFD),then check the LFD sub type to check the device is Sbox or normal LFD
                if(type == 4)
                {
                    try
                    {
                        subType = system_info.GetCustomString("com.quavilor/featureconf/lfd_sbb_type");
                        if(subType == "SBOX")
                        {
                            productType = ProductType.SBOX;
                        }
                        else
                        {
                            productType = ProductType.LFD;
                        }
                    }
                    catch(Exception)
                    {
                        //Only pure LFD without subtype. if product is SB it must have a subtype that tell the type is "BOX" or "BAR"
                        productType = ProductType.LFD;
                    }
                }
            }
            catch(Exception)
            {
                productType =ProductType.TV;
            }
            // Logs the result, the raw type and the sub type, such as "[LFD|4|BAR]"; the sub type
            // is empty when it was never read.
            Log.Error("CameraLauncher", string.Format("Product : [{0}|{1}|{2}]",productType,type,subType));
            return productType;
        }

        /// <summary>
        /// Returns "" if the read throws; GetDeviceName then matches no case and yields "".
        /// </summary>
        public static string GetFMSDeviceSID()
        {
            Log. Info("CameraLauncher", "GetFMSDeviceSID");
            String ret = "";
            try
            {
                ret= system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher",e.Message);
            }

            Log.Info("CameraLauncher","GetFMSDeviceSID = " + ret);
            
            return ret;
        }

        /// <summary>
        /// The branch order sets priority. Micro LED wins first, then the game monitor check runs
        /// before the smart monitor check, so a device flagged as both gets the game monitor text.
        /// Non-TV product types return "".
        /// </summary>
        public static string GetNoCameraTitleByTVName()
        {
            if(ProductType.TV == GetProductType())
            {
                if(IsMicroLED())
                {
                    return CameraLauncherTextResource.res.Resources.REP_DEVICE_MICRO_LED_SID_CE_MIX_CBNOV_ENJOY_NEW_EXP_ON_DEVICE_MSG;
                }
                else if(IsSmartGameMonitor())
                {
                    return CameraLauncherTextResource.res.Resources.REP_DEVICE_ODYSSEY_ARK_SID_CE_MIX_CBNOV_ENJOY_NEW_EXP_ON_DEVICE_MSG;
                }
                else if(IsSmartMonitor())
                {
                    return CameraLauncherTextResource.res.Resources.REP_DEVICE_SMART_MONITOR_SID_CE_MIX_CBNOV_ENJOY_NEW_EXP_ON_DEVICE_MSG;
                }
                else if(IsTunerlessTV())
                {
                    return CameraLauncherTextResource.res.Resources.REP_DEVICE_SCREEN_SID_CE_MIX_CBNOV_ENJOY_NEW_EXP_ON_DEVICE_MSG;
                }
                else
                {
                    return CameraLauncherTextResource.res.Resources.REP_DEVICE_TV_SID_CE_MIX_CBNOV_ENJOY_NEW_EXP_ON_DEVICE_MSG;
                }
            }
            else
            {
                Log.Error("CameraLauncher", "Not TV type, return");
            }
            return "";
        }

        /// <summary>
        /// Chooses the USB camera text when mobile support is off. Because IsMobileSupport defaults
        /// to true when its read fails, a failed read picks the mobile guide text.
        /// </summary>
        public static string GetNoCameraSubTitleByTVName()
        {
            if(ProductType.TV == GetProductType())
            {
                if(!IsMobileSupport())
                {
                    return CameraLauncherTextResource.res.Resources.TV_SID_CONNECTION_CBOCT_USB_CAMERA_ENJOY_VIDEO_CALLS_CAMEREA_SUPPROTED;
                }
                else
                {
                    // The format string is filled twice with the same name from
                    // GetSmartThingsName.
                    return string.Format(CameraLauncherTextResource.res.Resources.TV_SID_CE_CCAUG_CHECH_MOBILE_NOTI_SEE_GUIDE,GetSmartThingsName(),GetSmartThingsName());
                }
            }
            else
            {
                Log.Error("CameraLauncher", "Not TV type, return");
            }
            return "";
        }

        /// <summary>
        /// Maps the device SID string to a localized name. There is no default case, so an unknown
        /// SID or "" gives "". "NOT_READY" falls back to the feature checks, and a non-TV product
        /// type in that branch also gives "".
        /// </summary>
        public static string GetDeviceName()
        {
            String FmsDeviceType = GetFMSDeviceSID();
            String deviceName = "";
            switch (FmsDeviceType)
            {
                case "NOT_READY":
                    if (ProductType.TV == GetProductType())
                    {
                        if (IsMicroLED())
                        {
                            // In the NOT_READY fallback a micro LED device gets the generic TV
                            // name, not REP_DEVICE_MICRO_LED.
                            deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_TV;
                        }
                        else if (IsSmartMonitor())
                        {
                            deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_SMART_MONITOR;
                        }
                        else if (IsFrameTV())
                        {
                            deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_THE_FRAME;
                        }
                        else
                        {
                            deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_TV;
                        }
                    }
                    else
                    {
                        Log.Error("CameraLauncher", "Not TV type, return");
                    }
                    break;
                case "REP.DEVICE.TV":
                    deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_TV;
                    break;
                case "REP.DEVICE.PROJECTOR":
                    deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_PROJECTOR;
                    break;
                case "REP.DEVICE.MICRO.LED":
                    deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_MICRO_LED;
                    break;
                case "REP.DEVICE.SMART.MONITOR":
                    deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_SMART_MONITOR;
                    break;
                case "REP.DEVICE.ODYSSEY.ARK":
                    deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_ODYSSEY_ARK;
                    break;
                case "REP.DEVICE.MONITOR":
                    deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_MONITOR;
                    break;
                case "REP.DEVICE.THE.FRAME":
                    deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_THE_FRAME;
                    break;
                case "REP.DEVICE.QUAVILOR.THE.WALL":
                    deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_QUAVILOR_THE_WALL;
                    break;
                case "REP.DEVICE.THE.WALL":
                    deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_THE_WALL;
                    break;
                 case "REP.DEVICE.SCREEN":
                    deviceName = CameraLauncherTextResource.res.Resources.REP_DEVICE_SCREEN;
                    break;
            }
            Log.Info("CameraLauncher", "GetDeviceName = "+ deviceName);
            return deviceName;
        }

        /// <summary>
        /// Reloads the supported list from disk on every call. A null list gives false, and the
        /// first entry whose vendor and product ids both match gives true.
        /// </summary>
        public static bool IsSupportedUsbCam(UsbDeviceData usbDevice)
        {
            Log.Info("CameraLauncher", string.Format("IsSupportedUsbCam() - usbDevice vendor id : {0}, product id : {1}", usbDevice.GetVendorId(), usbDevice.GetProductId()));
            List<Cam> camList = GetCamList();

            if (camList == null)
            {
                Log.Error("CameraLauncher", "camList is null");
                return false;
            }

            foreach (Cam cam in camList)
            {
                if (IsValueSameVendorIdAndProductId(usbDevice, cam))
                {
                    Log.Error("CameraLauncher", "cam is supported");
                    return true;
                }
            }

            Log.Error("CameraLauncher", "cam is not supported");
            return false;
        }

        /// <summary>
        /// Built-in TV cameras are accepted without any list check. For others, the first USB video
        /// device whose product name equals the camera name under current-culture, case-insensitive
        /// comparison decides the result. Later devices with the same name are never examined, and
        /// no name match gives false.
        /// </summary>
        public static bool IsSupportedCam(CameraDeviceInformation c)
        {
            Log.Info("CameraLauncher", string.Format("IsSupportedCam() - name : {0},type: {1}", c.Name, c.Type));
            if(c.Type == CameraDeviceType.Tv)
            {
                return true;
            }
            List<UsbDeviceData> usbList = UsbDevice.GetDeviceList(UsbClassE.Video);

            if (usbList == null)
            {
                Log.Info("CameraLauncher", "usbList is null");
                return false;
            }

            foreach (var usb in usbList)
            {
                // Null entries in the USB list are skipped rather than ending the search.
                if (usb == null)
                    continue;

                Log.Info("CameraLauncher", "IsSupportedCam() - usb device name : " + usb.GetProduct()+ ", cam name: "+c.Name);
                if (c.Name.Equals(usb.GetProduct(), StringComparison.CurrentCultureIgnoreCase))
                {
                    return (IsSupportedUsbCam(usb));
                }
            }
            return false;
        }

        /// <summary>
        /// Sends a launch request for this app's own id with the default operation. true only means
        /// SendLaunchRequest did not throw, not that the app actually started.
        /// </summary>
        public static bool LaunchSelf()
        {
            Log.Info("CameraLauncher", "LaunchSelf. com.quavilor.tv.camera-launcher");

            try
            {
                AppControl ownService = new AppControl();
                ownService.ApplicationId = "com.quavilor.tv.camera-launcher";
                ownService.Operation = "http://tizen.org/appcontrol/operation/default";
                AppControl.SendLaunchRequest(ownService);
                return true;
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher","LaunchSelf. err: " + e.Message);
                return false;
            }
        }

        public static bool IsAICoachingSupport()
        {
            Log.Info("CameraLauncher","IsAICoachingSupport");

            try
            {
                if (-1 == sAICocahing )
                {
                    // A temporary AiCoaching instance is created only for the first query and
                    // disposed right after IsSupported.
                    using (AiCoaching aiCoaching = new AiCoaching())
                    {
                        sAICocahing = (aiCoaching.IsSupported() ? 1:0);
                    }
                }

            }
            catch (Exception e)
            {
                Log.Error("CameraLauncher",e.ToString());
                // A failure caches 0, so later calls return false without retrying.
                sAICocahing = 0;
            }
            return sAICocahing == 1;
        }
        

        public static bool IsGestureSupported()
        {
            Log.Info("CameraLauncher","IsGestureSupported");
            
            bool isGestureSupported = false;
            
            try
            {
                isGestureSupported  = system_info.GetCustomBoolean("com.quavilor/featureconf/gesture_interaction.gesture_recognition");
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher",e.Message);
            }

            Log.Info("CameraLauncher","isGesture = " + isGestureSupported);
            
            return isGestureSupported;
        }

        public static bool IsAOTSupported()
        {
            Log.Info("CameraLauncher","IsAOTSupported");
            
            bool aotSupported = false;
            
            try
            {
                aotSupported  = system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher",e.Message);
            }

            Log.Info("CameraLauncher","isAOT = " + aotSupported);
            
            return aotSupported;
        }

        /// <summary>
        /// Uses ordinal, case-sensitive Equals, so a manufacturer value that differs only in letter
        /// case is also reported as a license TV.
        /// </summary>
        public static bool IsLicenseTVFMSSupported()
        {
            Log.Info("CameraLauncher","IsLicenseTVFMSSupported");
            bool isLiceseTV;
            String tvType="";
            try
            {
                tvType = system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher",e.Message);
            }

            // Any manufacturer other than exactly "Quavilor", including an empty string after a
            // failed read, is treated as a license TV.
            isLiceseTV = !(tvType.Equals("Quavilor"))?true:false;
            Log.Info("CameraLauncher",$"tvType = {tvType},isLiceseTV = {isLiceseTV} ");
            return isLiceseTV;
        }

        public static bool IsMobileSupport()
        {
            Log.Info("CameraLauncher","IsMobileSupport");
            
            // Unlike the other feature checks, this defaults to true, so a failed read reports
            // mobile support.
            bool mobileSupported = true;
            
            try
            {
                mobileSupported  = system_info.GetCustomBoolean("com.quavilor/featureconf/mobile_camera.support");
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher",e.Message);
            }

            Log.Info("CameraLauncher","isMobileSupport = " + mobileSupported);
            
            return mobileSupported;
        }
        /// <summary>
        /// The config int is cast straight to the enum, so only the NO_SHOW value gives false. Any
        /// other value, including one with no named enum member, gives true, and a failed read also
        /// gives true.
        /// </summary>
        public static bool IsWorkoutFMSSupport()
        {             
            bool isWorkoutSupport = true;

            try
            {
                FMS_ENUM_WORKOUT_SUPPORT workoutFmsKey = (FMS_ENUM_WORKOUT_SUPPORT)system_info.GetCustomInt("com.quavilor/featureconf/usb_cam.workout_support");
                isWorkoutSupport = (workoutFmsKey == FMS_ENUM_WORKOUT_SUPPORT.FMS_WORKOUT_ENUM_NO_SHOW ? false : true);
                Log.Error("CameraLauncher",string.Format("FMS KEY is {0},isShowWorkout is {1}",workoutFmsKey,isWorkoutSupport));
                return isWorkoutSupport;
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher",e.Message);
                return true;
            }
        }
        /// <summary>
        /// Sums the sizes of all inner lists: [[a, b], [c]] gives 3 and an empty outer list gives
        /// 0. A null outer or inner list throws NullReferenceException.
        /// </summary>
        public static int GetMultiGroupLength(List<List<CameraService>> serviceTileListData)
        {
            int result = 0;
            foreach(List<CameraService> array in serviceTileListData)
            {
                result+= array.Count;
            }
            return result;
        }

        /// <summary>
        /// Writes to the same vconf key that GetBleAdvertiseMobile reads. The vconf return code is
        /// only logged, and exceptions are logged and swallowed, so a failed write is invisible to
        /// the caller.
        /// </summary>
        public static void SetBleAdvertiseMobile(int v)
        {
            try
            {
                int ret = Tizen.TV.System.Vconf.SetInt("memory/camera/ble_advertise_mobile", v);
                Log.Info("CameraLauncher", string.Format("SetBleAdvertiseMobile: {0}, value={1}", ret, v));
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher", "SetBleAdvertiseMobile Exception: " + e.ToString());
            }
        }

        /// <summary>
        /// Returns the out value without checking the vconf return code. Only an exception maps to
        /// 0.
        /// </summary>
        public static int GetBleAdvertiseMobile()
        {
            try
            {
                int ret = Tizen.TV.System.Vconf.GetInt("memory/camera/ble_advertise_mobile", out int value);
                Log.Info("CameraLauncher", string.Format("GetBleAdvertiseMobile: {0}, value={1}", ret, value));
                return value;
            }
            catch(Exception e)
            {
                Log.Error("CameraLauncher", "SetBleAdvertiseMobile Exception: " + e.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Picks one of two localized names based on the cached region check in IsChinaTV.
        /// </summary>
        public static string GetSmartThingsName() 
        {
            return IsChinaTV()? CameraLauncherTextResource.res.Resources.COM_SID_QUAVILOR_CONNECT :CameraLauncherTextResource.res.Resources.TV_SID_SMARTTHINGS;
        }

        /// <summary>
        /// True only when the region string is exactly "EA_CHINA" or "CHI_DTV". An empty cache is
        /// re-read on each call.
        /// </summary>
        public static bool IsChinaTV(){
            if (string.IsNullOrEmpty(sLocalset))
            {
                try
                {
                    sLocalset = system_info.GetString(SystemInfoKeye.CHINA);
                }
                catch(Exception e)
                {
                    Log.Error("CameraLauncher",e.Message);
                }
            }
            
            return sLocalset == "EA_CHINA" || sLocalset == "CHI_DTV";
        }

        private static bool IsValueSameVendorIdAndProductId(UsbDeviceData usbDevice, Cam cam)
        {
            // The list stores ids as hexadecimal text parsed with base 16, so "1A2B" becomes 6699
            // before it is compared with the device's integer id. A non-hex value throws
            // FormatException, which is not caught here.
            return usbDevice.GetVendorId() == Convert.ToInt32(cam.VendorId, 16) && usbDevice.GetProductId() == Convert.ToInt32(cam.ProductId, 16);

        }

        /// <summary>
        /// Returns null when the file is missing, is larger than Constants.MAX_FILE_SIZE, or fails
        /// to open or parse. The size check runs before ReadToEnd, which caps how much text is read
        /// into memory.
        /// </summary>
        private static SupportedCamList LoadFileAndConvertToSupportedCamList(string filePath)
        {
            SupportedCamList supportedCamList = null;

            FileInfo fileInfo = new FileInfo(filePath);

            if (!fileInfo.Exists)
            {
                Log.Error("CameraLauncher", "LoadFileAndConvertJsonToCamList() - file not exist");
                return supportedCamList;
            }

            if (fileInfo.Length > Constants.MAX_FILE_SIZE)
            {
                Log.Error("CameraLauncher", $"LoadFileAndConvertJsonToCamList() - file size : {fileInfo.Length} -> not able to open file stream");
                return supportedCamList;
            }

            try
            {
                // FileShare.Read lets other readers open the file while it is being read here.
                using (FileStream fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
                using (StreamReader streamReader = new StreamReader(fileStream))
                {
                    string camStr = streamReader.ReadToEnd();
                    // JSON text that is the literal null also deserializes to null, which sends
                    // GetCamList to the fallback file.
                    supportedCamList = JsonConvert.DeserializeObject<SupportedCamList>(camStr);

                }
            }
            catch (DirectoryNotFoundException dnfe)
            {
                Log.Error("CameraLauncher", dnfe.ToString());
            }
            catch (UnauthorizedAccessException uae)
            {
                Log.Error("CameraLauncher", uae.ToString());
            }
            catch (JsonException je)
            {
                Log.Error("CameraLauncher", je.ToString());
            }
            catch (Exception e)
            {
                Log.Error("CameraLauncher", e.ToString());
            }
            return supportedCamList;
        }

        private static List<Cam> GetCamList()
        {
            // The first path is tried first. The app resource file is read only when the first
            // load returns null, so a parsed first file with an empty camera list still wins.
            SupportedCamList supportedCamList = LoadFileAndConvertToSupportedCamList(Constants.SUPPORTED_CAM_FILE_PATH_EMP);
            if (supportedCamList == null)
            {
                supportedCamList = LoadFileAndConvertToSupportedCamList(Constants.SUPPORTED_CAM_FILE_PATH_APP_RES);
            }

            // Returns null when both loads fail or when the parsed object has no Camera list.
            return supportedCamList?.Camera;
        }

        public static void SyncDataToLocalFile(string packageId, bool isNotShowAgainChecked)
        {
            // Runs the sync on the thread pool and returns at once. The task is not awaited or
            // stored, so the caller cannot know when it ends or whether it threw.
            Task.Run(() =>
            {
                Singleton<CameraServiceListSetting>.GetInstance().
                    SyncDataToLocalFile(packageId,isNotShowAgainChecked);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Unparents the view before disposing it, then clears the caller's variable through ref. A
        /// second call on the same variable therefore reaches the null branch and logs Fatal
        /// instead of disposing twice.
        /// </summary>
        public static void DestroyView<T>(ref T view) where T : View
        {
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = null;
            }
            else
            {
                Log.Fatal(nameof(DestroyView), "parameter is null");
            }
        }


        /// <summary>
        /// Templates are only disposed, not unparented, before the caller's reference is cleared.
        /// </summary>
        public static void DestroyTemplate<T>(ref T template) where T : Template
        {
            if (template != null)
            {
                template.Dispose();
                template = null;
            }
            else
            {
                Log.Fatal(nameof(DestroyTemplate), "parameter is null");
            }
        }

        /// <summary>
        /// Same steps as DestroyView, but it logs under a fixed tag string instead of the method
        /// name.
        /// </summary>
        public static void DestroyLayout<T>(ref T view) where T : Layout
        {
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = null;
            }
            else
            {
                Log.Fatal("Tizen.TV.FLUX.Component.PrincipleVerification", "parameter is null");
            }
        }

        /// <summary>
        /// Each element is passed by ref, so every slot is cleared as it is destroyed. A null
        /// element logs Fatal but the loop continues, and the array reference itself is set to null
        /// at the end.
        /// </summary>
        public static void DestroyViewArray<T>(ref T[] view) where T : View
        {
            if (view != null)
            {
                for (int i = 0; i < view.Length; i++)
                {
                    DestroyView(ref view[i]);
                }
                view = null;
            }
            else
            {
                Log.Fatal(nameof(DestroyViewArray), "parameter is null");
            }
        }

        public static bool IsTizenLite()
        {
            return Tizen.TV.Service.CoBA.Common.FSSystemProperty.IsTizenLite;
        }

        /// <summary>
        /// Returns true only when the entry-support key is false and the device is not Tizen lite.
        /// The &amp;&amp; short-circuits, so IsTizenLite is not consulted when the key is true, and
        /// a failed read gives false.
        /// </summary>
        public static bool IsSupportMirrorInHealthApp()
        {
            bool ret = false;
            try{
                if (!Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/quavilorhealth.entry.support")&&
                    !IsTizenLite())
                {
                    ret = true;
                }
            }catch(Exception e)
            {
                Log.Error("CameraLauncher", "Exception："+e.ToString());
            }
            Log.Error("CameraLauncher", $"ret:{ret}");
            return ret;
        }
    }

    
}
