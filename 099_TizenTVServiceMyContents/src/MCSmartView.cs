/*
 * Shows a three-tab strip of photos, videos and music and navigates to the matching content view.
 * RenderView builds the background layout and the tab, then focuses a tab chosen from the launch
 * filter type. A tab change records the new label and starts a one-second timer, or sets the
 * interval of the one already pending, so navigation happens when the timer fires rather than
 * inside the tab event. On firing, it logs the time spent on the tab being left, stamps a start
 * time for the new tab and navigates; history is replaced on every navigation except the first
 * after RenderView. Multi-selection events hide and show the tab, and DestroyView undoes the
 * subscriptions and the layouts.
 */
using System;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SourceList;
using TextResources;
using Tizen.NUI;
using Resources = TextResources.TextResources.Resources;

namespace Tizen.TV.Service.MyContents
{
    public class MCSmartView : FluxView
    {
        private Layout parentLayout;
        private Tab smartViewTab;
        private Layout bgLayout;
        /// <summary>
        /// Non-null only between a tab change and the tick or DestroyView that disposes it.
        /// </summary>
        private Timer requestDataTimer;
        /// <summary>
        /// True while multi-selection is active; it stops the tab label from being spoken on focus.
        /// </summary>
        private bool editFlag = false;
        /// <summary>
        /// Start time of the latest visit to each tab; pageStartTime is copied from one of them
        /// when a KPI record is built.
        /// </summary>
        private DateTime photoStartTime;
        private DateTime videoStartTime;
        private DateTime musicStartTime;
        private DateTime pageStartTime;
        /// <summary>
        /// Localized label of the selected tab, compared against the resource strings to decide
        /// where to navigate.
        /// </summary>
        private string currentType = "";
        /// <summary>
        /// Label of the tab most recently navigated to, set only when the timer fires.
        /// </summary>
        private string contentType = "";
        private string photoStartTimeStr = "";
        private string videoStartTimeStr = "";
        private string musicStartTimeStr = "";
        /// <summary>
        /// Copied from contentType on each tab change, so it names the tab being left and drives
        /// the KPI record.
        /// </summary>
        private string lastType = "";

        /// <summary>
        /// The subscriptions made here are removed only by DestroyView. RenderView needs a non-null
        /// parent, because the background layout is added to it.
        /// </summary>
        public MCSmartView(Layout parent = null)
        {
            EventMediator.On("EnterMultiSelection", smartViewEnterEdit);
            EventMediator.On("ExitMultiSelection", smartViewExitEdit);
            parentLayout = parent;
        }

        public void smartViewEnterEdit(Object o)
        {
            MCLogger.E("smartViewEnterEdit");
            editFlag = true;
            HideView();
        }

        public void smartViewExitEdit(Object o)
        {
            MCLogger.E("smartViewExitEdit");
            editFlag = false;
            ShowView();
        }

        private void CreatebgLayout()
        {
            bgLayout = new Layout(LayoutTypes.LinearLayout);
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.Align = Aligns.Center;
            bgLayout.LayoutParam.Padding.Left = 0;
            // AddTabView and RemoveTabView later re-attach and detach this same layout instance.
            parentLayout.Add(bgLayout);
        }

        public void RenderView()
        {
            MCLogger.E("RenderView");
            // The folder path view is removed while the tabs are shown; DestroyView adds it back.
            MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.RemoveView();
            CreatebgLayout();
            createSmartViewTab();
            // Makes the first timer-driven navigation keep the history entry instead of replacing
            // it.
            MCGlobal.GetInstance().SmartViewFirstEnterFlag = true;

            string filterByType = MCLaunchParamters.GetInstance().FilterByType;
            MCLogger.E("Rend smartView filterByType: " + filterByType);
            // Any other filter value falls through to the photos tab. The indexes 0, 1 and 2
            // follow the order in which createSmartViewTab adds the tabs.
            if (filterByType.Equals(CSFContentType.CONTENT_VIDEO))
            {
                currentType = Resources.COM_SID_VIDEOS;
                smartViewTab.SetFocusTo(1);
            }
            else if (filterByType.Equals(CSFContentType.CONTENT_MUSIC))
            {
                currentType = Resources.COM_TV_SID_MUSIC;
                smartViewTab.SetFocusTo(2);
            }
            else
            {
                currentType = Resources.COM_SID_PHOTOS;
                smartViewTab.SetFocusTo(0);
            }
        }

