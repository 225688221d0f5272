/*
 * Holds the ambient app's process-wide settings in one lazily created instance. Directory paths
 * and the package id come from the running Tizen application when the instance is built, the
 * package version from the package manager, and the device type from a system config integer.
 * LoadDataFromLayoutFile fills the remaining settings from the layout XML's root attributes and
 * CustomSetting elements, validates the device type, reads the rotation metadata flag and derives
 * the locale from a vconf key. Window id, size, orientation angle, rotation info and device type
 * stay writable by other code, and PrintLog reports whatever values are current.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections.Generic;
using Tizen.TV.Application.Window;
using Tizen.Applications;
using Tizen.TV.LCC.Common;
using Tizen.TV.Service.Ambient.Util;
using Tizen.NUI;
using Tizen.TV.System;
using System.Text;
using System.Globalization;

namespace Tizen.TV.LCC.Common
{
    public class AppInformation
    {
        static AppInformation instance = null;
        const string rotationKey = "http://developer.quavilor.com/tizen/metadata/support-ambient-screen-rotation";
        /// <summary>
        /// Every path and id below is read from Application.Current during construction, so
        /// Instance can only be first read once the application object exists.
        /// </summary>
        private readonly string infoPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted;
        private readonly string resPath = Tizen.Applications.Application.Current.DirectoryInfo.Resource;
        private readonly string sharedResPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedResource;
        private readonly string packageName = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
        private readonly string systemResPath = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/SysRes";
        private readonly string layoutFile = "AmbientDesignTool.xml";
        private readonly string dataSavePath = Tizen.Applications.Application.Current.DirectoryInfo.Data;
        private readonly string usbResPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + "resPath.json";
        private readonly string sharedResTrustedPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedResource + "trusted/";
        private readonly string sharedResPathFile = "resource_path.txt";
        /// <summary>
        /// Taken straight from the system config integer, so it may not match any DeviceType member
        /// until checkDeviceType runs during LoadDataFromLayoutFile.
        /// </summary>
        private DeviceType deviceType = (DeviceType)System.Config.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
        private string appID = "";
        private readonly string appVersion = "";
        private int nativeWindowID = 0;
        /// <summary>
        /// Default size used until a caller assigns WindowSize.
        /// </summary>
        private Size2D windowSize = new Size2D(1920, 1080);
        /// <summary>
        /// Fixed value exposed through LuxLimit; nothing in this class changes it.
        /// </summary>
        readonly private int luxLimit = 20;
        /// <summary>
        /// Replaced by the rotationMode layout attribute when loading reaches that step.
        /// </summary>
        private RotationMode rotationMode = RotationMode.PIG;
        private RotationInfo rotationInfo = RotationInfo.Landscape;
        private int windowOrientationAngle = 0;
        private bool isRotationSupported = false;

        /// <summary>
        /// Filled from CustomSetting elements by LoadDataFromLayoutFile; entries are only added,
        /// never cleared, so a second load keeps the first value for each key already present.
        /// </summary>
        public Dictionary<string, string> CustomSettingItems { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Private so that Instance is the only way to get an object; appVersion stays null when
        /// GetPackage returns null, because of the ?. operator.
        /// </summary>
        private AppInformation()
        {
            // get information from the tizen manifest file as tizen.xml
            appVersion = PackageManager.GetPackage(packageName)?.Version;
        }

        public static AppInformation Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AppInformation();
                }
                return instance;
            }
        }

        /// <summary>
        /// Replaces an out-of-range config value, such as an integer that matches no enum member,
        /// with DeviceType.QTV; a defined value is left as it is.
        /// </summary>
        private void checkDeviceType()
        {
            if (!Enum.IsDefined(typeof(DeviceType), deviceType))
            {
                Log.E($"DeviceType[{deviceType}] is Wrong, so it changes to default deviceType[{DeviceType.QTV}]");
                deviceType = DeviceType.QTV;
            }
        }

        private void checkRotationSupported()
        {
            // ambient package's tizen-manifest AUL metaData will be refereced for checking the rotation support
            isRotationSupported = false;

            string value;
            // The flag becomes true only when the metadata value is exactly the lowercase string
            // true; a missing key or any other value, such as True, leaves it false.
            if (Tizen.Applications.Application.Current.ApplicationInfo.Metadata.TryGetValue(rotationKey, out value))
                isRotationSupported = value == "true";
        }

        /// <summary>
        /// Returns true once the XML is parsed and the settings are applied, and false when loading
        /// the file, parsing it or reading the root throws; on false, settings assigned before the
        /// failure keep their new values, and the device type and rotation checks are not run.
        /// </summary>
        public bool LoadDataFromLayoutFile()
        {
            try
            {
                string layoutFilePath = resPath + layoutFile;
                Log.E("Load Data From [" + layoutFilePath + "]");
                XmlDocument doc = new XmlDocument();
                doc.Load(layoutFilePath);
                XmlElement root = doc.DocumentElement;
                Log.E("LoadAppInfo Root[" + root.ToString() + "]");
                // Each missing root attribute falls back to the default given here, so a bare root
                // element still yields a complete set of settings.
                Author = loadAttributeFromNode(root, "author", "Unknown");
                Company = loadAttributeFromNode(root, "company", "Unknown");
                appID = loadAttributeFromNode(root, "appId", "ambient.weather.sample01");
                UseMobilePhoto = ToBool(loadAttributeFromNode(root, "enableMobileConnection", "false"));
                UseWeatherServer = ToBool(loadAttributeFromNode(root, "enableWeatherServer", "false"));
                BackgroundImage = loadAttributeFromNode(root, "bgImage", "bg.png");
                IsLightApp = ToBool(loadAttributeFromNode(root, "lightApp", "false"));
                UseTVSetting = ToBool(loadAttributeFromNode(root, "enableTVSetting", "false"));
                UseMobileSetting = ToBool(loadAttributeFromNode(root, "enableMobileSetting", "false"));
                NeedKeepSetting = ToBool(loadAttributeFromNode(root, "enableLastSetting", "false"));
                // The attribute goes through ToInt and then becomes a RotationMode:
                // rotationMode="2" gives enum value 2, while a missing or unparsable attribute
                // gives 1.
                rotationMode = (RotationMode)Enum.ToObject(typeof(RotationMode), ToInt(loadAttributeFromNode(root, "rotationMode", "1")));
                try
                {                                      
                    // Searches the whole document, not only the root's direct children, so
                    // CustomSetting elements at any depth are collected.
                    XmlNodeList AttributeList = doc.GetElementsByTagName("CustomSetting");                    
                    foreach (XmlNode node in AttributeList)
                    {
                        // Each element is handled on its own. One without a key or value attribute
                        // throws a null reference exception, and a repeated key makes
                        // Dictionary.Add throw; in both cases only that element is skipped, and
                        // the loop continues.
                        try
                        {
                            string KeyString = node.Attributes["key"].Value;
                            string Valuestring = node.Attributes["value"].Value;                           
                            Log.E($"key[" + KeyString + "]  value[" + Valuestring + "]");
                            CustomSettingItems.Add(KeyString, Valuestring);
                        }
                        catch (Exception ex)
                        {
                            Log.E("exception" + ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.E($"Exeption :  " + ex.Message);
                }

                // Both checks run only on this path, after the attributes are read; until then
                // deviceType holds the raw config value and rotation support stays false.
                checkDeviceType();
                checkRotationSupported();
                
                // need to get the origin locale.
                // API getVCONFByKey cause the wrong locale value like: cs_CZ.utf8. but the app ouly support cs_CZ
                // So, we remove the suffix ".utf8" here
                try
                {
                    string originLocate = Vconf.GetString("db/menu_widget/language");                    

                    Locale = originLocate.Replace(".utf8", "");

                    Log.E("originLocate = " + originLocate + ", Locale = " + Locale);
                }
                catch(Exception e)
                {
                    // Any failure while reading or trimming the vconf value falls back to en_US
                    // without failing the whole load.
                    Locale = "en_US";
                    Log.E("Get Locale Error " + e.ToString());
                }              

                return true;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return false;
            }
        }

        public void PrintLog()
        {
            Log.E("LCC package version[" + getLibraryVersion() + "]");
            Log.E("LoadProjectInfo PkgName[" + packageName + "] author[" + Author + "] company[" + Company + "]");
            Log.E($"LoadProjectInfo version[{appVersion}] appID[{appID}]  windowID[{NativeWindowID}]");
            Log.E($"Locale[{Locale}] WindowSize[{WindowSize.Width}, {WindowSize.Height}]");
            Log.E($"EnableMobilePhoto[{UseMobilePhoto}]");
            Log.E($"EnableWeatherServer[{UseWeatherServer}]");
            Log.E($"DeviceType[{deviceType}]");
            Log.E("Background Image[" + BackgroundImage + "]");
            Log.E($"UseTVSetting[{UseTVSetting}]  UseMobileSetting[{UseMobileSetting}]  UseLastSetting[{NeedKeepSetting}]");
            Log.E("RotationMode[" + rotationMode.ToString() + "]");
            Log.E("WindowOrientationAngle[" + windowOrientationAngle.ToString() + "]");
            Log.E("AmbientRotationSupported[" + IsRotationSupported.ToString() + "]");
        }

        /// <summary>
        /// Returns the attribute's text whenever it is present, even an empty string, and the
        /// default only when the attribute is absent; an empty value then becomes false in ToBool
        /// and 1 in ToInt.
        /// </summary>
        private string loadAttributeFromNode(XmlElement node, string key, string defaultValue = "None")
        {
            if (node.Attributes[key] != null)
            {
                return node.Attributes[key].Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Case-insensitive match against a fixed set of spellings for true: "Yes" or "T" give
        /// true, while "on", "no" or an empty string give false.
        /// </summary>
        private bool ToBool(string value)
        {
            {
                switch (value.ToLowerInvariant())
                {
                    case "true":
                    case "t":
                    case "1":
                    case "y":
                    case "yes":
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Parses with the invariant culture. Any failure, such as "abc", an empty string or a
        /// number beyond the int range, is logged and yields 1, which equals the rotationMode
        /// default.
        /// </summary>
        private int ToInt(string value)
        {
            try
            {
                return int.Parse(value, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Log.E("When Converting String to Int [" + value + "], It occurs an error : " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Reads the informational version attribute from the assembly that GetCallingAssembly
        /// returns, and gives an empty string when that attribute is missing.
        /// </summary>
        private string getLibraryVersion()
        {
            Assembly sa = Assembly.GetCallingAssembly();
            var attribute = sa?.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            string informationalVersion = attribute != null ? attribute.InformationalVersion.ToString() : "";
            return informationalVersion;
        }

        public string AppID { get => appID; }
        public string AppVersion { get => appVersion; }
        public string ResourcePath { get => resPath; }
        public string SharedResourcePath { get => sharedResPath; }
        public string SharedResTrustedPath { get => sharedResTrustedPath; }
        public string SharedResPathFile { get => sharedResPathFile; }
        public string PackageName { get => packageName; }
        public string InfoPath { get => infoPath; }
        public string SystemResourcePath { get => systemResPath; }
        public string DataSavePath { get => dataSavePath; }
        public string LayoutFile { get => layoutFile; }
        public int NativeWindowID { get => nativeWindowID; set => nativeWindowID = value; }
        public string Author { get; private set; }
        public string Company { get; private set; }
        public string Locale { get; private set; }
        public bool UseMobilePhoto { get; private set; }
        public bool UseWeatherServer { get; private set; }
        public Size2D WindowSize { get => windowSize; set => windowSize = value; }
        public string UserResourcePath { get; }
        /// <summary>
        /// Assigning through this setter bypasses checkDeviceType, so the value is kept even when
        /// it is not a defined member.
        /// </summary>
        public DeviceType DeviceType { get => deviceType; set => deviceType = value; }
        public string BackgroundImage { get; private set; }
        public bool IsLightApp { get; private set; }
        public int LuxLimit { get => luxLimit; }
        public bool UseTVSetting { get; private set; }
        public bool UseMobileSetting { get; private set; }
        public bool NeedKeepSetting { get; private set; }
        public RotationInfo RotationInfo { get => rotationInfo; set => rotationInfo = value; }
        public RotationMode RotationMode { get => rotationMode; }
        /// <summary>
        /// False until LoadDataFromLayoutFile reaches checkRotationSupported.
        /// </summary>
        public bool IsRotationSupported { get => isRotationSupported; }
        public int WindowOrientationAngle { get => windowOrientationAngle; set => windowOrientationAngle = value; }
        public string UsbResourcePath { get => usbResPath; }
    }
}
