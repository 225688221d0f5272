/*
 * Finds and loads JSON configuration files from the Config/ folder under the app's shared resource
 * path, through one ConfigManager created on first access. Each path is resFolder joined with a
 * file name. Both loaders open the file, wrap it in a JsonTextReader and pass it to the
 * Deserialize method of the config type, then log the result. A missing guide file falls back to
 * guide_norm.json, while a missing page file returns null; read or parse errors are logged and not
 * rethrown.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Tizen.Applications;

namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// class to manage config info
    /// </summary>
    public class ConfigManager
    {
        private static ApplicationInfo appInfo = new ApplicationInfo("com.quavilor.tv.remoteguide");
        /// <summary>
        /// Built once when the class is first used, from the shared resource path of the app's own
        /// package.
        /// </summary>
        private static string resFolder = Path.Combine(appInfo.SharedResourcePath, "Config/");
        /// <summary>
        /// get config resouce path
        /// </summary>
        public static string GetConfigResourcePath(string name)
        {
            return Path.Combine(resFolder, name);
        }
        /// <summary>
        /// get config folder path
        /// </summary>
        public static string GetConfigFolderPath()
        {
            return resFolder;
        }

        private static ConfigManager _instance = null;
        /// <summary>
        /// instance
        /// </summary>
        public static ConfigManager Instance 
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigManager();
                }
                return _instance;
            }
        }

        private ConfigManager()
        {
        }

        /// <summary>
        /// The result comes back through the ref parameter. If reading or parsing throws before the
        /// assignment, the error is logged and the caller's guideConfig keeps its earlier value.
        /// </summary>
        public void GetGuideConfig(string configFile, ref GuideConfig guideConfig)
        {
            string file;
            file = GetConfigResourcePath(configFile);
            if (!File.Exists(file))
            {
                Logger.Error(string.Format("Config file {0} does not exist. Load default sc config.", file));
                // The default file is not checked for existence; if it is missing, opening it
                // throws and the catch below logs it.
                file = GetConfigResourcePath("guide_norm.json");
            }

            try
            {
                using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                using (StreamReader sr = new StreamReader(fileStream))
                using (JsonTextReader reader = new JsonTextReader(sr))
                {
                    guideConfig = GuideConfig.Deserialize(reader);
                }
                Logger.Info(string.Format("Guide config parsed. [categoryCount]{0}, {1}", guideConfig.CategoryList.Count, string.Join(",", guideConfig.CategoryList)));
            }
            catch (Exception e)
            {
                Logger.Error("Fail to load json. " + e.ToString());
            }
        }

        public PageConfig GetPageConfig(string configFileName)
        {
            // Pre-set so that a parse failure returns this freshly built object, not null. Only a
            // missing file gives null.
            PageConfig pageConfig = new PageConfig();

            string pageConfigFile = GetConfigResourcePath(configFileName);
            if (!File.Exists(pageConfigFile))
            {
                Logger.Error("Config file " + pageConfigFile + " does not exist.");
                return null;
            }

            try
            {
                using (FileStream fileStream = new FileStream(pageConfigFile, FileMode.Open, FileAccess.Read))
                using (StreamReader sr = new StreamReader(fileStream))
                using (JsonTextReader reader = new JsonTextReader(sr))
                {
                    pageConfig = PageConfig.Deserialize(reader);
                }
                Logger.Info("Page config " + configFileName + " parsed. " + pageConfig.ToString());
            }
            catch (Exception e)
            {
                Logger.Error("Fail to load json. " + e.ToString());
            }
            return pageConfig;
        }
    }
}
