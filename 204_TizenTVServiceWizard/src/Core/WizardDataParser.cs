/*
 * Loads the wizard's JSON config from WizardContext.JsonUri into app settings plus lib and page
 * lists, and copies the app settings into WizardContext. Initialize must run after JsonUri is set.
 * The getters then return the live objects from the last load. A read or parse failure is logged,
 * and any data not yet replaced at that point stays as it was.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using System.IO;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.Wizard.Core
{
    internal class ParsedData
    {
        public AppData appData = new AppData();
        public List<LibData> activityList  = new List<LibData>();
        public List<PageData> pageInfoList = new List<PageData>();
    }

    /// <summary>
    /// The field names are the JSON property names. Any property the file leaves out keeps its
    /// initializer when Newtonsoft.Json fills the object, so both flags default to true.
    /// </summary>
    internal class AppData
    {
        public string bgm_path = "";
        public bool step_visible = true;
        public bool arrow_visible = true;
    }

    internal class LibData
    {
        public string name = "";
        public string style = "native";
    }

    internal class PageData
    {
        public string page_name = "";
        public string activity_name = "";
        /// <summary>
        /// The style field defaults to native when a page entry omits it.
        /// </summary>
        public string style = "native";
        public int group = 0;
        public int step_number = 0;
    }

    internal sealed class WizardDataParser : Singleton<WizardDataParser>
    {
        private ParsedData wizardParsedData = new ParsedData();
        private object fileLock = new object();
        private const string SECTION_APP = "app";
        private const string SECTION_LIB = "lib";
        private const string SECTION_PAGES = "pages";

        internal void Initialize()
        {
            LoadWizardJsonFile();
        }

        internal AppData GetAppData()
        {
            return wizardParsedData.appData;
        }

        internal List<LibData> GetLibDataList()
        {
            return wizardParsedData.activityList;
        }

        internal List<PageData> GetPageDataList()
        {
            return wizardParsedData.pageInfoList;
        }

        private void LoadWizardJsonFile()
        {
            FSLogger.Info("LoadWizardJsonFile");

            try
            {
                string fileData = null;
                // The lock covers only the file read; the parsing and field updates below run
                // outside it.
                lock (fileLock)
                {
                    using (new CheckTime("LoadWizardJsonFile"))
                    {
                        fileData = File.ReadAllText(WizardContext.GetInstance().JsonUri);
                    }
                }

                // An empty file skips parsing entirely and leaves all earlier data untouched.
                if (fileData?.Length > 0)
                {
                    FSLogger.Info("Cache Data : " + fileData);

                    try
                    {
                        // Only the first element of the app array is used. If a section is
                        // missing, or app is an empty array, the exception thrown is not a
                        // JsonException, so the outer catch handles it and the later sections are
                        // skipped.
                        JObject parsedJsonData = JObject.Parse(fileData);

                        //App Data
                        if (JsonConvert.DeserializeObject<List<AppData>>((parsedJsonData[SECTION_APP]).ToString()) != null)
                            wizardParsedData.appData = JsonConvert.DeserializeObject<List<AppData>>((parsedJsonData[SECTION_APP]).ToString())[0];
                        FSLogger.Info("AppInfo bgm path : " + wizardParsedData.appData.bgm_path);
                        FSLogger.Info(String.Format("AppInfo step visible : {0}", wizardParsedData.appData.step_visible));
                        FSLogger.Info(String.Format("AppInfo arrow visible : {0}", wizardParsedData.appData.arrow_visible));

                        // These values are copied into WizardContext only after the app section
                        // has parsed. StepVisible therefore gets the file's value, or true if the
                        // array element omitted it.
                        WizardContext.GetInstance().BGMPath = wizardParsedData.appData.bgm_path;
                        WizardContext.GetInstance().StepVisible = wizardParsedData.appData.step_visible;
                        WizardContext.GetInstance().ArrowVisible = wizardParsedData.appData.arrow_visible;

                        //activity_list
                        wizardParsedData.activityList = JsonConvert.DeserializeObject<List<LibData>>((parsedJsonData[SECTION_LIB]).ToString());


                        // Clear empties the list object that GetPageDataList handed out before the
                        // field is pointed at a new list, so anyone holding the old reference sees
                        // it empty. If the pages section then fails, the field keeps that emptied
                        // list.
                        wizardParsedData.pageInfoList.Clear();

                        // page_list
                        wizardParsedData.pageInfoList = JsonConvert.DeserializeObject<List<PageData>>((parsedJsonData[SECTION_PAGES]).ToString());

                    }
                    catch (JsonException json)
                    {
                        FSLogger.Error(json.Message ?? "");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception : " + e.Message);

            }

        }

        /// <summary>
        /// CallerMemberName fills memberName with the calling member's name when the argument is
        /// omitted, so the log shows which caller printed the list.
        /// </summary>
        private void PrintItemList(Dictionary<string, string> list, [CallerMemberName] string memberName = "")
        {
            FSLogger.Info("Caller : " + memberName);
            foreach (var item in list)
            {
                FSLogger.Info("  [" + item.Key + "] [" + item.Value + "]");
            }
        }
    }
}
