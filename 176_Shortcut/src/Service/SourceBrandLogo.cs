/*
 * Loads a tab-separated table that maps a detected device name to two logo file names and turns a
 * lookup into a full file path. The first access to Instance picks the folder (the server folder
 * when its list file exists, otherwise the local one) and reads the list once. Both the folder and
 * the table are kept for later GetBrandLogo calls. Load failures are only logged, so the instance
 * still exists with whatever entries were read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Shortcut.Data;

namespace Shortcut.Service
{
    public class SourceBrandLogo
    {
        private static SourceBrandLogo instance;
        private static object sync = new object();
        private Dictionary<string, Tuple<string, string>> LogoList = new Dictionary<string, Tuple<string, string>>();
        private static string ResourcePath { get; set; }
        private static string ListPath { get; set; }

        private SourceBrandLogo()
        {
            try
            {
                string serverLogoListPath = Resource.ServerLogoLauncherPath + Resource.LogoListFile;
                // The folder chosen here is joined to every returned file name by plain string
                // concatenation, so these paths must already end with a separator.
                ResourcePath = (File.Exists(serverLogoListPath)) ? Resource.ServerLogoLauncherPath : Resource.LocalLogoLauncherPath;
                ListPath = ResourcePath + Resource.LogoListFile;
                InitLogoList();
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }
        public static SourceBrandLogo Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (sync)
                    {
                        if (instance == null)
                            instance = new SourceBrandLogo();
                    }
                }
                return instance;
            }
        }

        private void InitLogoList()
        {
            try
            {
                FileInfo fileInfo = new FileInfo(ListPath);
                Logger.Error("Logo list: " + ListPath);
                using (FileStream stream = fileInfo.OpenRead())
                {
                    using (StreamReader listReader = new StreamReader(stream))
                    {
                        string readData;
                        while ((readData = listReader.ReadLine()) != null)
                        {
                            string[] data = readData.Split('\t');
                            // Lines without exactly three tab fields are skipped. A repeated first
                            // field makes Add throw, and the outer catch then stops reading while
                            // keeping earlier entries.
                            if (data.Length != 3) continue;
                            LogoList.Add(data[0], new Tuple<string, string>(data[1], data[2]));
                            Logger.Verbose(data[1] + ", " + data[2]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Example: for a line holding key, a.png and b.png, focused returns the folder plus a.png
        /// and unfocused returns the folder plus b.png. An unknown key or an empty chosen column
        /// gives null.
        /// </summary>
        public string GetBrandLogo(string key, bool focused)
        {
            if (!LogoList.ContainsKey(key)) return null;

            string tgtFile;
            if (focused)
                tgtFile = LogoList[key].Item1;
            else
                tgtFile = LogoList[key].Item2;

            if (String.IsNullOrEmpty(tgtFile)) return null;
            return ResourcePath + tgtFile;
        }
    }
}
