/*
 * Shows one notification at a time as a banner in the top-right corner of a TV screen and decides
 * what follows each banner. Add, update and delete events, timeouts, key presses and button clicks
 * all end in DestroyOrHideBanner, which records a follow-up action and a close type, then asks the
 * view to hide. When the view raises HideReady, the disappear animation starts and a KPI record is
 * sent. When PopupHiddenFinished arrives, the view is disposed and the stored action runs: build a
 * banner for the pending notification, open the notification center, or destroy this view. The
 * fields info, newInfo, afterHiddenAction and closeType carry state between these steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.UI;
using Com.Quavilor.TV.NotificationApp.Voice;
using NotificationAppTextResources;
using Tizen.Applications.NotificationEventListener;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Window = Tizen.NUI.Window;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    internal class NotificationBanner : NotificationView
    {
        /// <summary>
        /// Chosen before a hide starts and read when PopupHiddenFinished arrives: recreate the
        /// banner, open the notification center, or destroy this view and ask the app to exit.
        /// </summary>
        public enum AfterHiddenAction
        {
            CreateNewBanner,
            Close,
            EnterNotiCenter
        }

        #region View Fields
        /// <summary>
        /// Null from the moment PopupHiddenFinished disposes it until CreateBannerView builds a new
        /// one, so every handler checks it for null first.
        /// </summary>
        public NotificationBannerView bannerView = null;
        /// <summary>
        /// The notification the banner shows, or the one it will show next; OnDestroy sets it to
        /// null.
        /// </summary>
        public NotificationInfo info = null;
        #endregion

        #region Fields
        /// <summary>
        /// A notification waiting for the current banner to finish hiding; PopupHiddenFinished
        /// moves it into info and clears this field.
        /// </summary>
        NotificationInfo newInfo = null;
        /// <summary>
        /// Added to RootView in OnCreate and disposed and set to null in OnDestroy, so
        /// CreateBannerView relies on OnCreate having run first.
        /// </summary>
        Layout topRightLayout = new Layout(LayoutTypes.VerticalLayout);

        //Below is only used for single banner
        internal AfterHiddenAction ActionAfterPopupHidden
        {
            get
            {
                return afterHiddenAction;
            }
            set
            {
                // Setting the same value returns early, so only real changes are logged.
                if (value == afterHiddenAction)
                {
                    return;
                }
                NotiLogger.Debug(string.Format("After Hidden has been changed to {0} from {1}", value, afterHiddenAction));
                afterHiddenAction = value;
            }
        }
        /// <summary>
        /// Close is the default, so a hide that names no other action ends with this view
        /// destroyed.
        /// </summary>
        AfterHiddenAction afterHiddenAction = AfterHiddenAction.Close;

        /// <summary>
        /// Kept between the hide request and the later callbacks: OnBannerViewHideReady reports it
        /// in the KPI record and PopupHiddenFinished checks it for Timeout.
        /// </summary>
        protected KPILogger.CloseType closeType = KPILogger.CloseType.Etc;
        /// <summary>
        /// Index of the button that gets focus; GetVoiceGuideMessage also passes it on when
        /// building the spoken button text.
        /// </summary>
        int defaultBtn = 0;

        /// <summary>
        /// Notifications flagged IsDisabledShowInCenter that have been shown as banners; they are
        /// deleted when this view pauses or is destroyed.
        /// </summary>
        List<NotificationInfo> noShowInCenterNotifications = null;
        #endregion
        #region Constructor
        /// <summary>
        /// The base hide time is in milliseconds, so a BannerHideTimeOut of 5 seconds becomes 5000.
        /// </summary>
        public NotificationBanner(NotificationInfo info)
            : base("Banner", info.BannerHideTimeOut * 1000, true)
        {
            this.info = info;
        }

        public override View GetUIView()
        {
            return bannerView;
        }

        /// <summary>
        /// A notification that CanShow rejects only refreshes the view-all count. Otherwise the
        /// current banner is reported as hidden by an external cause and hidden with
        /// CreateNewBanner, and the new notification waits in newInfo until the hide finishes.
        /// </summary>
        public override void OnNotificationAdded(NotificationInfo info)
        {
            if (!CanShow(info))
            {
                bannerView?.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
                return;
            }
            else
            {
                if (this.info != null && bannerView != null)
                {
                    // No HiddenByExternal event goes out when the same notification arrives again
                    // while its banner is already disappearing.
                    if (!bannerView.IsDisappearAniPlaying || info.UniqueId != this.info.UniqueId)
                    {
                        NotificationDataController.Instance.SendEvent(this.info, UserEventType.HiddenByExternal);
                    }

                    if (ActionAfterPopupHidden == AfterHiddenAction.EnterNotiCenter)
                    {
                        NotiLogger.Info("Entering Noti-Center, ignore banner add UI");

                        // While the center is opening, no new banner is built; both fields just
                        // point at the latest notification.
                        this.newInfo = info;
                        this.info = info;
                        return;
                    }
                }

                this.newInfo = info;
                // If no view exists, DestroyOrHideBanner calls CreateBannerView at once instead of
                // waiting for a hide to finish.
                DestroyOrHideBanner(closeType: KPILogger.CloseType.Etc, action: AfterHiddenAction.CreateNewBanner);
                this.info = info;
                return;
            }
        }

        /// <summary>
        /// The banner is updated in place only for the same ongoing-progress notification with an
        /// unchanged button count whose banner is not disappearing. For example, a progress value
        /// moving from 40 to 60 keeps the banner, while any other item type is sent through
        /// OnNotificationAdded and drawn again.
        /// </summary>
        public override void OnNotificationUpdated(NotificationInfo info)
        {
            if (info == null)
            {
                NotiLogger.Error("info is null");
            }
            else if (this.info == null
                    || bannerView == null
                    || this.info.UniqueId != info.UniqueId
                    || info.ButtonNum != this.info.ButtonNum
                    || bannerView.IsDisappearAniPlaying
                    || info.ItemType != NotificationInfo.ItemTypeEnum.OngoingProgress)
            {
                NotiLogger.Error("re-draw banner");
                OnNotificationAdded(info);
            }
            else if (ActionAfterPopupHidden == AfterHiddenAction.EnterNotiCenter)
            {
                NotiLogger.Info("Entering Noti-Center, ignore banner update UI");
                this.info = info;
                bannerView.Notification = info;
                return;
            }
            else
            {
                NotiLogger.Info("updateInfo");
                this.info = info;
                bannerView.Notification = info;
                bannerView.Opacity = 1.0f;
                bannerView.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
                bannerView.UpdateLayout();


                //Fix TV-966 UI is not focused by default
                if (FocusManager.Instance.GetCurrentFocusView() == null)
                {
                    if (ViewManager.Instance.Current?.Name == this.Name)
                    {
                        SetFocus();
                    }
                }

                // Resets the hide time from the updated notification, for example 10 seconds
                // becomes 10000 ms.
                this.HideTime = info.BannerHideTimeOut * 1000;
            }
        }

        /// <summary>
        /// Deleting the shown notification hides the banner. Deleting any other notification only
        /// refreshes the view-all count. While the center is opening, deletes are ignored.
        /// </summary>
        public override void OnNotificationDeleted(int uid)
        {
            if (bannerView == null || info == null)
            {
                return;
            }
            else if (ActionAfterPopupHidden == AfterHiddenAction.EnterNotiCenter)
            {
                NotiLogger.Info("Entering Noti-Center, ignore delete UI");
                return;
            }
            else if (uid == info.UniqueId)
            {
                NotiLogger.Info("CurrentBanner is going to be deleted");
                DestroyOrHideBanner(closeType: KPILogger.CloseType.Etc);
            }
            else
            {
                bannerView.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
            }
        }

        /// <summary>
        /// Passing Timeout as the close type makes PopupHiddenFinished send a HiddenByTimeout event
        /// for this notification.
        /// </summary>
        public override void OnTimeOut()
        {
            DestroyOrHideBanner(closeType: KPILogger.CloseType.Timeout);
        }

        protected override void OnCreate()
        {
            AppStatus.CurrentStatus = 1;

            // -1 marks the time as unset, so only the first banner shown records its creation
            // time.
            if (AppStatus.firstShownNotificationTime == -1L)
            {
                AppStatus.firstShownNotificationTime = info.CreateTime;
            }
            NotiLogger.Error("OnCreate");

            this.topRightLayout.Name = "topRightLayout";
            this.topRightLayout.LayoutParam.Align = Aligns.TopRight;
            // With RTL turned off, the container stays at the top right even in right-to-left
            // layouts.
            this.topRightLayout.LayoutParam.EnableRTL = false;
            this.topRightLayout.LayoutParam.Padding = new Padding()
            {
                Top = 5,
                Right = 5
            };
            this.topRightLayout.LayoutParam.ExpandWidthToUIArea = true;

            NotificationApp.Instance.RootView.Add(topRightLayout);

            CreateBannerView();
        }

        /// <summary>
        /// Sends a delete event for each tracked notification and removes it from the data
        /// controller. The list is then set to null, so CreateBannerView creates a new one.
        /// </summary>
        private void DestroyNoDisplayInCenterNoti()
        {
            if (noShowInCenterNotifications != null)
            {
                foreach (NotificationInfo ni in noShowInCenterNotifications)
                {
                    NotiLogger.Error(string.Format("Destroy the noti disabled in center : {0}", ni.UniqueId));
                    NotificationDataController.Instance.SendEvent(ni, UserEventType.DeleteNotification);
                    NotificationDataController.Instance.Delete(ni.AppID, ni.UniqueId);
                }
                noShowInCenterNotifications.Clear();
                noShowInCenterNotifications = null;
            }
        }

        /// <summary>
        /// If the disappear animation is still playing, the view is kept so that
        /// PopupHiddenFinished can dispose it when the animation ends.
        /// </summary>
        protected override void OnDestroy(object hint)
        {
            NotiLogger.Info("OnDestory");

            DestroyNoDisplayInCenterNoti();
            AppStatus.CurrentStatus = 0;
            AppStatus.IsNewNotification = false;
            if (bannerView != null)
            {
                if (bannerView.IsDisappearAniPlaying)
                {
                    NotiLogger.Info("wait hide ani");
                }
                else
                {
                    NotiLogger.Info("Remove bannerView");
                    bannerView.UnparentAndDispose();
                    bannerView = null;
                }
            }

            info = null;

            topRightLayout.UnparentAndDispose();
            topRightLayout = null;
        }

        /// <summary>
        /// Shows the current notification again at full opacity with a fresh count and gives it
        /// focus.
        /// </summary>
        protected override void OnUpdate()
        {
            if (info != null && bannerView != null)
            {
                bannerView.Notification = info;
                bannerView.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
                bannerView.Opacity = 1.0f;
                SetFocus();
            }
        }

        #endregion

        /// <summary>
        /// The default button comes from ActiveStyleArgs and falls back to 0 when it is negative or
        /// larger than ButtonNum. For example, DefaultButton 3 with ButtonNum 2 gives 0.
        /// </summary>
        protected override void OnFocusGained()
        {
            NotiLogger.Error("OnFocusGained");

            defaultBtn = 0;
            if (this.info.ActiveStyleArgs != null)
            {
                defaultBtn = (int)info.ActiveStyleArgs.DefaultButton;
                if (defaultBtn > info.ButtonNum || defaultBtn < 0)
                {
                    defaultBtn = 0;
                }
            }
            NotiLogger.Error(string.Format("Set focus to button{0}", defaultBtn));
            // If contents is null, null is passed as the focus view.
            FocusManager.Instance.SetCurrentFocusView(bannerView.contents?.Buttons[defaultBtn]);

            AppStatus.CurrentStatus = 1;
        }

        #region protected method
        /// <summary>
        /// Deletes the tracked no-center notifications and reports the shown banner as hidden by an
        /// external cause unless it is already disappearing. It then forces Close so no follow-up
        /// action runs, and destroys the view.
        /// </summary>
        protected override void OnPause()
        {
            NotiLogger.Info("OnPause called");

            DestroyNoDisplayInCenterNoti();
            if (bannerView != null && bannerView.Notification != null && !bannerView.IsDisappearAniPlaying)
            {
                NotificationDataController.Instance.SendEvent(bannerView.Notification, UserEventType.HiddenByExternal);
            }

            ActionAfterPopupHidden = AfterHiddenAction.Close;
            this.Destroy(null);
        }
        #endregion

        #region Event handler
        /// <summary>
        /// The notification center does not open here: the banner is hidden with EnterNotiCenter,
        /// and PopupHiddenFinished opens the center once the banner is gone.
        /// </summary>
        private void OnViewAllButtonClicked()
        {
            //PG 002 SEND KPI
            Dictionary<string, string> kpiData = new Dictionary<string, string>
                {
                { "du",  KPILogger.Util.GetDurationSec(creationTime).ToString()},
                { "noti_cnt", KPILogger.Util.TryGetNotificationCount()},
                { "bg", KPILogger.Util.GetBackgroundSource()},
                };
            KPILogger.SendKPILog(KPILogger.CategoryType.VIEW_ALL_SEL, kpiData);

            DestroyOrHideBanner(closeType: KPILogger.CloseType.Etc, action: AfterHiddenAction.EnterNotiCenter);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// When a view already exists, no second view is built: the old notification is reported as
        /// hidden by an external cause and the banner is hidden with CreateNewBanner, so
        /// PopupHiddenFinished calls this method again once the view is null. Otherwise a view is
        /// built for info, its events are subscribed, and it is added to the layout and shown.
        /// </summary>
        private void CreateBannerView()
        {
            if (bannerView != null)
            {
                if (bannerView.Notification != null)
                {
                    NotificationDataController.Instance.SendEvent(bannerView.Notification, UserEventType.HiddenByExternal);
                }
                DestroyOrHideBanner(closeType: KPILogger.CloseType.Etc, action: AfterHiddenAction.CreateNewBanner);
                return;
            }

            bannerView = new NotificationBannerView(info);

            bannerView.PopupEvent += OnNotificationPopupEvent;
            bannerView.ViewAllButtonClick += OnViewAllButtonClicked;
            bannerView.HideReady += OnBannerViewHideReady;

            topRightLayout.Add(bannerView);

            bannerView.UpdateLayout();
            bannerView.Appear();

            // Resets the follow-up action, so a later hide that names none ends with this view
            // destroyed.
            ActionAfterPopupHidden = AfterHiddenAction.Close;

            NotiLogger.Error("END OF BANNERVIWE CREATION");
            NotificationApp.Instance.RootView.UpdateLayout();

            // Resets the screensaver so a new banner is not shown behind it.
            Tizen.TV.Application.Window.Screensaver.Reset();

            if (noShowInCenterNotifications == null)
            {
                noShowInCenterNotifications = new List<NotificationInfo>();
            }

            // The list is created above even when nothing is added, so
            // DestroyNoDisplayInCenterNoti can always walk it.
            if (info.IsDisabledShowInCenter)
            {
                NotiLogger.Error(string.Format("add noShowCenterNotification : {0}", info.UniqueId));
                noShowInCenterNotifications.Add(info);
            }
        }

        /// <summary>
        /// First step of the hide, reached after the view raises HideReady: starts the disappear
        /// animation, stops the shared hide timer so it does not fire during the animation, and
        /// reports the stored close type.
        /// </summary>
        private void OnBannerViewHideReady()
        {
            //View may be destroyed if hibernation situation happens
            if (bannerView == null || bannerView.Notification == null)
            {
                return;
            }

            bannerView.Disappear();
            ViewManager.Instance.HideTimer.Stop();

            SendKpiPG001(this.closeType);
        }

        /// <summary>
        /// The action and close type are stored before the early returns, so a hide already
        /// animating finishes with the latest values. For example, if a new notification arrives
        /// during a timeout hide, the action becomes CreateNewBanner and the close type becomes
        /// Etc, so the finish handler builds a new banner and does not send HiddenByTimeout.
        /// </summary>
        private void DestroyOrHideBanner(KPILogger.CloseType closeType, AfterHiddenAction action = AfterHiddenAction.Close)
        {
            ActionAfterPopupHidden = action;
            this.closeType = closeType;

            if (bannerView == null)
            {
                if (action == AfterHiddenAction.CreateNewBanner)
                {
                    CreateBannerView();
                }
                else
                {
                    NotiLogger.Error("BannerView is null");
                }
                return;
            }

            // Only one hide request is made while the disappear animation plays.
            if (bannerView.IsDisappearAniPlaying == true)
            {
                NotiLogger.Error("HideAni is playing.. AfterAction is " + ActionAfterPopupHidden.ToString());
                return;
            }

            bannerView.RequestHide();
        }

        /// <summary>
        /// Handles the view's popup events: button presses, the banner appearing, and the end of
        /// the hide animation, which runs the stored follow-up action.
        /// </summary>
        private void OnNotificationPopupEvent(object sender, PopupEventArgs e)
        {
            NotiLogger.Info(e.type.ToString());

            switch (e.type)
            {
                case PopupEventArgs.EventType.ButtonPressed:
                    // The button action runs first. The hide request only starts hiding, so info
                    // is still set when the delete below uses it.
                    NotificationApp.Instance.PerformNotificationButtonPressedAction(info, (int)e.data, "banner");
                    DestroyOrHideBanner(closeType: KPILogger.CloseType.ClickButton);
                    // A button whose extra data holds the remind key leaves the notification
                    // stored. Any other button deletes it from the data controller.
                    if (info?.GetBtnAction((int)e.data)?.ExtraData?.TryGet(
                        "KEY_NOTIFICATION_REMIND_REQUESTED", out string key) == true)
                    {
                        NotiLogger.Info("HiddenByUser, DisableAutoDelete");
                    }
                    else
                    {
                        if (info != null)
                        {
                            NotificationDataController.Instance.SendEvent(info, UserEventType.DeleteNotification);
                            NotificationDataController.Instance.Delete(info.AppID, info.UniqueId);
                        }
                    }
                    break;
                case PopupEventArgs.EventType.PopupShow:
                    OnAfterBannerShow();
                    break;
                case PopupEventArgs.EventType.PopupHiddenStarted:
                    break;
                // The order matters: the timeout and center events are sent before newInfo
                // replaces info, so they refer to the banner that just hid. The view is nulled
                // before the switch, so CreateBannerView builds a new view instead of starting
                // another hide.
                case PopupEventArgs.EventType.PopupHiddenFinished:
                    NotiLogger.Info("AfterHiddenAction : " + ActionAfterPopupHidden.ToString());
                    if (info != null && closeType == KPILogger.CloseType.Timeout)
                    {
                        NotiLogger.Info("try send timeout event!");
                        NotificationDataController.Instance.SendEvent(info, UserEventType.HiddenByTimeout);
                    }
                    if (bannerView != null)
                    {
                        // Unsubscribing before disposal stops a disposed view from calling back
                        // into this banner.
                        bannerView.HideReady -= OnBannerViewHideReady;
                        bannerView.PopupEvent -= OnNotificationPopupEvent;
                        bannerView.UnparentAndDispose();
                        bannerView = null;
                    }

                    if (info != null && ActionAfterPopupHidden == AfterHiddenAction.EnterNotiCenter)
                    {
                        NotificationDataController.Instance.SendEvent(info, UserEventType.HiddenByUser);
                    }

                    if (this.newInfo != null)
                    {
                        info = newInfo;
                        newInfo = null;
                    }
                    switch (ActionAfterPopupHidden)
                    {
                        case AfterHiddenAction.CreateNewBanner:
                            CreateBannerView();
                            SetFocus();
                            break;
                        case AfterHiddenAction.EnterNotiCenter:
                            NotificationApp.Instance.ShowNotificationCenter();
                            break;
                        case AfterHiddenAction.Close:
                        default:
                            // With Close, this view is destroyed and the app is asked to try to
                            // exit.
                            Destroy(null);
                            AppStatus.TryExitAfter(3);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs once the banner has appeared: plays the sound, refreshes the count, lets the window
        /// accept focus, registers keys, sets focus, plays the voice guide if TTS is on, sends the
        /// show KPI record and resets the hide time.
        /// </summary>
        private void OnAfterBannerShow()
        {
            if (bannerView == null || info == null)
            {
                return;
            }

            NotificationApp.Instance.PlayNotiSound();
            int count = NotificationDataProvider.GetNotificationCount();
            bannerView.CreateOrUpdateViewAllButton(count);
            bannerView.contents?.ProcessContentPostShow();
            NotiLogger.Error(String.Format($"Window.Instance.IsFocusAcceptable():{Window.Instance.IsFocusAcceptable()}, Window.Instance.SetAcceptFocus(true)"));
            Window.Instance.SetAcceptFocus(true);

            ViewManager.Instance.RegisterUsedKeys();
            SetFocus();

            if (SystemConfig.IsTTSON)
            {
                // The voice guide is built before IsNewNotification is set below, so the first
                // banner after OnDestroy reads the generic notification text and later banners
                // read the new-notification text.
                TtsHelper.Instance.PlayVoiceGuide(GetVoiceGuideMessage(count));
            }

            if (!AppStatus.IsNewNotification)
            {
                AppStatus.IsNewNotification = true;
            }

            // Cleared after the voice guide is built, so the view-all guidance is spoken at most
            // once for this view.
            if (bannerView.isFirstEntered)
            {
                bannerView.isFirstEntered = false;
            }

            //PG 007 SEND KPI
            Dictionary<string, string> kpiData = new Dictionary<string, string>
            {
                {"caller" , this.info.AppID},
                {"svc_id" , this.info.Details?.serviceid},
                {"account" , this.info.Details?.ssoId},
                {"layout" , this.info.BannerType.ToString()},
                {"noti_cnt" , KPILogger.Util.TryGetNotificationCount()},
                {"bg" , KPILogger.Util.GetBackgroundSource()},
                {"sl" , "banner"},
            };
            KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_SHOW, kpiData);

            // Resets the hide time from info, for example 8 seconds becomes 8000 ms.
            this.HideTime = info.BannerHideTimeOut * 1000; //TIMEOUT posting
        }
        /// <summary>
        /// Joins the heading, the optional view-all guidance and the button text with commas. When
        /// no guidance applies, notiCountText stays null, and string concatenation treats null as
        /// empty, giving "heading,,buttons".
        /// </summary>
        string GetVoiceGuideMessage(int notificationCount)
        {
            string text;
            string notiCountText = null;
            string buttonsText = TtsHelper.BuildVoiceText(info, defaultBtn);

            if(AppStatus.IsNewNotification)
            {
                text = Resources.TV_SID_NOTIFI_NEW_NOTI;
            }
            else
            {
                text = Resources.COM_SID_VOICE_NOTIFICATION;
            }

            // View-all guidance is given only when the banner has a view-all button,
            // IsNewNotification is still false and this is the view's first entry.
            bool willGuideForViewAll = bannerView.HasViewAllButton && (!AppStatus.IsNewNotification && bannerView.isFirstEntered);
            if (willGuideForViewAll)
            {
                notiCountText = string.Format(Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE, notificationCount);
            }

            return text + "," + notiCountText + "," + buttonsText;
        }
        #endregion

        #region Key event handlers
        /// <summary>
        /// Exit or Back while the banner is disappearing is ignored. Otherwise the key is mapped to
        /// a close type, where XF86Exit gives Exit, XF86Back gives Return and any other key gives
        /// Etc. The notification is reported as hidden by the user and deleted before the banner
        /// hides.
        /// </summary>
        public override void OnExitKeyReceived(string key)
        {
            if (bannerView != null && bannerView.IsDisappearAniPlaying)
            {
                NotiLogger.Warn("restricted");
                return;
            }

            KPILogger.CloseType type = KPILogger.CloseType.Etc;
            switch (key)
            {
                case "XF86Exit":
                    type = KPILogger.CloseType.Exit;
                    break;
                case "XF86Back":
                    type = KPILogger.CloseType.Return;
                    break;
            }

            if (info != null)
            {
                NotificationDataController.Instance.SendEvent(info, UserEventType.HiddenByUser);
                NotificationDataController.Instance.SendEvent(info, UserEventType.DeleteNotification);
                NotificationDataController.Instance.Delete(info.AppID, info.UniqueId);
            }

            DestroyOrHideBanner(closeType: type);
        }
        #endregion

        #region KPI Logging
        //PG001 User action to banner
        protected void SendKpiPG001(KPILogger.CloseType closeType)
        {
            // A null info skips the record. Any exception while building or sending it is logged
            // and swallowed, so the hide sequence carries on.
            if (info == null)
            {
                NotiLogger.Error("param ItemInfo is null !!");
                return;
            }

            try
            {
                Dictionary<string, string> kpiData = new Dictionary<string, string>
                {
                    { "caller", info.AppID },
                    { "svc_id" , info.Details?.serviceid},
                    { "title", info.TitleText },
                    { "msg", info.DescriptionText },
                    { "msg_sid", string.Empty },
                    { "btn_cnt" , info.ButtonNum.ToString() },
                    { "account" , info.Details?.ssoId},
                    { "layout" , info.BannerType.ToString()},
                    { "noti_cnt" , KPILogger.Util.TryGetNotificationCount()},
                    { "du" , KPILogger.Util.GetDurationSec(info.CreateTime).ToString()},
                    { "ct" , closeType.ToString()},
                    { "bg" , KPILogger.Util.GetBackgroundSource()},
                };
                KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_BANNER, kpiData);
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to send data. Skipped");
                NotiLogger.Error(e.Message);
            }
        }
        #endregion
        #region Utility

        /// <summary>
        /// Checks the notification the banner currently holds.
        /// </summary>
        public bool CanShow()
        {
            return CanShow(info);
        }
        /// <summary>
        /// Refuses null, a notification whose caller is running as the art app, a caller outside
        /// the allow-list in Frame TV art mode, a notification marked updateWithOutShowing, and any
        /// notification while Tlog mode is on.
        /// </summary>
        public bool CanShow(NotificationInfo notification)
        {
            if (notification == null)
            {
                NotiLogger.Error("notification is null");
                return false;
            }

            string notificationAppId = notification.AppID;

            if (SystemConfig.IsArtAppRunning(notificationAppId))
            {
                NotiLogger.Info("can't be displayed. IsArtAppRunning is true");
                return false;
            }
            // Frame TV
            if (SystemConfig.IsArtModeInFrameTV
                && !IsDisplayableNotificationInFrameTV(notificationAppId))
            {
                NotiLogger.Info("can't be displayed. " + notificationAppId + " is not an allowed caller in frameTV mode");
                return false;
            }

            // postandbuild API can not display on notiapp
            if (HasUpdateWithoutShowing(notification))
            {
                NotiLogger.Error(string.Format("can't be displayed. {0} has UpdateWithoutShowing", notification.UniqueId));
                return false;
            }
            if (SystemConfig.IsTlogMode)
            {
                NotiLogger.Info("can't be displayed. IsTlogMode is true");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the three listed app ids may show banners in Frame TV art mode; any other id
        /// returns false.
        /// </summary>
        private static bool IsDisplayableNotificationInFrameTV(string appid)
        {
            switch (appid)
            {
                case "org.tizen.register-device-ux":
                case "org.tizen.btappui":
                case "org.tizen.easysetup-daemon":
                    NotiLogger.Info("allowed");
                    return true;
                default:
                    NotiLogger.Info("not allowed");
                    return false;
            }
        }
        /// <summary>
        /// Returns true only when Details exists and has updateWithOutShowing set; missing Details
        /// counts as false.
        /// </summary>
        private static bool HasUpdateWithoutShowing(NotificationInfo notification)
        {
            if (notification.Details == null) return false;
            if (notification.Details.updateWithOutShowing) return true;
            else return false;
        }
        #endregion
    }
}