        private void createSmartViewTab()
        {
            MCLogger.E("createSmartViewTab");
            smartViewTab = new Tab("P_TabH_01");
            smartViewTab.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            smartViewTab.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            smartViewTab.Name = "SmartView_Tab";
            smartViewTab.TabEvent += OnTabItemChanged;
            smartViewTab.FocusGained += onTabFocusGained;
            smartViewTab.Focusable = false;
            // Insertion order fixes the tab indexes used by SetFocusTo in RenderView.
            smartViewTab.AddTabItem(new Tab.TabItemData(Resources.COM_SID_PHOTOS, "", "C_TextTileSingleLine_01"), -1);
            smartViewTab.AddTabItem(new Tab.TabItemData(Resources.COM_SID_VIDEOS, "", "C_TextTileSingleLine_01"), -1);
            smartViewTab.AddTabItem(new Tab.TabItemData(Resources.COM_TV_SID_MUSIC, "", "C_TextTileSingleLine_01"), -1);
            bgLayout.Add(smartViewTab);
            MCCommonFunction.UpdateLayout(parentLayout);
            MCLogger.E("Rend smartView tab id:  " + smartViewTab.ID);
        }

        private void OnTabItemChanged(object sender, Tab.TabEventArgs e)
        {
            if (e.EventType == Tab.EventTypes.SelectedItemChanged)
            {
                MCLogger.E("OnTabItemChanged");
                // Captured before currentType is overwritten, so lastType is the tab that was
                // showing.
                lastType = contentType;
                String beforeHasName = "";
                // e.data is read as an object array whose first entry is the tab left and whose
                // second is the tab entered; each is used only when it is a Component.
                if (((object[])e.data)[0] as Component != null)
                {
                    TextTileSingleLine compont = (TextTileSingleLine)((object[])e.data)[0];
                    MCLogger.E("from data: mainText is " + compont.MainText +
                               " name is " + compont.Name);
                    beforeHasName = compont.MainText;
                }

                if (((object[])e.data)[1] as Component != null)
                {
                    TextTileSingleLine compont = (TextTileSingleLine)((object[])e.data)[1];
                    MCLogger.E("change to data: mainText is " + compont.MainText + " name is " +
                               compont.Name);
                    currentType = compont.MainText;
                    // Re-selecting the same label returns early and leaves any pending timer as it
                    // is.
                    if (currentType == beforeHasName)
                    {
                        MCLogger.E("OnTabItemChanged same tab, return ");
                        return;
                    }

                    MCLogger.E("OnTabItemChanged currentType= " + currentType);
                    // First change since the last tick: a new 1000 ms timer is created and wired
                    // to the request handler.
                    if (requestDataTimer == null)
                    {
                        MCLogger.E("OnTabItemChanged timer == null ");
                        requestDataTimer = new Timer(0);
                        requestDataTimer.Interval = 1000;
                        requestDataTimer.Tick += onTimerOutRequestData;
                        requestDataTimer.Start();
                    }
                    else
                    {
                        MCLogger.E("OnTabItemChanged timer update Interval ");
                        // A timer is already pending, so only its interval is set again and the
                        // same tick handler stays attached.
                        requestDataTimer.Interval = 1000;
                    }
                }
            }
        }

        private void onTabFocusGained(object sender, EventArgs e)
        {
            MCLogger.E("Smartview onTabFocusGained : " + e);

            // Speaks the selected tab label unless multi-selection is active.
            if (!editFlag)
            {
                MCTts.Play(currentType);
            }
        }

        private void sendSmartViewKPIlog()
        {
            MCLogger.I("requestData to send KPILogger infor ");
            DateTime now = DateTime.Now.ToLocalTime();
            MCLogger.I("SmartView requestData pageEndTime = " + now.ToString());
            // If lastType matches no label, pageStartTime keeps its previous value, which is
            // DateTime's default before any assignment.
            if (lastType.Equals(Resources.COM_SID_PHOTOS))
            {
                pageStartTime = photoStartTime;
            }
            else if (lastType.Equals(Resources.COM_SID_VIDEOS))
            {
                pageStartTime = videoStartTime;
            }
            else if (lastType.Equals(Resources.COM_TV_SID_MUSIC))
            {
                pageStartTime = musicStartTime;
            }

            // The duration is rounded up to whole seconds, so 12.3 s gives sec 12 and kpiDuration
            // 13, while exactly 12.0 s stays 12.
            double seconds = (now - pageStartTime).TotalSeconds;
            int sec = (int)seconds;
            int kpiDuration = (seconds > sec) ? (sec + 1) : sec;
            MCLogger.I("SmartView seconds = " + seconds.ToString() + ", sec = " + sec.ToString());

            // The record holds the calling app, the path stack depth, the start and end times and
            // the duration, all as strings.
            LitJson.JsonData content = new LitJson.JsonData();
            content["pp"] = MCLaunchParamters.GetInstance().CalledApp;
            content["depth"] = MCGlobal.GetInstance().GetPathStackDepth().ToString();
            content["st"] = pageStartTime.ToString();
            content["et"] = now.ToString();
            content["du"] = kpiDuration.ToString();
            MCKpiLogger.AddEventLog("B_COTNENT", content);
        }

