/*
 * Provides the shared behaviour of a guide page: building and reusing one set of views, filling
 * them from a PageConfig, and reacting to remote-control keys. The view fields are static, so
 * every page instance draws into the same template and views; the Create helpers build each view
 * only when it is missing, and the Dispose helpers null it so a later Create rebuilds it. Create
 * must run before Show, because Show, the key handlers and TTS all use the views that Create
 * makes. Key presses flow through custom-key animations, then previous/next paging, then Back/Exit
 * handling, while timers and a mediator event finish practice steps and advance the page. Destroy,
 * Dispose and DisposeTemplate undo the key grab, timer and event subscription through ClearEvents.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// Subclasses override the virtual steps (Create, Show, the key handlers, the view factories,
    /// TTS) and call back into the shared members here; PageManager drives which instance is
    /// current.
    /// </summary>
    public class PageBase : IDisposable
    {
        /// <summary>
        /// Static and shared across all page instances, so a page created after another reuses
        /// these objects unless they were disposed and nulled in between.
        /// </summary>
        static protected BackgroundView mBackgroundView = null;
        static protected HeaderView mHeaderView = null;
        static protected TitleView mTitleView = null;
        static protected ContainerView mContainerView = null;
        static protected ButtonView mButtonView = null;
        static protected Template mTemplateLayout = null;
        /// <summary>
        /// Evaluated once when the type is first used; PageIndex.IsReady later sets it to false,
        /// which changes Back handling and the first-entry title and TTS for all pages.
        /// </summary>
        static protected bool mIsFirstEnter = Utils.IsFirstEnter();
        /// <summary>
        /// Only the first Create in the process sees this as true; it is copied into mIsFirstPage
        /// and then cleared.
        /// </summary>
        static protected bool mIsFirstPageFlag = true;            // For setting purpose

        /// <summary>
        /// Set by SetPostAction after a practice key, then copied into mIsPrevPracticed and reset
        /// at the end of the next Show, so it carries over exactly one page.
        /// </summary>
        static protected bool mPracticedFlag = false;            // For setting purpose 

        protected PageConfig PageConfig;

        protected Timer mLongPressTimer;

        protected bool mIsFirstPage;
        protected bool mIsPrevPracticed;
        /// <summary>
        /// Once set, custom keys are ignored and Destroy may keep the configured end frame instead
        /// of a plain stop.
        /// </summary>
        protected bool mGotKey;         // To add some delay to pagemanager.Next() after practice finished

        /// <summary>
        /// Key entry waiting for its long-press timer; OnKeyUp or the timer tick clears it.
        /// </summary>
        protected KeyArrayDef mLongPressKeyInfo;

        // Interface For Derived Class ------------------------->
        public string ID
        {
            // These properties read PageConfig directly, so a page built with a null config throws
            // on first access.
            get { return PageConfig.PageId; }
        }

        public string PageName
        {
            get { return TextResources.TranslateSIDConfig(PageConfig.PageNameSID); }
        }

        public string PageType
        {
            get { return PageConfig.PageType; }
        }

        public bool IsSubPage
        {
            get { return PageConfig.IsSubPage; }
        }

        /// <summary>
        /// Despite the field-style name this is a property; when true, Back and Exit keys are
        /// ignored and Show grabs XF86Exit.
        /// </summary>
        public bool mBlockExitEvent
        {
            get { return PageConfig.IsBlockingExitEvent; }
        }

        public int TitleType
        {
            get { return PageConfig.NeckInfo.TitleType; }
        }

        public int ContainerType
        {
            get { return PageConfig.ContainerType; }
        }

        public string KPIEventName
        {
            // Null-conditional access yields null when the config has no KPI section, and that
            // null is passed on to every KPI log call.
            get { return PageConfig.KPIConfig?.EventName; }
        }

        public string KPICategory
        {
            get { return PageConfig.KPIConfig?.Category; }
        }

        protected int visitedCount
        {
            // Counts pages PageManager has recorded, which Show adds to via AddToVisited before
            // any close log reads it.
            get { return PageManager.Instance.GetVisitedCount(); }
        }

        public PageBase(PageConfig config)
        {
            PageConfig = config;
        }

        /// <summary>
        /// Views that already exist are not rebuilt; the new config only takes effect in code that
        /// reads PageConfig later, such as Show and the key handlers.
        /// </summary>
        public void SetConfig(PageConfig config)
        {
            Logger.Error("Setting page config of " + ID);
            PageConfig = config;
        }

        public bool IsDetailedPage
        {
            // A category index of -1 means no category is selected, so any other value marks a
            // detailed page.
            get { return (PageManager.Instance.GetCurrentCategoryIdx() != -1); }
        }
        public bool HasNextPage
        {
            // FindNext and FindPrevious return a page index, with a negative value meaning there
            // is none in that direction.
            get { return PageManager.Instance.FindNext() >= 0; }
        }

        public bool HasPrevPage
        {
            get { return PageManager.Instance.FindPrevious() >= 0; }
        }

        virtual public bool IsValid()
        {
            return Utils.CheckConditions(PageConfig.ValidCondition);
        }

        /// <summary>
        /// Returning false here lets a page ask for a delay before it is shown; PageIndex uses this
        /// on first entry.
        /// </summary>
        public virtual bool IsReady()
        {
            // set delay in child class
            return true;
        }

        /// <summary>
        /// The template must exist first because every other view is constructed with
        /// mTemplateLayout as its parent.
        /// </summary>
        virtual public void Create()
        {
            Logger.Info("PageBase Create");
            CreateTempleteLayout();
            CreateBackgroundView();
            CreateHeaderView();
            CreateTitleView();
            CreateContainerView();
            CreateButtonView();

            mIsFirstPage = mIsFirstPageFlag;
            mIsFirstPageFlag = false;

            // Update runs after all views are attached so the layout sees the complete set.
            mTemplateLayout.Update();

            mLongPressTimer = null;

            // Subscription is removed again in ClearEvents, which Destroy, Dispose and
            // DisposeTemplate all call.
            EventMediator.On("EVENT_B_SCREEN_PRACTICE_FINISHED", OnEventBEffectFinished);
        }

        virtual public void Show()
        {
            Logger.Info("Show");
            mTemplateLayout.Show();

            mHeaderView.Show();
            // Header arrow taps reuse the same previous/next path as the Left and Right keys,
            // including the KPI logging.
            mHeaderView.SetArrowExecuteEvent(ExecutePrevNextPage);

            SetTitleView();
            ShowContainerView();
            ShowButtonView();

            // Grabbing XF86Exit lets a blocking page receive the Exit key itself; ClearEvents
            // releases the grab.
            if (mBlockExitEvent == true)
            {
                TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.Shared | TVKeyGrabModes.Top);
            }

            PageManager.Instance.AddToVisited(ID);
            // TTS is played after AddToVisited and after the views are filled, since TTSPlay reads
            // their TTS strings.
            TTSPlay();

            mGotKey = false;
            // Carry the practice result of the previous page into this one, then clear the static
            // flag for the next page.
            mIsPrevPracticed = mPracticedFlag;
            mPracticedFlag = false; //reset at end
        }

        private void SetTitleView()
        {
            // The second argument is true only for the first page created during a first entry.
            mTitleView.SetTitle(TextResources.TranslateSIDConfig(PageConfig.NeckInfo.TitleSID), mIsFirstPage && mIsFirstEnter);
            mTitleView.SetSubTitle(TextResources.TranslateSIDConfig(PageConfig.NeckInfo.SubTitleSID));
            mTitleView.SetGuide(TextResources.TranslateSIDConfig(PageConfig.NeckInfo.GuideSID), TextResources.TranslateSIDConfig(PageConfig.NeckInfo.SubGuideSID));
        }

        private void ShowContainerView()
        {
            mContainerView.Show();

            if (PageConfig.Effect != null)
            {
                mContainerView.ControlEffectPlay(true, PageConfig.Effect.StartTimestamp, PageConfig.Effect.EndTimestamp);
            }
            // A missing ToolTip or GuideSID skips the tooltip entirely.
            if (PageConfig.ToolTip?.GuideSID != null)
            {
                string tooltip = TextResources.TranslateSIDConfig(PageConfig.ToolTip.GuideSID);
                mContainerView.ShowControlTooltip(true, PageConfig.ToolTip.KeyPos, tooltip);
            }

            mContainerView.ShowInitialFrame(PageConfig.InitialFrame);
        }

        private void ShowButtonView()
        {
            // The button shows when the config enables it, or on the last page of a detailed
            // category; for example IsEnabled false, category index 2 and FindNext -1 still show
            // it.
            if (PageConfig.ButtonConfig.IsEnabled || (IsDetailedPage && !HasNextPage))
            {
                mButtonView.Show();
                mButtonView.EnableButton(true);
                // On detailed pages the button always takes focus when shown, even when
                // IsDefaultFocus is false.
                if (PageConfig.ButtonConfig.IsDefaultFocus || IsDetailedPage)
                {
                    mButtonView.SetFocus();
                }
            }
            else
            {
                mButtonView.Hide();
                mButtonView.EnableButton(false);
            }
        }

        virtual public void Hide()
        {
            Logger.Info("Hide");
        }
        virtual public void WindowResized(int w, int h)
        {
            Logger.Info("WindowResized");
            // Only the background view is checked for null; before the first Create there is
            // nothing to resize.
            if (mBackgroundView != null)
            {
                mBackgroundView.WindowResized(w, h);
                mButtonView.UpdateWeight();
                mTitleView.UpdateWeight();
                mContainerView.UpdateWeight();
            }
        }

        // Keydown 
        virtual public void OnKeyDown(object sender, Window.KeyEventArgs e)
        {
            Logger.Info("OnKeyDown");

            // All three handlers see every key, so one key press can both play a custom action and
            // page or exit.
            HandleCustomKeyKeyDown(e);
            HandlePrevNextPageKeyDown(e);
            HandleBackExitKeyDown(e);
        }

        virtual internal void HandlePrevNextPageKeyDown(Window.KeyEventArgs e)
        {
            // Wheel events are excluded so they never turn pages.
            if (!Utils.IsWheelEvent(e))
            {
                if (e.Key.KeyPressedName.Equals("Left") || e.Key.KeyPressedName.Equals("Right"))
                {
                    // In right-to-left layouts the keys swap meaning: Right passes true, which
                    // moves to the previous page.
                    if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
                    {
                        this.ExecutePrevNextPage(e.Key.KeyPressedName.Equals("Right"));
                    }
                    else
                    {
                        this.ExecutePrevNextPage(e.Key.KeyPressedName.Equals("Left"));
                    }
                }
            }
        }

        /// <summary>
        /// KPI events are logged only when a move in that direction exists, so a Left key on the
        /// first page does nothing.
        /// </summary>
        virtual internal void ExecutePrevNextPage(bool isLeftKey)
        {
            if (isLeftKey && HasPrevPage)
            {
                KPILOG.SendKPIEventLog(KPIEventName, KPICategory, "previous");
                Back();
            }
            else if (!isLeftKey && HasNextPage)
            {
                KPILOG.SendKPIEventLog(KPIEventName, KPICategory, "next");
                Next();
            }
        }

        virtual internal void HandleBackExitKeyDown(Window.KeyEventArgs e)
        {
            // Blocking pages swallow both Back and Exit; the exit-key grab in Show makes Exit
            // reach this handler.
            if (mBlockExitEvent)
            {
                Logger.Info("Blocking exit event. Return.");
                return;
            }

            if (e.Key.KeyPressedName.Equals("XF86Back"))
            {
                KPILOG.SendKPIEventLog(KPIEventName, KPICategory, "return");
                // On a first entry Back closes the guide with the same exit trigger as the Exit
                // key; otherwise it jumps to page position 0.
                if (mIsFirstEnter == true)
                {
                    Logger.Info("First Enter, Exit Remote Guide");

                    KPILOG.SendKPIEventCloseLog(KPIEventName, KPICategory, visitedCount);
                    EventMediator.Trigger("EVENT_EXIT", 3841);
                }
                else
                {
                    Logger.Info("Not First Enter, Return to index page");
                    PageManager.Instance.GotoPagePos(0);
                    KPILOG.SetCurrentEnterBy(KPIEventName);
                }
            }
            else if (e.Key.KeyPressedName.Equals("XF86Exit"))
            {
                KPILOG.SendKPIEventLog(KPIEventName, KPICategory, "exit");
                KPILOG.SendKPIEventCloseLog(KPIEventName, KPICategory, visitedCount);
                EventMediator.Trigger("EVENT_EXIT", 3841);
            }
        }

        virtual internal void HandleCustomKeyKeyDown(Window.KeyEventArgs e)
        {
            // Custom keys are ignored while a screen animation is playing or once practice has
            // finished, so a finished step cannot be replayed.
            if (mContainerView != null && mContainerView.IsScreenPlay == false && !mGotKey)
            {
                // Entries are checked in config order and the first match wins because of the
                // break below.
                foreach (KeyArrayDef key in PageConfig.KeyArray)
                {
                    if (e.Key.KeyPressedName.Equals(key.Key))
                    {
                        // manual key verification based on the condition provided in the config
                        if (!string.IsNullOrEmpty(key.Condition))
                        {
                            Logger.Info($"[condition] {key.Condition}, [condition-value] {KeyConditionMapper(e, key.Condition)}, [required-value] {key.Value}");
                            // The condition's bool is compared as text ignoring case, so a Value
                            // of "true" matches True.ToString(), and a failing entry lets a later
                            // entry for the same key match.
                            if (!string.Equals(key.Value, KeyConditionMapper(e, key.Condition).ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                // condition for the pre-defined key is not met, continue looking for the remaining predefined key information
                                continue;
                            }
                        }
                        // Long-press entries only start a timer; releasing the key first cancels
                        // it in OnKeyUp, so a short tap plays nothing.
                        if (key.IsLongPress)
                        {
                            // In case remote control can not trigger long press event,we can use this way to do it myself.
                            mLongPressKeyInfo = key;
                            StartTimer(key.LongPressTime);
                        }
                        else
                        {
                            // A missing ScreenAni passes null timestamps through to the container
                            // view.
                            mContainerView.ControlScreenPlay(true, key.ScreenAni?.StartTimestamp, key.ScreenAni?.EndTimestamp);
                            SetPostAction(key.Action?.Item);
                            ComTTSPlay(true);
                        }
                        break;
                    }
                }
            }
        }

        //KeyUp for LongPress
        virtual public void OnKeyUp(object sender, Window.KeyEventArgs e)
        {
            Logger.Info("OnKeyUp");
            // With no pending long press the null-conditional gives null and Equals returns false,
            // so unrelated key-ups do nothing.
            if (e.Key.KeyPressedName.Equals(mLongPressKeyInfo?.Key))
            {
                // For short tap, instead of long press
                StopTimer();
                mLongPressKeyInfo = null;
            }
        }

        // Action corresponds to EVENT_EFFECT_FINISHED
        virtual public void OnEventBEffectFinished(object o)
        {
            Logger.Info("OnEventBEffectFinished");
            // Setting this before Next blocks further custom keys on this page and makes Destroy
            // keep the end frame.
            mGotKey = true; // To add some delay to PageManager.Next()
            // Without an enabled EndFrame the screen animation is simply stopped; otherwise it
            // stops at the configured timestamp.
            if (PageConfig.EndFrame == null || PageConfig.EndFrame?.IsEnabled == false)
            {
                mContainerView.ControlScreenPlay(false, "", "");
            }
            else
            {
                mContainerView.ControlScreenPlay(false, "", "", PageConfig.EndFrame.TimeStamp);
            }
            mContainerView.ControlEffectPlay(false, "", "");

            KPILOG.SendKPIEventAutoLog(KPIEventName, KPICategory);
            // Advancing happens after the auto KPI log, and Next itself does nothing on the last
            // page.
            Next();
        }

        /// <summary>
        /// Performs the same action as a short key match, then clears the pending key so the later
        /// key-up does not stop anything.
        /// </summary>
        virtual public bool OnLongPressTimer(object source, Timer.TickEventArgs e)
        {
            Logger.Info("OnLongPressTimer");
            mContainerView.ControlScreenPlay(true, mLongPressKeyInfo.ScreenAni?.StartTimestamp, mLongPressKeyInfo.ScreenAni?.EndTimestamp);
            SetPostAction(mLongPressKeyInfo.Action?.Item);
            ComTTSPlay(true);
            mLongPressKeyInfo = null;
            // Returning false makes the timer fire only once.
            return false;
        }
        protected void StopTimer()
        {
            Logger.Info("StopTimer");
            if (null != mLongPressTimer)
            {
                Logger.Info("DisposeTimer");
                mLongPressTimer.Stop();
                mLongPressTimer.Tick -= OnLongPressTimer;
                mLongPressTimer.Dispose();
                mLongPressTimer = null;
            }
        }

        /// <summary>
        /// Stopping any existing timer first keeps at most one long-press timer alive; without an
        /// argument it waits 700 ms.
        /// </summary>
        protected void StartTimer(uint msec = 700)
        {
            Logger.Info("StartTimer");
            StopTimer();
            mLongPressTimer = new Timer(msec);
            mLongPressTimer.Tick += OnLongPressTimer;
            mLongPressTimer.Start();
        }

        // Destory function for derived classes
        virtual public void Destroy()
        {
            Logger.Info("Destroy");
            // The end frame is kept only when practice finished on this page (mGotKey) and
            // EndFrame is enabled; otherwise playback stops plainly.
            if (PageConfig.EndFrame == null || PageConfig.EndFrame?.IsEnabled == false || !mGotKey)
            {
                mContainerView.ControlScreenPlay(false, "", "");
            }
            else
            {
                mContainerView.ControlScreenPlay(false, "", "", PageConfig.EndFrame.TimeStamp);
            }
            // Page events are cleared before the container's own events so no key or mediator
            // callback reaches a half-torn-down page.
            ClearEvents();
            mContainerView.ClearEvents();
        }

        // Called by PageManager when this page should move to next
        public void Next()
        {
            Logger.Info("Next");

            if (HasNextPage)
            {
                PageManager.Instance.GotoNextPage();
            }
            else
            {
                Logger.Info("last page");
            }
        }
        // Called by PageManager when this page should move to previous
        public void Back()
        {
            Logger.Info("Back");
            if (HasPrevPage)
            {
                PageManager.Instance.BackToPreviousPage();
            }
            else
            {
                Logger.Info("first page");
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Releases every view including the header, while DisposeTemplate keeps the header.
        /// </summary>
        virtual public void Dispose()
        {
            Logger.Info("Dispose");
            ClearEvents();
            DisposeViews();
        }

        //dialog page disposes template only
        virtual public void DisposeTemplate()
        {
            Logger.Info("Dispose Template");
            ClearEvents();
            DisposeTitleView();
            DisposeContainerView();
            DisposeButtonView();
            DisposeTemplateLayout();
        }

        public void DisposeViews()
        {
            Logger.Info("DisposeViews");
            DisposeHeaderView();
            DisposeTitleView();
            DisposeContainerView();
            DisposeButtonView();
            DisposeTemplateLayout();
        }
        /// <summary>
        /// Stops the long-press timer, releases the Exit key grab from Show, and unsubscribes from
        /// the practice-finished event.
        /// </summary>
        private void ClearEvents()
        {
            StopTimer();
            TVWindow.UnGrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.Shared | TVKeyGrabModes.Top);
            EventMediator.Remove(("EVENT_B_SCREEN_PRACTICE_FINISHED"), OnEventBEffectFinished);
        }
        #endregion IDisposable Support

        // Common TTS
        virtual public void ComTTSPlay(bool withButton = false)
        {
            // The praise text is always spoken; the button's TTS string is appended only when
            // withButton is true, as key actions do.
            string str = "";
            str = TextResources.TTS_GOOD_JOB;
            if (withButton)
            {
                str += ("," + mButtonView.GetTtsString());
            }
            TtsWrapper.Instance.Play(str);
        }

        // TTS to be overridden by each pages with different orders
        virtual protected void TTSPlay()
        {
            // Parts are joined with commas, so when this is not a first entry the string starts
            // with a comma, for example ",<back>,<next>,<title>, <container>,<button>".
            string str = "";
            if (mIsFirstPage && mIsFirstEnter)
            {
                str += TextResources.TTS_FIRST_ENTRY;
            }
            if (HasPrevPage)
            {
                str += ("," + TextResources.TTS_GO_BACK);
            }
            if (HasNextPage)
            {
                str += ("," + TextResources.TTS_GO_NEXT);
            }
            str += ("," + mTitleView.GetTtsString() + ", " + mContainerView.GetTtsString() + "," + mButtonView.GetTtsString());
            TtsWrapper.Instance.Play(str);
        }

        virtual protected void CreateTempleteLayout()
        {
            // Built once with the PageType of the first page that creates it; later pages reuse it
            // whatever their own PageType is.
            if (mTemplateLayout == null)
            {
                mTemplateLayout = new Template(Window.Instance.GetDefaultLayer(), PageConfig.PageType);
            }
        }

        virtual protected void CreateBackgroundView()
        {
            if (mBackgroundView == null)
            {
                mBackgroundView = new BackgroundView(mTemplateLayout);
                mBackgroundView.Create();
            }
        }

        virtual protected void CreateHeaderView()
        {
            if (mHeaderView == null)
            {
                mHeaderView = new HeaderView(mTemplateLayout);
                mHeaderView.Create();
            }
            else
            {
                // An existing header is moved onto the current template rather than rebuilt.
                mHeaderView.ReAttachHeader(mTemplateLayout);
            }
        }

        virtual protected void CreateTitleView()
        {
            if (mTitleView == null)
            {
                // The title type is fixed when the view is built; later pages with another
                // TitleType reuse this view until it is disposed.
                mTitleView = new TitleView(mTemplateLayout, (TitleView.TitleType)PageConfig.NeckInfo.TitleType);
                mTitleView.Create();
            }
        }

        virtual protected void CreateContainerView()
        {
            if (mContainerView == null)
            {
                // Only "StackUp1" pages get the stack-up container; a ContainerType not defined in
                // its enum, for example 99, falls back to SOLAR.
                if (PageConfig.PageType == "StackUp1")
                {
                    ContainerViewStackUp.ContainerTypeE containerType = ContainerViewStackUp.ContainerTypeE.SOLAR;
                    if (Enum.IsDefined(typeof(ContainerViewStackUp.ContainerTypeE), PageConfig.ContainerType))
                    {
                        containerType = (ContainerViewStackUp.ContainerTypeE)PageConfig.ContainerType;
                    }
                    mContainerView = new ContainerViewStackUp(mTemplateLayout, containerType);
                }
                else
                {
                    mContainerView = new ContainerView(mTemplateLayout);
                }
                mContainerView.Create();
            }
        }

        virtual protected void CreateButtonView()
        {
            if (mButtonView == null)
            {
                mButtonView = new ButtonView(mTemplateLayout, (ButtonView.ButtonTypeE)PageConfig.ButtonConfig?.ActionType);
                mButtonView.Create();
            }
        }

        /// <summary>
        /// Each Dispose helper nulls its field so the matching Create helper builds a fresh view
        /// next time.
        /// </summary>
        private void DisposeHeaderView()
        {
            if (mHeaderView != null)
            {
                mHeaderView.Dispose();
                mHeaderView = null;
            }
        }

        private void DisposeTitleView()
        {
            if (mTitleView != null)
            {
                mTitleView.Dispose();
                mTitleView = null;
            }
        }

        private void DisposeContainerView()
        {
            if (mContainerView != null)
            {
                mContainerView.Dispose();
                mContainerView = null;
            }
        }

        private void DisposeButtonView()
        {
            if (mButtonView != null)
            {
                mButtonView.Dispose();
                mButtonView = null;
            }
        }

        private void DisposeTemplateLayout()
        {
            if (mTemplateLayout != null)
            {
                mTemplateLayout.Dispose();
                mTemplateLayout = null;
            }
        }


        /// <summary>
        /// Only an index container reacts; for any other container the cast gives null and nothing
        /// happens.
        /// </summary>
        public void UpdateIndexPageFocus(int targetCol, int targetRow)
        {
            Logger.Info($"ContainerViewIndex null check {(mContainerView as ContainerViewIndex == null)}");
            (mContainerView as ContainerViewIndex)?.UpdatePagePos(targetCol, targetRow);
        }

        /// <summary>
        /// Only the text "mPracticedFlag" is recognised; any other value, including null, is only
        /// logged.
        /// </summary>
        public void SetPostAction(string item)
        {
            if (item == "mPracticedFlag")
            {
                mPracticedFlag = true;
            }
            else
            {
                Logger.Error("Unrecognized item " + item + ". Return.");
            }
        }

        /// <summary>
        /// An unknown condition returns true, so a key entry with Value "true" still matches in
        /// HandleCustomKeyKeyDown.
        /// </summary>
        public bool KeyConditionMapper(Window.KeyEventArgs e, string condition)
        {
            switch (condition)
            {
                // PracticedFlag from previous pages or null for non child pages
                case "IsPrevPracticed":
                    return mIsPrevPracticed;
                case "IsArkEvent":
                    return Utils.IsWheelEvent(e);
                case "IsWhiteRemoCon":
                    return Utils.IsWhiteRemoCon();
                default:
                    Logger.Error("Unrecognized condition " + condition + ". Return true.");
                    return true;
            }
        }
    }
}
