/*
 * Sets up and starts the wizard as a singleton. Initialize reads library and page data, maps each
 * page to its record and each activity to a style, creates dotnet activities and registers their
 * pages, and wraps pages of native activities as legacy pages. StartWizard then builds the valid
 * page list with step numbers and shows the first page that is not skipped. When native pages
 * exist, the start waits for ShowWizard or a 20-second timer, whichever comes first, and the page
 * list is shared with the interaction manager as JSON. Resume, Pause, Terminate and
 * AppControlReceived forward to every dotnet activity.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Wizard.Core.Utils;
using Tizen.TV.Service.Wizard.Core.Legacy;
using Tizen.TV.UIFW.UIConfig;

using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// TV Wizard class to control overall wizard actions
    /// </summary>
    /// <code>
    ///var wizardManager = Tizen.TV.Service.CoBA.Common.Singleton<WizardAppManager>.GetInstance();
    /// </code>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812", Justification="WizardAppManager is used through Singleton")]
    internal sealed partial class WizardAppManager : Singleton<WizardAppManager>, IWizardPageControlListener
    {
        /// <summary>
        /// native page style string
        /// </summary>
        public const string WIZARD_STYLE_NATIVE = "native";

        /// <summary>
        /// dotnet page style string
        /// </summary>
        public const string WIZARD_STYLE_DOTNET = "dotnet";

        /// <summary>
        /// All library list
        /// </summary>
        public Dictionary<string, string> AllLibList { get; protected set; } = new Dictionary<string, string>();

        /// <summary>
        /// All page list
        /// </summary>
        public Dictionary<string, PageData> AllPageList { get; protected set; } = new Dictionary<string, PageData>();

        /// <summary>
        /// All activity list
        /// </summary>
        public Dictionary<string, string> AllActivityList { get; protected set; } = new Dictionary<string, string>();

        /// <summary>
        /// Valid page list
        /// </summary>
        public List<string> ValidPageList { get; protected set; } = new List<string>();

        /// <summary>
        /// Valid page step number list
        /// </summary>
        public Dictionary<string, int> ValidPageStepNumberList { get; protected set; } = new Dictionary<string, int>();

        /// <summary>
        /// Valid page style list
        /// </summary>
        public Dictionary<string, string> ValidPageStyleList { get; protected set; } = new Dictionary<string, string>();

        /// <summary>
        /// Set in Initialize when any library has the native style; it decides whether startup
        /// waits and whether page lists are exchanged as JSON.
        /// </summary>
        private bool hasNative = false;

        /// <summary>
        /// Pending start timer. A non-null value means StartWizard has not yet run on the native
        /// path, which is how ShowWizard and the tick avoid starting twice.
        /// </summary>
        private Timer timer = null;

        /// <summary>
        /// Index into ValidPageList of the page shown. It is -1 until StartWizard sets it, and it
        /// may pass either end of the list while navigation searches.
        /// </summary>
        private int currentPageindex = -1;

        /// <summary>
        /// Index of the page being left, used to hide it after the motion.
        /// </summary>
        private int prevPageindex = -1;


        /// <summary>
        /// Timer that delays hiding the previous page after a move to a native page.
        /// </summary>
        private Timer waitDifferStylePageProc = null;


        /// <summary>
        /// Initialize
        /// </summary>
        ///<code>
        ///var wizardManager = Singleton<WizardAppManager>.GetInstance();
        ///wizardManager.Initialize();
        /// </code>
        public void Initialize()
        {
            FSLogger.Info();
            // Registers the fade callbacks once up front; each later move re-initializes them and
            // may re-add them in PrepareMotion.
            Singleton<WizardViewManager>.GetInstance().AddMotionEvent(OnFadeInAniFinished, OnFadeOutAniFinished);
            // Activity List Setting
            List<LibData> allLibList = Singleton<WizardDataParser>.GetInstance().GetLibDataList();
            foreach (LibData activity in allLibList)
            {
                // Library names must be unique, since Dictionary.Add throws on a repeated key;
                // hasNative latches true at the first native-style library.
                AllLibList.Add(activity.name, activity.style);
                FSLogger.Info("activity.name:" + activity.name + ", activity.style:" + activity.style);
                if (!hasNative && activity.style == WIZARD_STYLE_NATIVE)
                {
                    FSLogger.Info("has native page");
                    hasNative = true;
                }
            }

            // Page List Setting
            List<PageData> pageList = Singleton<WizardDataParser>.GetInstance().GetPageDataList();
            foreach (PageData page in pageList)
            {
                // Page names must likewise be unique keys.
                AllPageList.Add(page.page_name, page);

                // An activity keeps the style of its first page; later pages of the same activity
                // do not change it, and StartWizard uses this style for every page of that
                // activity.
                if(!AllActivityList.ContainsKey(page.activity_name))
                {
                    AllActivityList.Add(page.activity_name, page.style);
                }
            }

            FSLogger.Info(string.Format("AllLibList count {0}", AllLibList.Count));
            FSLogger.Info(string.Format("AllPageList count {0}", AllPageList.Count));


            foreach(KeyValuePair<string, string> activityData in AllActivityList)
            {
                FSLogger.Info("activity name: " + activityData.Key);
                // Only dotnet activities are created here, on the content layer; a null result is
                // passed over and its pages are not registered.
                if(activityData.Value == WIZARD_STYLE_DOTNET)
                {
                    WizardActivity appActivity = Singleton<WizardActivityManager>.GetInstance().Create(activityData.Key, Singleton<WizardViewManager>.GetInstance().ContentLayer);
                    if(null != appActivity)
                    {
                        Singleton<WizardPageManager>.GetInstance().Register(appActivity.ProdPageList);
                    }
                }
            }

            FSLogger.Info(string.Format("hasNative {0}", hasNative));
            if(hasNative)
            {
                Dictionary<string, IWizardProdPage> prodPageList = new Dictionary<string, IWizardProdPage>();

                foreach (KeyValuePair<string, PageData> pageData in AllPageList)
                {
                    // Pages whose activity is native become legacy pages sharing the content
                    // layer, and all of them are registered in one call.
                    if(AllActivityList[pageData.Value.activity_name] == WIZARD_STYLE_NATIVE)
                    {
                        prodPageList.Add(pageData.Value.page_name,  new WizardLegacyPage(pageData.Value.activity_name,pageData.Value.page_name, Singleton<WizardViewManager>.GetInstance().ContentLayer));
                    }
                }
                Singleton<WizardPageManager>.GetInstance().Register(prodPageList);

                FSLogger.Info(string.Format("Native page count {0}", prodPageList.Count));

                FSLogger.Info(string.Format("WizardType: {0}", Singleton<WizardContext>.GetInstance().WizardType));
                // Launch is requested with the wizard type and an empty second argument before the
                // start timer is armed.
                Singleton<WizardInteractionManager>.GetInstance().RequestLaunch(Singleton<WizardContext>.GetInstance().WizardType, "");

                // Workaround-Timer code start
                if(null != timer)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }

                // 20000 ms. Whichever comes first, this tick or ShowWizard, stops and clears the
                // timer before calling StartWizard, so the other path finds it null and does
                // nothing.
                timer = new Timer(20000);
                timer.Tick += (source, e) => {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                    FSLogger.Info("timer callback");
                    StartWizard();
                    // Returning false ends the timer after one tick.
                    return false;
                };
                timer.Start();
                // Workaround-Timer code end
            }
            else
            {
                // Without native pages nothing is awaited and the wizard starts at once.
                StartWizard();
            }
        }



        /// <summary>
        /// Show this wizard
        /// </summary>
        public void ShowWizard()
        {
            // Workaround-Timer code    start
            if(null != timer)
            {
                // Acts only while the start timer is pending; otherwise StartWizard has already
                // run or the wizard has no native pages.
                timer.Stop();
                timer.Dispose();
                timer = null;
                StartWizard();
            }
            // Workaround-Timer code    end
        }


        /// <summary>
        /// Resume
        /// </summary>
        public void Resume()
        {
            // Resume, Pause, Terminate and AppControlReceived walk AllActivityList the same way
            // and act only on dotnet-style activities, leaving native ones out.
            foreach(KeyValuePair<string, string> activityData in AllActivityList)
            {
                FSLogger.Info("key: " + activityData.Key + ", value: " + activityData.Value);
                if(activityData.Value == WIZARD_STYLE_DOTNET)
                {
                    Singleton<WizardActivityManager>.GetInstance().Resume(activityData.Key);
                }
            }
        }

        /// <summary>
        /// Pause
        /// </summary>
        public void Pause()
        {
            foreach (KeyValuePair<string, string> activityData in AllActivityList)
            {
                FSLogger.Info("key: " + activityData.Key + ", value: " + activityData.Value);
                if(activityData.Value == WIZARD_STYLE_DOTNET)
                {
                    Singleton<WizardActivityManager>.GetInstance().Pause(activityData.Key);
                }
            }
        }

        /// <summary>
        /// Terminate
        /// </summary>
        public void Terminate()
        {
            // Exit is requested first, then each dotnet activity is destroyed.
            Singleton<WizardInteractionManager>.GetInstance().RequestExit();

            foreach (KeyValuePair<string, string> activityData in AllActivityList)
            {
                FSLogger.Info("key: " + activityData.Key + ", value: " + activityData.Value);
                if(activityData.Value == WIZARD_STYLE_DOTNET)
                {
                    Singleton<WizardActivityManager>.GetInstance().Destroy(activityData.Key);
                }
            }
        }

        /// <summary>
        /// AppControl
        /// </summary>
        public void AppControlReceived(AppControlReceivedEventArgs e)
        {
            foreach (KeyValuePair<string, string> activityData in AllActivityList)
            {
                FSLogger.Info("key: " + activityData.Key + ", value: " + activityData.Value);
                if(activityData.Value == WIZARD_STYLE_DOTNET)
                {
                    Singleton<WizardActivityManager>.GetInstance().AppControlReceived(activityData.Key, e);
                }
            }
        }

        /// <summary>
        /// Builds ValidPageList, ValidPageStyleList and ValidPageStepNumberList from the parsed
        /// pages, publishes the step total, then shows the first page that is not skipped and
        /// starts the music.
        /// </summary>
        private void StartWizard()
        {
            List<PageData> pageList = Singleton<WizardDataParser>.GetInstance().GetPageDataList();
            FSLogger.Info(string.Format("GetPageDataList count {0}",pageList.Count) );
            int stepCnt = 0;
            int backupGroup = 0;
            int curGroup = 0;
            bool hasMemory = false;
            List<String> pageNameList = new List<String>();
            string originalList = "";

            Singleton<WizardLoadingManager>.GetInstance().FinishLoading();

            if (hasNative)
            {
                // With native pages, the page set may be narrowed to a JSON array of names stored
                // under finishLoading. When the key is absent, hasMemory stays false, the array
                // parses from "[]", and every page is considered.
                hasMemory = Singleton<WizardContext>.GetInstance().MemoryRegistered.TryGetValue("finishLoading", out originalList);
                JArray array = JArray.Parse(hasMemory ? originalList : "[]");
                string[] arrayToString = array.ToObject<string[]>();
                pageNameList.AddRange(arrayToString);
                FSLogger.Info(string.Format("Getpagelist : {0}, list : {1}", hasMemory, originalList));
                FSLogger.Info(string.Format("array count : {0}", array.Count));
                foreach (JToken token in array.Children())
                {
                    FSLogger.Info("page name : " + token.Value<string>().ToString());
                }
            }

            foreach (PageData page in pageList)
            {
                FSLogger.Info( string.Format("contains3 : {0}", pageNameList.Contains(page.page_name)));
                // A page is kept when no list was stored or the list names it, and only if
                // WizardPageManager.Activity accepts it.
                if (!hasMemory || pageNameList.Contains(page.page_name))
                {
                    FSLogger.Info("page name2 : " + page.page_name);
                    if (Singleton<WizardPageManager>.GetInstance().Activity(page.page_name))
                    {
                        FSLogger.Info("pagename : " + page.page_name);
                        ValidPageList.Add(page.page_name);
                        // The style comes from the page's activity as recorded in AllActivityList,
                        // not from the page record.
                        ValidPageStyleList.Add(page.page_name, AllActivityList[page.activity_name]) ;

                        // A group change to any value other than -1 starts a new step, and a -1
                        // group resets backupGroup without counting. Example: groups 1, 1, 2, -1,
                        // 2 get steps 1, 1, 2, 2, 3, for a total of 3; leading pages of group 0
                        // get step 0.
                        if ((curGroup = AllPageList[page.page_name].group) != backupGroup)
                        {
                            if (curGroup != -1)
                            {
                                stepCnt++;
                            }
                            backupGroup = curGroup;
                        }
                        ValidPageStepNumberList.Add(page.page_name, stepCnt);
                    }
                }
            }
            // The final count is the last step number assigned, and it goes to both the context
            // and the view.
            Singleton<WizardContext>.GetInstance().TotalStepCount = stepCnt;
            Singleton<WizardViewManager>.GetInstance().SetTotalStepCount(stepCnt);

            if (hasNative)
            {
                // Rebuilds a JSON array of the kept names, adding a comma after each name that
                // differs from the last entry. Example: [A, B] yields ["A","B"], and an empty list
                // yields [].
                originalList = "[";
                foreach (string pageName in ValidPageList)
                {
                    originalList += "\"" + pageName + "\"";
                    if (pageName != ValidPageList[ValidPageList.Count - 1])
                    {
                        originalList += ",";
                    }
                }
                originalList += "]";
                Singleton<WizardInteractionManager>.GetInstance().NofityFinishLoading(originalList);
            }

            // Moves stay blocked while the first page is being set up.
            Singleton<WizardContext>.GetInstance().EnableToMove = false;
            currentPageindex = 0;

            for (; currentPageindex < ValidPageList.Count; currentPageindex ++)
            {
                if (Singleton<WizardPageManager>.GetInstance().Skip(ValidPageList[currentPageindex]) == false)
                {
                    // The first page is both previous and current, so the before and current
                    // names, styles and steps match.
                    prevPageindex = currentPageindex;
                    SetCurrentInfo(prevPageindex, currentPageindex);
                    FSLogger.Info("currentPage : " + ValidPageList[currentPageindex] + ", currentStyle: " + ValidPageStyleList[ValidPageList[currentPageindex]] );

                    // A dotnet first page is shown directly: it is recorded as FirstPageName,
                    // prepared, placed as the initial content view and animated with
                    // StartPageMotion(false), instead of going through the full move sequence.
                    if (ValidPageStyleList[ValidPageList[currentPageindex]] == WIZARD_STYLE_DOTNET)
                    {
                        Singleton<WizardContext>.GetInstance().FirstPageName = ValidPageList[currentPageindex];

                        Singleton<WizardPageManager>.GetInstance().Prepare(ValidPageList[currentPageindex], PageMovingDirections.Next);
                        Singleton<WizardViewManager>.GetInstance().InitContentView(Singleton<WizardPageManager>.GetInstance().GetPageLayout(ValidPageList[currentPageindex]));
                        Singleton<WizardViewManager>.GetInstance().StartPageMotion(false);
                    }
                    else
                    {
                        // A native first page takes the normal move sequence; with equal before
                        // and current styles, StartMotion only switches the top view, and
                        // FinishMotion re-enables moves and starts the hide timer.
                        NotifyForDifferStylePageMove(currentPageindex, PageMovingDirections.Next);
                        PrepareMotion();

                        SetCurrentInfo(prevPageindex, currentPageindex);
                        ProcessPage(PageMovingDirections.Next);

                        StartMotion();
                        FinishMotion();
                    }

                    break;
                }
                FSLogger.Info("skipped.");
            }

            // If every page was skipped, the index equals Count and EnableToMove stays false.
            if (currentPageindex >= ValidPageList.Count)
            {
                FSLogger.Info("all pages are skipped.");
            }
            else
            {
                FSLogger.Info("current page name:" + ValidPageList[currentPageindex]);
            }

            Singleton<WizardViewManager>.GetInstance().UpdateLayout();

            // Music starts after the layout update, and its result is not checked here.
            PlayBackgroundMusic();
        }

        /// <summary>
        /// Creates the background music object from WizardData's path; a false result, logged as an
        /// error, means creation failed.
        /// </summary>
        private bool PlayBackgroundMusic()
        {
            FSLogger.Info("BGMPath: " + WizardData.GetBGMPath());
            if(Singleton<WizardBackgroundMusic>.GetInstance().Create(WizardData.GetBGMPath()) == false)
            {
                FSLogger.Error("BGM Create Failed");
                return false;
            }
            FSLogger.Info("play BGM");
            return true;
        }
    }
}
