/*
 * Shows a cancelable popup that tracks sending the selected content to Art Mode, driven by
 * "SendEvent" payloads posted through EventMediator. RenderView takes the content view model from
 * the popup parameter and records how many items are selected. That count fixes the layout: one
 * bar for the current file, plus a second total bar when more than one item is selected. The same
 * count routes each payload to a single-bar or a two-bar handler, which reads the event code and
 * updates the bars, message and buttons, switching the popup to a final state on completion or
 * failure. A repeating five-second timer reads the current status aloud, and the back key, Cancel,
 * device change, power change and process termination all end in stopSendAndReturn.
 */
using System;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using Tizen.TV.System;
using Tizen.TV.Service.Settings;
using TextResources.TextResources;
 
namespace Tizen.TV.Service.MyContents
{
    class MCSendProgressBarArtModeView : MCBasePopupView
    {
        /// <summary>
        /// Event codes carried in the payload's param_event field. Other codes leave the view
        /// unchanged apart from the file name and, with two bars, the count text.
        /// </summary>
        private const int SEF_CSF_EVENT_SHARE_FAIL = 14;
        private const int SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED = 18;
        private const int SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED = 19;
        private const int SEF_CSF_EVENT_SHARE_ONE_FILE_DONE = 20;
        Layout customerLayout;
        private MCContentViewModel contentViewModel;
        private string titleText;
        private string guidanceTxt1;
        private string guidanceTxt2;
        private string guidanceTxt3;
        private ProgressBarStack firstProgressBar;
        private ProgressBarStack secondprogressBar;
        /// <summary>
        /// Byte sizes from the latest ONE_FILE_DONE payload, used to compute the first bar's
        /// percent.
        /// </summary>
        private long totalFileSize;
        private long doneFileSize;
        /// <summary>
        /// File counts from two-bar payloads; doneCount drives the total bar's percent, and both
        /// feed the done-of-total text.
        /// </summary>
        private int   totalCount;
        private int   doneCount;
        /// <summary>
        /// Number of selected items at render time. A value above one adds the second bar and
        /// routes events to the two-bar handler.
        /// </summary>
        private int   itemCount;
        /// <summary>
        /// Set to true only by the single-bar completion branch. While it is false,
        /// stopSendAndReturn also stops the transfer instead of only navigating back.
        /// </summary>
        private bool   sentFinished;
        /// <summary>
        /// Latest event code received; the five-second tick reads it to choose which status to
        /// speak.
        /// </summary>
        private int   eventType;
        private Timer fiveSecondsTimer;
        private string voiceText;
        private BasePopupPara popupParam = null;
        /// <summary>
        /// Formatted done-of-total text, reused by the tick and the completion announcement; it
        /// stays empty while only one item is selected.
        /// </summary>
        private string totalTxt2 = "";
        /// <summary>
        /// Ensures the opening announcement plays only on the first RenderContentView call.
        /// </summary>
        private bool firstEnter = true;
        public MCSendProgressBarArtModeView()
        {
            MCLogger.E("[SendProgressBarView!] construct");
            // These subscriptions must match the ones in RemoveListenerEvent, because DestroyView
            // relies on that method to detach every handler.
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("OnPowerChange", onPowerOff);
            EventMediator.On("OnDeviceChange", onDeviceChange);
            EventMediator.On("OnProcessTerminated", onProcessTerminate);
            EventMediator.On("SendEvent", onUpdateProgressBarInfo);
            titleText = Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
            guidanceTxt1 = Resources.COM_TV_SENDING_DOT;
            guidanceTxt2 = Resources.TV_SID_TOGETER_NOT_REMOVE_STORAGE_WHILE_USE;
            // The {0} placeholder is filled with a menu path joined by '>'. If the resource is
            // null, the null-conditional leaves guidanceTxt3 null.
            guidanceTxt3 = Resources.TV_SID_MYCONTENT_MIX_CBSEP_SUCCESS_SENT_BROWSE_PHOTOS_PTH?.Replace("{0}",Resources.COM_MAPP_SID_FRAMETV_ART_MODE + ">" + 
                Resources.TV_SID_AMBIENT_MY_ALBUM + ">" + Resources.COM_MAPP_SID_MY_PHOTOS);
            MCLogger.E("guidanceTxt3 = [" + guidanceTxt3 + "]");
            // Cleared while sending. Completion, failure and DestroyView set it back to true, and
            // onHidePopup needs it true before it stops sending.
            MCGlobal.GetInstance().HidePopupFlag = false;
        }
        /// <summary>
        /// Must mirror the constructor's subscriptions; DestroyView calls it before the base
        /// teardown.
        /// </summary>
        public void RemoveListenerEvent()
        {
            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("OnPowerChange", onPowerOff);
            EventMediator.Remove("OnDeviceChange", onDeviceChange);
            EventMediator.Remove("OnProcessTerminated", onProcessTerminate);
            EventMediator.Remove("SendEvent", onUpdateProgressBarInfo);
        }
        public override void RenderView(ViewInfo viewInfo = null)
        {
            // Each missing link in the chain viewInfo, parameter, content view model ends
            // rendering before base.RenderView. A parameter of the wrong type becomes null through
            // 'as' and stops it the same way, so no popup or key handler is set up.
            if (viewInfo == null)
            {
                MCLogger.E("view infor is null, return");
                return;
            }
            if (viewInfo.navigateViewInfo.Parameter != null)
            {
                popupParam = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
            }
            if (popupParam == null)
            {
                MCLogger.E("null popup param, return");
                return;
            }
            if (popupParam.Param != null)
            {
                contentViewModel = popupParam.Param as MCContentViewModel;
            }
            if (contentViewModel == null)
            {
                MCLogger.E("contentViewModel is null, return");
                return;
            }
            // Read before base.RenderView so that bar creation and event routing both see the
            // final count.
            itemCount = contentViewModel.GetSelectCount();
            MCLogger.E("itemCount = " + itemCount.ToString());
            base.RenderView(viewInfo);
            RenderMsgView(guidanceTxt1 + "\n" + guidanceTxt2);
            // Subscribed once the popup exists; DestroyView unsubscribes the same handler.
            baseBgLayout.KeyEvent += onKeyPressedEvent;
        }

