/*
 * Handles the result of a request to show content full screen and brings the UI into line with
 * that result. Invoke drops the event if the full-screen request has since been cleared. On
 * success it picks the launch or the resume path from the request's extra data. On failure it
 * shows an error popup or the wallpaper, while download and network cancellations are ignored.
 * Both success paths start the content-play KPI before any view work and send the full-screen KPI
 * last, and all of them read and update shared singletons such as ViewControl, ContentControl,
 * DataAPI and KPILog.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;
using ContentBase = Com.Quavilor.TV.ArtApp.DataManagement.ContentBase;
using Tizen.TV.System.PAM;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class LaunchContentCompletedEventHandler : EventHandlerBase
    {
        /// <summary>
        /// Maps a slideshow interval to the text shown in the quick-info guide. With Minute = 60
        /// the keys are in seconds, e.g. 15*Minute = 900 and 7*Day = 604800. An interval not listed
        /// here throws KeyNotFoundException in ShowSlideShowQuickInfoToast, and no guide is shown.
        /// </summary>
        private IDictionary<int, TextTypes> intervalToTextTypes = new Dictionary<int, TextTypes>()
        {
            { 3*Minute, TextTypes._3Min},
            { 15*Minute, TextTypes._15Min},
            { Hour, TextTypes._1Hour},
            { 12*Hour, TextTypes._12Hours},
            { Day, TextTypes._1Day},
            { 7*Day, TextTypes._7Days},
        };
        private const int Minute = 60;
        private const int Hour = Minute*60;
        private const int Day = Hour*24;

        internal override void Invoke(UIEventArgs arg)
        {
            ArtLog.E.Invoke("LaunchContentCompletedEventHandler Invoke");

            LaunchContentCompletedEventArgs args = arg as LaunchContentCompletedEventArgs;
            if (args != null)
            {
                // ContentControl's current request is checked, not the one in the event. If the
                // full-screen request was withdrawn before the launch finished, its content is
                // gone and the late result must not change the UI.
                if (ContentControl.Instance.GetFullScreenInfo()?.Content == null)
                {
                    ArtLog.E.Invoke("Fullscreen set is cancelled. Do nothing");
                    return;
                }

                if (args.FullscreenInfo == null)
                {
                    ArtLog.E.Invoke("Fullscreen is null. Do nothing");
                    return;
                }

                ArtLog.E.Invoke($"Result : {args.Result}");

                if (args.Result == ErrorDefine.ErrorType.SUCCESS)
                {
                    // Only an exact "true" under "resume" selects the resume path. Any other
                    // value, a missing key or extra data of another type goes down the normal
                    // launch path.
                    Dictionary<string, string> extraData = args.FullscreenInfo.ExtraData as Dictionary<string, string>;
                    string resumeData;
                    if (extraData != null && extraData.TryGetValue("resume", out resumeData) && resumeData == "true")
                    {
                        HandleResumeContentSuccess(args.FullscreenInfo);
                    }
                    else
                    {
                        HandleLaunchContentSuccess(args.FullscreenInfo);
                    }
                }
                else if (args.Result == ErrorDefine.ErrorType.DOWNLOAD_CANCEL || args.Result == ErrorDefine.ErrorType.NETWORK_CANCEL)
                {
                    ArtLog.E.Invoke($"Ignore error case : {args.Result}");
                    return;
                }
                else
                {
                    HandleLaunchContentFailed(args.FullscreenInfo, args.Result);
                }

                // Runs after both success and failure, so a launch from SAPP or Mobile never
                // leaves a caller app recorded for a later return.
                if (args.FullscreenInfo.Requester == FullScreenRequester.SAPP ||
                    args.FullscreenInfo.Requester == FullScreenRequester.Mobile)
                {
                    MainControlData.ReturnData.SetCallerAppID(string.Empty);
                }

                var content = args.FullscreenInfo.Content;
                // Only ambient content that plays video without a wallpaper takes this step.
                if (content?.IsAmbientContentType() == true &&
                    content?.UseVideo == true &&
                    content?.UseWallPaper == false)
                {
                    DataAPI.SetArtPictureSettting(AppUIStatus.Part, true, false);
                    BlackWindowControl.Instance.HideBlackWind();
                }
            }
        }

        private void HandleLaunchContentSuccess(RequestFullScreen fullScreenInfo)
        {
            ArtLog.I.Invoke($"LaunchContentSuccess. type = {fullScreenInfo.Type} {fullScreenInfo.Requester}");

            // The play KPI is sent before the null-content check below, so it is recorded even
            // when the method bails out.
            SendContentPlayKPI(fullScreenInfo, false, ViewControl.Instance.GetTopLogicalViewInfo());

            if (fullScreenInfo.Content == null)
            {
                ArtLog.E.Invoke("content is null");
                return;
            }

            // A rotation mismatch means this launch was triggered by the panel rotating. Only the
            // stored rotation is updated and, for previews, the progress view is restored. Every
            // later step (view cleanup, frame, entry views, KPI) is skipped.
            if (fullScreenInfo.RotationInfo != PanelInfo.CurrentRotation)
            {
                ArtLog.E.Invoke($"Launched by rotation. [{fullScreenInfo.RotationInfo}] ---> [{PanelInfo.CurrentRotation}]");

                fullScreenInfo.RotationInfo = PanelInfo.CurrentRotation;

                if (fullScreenInfo.IsPreviewType())
                {
                    ViewControl.Instance.CreateView(new ProgressBarViewInfo(ViewTypes.Progress, fullScreenInfo.Category, fullScreenInfo.Content));
                }

                return;
            }

            if (!DataAPI.GetMainScalerReleasedFlag())
            {
                DataAPI.SetMainScalerReleasedFlag(true);
            }

            Dictionary<string, string> extraDataDic = fullScreenInfo.ExtraData as Dictionary<string, string>;
            string extraStr;

            // View cleanup is skipped only when the extra data carries ViewControlDataType equal
            // to NotHandleViewControl. A missing dictionary, a missing key or any other value all
            // lead to destroying non-stackable views and hiding the returnable one.
            if(extraDataDic == null ||
                !extraDataDic.TryGetValue(LaunchContentExtraData.ViewControlDataType, out extraStr) ||
                    !extraStr.Equals(LaunchContentExtraData.NotHandleViewControl))
            {
                ViewControl.Instance.DestroyAllNonStackableView();
                ViewControl.Instance.HideReturnableView();
            }

            if (fullScreenInfo.Content.IsAmbientContentType())
            {
                WindowControl.Instance.SetWindowRelationship();
            }

            ScreenManagerAmbientScreenState screenState = default(ScreenManagerAmbientScreenState);
            ScreenAPI.ScreenManagerGetAmbientScreenState(ref screenState);
            // A dimmed ambient screen while the window is not resumed switches the UI status to
            // Part.
            if(screenState==ScreenManagerAmbientScreenState.DimmedOn && !WindowControl.Instance.IsResumed)
            {
                DataAPI.SetUIStatus(AppUIStatus.Part);
            }

            if (fullScreenInfo.Content.UseFrame)
            {
                ViewControl.Instance.ShowBgFrameView();
            }
            else
            {
                ViewControl.Instance.HideBgFrameView();
            }

            // Runs after the view cleanup above so the views it creates are not destroyed straight
            // away.
            ShowFullscreenEntryRelatedView(fullScreenInfo);


            #region Toast while Routine Start

            if (AmbientRoutineControl.Instance.IsShowRoutineStartToastPopUp)
            {
                ArtLog.I.Invoke("Show Routine Start Toast PopUp");
                AmbientRoutineControl.Instance.ShowRoutineToastPopup(AmbientRoutineControl.RoutineToastPopupType.RoutineStart);
            }

            #endregion

            // Sent last, once the entry views exist, because SendFullScreenKPI takes the previous
            // page from the top logical view.
            SendFullScreenKPI(fullScreenInfo, false);
        }

        private void HandleResumeContentSuccess(RequestFullScreen fullScreenInfo)
        {
            ArtLog.I.Invoke("HandleResumeContentSuccess");

            // As in the launch path, the play KPI goes out before the content is checked.
            SendContentPlayKPI(fullScreenInfo, true, ViewControl.Instance.GetTopLogicalViewInfo());

           if(fullScreenInfo.Content==null)
            {
                ArtLog.E.Invoke("content is null");
                return;
            }

            // Resuming ambient content is rejected after the play KPI has already been sent, and
            // no views are touched.
            if (fullScreenInfo.Content.IsAmbientContentType())
            {
                ArtLog.E.Invoke("Not supported ambient content type");
                return;
            }

            ViewControl.Instance.DestroyAllNonStackableView();

            // Once non-stackable views are gone, the current view is the sub-view the content was
            // resumed from, and it is closed so the content is visible.
            var resumeSubView = ViewControl.Instance.GetCurrentView();
            if(resumeSubView!=null)
            {
                ViewControl.Instance.DestroyView(resumeSubView.GetViewInfo(),true);
            }

            SituationalHintControl.Instance.Enable();
            SendFullScreenKPI(fullScreenInfo, true);
        }


        private void HandleLaunchContentFailed(RequestFullScreen fullScreenInfo, ErrorDefine.ErrorType errorType)
        {
            ArtLog.E.Invoke($"LaunchContentFailed. error = {errorType}");

            // Full-screen mode is left before choosing the recovery UI.
            MainControlUtil.UnSetFullScreenMode();

            Popup unexpectedPopup = null;

            // With no stackable view behind the failed launch, an error popup is created with the
            // boolean argument true and a background. For ambient content, no popup is shown; the
            // wallpaper is restored instead.
            if (!ViewControl.Instance.IsStackableViewExist())
            {
                if (fullScreenInfo.Content != null && fullScreenInfo.Content.IsAmbientContentType())
                {
                    // The wallpaper is shown again only when no other full-screen request is
                    // active and the background is in the Normal state.
                    if(ContentControl.Instance.GetFullScreenInfo()?.Content==null &&
                            BGControl.Instance.GetCurrentBGState()==DisplayState.Normal)
                    {
                        WindowControl.Instance.HideSubWindow();
                        BGControl.Instance.ShowProperWallpaper(fullScreenInfo.Content);
                    }
                }
                else
                {
                    if(errorType == ErrorDefine.ErrorType.SERVER_MAINTENANCE)
                        unexpectedPopup = new ServerMaintenancePopup($"{(int)errorType}",  true);
                    else
                        unexpectedPopup = new UnExpectedErrorPopup(true, errorType);

                    unexpectedPopup.UseBackground = true;
                }
            }
            else
            {
                // With stackable views present, the returnable view is brought back and the popup
                // is created with false and no background.
                ViewControl.Instance.ShowReturnableView(false);
                if (errorType == ErrorDefine.ErrorType.SERVER_MAINTENANCE)
                    unexpectedPopup = new ServerMaintenancePopup($"{(int)errorType}", false);
                else
                    unexpectedPopup = new UnExpectedErrorPopup(false, errorType);
            }

            // Stays null only in the ambient branch, where the wallpaper takes the popup's place.
            if (unexpectedPopup != null)
            {
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, unexpectedPopup));
            }
        }

        private void ShowQuickinfoToast(RequestFullScreen fullScreenInfo)
        {
            if (KeyUtil.CurrentKeyGrabType == KeyGrabTypes.All)
            {
                ArtLog.E.Invoke(" Quickinfo toast is not supported");
                return;
            }

            // Slideshows show their interval and order. Other types show the remote-settings hint,
            // which is limited to five showings.
            if (fullScreenInfo.Type == RequestFullScreenType.Slideshow)
            {
                ShowSlideShowQuickInfoToast();
            }
            else
            {
                ShowNormalQuickInfoToast();
            }
           
        }

        private void SendFullScreenKPI(RequestFullScreen fullScreenInfo, bool isResumeCase)
        {
            try
            {
                if (fullScreenInfo == null)
                {
                    ArtLog.E.Invoke("fullScreenInfo is null");
                    return;
                }

                var currentViewInfo = ViewControl.Instance.GetTopLogicalViewInfo();

                // The previous page is the top logical view's type name, or the caller app's page
                // name when no view is open.
                string previousPage = (currentViewInfo == null) ? KPILogUtil.GetCallerAppPageName() : currentViewInfo.Type.ToString();

            
                // On resume, the page recorded in the top view is used instead and is also copied
                // to the art-store-app exit log. With no top view, it is reported as null.
                if (isResumeCase)
                {
                    if (currentViewInfo == null)
                    {
                        ArtLog.E.Invoke("currentViewInfo is null");
                        previousPage = null;
                    }
                    else
                    {
                        KPILog.Instance.EV004_Artstoreapp_OUT.PreviousPage = currentViewInfo.PreviousPage;
                        previousPage = currentViewInfo.PreviousPage;
                    }
                }

                KPILog.Instance.EV001_FULLSCREEN_IN.PreviousPage = previousPage;
                KPILog.Instance.EV001_FULLSCREEN_IN.ContentId = fullScreenInfo.Content.ContentID;
                KPILog.Instance.EV001_FULLSCREEN_IN.ContentType = KPILogUtil.GetContentType(fullScreenInfo.Content);
               
               
                // The full-screen entry goes out with the service type KPILogUtil picks, while the
                // exit log is always sent as Periodic.
                KPILog.Instance.EV001_FULLSCREEN_IN.SendKPILog(KPILogUtil.GetKPIServiceType());
                KPILog.Instance.EV004_Artstoreapp_OUT.SendKPILog(KPIServiceType.Periodic);
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }
        }

        private void SendContentPlayKPI(RequestFullScreen fullScreenInfo, bool isResumeCase, ViewInfo currentViewInfo)
        {
            try
            {
                if(fullScreenInfo == null)
                {
                    ArtLog.E.Invoke("fullScreenInfo is null");
                    return;
                }

                // Only Mobile and SAPP requests and slideshows send the content-play log at this
                // point.
                if (fullScreenInfo.Requester == FullScreenRequester.Mobile ||
                    fullScreenInfo.Requester == FullScreenRequester.SAPP ||
                    fullScreenInfo.Type == RequestFullScreenType.Slideshow)
                {
                    KPILog.Instance.EV902_CONTENT_PLAY.SendKPILog(KPILogUtil.GetKPIServiceType());

                    // For a slideshow that still owes its quick-info toast, ActionInfo is filled
                    // once, as "mobile" for Mobile requests and "Art app" otherwise. An existing
                    // value is kept.
                    if (fullScreenInfo.Type == RequestFullScreenType.Slideshow &&
                        MainControlData.IsNeededToastShow &&
                        string.IsNullOrEmpty(KPILog.Instance.EV902_CONTENT_PLAY.ActionInfo))
                    {
                        KPILog.Instance.EV902_CONTENT_PLAY.ActionInfo =
                            (fullScreenInfo.Requester == FullScreenRequester.Mobile) ? "mobile" : "Art app";
                    }
                }

                string previousPage = (currentViewInfo == null) ? KPILogUtil.GetCallerAppPageName() : currentViewInfo.Type.ToString();

                if (isResumeCase)
                {
                    if (currentViewInfo == null)
                    {
                        ArtLog.E.Invoke("currentViewInfo is null");
                        previousPage = null;
                    }
                    else
                    {
                        previousPage = currentViewInfo.PreviousPage;
                    }
                }

                // A previous page already recorded on the play log is not overwritten.
                if(KPILog.Instance.EV902_CONTENT_PLAY.PreviousPage == null)
                {
                    KPILog.Instance.EV902_CONTENT_PLAY.PreviousPage = previousPage;
                }

                // Receives the request whether or not the log above was sent.
                KPILog.Instance.EV902_CONTENT_PLAY.StartFullScreenPlay(fullScreenInfo);
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }
        }

        private void ShowFreeTrialPopup(RequestFullScreen fullScreenInfo)
        {
            AutoFreeTrialMessage message;
            // Acts only when DataAPI reports a message for this request and that message is meant
            // for full-screen mode.
            if (DataAPI.GetAutoFreeTrialMessage(out message, fullScreenInfo))
            {
                if (message != null && message.ShowType == ShowType.WhenFullScreenMode)
                {
                    ArtLog.E.Invoke("Need Show Popup");
                    try
                    {
                        // With no visible view, topType falls back to the enum's default value.
                        ViewTypes topType = ViewControl.Instance.GetTopVisibleViewBase()?.GetViewType() ?? default(ViewTypes);

                        // ShowFullscreenEntryRelatedView calls this right after the quick-info
                        // toast, so a guide or toast can already be on top. The popup is then
                        // booked to follow it instead of covering it.
                        if (topType==ViewTypes.ToastPopup
                            || topType == ViewTypes.QuickInfoGuide
                            || topType == ViewTypes.PowerKeyGuide)
                        {
                            ViewControl.Instance.BookNextView(new PopupViewInfo(ViewTypes.Popup, null, null, new AutoFreeTrialPopup(message)));
                        }
                        else
                        {
                            ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new AutoFreeTrialPopup(message)));
                        }

                        // Records the current UTC time in seconds as the message's most recent
                        // showing.
                        CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataUpdateAutoFreetrialRecentTimeCommand(message.MessageType, Convert.ToInt32(DataUtil.GetUtcDateTimeSeconds())));

                        SendShowNotiPopupKPI(message.MessageType.ToString());
                        SendSelectNoticePopUpClickKPI(message.MessageType.ToString());
                    }
                    catch (Exception e)
                    {
                        ArtLog.E.Invoke(e.ToString());
                    }
                }
            }
        }

        private void SendShowNotiPopupKPI(string type)
        {
            KPILog.Instance.PG005_SHOW_NOTI_POP_UP.Type = type;
            KPILog.Instance.PG005_SHOW_NOTI_POP_UP.Count += 1;
            KPILog.Instance.PG005_SHOW_NOTI_POP_UP.SendKPILog(KPIServiceType.Periodic);
        }

        private void SendSelectNoticePopUpClickKPI(string type)
        {
            KPILog.Instance.EV029_SELECT_NOTICE_POP_UP_CLICK.Type = type;
            // Only the fields are updated here; no log is sent.
            KPILog.Instance.EV029_SELECT_NOTICE_POP_UP_CLICK.Count += 1;
        }

        private void ShowSlideShowQuickInfoToast()
        {
            // The slideshow guide is shown only on the Frame lifestyle type.
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
            {
                ArtLog.E.Invoke(" if lifestyle type is not frame, DON't SHOW QUICKINFO GUIDE ");
                return;
            }
            // IsNeededToastShow makes the slideshow guide one-shot.
            if (!MainControlData.IsNeededToastShow)
            {
                ArtLog.E.Invoke(" slideshow toast is already shown ");
                return;
            }

            // Cleared before the message is built, so a power-key guide or a failed interval
            // lookup still counts as the single showing.
            MainControlData.IsNeededToastShow = false;

            string message;

            // While the power-button check is active, a power-key guide takes the place of the
            // slideshow guide. PressPowerOffButton is formatted with Power, and that text and
            // PowerOff fill ButtonPressGuide.
            if (MainControlUtil.powerButtonCheckStatus)
            {
                message = string.Format(TextResourceHelper.GetText(TextTypes.ButtonPressGuide),
                    string.Format(TextResourceHelper.GetText(TextTypes.PressPowerOffButton), TextResourceHelper.GetText(TextTypes.Power)),
                    TextResourceHelper.GetText(TextTypes.PowerOff));
                ViewControl.Instance.CreateView(new PowerKeyGuideViewInfo(ViewTypes.PowerKeyGuide, null, null, message));
                return;
            }

            ArtLog.I.Invoke("Full Screen Type: Slideshow");

            int interval;
            DataAPI.GetSlideShowInterval(out interval);
            SlideShowType slideshowType = default(SlideShowType);
            DataAPI.GetSlideShowType(out slideshowType);

            try
            {
                // Sequential slideshows are described as InOrder. Every other type is described as
                // Shuffle.
                string getSystem = (slideshowType == SlideShowType.Sequential)
                                   ? TextResourceHelper.GetText(TextTypes.InOrder)
                                   : TextResourceHelper.GetText(TextTypes.Shuffle);

                message = string.Format(TextResourceHelper.GetText(TextTypes.QuickInfoGuideDisplayOptions),
                    TextResourceHelper.GetText(intervalToTextTypes[interval]),
                    getSystem);

                ViewControl.Instance.CreateView(new QuickInfoGuideViewInfo(ViewTypes.QuickInfoGuide, null, null, message));
            }
            catch (KeyNotFoundException)
            {
                ArtLog.Exception.Invoke(new Exception("Not Designated Slideshow Interval"));
            }
            catch (Exception e)
            {
                ArtLog.Exception.Invoke(e);
            }
        }

        private void ShowNormalQuickInfoToast()
        {
            string message;

            // The power-key guide is shown the same way as in ShowSlideShowQuickInfoToast and,
            // when it is, the showing counter is not touched.
            if (MainControlUtil.powerButtonCheckStatus)
            {
                message = string.Format(TextResourceHelper.GetText(TextTypes.ButtonPressGuide),
                    string.Format(TextResourceHelper.GetText(TextTypes.PressPowerOffButton), TextResourceHelper.GetText(TextTypes.Power)),
                    TextResourceHelper.GetText(TextTypes.PowerOff));
                ViewControl.Instance.CreateView(new PowerKeyGuideViewInfo(ViewTypes.PowerKeyGuide, null, null, message));
                return;
            }

            string perQuick;
            PreferenceUtil.GetPreference(PreferenceKeyDefine.QuickInfoToastCount, out perQuick);

            int quickShowCnt;
            NumericUtil.TryParse(perQuick, out quickShowCnt);

            // The stored count caps the hint at five showings. A stored "4" shows it and saves
            // "5", and after that the method returns here.
            if (quickShowCnt >= 5)
            {
                ArtLog.E.Invoke(quickShowCnt.ToString());
                return;
            }

            if (KeyUtil.CurrentKeyGrabType == KeyGrabTypes.All)
            {
                ArtLog.E.Invoke(" Quickinfo toast is not supported");
                return;
            }

            ArtLog.E.Invoke($"{perQuick} {quickShowCnt}");

            message = string.Format(TextResourceHelper.GetText(TextTypes.PressSelectButtonRemoteSettings),
                    TextResourceHelper.GetText(TextTypes.Select));
            ViewControl.Instance.CreateView(new QuickInfoGuideViewInfo(ViewTypes.QuickInfoGuide, null, null, message));

            // Incremented and saved only after the guide view was created.
            quickShowCnt += 1;
            PreferenceUtil.SetPreference(PreferenceKeyDefine.QuickInfoToastCount, quickShowCnt.ToString());
        }


        private void ShowFullscreenEntryRelatedView(RequestFullScreen fullScreenInfo)
        {
            // Setting requests open the screen settings for the content. SAPP and Mobile requests
            // switch to it through the deep-link path, and other requests create it directly.
            if (fullScreenInfo.Type == RequestFullScreenType.Setting)
            {
                ViewInfo settingViewInfo = new SettingViewInfo(ViewTypes.ScreenSettings, null, fullScreenInfo.Content);

                if (fullScreenInfo.Requester == FullScreenRequester.SAPP ||
                   fullScreenInfo.Requester == FullScreenRequester.Mobile)
                {
                    ViewControl.Instance.SwitchViewByBixbyDeepLink(settingViewInfo);
                }
                else
                {
                    ViewControl.Instance.CreateView(settingViewInfo);
                }
            }
            else if (fullScreenInfo.IsPreviewType())
            {
                ViewControl.Instance.CreateView(new ProgressBarViewInfo(ViewTypes.Progress, fullScreenInfo.Category, fullScreenInfo.Content));
            }
            else
            {
                // Launches from SAPP, Mobile or Custom clear the whole view stack before the hints
                // and popups are shown.
                if (fullScreenInfo.Requester == FullScreenRequester.SAPP ||
                    fullScreenInfo.Requester == FullScreenRequester.Mobile ||
                    fullScreenInfo.Requester == FullScreenRequester.Custom)
                {
                    ArtLog.E.Invoke($"flush view stack {fullScreenInfo.Requester} ");
                    ViewControl.Instance.DestroyAllView();
                }

                SituationalHintControl.Instance.Enable();


                // Order matters: the toast comes first so ShowFreeTrialPopup can book its popup
                // behind it.
                ShowQuickinfoToast(fullScreenInfo);
                ShowFreeTrialPopup(fullScreenInfo);

                // Enters TTS for the content only when the toast and popup steps left no visible
                // view.
                if (ViewControl.Instance.GetTopVisibleViewBase() == null)
                {
                    ContentControl.Instance.EnterTTS();
                }
            }
        }

    }
}
