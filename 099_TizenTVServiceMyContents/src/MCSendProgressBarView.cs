/*
 * Shows and updates a modal popup that tracks an ongoing send of the selected items and lets the
 * user cancel it. RenderView takes the content view model from the navigation parameter and uses
 * its selection count to choose between one progress bar and two. "SendEvent" JSON payloads then
 * drive the bar values, the message, the button text and the finished and failed states, and the
 * last event code is kept in a field. A five-second timer reads that field and the other shared
 * fields to rebuild and re-speak the status through MCTts. The Cancel or OK button, the Back key,
 * a device change, power-off and process termination all pass through stopSendAndReturn, and
 * DestroyView removes the event subscriptions, the timer and the bars.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using LitJson;
using View = Tizen.NUI.BaseComponents.View;
using LayoutParam = Tizen.TV.FLUX.Component.LayoutItemParam;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// file description : this is the file process popup
    /// </summary>
    internal class MCSendProgressBarView : MCBasePopupView
    {
        /// <summary>
        /// Linear layout built in RenderContentView that holds the one or two progress bars and is
        /// added to the popup's custom area.
        /// </summary>
        private Layout customerLayout = null;
        /// <summary>
        /// Set only when the navigation parameter is a BasePopupPara; if it is not, RenderView
        /// stops before drawing anything.
        /// </summary>
        private MCBasePopupView.BasePopupPara popupParam = null;

        /// <summary>
        /// The first bar shows the current file name and that file's byte percentage. The second
        /// bar shows overall file-count progress and is created only when more than one item is
        /// selected; otherwise it stays null, which is why each update checks it.
        /// </summary>
        private ProgressBarStack firstProgressBar = null;
        private ProgressBarStack secondprogressBar = null;

        /// <summary>
        /// Comes from popupParam.Param and is set only when RenderView gets through its checks.
        /// Stop, cancel, finish and failure all call StopSend, SetNavigation and DeSelectAllItems
        /// on it.
        /// </summary>
        private MCContentViewModel contentViewModel;
        private string titleText = "";
        private string guidanceTxt1 = "";
        private string guidanceTxt2 = "";
        /// <summary>
        /// Last formatted "done of total" count text, which is reused in the spoken text for
        /// multi-item sends.
        /// </summary>
        private string totalTxt2 = "";

        /// <summary>
        /// Byte sizes of the current file and of its sent part, taken from the latest progress
        /// payload.
        /// </summary>
        private long totalFileSize = 0;
        private long doneFileSize = 0;

        /// <summary>
        /// Selection count read once in RenderView; values above 1 choose the two-bar layout and
        /// the two-bar update handler.
        /// </summary>
        private int itemCount = 0;
        private int totalCount = 0;
        private int doneCount = 0;
        /// <summary>
        /// Code of the most recent "SendEvent" payload; the five-second tick reads it to choose
        /// which status to speak.
        /// </summary>
        private int eventType;
        /// <summary>
        /// Set to true only by the all-finished event; after that, cancel paths navigate back
        /// without calling stopSend.
        /// </summary>
        private bool sentFinished = false;
        /// <summary>
        /// Repeating timer that re-speaks the status; at most one exists because
        /// startfiveSecondsTimer stops the old one first.
        /// </summary>
        private Timer fiveSecondsTimer = null;

        /// <summary>
        /// Makes the opening announcement in RenderContentView play only on the first render.
        /// </summary>
        private bool firstEnter = true;
        /// <summary>
        /// Set by onProcessTerminate so that DestroyView skips refreshing the device list.
        /// </summary>
        private bool termianteProcess = false;
        /// <summary>
        /// Counts consecutive timer ticks during which the same file name was shown. It is reset to
        /// 1 when the name changes and is checked when a one-file-finished event arrives.
        /// </summary>
        private int  count = 0;
        private string befTitletext = "";
        private string curTitleText = "";
        /// <summary>
        /// Text last handed to MCTts, rebuilt by each event branch and by the timer tick.
        /// </summary>
        private string voiceText;
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public MCSendProgressBarView()
        {
            // Subscribes to five mediator events with the same delegates that RemoveListenerEvent
            // later removes, so the two lists must stay in step.
            MCLogger.E("[SendProgressBarView!] construct");
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("OnPowerChange", onPowerOff);
            EventMediator.On("OnDeviceChange", this.onDeviceChange);
            EventMediator.On("OnProcessTerminated", this.onProcessTerminate);
            EventMediator.On("SendEvent", onUpdateProgressBarInfo);
            // The title and the two guidance strings are read here once and reused both for the
            // on-screen message and for the spoken text.
            titleText = TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE;
            guidanceTxt1 = TextResources.TextResources.Resources.COM_TV_SENDING_DOT;
            guidanceTxt2 = TextResources.TextResources.Resources.TV_SID_TOGETER_NOT_REMOVE_STORAGE_WHILE_USE;
            // While this global flag is false, onHidePopup does not stop the send; finish, failure
            // and DestroyView set it to true.
            MCGlobal.GetInstance().HidePopupFlag = false;
        }

        /// <summary>
        /// Remove event
        /// </summary>
        public void RemoveListenerEvent()
        {
            // Removes each handler added in the constructor, using the same delegate targets so
            // the removal matches; DestroyView calls it.
            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("OnPowerChange", onPowerOff);
            EventMediator.Remove("OnDeviceChange", this.onDeviceChange);
            EventMediator.Remove("OnProcessTerminated", this.onProcessTerminate);
            EventMediator.Remove("SendEvent", onUpdateProgressBarInfo);
        }
        #endregion constructor

        #region RenderView
        /// <summary>
        /// Create sending popup
        /// RenderView
        /// </summary>
        /// <param name="viewInfo"></param>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            // Each missing link in the chain viewInfo, then Parameter as BasePopupPara, then Param
            // as MCContentViewModel, returns early without calling base.RenderView.
            if (viewInfo == null)
            {
                MCLogger.E("view infor is null, return");
                return;
            }

            // get popup additional parameter
            if (viewInfo.navigateViewInfo.Parameter != null)
            {
                popupParam = viewInfo.navigateViewInfo.Parameter as MCBasePopupView.BasePopupPara;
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

            // Read before base.RenderView so that createSingleProgressBarPopup and
            // onUpdateProgressBarInfo already know whether to use one bar or two.
            itemCount = contentViewModel.GetSelectCount();
            MCLogger.E("itemCount = " + itemCount.ToString());

            base.RenderView(viewInfo);

            // The message starts as the two guidance lines and is later replaced with the success
            // or failure text.
            RenderMsgView(guidanceTxt1 + "\n" + guidanceTxt2);

            // Attached after base.RenderView, and detached in DestroyView, so that Back presses
            // reach onKeyPressedEvent.
            this.baseBgLayout.KeyEvent += onKeyPressedEvent;
        }

        /// <summary>
        /// Process Content View
        /// </summary>
        protected override void RenderContentView()
        {
            MCLogger.E("RenderContentView");
            // Fills the parent in both directions with a transparent background, so only the bars
            // inside it are visible.
            this.customerLayout = new Layout(LayoutTypes.LAYOUT_LINEAR);
            customerLayout.Name = "SendProgressBarLayout";
            this.customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            this.customerLayout.BackgroundColor = Color.Transparent;

            this.customerLayout.LayoutParam.Align = Aligns.HCenter;
            this.customerLayout.LayoutParam.Padding.Left = 1;
            this.customerLayout.LayoutParam.Padding.Right = 1;
            createSingleProgressBarPopup();

            // firstEnter is cleared before speaking, so a later call to RenderContentView skips
            // the intro but still restarts the five-second timer below.
            if (firstEnter)
            {
                firstEnter = false;
                // Joins the title, guidance, please-wait text and the label of button 0 with ", "
                // into one spoken sentence.
                voiceText = titleText +", "+ guidanceTxt1+", "+ guidanceTxt2 +", "+ TextResources.TextResources.Resources.COM_SID_PLEASE_WAIT_UPPER+", "+ this.basePopup.GetButtonText(0) +", "+ TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.I("send progress popup voiceText: "+ voiceText);
                MCTts.Play(voiceText);
            }

            // startfiveSecondsTimer first stops any running timer, so repeated renders never leave
            // two timers ticking.
            startfiveSecondsTimer();
            this.basePopup.AddToCustom(this.customerLayout);
        }

        /// <summary>
        /// Process Button View
        /// </summary>
        protected override void RenderButtonView()
        {
            MCLogger.E("RenderButtonView");
            // The only button is index 0. It reads Cancel while sending and is relabelled OK on
            // finish or failure, and OnPopupButtonClicked handles both labels the same way.
            this.basePopup.ButtonCount = 1;  // Set count of buttons
            this.basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_CANCEL);
            MCLogger.E("to set focus on popup button");
            this.basePopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// PopupEvent - Handle OnPopupButtonClicked event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("OnPopupButtonClicked");
            // Only a Click on button 0 acts. stopSendAndReturn decides from sentFinished whether
            // the send still has to be stopped.
            if (e.EventType == PopupBase.EventTypes.Click)
            {
                if (e.ButtonIndex == 0)
                {
                    MCLogger.E("OnCancelBtnClicked");
                    stopSendAndReturn(0);
                }
            }
        }

        /// <summary>
        /// Process Key Event
        /// 
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            bool ret = false;
            MCLogger.E("e.KeyPressedName = [" + e.Key.KeyPressedName + "]");
            // Handles only the key-down state of XF86Back, so the matching key-up does not trigger
            // a second cancel.
            if ((e.Key.State == Key.StateType.Down) && (e.Key.KeyPressedName.Equals("XF86Back")))
            {
                MCLogger.E("exit send progress popup");
                stopSendAndReturn(0);
                // Returning true consumes the Back key; every other key returns false and is
                // passed on.
                ret = true;
            }
            return ret;
        }

        // create send progressBarPopup
        private void createSingleProgressBarPopup()
        {
            MCLogger.E("createProgressBarPopup");
            MCLogger.E("create first progressBar");
            // Both bars use a 0 to 100 range, so CurrentValue is a whole-number percentage.
            this.firstProgressBar = new ProgressBarStack("C_ProgressBarStack_01");
            firstProgressBar.Name = "firstProgressBar";
            this.firstProgressBar.MinValue = 0;
            this.firstProgressBar.MaxValue = 100;
            this.firstProgressBar.CurrentValue = 0;
            this.firstProgressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.firstProgressBar.UnitSizeHeight = MCOSDDefines.POPUP_SEND_PRO_BAR_HEIGHT;
            this.customerLayout.Add(firstProgressBar);

            MCLogger.E("itemCount = " + itemCount.ToString());
            // A second bar for overall count progress is added only when more than one item is
            // selected, for example 3 selected items give two bars.
            if (itemCount > 1)
            {
                MCLogger.E("create second ProgressBar infor");
                this.secondprogressBar = new ProgressBarStack("C_ProgressBarStack_01");
                secondprogressBar.Name = "secondProgressBar";
                this.secondprogressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                this.secondprogressBar.UnitSizeHeight = MCOSDDefines.POPUP_SEND_PRO_BAR_HEIGHT;
                this.secondprogressBar.MinValue = 0;
                this.secondprogressBar.MaxValue = 100;
                this.secondprogressBar.CurrentValue = 0;
                // Label for the overall bar; its right-hand text is filled with totalTxt2 on each
                // two-bar update.
                this.secondprogressBar.CurrentValue1Text = TextResources.TextResources.Resources.COM_TV_SID_TOTAL;
                this.customerLayout.Add(secondprogressBar);
            }
        }

        /// <summary>
        /// Stops the send with the given value, moves the content view back to selection and clears
        /// the selection, in that order.
        /// </summary>
        private void stopSend(int SuspendValue)
        {
            MCLogger.E("SuspendValue =" + SuspendValue.ToString());
            contentViewModel.StopSend(SuspendValue);
            contentViewModel.SetNavigation(VIEW_IDS.SELECT);
            contentViewModel.DeSelectAllItems();
        }

        private void onUpdateProgressBarInfo(object para)
        {
            // The handler is chosen by itemCount, which is fixed at render time, not by the
            // payload.
            if (itemCount > 1)
            {
                onUpdateTwoProgressBarInfo(para);
            }
            else
            {
                onUpdateSingleProgressBarInfo(para);
            }
        }

        // only one file sent and share only one file
        private void onUpdateSingleProgressBarInfo(object para)
        {
            MCLogger.E("JsonData par" + para);
            // A null payload is ignored here; the two-bar handler has no such check.
            if (para == null)
            {
                MCLogger.E("JsonData par is null");
                return;
            }

            JsonData jsonData = (JsonData)para;
            if (this.firstProgressBar != null)
            {
                // The current file name is shown on the bar whatever the event code is.
                this.firstProgressBar.CurrentValue1Text = (string)jsonData["param_share_current_file_name"];
            }

            eventType = (int)jsonData["param_event"];
            MCLogger.E("para_event: " + eventType.ToString());
            // Code 19 is logged as the all-files-finished event. It shows the success message,
            // fills the bar, clears the selection and marks the send finished.
            if (eventType == 19)
            {
                MCLogger.E("SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED done_count = " + doneCount.ToString());
                MCKpiLogger.AddEventLog("SEND_TO_USB", null);

                RenderMsgView(TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT);
                this.basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);
                if (this.firstProgressBar != null)
                {
                    this.firstProgressBar.TotalValue1Text = "100 %";
                    this.firstProgressBar.CurrentValue = 100;
                }

                contentViewModel.DeSelectAllItems();
                contentViewModel.SetNavigation(VIEW_IDS.SELECT);

                // From here on, cancel, Back and device-change paths only navigate back.
                sentFinished = true;
                MCLogger.E("add timer! ");
                StartTimer(60000u);
                MCGlobal.GetInstance().HidePopupFlag = true;
                if (basePopup.GetButtonText(0) != null)
                {
                    voiceText = TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT+", 100 %, "+ basePopup.GetButtonText(0)+", "+ TextResources.TextResources.Resources.TV_SID_BUTTON;
                }
                // The timer is stopped before the final announcement so that a later tick cannot
                // speak over it.
                stopfiveSecondsTimer();
                MCTts.Play(voiceText); 

            }
            else if (eventType == 20)
            {             
                // Code 20 carries byte sizes for the current file. For example, 2500 of 10000
                // bytes gives 0.25, so the bar shows "25 %" and the value 25.
                totalFileSize = long.Parse(jsonData["param_share_current_file_size"].ToString(), CultureInfo.InvariantCulture);
                doneFileSize = long.Parse(jsonData["param_share_progress_file_size"].ToString(), CultureInfo.InvariantCulture);
                MCLogger.E("doneFileSize = " + doneFileSize.ToString());
                MCLogger.E("totalFileSize = " + totalFileSize.ToString());
                float shareFileProgress = doneFileSize / (float)(totalFileSize * 1.0);
                if (this.firstProgressBar != null)
                {
                    // Math.Floor keeps the percentage from rounding up, so 99.9 shows 99 until the
                    // finish event sets 100.
                    this.firstProgressBar.TotalValue1Text = ((Math.Floor(shareFileProgress * 100f))).ToString() + " %";
                    this.firstProgressBar.CurrentValue = (int)Math.Floor(shareFileProgress * 100f);
                }
            }
            else if (eventType == 14)
            {
                MCLogger.E("copy to usb failed receive SEF_CSF_EVENT_SHARE_FAIL!");
                MCGlobal.GetInstance().HidePopupFlag = true;
                shareFailed();
            }
        }

        // more than one file sent and share 
        private void onUpdateTwoProgressBarInfo(object para)
        {
            MCLogger.E("JsonData par" + para);
            JsonData jsonData = (JsonData)para;

            // The overall counts are parsed from every payload, whatever its event code.
            totalCount = int.Parse(jsonData["param_share_total_file_count"].ToString(), CultureInfo.InvariantCulture);
            doneCount = int.Parse(jsonData["param_share_done_file_count"].ToString(), CultureInfo.InvariantCulture);
            MCLogger.E("doneCount = " + doneCount.ToString());

            //first line
            string countStrUpperBound = doneCount.ToString();
            // Counts are padded to two digits: a done count of 3 becomes "03" and 12 stays "12". A
            // negative done count is left as it is.
            if (doneCount >= 0)
            {
                if (countStrUpperBound.Length < 2)
                {
                    countStrUpperBound = "0" + countStrUpperBound;
                }
            }

            string totalStrUpperBound = totalCount.ToString();
            if (totalStrUpperBound.Length < 2)
            {
                totalStrUpperBound = "0" + totalStrUpperBound;
            }

            this.totalTxt2 = TextResources.TextResources.Resources.COM_TV_SID_MIX_OF;
            if (!String.IsNullOrEmpty(this.totalTxt2))
            {
                // The count template has {0} and {1} slots. Normally {0} gets the done count and
                // {1} the total, so with 3 of 12 it gets "03" and "12"; when IsReversed is set,
                // the total goes into {0} instead.
                if (MCGlobal.GetInstance().IsReversed)
                {
                    this.totalTxt2 = this.totalTxt2.Replace("{0}", totalStrUpperBound);
                    this.totalTxt2 = this.totalTxt2.Replace("{1}", countStrUpperBound);
                    MCLogger.E("totalTxt2 :" + this.totalTxt2);
                }
                else
                {

                    this.totalTxt2 = this.totalTxt2.Replace("{0}", countStrUpperBound);
                    this.totalTxt2 = this.totalTxt2.Replace("{1}", totalStrUpperBound);
                    MCLogger.E("totalTxt2 :" + this.totalTxt2);
                }
            }

            if (this.secondprogressBar != null)
            {
                this.secondprogressBar.TotalValue1Text = this.totalTxt2;
            } 
            if (this.firstProgressBar != null)
            {
                this.firstProgressBar.CurrentValue1Text = (string)jsonData["param_share_current_file_name"];
                // Remembered so that the timer tick can tell whether the same file is still being
                // sent.
                curTitleText = (string)jsonData["param_share_current_file_name"];
            }
            eventType = (int)jsonData["param_event"];
            MCLogger.E("para_event: " + eventType.ToString());
            MCLogger.E("totalCount:" + totalCount.ToString() + " doneCount:" + doneCount.ToString() + " totalFileSize:" + totalFileSize.ToString());
            // The multi-item finished path does the same as the single-item one and also fills the
            // overall bar. The spoken text includes the count text instead of a percentage.
            if (eventType == 19)
            {
                MCLogger.E("send finished");
                MCKpiLogger.AddEventLog("SEND_TO_USB", null);

                RenderMsgView(TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT);
                this.basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);
                if (this.firstProgressBar != null)
                {
                    this.firstProgressBar.CurrentValue = 100;
                    this.firstProgressBar.TotalValue1Text = "100 %";
                }
                if (this.secondprogressBar != null)
                {
                    this.secondprogressBar.CurrentValue = 100;
                }

                contentViewModel.DeSelectAllItems();
                contentViewModel.SetNavigation(VIEW_IDS.SELECT);

                sentFinished = true;
                MCLogger.E("add timer!");
                StartTimer(60000u);
                MCGlobal.GetInstance().HidePopupFlag = true;
                if (basePopup.GetButtonText(0) != null)
                {
                    voiceText = TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT + ", " + this.totalTxt2 + ", " + basePopup.GetButtonText(0)+", "+ TextResources.TextResources.Resources.TV_SID_BUTTON;
                }
                stopfiveSecondsTimer();
                MCTts.Play(voiceText);       
            }
            else if (eventType == 18)
            {
                MCLogger.E("SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED done_count = " + doneCount.ToString());
                if (this.firstProgressBar != null)
                {
                    this.firstProgressBar.CurrentValue = 100;
                }
                // Integer division truncates, so 2 of 3 done gives 66.
                int sharePercent = (doneCount * 100) / (totalCount);
                if (this.secondprogressBar != null)
                {
                    this.secondprogressBar.CurrentValue = sharePercent;
                }

                // Speaks again and restarts the timer only after at least two ticks have passed
                // while the same file name was shown.
                if (count > 1)
                {
                    if (basePopup.GetButtonText(0) != null)
                    {
                        voiceText = guidanceTxt1 + ", " + guidanceTxt2+", "+ this.totalTxt2 + ", "+ TextResources.TextResources.Resources.COM_SID_PLEASE_WAIT_UPPER+", " + basePopup.GetButtonText(0)+", "+ TextResources.TextResources.Resources.TV_SID_BUTTON;
                    }
                    MCTts.Play(voiceText);
                    startfiveSecondsTimer();
                }
            }
            else if (eventType == 20)
            {
                totalFileSize = long.Parse(jsonData["param_share_current_file_size"].ToString(), CultureInfo.InvariantCulture);
                doneFileSize = long.Parse(jsonData["param_share_progress_file_size"].ToString(), CultureInfo.InvariantCulture);
                MCLogger.E("doneFileSize = " + doneFileSize.ToString());
                MCLogger.E("totalFileSize = " + totalFileSize.ToString());
                float shareFileSizeProgress = doneFileSize / (float)(totalFileSize * 1.0);
                if (this.firstProgressBar != null)
                {
                    this.firstProgressBar.TotalValue1Text = (Math.Floor(shareFileSizeProgress * 100f)).ToString() + " %";
                    this.firstProgressBar.CurrentValue = (int)Math.Floor(shareFileSizeProgress * 100f);
                }
            }
            else if (eventType == 14)
            {
                MCLogger.E("copy to usb failed receive SEF_CSF_EVENT_SHARE_FAIL!");
                MCGlobal.GetInstance().HidePopupFlag = true;
                shareFailed();
            }
        }

        /// <summary>
        /// Stops the send with value 0, returns the content view to selection and clears it. It
        /// then shows the failure message and relabels the button OK; sentFinished stays false.
        /// </summary>
        private void shareFailed()
        {
            MCLogger.E("shareFailed");
            contentViewModel.StopSend(0);
            contentViewModel.SetNavigation(VIEW_IDS.SELECT);
            contentViewModel.DeSelectAllItems();
            RenderMsgView(TextResources.TextResources.Resources.TV_COPY_FAILED);
            this.basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);
            StartTimer(60000u);
        }

        private void startfiveSecondsTimer()
        {
            // Stopping first makes sure the handler is attached to only one timer at a time.
            stopfiveSecondsTimer();
            fiveSecondsTimer = new Timer(5000u); //5s
            fiveSecondsTimer.Tick += fiveSecondsTimerTick;
            fiveSecondsTimer.Start();
        }

        private void stopfiveSecondsTimer()
        {
            MCLogger.E("[stopfiveSecondsTimer");
            if (fiveSecondsTimer != null)
            {
                fiveSecondsTimer.Stop();
                // The handler is detached before disposal, and the field is set to null, so the
                // tick handler's null check ignores any later tick.
                fiveSecondsTimer.Tick -= fiveSecondsTimerTick;
                fiveSecondsTimer.Dispose();
                fiveSecondsTimer = null;
            }
        }

        /// <summary>
        /// Rebuilds voiceText from the last eventType and from whether one item or several are
        /// being sent, then plays it. An exception from text building or playback is logged and
        /// swallowed.
        /// </summary>
        private bool fiveSecondsTimerTick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("fiveSecondsTimer_Tick");
            // A tick that arrives after stopfiveSecondsTimer has cleared the field does nothing.
            if (fiveSecondsTimer != null)
            {
                MCLogger.E("don't kill timer, eventType: " + eventType.ToString());        
                try
                {
                    if (eventType == 19)
                    {
                        MCLogger.E("copy all file finished");
                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT+", "+ this.totalTxt2+", "+ basePopup.GetButtonText(0) +", "+ TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT+", "+ this.firstProgressBar.CurrentValue.ToString()+" %, "+ basePopup.GetButtonText(0)+", "+ TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("all finished voiceText: "+ voiceText);
                        stopfiveSecondsTimer();//if send finished, kill the timer
                        MCLogger.E("if send finished, kill five seconds timer");


                    }
                    else if ((eventType == 20) || (eventType == 18))
                    {
                        MCLogger.E("sending......");
                        MCLogger.E("doneCount = " + doneCount.ToString() + ", totalCount = " + totalCount.ToString());

                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = guidanceTxt1+", "+ guidanceTxt2+", "+ this.totalTxt2 +", "+ TextResources.TextResources.Resources.COM_SID_PLEASE_WAIT_UPPER+", "+ basePopup.GetButtonText(0) +", "+ TextResources.TextResources.Resources.TV_SID_BUTTON;
                                // While the same file name is still shown, count rises once per
                                // tick. A new name resets count to 1 and stores that name as the
                                // one to compare against.
                                if (curTitleText == befTitletext)
                                {
                                    count++;
                                }
                                else
                                {
                                    befTitletext = curTitleText;
                                    count = 1;
                                }
                            }
                        }
                        else
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = guidanceTxt1 + ", " + guidanceTxt2+ ", "+this.firstProgressBar.CurrentValue.ToString()+" %, "+ TextResources.TextResources.Resources.COM_SID_PLEASE_WAIT_UPPER+", "+ basePopup.GetButtonText(0) +", "+ TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("update voiceText: " + voiceText);
                    }
                    else if (eventType == 14)
                    {
                       

                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = TextResources.TextResources.Resources.TV_COPY_FAILED+", "+ this.totalTxt2+", "+ basePopup.GetButtonText(0)+", "+ TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = TextResources.TextResources.Resources.TV_COPY_FAILED+ ", "+ basePopup.GetButtonText(0)+", "+ TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("send fail voiceText: "+ voiceText);
                    }
                    // Plays whichever text the branches above left in voiceText. If the event code
                    // matched no branch, the previous text is played again.
                    MCTts.Play(voiceText, true);
                }
                catch (Exception except)
                {
                    MCLogger.E("Tts play voice text error: " + except.Message);
                }
                
            }
            // Returning true keeps the NUI timer repeating every five seconds until
            // stopfiveSecondsTimer is called.
            return true;
        }

        /// <summary>
        /// Shared exit for the button, the Back key, device change and power-off. The send is
        /// stopped only if it has not finished.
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
            // The router goes back whether or not the send was stopped.
            MCRouter.GetInstance().Back();
        }

        private void onDeviceChange(object o)
        {
            MCLogger.E("Send progress bar onDeviceChange, cancel sending");
            stopSendAndReturn(0);
        }

        public void onPowerOff(object o)
        {
            MCLogger.E("Send progress bar onPowerOff, cancel sending");
            // Power-off passes 1 to StopSend, while the button, Back and device change pass 0.
            stopSendAndReturn(1);
        }      

        private void onHidePopup(object o)
        {
            MCLogger.E("onHidePopup");
            // Stops the send with value 1 only while it is unfinished and the global hide flag has
            // already been set to true; this handler does not navigate.
            if (sentFinished == false && MCGlobal.GetInstance().HidePopupFlag == true)
            {
                MCLogger.E("to cancel sending ");
                stopSend(1);
            }
        }
        #endregion RenderView

        #region DestroyView
        /// <summary>
        /// DestroyView
        /// </summary>
        /// <param name="viewInfo"></param>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            // The flag is set to true before teardown, while the listeners are still registered.
            MCGlobal.GetInstance().HidePopupFlag = true;
            // A pending refresh request is cleared and then broadcast once through the mediator.
            if (MCGlobal.GetInstance().WaitRefresh == true)
            {
                MCGlobal.GetInstance().WaitRefresh = false;
                EventMediator.Trigger("Refresh", null);

            }
            // Stops the timer, detaches the key handler, disposes both bars, which may be null,
            // and unsubscribes before the base view is destroyed.
            stopfiveSecondsTimer();
            this.baseBgLayout.KeyEvent -= onKeyPressedEvent;
            MCUtility.GetInstance().ComponentDispose(firstProgressBar);
            MCUtility.GetInstance().ComponentDispose(secondprogressBar);
            RemoveListenerEvent();
            MCLogger.E("after send, repeat get device list, for update device list memory");
            // The device list is fetched again unless the view is closing because the process was
            // terminated.
            if (!this.termianteProcess)
            {
                MCDeviceProvider.GetInstance().GetAllDevice();
            }
            base.DestroyView();
        }
        #endregion DestroyView


        /// <summary>
        /// Records the termination so that DestroyView skips the device query, then cancels and
        /// goes back through the same path as a device change.
        /// </summary>
        private void onProcessTerminate(object o)
        {
            MCLogger.E("onProcessTerminate ");
            this.termianteProcess = true;
            this.onDeviceChange(o);
        }
    }
}
