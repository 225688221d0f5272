/*
 * Builds the guide's pages from a configuration file and drives which page is on screen, the
 * window showing, and remote key routing. InitializePages must run first: it loads the shared
 * config, then creates an index page at position 0, followed by every valid detailed page in
 * category order. CreateAndShow raises the window and defers creating the first page to a 50 ms
 * timer. Navigation calls move mCurrentPage and mCurrentPagePos through mPageList, always skipping
 * pages that are not ready. Key events go to the current page, except the floating-menu Home key,
 * which is handed on after a 100 ms delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;

using Key = Tizen.NUI.Key;


namespace com.quavilor.tv.remoteguide
{
    public class PageManager : IDisposable
    {
        private static PageManager _instance = null;
        /// <summary>
        /// Created on first access; Dispose clears the backing field, so the next access builds a
        /// fresh, uninitialized manager.
        /// </summary>
        public static PageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PageManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Static, so it survives Dispose and is refilled in place by the next InitializePages.
        /// </summary>
        private static GuideConfig GuideConfig;


        /// <summary>
        /// Both pre-emptive pages stay null when pre-emptive pages are disabled; they are shown
        /// outside mPageList and never change mCurrentPagePos.
        /// </summary>
        private PageBase pagePrePairing;
        private PageBase pagePreComp;

        /// <summary>
        /// Maps each valid detailed page ID (main pages and sub pages) to its PageInfo; the index
        /// and pre-emptive pages are never added.
        /// </summary>
        private Dictionary<string, PageInfo> mPageIdDict = new Dictionary<string, PageInfo>();
        /// <summary>
        /// Position 0 is always the index page; PageInfo.Pos is an index into this list.
        /// </summary>
        private List<PageBase> mPageList;
        /// <summary>
        /// One inner list per kept category, holding only that category's main pages, in the same
        /// order as TextResources.CATEGORY_TITLE entries.
        /// </summary>
        private List<List<PageInfo>> mCategoryList;

        /// <summary>
        /// store the visited page id
        /// </summary>
        private List<string> mVisitedList;
        private bool mInited = false;
        /// <summary>
        /// Position in mPageList of the last list page shown; the pre-emptive pages leave it
        /// unchanged.
        /// </summary>
        private int mCurrentPagePos = 0;
        private PageBase mCurrentPage = null;
        private Timer mShowTimer = null;
        /// <summary>
        /// Set from mPageList.Count after page creation and reset to 0 by Dispose.
        /// </summary>
        public int pageCount = 0;

        /// <summary>
        /// Save page effect data
        /// Key = Page ID
        /// value = page effect
        /// </summary>
        private Dictionary<string, Animation> mPageIdEffectDict = new Dictionary<string, Animation>();

        private PageManager()
        {
        }

        /// <summary>
        /// A second call is ignored until Dispose resets mInited. The config is loaded before
        /// resources, KPI logging and key positions are set up, because each of these reads from
        /// it.
        /// </summary>
        public void InitializePages(string configFile)
        {
            Logger.Info("InitializePages");
            if (mInited) {
                Logger.Error("already initialized, return");
                return;
            }
            if (GuideConfig == null)
            {
                GuideConfig = new GuideConfig();
            }
            // The config is passed by ref, so GetGuideConfig fills or replaces the static
            // instance.
            ConfigManager.Instance?.GetGuideConfig(configFile, ref GuideConfig);
            ImageResources.UpdateResByControllerType(GuideConfig?.Resources);
            KPILOG.Init(GuideConfig?.KPIServiceName);

            UpdateKeyPosMapping(GuideConfig?.KeyPosConfig);
            
            mPageList = new List<PageBase>();
            mCategoryList = new List<List<PageInfo>>();
            mVisitedList = new List<string>();
            mPageIdDict.Clear();
            mPageIdEffectDict.Clear();

            mCurrentPagePos = 0;
            
            CreatePages();
            // Counts the index page plus every valid detailed page, including sub pages.
            pageCount = mPageList.Count;

            mInited = true;
            mWinResized = false;
        }
        
        /// <summary>
        /// Picks the key position set for the current smart control type. When the type has no
        /// entry, it uses the "default" entry, and the indexer throws if that key is also missing.
        /// </summary>
        public void UpdateKeyPosMapping(Dictionary<string, KeyPosDef> config)
        {
            var sControlType = Utils.GetSmartControlType();
            var sControlTypeStr = sControlType.ToString();

            KeyPosDef keyPosMap = null;
            GuideConfig?.KeyPosConfig.TryGetValue(sControlTypeStr, out keyPosMap);
            
            if (keyPosMap == null)
            {
                keyPosMap = GuideConfig?.KeyPosConfig["default"];
            }
            
            GUIDefine.InitializeKeyPosDef(keyPosMap);
        }

        private void CreatePages()
        {
            CreatePreEmptivePages();
            CreateDetailedPages();
        }

        /// <summary>
        /// Uses Utils.CheckConditions on the PreEmptiveEnabled setting; when it fails, both
        /// pre-emptive fields keep their previous values.
        /// </summary>
        public void CreatePreEmptivePages()
        {
            if (!Utils.CheckConditions(GuideConfig.PreEmptiveEnabled))
            {
                Logger.Info("PreEmptive Pages disabled. Return.");
                return;
            }
            pagePrePairing = new PagePreEmptivePairing(ConfigManager.Instance.GetPageConfig(GuideConfig.PrePairingConfig));
            pagePreComp = new PagePreEmptiveComp(ConfigManager.Instance.GetPageConfig(GuideConfig.PreCompConfig));
        }

        /// <summary>
        /// count always equals the position the next page will get in mPageList. That is why it
        /// starts at 1 once the index page has been added, and rises only for valid pages.
        /// </summary>
        public void CreateDetailedPages()
        {
            int count = 0;

            var page_index = new PageIndex(ConfigManager.Instance.GetPageConfig(GuideConfig.IndexConfig));
            mPageList.Add(page_index);
            count++;
            // An exception stops the build but keeps every page and category added so far, so the
            // guide runs with a partial set.
            try
            {
                // row counts kept categories and col counts main pages within the current
                // category. They are stored crosswise, as PageInfo.Col and PageInfo.Row.
                int row = 0, col = 0;
                foreach (var category in GuideConfig.CategoryList)
                {
                    col = 0;
                    List<PageInfo> pageInfos = new List<PageInfo>();
                    foreach (var subpath in category.PageList)
                    {
                        PageConfig pageConfig = ConfigManager.Instance.GetPageConfig(subpath);
                        if (pageConfig == null)
                        {
                            continue;
                        }
                        PageBase page = new PageBase(pageConfig);
                        if (page.IsValid())
                        {
                            // A page effect is recorded only when both its start and end
                            // timestamps are set.
                            if (pageConfig.Effect?.StartTimestamp != null &&
                                pageConfig.Effect?.EndTimestamp != null)
                            {
                                mPageIdEffectDict[page.ID] = pageConfig.Effect;
                            }

                            // Sub pages share the slot of the main page before them. For example,
                            // a category holding main A, sub B and main C gives A Pos 1, Row 0; B
                            // Pos 2, Row 0; C Pos 3, Row 1. A sub page that comes first in its
                            // category gets Row -1.
                            PageInfo pageInfo = new PageInfo
                            {
                                Name = page.PageName,
                                Id = page.ID,
                                Pos = count,
                                Col = row,
                                Row = pageConfig.IsSubPage ? col-1 : col
                            };

                            Logger.Info($"#{pageInfo.Pos}, [page] {pageInfo.Id}, [col] {pageInfo.Col}, [row] {pageInfo.Row}");

                            //if main page, save to list for index page creation
                            if (!pageConfig.IsSubPage)
                            {
                                pageInfos.Add(pageInfo);
                                col++;
                            }

                            mPageIdDict[pageInfo.Id] = pageInfo;
                            mPageList.Add(page);
                            count++;
                        }
                        else
                        {
                            Logger.Error("Page invalid. Disposing Page.");
                            page.Dispose();
                            page = null;
                        }
                    }
                    //if there is valid pages, add to category list and set title conditions
                    if (col != 0)
                    {
                        TextResources.CATEGORY_TITLE.Add(TextResources.TranslateSIDConfig(category.CategorySID));
                        mCategoryList.Add(pageInfos);
                        row++;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
            }

        }

        /// <summary>
        /// Returns the number of distinct page IDs passed to AddToVisited and logs them.
        /// </summary>
        public int GetVisitedCount()
        {
            int count = mVisitedList.Count;
            string visitedPages = String.Join(",", mVisitedList);
            Logger.Info($"Total visited num = {count}, Page Visited: {visitedPages}");
            return count;
        }

        /// <summary>
        /// Null or empty IDs are ignored, and each ID is stored at most once.
        /// </summary>
        public void AddToVisited(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            if (!mVisitedList.Contains(id))
            {
                mVisitedList.Add(id);
            }
        }

        /// <summary>
        /// Returns all categories' main pages as one list in category order, keeping only those
        /// whose page is currently ready.
        /// </summary>
        public void GetKeyPageList(out List<PageInfo> pages)
        {
            //flattern list, get all "ready" pages only
            pages = mCategoryList
                    .SelectMany(pageInfos => pageInfos.Where(page => mPageList[page.Pos].IsReady()))
                    .ToList();
        }

        /// <summary>
        /// Keeps the category nesting, but filters each inner list by readiness. An inner list may
        /// come back empty while the category still counts in GetCategoryCount.
        /// </summary>
        public void GetCategoryPageList(out List<List<PageInfo>> categoryLists)
        {
            categoryLists = mCategoryList
                    .Select(pageInfos => pageInfos.Where(page => mPageList[page.Pos].IsReady()).ToList())
                    .ToList();
        }

        /// <summary>
        /// The dictionary returned is the live field, so callers see later changes.
        /// </summary>
        public Dictionary<string, Animation> GetEffectDict()
        {
            return mPageIdEffectDict ?? new Dictionary<string, Animation>();
        }


        public int GetCategoryCount()
        {
            // Returns 4 only before InitializePages has created the category list.
            return mCategoryList?.Count ?? 4;
        }

        /// <summary>
        /// Only the window is shown here; the first page is created and shown later, by
        /// OnShowTimer.
        /// </summary>
        public void CreateAndShow()
        {
            Logger.Info("CreateAndShow");
            if (!mInited || mPageList == null) {
                Logger.Error("not initialized, return");
                return;
            }

            try
            {
                Tizen.TV.Application.AppContextExtension.SetUIType(Tizen.TV.Application.UIType.Default);
                Window.Instance.SetTransparency(false);
                Window.Instance.Show();
                Window.Instance.Raise();

                StartShowTimer();
                
                Logger.Info("CreateAndShow done");
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        public bool IsShow()
        {
            // False before the first show timer fires, and after a pre-emptive jump while
            // pre-emptive pages are disabled.
            return mCurrentPage != null;
        }

        private bool mWinResized = false;
        /// <summary>
        /// Forwards the new size to the showing page only; nothing is stored for a page shown
        /// later.
        /// </summary>
        public void WindowResized(int w, int h)
        {
            Logger.Info("WindowResized");
            if (null != mCurrentPage) {
                mCurrentPage.WindowResized(w, h);
            }
            
        }


        public void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (!mInited)
            {
                Logger.Error("Not initialized, return");
                return;
            }
            if (mCurrentPage == null)
            {
                Logger.Error("Not page is showing, return");
                return;
            }

            // The floating-menu Home key is consumed on both key down and key up. Only key up
            // schedules the bypass, and the current page never sees this key.
            if ((e.Key.KeyPressedName == "XF86Home") && (Utils.IsFloatingMenuKeyEvent(e)))
            {
                if (e.Key.State == Key.StateType.Up)
                {
                    StartByPassTimer();
                }

                return;
            }

            // Any state other than Down, including an unrecognized state, is treated as key up.
            if (e.Key.State == Key.StateType.Down)
            {
                mCurrentPage.OnKeyDown(sender, e);
            }
            else
            {
                mCurrentPage.OnKeyUp(sender, e);
            }

        }
        
        /// <summary>
        /// Runs once: it disposes its own timer, then shares the Home key and passes floating-menu
        /// key events on. Returning false also tells the timer not to repeat.
        /// </summary>
        public virtual bool OnByPassTimer(object source, Timer.TickEventArgs e)
        {
            Logger.Info("OnTimer");

            StopByPassTimer();

            RemoteKeyController.HomeKeyShared();
            RemoteKeyController.ByPassFloatingMenuKeyEvents();

            return false;
        }

        protected void StopByPassTimer()
        {
            Logger.Info("StopTimer");

            // Timer 객체 삭제
            if (null != mByPassTimer)
            {
                Logger.Info("DisposeTimer");

                mByPassTimer.Stop();
                mByPassTimer.Tick -= OnByPassTimer;
                mByPassTimer.Dispose();
                mByPassTimer = null;
            }
        }

        /// <summary>
        /// Any pending bypass is cancelled first, so repeated Home releases restart the 100 ms
        /// delay instead of stacking several timers.
        /// </summary>
        protected void StartByPassTimer()
        {
            Logger.Info("StartTimer");

            // Timer 객체 초기화
            StopByPassTimer();

            // Create new Timer
            mByPassTimer = new Timer(100);
            mByPassTimer.Tick += OnByPassTimer;

            mByPassTimer.Start();
        }
        

        private Timer mByPassTimer = null;
                

        /// <summary>
        /// goto next with respect to the current page pos
        /// </summary>
        public void GotoNextPage()
        {
            // Returns -1 at the end of the list, and then nothing changes.
            var nextPos = FindNext();
            Logger.Info($"goto next, current = {mCurrentPage?.ID}, Find Next {nextPos}");
            if (nextPos >= 0)
            {
                Logger.Info($"Destroy current page, next pos = {nextPos}");
                // Compares by mCurrentPagePos, not mCurrentPage. Only when both title type and
                // container type match is the lighter Destroy used; otherwise the template is
                // disposed as well.
                if (mPageList[mCurrentPagePos].TitleType != mPageList[nextPos].TitleType ||
                    mPageList[mCurrentPagePos].ContainerType != mPageList[nextPos].ContainerType)
                {
                    mCurrentPage?.DisposeTemplate();
                }
                else
                {
                    mCurrentPage?.Destroy();
                }

                mCurrentPagePos = nextPos;
                mCurrentPage = mPageList[mCurrentPagePos];
                mCurrentPage.Create();
                mCurrentPage.Show();
            }
            Logger.Info("next done, current = " + mCurrentPage?.ID);
        }
        

        /// <summary>
        /// goto previous with respect to the current page pos
        /// </summary>
        public void BackToPreviousPage()
        {
            // Returns -1 when no earlier page is ready, for example on the index page, and then
            // nothing changes.
            var previousPos = FindPrevious();
            Logger.Info($"back to previous, current = {mCurrentPage?.ID}, Find Previous {previousPos}");
            if (previousPos >= 0)
            {
                Logger.Info($"Destroy current page, previous pos = {previousPos}");
                // Same template rule as GotoNextPage, checked between the target and the list page
                // at the current position.
                if (mPageList[previousPos].TitleType != mPageList[mCurrentPagePos].TitleType ||
                    mPageList[previousPos].ContainerType != mPageList[mCurrentPagePos].ContainerType)
                {
                    mCurrentPage?.DisposeTemplate();
                }
                else
                {
                    mCurrentPage?.Destroy();
                }

                mCurrentPagePos = previousPos;
                mCurrentPage = mPageList[mCurrentPagePos];
                mCurrentPage.Create();
                mCurrentPage.Show();
            }
            Logger.Info("previous done, current = " + mCurrentPage?.ID);
        }

        /// <summary>
        /// Jump to page with specific pos
        /// </summary>
        /// <param name="pos"></param>
        public void GotoPagePos(int pos)
        {
            Logger.Info($"goto page pos {pos}, current = {mCurrentPage?.ID}");

            // Out-of-range positions are logged and ignored; the current page stays shown.
            if (pos >= mPageList.Count || pos < 0)
            {
                Logger.Info($"Invalid pos input {pos}, totalPageCount {mPageList.Count}");
                return;
            }

            if (mPageList[pos].IsReady())
            {
                // The ID of the page being left is captured before the switch, so the index page
                // can focus that page's tile.
                var pageId = mCurrentPage?.ID ?? "";
                mCurrentPagePos = pos;

                Logger.Info($"Destroy current page, goto pos = {pos}");
                // Unlike next and previous, a jump always disposes the template, whatever the
                // layout types.
                mCurrentPage?.DisposeTemplate();

                mCurrentPage = mPageList[mCurrentPagePos];
                mCurrentPage.Create();

                // Position 0 is the index page. Leaving a detailed page focuses its category and
                // slot there; for example, a page stored with Col 1, Row 2 focuses tile (1, 2). An
                // unknown or empty ID focuses (0, 0).
                if (pos == 0)
                {
                    PageInfo pageInfo;
                    if (!mPageIdDict.TryGetValue(pageId, out pageInfo))
                    {
                        Logger.Error("page " + pageId + " not found in PageIdDict. Set focus to default");
                        mCurrentPage.UpdateIndexPageFocus(0, 0);
                    }
                    else
                    {
                        mCurrentPage.UpdateIndexPageFocus(pageInfo.Col, pageInfo.Row);
                    }

                }
                mCurrentPage.Show();
            }
            else
            {
                Logger.Error($"Page Pos {pos} not ready.");
            }
            Logger.Info("GotoPage done, current = " + mCurrentPage?.ID);

        }

        public void JumpToPreEmptivePage()
        {
            // When pre-emptive pages are disabled, pagePrePairing is null, so this clears the
            // current page and IsShow turns false.
            mCurrentPage?.DisposeTemplate();
            mCurrentPage = pagePrePairing;
            mCurrentPage?.Create();
            mCurrentPage?.Show();
        }

        /// <summary>
        /// Moves from the pairing page to the pre-emptive completion page, using the same null-safe
        /// steps as JumpToPreEmptivePage.
        /// </summary>
        public void PreEmptiveNextPage()
        {
            mCurrentPage?.DisposeTemplate();
            mCurrentPage = pagePreComp;
            mCurrentPage?.Create();
            mCurrentPage?.Show();
        }


        /// <summary>
        /// Set Page to 1st page and show
        /// </summary>
        public void RestorePagePos()
        {
            Logger.Info("Restore Page Pos");
            mCurrentPage?.DisposeTemplate();
            mCurrentPagePos = 0;
            mCurrentPage = mPageList[mCurrentPagePos];
            // If the index page is not ready, the scan starts from position 0 and shows the first
            // ready page after it.
            if (!mCurrentPage.IsReady())
            {
                mCurrentPagePos = FindNext();
                mCurrentPage = mPageList[mCurrentPagePos];
            }
            mCurrentPage?.Create();
            mCurrentPage?.Show();
        }

        /// <summary>
        /// Logs a SelectButton KPI event for the page being left, and marks the next entry as
        /// coming from the index page, before the jump is validated.
        /// </summary>
        public void JumpToPage(object sender, int pos)
        {
            Logger.Info($"Jump to page with pos {pos}, current = {mCurrentPage?.ID}");
            KPILOG.SendKPIEventLog( mCurrentPage?.KPIEventName, mCurrentPage?.KPICategory, "SelectButton");
            KPILOG.SetCurrentEnterBy("IndexPage");

            GotoPagePos(pos);
        }

        /// <summary>
        /// Needs a page on screen; with none shown, reading mCurrentPage.ID throws.
        /// </summary>
        public string GetCurrentID()
        {
            return mCurrentPage.ID;
        }

        public string GetCurrentCurrentPageKPIEventName()
        {
            return mCurrentPage.KPIEventName;
        }
        public string GetCurrentCurrentPageKPICategory()
        {
            return mCurrentPage.KPICategory;
        }
        /// <summary>
        /// Returns the category index stored as PageInfo.Col. Pages outside mPageIdDict, such as
        /// the index and pre-emptive pages, give -1, and so does any exception, such as no current
        /// page.
        /// </summary>
        public int GetCurrentCategoryIdx()
        {
            try
            {
                PageInfo pageInfo;
                if (!mPageIdDict.TryGetValue(mCurrentPage.ID, out pageInfo))
                {
                    Logger.Error(mCurrentPage.ID + " does not exist in dict. Return -1.");
                    return -1;
                }

                return pageInfo.Col;
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
                return -1;
            }
        }

        /// <summary>
        /// to be use when expect next page should be shown
        /// goto the next ready page from current page position
        /// </summary>
        public int FindNext()
        {
            for (var i = mCurrentPagePos + 1; i < mPageList.Count; i++)
            {
                if (mPageList[i].IsReady())
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// goto the previous ready page from current page position
        /// </summary>
        public int FindPrevious()
        {
            // Scans backward, so the index page at 0 can be returned when it is ready.
            for (var i = mCurrentPagePos - 1; i >= 0; i--)
            {
                if (mPageList[i].IsReady())
                {
                    return i;
                }
            }
            return -1;
        }

        
        protected void StopShowTimer()
        {
            Logger.Info("StopShowTimer");

            // Timer 객체 삭제
            if (null != mShowTimer)
            {
                mShowTimer.Stop();
                mShowTimer.Tick -= OnShowTimer;
                mShowTimer.Dispose();
                mShowTimer = null;
            }
        }

        /// <summary>
        /// An existing timer is restarted rather than replaced, so repeated calls leave one handler
        /// attached.
        /// </summary>
        protected void StartShowTimer()
        {
            Logger.Info("StartShowTimer");

            // Create new Timer
            if (null == mShowTimer)
            {
                mShowTimer = new Timer(50);
                mShowTimer.Tick += OnShowTimer;
            }
            mShowTimer.Start();
        }


        /// <summary>
        /// One-shot startup: when pre-emptive conditions hold, the pairing page is chosen;
        /// otherwise the first ready list page is. The page is created and shown before remote keys
        /// are grabbed. The timer is then disposed, and returning false also stops it repeating.
        /// </summary>
        public virtual bool OnShowTimer(object source, Timer.TickEventArgs e)
        {
            Logger.Info("OnShowTimer");
			
			if (Utils.CheckConditions(GuideConfig.PreEmptiveEnabled)  && Utils.IsPreemptiveValid()) 
			{ 
                 mCurrentPage = pagePrePairing;
            }
            else
            {
                mCurrentPagePos = 0;
                mCurrentPage = mPageList[mCurrentPagePos];
                if (!mCurrentPage.IsReady())
                {
                    mCurrentPagePos = FindNext();
                    mCurrentPage = mPageList[mCurrentPagePos];
                }
            }
            mCurrentPage.Create();
            mCurrentPage.Show();


            RemoteKeyController.Init();
            RemoteKeyController.GrabKeys();
            
            // Forces a resize pass, with zero dimensions, when the screen is not portrait or when
            // mWinResized is set.
            if (!Utils.IsPortrait() || mWinResized)
            {
                mCurrentPage.WindowResized(0, 0);
            }
            
            StopShowTimer();
            return false;
        }
        
        /// <summary>
        /// Disposes only the page currently on screen and clears the lists and lookups. It resets
        /// mInited, so InitializePages can run again, and clears the singleton so the next Instance
        /// call builds a new manager.
        /// </summary>
        public void Dispose()
        {
            Logger.Info("Dispose");
            if (mCurrentPage != null)
            {
                mCurrentPage.Dispose();
                mCurrentPage = null;
            }
            StopShowTimer();
            mCurrentPagePos = 0;
            pageCount = 0;
            mPageList.Clear();

            foreach (var category in mCategoryList)
            {
                category.Clear();
            }
            mVisitedList.Clear();
            mPageIdDict.Clear();
            mInited = false;
            _instance = null;
        }
    }
}
