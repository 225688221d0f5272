/*
 * Holds the multi-view screen layouts in two forms: an ordered list and a dictionary keyed by
 * layout name. It answers which layout to show next for an action. Initialize must run first: it
 * empties both collections, fills them with built-in default layouts and selects the default
 * two-screen layout as current. InitializeAsync then reads layout JSON files on a background task
 * and adds each layout whose key is not already present. Name lookups record the found layout's
 * list position in curIndex, and several callers reuse that position, so the list, the dictionary
 * and curIndex are changed under one shared lock.
 */
using MSView.Common;
using MSView.Controls.MVLayout.Interface;
using MSView.Controls.ScreenSwitch;
using MSView.Models.MVLayout;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.MVLayout.Manager
{
    class MVLayoutDataManager : IMVLayoutDataManager, IDisposable
    {
        /// <summary>
        /// Layouts in load order. Each item's Index equals its position here, which is what lets
        /// curIndex index straight into this list.
        /// </summary>
        private List<MVLayoutStyleJson> MVLayoutStyle;
        private List<MVLayoutStyleJson> DefaultStyleList;
        /// <summary>
        /// Holds the same layout objects as MVLayoutStyle, keyed by name. Keys already present are
        /// skipped, so the first source that defines a name wins.
        /// </summary>
        private Dictionary<string, MVLayoutStyleJson> MVLayoutDictionary;
        /// <summary>
        /// Position in MVLayoutStyle of the most recently selected layout. It is also the cursor
        /// for GetLayoutByOrdered and the fallback returned when a name lookup misses.
        /// </summary>
        private int curIndex;
        /// <summary>
        /// Read directly by the GetNextLayout variants. Only the CurrentLayout setter and
        /// Initialize replace it; the next-layout queries never do.
        /// </summary>
        private MVLayoutStyleJson curLayout;
        public MVLayoutStyleJson CurrentLayout
        {
            get => curLayout;
            set
            {
                // value must be non-null, because its LayoutID is read for the log before the
                // assignment. Setting this does not move curIndex.
                FSLogger.Error("CurrentLayout changed to " + value.LayoutID);
                curLayout = value;
            }
        }
        /// <summary>
        /// Created and started by InitializeAsync. WaitUntilLoadingIsCompleted blocks on it when a
        /// lookup misses.
        /// </summary>
        private Task asyncTask;
        /// <summary>
        /// Guards MVLayoutStyle, MVLayoutDictionary and curIndex, which the loader task and callers
        /// on other threads change together.
        /// </summary>
        private readonly object layoutLock = new object();
        /// <summary>
        /// Set once a file load pass returns. While it is false, a missed name lookup waits for the
        /// loader instead of falling back at once.
        /// </summary>
        private bool isALLMVLayoutLoadDone = false;

        /// <summary>
        /// Milliseconds passed to Task.Wait. If the task has not completed successfully by then,
        /// the load is run again on the calling thread.
        /// </summary>
        private const int LOAD_ALL_MVLAYOUT_ASYNC_TIMEOUT = 60000; // 60 seconds

        public MVLayoutDataManager()
        {
            // Defaults are built once here. Each Initialize re-adds these same objects and
            // rewrites their Index.
            DefaultStyleList = GetDefaultLayoutList();
            curIndex = 0;
            MVLayoutStyle = new List<MVLayoutStyleJson>();
            MVLayoutDictionary = new Dictionary<string, MVLayoutStyleJson>();
        }

        public void Dispose()
        {
            FSLogger.Error("Dispose()");
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
            // Clearing first means a repeated Initialize drops every layout loaded from files,
            // leaving only the defaults until InitializeAsync runs again.
            MVLayoutDictionary.Clear();
            MVLayoutStyle.Clear();
            LoadMVDefaultLayout();
        }

        public void InitializeAsync()
        {
            FSLogger.Info("InitializeAsync");
            // Returns at once. Layouts from files appear file by file as the task takes the lock
            // for each one.
            LoadAllMVLayout();
        }

        public MVLayoutStyleJson GetMVLayoutStyle(int index)
        {
            lock (layoutLock)
            {
                FSLogger.Error(string.Format("GetMVLayoutStyle {0} {1}", index, MVLayoutStyle.Count));
                // The index becomes the current position, so a later name miss or
                // GetLayoutByOrdered continues from here. An index outside the list throws
                // ArgumentOutOfRangeException.
                curIndex = index;
                return MVLayoutStyle[index];
            }
        }

        public MVLayoutStyleJson GetMVLayoutStyle(string name)
        {
            // A hit also moves curIndex to the found layout's position.
            if(TryGetLayout(name, out MVLayoutStyleJson found))
            {
                return found;
            }
            else
            {
                FSLogger.Error("Invalid case " + name + " not included in MVLayoutDictionary");
                // Before the background load finishes, the name may not have been read yet. In
                // that case the call waits for the loader, or reloads itself, before falling back.
                if (isALLMVLayoutLoadDone == false)
                {
                    WaitUntilLoadingIsCompleted();
                }
                
                // The name is not looked up again after waiting. The result is the layout at
                // curIndex: either the one last selected by a lookup, or position 0 if a load pass
                // has just reset it.
                return GetMVLayoutStyle(curIndex);
            }
        }

        public MVLayoutStyleJson GetMVDefaultMobileLayoutStyle(ScreenRotationType screenRotationType)
        {
            FSLogger.Error(string.Format("GetMVDefaultMobileLayoutStyle screenRotationType : {0}", screenRotationType));

            // The portrait choice depends on the panel ratio, while the landscape choice is the
            // same for every ratio.
            if (ResolutionConfig.PanelResolutionRatioType == ResolutionRatioType.Ratio_21_9)
            {
                return screenRotationType == ScreenRotationType.Portrait
                        ? GetMVLayoutStyle("L_Screen2_DEFAULT_LP")
                        : GetMVLayoutStyle("L_Screen2_DEFAULT_LL");
            }
            else
            {
                return screenRotationType == ScreenRotationType.Portrait
                        ? GetMVLayoutStyle("L_Screen2_SL_LP")
                        : GetMVLayoutStyle("L_Screen2_DEFAULT_LL");
            }
        }

        public global::System.Collections.Generic.List<LayoutChangeAction> GetActionList()
        {
            // Copies the current layout's action keys, so callers can change the returned list
            // without touching ActionMap.
            return new global::System.Collections.Generic.List<LayoutChangeAction>(CurrentLayout.ActionMap.Keys);
        }

        public MVLayoutStyleJson GetLayoutByOrdered()
        {
            lock (layoutLock)
            {
                // Wraps around. With three layouts and curIndex 2, this call returns item 2 and
                // leaves curIndex at 3; the next call resets it to 0 and returns item 0. An empty
                // list still throws, because item 0 does not exist.
                if (curIndex == MVLayoutStyle.Count)
                {
                    curIndex = 0;
                }

                return MVLayoutStyle[curIndex++];
            }
        }

        public ChangeLayoutResult GetNextLayout(LayoutChangeAction action, out MVLayoutStyleJson layout)
        {
            // Starts from curLayout. Neither overload changes curLayout; only curIndex moves,
            // through the lookups.
            return GetNextLayout(curLayout.LayoutID, action, out layout);
        }

        public ChangeLayoutResult GetNextLayout(string name, LayoutChangeAction action, out MVLayoutStyleJson layout)
        {
            // Looking up the source layout also sets curIndex to its position.
            layout = GetMVLayoutStyle(name);
            if (!layout.ActionMap.ContainsKey(action))
            {
                FSLogger.Error("Fail to get action. LayoutID:[" + name + "] Action:[" + action + "]");
                return ChangeLayoutResult.Fail;
            }

            // If the target name is unknown, GetMVLayoutStyle falls back to the layout at
            // curIndex, which was just set to the source. The check below then reports SameLayout
            // rather than Fail when that layout's LayoutID equals name, unless a finishing load
            // has reset curIndex.
            layout = GetMVLayoutStyle(layout.ActionMap[action]);

            // Compared against the requested name, not curLayout, so a transition can be queried
            // from any layout.
            if (name.Equals(layout.LayoutID))
            {
                FSLogger.Error("Both are the same layout");
                return ChangeLayoutResult.SameLayout;
            }

            FSLogger.Error(string.Format("GetNextLayout From:{0}, Action:{1}, To:{2}", name, action, layout.LayoutID));
            return ChangeLayoutResult.Success;
        }

        public ChangeLayoutResult GetScreenSizeChangeNextLayout(LayoutChangeAction action, out MVLayoutStyleJson layout, string name = null)
        {
            // In the screen size change case, action.ToString() have orientation such as "Screen1L_Screen2P".
            // so need to convert name to appropriate layout.
            // The name parameter can specify "layout to get action". If name is null, populate curLayout.LayoutID.


            // current layout : layout landscapePortrait CaseA : 2L_Maximization_Screen2_LS_PL
            // action : "Screen1L_Screen2P"
            // converted name : 2L_Maximization_Screen2_LS_PL_LP
            if (name == null)
            {
                // After this default, name is never null below, so the null test in the third
                // lookup only changes the outcome for an empty name.
                name = curLayout.LayoutID;
            }

            layout = GetMVLayoutStyle(name);

            if (!layout.ActionMap.ContainsKey(action))
            {
                FSLogger.Error("Fail to get action. LayoutID:[" + curLayout.LayoutID + "] Action:[" + action + "]");
                return ChangeLayoutResult.Fail;
            }

            // Without braces, the lock covers the whole if/else chain through the third lookup.
            // This keeps curIndex and layout chosen from one consistent dictionary state.
            lock (layoutLock)
            if (MVLayoutDictionary.ContainsKey(layout.ActionMap[action]))
            {
                curIndex = MVLayoutDictionary[layout.ActionMap[action]].Index;
                layout = MVLayoutDictionary[layout.ActionMap[action]];
            }
            else
            {
                // Second try: the target name with the orientation string from
                // ScreenSizeOrderControl appended, as in the example above.
                string convertedName = layout.ActionMap[action] + "_" + Singleton<ScreenSizeOrderControl>.GetInstance().GetOrientations();
                FSLogger.Error("converted name : " + convertedName);
                if (MVLayoutDictionary.ContainsKey(convertedName))
                {
                    curIndex = MVLayoutDictionary[convertedName].Index;
                    layout = MVLayoutDictionary[convertedName];
                }
                else
                {
                    // Third try keeps the existing screen order. At this point layout is still the
                    // source layout, so its own orientation string is appended to the target name.
                    // If this also misses, layout stays the source layout.
                    string orientationForSubAVLayout = string.IsNullOrEmpty(name)
                                                        ? Singleton<ScreenSizeOrderControl>.GetInstance().GetOrientationsWithoutChangingOrder()
                                                        : layout.GetScreenOrientationsString();
                    string convertedNameWithoutChangingOrder = layout.ActionMap[action] + "_" + orientationForSubAVLayout;
                    FSLogger.Error("convertedNameWithoutChangingOrder : " + convertedNameWithoutChangingOrder);
                    if (MVLayoutDictionary.ContainsKey(convertedNameWithoutChangingOrder))
                    {
                        curIndex = MVLayoutDictionary[convertedNameWithoutChangingOrder].Index;
                        layout = MVLayoutDictionary[convertedNameWithoutChangingOrder];
                    }
                }
            }

            if (name.Equals(layout.LayoutID))
            {
                FSLogger.Error("Both are the same layout");
                return ChangeLayoutResult.SameLayout;
            }

            FSLogger.Error(string.Format("GetNextLayout From:{0}, Action:{1}, To:{2}", name, action, layout.LayoutID));
            return ChangeLayoutResult.Success;
        }

        public ChangeLayoutResult GetScreenSwitchNextLayout(LayoutChangeAction action, out MVLayoutStyleJson layout)
        {
            // In the screen switch case, action.ToString() does not have orientation.
            // so need to convert name to appropriate layout.

            // current layout : 2L_Maximization_Screen2_SL_LP
            //         action : "ChangeScreen1", "ChangeScreen2"
            //         convertedName : 2L_Maximization_Screen2_SL_LP_LP : layout behind
            //                         2L_Maximization_Screen2_LP_SL_LP : layout ahead

            layout = GetMVLayoutStyle(curLayout.LayoutID);

            if (!layout.ActionMap.ContainsKey(action))
            {
                FSLogger.Error("Fail to get action. LayoutID:[" + curLayout.LayoutID + "] Action:[" + action + "]");
                return ChangeLayoutResult.Fail;
            }

            // Unlike the screen-size variant, only the suffixed name is tried here; the bare
            // ActionMap target is never used directly.
            string convertedName = layout.ActionMap[action] + "_" + Singleton<ScreenSwitchControl>.GetInstance().GetOrientations();
            FSLogger.Error("converted name : " + convertedName);
            // This lock covers only the if statement. On a miss, layout stays the current layout,
            // so the check below can report SameLayout.
            lock (layoutLock)
            if (MVLayoutDictionary.ContainsKey(convertedName))
            {
                curIndex = MVLayoutDictionary[convertedName].Index;
                layout = MVLayoutDictionary[convertedName];
            }

            // Compares against curLayout, because this variant always starts from the current
            // layout.
            if (curLayout.LayoutID.Equals(layout.LayoutID))
            {
                FSLogger.Error("Both are the same layout");
                return ChangeLayoutResult.SameLayout;
            }

            FSLogger.Error(string.Format("GetNextLayout From:{0}, Action:{1}, To:{2}", curLayout.LayoutID, action, layout.LayoutID));
            return ChangeLayoutResult.Success;
        }

        /// <summary>
        /// Initialize also uses this to choose the starting current layout.
        /// </summary>
        public MVLayoutStyleJson GetMVDefaultLayout()
        {
            return GetMVLayoutStyle("L_Screen2_DEFAULT_LL");
        }

        public MVLayoutStyleJson GetMVFullScreenLayout()
        {
            return GetMVLayoutStyle("FullScreen");
        }

        public MVLayoutStyleJson GetPortraitMVScreenMaximizationTypeLayout(MaximizationType currentType)
        {
            switch(currentType)
            {
                case MaximizationType.Screen1:
                    return GetMVLayoutStyle("P_Maximization_Screen2_LS_PL");
                case MaximizationType.Screen2:
                    return GetMVLayoutStyle("P_Maximization_Screen2_SL_LP");
                case MaximizationType.Default:
                    return GetMVLayoutStyle("P_Maximization_Screen2_DEFAULT_PP");
                // Any value other than the three handled, such as None, yields null. The landscape
                // version below behaves the same way.
                default:
                    return null;
            }
        }

        public MVLayoutStyleJson GetLandscapeMVScreenMaximizationTypeLayout(MaximizationType currentType)
        {
            switch (currentType)
            {
                case MaximizationType.Screen1:
                    return GetMVLayoutStyle("L_Maximization_Screen2_LS_PL");
                case MaximizationType.Screen2:
                    return GetMVLayoutStyle("L_Maximization_Screen2_SL_LP");
                case MaximizationType.Default:
                    return GetMVLayoutStyle("L_Maximization_Screen2_DEFAULT_PP");
                default:
                    return null;
            }
        }

        public MVLayoutStyleJson GetMVScreenMaximizationTypeLayout(DeviceRotationType deviceRotationType, MaximizationType currentType)
        {
            // None means no screen is maximized, so there is no maximization layout to return.
            if (currentType == MaximizationType.None)
            {
                return null;
            }

            // Every rotation other than Portrait uses the landscape set.
            if (deviceRotationType == DeviceRotationType.Portrait)
            {
                return GetPortraitMVScreenMaximizationTypeLayout(currentType);
            }
            else
            {
                return GetLandscapeMVScreenMaximizationTypeLayout(currentType);
            }
        }

        public MaximizationType GetNextMaximizationType(MaximizationType currentType, MSView.Models.MVLayout.ScreenInfo screenInfo)
        {
            if(currentType == MaximizationType.None)
            {
                // From None, ScreenInfo1 maximizes screen 1, and any other screen maximizes screen
                // 2.
                return screenInfo == MSView.Models.MVLayout.ScreenInfo.ScreenInfo1 ? MaximizationType.Screen1 : MaximizationType.Screen2;
            }
            else if(currentType == MaximizationType.Screen1 && screenInfo == MSView.Models.MVLayout.ScreenInfo.ScreenInfo2)
            {
                // Acting on the other screen while one is maximized moves to Default. For example,
                // Screen1 with ScreenInfo2 gives Default.
                return MaximizationType.Default;
            }
            else if(currentType == MaximizationType.Screen2 && screenInfo == MSView.Models.MVLayout.ScreenInfo.ScreenInfo1)
            {
                return MaximizationType.Default;
            }

            // All remaining pairs keep the current type: Screen1 with ScreenInfo1, Screen2 with
            // ScreenInfo2, and Default with any screen.
            return currentType;
        }

        private void LoadMVDefaultLayout()
        {
            using (CheckTime checkTime = new CheckTime("LoadMVDefaultLayout"))
            {
                foreach (MVLayoutStyleJson item in DefaultStyleList)
                {
                    // Each default takes the next curIndex value as its Index. Starting from 0, as
                    // after construction, three defaults get 0, 1 and 2, matching their list
                    // positions.
                    item.Index = curIndex++;
                    MVLayoutStyle.Add(item);
                    MVLayoutDictionary[item.LayoutID] = item;
                }

                // The lookup also moves curIndex from the count of defaults back to the default
                // layout's position.
                curLayout = GetMVDefaultLayout();
            }
        }

        private void LoadAllMVLayout()
        {
            // Exceptions are caught inside the task, so it ends as completed rather than faulted;
            // an exception only skips setting the done flag.
            asyncTask = new Task(() =>
            {
                try
                {
                    LoadMVLayout();
                    // Set after LoadMVLayout returns, even when that method stopped early on an
                    // error it caught itself.
                    isALLMVLayoutLoadDone = true;
                }
                catch(Exception e)
                {
                    FSLogger.Exception(e);
                }
            });
            // Start is needed because a task built with its constructor is not scheduled until
            // started.
            asyncTask.Start();
        }

        private void LoadMVLayout()
        {
            try
            {
                FSLogger.Info("LoadMVLayout Start");

                // Files are processed in list order. Because existing keys are skipped, a name
                // defined among the defaults or in an earlier file takes precedence.
                List<string> layoutList = GetLayoutList();

                layoutList.ForEach(LayoutPath =>
                {
                    // A missing file is only logged; the remaining paths are still read.
                    if (global::System.IO.File.Exists(LayoutPath))
                    {
                        FSLogger.Info("LoadMVLayout In [" + LayoutPath + "]");

                        string jsontxt = global::System.IO.File.ReadAllText(LayoutPath);
                        // Each file is a JSON object whose keys become the dictionary keys. A
                        // layout's own LayoutID is not checked against its key.
                        var deserializeObject = JsonConvert.DeserializeObject<Dictionary<string, MVLayoutStyleJson>>(jsontxt);
                        // A file holding JSON null deserializes to null and adds nothing.
                        if (deserializeObject != null)
                        {
                            // The lock is taken once per file and covers its whole foreach, so
                            // readers see all of a file's layouts appear together.
                            lock (layoutLock)
                            foreach (KeyValuePair<string, MVLayoutStyleJson> keyValue in deserializeObject)
                            {
                                // The check and the add happen under one lock. This also keeps a
                                // second pass, run by WaitUntilLoadingIsCompleted while this task
                                // is still running, from adding a key twice.
                                if (MVLayoutDictionary.ContainsKey(keyValue.Key))
                                {
                                    FSLogger.Info("Add Layout : [" + keyValue.Key + "] is already been added.");
                                    continue;
                                }

                                FSLogger.Info("Add Layout : [" + keyValue.Key + "] to MVLayout");

                                // The layout is added to the list before its Index is taken from
                                // the list count, so Index stays equal to its list position.
                                MVLayoutStyle.Add(keyValue.Value);
                                keyValue.Value.Index = MVLayoutStyle.Count - 1;
                                MVLayoutDictionary.Add(keyValue.Key, keyValue.Value);
                            }
                        }
                    }
                    else
                    {
                        FSLogger.Error("File not exist : " + LayoutPath);
                    }

                    FSLogger.Info(string.Format("LoadMVLayout Out [{0}] added Done. Total : {1}", LayoutPath, MVLayoutStyle.Count));
                });
            }
            catch (Exception e)
            {
                // The try wraps the whole ForEach, so a read or parse error in one file also skips
                // every file after it.
                FSLogger.Error("Exception : " + e.Message);
            }
            
            lock (layoutLock)
            {
                // After this reset, a missed name lookup right after loading falls back to the
                // first layout in the list.
                curIndex = 0;
            }
            FSLogger.Info(string.Format("LoadMVLayout End : {0} {1}", MVLayoutDictionary.Count, MVLayoutStyle.Count));
        }

        private List<string> GetLayoutList()
        {
            FSLogger.Error("GetLayoutListByProduct");

            // Smart monitors with five views use the TV file lists instead of the monitor lists.
            if (CommonConfig.GetProductType == MVConfig.ProductType.SMART_MONITOR // Smart Monitor
                && CommonConfig.NumOfViews != 5)
            {
                return GetMonitorLayoutList();
            }
            else
            {
                return GetTVLayoutList();
            }
        }

        private List<string> GetTVLayoutList()
        {
            List<string> layoutList = new List<string>();
            // Game-screen monitors use the Ark path lists in place of the regular ones. In both
            // cases the Sero list is appended after the main list.
            if (CommonConfig.IsGameScreenMonitor)
            {
                layoutList.AddRange(MVLayoutConfig.ArkLayoutPathList);
                layoutList.AddRange(MVLayoutConfig.SeroArkLayoutPathList);
            }
            else
            {
                layoutList.AddRange(MVLayoutConfig.LayoutPathList);
                layoutList.AddRange(MVLayoutConfig.SeroLayoutPathList);
            }
            return layoutList;
        }

        // Smart Monitor
        private List<string> GetMonitorLayoutList()
        {
            List<string> layoutList = new List<string>();
            // The panel ratio picks a base list, and the shared monitor Sero list is appended
            // after it.
            switch (ResolutionConfig.PanelResolutionRatioType)
            {
                case ResolutionRatioType.Ratio_16_9:
                    layoutList = MVLayoutConfig.Monitor16LayoutPathList;
                    break;
                case ResolutionRatioType.Ratio_21_9:
                    layoutList = MVLayoutConfig.Monitor21LayoutPathList;
                    break;
                case ResolutionRatioType.Ratio_32_9:
                    layoutList = MVLayoutConfig.Monitor32LayoutPathList;
                    break;
                // Any other ratio yields no paths, so only the built-in defaults are available.
                default:
                    return layoutList;
            }
            layoutList.AddRange(MVLayoutConfig.MonitorSeroLayoutPathList);
            return layoutList;
        }

        private List<MVLayoutStyleJson> GetDefaultLayoutList()
        {
            List<MVLayoutStyleJson> mVLayoutStyleJsonList = new List<MVLayoutStyleJson>()
            {
                MVLayoutDefaultFullScreen.GetMVLayoutStyleJson(),
                MVLayoutDefault2Screen.GetMVLayoutStyleJson(),
            };
            // The mobile two-screen default is built in only for 16:9 panels.
            if(ResolutionConfig.PanelResolutionRatioType == ResolutionRatioType.Ratio_16_9)
            {
                mVLayoutStyleJsonList.Add(MSView.Models.MVLayout.MVLayoutDefaultMobile2Screen.GetMVLayoutStyleJson());
            }
            return mVLayoutStyleJsonList;
        }

        private void WaitUntilLoadingIsCompleted()
        {
            using (CheckTime checkTime = new CheckTime("Wait for loading all MVLayout"))
            {
                //if the requested MVLayout is not loaded, wait until loading is done
                try
                {
                    // On timeout, Wait returns false instead of throwing; any exception from the
                    // wait itself is logged here.
                    asyncTask.Wait(LOAD_ALL_MVLAYOUT_ASYNC_TIMEOUT); //60 sec
                }
                catch(Exception e)
                {
                    FSLogger.Error("Error: " + e.Message);
                }

                // A timed-out or faulted task falls through here, and the layouts are loaded again
                // on the calling thread. Keys the running task has already added are skipped.
                if (asyncTask.IsCompletedSuccessfully == false)
                {
                    FSLogger.Error("Loading all MVLayout async task is incompleted. Retry to load all MVLayout.");
                    // This pass also resets curIndex to 0 when it ends.
                    LoadMVLayout();
                    isALLMVLayoutLoadDone = true;
                }
            }
        }

        private bool TryGetLayout(string name, out MVLayoutStyleJson layout)
        {
            lock (layoutLock)
            {
                // The lookup and the curIndex update happen under one lock, so no loader write or
                // other lookup can land between them.
                if (MVLayoutDictionary.TryGetValue(name, out layout))
                {
                    curIndex = layout.Index;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Writes every loaded layout to the log: its rotation, screen count, nested layout tree,
        /// screen rectangles and action map.
        /// </summary>
        private void PrintMVLayoutStyleJson()
        {
            FSLogger.Error("======================================== PrintMVLayoutUISample Start ========================================");
            foreach (MVLayoutStyleJson item in MVLayoutStyle)
            {
                FSLogger.Error("======================================== " + item.LayoutID + " ========================================");

                FSLogger.Error(string.Format("RotationType : {0}", item.RotationType));
                FSLogger.Error(string.Format("ScreenCount : {0}", item.ScreenCount));

                // The root layout is wrapped in a one-item list so the recursive printer can
                // handle it.
                PrintMVLayoutJson("       ", new global::System.Collections.Generic.List<MVLayoutJson>() { item.Layout });
                PrintMVLayoutScreenInfo(item);
                PrintMVLayoutActionMap(item);
            }
            FSLogger.Error("======================================== PrintMVLayoutUISample End ========================================");
        }

        private void PrintMVLayoutActionMap(MVLayoutStyleJson layoutUI)
        {
            foreach (KeyValuePair<LayoutChangeAction, string> item in layoutUI.ActionMap)
            {
                FSLogger.Error(string.Format("[ActionMap] {0} -> {1}", item.Key, item.Value));
            }
        }

        private void PrintMVLayoutScreenInfo(MVLayoutStyleJson layoutUI)
        {
            foreach (KeyValuePair<MSView.Models.MVLayout.ScreenInfo, MVScreenInfoJson> item in layoutUI.ScreenInfo)
            {
                FSLogger.Error(string.Format("[ZoneInfo] {0} -> [Position:{1},{2}] [Size:{3},{4}]"
                                            , item.Key
                                            , item.Value.position.X
                                            , item.Value.position.Y
                                            , item.Value.size.Width
                                            , item.Value.size.Height));
            }
        }

        /// <summary>
        /// Recurses into child layouts and doubles the indent at each level: the seven-space root
        /// indent becomes fourteen, then twenty-eight.
        /// </summary>
        private void PrintMVLayoutJson(string gap, global::System.Collections.Generic.List<MVLayoutJson> layoutUI)
        {
            foreach (MVLayoutJson item in layoutUI)
            {
                FSLogger.Error(gap + "====");

                FSLogger.Error(string.Format("{0}Width,Height : {1}, {2}", gap, item.Width, item.Height));
                FSLogger.Error(string.Format("{0}LayoutTypes : {1}", gap, item.LayoutTypes));
                FSLogger.Error(string.Format("{0}LayoutParam.Align : {1}  / LayoutParam.ItemGap : {2}", gap, item.LayoutParam.Align, item.LayoutParam.ItemGap));
                // Padding is printed in Top, Bottom, Left, Right order.
                FSLogger.Error(string.Format("{0}LayoutParam.Padding : [{1},{2},{3},{4}]", gap, item.LayoutParam.Padding.Top, item.LayoutParam.Padding.Bottom, item.LayoutParam.Padding.Left, item.LayoutParam.Padding.Right));

                if (item.Screen != null)
                {
                    PrintMVScreenJson(gap + gap, item.Screen);
                }

                // The null-conditional test skips children both when Layout is null and when it is
                // empty.
                if (item.Layout?.Count > 0)
                {
                    PrintMVLayoutJson(gap + gap, item.Layout);
                }

            }
        }

        private void PrintMVScreenJson(string gap, string screen)
        {
            // A null or empty screen ID prints nothing.
            if (!string.IsNullOrEmpty(screen))
            {
                FSLogger.Error(gap + "====");
                FSLogger.Error(gap + "ScreenID : " + screen);
            }
        }
    }
}
