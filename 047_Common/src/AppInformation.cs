/*
 * Holds one shared, lazily created record of the application's identity, directory paths and
 * feature switches. Paths and the package version are fixed when the instance is built.
 * LoadDataFromLayoutFile fills the feature switches, author, company, custom settings and locale
 * by reading attributes of the root element of an XML layout file in the resource directory, with
 * a default for each missing attribute. The device type comes from a system config value and is
 * only checked against the enum during that load, so callers should load before relying on the
 * loaded properties or on DeviceType. Other code can also set the window id, window size, rotation
 * info and device type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.System;
using static Common.Log;

namespace Common
{
    public class AppInformation
    {
        /// <summary>
        /// Created on first access through Instance; after that, one object serves the whole
        /// process.
        /// </summary>
        private static AppInformation instance;

        /// <summary>
        /// Each path is built once by plain string concatenation onto the platform directory
        /// strings, with no separator added, so "configvalue.json" and "resPath.json" land directly
        /// after the shared-trusted directory string.
        /// </summary>
        private readonly string infoPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + "configvalue.json";
        private readonly string resPath = Tizen.Applications.Application.Current.DirectoryInfo.Resource;
        private readonly string sharedResPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedResource;
        private readonly string packageName = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
        private readonly string systemResPath = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/SysRes";
        private readonly string layoutFile = "AmbientDesignTool.xml";
        private readonly string dataSavePath = Tizen.Applications.Application.Current.DirectoryInfo.Data;
        private readonly string userResPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + "resPath.json";
        private readonly string sharedResTrustedPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedResource + "trusted/";
        private readonly string sharedResPathFile = "resource_path.txt";

        /// <summary>
        /// Read as a raw integer and cast, so it can hold a number outside DeviceType until
        /// checkDeviceType runs.
        /// </summary>
        private DeviceType deviceType = (DeviceType)Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
        private string appID = "";
        private readonly string appVersion = "";
        private int nativeWindowID = 0;
        /// <summary>
        /// Stays at 1920x1080 until other code sets WindowSize.
        /// </summary>
        private Size2D windowSize = new Size2D(1920, 1080);
        private readonly int luxLimit = 20;
        private RotationMode rotationMode = RotationMode.PIG;
        private RotationInfo rotationInfo = RotationInfo.Landscape;

        public Dictionary<string, string> CustomSettingItems { get; } = new Dictionary<string, string>();

        private AppInformation()
        {
            // The null-conditional leaves appVersion null when no package is found for this id.
            appVersion = Tizen.Applications.PackageManager.GetPackage(PackageName)?.Version;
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
        /// Replaces any value that is not a defined DeviceType member with QTV and logs it; for
        /// example, a config number with no matching member becomes QTV.
        /// </summary>
        private void checkDeviceType()
        {
            if (!Enum.IsDefined(typeof(DeviceType), deviceType))
            {
                E(String.Format("DeviceType[{0}] is Wrong, so it changes to default deviceType[QTV]", deviceType));
                deviceType = DeviceType.QTV;
            }
        }

        /// <summary>
        /// Returns true once the layout file is read, even if custom settings or the locale fell
        /// back to defaults. Returns false, with nothing assigned, when the file cannot be loaded
        /// or parsed.
        /// </summary>
        public bool LoadDataFromLayoutFile()
        {
            try
            {
                // The layout file name is appended to the resource path as is, so the result
                // depends on that path string ending in its own separator.
                string xmlPath = resPath + layoutFile;

                E("Load Data From [" + xmlPath + "]");

                var doc = new XmlDocument();

                //Reading Xml data from file
                doc.Load(xmlPath);
                var root = doc.DocumentElement;
                E("LoadAppInfo Root[" + root.ToString() + "]");

                // Every attribute is optional, and a missing one gets the literal default given
                // here; for example, no appId gives "ambient.weather.sample01".
                Author = loadAttributeFromNode(root, "author", "Unknown");
                Company = loadAttributeFromNode(root, "company", "Unknown");
                appID = loadAttributeFromNode(root, "appId", "ambient.weather.sample01");

                // Flags go through ToBool, so "Yes" or "1" turns a feature on, while a missing
                // attribute or any other text leaves it off.
                UseMobilePhoto = ToBool(loadAttributeFromNode(root, "enableMobileConnection", "false"));
                UseWeatherServer = ToBool(loadAttributeFromNode(root, "enableWeatherServer", "false"));
                UseVideo = ToBool(loadAttributeFromNode(root, "enableVideo", "false"));
                BackgroundImage = loadAttributeFromNode(root, "bgImage", "bg.png");
                IsLightApp = ToBool(loadAttributeFromNode(root, "lightApp", "false"));

                UseTVSetting = ToBool(loadAttributeFromNode(root, "enableTVSetting", "false"));
                UseMobileSetting = ToBool(loadAttributeFromNode(root, "enableMobileSetting", "false"));
                NeedKeepSetting = ToBool(loadAttributeFromNode(root, "enableLastSetting", "false"));
                // A missing or unparsable rotationMode becomes 1, and Enum.ToObject does not check
                // the number against RotationMode's members.
                rotationMode = (RotationMode)Enum.ToObject(typeof(RotationMode), ToInt(loadAttributeFromNode(root, "rotationMode", "1")));

                // Reading Custom Setting
                try
                {
                    // Finds CustomSetting elements anywhere in the document, not only directly
                    // under the root.
                    XmlNodeList nodes = doc.GetElementsByTagName("CustomSetting");
                    foreach (XmlNode node in nodes)
                    {
                        // Per-node catch: a node without a key or value attribute, or one that
                        // repeats an earlier key (Dictionary.Add throws on duplicates), is logged
                        // and skipped. The first value for a key stays and later nodes are still
                        // read.
                        try
                        {
                            String key = node.Attributes["key"].Value;
                            String val = node.Attributes["value"].Value;

                            E("key[" + key + "]  value[" + val + "]");
                            CustomSettingItems.Add(key, val);
                        }
                        catch (Exception e)
                        {
                            E("exception" + e.Message);
                        }
                    }
                }
                catch (Exception e)
                {
                    E("Exeption :  " + e.Message);
                }
                
                // Run here so DeviceType holds a defined member once loading has reached this
                // point.
                checkDeviceType();

                try
                {
                    // The system language value carries an encoding suffix; for example,
                    // "en_US.utf8" becomes Locale "en_US". If the read or the replace throws,
                    // Locale falls back to "en_US".
                    string systemLocale = Tizen.TV.System.Vconf.GetString("db/menu_widget/language");
                    Locale = systemLocale.Replace(".utf8", "");
                    E("originLocate = " + systemLocale + ", Locale = " + Locale);
                }
                catch (Exception e)
                {
                    Locale = "en_US";
                    E("Get Locale Error " + e.ToString());
                }

                return true;
            }
            catch (Exception e)
            {
                E(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes the current values to the log; call it after LoadDataFromLayoutFile so the loaded
        /// values appear.
        /// </summary>
        public void PrintLog()
        {
            E("LoadProjectInfo PkgName[" + packageName + "] author[" + Author + "] company[" + Company + "]");
            E(String.Format("LoadProjectInfo version[{0}] appID[{1}]  windowID[{2}]", appVersion, appID, NativeWindowID));
            E(String.Format("Locale[{0}] Video[{1}] WindowSize[{2}, {3}]", Locale, UseVideo, WindowSize.Width, WindowSize.Height));
            E(String.Format("EnableMobilePhoto[{0}]", UseMobilePhoto));
            E(String.Format("EnableWeatherServer[{0}]", UseWeatherServer));
            E(String.Format("EnableVideo[{0}]", UseVideo));
            E(String.Format("DeviceType[{0}]", deviceType));
            E("Background Image[" + BackgroundImage + "]");
            E(String.Format("UseTVSetting[{0}]  UseMobileSetting[{1}]  UseLastSetting[{2}]", UseTVSetting, UseMobileSetting, NeedKeepSetting));
            E("RotationMode[" + rotationMode.ToString() + "]");
        }

        /// <summary>
        /// Returns the attribute's text when the attribute exists, even if that text is empty, and
        /// returns the default only when the attribute is absent.
        /// </summary>
        private string loadAttributeFromNode(XmlElement node, string key, string defaultValue = "None")
        {
            if (node.Attributes[key] != null)
            {
                return node.Attributes[key].Value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Case-insensitive match against a small set of truthy words; for example, "TRUE" and "y"
        /// give true, while "on" and "" give false.
        /// </summary>
        private bool ToBool(string value)
        {
            switch (value.ToLowerInvariant())
            {
                case "true":
                case "t":
                case "1":
                case "y":
                case "yes":
                    {
                        return true;
                    }

                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Parses with the invariant culture; any failure, such as "abc" or an empty string, is
        /// logged and returns 1, the same value as the rotationMode default.
        /// </summary>
        private int ToInt(string value)
        {
            try
            {
                return int.Parse(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                E("When Converting String to Int [" + value + "], It occurs an error : " + e.Message);
                return 1;
            }
        }

        public string AppID => appID;

        public string AppVersion => appVersion;

        public string ResourcePath => resPath;

        public string SharedResourcePath => sharedResPath;

        public string SharedResTrustedPath => sharedResTrustedPath;

        public string SharedResPathFile => sharedResPathFile;

        public string PackageName => packageName;

        public string InfoPath => infoPath;

        public string SystemResourcePath => systemResPath;

        public string DataSavePath => dataSavePath;

        public string LayoutFile => layoutFile;

        public int NativeWindowID
        {
            get { return nativeWindowID; }

            set { nativeWindowID = value; }
        }

        // from LoadDataFromLayoutFile

        public string Author { get; private set; }

        public string Company { get; private set; }

        public string Locale { get; private set; }

        public bool UseVideo { get; private set; }

        public bool UseMobilePhoto { get; private set; }

        public bool UseWeatherServer { get; private set; }

        public Size2D WindowSize
        {
            get { return windowSize; }

            set { windowSize = value; }
        }

        public string UserResourcePath => userResPath;

        public DeviceType DeviceType
        {
            get
            {
                return deviceType;
            }

            set
            {
                deviceType = value;
            }
        }

        public string BackgroundImage { get; private set; }

        public bool IsLightApp { get; private set; }

        /// <summary>
        /// Fixed at 20; nothing in this class changes it.
        /// </summary>
        public int LuxLimit => luxLimit;

        public bool UseTVSetting { get; private set; }

        public bool UseMobileSetting { get; private set; }

        public bool NeedKeepSetting { get; private set; }

        public RotationInfo RotationInfo
        {
            get { return rotationInfo; }

            set { rotationInfo = value; }
        }

        public RotationMode RotationMode => rotationMode;
    }
}