        protected override void RenderContentView()
        {
            MCLogger.E("RenderContentView");
            // Vertical container for one or two bars, filling the popup's custom area.
            customerLayout = new Layout(LayoutTypes.LayoutVertical);
            customerLayout.Name = "SendProgressBarLayout";
            customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            customerLayout.BackgroundColor = Color.Transparent;
            customerLayout.LayoutParam.Align = Aligns.Center;
            customerLayout.LayoutParam.Padding.Left = 1;
            customerLayout.LayoutParam.Padding.Right = 1;
            createSingleProgressBarPopup();
            if (firstEnter)
            {
                firstEnter = false;
                // The spoken intro includes the current label of button 0, so it reflects whatever
                // text that button has when this runs.
                voiceText = titleText + ", " + guidanceTxt1 + ", " + guidanceTxt2 + ", " + Resources.COM_SID_PLEASE_WAIT_UPPER
                + ", " + basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                MCLogger.I("send progress popup voiceText: " + voiceText);
                MCTts.Play(voiceText, false);
            }
            // The null check stops a second render from adding another timer; stopfiveSecondsTimer
            // resets the field to null.
            if (fiveSecondsTimer == null)
            {
                // 5000 ms interval. The tick handler returns true, so the timer keeps repeating
                // until it is stopped.
                fiveSecondsTimer = new Timer(5000);
                fiveSecondsTimer.Tick += fiveSecondsTimerTick;
                fiveSecondsTimer.Start();
            }
            // The layout is handed to the popup only after the bars have been added to it.
            basePopup.AddToCustom(customerLayout);
        }
        protected override void  RenderButtonView()
        {
            MCLogger.E("RenderButtonView");
            // Sending starts with a single Cancel button. The finish branches later switch to two
            // buttons, and failure relabels button 0 as OK.
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, Resources.COM_SID_CANCEL);
            MCLogger.E("to set focus on popup button");
            basePopup.FocusedButtonIndex = 0;
        }
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("OnPopupButtonClicked");
            if(e.EventType == PopupBase.EventTypes.EventTypeButtonClicked)
            {
                if (e.ButtonIndex == 0)
                {
                    // Button 0 is told apart by its current label: after completion it also opens
                    // the art app, otherwise it only cancels. stopSendAndReturn runs first in both
                    // cases.
                    if (basePopup.GetButtonText(0) == Resources.TV_SID_MYCONTENT_CBSEP_GO_TO_MY_PHOTOS)
                    {
                        stopSendAndReturn(0);
                        MCUtility.GetInstance().LaunchArtApp("");
                    }
                    else
                    {
                        MCLogger.E("OnCancelBtnClicked");
                        stopSendAndReturn(0);
                    }
                }
                else if(e.ButtonIndex == 1)
                {
                    // Button 1 is only shown after completion, where it is labelled Close.
                    MCLogger.E("OnCLoseBtnClicked");
                    stopSendAndReturn(0);
                }
            }
        }
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            bool flag = false;
            MCLogger.E("e.KeyPressedName = [" + e.Key.KeyPressedName + "]");
            if (e.Key.State == Key.StateType.Down)
            {
                // Only the key-down of the back key is handled. Returning true marks it consumed,
                // and any other key passes on.
                if(e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    MCLogger.E("exit send progress popup");
                    stopSendAndReturn(0);
                    flag = true;
                }
            }
            return flag;
        }
        /// <summary>
        /// Builds the first bar for the current file's percent and, only when more than one item is
        /// selected, a second bar labelled as the total. Both bars run from 0 to 100 and start at
        /// 0.
        /// </summary>
        private void createSingleProgressBarPopup()
        {
            MCLogger.E("createProgressBarPopup");
            MCLogger.E("create first progressBar");
            firstProgressBar = new ProgressBarStack("C_ProgressBarStack_01");
            firstProgressBar.Name = "firstProgressBar";
            firstProgressBar.MinValue = 0;
            firstProgressBar.MaxValue = 100;
            firstProgressBar.CurrentValue = 0;
            firstProgressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            firstProgressBar.UnitSizeHeight = MCOSDDefines.POPUP_SEND_PRO_BAR_HEIGHT;
            customerLayout.Add(firstProgressBar);
            MCLogger.E("itemCount = " + itemCount.ToString());
            if(itemCount > 1)
            {
                MCLogger.E("create second ProgressBar infor");
                secondprogressBar = new ProgressBarStack("C_ProgressBarStack_01");
                secondprogressBar.Name = "secondProgressBar";
                secondprogressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                secondprogressBar.UnitSizeHeight = MCOSDDefines.POPUP_SEND_PRO_BAR_HEIGHT;
                secondprogressBar.MinValue = 0;
                secondprogressBar.MaxValue = 100;
                secondprogressBar.CurrentValue = 0;
                secondprogressBar.CurrentValue1Text = Resources.COM_TV_SID_TOTAL;
                customerLayout.Add(secondprogressBar);
            }
        }
        /// <summary>
        /// Asks the view model to stop with the given suspend value, then clears navigation state
        /// and selection. Power-off and hide pass 1, and the other paths pass 0.
        /// </summary>
        private void stopSend(int SuspendValue)
        {
            MCLogger.E("SuspendValue =" + SuspendValue.ToString());
            contentViewModel.StopSend(SuspendValue);
            contentViewModel.SetNavigation(MCContentViewModel.NaviState.None);
            contentViewModel.DeSelectAllItems();
        }
        private void  onUpdateProgressBarInfo(object para)
        {
            // Uses the same test as createSingleProgressBarPopup, so the two-bar handler runs only
            // when the second bar was built.
            if(itemCount > 1)
            {
                onUpdateTwoProgressBarInfo(para);
            }
            else
            {
                onUpdateSingleProgressBarInfo(para);
            }
        }
        /// <summary>
        /// Single-item variant. It handles completion, per-file progress and failure, and returns
        /// early on a null payload.
        /// </summary>
        private void  onUpdateSingleProgressBarInfo(object para)
        {
            MCLogger.E("JsonData par" + para);
            if (para == null)
            {
                MCLogger.E("JsonData par is null");
                return;
            }
            JsonData jd = (JsonData)para;
            if(firstProgressBar != null)
            {
                // Every payload, whatever its event code, refreshes the displayed file name.
                firstProgressBar.CurrentValue1Text = (string)jd["param_share_current_file_name"];
            }
            eventType = (int)jd["param_event"];
            MCLogger.E("para_event: " + eventType.ToString());				
            if (eventType == SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED)
            { 			
                MCLogger.E("SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED done_count = " + doneCount.ToString());
                RenderMsgView(guidanceTxt3);
                // Completion replaces Cancel with two buttons, 'go to my photos' and Close, and
                // puts focus on Close.
                basePopup.ButtonCount = 2;
                basePopup.SetButtonText(0, Resources.TV_SID_MYCONTENT_CBSEP_GO_TO_MY_PHOTOS);
                basePopup.SetButtonText(1, Resources.COM_SID_CLOSE);
                MCLogger.E("to set focus on popup button");
                basePopup.FocusedButtonIndex = 1;
                if(firstProgressBar != null)
                {
                    firstProgressBar.TotalValue1Text = "100 %";
                    firstProgressBar.CurrentValue = 100;
                }
                contentViewModel.DeSelectAllItems();
                contentViewModel.SetNavigation(MCContentViewModel.NaviState.None);
                // After this, cancel paths only navigate back instead of also stopping the
                // transfer.
                sentFinished = true;

                MCLogger.E("add timer! ");
                StartTimer(60000);
                // Together with sentFinished now being true, this keeps a later HidePopup event
                // from stopping the send.
                MCGlobal.GetInstance().HidePopupFlag = true;
                if(basePopup.GetButtonText(0) != null)
                {
                    voiceText = guidanceTxt3 + ", " + "100 %" + ", " + basePopup.GetButtonText(1) + ", " +Resources.TV_SID_BUTTON;
                }
                // The repeating status readout ends here, and the final announcement is played
                // once instead.
                stopfiveSecondsTimer();
                MCTts.Play(voiceText, false);
                MCLogger.E(" to notify art app in the background");
                // Here LaunchArtApp receives "CopyFinished", unlike the empty string passed by the
                // go-to-photos button.
                MCUtility.GetInstance().LaunchArtApp("CopyFinished");
            }
            else if (eventType.Equals(SEF_CSF_EVENT_SHARE_ONE_FILE_DONE))
            {
                // Sizes are parsed from the payload's text form with invariant culture; a
                // non-numeric value makes long.Parse throw.
                totalFileSize = long.Parse(jd["param_share_current_file_size"].ToString(), CultureInfo.InvariantCulture);
                doneFileSize = long.Parse(jd["param_share_progress_file_size"].ToString(), CultureInfo.InvariantCulture);
                MCLogger.E("doneFileSize = " + doneFileSize.ToString());
                MCLogger.E("totalFileSize = " + totalFileSize.ToString());
                // Fraction of the current file already sent. For example, 512 of 2048 bytes gives
                // 0.25, which shows as '25 %' and sets the bar to 25. Floor keeps 99.9 at 99 until
                // the finish event sets 100.
                var percent = doneFileSize / (float)(totalFileSize * 1.0);	
                if(firstProgressBar != null)
                {
                    firstProgressBar.TotalValue1Text = Math.Floor(percent * 100).ToString() + " %";
                    firstProgressBar.CurrentValue = (int)Math.Floor(percent * 100);
                }
            }
            else if(eventType == SEF_CSF_EVENT_SHARE_FAIL)
            { 			
                MCLogger.E("copy to usb failed receive SEF_CSF_EVENT_SHARE_FAIL!");
                // Failure raises the flag before shareFailed stops the transfer and shows the
                // failure message.
                MCGlobal.GetInstance().HidePopupFlag = true;
                shareFailed();
            }
        }
        /// <summary>
        /// Two-bar variant. Besides the per-file bar it tracks file counts and the total bar, and
        /// it handles ONE_FILE_FINISHED, which the single-bar handler ignores.
        /// </summary>
        private void  onUpdateTwoProgressBarInfo(object para)
        {
            MCLogger.E("JsonData par" + para);		
            JsonData jd = (JsonData)para;
            // Counts arrive with every payload, so the count text is refreshed before the event
            // code is checked.
            totalCount = int.Parse(jd["param_share_total_file_count"].ToString(), CultureInfo.InvariantCulture);
            doneCount = int.Parse(jd["param_share_done_file_count"].ToString(), CultureInfo.InvariantCulture);		
            MCLogger.E("doneCount = " + doneCount.ToString());
            string doneCountStr = doneCount.ToString();
            // Counts below ten get a leading zero: 3 becomes '03' and 12 stays '12'. A negative
            // done count is left unpadded.
            if(doneCount >= 0)			
            {				
                if (doneCountStr.Length < 2)					
                { 					
                    doneCountStr = "0" + doneCountStr;				
                }			
            }		
            string totalCountStr = totalCount.ToString();		
            if (totalCountStr.Length < 2)			
            {				
                totalCountStr = "0" + totalCountStr;			
            }		
            totalTxt2 = Resources.COM_TV_SID_MIX_OF;
            if (String.IsNullOrEmpty(totalTxt2) == false)			
            { 				
                // With IsReversed the placeholders swap. For 3 of 12, {0} takes '12' and {1} takes
                // '03'; otherwise {0} takes '03' and {1} takes '12'.
                if(MCGlobal.GetInstance().IsReversed)				
                {					
                    totalTxt2 = totalTxt2.Replace("{0}", totalCountStr);					
                    totalTxt2 = totalTxt2.Replace("{1}", doneCountStr);					
                    MCLogger.E("totalTxt2 :" + totalTxt2);				
                }				
                else				
                {					
                    totalTxt2 = totalTxt2.Replace("{0}", doneCountStr);					
                    totalTxt2 = totalTxt2.Replace("{1}", totalCountStr);					
                    MCLogger.E("totalTxt2 :" + totalTxt2);				
                }			
            }
            if(secondprogressBar != null)
            {
                secondprogressBar.TotalValue1Text = totalTxt2;
            }
            if(firstProgressBar != null)
            {
                firstProgressBar.CurrentValue1Text = (string)jd["param_share_current_file_name"];
            }
            eventType = (int)jd["param_event"];
            MCLogger.E("para_event: " + eventType.ToString());				
            MCLogger.E("totalCount:" + totalCount.ToString() + " doneCount:" + doneCount.ToString() + " totalFileSize:" + totalFileSize.ToString());
            if (eventType == SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED)
            {
                MCLogger.E("send finished");
                RenderMsgView(guidanceTxt3);
                basePopup.ButtonCount = 2;
                basePopup.SetButtonText(0, Resources.TV_SID_MYCONTENT_CBSEP_GO_TO_MY_PHOTOS);
                basePopup.SetButtonText(1, Resources.COM_SID_CLOSE);
                MCLogger.E("to set focus on popup button");
                basePopup.FocusedButtonIndex = 1;
                if (firstProgressBar != null)
                {
                    firstProgressBar.CurrentValue = 100;
                    firstProgressBar.TotalValue1Text = "100 %";
                }
                // Completion fills the total bar even if the last per-file event left it lower.
                if (secondprogressBar != null)
                {
                    secondprogressBar.CurrentValue = 100;
                }
                contentViewModel.DeSelectAllItems();
                contentViewModel.SetNavigation(MCContentViewModel.NaviState.None);
                MCLogger.E("add timer!");
                StartTimer(60000);
                MCGlobal.GetInstance().HidePopupFlag = true;
                if (basePopup.GetButtonText(0) != null)
                {
                    voiceText = guidanceTxt3 + ", " + totalTxt2 + ", " + basePopup.GetButtonText(1) + ", " + Resources.TV_SID_BUTTON;
                }
                stopfiveSecondsTimer();
                MCTts.Play(voiceText, false);
                MCLogger.E("Copy finished to notify art app in the background");
                MCUtility.GetInstance().LaunchArtApp("CopyFinished");
            }
            else if (eventType == SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED)
            {
                MCLogger.E("SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED done_count = " + doneCount.ToString());
                if (firstProgressBar != null)
                {
                    // The per-file bar shows full whenever a file finishes, until the next file's
                    // progress event overwrites it.
                    firstProgressBar.CurrentValue = 100;
                }
                // Integer percent of files completed: 3 of 7 gives 300 / 7 = 42, with integer
                // division dropping the remainder.
                int doneCountPer = (doneCount * 100) / totalCount;
                if (secondprogressBar != null)
                {
                    secondprogressBar.CurrentValue = doneCountPer;
                }
            }
            else if (eventType == SEF_CSF_EVENT_SHARE_ONE_FILE_DONE)
            {
                // Same per-file percent computation as in the single-bar handler; the count text
                // and total bar are not changed here.
                totalFileSize = long.Parse(jd["param_share_current_file_size"].ToString(), CultureInfo.InvariantCulture);
                doneFileSize = long.Parse(jd["param_share_progress_file_size"].ToString(), CultureInfo.InvariantCulture);
                MCLogger.E("doneFileSize = " + doneFileSize.ToString());
                MCLogger.E("totalFileSize = " + totalFileSize.ToString());
                var percent = doneFileSize / (float)(totalFileSize * 1.0);
                if (firstProgressBar != null)
                {
                    firstProgressBar.TotalValue1Text = Math.Floor(percent * 100).ToString() + " %";
                    firstProgressBar.CurrentValue = (int)(Math.Floor(percent * 100));
                }
            }
            else if (eventType == SEF_CSF_EVENT_SHARE_FAIL)
            {
                MCLogger.E("copy to usb failed receive SEF_CSF_EVENT_SHARE_FAIL!");
                MCGlobal.GetInstance().HidePopupFlag = true;
                shareFailed();
            }
        }
        /// <summary>
        /// Stops the transfer with suspend value 0, clears navigation and selection, shows the
        /// failure text and relabels button 0 as OK. The five-second timer keeps running, so the
        /// tick goes on announcing the failure. Pressing OK takes the cancel path through
        /// stopSendAndReturn, because the label is not 'go to my photos'.
        /// </summary>
        private void  shareFailed()
        {
            MCLogger.E("shareFailed");
            contentViewModel.StopSend(0);
            contentViewModel.SetNavigation(MCContentViewModel.NaviState.None);
            contentViewModel.DeSelectAllItems();
            RenderMsgView(Resources.TV_COPY_FAILED);
            basePopup.SetButtonText(0, Resources.COM_SID_OK);
            StartTimer(60000);
        }
        /// <summary>
        /// Stops, detaches, disposes and clears the timer. Calling it again does nothing once the
        /// field is null.
        /// </summary>
        private void stopfiveSecondsTimer()
        {
            MCLogger.E("[stopfiveSecondsTimer");
            if (fiveSecondsTimer != null)
            {
                fiveSecondsTimer.Stop();
                fiveSecondsTimer.Tick -= fiveSecondsTimerTick;
                fiveSecondsTimer.Dispose();
                fiveSecondsTimer = null;
            }
        }
        /// <summary>
        /// Builds the spoken status from the latest event code and plays it. With several items the
        /// count comes from totalTxt2, and with one item it comes from the first bar's value. A
        /// code that has not been received yet, or matches no branch, replays the previous
        /// voiceText. Errors are logged, and returning true keeps the timer firing.
        /// </summary>
        bool fiveSecondsTimerTick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("fiveSecondsTimer_Tick");
            if (fiveSecondsTimer != null)
            {
                MCLogger.E("don't kill timer, eventType: " + eventType.ToString());
                try
                {
                    if (eventType == SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED)
                    {
                        MCLogger.E("copy all file finished");
                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = guidanceTxt3 + ", " + totalTxt2 + ", " + basePopup.GetButtonText(1) + ", " + Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = guidanceTxt3 + ", " + firstProgressBar.CurrentValue.ToString() + " %, " + 
                                    basePopup.GetButtonText(1) + ", " + Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("all finished voiceText: " + voiceText);
                        // The completion text is built once more and the timer is stopped; the
                        // MCTts.Play below still runs for this tick.
                        stopfiveSecondsTimer();
                        MCLogger.E("if send finished, kill five seconds timer");
                    }
                    else if (eventType == SEF_CSF_EVENT_SHARE_ONE_FILE_DONE || eventType == SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED)
                    {
                        MCLogger.E("sending......");
                        MCLogger.E("doneCount = " + doneCount.ToString() + ", totalCount = " + totalCount.ToString());
                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = guidanceTxt1 + ", " + guidanceTxt2 + ", " + totalTxt2 + ", " + 
                                    Resources.COM_SID_PLEASE_WAIT_UPPER + ", " + 
                                    basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = guidanceTxt1 + ", " + guidanceTxt2 + ", " + firstProgressBar.CurrentValue.ToString() + " %, " + 
                                    Resources.COM_SID_PLEASE_WAIT_UPPER + ", " + 
                                    basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("update voiceText: " + voiceText);
                    }
                    else if (eventType == SEF_CSF_EVENT_SHARE_FAIL)
                    {
                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = Resources.TV_COPY_FAILED + ", " + totalTxt2 + ", " + 
                                    basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = Resources.TV_COPY_FAILED + ", " + basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("send fail voiceText: " + voiceText);
                    }
                    MCTts.Play(voiceText, true);
                }
                catch (Exception ex)
                {
                    MCLogger.E("Tts play voice text error: " + ex.Message);
                }
            }
            return true;
        }
        /// <summary>
        /// Cancels only while sending is not marked finished, stopping the status timer before the
        /// transfer. Navigation then goes back two steps in every case.
        /// </summary>
        private void stopSendAndReturn(int SuspendValue)
        {
            MCLogger.E("stopSendAndReturn, should cancel sending.");
            if (!sentFinished)
            {
                MCLogger.E("to cancel sending ");
                stopfiveSecondsTimer();
                stopSend(SuspendValue);
            }
            MCRouter.GetInstance().Back();
            MCRouter.GetInstance().Back();
        }
        private void onDeviceChange(object o)
        {
            MCLogger.E("Send progress bar onDeviceChange, cancel sending");
            stopSendAndReturn(0);
        }
        /// <summary>
        /// Passes suspend value 1, the same value onHidePopup uses, while the other cancel paths
        /// pass 0.
        /// </summary>
        public void onPowerOff(object o)
        {
            MCLogger.E("Send progress bar onPowerOff, cancel sending");
            stopSendAndReturn(1);
        }
        void onHidePopup(object o)
        {
            MCLogger.E("onHidePopup");
            // Stops sending only while not finished and only when HidePopupFlag has been raised.
            // Unlike the other handlers, it does not navigate away.
            if(!sentFinished && MCGlobal.GetInstance().HidePopupFlag)
            {
                MCLogger.E("to cancel sending ");
                stopSend(1);
            }
        }
        /// <summary>
        /// Raises HidePopupFlag, fires a pending Refresh, then removes the timer, key handler, bars
        /// and subscriptions before the base teardown.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            MCGlobal.GetInstance().HidePopupFlag = true;
            // WaitRefresh is cleared before the trigger, so Refresh is posted only once per
            // pending request.
            if (MCGlobal.GetInstance().WaitRefresh)
            {
                MCGlobal.GetInstance().WaitRefresh = false;
                EventMediator.Trigger("Refresh", null);
            }
            stopfiveSecondsTimer();
            baseBgLayout.KeyEvent -= onKeyPressedEvent;
            MCUtility.GetInstance().ComponentDispose(firstProgressBar);
            MCUtility.GetInstance().ComponentDispose(secondprogressBar);
            RemoveListenerEvent();
            base.DestroyView(null);
        }
        /// <summary>
        /// Process termination is handled like a device change, stopping with suspend value 0 and
        /// navigating back.
        /// </summary>
        private void onProcessTerminate(object o)
        {
            MCLogger.E("onProcessTerminate ");
            onDeviceChange(o);
        }
    }
}
