/*
 * Shows one artwork in full screen and tracks how long it is viewed. Launch may show a network
 * error or download views, then queues a full-screen data command. Its callback validates the
 * result and plays the content through UniPictureControl on a worker task. DoneFullScreenPlay
 * polls the ambient picture setting, then posts to the main context to reveal the video plane,
 * notify the server and broadcasts, and raise completion events. A one-minute timer, the start
 * time and a minute counter hold the settlement state shared by StartSettlement, EndSettlement and
 * the timeout handler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.System;
using Tizen.TV.System.Screen;
using System.IO;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Com.Quavilor.TV.ArtApp;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class ContentArtControl : IContentControl
    {
        /// <summary>
        /// Ticks once per minute while a non-preview artwork is shown; started only by
        /// StartSettlement and stopped only by EndSettlement.
        /// </summary>
        private System.Timers.Timer timerSettlement;
        private DateTime startSettlementTime = DateTime.Now;
        /// <summary>
        /// Minutes counted by the timer; cleared only after the timeout handler reports an End at
        /// 60 minutes.
        /// </summary>
        private int settlementDuration;

        public ContentArtControl()
        {
            ArtLog.I("######## ContentArtComp Constructor() ");
            timerSettlement = new System.Timers.Timer();
            // System.Timers.Timer intervals are in milliseconds, so this is one tick per minute,
            // raised on a thread-pool thread.
            timerSettlement.Interval = 60000;
            timerSettlement.Elapsed += new System.Timers.ElapsedEventHandler(OnSettlementTimeout);
        }

        public bool Launch(RequestFullScreen info)
        {
            // Closes any running settlement for the previously shown artwork before the new
            // request starts.
            EndSettlement();
 
            // Original_Only requests skip the local image check and go straight to the command.
            if (info.Type != RequestFullScreenType.Original_Only)
            {
                // A null ImagePath makes File.Exists return false, so content without a path is
                // treated as needing download.
                if (!File.Exists(info.Content?.ImagePath))
                {                                  
                    ArtLog.E("need to download");
                    // Being offline is the only case where Launch returns false and sends no
                    // full-screen command.
                    if (!DataAPI.IsNetworkConnected())
                    {
                        NetworkErrorPopup networkErrorForegroundPopup = new NetworkErrorPopup(true, NetworkErrorPopup.NetworkErrorType.None);
                        networkErrorForegroundPopup.UseBackground = true;
                        ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, networkErrorForegroundPopup), false);
                        return false;
                    }

                    DataAPI.GetCategoryItem(out Category cat, (info.Category as ContentCategory)?.CategoryID);
                    ViewControl.Instance.DestroyAllNonStackableView();
                    ViewControl.Instance.HideReturnableView();
                    ViewControl.Instance.CreateView(new BlurImageViewInfo(ViewTypes.BlurImage, info.Category, info.Content, null), false);
                    ViewControl.Instance.CreateView(new LoadingViewInfo(ViewTypes.Loading, null, null, new LoadingInfo() { LoadingType = LoadingTypes.Downloading }), false);
                }
            }
            // Passes a clone of the request to the data command; SetFullScreenCallback later
            // receives the resulting request as its state.
            CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataSetFullScreenCommand((RequestFullScreen)info.Clone(), null),
                    new SendOrPostCallback(SetFullScreenCallback), true, true);

            return true;
        }

        public bool Terminate(RequestFullScreen finfo)
        {
            // Undoes DoneFullScreenPlay in reverse: subscaler reset, video plane back to main
            // only, UniPicture instance destroyed, then the settlement is closed.
            UniPictureControl.Instance.UnSetSubscalerRes();
            Tizen.TV.System.Screen.ScreenAPI.ScreenManagerSetVideoPlaneOrder(ScreenManagerVideoPlaneOrder.MainOnly);
            UniPictureControl.Instance.DestroyUnipictureInstance();
            EndSettlement();
            return true;
        }

        public bool Uninstall(Content content)
        {
            return true;
        }

        public bool SetEvent(ContentEventTypes eventType, object param)
        {
            return true;
        }

        public void EnterTTS(RequestFullScreenType requestType)
        {
            string readText = string.Empty;

            // The art mode name is prefixed only when the landing screen is being read.
            if (TTSControl.Instance.IsLandingScreenTTS())
            {
                readText = $"{ArtAppTextResources.Resources.COM_MAPP_SID_FRAMETV_ART_MODE}, ";
            }

            if(RequestFullScreenType.OnlyPreview == requestType)
            {
                readText += $"{ArtAppTextResources.Resources.TV_SID_FRAME_30_SECOND_PREVIEW}, {ArtAppTextResources.Resources.COM_SID_PLEASE_WAIT_DOT_KR_MEDIA}";
            }
            else if(RequestFullScreenType.Original_Only == requestType)
            {
                readText += $"{ArtAppTextResources.Resources.TV_SID_FRAME_30_SECOND_PREVIEW}, {ArtAppTextResources.Resources.COM_SID_PLEASE_WAIT_DOT_KR_MEDIA}";
            }
            else if(RequestFullScreenType.FullScreen == requestType)
            {
                readText += $"{ArtAppTextResources.Resources.TV_SID_FRAME_SET_ARTWORK_TO_FULL_SCREEN}";
            }
            else
            {
                // Any other request type speaks nothing, even if the art mode prefix was already
                // built.
                return;
            }

            TTSControl.Instance.Play(readText, false);
        }

        private void SetFullScreenCallback(object state)
        {
            // If nothing is launched any more when the command completes, the result is dropped
            // without sending a completion event.
            if ((ContentControl.Instance.GetFullScreenInfo()?.Content) == null)
            {
                ArtLog.E("ignore! launched content is null");
                return;
            }

            RequestFullScreen data = state as RequestFullScreen;

            if (!CheckRequestFullScreenDataValidation(data))
            {
                ArtLog.E("RequestFullScreenData is invalid");
                // A null result has no error type of its own, so it is reported as an unknown
                // error.
                var errorType = data == null ? ErrorDefine.ErrorType.ART_UNKNOWN_ERROR : data.ErrorType;
                UIEventManager.Instance.SendEvent(new LaunchContentCompletedEventArgs(data, errorType), typeof(MainControl), false);
                return;
            }

            ArtLog.I($"category type = {(data.Category as ContentCategory)?.CategoryType}");
            PlayFullScreenWithUnipicture(data);
        }

        private bool CheckRequestFullScreenDataValidation(RequestFullScreen data)
        {
            if (data == null || data.ErrorType != ErrorDefine.ErrorType.ART_NO_ERROR)
                return false;

            // On a rotation mismatch a fresh request is queued for the current rotation, while
            // this stale result is marked failed so the caller reports it.
            if (data.RotationInfo != PanelInfo.CurrentRotation)
            {
                ArtLog.E($"[fullscreen] Rotation error! data.RotationInfo({data.RotationInfo}), CurrentRotation({PanelInfo.CurrentRotation})");
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataSetFullScreenCommand((RequestFullScreen)data.Clone(), null),
                        new SendOrPostCallback(SetFullScreenCallback), false, false);
                data.ErrorType = ErrorDefine.ErrorType.ART_API_FAILED_ROTATION;
                return false;
            }

            if (data.Content == null)
            {
                ArtLog.Exception(new Exception("wrong parameter - data.Content is null"));
                return false;
            }

            // Mobile requests and Original_Only requests skip the check that the result matches
            // the currently launched content.
            if (data.Requester != FullScreenRequester.Mobile && data.Type != RequestFullScreenType.Original_Only)
            {
                if (ContentControl.Instance.GetFullScreenInfo()?.Content.ContentID != data.Content.ContentID)
                {
                    ArtLog.E("ignore diff case! full screen: " + data.Content.ContentID + " / launched : " + ContentControl.Instance.GetFullScreenInfo()?.Content.ContentID);
                    data.ErrorType = ErrorDefine.ErrorType.ART_API_FAILED_LAUNCH_CONTENT;
                    return false;
                }
            }

            return true;
        }

        private void PlayFullScreenWithUnipicture(RequestFullScreen data)
        {
            // Runs on a worker task because Play is awaited with a blocking Wait.
            Task.Run(() => {
                var playTask = UniPictureControl.Instance.Play(data.Content, data.Path, data.Type, data.RotationInfo); 
                playTask.Wait();
                var playError = playTask.Result;

                // If the app window was paused during playback, the after-play steps are skipped
                // and the black window stays shown.
                if (!WindowControl.Instance.IsResumed)
                {
                    ArtLog.E($"Artapp Window is not resumed. ERROR ERROR ");
                    return;
                }
                DoneFullScreenPlay(data, playError);
            });
        }

        private void DoneFullScreenPlay(RequestFullScreen data, ErrorDefine.ErrorType playError)
        {
            ArtLog.C($" Play Done and do after action ");
 
            bool value = false;
            // A UniPicture state error ends here without hiding the black window or sending any
            // event.
            if (ErrorDefine.ErrorType.ART_UNIPICTURE_STATE_ERROR == playError)
            {
                ArtLog.E($"Invalid Window STATE. NOTHING TO DO");
                return;
            }

            try
            {
                ScreenAPI.ScreenManagerGetAmbientScreenPictureSettingStatus(ref value);

                ArtLog.E($"ScreenManagerGetAmbientScreenPictureSettingStatus : {value}");

                if (value == false)
                {
                    int count = 0;
                    // Polls every 100 ms: after the 10th re-read fails, the 11th delay makes count
                    // 11 and breaks, so the wait is at most about 1.1 s.
                    while (value == false)
                    {
                        Task.Delay(100).Wait();

                        count++;
                        if(count>10)
                        {
                            ArtLog.E($" Set Screen PictureSetting Time Over.");
                            break;
                        }

                        ScreenAPI.ScreenManagerGetAmbientScreenPictureSettingStatus(ref value);
                    }

                    ArtLog.E($" Hide Black Wind. Wait Count : {count}");
                }

            }
            catch (Exception e)
            {
                // Screen API failures are only logged, and the after-play steps still run.
                ArtLog.I(e.ToString());
            }

            // The remaining steps touch UI and screen state, so they are posted to the main
            // thread.
            MainThreadUtil.MainContext.Post((dt) =>
            {
                ArtLog.C($" Play Done and do after action by Main ");

                // The black window is hidden and the multi-window plane set even when the content
                // check or play error below then ends the action.
                BlackWindowControl.Instance.HideBlackWind();

                UniPictureControl.Instance.SetSubscalerRes();
                ScreenAPI.ScreenManagerSetVideoPlaneOrder(ScreenManagerVideoPlaneOrder.MultiWindow);

                if ((ContentControl.Instance.GetFullScreenInfo()?.Content) == null)
                {
                    ArtLog.E("launched content is null");
                    return;
                }

                // A play error is reported to MainControl only; SlideShowControl gets no event in
                // this case.
                if (ErrorDefine.ErrorType.ART_NO_ERROR != playError)
                {
                    ArtLog.E($"playError: {playError}");
                    UIEventManager.Instance.SendEvent(new LaunchContentCompletedEventArgs(data, playError), typeof(MainControl), false);
                    return;
                }

                ArtLog.C($"after action done");
                ArtLog.E($"CategoryID: {(data.Category as ContentCategory)?.CategoryID}, ContentID:{data.Content.ContentID}, FullScreenType:{data.Type}, Requester:{data.Requester}, ExtraData:{data.ExtraData}");

                if (!WindowControl.Instance.IsResumed)
                {
                    ArtLog.E($"Artapp Window is not resumed");
                    return;
                }

                if (data.Requester == FullScreenRequester.Mobile)
                {
                    if (data.ExtraData is System.Collections.Generic.Dictionary<string, string> extraData
                        && extraData.TryGetValue("mobileResponse", out string mobileResMessage))
                    {
                        ArtLog.E($"data.RequesterType: {data.Requester}, MobileResponse: {mobileResMessage}");
                        DataAPI.SendIoTServerMessage(mobileResMessage);
                    }
                }

                ArtLog.E($"$data.Type: {data.Type}");
                // Previews only report a Preview settlement for art store content and start no
                // viewing timer.
                if (data.Type == RequestFullScreenType.OnlyPreview)
                {
                    ArtLog.E($"need preview!");
                    if (data.Content.IsArtStoreContentType())
                    {
                        CommandTask.RequestCommand(DataAPI.ServerCommand,
                             new ServerPutSettlementCommand(SettlementStatus.Preview, data.Content.ContentID, data.Content.CPID, (data.Category as ContentCategory)?.CategoryID));
                    }
                }
                else
                {
                    // Full views broadcast the selection and start the minute-based settlement.
                    DataAPI.SendBroadcastImageSelected(data.Content.ContentID, data.Content.MatteType, data.Content.PortraitMatteType);
                    StartSettlement(data);
                }

                SaveFullScreen fullScreenInfo;
                // During a slideshow the change is also broadcast with the slideshow type name in
                // lower case.
                if (DataAPI.GetFullScreenInfo(out fullScreenInfo) && fullScreenInfo.IsSlideShowType())
                {
                    DataAPI.SendBroadcastSlideshowImageChanged(data.Content.ContentID, fullScreenInfo.Type.ToString().ToLowerInvariant());
                }

                // Success is reported to both MainControl and SlideShowControl.
                UIEventManager.Instance.SendEvent(new LaunchContentCompletedEventArgs(data, ErrorDefine.ErrorType.ART_NO_ERROR), typeof(MainControl), false);
                UIEventManager.Instance.SendEvent(new LaunchContentCompletedEventArgs(data, ErrorDefine.ErrorType.ART_NO_ERROR), typeof(SlideShowControl), false);
                GC.Collect();

            }, null);
        }

        /// <summary>
        /// Runs on a timer thread each minute; settlement End is sent at 60 minutes and counting
        /// restarts while the timer keeps running.
        /// </summary>
        private void OnSettlementTimeout(object sender, System.Timers.ElapsedEventArgs e)
        {
            settlementDuration++;
            ArtLog.I($"Settlement time {settlementDuration} minutes passed");

            // For example, ticks 1 to 59 only log; tick 60 sends End for the current full-screen
            // content and resets the counter to 0.
            if (settlementDuration < 60)
                return;

            ArtLog.E("SetSettlement extented with /frame/store/v3/settlement/artmode/end");

            var info = ContentControl.Instance.GetFullScreenInfo();
            if (info == null)
            {
                ArtLog.E("linfo==null");
                return;
            }
            CommandTask.RequestCommand(DataAPI.ServerCommand,
                    new ServerPutSettlementCommand(SettlementStatus.End, info.Content?.ContentID, info.Content?.CPID, (info.Category as ContentCategory)?.CategoryID));

            settlementDuration = 0;
        }
        private void StartSettlement(RequestFullScreen data)
        {
            ArtLog.E($"+");
            // A category that is not a ContentCategory makes the cast null and skips the
            // settlement without starting the timer.
            if(data.Content != null && data.Category != null && !string.IsNullOrEmpty((data.Category as ContentCategory).CategoryID))
            {
                ArtLog.E($"+ArtServerPutSettlementCommand");
                CommandTask.RequestCommand(DataAPI.ServerCommand,
                new ServerPutSettlementCommand(SettlementStatus.Start, data.Content.ContentID, data.Content.CPID, (data.Category as ContentCategory).CategoryID));

                // The timer and start time are set only after the Start request is queued, so
                // EndSettlement later finds Enabled true.
                timerSettlement.Start();
                startSettlementTime = DateTime.Now;
            }
        }

        private void EndSettlement()
        {
            ArtLog.I($"+");
            // A disabled timer means no settlement was started, so calls from Launch or Terminate
            // then do nothing.
            if (timerSettlement.Enabled)
            {
                ArtLog.I($"+Enabled");
                timerSettlement.Stop();

                SaveFullScreen saveData;
                bool isFullScreen;
                DataAPI.GetFullScreenInfo(out saveData, out isFullScreen);
                // End is reported for the saved full-screen info, not for the content of the new
                // request.
                if(saveData != null && saveData.Content != null &&
                    !string.IsNullOrEmpty(saveData.Content.ContentID) &&
                saveData.Category != null && !string.IsNullOrEmpty((saveData.Category as ContentCategory).CategoryID))
                {
                    ArtLog.E($"+ArtServerPutSettlementCommand");
                    CommandTask.RequestCommand(DataAPI.ServerCommand,
                    new ServerPutSettlementCommand(SettlementStatus.End, saveData.Content.ContentID,
                        saveData.Content.CPID, (saveData.Category as ContentCategory).CategoryID));

                    DateTime endSettlementTime = DateTime.Now;
                    // Whole-second difference used only for the log, e.g. a 10:00:00 start and a
                    // 10:02:30 end give 150.
                    long settlementTimeSec = ((DateTimeOffset)endSettlementTime).ToUnixTimeSeconds() - ((DateTimeOffset)startSettlementTime).ToUnixTimeSeconds();
                    ArtLog.E($" {startSettlementTime} ~ {endSettlementTime} = {settlementTimeSec} ({saveData.Content.ContentID})");
                }
            }
        }
    }
}
