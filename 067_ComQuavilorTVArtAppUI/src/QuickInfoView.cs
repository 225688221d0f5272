/*
 * Shows a quick-information popup for one content item on the window's default layer, and closes
 * it on timeout, the Back key, a touch on an empty area, or a content selection.
 * ThrowIfViewInfoIsInvalid resolves the content and category into fields, and the constructor
 * passes those fields to a QuickInfoContentComponent. That component draws the popup and reports
 * touches back, which restarts the timeout. Update takes either data-change messages, which
 * refresh the favorite button, or dictionary commands that launch fullscreen or slideshow content
 * through UIEventManager. Show starts a KPI measurement and Dispose ends and sends it, with Button
 * recording what closed the view.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class QuickInfoView : ViewBase
    {
        /// <summary>
        /// Set only in ThrowIfViewInfoIsInvalid, either from the view info or from DataAPI's
        /// default category for the content.
        /// </summary>
        private Category categoryInfo;
        /// <summary>
        /// Set only in ThrowIfViewInfoIsInvalid, from DataAPI rather than straight from the view
        /// info. Dispose, SetFullscreen and SetNextSlideShowContent read ContentID from it without
        /// a null check.
        /// </summary>
        private Content contentInfo;
        private QuickInfoComponent quickInfoComponent;

        /// <summary>
        /// Value passed to SetTimeout in Show. ResetTimeout restarts the countdown on key release
        /// and on component touch actions.
        /// </summary>
        private const uint QuickInfoTimeout = 10000;

        public QuickInfoView(QuickInfoViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            // categoryInfo and contentInfo are assigned only in ThrowIfViewInfoIsInvalid, and
            // rootLayout only in CreateRootLayout. So the component receives real values only if
            // both have run before this point.
            quickInfoComponent = new QuickInfoContentComponent(viewInfo, categoryInfo, contentInfo);
            quickInfoComponent.AddToParent(ref rootLayout);
            quickInfoComponent.SetTouchAction(OnTouchAction);
            // Relayouts after the component's views are attached to rootLayout.
            rootLayout.UpdateLayout();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            ArtLog.I("rootLayout OnFocusGained");
            // Forwards focus from the full-screen root layout to the popup component, so key
            // navigation lands on its buttons.
            quickInfoComponent.SetFocus();
        }

        public override void Dispose()
        {
            // Guards against a second Dispose, which would otherwise send the KPI log twice and
            // dispose the component again.
            if (Disposed)
                return;

            // Completes the measurement started in Show. Button holds whatever the closing path
            // set earlier: timeout, Return or a content selection.
            KPILog.Instance.EV012_CONTENT_QUICKINFO.SetEndTime();
            KPILog.Instance.EV012_CONTENT_QUICKINFO.ContentId = contentInfo.ContentID;
            KPILog.Instance.EV012_CONTENT_QUICKINFO.SendKPILog(KPILogUtil.GetKPIServiceType());

            ArtLog.E("dispose");
            // The component is disposed before base.Dispose, while the root layout it was added to
            // still exists.
            quickInfoComponent.Dispose();
            base.Dispose();
        }

        public override void Show()
        {
            base.Show();
            rootLayout.Show();
            // The timer tick ends up in OnTimeoutTimerTicked, which closes the view.
            SetTimeout(QuickInfoTimeout);
            KPILog.Instance.EV012_CONTENT_QUICKINFO.SetStartTime();

            ArtLog.E($"Show [{viewInfo.Type}]");
            // ContentControl is told the popup is visible; Hide sends the matching false event.
            UIEventManager.Instance.SendEvent(new ViewStateChangedEventArgs(viewInfo, true), typeof(ContentControl));

            quickInfoComponent.SetFocus();
        }

        public override void Hide()
        {
            base.Hide();
            // Notify ViewVisibilityState Changed
            UIEventManager.Instance.SendEvent(new ViewStateChangedEventArgs(viewInfo, false), typeof(ContentControl));
        }

        public override void Update(object data)
        {
            base.Update(data);
            if (data is DataEventArgs dataUpdated)
            {
                try
                {
                    // Null-conditional calls turn a missing message or item into a null string,
                    // which simply fails the comparison below.
                    string mode = dataUpdated.GetMessage()?.GetItem("mode")?.ToString();
                    string categoryID = dataUpdated.GetMessage()?.GetItem("categoryID")?.ToString();
                    ArtLog.I($"[DataUpdated] mode({mode}) categoryID({categoryID})");
                    // Only a list update for this one category refreshes the favorite button;
                    // every other update is only logged.
                    if (mode == DataUpdatedMode.UpdateList && categoryID == "MY-C0004")
                    {
                        quickInfoComponent.UpdateFavoriteButton();
                    }
                }
                catch (Exception e)
                {
                    ArtLog.E(e.Message);
                }
            }
            else if(data is Dictionary<string, string> dict)
            {
                // If a dictionary carries both keys, SetFullscreen wins and the slideshow command
                // is ignored.
                if(dict.TryGetValue("SetFullscreen", out string focusedContentID))
                {
                    SetFullscreen(focusedContentID);
                }
                else if (dict.TryGetValue("SetSlideShowContent", out string nextContentID))
                {
                    SetNextSlideShowContent(nextContentID);
                }
            }
        }

        protected override void CreateRootLayout(Window window)
        {
            // The root fills the default layer and is focusable, so it receives keys and
            // empty-area touches around the component.
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.FillToParent) { Name = "QuickInfo", Focusable = true };
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.KeyEvent += RootKeyEvent;
            rootLayout.FocusGained += OnFocusGained;

            //touch event mouse supportable
            if (UIUtil.IsMouseSupportable())
            {
                rootLayout.TouchEvent += RootTouchEvent; 
            }
        }

        protected override void DisposeRootLayout()
        {
            if (rootLayout != null)
            {
                rootLayout.KeyEvent -= RootKeyEvent;
                rootLayout.FocusGained -= OnFocusGained;
                //touch event mouse supportable
                if (UIUtil.IsMouseSupportable())
                {
                    rootLayout.TouchEvent -= RootTouchEvent;
                }
            }
            // Runs even when rootLayout is null, after the event handlers are detached.
            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            if (viewInfo.ContentInfo is Content content)
            {
                // A content ID that DataAPI cannot resolve aborts construction with an exception.
                if (!DataAPI.GetContentItem(out contentInfo, content.ContentID))
                    throw new Exception("Failed to get content item [" + content.ContentID + "]");

                // An explicit category in the view info takes precedence. Otherwise DataAPI's
                // default category for the content is used, and failing that, construction throws.
                if (viewInfo.CategoryInfo is Category category)
                    categoryInfo = category;
                else if (!DataAPI.GetDefaultCategory(out categoryInfo, contentInfo.ContentID))
                    throw new Exception("Failed to get categoryInfo of content [" + contentInfo.ContentID + "]");
                ArtLog.E("Category : " + categoryInfo.CategoryID + " / Content : " + contentInfo.ContentID);
            }
            else
                throw new ArgumentException("ViewInfo.ContentInfo is invalid");
        }

        protected override bool OnTimeoutTimerTicked(object source, Timer.TickEventArgs e)
        {
            // Recorded before destruction so the KPI log sent in Dispose reports the timeout as
            // the reason for closing.
            KPILog.Instance.EV012_CONTENT_QUICKINFO.Button = "timeout";
            RequestDestroyView();
            return base.OnTimeoutTimerTicked(source, e);
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Every appearance of this view requests the BG UI status.
            appUIStatus = AppUIStatus.BG;
            return true;
        }

        //touch event mouse supportable
        private bool RootTouchEvent(object source, View.TouchEventArgs e)
        {
            // Only a primary-button press on the first touch point closes the view. The handler
            // returns true for every touch event, so all of them are consumed here.
            if (e.Touch.GetState(0) is PointStateType.Down && e.Touch.GetMouseButton(0) is MouseButton.Primary)
            {
                ArtLog.E($"QuickInfoView empty area touched");
                RequestDestroyView(false);
            }
            return true;
        }

        private bool RootKeyEvent(object source, View.KeyEventArgs e)
        {
            // Any non-Down key event, such as a release, restarts the timeout and leaves the event
            // unhandled. Holding a key therefore does not extend the popup's life until the key is
            // released.
            if (e.Key.State != Key.StateType.Down)
            {
                ResetTimeout();
                return false;
            }

            ArtLog.E($"Key : {e.Key.KeyPressedName}");
            // Back closes the popup. Other pressed keys return false so they can propagate to the
            // component and other handlers.
            if (e.Key.KeyPressedName == "XF86Back")
            {
                KPILog.Instance.EV012_CONTENT_QUICKINFO.Button = "Return";
                RequestDestroyView();
                return true;
            }
            return false;
        }

        private void SetFullscreen(string focusedContentID)
        {
            ArtLog.E("Set fullscreen");
            bool sameContent = focusedContentID == contentInfo.ContentID;
            // Set first so that whichever branch below closes the view, the KPI log tells
            // reselection apart from choosing other content.
            KPILog.Instance.EV012_CONTENT_QUICKINFO.Button = sameContent ? "Select current content" : "Select other content";

            // Select current content. -> Destroy quick info popup
            if (sameContent)
            {
                RequestDestroyView();
                ArtLog.E($"Select current content. Skip !");
                return;
            }

            // Select other content. -> Set fullscreen with focused content
            if (!DataAPI.GetContentItem(out Content focusedContentItem, focusedContentID))
            {
                RequestDestroyView();
                ArtLog.E($" Fail to get focused content {focusedContentItem}");
                return;
            }

            var request = new RequestFullScreen(categoryInfo, focusedContentItem, FullScreenRequester.QuickInfo, RequestFullScreenType.Click, focusedContentItem.ImagePath);
            AutoFreeTrialMessage autoFreeTrialMessage;
            bool hasAutoFreeTrialMessage = DataAPI.GetAutoFreeTrialMessage(out autoFreeTrialMessage, request);
            // When an auto free trial message exists, the popup is always closed here. A user who
            // is not SSO-logged-in gets a login prompt instead of fullscreen.
            if (hasAutoFreeTrialMessage)
            {
                if (!DataAPI.IsSSOLogin())
                {
                    ArtLog.E("Need sso login popup");
                    RequestDestroyView();

                    // check device capability
                    if (LifestyleCapability.Instance.IsCapabilityAvaliable(CapabilityType.Login))
                    {
                        // show PUAS(nudge address : sso)
                        ExApplicationControl.LaunchNudgePopup(ExApplicationControl.NudgeType.SSO);
                    }
                    // show art_app popup(prev popup)
                    else
                    {
                        ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new AccountSignInPopup()));
                    }
                    return;
                }

                RequestDestroyView();
                // When an auto free trial is needed, the fullscreen launch stops here.
                if (UIUtil.CheckNeedAutoFreeTrial(request))
                {
                    ArtLog.E("Need Auto Free Trial");
                    return;
                }
            }

            // Content without fullscreen permission opens the detail view as a preview. The popup
            // is not destroyed on this branch unless the trial branch above already did so.
            if (!DataAPI.HasPermissionFullScreen(focusedContentItem))
            {
                ArtLog.E("preview case art");
                DetailViewInfo detailViewInfo = new DetailViewInfo(ViewTypes.ContentDetail, categoryInfo, focusedContentItem);

                RequestCreateView(detailViewInfo);
            }
            else
            {
                // destroy QuickInfo
                RequestDestroyView();

                // Ambient content launches without a loading view; all other content shows one
                // until ContentControl handles the launch.
                if (!focusedContentItem.IsAmbientContentType())
                {
                    LoadingInfo loadingInfo = new LoadingInfo { LoadingType = LoadingTypes.Loading };
                    LoadingViewInfo loadingViewInfo = new LoadingViewInfo(ViewTypes.Loading, userData: loadingInfo);
                    RequestCreateView(loadingViewInfo);
                }
                var selectContentRequester = new RequestFullScreen(categoryInfo, focusedContentItem, FullScreenRequester.QuickInfo, RequestFullScreenType.Click, focusedContentItem.ImagePath);
                UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent, selectContentRequester), typeof(ContentControl));
            }
        }

        private void SetNextSlideShowContent(string nextContentID)
        {
            bool sameContent = nextContentID == contentInfo.ContentID;
            KPILog.Instance.EV012_CONTENT_QUICKINFO.Button = sameContent ? "Select current content" : "Select other content";
            // Unlike SetFullscreen, the popup is closed up front, whatever the outcome below.
            RequestDestroyView();
            // Select current content. -> Skip fullscreen
            if (sameContent)
            {
                ArtLog.E($"Select current content. Skip !");
                return;
            }

            // Select other content. -> Set fullscreen with focused content
            if (DataAPI.GetContentItem(out Content nextSlideShowContent, nextContentID))
            {
                ArtLog.E($"[ NextSlideShow ] => ContentID({nextSlideShowContent.ContentID}),({nextSlideShowContent.MatteType}),P({nextSlideShowContent.PortraitMatteType}), ({PanelInfo.CurrentRotation})");
                // Uses the SlideShow requester and type, in contrast to the QuickInfo/Click
                // request that SetFullscreen builds.
                var request = new RequestFullScreen(categoryInfo, nextSlideShowContent, FullScreenRequester.SlideShow, RequestFullScreenType.SlideShow, nextSlideShowContent.ImagePath);

                UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent, request), typeof(ContentControl));

            }
        }

        private void OnTouchAction(object data)
        {
            ArtLog.E("OnTouchAction");
            // Called by the component on touch, so interacting with the popup keeps it open for
            // another full timeout period.
            ResetTimeout();
        }
    }
}
