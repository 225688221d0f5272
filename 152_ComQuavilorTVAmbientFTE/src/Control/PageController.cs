/*
 * Runs a left-to-right sequence of full-screen pages over a shared background page, which draws
 * the pagination arrows. Pages move on remote keys, right mouse clicks, page events and slideshow
 * timeouts. The single Instance is used in order: Initialize builds the pages, subscribes OnEvent
 * to them and raises the window. Show then draws the background and preloads the first one or two
 * pages, RegisterKey grabs remote keys, and Destroy releases keys, subscriptions and created UI.
 * Every move keeps curPageIndex, the arrows and a one-page lookahead preload in step, and is
 * refused while any neighbouring page animation is still playing.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Com.Quavilor.TV.AmbientFTE.Common;
using Com.Quavilor.TV.AmbientFTE.Data;
using Com.Quavilor.TV.AmbientFTE.UIView.Pages;
using Tizen.NUI;
namespace Com.Quavilor.TV.AmbientFTE.Control
{
    /// <summary>
    /// All navigation state lives in instance fields; callers reach the shared object through
    /// Instance, though the public constructor does not stop other instances from being made.
    /// </summary>
    public class PageController
    {
        /// <summary>
        /// Created on the first read of Instance and kept afterwards.
        /// </summary>
        private static PageController pageControllerInstance = null;

        /// <summary>
        /// Interval handed to Tizen.NUI.Timer, which counts in milliseconds, so the toast stays up
        /// for three seconds.
        /// </summary>
        private const uint PopupToastTimeoutAmount = 3000;

        public static PageController Instance
        {
            get
            {
                if (pageControllerInstance == null)
                {
                    pageControllerInstance = new PageController();
                }
                return pageControllerInstance;
            }
        }

        /// <summary>
        /// One-shot guards: Initialize and Show each run once per instance, and RegisterKey does
        /// nothing while keys are held. Only UnregisterKey clears isKeyRegistered.
        /// </summary>
        private bool isInitialized;
        private bool isAlreadyShown;
        private bool isKeyRegistered;

        /// <summary>
        /// Lets RegisterKeyEvent detach OnWindowKeyEvent before attaching it, so repeated
        /// registration leaves a single subscription.
        /// </summary>
        private bool isKeyEventRegistered;

        private BackgroundPage backgroundPage;
        /// <summary>
        /// Pages in display order as returned by PagesFactory; curPageIndex indexes into this list
        /// and stays within 0..Count-1 because every move is guarded by IsFirstPage or IsLastPage.
        /// </summary>
        private List<FTEPageView> pages;

        private int curPageIndex;
        /// <summary>
        /// Set by a manual forward move so the next slideshow timeout is swallowed. For example,
        /// pressing Right on page 0 moves to page 1 and sets the lock; the next timeout only clears
        /// it, and the one after that advances to page 2.
        /// </summary>
        private bool pageMovementLock;

        public PageController()
        {
            isKeyEventRegistered = false;
            this.curPageIndex = 0;
            this.pageMovementLock = false;

            this.isInitialized = false;
            this.isAlreadyShown = false;
            this.isKeyRegistered = false;
        }

        /// <summary>
        /// Initialize must run first: backgroundPage and pages are null until CreatePages, and
        /// pages must hold at least one entry or pages[0] throws.
        /// </summary>
        public void Show()
        {
            if (isAlreadyShown)
            {
                FSLogger.Error("FTE is already drawn");
                return;
            }

            FSLogger.Info("Show(): DRAW PAGES");
            backgroundPage.CreateUI();
            // Page 0 is created visible and page 1 hidden, so the first forward move already has
            // its target built.
            PreloadNthPage(0);
            if (pages.Count > 1)
            {
                PreloadNthPage(1);
            }

            isAlreadyShown = true;
        }

        /// <summary>
        /// Keys go first so no input arrives while pages are torn down, then page handlers are
        /// detached before their UI is destroyed. The guard flags are not reset, so Initialize and
        /// Show return early if called again on this instance.
        /// </summary>
        public void Destroy()
        {
            FSLogger.Info("DESTROY");

            UnregisterKey();

            UnregisterOnEventToAllFTEPages();
            DestroyAllPages();
        }

        /// <summary>
        /// Builds and wires the pages but draws nothing; drawing waits for Show.
        /// </summary>
        public void Initialize()
        {
            if (isInitialized)
            {
                FSLogger.Error("FTE is already initialized.");
                return;
            }
            FSLogger.Error("Initialize Page Controller. Font color: " + DataManager.FontColor);

            CreatePages();
            RegisterOnEventToAllFTEPages();

            FSLogger.Info("Raise Window");
            Window.Instance.Raise();

            isInitialized = true;
        }

        /// <summary>
        /// Grabs the remote keys first, then attaches the window key and touch handlers that
        /// consume them.
        /// </summary>
        public void RegisterKey()
        {
            if (isKeyRegistered) return;
            FSLogger.Error("Register key");
            RegisterDefaultKey();
            RegisterKeyEvent();
            isKeyRegistered = true;
        }

        /// <summary>
        /// Runs without checking isKeyRegistered, so it can be called even if RegisterKey never
        /// ran; Destroy relies on that.
        /// </summary>
        public void UnregisterKey()
        {
            FSLogger.Error("Unregister key");
            UnregisterKeyEvent();
            UnregisterDefaultKey();
            isKeyRegistered = false;
        }

        private void RegisterKeyEvent()
        {
            if (isKeyEventRegistered)
            {
                Window.Instance.KeyEvent -= OnWindowKeyEvent;
            }
            Window.Instance.KeyEvent += OnWindowKeyEvent;
            isKeyEventRegistered = true;

            // Touch input is only listened to where DataManager reports mouse support;
            // UnregisterKeyEvent detaches under the same check.
            if (DataManager.IsMouseSupportable())
            {
                Window.Instance.TouchEvent += OnTouchEvent;
            }
        }

        private void UnregisterKeyEvent()
        {
            if (isKeyEventRegistered)
            {
                Window.Instance.KeyEvent -= OnWindowKeyEvent;
            }

            if (DataManager.IsMouseSupportable())
            {
                Window.Instance.TouchEvent -= OnTouchEvent;
            }
        }

        /// <summary>
        /// Both the pages and the background page report their events to OnEvent, which is why
        /// OnEvent can be triggered by widgets inside any page.
        /// </summary>
        private void RegisterOnEventToAllFTEPages()
        {
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].FTEEventHandler += OnEvent;
            }

            backgroundPage.FTEEventHandler += OnEvent;
        }

        private void UnregisterOnEventToAllFTEPages()
        {
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].FTEEventHandler -= OnEvent;
            }

            backgroundPage.FTEEventHandler -= OnEvent;
        }

        /// <summary>
        /// Which pages exist and in what order is decided by PagesFactory.PreparePages; the
        /// controller keeps only the background page and the ordered list it returns.
        /// </summary>
        private void CreatePages()
        {
            FSLogger.Error($"IsFrameMode : {DataManager.IsFrameMode}, IsSupportArtmodeOnly : {DataManager.IsSupportArtmodeOnly}, " +
                           $"IsNFTLaunch : {DataManager.IsNFTLaunch}, IsSupportLuxo : {DataManager.IsSupportLuxo}, IsAmbientSlideshowOnlySupport : {DataManager.IsAmbientSlideshowOnlySupport}");
            
            PagesFactory factory = new PagesFactory();
            TemplatePages dataSet = factory.PreparePages();
            backgroundPage = dataSet.BackgroundPage;
            pages = dataSet.FTEPages;
        }

        /// <summary>
        /// Only pages whose UI was built are destroyed; pages beyond the one-page lookahead that
        /// were never reached have no UI to tear down.
        /// </summary>
        private void DestroyAllPages()
        {
            FSLogger.Info("Destroy All Pages");
            if (backgroundPage.IsUICreated)
            {
                backgroundPage.Destroy();
            }

            for (int i = 0; i < pages.Count; i++)
            {
                if (pages[i].IsUICreated)
                {
                    pages[i].Destroy();
                }
            }
        }

        /// <summary>
        /// Builds a page's UI once and gives it its position and the page total for speech, for
        /// example (2, 5) for the third of five pages. Only index 0 is shown at creation. Going
        /// back and forward again asks for an already built page, which is logged and skipped.
        /// </summary>
        private void PreloadNthPage(int pageIndex)
        {
            if (pages[pageIndex].IsUICreated)
            {
                FSLogger.Error($"Page index {pageIndex}'s UI is already created");
                return;
            }

            FSLogger.Info("Preload Page: " + pageIndex);
            bool show = (pageIndex == 0) ? true : false;
            pages[pageIndex].CreateUI(show);
            pages[pageIndex].SetTTSString(pageIndex, pages.Count);
        }

        private bool IsFirstPage()
        {
            return (curPageIndex == 0);
        }

        private bool IsSecondPage()
        {
            return (curPageIndex == 1);
        }

        /// <summary>
        /// With four pages this is true at index 3; with one page it is true at index 0.
        /// </summary>
        private bool IsLastPage()
        {
            return (curPageIndex == pages.Count - 1);
        }

        /// <summary>
        /// True when the current page is at Count-2, for example index 2 of four pages; with a
        /// single page it is never true.
        /// </summary>
        private bool IsSecondLastPage()
        {
            return ((curPageIndex + 1) == (pages.Count - 1));
        }

        /// <summary>
        /// Only key-down is acted on. Left and Right are swapped when the UI direction is RTL, so
        /// "Left" means next page there.
        /// </summary>
        private void OnWindowKeyEvent(object source, global::Tizen.NUI.Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Error("Pressed Key Code: " + e.Key.KeyCode);

                if ((SystemProperty.Instance.UIDirection == UIDirection.LTR && e.Key.KeyPressedName == "Left") ||
                    (SystemProperty.Instance.UIDirection == UIDirection.RTL && e.Key.KeyPressedName == "Right"))
                {
                    if (!IsFirstPage() && IsPageMovementAnimationPlaying() == false)
                    {
                        SetPrePagePagination();
                        MoveToPrevPage();
                    }
                }
                else if ((SystemProperty.Instance.UIDirection == UIDirection.LTR && e.Key.KeyPressedName == "Right") ||
                    (SystemProperty.Instance.UIDirection == UIDirection.RTL && e.Key.KeyPressedName == "Left"))
                {
                    // A forward move needs a next page, that page's resources fully loaded, and no
                    // page animation running. It also sets pageMovementLock so the coming
                    // slideshow timeout does not advance a second time.
                    if (!IsLastPage() && pages[curPageIndex + 1].IsAllResourcesLoaded() && IsPageMovementAnimationPlaying() == false)
                    {
                        pageMovementLock = true;
                        SetNextPagePagination();
                        MoveToNextPage();
                    }
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    // Back leaves the sequence from the first page and otherwise steps back one
                    // page, in both cases only when no page is animating.
                    if (IsPageMovementAnimationPlaying() == false)
                    {
                        if (IsFirstPage())
                        {
                            HideAndRegisterExitTimer();
                        }
                        else
                        {
                            SetPrePagePagination();
                            MoveToPrevPage();
                        }
                    }
                }
                else if (e.Key.KeyPressedName == "XF86Ambient")
                {
                    // The Ambient key leaves only when the launch type is the about type; in every
                    // other launch it is ignored.
                    if (DataManager.LaunchType == DataManager.ELaunchType.E_LAUNCH_TYPE_ABOUT)
                    {
                        HideAndRegisterExitTimer();
                    }
                }
                else if (e.Key.KeyPressedName == "XF86AndroidMenu")
                {
                    // Any toast already on screen is torn down with its timer first, so only one
                    // toast and one pending timeout exist at a time.
                    if (toastRootLayout != null)
                    {
                        FSLogger.Error("Toast has already popped up. Destroy the current toast");
                        DestroyPopupToast();
                    }
                    CreatePopupToast(AmbientFTETextResources.Resources.TV_SID_AMBIENT_NOT_AVAILABLE);
                    ShowPopupToast();
                }
                else if (e.Key.KeyPressedName == "XF86Home")
                {
                    // Home starts the other app without hiding or leaving these pages.
                    LaunchCSFSWithDefaultFocus();
                }
                else if (e.Key.KeyPressedName == "XF86Exit")
                {
                    HideAndRegisterExitTimer();
                }
            }
        }

        private void OnTouchEvent(object sender, Window.TouchEventArgs e)
        {
            FSLogger.Error($"TouchEvent : {e.Touch.GetMouseButton(0)} , state : {e.Touch.GetState(0)}");

            // A secondary-button press steps back one page like Back does, but on the first page
            // it does nothing instead of leaving.
            if (e.Touch.GetMouseButton(0) == MouseButton.Secondary && e.Touch.GetState(0) == PointStateType.Down)
            {
                if (!IsPageMovementAnimationPlaying() && !IsFirstPage()) 
                {
                    SetPrePagePagination();
                    MoveToPrevPage();
                }
            }
        }

        /// <summary>
        /// A non-null toastRootLayout is what the XF86AndroidMenu branch treats as a toast still on
        /// screen.
        /// </summary>
        private RootLayout toastRootLayout;
        private PopupToast popupToast;
        private Tizen.NUI.Timer popupToastTimer;

        private void CreatePopupToast(string description)
        {
            // The root layout sits on the window's default layer, fills it and centres its
            // content, so the toast appears in the middle of the screen.
            toastRootLayout = new RootLayout(Tizen.NUI.Window.Instance.GetDefaultLayer(), LayoutTypes.LinearLayout) { Name = "toastRootLayout" };
            toastRootLayout.LayoutParam.Align = Aligns.ContentsAlignCenter;
            toastRootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            toastRootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            popupToast = new PopupToast("P_PopupToast_03") { Name = "Popup Toast" };
            popupToast.MessageText = description;
            toastRootLayout.Add(popupToast);
            toastRootLayout.UpdateLayout();
        }

        /// <summary>
        /// CreatePopupToast must run first, since popupToast is shown here and a new timer removes
        /// the toast after PopupToastTimeoutAmount.
        /// </summary>
        private void ShowPopupToast()
        {
            popupToast.Show();
            popupToastTimer = new Tizen.NUI.Timer(PopupToastTimeoutAmount);
            popupToastTimer.Tick += OnPopupToastTimeout;
            popupToastTimer.Start();
        }

        /// <summary>
        /// Returning false stops the NUI timer after this single tick.
        /// </summary>
        private bool OnPopupToastTimeout(object source, Timer.TickEventArgs e)
        {
            DestroyPopupToast();
            return false;
        }

        /// <summary>
        /// Views are disposed before the timer is stopped and unhooked. The timer part is skipped
        /// when no timer exists, so this also works when it is called before ShowPopupToast ran.
        /// </summary>
        private void DestroyPopupToast()
        {
            AmbientFTEUtil.DisposeAndErase(ref popupToast);
            AmbientFTEUtil.DisposeAndErase(ref toastRootLayout);

            if (popupToastTimer != null)
            {
                popupToastTimer.Stop();
                popupToastTimer.Tick -= OnPopupToastTimeout;
                popupToastTimer.Dispose();
                popupToastTimer = null;
            }
        }

        // when a page try to move other page with pressing a key from controller or touch event
        private void OnEvent(object sender, FTEEventArgs e)
        {
            FSLogger.Info($"OnEvent : {e.EventType}");

            // ButtonPressed leaves like the Exit key. LeftPressed and RightPressed repeat the key
            // handler's guards, including setting the lock on a forward move. SlideshowTimeout
            // goes through OnTimeout so the lock is honoured.
            switch (e.EventType)
            {
                case FTEEventTypes.ButtonPressed:
                    {
                        HideAndRegisterExitTimer();
                    }
                    break;
                case FTEEventTypes.SlideshowTimeout:
                    {
                        OnTimeout();
                    }
                    break;
                case FTEEventTypes.LeftPressed:
                    {
                        if (!IsFirstPage() && IsPageMovementAnimationPlaying() == false)
                        {
                            SetPrePagePagination();
                            MoveToPrevPage();
                        }
                    }
                    break;
                case FTEEventTypes.RightPressed:
                    {
                        if (!IsLastPage() && pages[curPageIndex + 1].IsAllResourcesLoaded() && IsPageMovementAnimationPlaying() == false)
                        {
                            pageMovementLock = true;
                            SetNextPagePagination();
                            MoveToNextPage();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Callers must have checked that a next page exists and is loaded. For example, with four
        /// pages at index 0, page 0 slides out to the left, page 1 is shown and slides in, page 2
        /// is preloaded and the pagination moves to step 1.
        /// </summary>
        private void MoveToNextPage()
        {
            FSLogger.Info("MOVE TO NEXT PAGE");

            // It means slideShow timer count is over. Need to recreate slideshow animation if it's slideshow page
            pages[curPageIndex].RecreateSlideshowAnimationIfNeeded();
            
            // CurPageIndex increament
            pages[curPageIndex++].DisappearToLeft();

            // Next page reveal from right
            pages[curPageIndex].Show();
            // Show comes before focus and the entry animation because the target page may have
            // been created hidden by PreloadNthPage.
            pages[curPageIndex].SetInitialFocus();
            pages[curPageIndex].RecreateSlideshowAnimationIfNeeded();
            pages[curPageIndex].AppearFromRight();
            // Keeps one page of lookahead, so the next forward move finds its page already built;
            // nothing is preloaded once the last page is reached.
            if (!IsLastPage())
            {
                PreloadNthPage(curPageIndex + 1);
            }

            backgroundPage.SetPaginationStep(curPageIndex);
            
            // Stops any speech still reading the page that was left.
            TtsControl.Instance.Stop();
        }

        /// <summary>
        /// Callers must have checked that the current page is not the first. No Show call is
        /// needed: every earlier page became visible on the way forward, and page 0 was created
        /// visible. No preload is needed either, since pages behind were built already.
        /// </summary>
        private void MoveToPrevPage()
        {
            FSLogger.Info("MOVE TO PREV PAGE");

            // It means slideShow timer count is over. Need to recreate slideshow animation if it's slideshow page
            pages[curPageIndex].RecreateSlideshowAnimationIfNeeded();

            // CurPageIndex decreament
            pages[curPageIndex--].DisappearToRight();

            // Prev page reveal from left
            pages[curPageIndex].SetInitialFocus();
            pages[curPageIndex].RecreateSlideshowAnimationIfNeeded();
            pages[curPageIndex].AppearFromLeft();
            backgroundPage.SetPaginationStep(curPageIndex);

            // Stop TTS info
            TtsControl.Instance.Stop();
        }

        /// <summary>
        /// Fired once per hide, zero-delay timer through which exit or relaunch is deferred.
        /// </summary>
        private Timer exitTimer;
        private void HideAndRegisterExitTimer()
        {
            // Hides the background and current page at once. The zero-interval timer then runs the
            // exit or launch on a later main-loop turn rather than inside the key or event
            // handler.
            backgroundPage.Hide();
            pages[curPageIndex].Hide();

            exitTimer = new Tizen.NUI.Timer(0);
            exitTimer.Tick += OnExitTimer;
            exitTimer.Start();
        }

        private bool OnExitTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Info("OnExitTimer");
            // On a first launch the other app is started instead of exiting this one; otherwise
            // the application exits. Returning false keeps the timer from firing again.
            if (DataManager.IsFirstLaunch)
            {
                LaunchCSFSWithDefaultFocus();
            }
            else
            {
                Tizen.Applications.Application.Current.Exit();
            }

            return false;
        }

        /// <summary>
        /// With the lock clear, a timeout advances one page under the same checks as Right but
        /// without setting the lock. The lock is always cleared at the end, so exactly one timeout
        /// is swallowed after a manual forward move.
        /// </summary>
        private void OnTimeout()
        {
            FSLogger.Error("ONTIMEOUT! pageMovementLock: " + pageMovementLock);
            if (!pageMovementLock)
            {
                if (!IsLastPage() && pages[curPageIndex + 1].IsAllResourcesLoaded() && IsPageMovementAnimationPlaying() == false)
                {
                    SetNextPagePagination();
                    MoveToNextPage();
                }
            }

            pageMovementLock = false;
        }

        /// <summary>
        /// Looks at the previous, current and next pages, skipping neighbours that do not exist on
        /// the first or last page, since a move animates both the page leaving and the page
        /// arriving.
        /// </summary>
        private bool IsPageMovementAnimationPlaying()
        {
            // Check animation blocking while a page is moving
            if (!IsFirstPage() && IsNthPageMovementAnimationPlaying(curPageIndex - 1))
            {
                FSLogger.Info("Return Value: true - PREVIOUS PAGE ANIMATION PLAYING");
                return true;
            }

            if (IsNthPageMovementAnimationPlaying(curPageIndex) == true)
            {
                FSLogger.Info("Return Value: true - CURRENT PAGE ANIMATION PLAYING");
                return true;
            }

            if (!IsLastPage() && IsNthPageMovementAnimationPlaying(curPageIndex + 1) == true)
            {
                FSLogger.Info("Return Value: true - NEXT PAGE ANIMATION PLAYING");
                return true;
            }

            FSLogger.Info("Return Value: false");
            return false;
        }

        private bool IsNthPageMovementAnimationPlaying(int pageIndex)
        {
            return pages[pageIndex].IsPageMovementAnimationPlaying();
        }

        /// <summary>
        /// Keys the handlers act on, grabbed top-exclusive so this window receives them.
        /// XF86Ambient and XF86AndroidMenu, which OnWindowKeyEvent also handles, are grabbed
        /// through unusedDefaultKeys instead.
        /// </summary>
        private readonly List<KeyValuePair<string, TVKeyGrabModes>> defaultKeys = new List<KeyValuePair<string, TVKeyGrabModes>>()
        {
            new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Exit", TVKeyGrabModes.KeyTopExclusive)
        };

        /// <summary>
        /// Grabbed with the same mode so these keys reach this window; most of them, such as the
        /// colour and digit keys, have no branch in OnWindowKeyEvent and are dropped there.
        /// </summary>
        private readonly List<KeyValuePair<string, TVKeyGrabModes>> unusedDefaultKeys = new List<KeyValuePair<string, TVKeyGrabModes>>()
        {
            new KeyValuePair<string, TVKeyGrabModes>("XF86Red", TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Green",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Yellow",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Blue",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86PlayBack",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86More",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86RaiseChannel",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86LowerChannel",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86PreviousChannel",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86SysMenu",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86ChannelList",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Info",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86ChannelGuide",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("0",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("1",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("2",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("3",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("4",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("5",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("6",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("7",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("8",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("9",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("minus",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86TTXMIX",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Display",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Search",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86SimpleMenu",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86PIP",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86MTS",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86SRSSXT",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86UsbHub",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86AudioRewind",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86AudioPause" ,   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86AudioNext",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86AudioRecord" ,   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86AudioPlay" ,   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86AudioStop" ,   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86PictureSize" ,   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86PictureMode" ,   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86SoundMode" ,   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86EManual" ,   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86BTHotkey",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86BTColorMecha",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86AudioMedia" ,   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86KeyAmbientLong", TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Ambient",   TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.KeyTopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86AndroidMenu", TVKeyGrabModes.KeyTopExclusive)
        };

        /// <summary>
        /// One try covers both grabs: if the defaultKeys grab throws, unusedDefaultKeys is not
        /// grabbed and the exception is only logged, while RegisterKey still marks keys as
        /// registered.
        /// </summary>
        private void RegisterDefaultKey()
        {
            try
            {
                TVWindow.GrabKeyList(Window.Instance, defaultKeys);
                RegisterUnusedDefaultKey();
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Unlike the grab side, the defaultKeys UnGrabKeyList call has no try, so an exception
        /// from it reaches UnregisterKey's caller before isKeyRegistered is cleared.
        /// </summary>
        private void UnregisterDefaultKey()
        {
            TVWindow.UnGrabKeyList(Window.Instance, defaultKeys);
            UnregisterUnusedDefaultKey();
        }

        private void RegisterUnusedDefaultKey()
        {
            try
            {
                TVWindow.GrabKeyList(Window.Instance, unusedDefaultKeys);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        private void UnregisterUnusedDefaultKey()
        {
            try
            {
                TVWindow.UnGrabKeyList(Window.Instance, unusedDefaultKeys);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        virtual public void NotifyVconfKeyChanged(string key, int value)
        {
            // Reacts only to the accessibility TTS setting. The pages check allows calls before
            // Initialize, and only pages whose UI exists receive the new value.
            if (key == "db/setting/accessibility/tts" && pages != null)
            {
                for (int i = 0; i < pages.Count; i++)
                {
                    if (pages[i]?.IsUICreated == true)
                    {
                        pages[i].TTSChanged(value);
                    }
                }
            }
        }

        private void LaunchCSFSWithDefaultFocus()
        {
            // Nothing is launched when the app ID is null or empty; otherwise the ID is trimmed
            // before use, and a failed launch request is only logged.
            if (string.IsNullOrEmpty(AmbientFTEUtil.CSFSAppID) == true)
            {
                FSLogger.Error("Invalid CSFS AppID !!!");
                return;
            }

            FSLogger.Error("Launch CSFS");
            AppControl ac = new AppControl()
            {
                ApplicationId = AmbientFTEUtil.CSFSAppID.Trim(),
                Operation = AppControlOperations.Default
            };
            ac.ExtraData.Add("switch_page", "d/art.category");

            try
            {
                AppControl.SendLaunchRequest(ac);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Called before MoveToPrevPage changes the index, so it looks at the page being left.
        /// Leaving index 1 for index 0 hides the left arrow, and leaving the last page shows the
        /// right arrow again.
        /// </summary>
        private void SetPrePagePagination()
        {
            if (IsSecondPage() == true)
            {
                backgroundPage.HidePaginationLeft();
            }
            if (IsLastPage() == true)
            {
                backgroundPage.ShowPaginationRight();
            }
        }

        /// <summary>
        /// Called before the index increments. Leaving index 0 shows the left arrow, and leaving
        /// index Count-2 hides the right arrow. With two pages both happen on the single forward
        /// move.
        /// </summary>
        private void SetNextPagePagination()
        {
            if (IsFirstPage() == true)
            {
                backgroundPage.ShowPaginationLeft();
            }
            if (IsSecondLastPage() == true)
            {
                backgroundPage.HidePaginationRight();
            }
        }
    }
}
