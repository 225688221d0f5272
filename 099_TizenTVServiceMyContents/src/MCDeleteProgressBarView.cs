/*
 * Shows a popup that deletes the items selected in an MCContentViewModel and tracks the progress
 * of that delete. RenderView takes the view model from the popup parameter and counts the
 * selection. RenderContentView builds one progress bar for a single item or two bars for several
 * items, starts a five-second timer that replays voiceText, and starts the delete on the first
 * render only. Progress arrives as JsonData through the "UpdateProgressBarInfo" event and goes, by
 * item count, to one of two update methods; on finish or failure these switch the button to OK and
 * start a 60-second timer that closes the popup. Cancel, the Back key and the power, device and
 * termination events cancel the delete and route back, and DestroyView stops the timers,
 * unsubscribes the events and sets the shared HidePopupFlag back to true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using LitJson;


namespace Tizen.TV.Service.MyContents
{
    class MCDeleteProgressBarView : MCBasePopupView
    {
        /// <summary>
        /// Comes from the popup parameter in RenderView. It supplies the selection count, runs
        /// DeleteItem, and receives StopSend, SetNavigation and DeSelectAllItems when the delete
        /// stops or ends.
        /// </summary>
        protected MCContentViewModel contentViewModel = null;
        private Layout customerLayout = null;
        private ProgressBarStack firstProgressBar = null;
        private ProgressBarStack secondProgressBar = null;
        /// <summary>
        /// Overall progress as a whole percent from 0 to 100, derived from the done and total file
        /// counts in the latest progress event.
        /// </summary>
        private int curValueCheck;
        private double doublePercent;
        /// <summary>
        /// Number of selected items, captured once in RenderView. More than one item creates the
        /// second, total progress bar and routes progress events to updateDelTwoProgressBarInfo;
        /// otherwise they go to updateDelOneProgressBarInfo.
        /// </summary>
        private int itemCount;
        /// <summary>
        /// Event type from the most recent progress event, kept so that fiveSecondsTimer_Tick can
        /// choose between the finished text and the failed text.
        /// </summary>
        private MCCommonDefine.CSFEventType eventType;
        private BasePopupPara popupParam = null;
        private String titleText = TextResources.TextResources.Resources.COM_SID_DELETE;  // delete
        private int totalCount = 0;
        private int doneCount = 0;
        /// <summary>
        /// Becomes true only when the all-files-finished event arrives. After that, the cancel,
        /// Back key and hide paths stop calling StopSend and only route back.
        /// </summary>
        private Boolean deleteFinished = false;
        /// <summary>
        /// Sixty-second timer that closes the popup on its own after a finish or failure; it stays
        /// null until startTimer creates it.
        /// </summary>
        private Timer deleteViewTimer = null;
        /// <summary>
        /// Repeating five-second timer that replays voiceText while the popup is open. It is
        /// created once in RenderContentView and cleared by stopfiveSecondsTimer.
        /// </summary>
        private Timer fiveSecondsTimer = null;
        /// <summary>
        /// Guards the one-time work in RenderContentView, which is the opening voice text and the
        /// DeleteItem call, so that a re-render does not start a second delete.
        /// </summary>
        private bool firstEnter = true;
        private string voiceText = "";
        /// <summary>
        /// Filled from the resource template with two-digit done and total counts, for example "03"
        /// and "12". It is reused in the finished and failed voice texts.
        /// </summary>
        private string deleteCountText = "";
        /// <summary>
        /// Set by onProcessTerminate so that DestroyView skips the device list refresh.
        /// </summary>
        private bool termianteProcess = false;

        public MCDeleteProgressBarView()
        {
            MCLogger.E("construct");
            // Every subscription here must have a matching Remove in RemoveListenerEvent, which
            // DestroyView calls; otherwise the handlers would keep running on a destroyed view.
            EventMediator.On("UpdateProgressBarInfo", onUpdateProgressBarInfo);
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("OnPowerChange", onPowerOff);
            EventMediator.On("OnDeviceChange", onDeviceChange);
            EventMediator.On("OnProcessTerminated", onProcessTerminate);
            // The flag is cleared while the delete runs, so a hide request in this time neither
            // closes the popup nor cancels the delete (see onHidePopup).
            MCGlobal.GetInstance().HidePopupFlag = false;
        }

        /**
     * Usage: remove the listener event
     *
     * @param No
     * @return No
     */
        public void RemoveListenerEvent()
        {
            // Each handler is removed by the same delegate it was registered with in the
            // constructor.
            EventMediator.Remove("UpdateProgressBarInfo", onUpdateProgressBarInfo);
            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("OnPowerChange", onPowerOff);
            EventMediator.Remove("OnDeviceChange", onDeviceChange);
            EventMediator.Remove("OnProcessTerminated", onProcessTerminate);
        }

        /// <summary>
        /// Everything after the early returns depends on a BasePopupPara whose Param is an
        /// MCContentViewModel. If viewInfo, the parameter or the view model is missing, nothing is
        /// rendered and no key handler is attached.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ProgressBar view, to render view");
            if (null == viewInfo)
            {
                MCLogger.E("null view infor, return");
                return;
            }
            popupParam = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
            if (popupParam == null)
            {
                return;
            }
            if (popupParam.Param != null)
            {
                contentViewModel = popupParam.Param as MCContentViewModel;
            }
            if (null == contentViewModel)
            {
                MCLogger.E("contentViewModel is null, return");
                return;
            }
            // Read before base.RenderView so that itemCount is already set when the progress bars
            // are built and the first progress event arrives.
            itemCount = contentViewModel.GetSelectCount();
            MCLogger.E("itemCount = " + itemCount.ToString());
            base.RenderView(viewInfo);
            RenderMsgView(TextResources.TextResources.Resources.COM_SID_DELETING_KR_PANEL + "\n" + TextResources.TextResources.Resources.TV_SID_TOGETER_NOT_REMOVE_STORAGE_WHILE_USE);
            // The handler is detached again in DestroyView.
            baseBgLayout.KeyEvent += onKeyPressedEvent;
        }

        protected override void RenderContentView()
        {
            MCLogger.E("RenderContentView");
            if (null == basePopup)
            {
                MCLogger.E("null base popup, return");
                return;
            }
            // Copied before firstEnter is cleared below, because the DeleteItem call at the end of
            // the method still needs to know whether this was the first render.
            bool firstRender = firstEnter;

            customerLayout = new Layout(LayoutTypes.Vertical);
            customerLayout.Name = "deleteProgressBarLayout";
            customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            customerLayout.BackgroundColor = Color.Transparent;
            customerLayout.LayoutParam.Align = Aligns.Center;
            customerLayout.LayoutParam.Padding.Left = 1;
            customerLayout.LayoutParam.Padding.Right = 1;
            // Any bars from an earlier render are disposed before new ones replace them, so that a
            // re-render does not leave old bars behind.
            MCUtility.GetInstance().ComponentDispose(firstProgressBar);
            MCUtility.GetInstance().ComponentDispose(secondProgressBar);
            createSingleProgressBarPopup();
            basePopup.AddToCustom(customerLayout);

            if (firstEnter)
            {
                firstEnter = false;
                voiceText = titleText + ", "
                + TextResources.TextResources.Resources.COM_SID_DELETING_KR_PANEL + ", "
                + TextResources.TextResources.Resources.TV_SID_TOGETER_NOT_REMOVE_STORAGE_WHILE_USE + ", "
                + TextResources.TextResources.Resources.COM_SID_PLEASE_WAIT_UPPER + ", "
                + basePopup?.GetButtonText(0) + ", "
                + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.I("delete view voiceText: " + voiceText);
                // The opening text joins the title, the two message lines, the please-wait text
                // and the current label of the first button.
                MCTts.Play(voiceText, false);
            }

            // Created only once. NUI calls the Tick handler every 5000 ms for as long as it
            // returns true, which fiveSecondsTimer_Tick always does, so the timer runs until
            // stopfiveSecondsTimer removes it.
            if (null == fiveSecondsTimer)
            {
                fiveSecondsTimer = new Timer(5000);
                fiveSecondsTimer.Tick += fiveSecondsTimer_Tick;
                fiveSecondsTimer.Start();
            }

            if (firstRender)
            {
                // The delete starts only after the bars and timers exist, so the progress events
                // it triggers have bars to update.
                contentViewModel.DeleteItem();
            }
        }

        protected override void RenderButtonView()
        {
            MCLogger.E("");
            // The single button starts as Cancel. The update methods change its label to OK on
            // finish or failure, and OnCancelBtnClicked uses that label to decide what a press
            // means.
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_CANCEL);
            basePopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// A press acts on the current button label: with Cancel it cancels any unfinished delete
        /// and routes back; with OK it only routes back. In both cases the grids are asked to
        /// refresh through "DeleteUpdate".
        /// </summary>
        private void OnCancelBtnClicked()
        {
            {
                MCLogger.E("");
                string btnText = basePopup.GetButtonText(0);

                if (!string.IsNullOrEmpty(btnText))
                {
                    if (btnText.Equals(TextResources.TextResources.Resources.COM_SID_CANCEL))
                    {
                        MCLogger.E("cancel button is clicked");
                        stopSendAndReturn(0);
                    }
                    else if (btnText.Equals(TextResources.TextResources.Resources.COM_SID_OK))
                    {
                        MCLogger.E("OK button is clicked");
                        MCRouter.GetInstance().Back();
                    }
                }
                updateGridListItemsAfterDelete();
            }
        }

        /// <summary>
        /// Only a click on button index 0 is handled, because the popup has just one button.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("OnPopupButtonClicked");
            if (e.EventType == PopupBase.EventTypes.OnButtonClicked)
            {
                if (e.ButtonIndex == 0) // first button(left botton)
                {
                    OnCancelBtnClicked();
                }
            }
        }
        /// <summary>
        /// The first bar always exists and shows the current file. The second bar, labelled as the
        /// total, is added only for more than one item, which matches the itemCount &lt; 2 routing
        /// in onUpdateProgressBarInfo.
        /// </summary>
        private void createSingleProgressBarPopup()
        {
            MCLogger.E("create first progressBar");
            firstProgressBar = new ProgressBarStack("C_ProgressBarStack_01");
            firstProgressBar.Name = "firstProgressBar";
            firstProgressBar.MinValue = 0;
            firstProgressBar.MaxValue = 100;
            firstProgressBar.CurrentValue = 0;
            firstProgressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            firstProgressBar.UnitSizeHeight = MCOSDDefines.POPUP_DEL_PRO_HEIGHT;
            customerLayout.Add(firstProgressBar);
            MCLogger.E("itemCount = " + itemCount.ToString());
            if (itemCount > 1)
            {
                secondProgressBar = new ProgressBarStack("C_ProgressBarStack_01");
                secondProgressBar.Name = "secondProgressBar";
                secondProgressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                secondProgressBar.UnitSizeHeight = MCOSDDefines.POPUP_DEL_PRO_HEIGHT;
                secondProgressBar.MinValue = 0;
                secondProgressBar.MaxValue = 100;
                secondProgressBar.CurrentValue = 0;
                secondProgressBar.CurrentValue1Text = TextResources.TextResources.Resources.COM_TV_SID_TOTAL;
                customerLayout.Add(secondProgressBar);
            }
        }

        /// <summary>
        /// The suspend value is passed on to StopSend unchanged. The callers pass 1 for power-off
        /// and hide requests and 0 for user cancel, device change and failure. The selection and
        /// navigation are then reset.
        /// </summary>
        private void stopSend(int SuspendValue)
        {
            MCLogger.E("SuspendValue =" + SuspendValue.ToString());
            contentViewModel.StopSend(SuspendValue);
            contentViewModel.SetNavigation(0);
            contentViewModel.DeSelectAllItems();
        }

        /// <summary>
        /// StopSend is skipped once deleteFinished is set, but the route back always runs. An
        /// exception from Back is logged and not rethrown, so the callers still go on to their
        /// refresh step.
        /// </summary>
        private void stopSendAndReturn(int SuspendValue)
        {
            MCLogger.E("should cancel sending.");
            if (!deleteFinished)
            {
                MCLogger.E("to cancel sending ");
                stopSend(SuspendValue);
            }

            try
            {
                MCRouter.GetInstance().Back();
            }
            catch (Exception e)
            {
                MCLogger.E("stopSendAndReturn route back error: " + e.Message);
            }
        }

        /// <summary>
        /// Several-item mode. The first bar tracks the current file and the second bar tracks done
        /// files out of total files. With a total of zero the method returns before updating
        /// anything, including finish or failure handling.
        /// </summary>
        private void updateDelTwoProgressBarInfo(MCCommonDefine.CSFEventType eventType, JsonData param)
        {
            MCLogger.E("eventType: " + eventType + "param: " + param);
            if (null == firstProgressBar || null == secondProgressBar)
            {
                MCLogger.E("progressBar or secondProgressBar is null");
                return;
            }
            if (null == param)
            {
                MCLogger.E("param is null");
                return;
            }
            totalCount = int.Parse(param["param_share_total_file_count"].ToString(), CultureInfo.InvariantCulture);
            doneCount = int.Parse(param["param_share_done_file_count"].ToString(), CultureInfo.InvariantCulture);
            if (totalCount == 0)
            {
                MCLogger.E("totalCount = 0");
                return;
            }

            String doneCountStr = doneCount.ToString();
            // Counts are padded to two digits: for example, 3 done out of 12 gives "03" and "12"
            // in the "{0} of {1}" text.
            if (doneCount >= 0)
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

            deleteCountText = TextResources.TextResources.Resources.COM_TV_SID_MIX_OF;  // {0} of {1}
            MCLogger.E("deleteCountText :" + deleteCountText);
            if (!string.IsNullOrEmpty(deleteCountText))
            {
                deleteCountText = deleteCountText.Replace("{0}", doneCountStr);
                MCLogger.E("deleteCountText 1 :" + deleteCountText);
                deleteCountText = deleteCountText.Replace("{1}", totalCountStr);
                MCLogger.E("deleteCountText 2 :" + deleteCountText);
            }
            if (null != secondProgressBar)
            {
                secondProgressBar.TotalValue1Text = deleteCountText;
            }

            if (null != firstProgressBar)
            {
                firstProgressBar.CurrentValue1Text = (String)param["param_share_current_file_name"];
            }

            // Example: 1 of 3 done gives 0.333, which rounds to 0.33, so curValueCheck is 33 and
            // the total bar shows 33.
            doublePercent = doneCount / (totalCount * 1.0);
            doublePercent = global::System.Math.Round(doublePercent, 2);
            MCLogger.E("doublePercent = " + doublePercent.ToString());
            curValueCheck = (int)(doublePercent * 100);
            MCLogger.E("curValueCheck = " + curValueCheck.ToString());
            // On finish the first bar is set to 100. The second bar keeps the computed percent,
            // which is 100 when done equals total.
            if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_ALL_FILE_FINISHED) // SHARE_ALL_FILE_FINISHED
            {
                MCLogger.E("all file are deleted");
                deleteFinished = true;
                RenderMsgView(TextResources.TextResources.Resources.TV_SID_DELETED_SUCCESSFULLY);
                basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);
                MCLogger.E("change cancelButton text with OK");
                if (null != firstProgressBar)
                {
                    firstProgressBar.CurrentValue = 100;
                    firstProgressBar.TotalValue1Text = "100 %";
                }
                if (null != secondProgressBar)
                {
                    secondProgressBar.CurrentValue = curValueCheck;
                }
                try
                {
                   contentViewModel.SetNavigation(0);
                }
                catch (Exception e)
                {
                    MCLogger.E("error: " + e.Message);
                }
                // The 60-second timer closes the popup if the user does not press OK.
                startTimer();
                // From here on, a hide request can reach onHidePopup, but deleteFinished is
                // already true, so it does not cancel anything.
                MCGlobal.GetInstance().HidePopupFlag = true;
                if(null != basePopup.GetButtonText(0)){
                    voiceText = TextResources.TextResources.Resources.TV_SID_DELETED_SUCCESSFULLY + ", "
                            + deleteCountText + ", "
                            + basePopup.GetButtonText(0) + ", "
                            + TextResources.TextResources.Resources.TV_SID_BUTTON;
                }
                // The five-second repeat is stopped before the finished text is played once.
                stopfiveSecondsTimer();
                MCTts.Play(voiceText, false);
            }
            else if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_ONE_FILE_FINISHED) // SHARE_ONE_FILE_FINISHED
            {
                MCLogger.E("one is deleted");
                if (null != firstProgressBar)
                {
                    firstProgressBar.CurrentValue = 100;
                    firstProgressBar.TotalValue1Text = "100 %";
                }
                MCLogger.E("doneCount: " + doneCount + "totalCount: " + totalCount + "curValueCheck: " + curValueCheck);
                if (null != secondProgressBar)
                {
                    secondProgressBar.CurrentValue = curValueCheck;
                }
            }
            else if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_FAIL) // SHARE_FAIL
            {
                MCLogger.E("eventType  = " + eventType + "delete pvr data failed");
                try
                {
                    stopSend(0);
                    RenderMsgView(TextResources.TextResources.Resources.COM_SID_DELETE_FAILED);
                    basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);
                    startTimer();
                    MCGlobal.GetInstance().HidePopupFlag = true;
                }
                catch (Exception e)
                {
                    MCLogger.E("error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// update delete pvr file info.
        /// </summary>
        /// <param name="eventType">the type of event</param>
        /// <param name="param">update info</param>
        private void updateDelOneProgressBarInfo(MCCommonDefine.CSFEventType eventType, JsonData param)
        {
            MCLogger.E("param" + param);
            if (null == firstProgressBar)
            {
                MCLogger.E("firstProgressBar is null");
                return;
            }
            if (null == param)
            {
                MCLogger.E("error: param is null");
                return;
            }
            try
            {
                totalCount = int.Parse(param["param_share_total_file_count"].ToString(), CultureInfo.InvariantCulture);
                doneCount = int.Parse(param["param_share_done_file_count"].ToString(), CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                MCLogger.E("Exception  error: " + e.Message);
            }
            MCLogger.E("totalCount:" + totalCount.ToString() + " doneCount:" + doneCount.ToString());
            if (totalCount == 0)
            {
                MCLogger.E("totalCount = 0");
                return;
            }

            doublePercent = doneCount / (totalCount * 1.0);
            doublePercent = global::System.Math.Round(doublePercent, 2);
            MCLogger.E("doublePercent = " + doublePercent.ToString());
            curValueCheck = (int)(doublePercent * 100);

            if (null != firstProgressBar)
            {
                firstProgressBar.CurrentValue1Text = (String)param["param_share_current_file_name"];
                firstProgressBar.CurrentValue = curValueCheck;
                firstProgressBar.TotalValue1Text = curValueCheck.ToString() + "%";
            }

            MCLogger.E("all file delete eventType = " + eventType);
            // On finish the bar is forced to 100 and the selection is cleared. Then the same OK
            // button, 60-second timer, flag and voice steps run as in several-item mode, with the
            // percent spoken instead of the count text.
            if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_ALL_FILE_FINISHED) // SHARE_ALL_FILE_FINISHED
            {
                deleteFinished = true;
                RenderMsgView(TextResources.TextResources.Resources.TV_SID_DELETED_SUCCESSFULLY);
                if (null != firstProgressBar)
                {
                    firstProgressBar.TotalValue1Text = "100 %";
                    firstProgressBar.CurrentValue = 100;
                }
                basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);

                try
                {
                    MCLogger.E("SetNavigation");
                    contentViewModel.DeSelectAllItems();
                    contentViewModel.SetNavigation(0);
                }
                catch (Exception e)
                {
                    MCLogger.E("set navigation  error: " + e.Message);
                }
                startTimer();
                MCGlobal.GetInstance().HidePopupFlag = true;
                if (null != firstProgressBar && null != basePopup.GetButtonText(0))
                {
                    voiceText = TextResources.TextResources.Resources.TV_SID_DELETED_SUCCESSFULLY + ", "
                    + firstProgressBar.CurrentValue + ", "
                    + TextResources.TextResources.Resources.TV_SID_PERCENT + ", "
                    + basePopup.GetButtonText(0) + ", "
                    + TextResources.TextResources.Resources.TV_SID_BUTTON;
                }
                stopfiveSecondsTimer();
                MCTts.Play(voiceText, false);
            }
            else if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_FILE_UPDATE) // // SHARE_FILE_UPDATE
            {
                // Percent of the current file from its sizes: for example, 250 of 1000 bytes gives
                // 0.25, which floors to 25 and shows as "25%".
                long totalFileSize = long.Parse(param["param_share_current_file_size"].ToString(), CultureInfo.InvariantCulture);
                long doneFileSize= long.Parse(param["param_share_success_file_size"].ToString(), CultureInfo.InvariantCulture);
                MCLogger.E("doneFileSize = " + doneFileSize + "  totalFileSize = " + totalFileSize);
                float fpercent = doneFileSize / (float)(totalFileSize * 1.0);
                MCLogger.E("percent = " + fpercent);
                if (null != firstProgressBar)
                {
                    firstProgressBar.TotalValue1Text = global::System.Math.Floor(fpercent * 100).ToString() + "%";
                    firstProgressBar.CurrentValue = (int)global::System.Math.Floor(fpercent * 100);
                }
            }
            else if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_FAIL) // SHARE_FAIL
            {
                // The timer and the flag are set before the try block, so they take effect even if
                // stopSend or the UI update throws.
                startTimer();
                MCGlobal.GetInstance().HidePopupFlag = true;
                try
                {
                    stopSend(0);
                    RenderMsgView(TextResources.TextResources.Resources.COM_SID_DELETE_FAILED);
                    basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);
                    MCLogger.E("change cancelButton text with OK");
                }

                catch (Exception e)
                {
                    MCLogger.E("set stopSend & setNavigation  error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// A timer is created only when none exists, so repeated finish or failure events do not
        /// reset the 60-second countdown.
        /// </summary>
        private void startTimer()
        {
            MCLogger.E("start timer");
            if (null == deleteViewTimer)
            {
                deleteViewTimer = new Timer(60000);
                deleteViewTimer.Tick += deletePopupViewTimer_Tick;
                deleteViewTimer.Start();
            }

        }


        /// <summary>
        /// The payload must be JsonData with an integer "param_event". Its value is kept in the
        /// eventType field before the payload is passed to the update method chosen by item count.
        /// </summary>
        private void onUpdateProgressBarInfo(Object o)
        {
            JsonData param = (JsonData)o;
            if (null == param)
            {
                MCLogger.E("param is null, return");
                return;
            }
            eventType = (MCCommonDefine.CSFEventType)(int)param["param_event"];

            if (itemCount < 2)
            {
                MCLogger.E("to delete one pvr file");
                updateDelOneProgressBarInfo(eventType, param);
            }
            else
            {
                MCLogger.E("to delete more than one pvr file");
                updateDelTwoProgressBarInfo(eventType, param);
            }
        }

        /// <summary>
        /// Removes itself first, so the tick runs only once, and then routes back and asks the
        /// grids to refresh.
        /// </summary>
        private bool deletePopupViewTimer_Tick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("timer Callback deletePopupViewTimer_Tick");
            stopDeleteTimer();
            MCRouter.GetInstance().Back();
            updateGridListItemsAfterDelete();
            return true;
        }

        /// <summary>
        /// Runs every five seconds and replays voiceText. For a finished delete it rebuilds the
        /// text and stops itself. For a failure it rebuilds the text and keeps repeating. For any
        /// other event type it replays the last text unchanged.
        /// </summary>
        private bool fiveSecondsTimer_Tick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("timer Callback fiveSecondsTimer_Tick");
            if(null != fiveSecondsTimer) {
                MCLogger.E("don't kill timer, eventType: " + eventType);
                try {
                    if(eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_ALL_FILE_FINISHED) {
                        if(itemCount > 1) {
                            if(null != basePopup.GetButtonText(0)) {
                             voiceText = TextResources.TextResources.Resources.TV_SID_DELETED_SUCCESSFULLY + ", "
                            + deleteCountText + ", "
                            + basePopup.GetButtonText(0) + ", "
                            + TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        else{
                            if(null != firstProgressBar && null != basePopup?.GetButtonText(0)) {
                                voiceText = TextResources.TextResources.Resources.TV_SID_DELETED_SUCCESSFULLY + ", "
                                + firstProgressBar.CurrentValue + ", "
                                + TextResources.TextResources.Resources.TV_SID_PERCENT + ", "
                                + basePopup.GetButtonText(0) + ", "
                                + TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("delete all finished voiceText: " + voiceText);
                        stopfiveSecondsTimer();
                        MCLogger.E("if delete finished, kill five seconds timer");
                    }
                    else if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_FAIL) {
                        if(itemCount > 1){
                            if(null != basePopup.GetButtonText(0)) {
                                voiceText = TextResources.TextResources.Resources.COM_SID_DELETE_FAILED + ", "
                                + deleteCountText + ", "
                                + basePopup.GetButtonText(0) + ", "
                                + TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        else{
                            if(null != basePopup.GetButtonText(0)) {
                                voiceText = TextResources.TextResources.Resources.COM_SID_DELETE_FAILED + ", "
                                + basePopup.GetButtonText(0) + ", "
                                + TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("delete fail voiceText: " + voiceText);
                    }
                    // Any exception from building or playing the text is logged here, so the tick
                    // still returns true.
                    MCTts.Play(voiceText, true);
                }
                catch (Exception e1) {
                    MCLogger.E("Tts play voice text error: " + e1.Message);
                }
            }
            return true;
        }
        /// <summary>
        /// delete pvr file success, refresh all or one grid items
        /// </summary>
        private void updateGridListItemsAfterDelete()
        {
            try
            {
                EventMediator.Trigger("DeleteUpdate", null); // refresh three gridList after successful deletion
            }
            catch (Exception e)
            {
                MCLogger.E("refresh,  error: " + e.Message);
            }
        }


        /// <summary>
        /// On key down, Back stops both timers, cancels or leaves the delete, routes back and
        /// refreshes the grids, and returns true to consume the key. Any other key returns false so
        /// it passes on.
        /// </summary>
        private bool onKeyPressedEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("e.KeyPressedName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    MCLogger.E("exit infoview");
                    if (null != deleteViewTimer)
                    {
                        stopTimer();
                    }
                    stopSendAndReturn(0);
                    updateGridListItemsAfterDelete();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stops the timer, unsubscribes the handler, disposes it and sets the field to null, so a
        /// second call does nothing and startTimer can create a new timer.
        /// </summary>
        private void stopDeleteTimer()
        {
            if (null != deleteViewTimer)
            {
                deleteViewTimer.Stop();
                deleteViewTimer.Tick -= deletePopupViewTimer_Tick;
                deleteViewTimer.Dispose();
                deleteViewTimer = null;
            }
        }

        private void stopfiveSecondsTimer()
        {
            if (null != fiveSecondsTimer)
            {
                fiveSecondsTimer.Stop();
                fiveSecondsTimer.Tick -= fiveSecondsTimer_Tick;
                fiveSecondsTimer.Dispose();
                fiveSecondsTimer = null;
            }
        }

        private void stopTimer()
        {
            MCLogger.E("StopTimer");
            stopDeleteTimer();
            stopfiveSecondsTimer();
        }


        /// <summary>
        /// Power changes use suspend value 1 for StopSend, unlike the device change path.
        /// </summary>
        public void onPowerOff(Object o)
        {
            MCLogger.E("onPowerOff ");
            stopSendAndReturn(1);
        }

        /// <summary>
        /// Marks the termination first, then follows the same cancel-and-return path as a device
        /// change.
        /// </summary>
        private void onProcessTerminate(Object o)
        {
            MCLogger.E("onProcessTerminate ");
            termianteProcess = true;
            onDeviceChange(o);
        }

        private void onDeviceChange(Object o)
        {
            MCLogger.E("delete progress bar  onDeviceChange, to cancel sending");
            stopSendAndReturn(0);
        }

        /*
         *   the destroy of the view
         *
         *   @param No
         *   @return No
         */
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("");
            MCGlobal.GetInstance().HidePopupFlag = true;
            if (MCGlobal.GetInstance().WaitRefresh)
            {
                MCGlobal.GetInstance().WaitRefresh = false;
                EventMediator.Trigger("Refresh", null);
            }

            stopTimer();
            MCUtility.GetInstance().ComponentDispose(firstProgressBar);
            MCUtility.GetInstance().ComponentDispose(secondProgressBar);
            RemoveListenerEvent();

            MCLogger.E("after delete, repeat get device list, for update device memory in headView");
            // After a delete the device list is loaded again to update the memory shown for the
            // device, unless the process is being terminated.
            if(!termianteProcess){
                MCLogger.E("Dit not terminate progress, update device list");
                MCDeviceProvider.GetInstance().GetAllDevice();
            }

            baseBgLayout.KeyEvent -= onKeyPressedEvent;
            base.DestroyView();
            MCLogger.E("end");
        }

        /// <summary>
        /// A hide request cancels with suspend value 1, but only when the delete has not finished
        /// and HidePopupFlag is true. The constructor clears that flag until a finish or failure
        /// sets it again.
        /// </summary>
        private void onHidePopup(Object o)
        {
            if (!deleteFinished && MCGlobal.GetInstance().HidePopupFlag)
            {
                MCLogger.E("to cancel sending ");
                stopSend(1);
            }
        }
    }
}