        private bool onTimerOutRequestData(object obj, Timer.TickEventArgs e)
        {
            MCLogger.E("onTimerOutRequestData");
            MCLogger.I("requestData lastType: " + lastType + ", currentType: " + currentType);
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor", null);
            //send KPILogger
            if (string.IsNullOrEmpty(lastType) && currentType != lastType)
            {
                MCLogger.I("requestData no need to send KPI infor");
            }
            else if (!string.IsNullOrEmpty(lastType) && currentType != lastType)
            {
                sendSmartViewKPIlog();
            }

            // The timer is disposed before navigating, so the next tab change creates a fresh one.
            stopTimer();
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.IsDestroyView = true;
            // The flag is consumed here, so only the first navigation after RenderView adds to
            // history and later tab switches replace it.
            if (MCGlobal.GetInstance().SmartViewFirstEnterFlag)
            {
                MCGlobal.GetInstance().SmartViewFirstEnterFlag = false;
                viewInfo.navigateViewInfo.IsReplaceHistory = false;
            }
            else
            {
                viewInfo.navigateViewInfo.IsReplaceHistory = true;
            }

            // Stored so that the next tab change copies it into lastType for the KPI record.
            contentType = currentType;
            MCLogger.E("SmartView requestData contentType " + contentType);
            // Each branch stamps the start time for its tab before navigating to the view named by
            // its string.
            if (contentType.Equals(Resources.COM_SID_PHOTOS))
            {
                photoStartTime = DateTime.Now.ToLocalTime();
                photoStartTimeStr = photoStartTime.ToString();
                MCLogger.I("requestData photoStartTime = " + photoStartTime.ToString());
                MCLogger.I("requestData photoStartTimeStr = " + photoStartTimeStr);
                MCRouter.GetInstance().Navigate("MCPhotoContentView", viewInfo);
                MCLogger.E("SmartView requestData Photo");
            }
            else if (contentType.Equals(Resources.COM_SID_VIDEOS))
            {
                videoStartTime = DateTime.Now.ToLocalTime();
                videoStartTimeStr = videoStartTime.ToString();
                MCLogger.I("requestData videoStartTime = " + videoStartTime.ToString());
                MCLogger.I("requestData videoStartTimeStr = " + videoStartTimeStr);
                MCRouter.GetInstance().Navigate("MCVideoContentView", viewInfo);
            }
            else if (contentType.Equals(Resources.COM_TV_SID_MUSIC))
            {
                musicStartTime = DateTime.Now.ToLocalTime();
                musicStartTimeStr = musicStartTime.ToString();
                MCLogger.I("requestData musicStartTime = " + musicStartTime.ToString());
                MCLogger.I("requestData musicStartTimeStr = " + musicStartTimeStr);
                MCRouter.GetInstance().Navigate("MCMusicContentView", viewInfo);
            }

            // Returning false tells the NUI timer not to tick again.
            return false;
        }

        private void stopTimer()
        {
            // Does nothing when no timer is pending, so both the tick handler and DestroyView can
            // call it.
            if (requestDataTimer != null)
            {
                requestDataTimer.Stop();
                // The handler is detached before Dispose so that a disposed timer keeps no
                // reference to this view.
                requestDataTimer.Tick -= onTimerOutRequestData;
                requestDataTimer.Dispose();
                requestDataTimer = null;
            }
        }

        public void ShowView()
        {
            MCLogger.E("showView!");
            smartViewTab.Show();
        }

        public void HideView()
        {
            MCLogger.E("hideView!");
            smartViewTab.Hide();
        }

        public void AddTabView()
        {
            MCLogger.E("AddTabView!");
            // Re-attaches the layout that RenderView built; RenderView must have run first.
            parentLayout.Add(bgLayout);
            MCCommonFunction.UpdateLayout(parentLayout);
        }

        public void RemoveTabView()
        {
            MCLogger.E("RemoveTabView!");
            parentLayout.Remove(bgLayout);
            MCCommonFunction.UpdateLayout(parentLayout);
        }

        public void DestroyView()
        {
            MCLogger.E("DestroyView!");
            // Unsubscribes first so that multi-selection events no longer reach a tab that is
            // about to be disposed.
            EventMediator.Remove("EnterMultiSelection", smartViewEnterEdit);
            EventMediator.Remove("ExitMultiSelection", smartViewExitEdit);
            MCUtility.GetInstance().ComponentDispose(smartViewTab);
            MCUtility.GetInstance().ComponentDispose(bgLayout);
            // Restores the folder path view that RenderView removed.
            MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.AddView();
            stopTimer();
        }
    }
}
