/*
 * Serves as the base for first-time-experience pages. It builds a focusable root layout, four
 * page-movement animations over a pair of layouts, and a slideshow animation that fades pictures
 * in while a progress bar shrinks. Image load events either count finished loads or restart a
 * zero-interval timer, whose tick shows the page and starts the slideshow and speech. A finished
 * appear animation also starts both. When the slideshow ends, it raises SlideshowTimeout, unless
 * speech is still playing, in which case it waits for the utterance to complete. Destroy unhooks
 * the timer and speech handlers and disposes animations and layouts.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using static Com.Quavilor.TV.AmbientFTE.Common.AmbientFTEUtil;
using Com.Quavilor.TV.AmbientFTE.Control;
using Com.Quavilor.TV.AmbientFTE.Common;
using Tizen.Uix.Tts;


namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    /// <summary>
    /// Derived pages must fill pictureImageBoxes and the nested layouts before
    /// CreateSlideshowAnimation, CreateAnimations or IsAllResourcesLoaded run, because those read
    /// them without null checks.
    /// </summary>
    abstract class FTEPageView
    {
        // Properties
        public bool IsUICreated { get; private set; }
        /// <summary>
        /// Set only by CreateUI from its argument, so derived pages can tell whether the start
        /// timer was requested.
        /// </summary>
        protected bool IsNeedSlideshowStartTimer {get; private set;}

        // Fields
        public EventHandler<FTEEventArgs> FTEEventHandler;

        /// <summary>
        /// Root of the page tree; Show and Hide only change its opacity and SetInitialFocus puts
        /// focus on it.
        /// </summary>
        protected RootLayout layout2;
        protected Layout layout2_1;
        protected Layout layout2_1_1;
        /// <summary>
        /// This layout and the one below form the default pair moved by every page-movement
        /// animation.
        /// </summary>
        protected Layout layout2_1_1_1;
        protected Layout layout2_1_1_2;

        protected FluxAnimation appearFromRightAnimation;
        protected FluxAnimation disappearToLeftAnimation;
        protected FluxAnimation appearFromLeftAnimation;
        protected FluxAnimation disappearToRightAnimation;
        /// <summary>
        /// Null until a derived page builds it; every user of it checks for null first.
        /// </summary>
        protected FluxAnimation slideShowAnimation;


        /// <summary>
        /// Base delay in milliseconds before the first fade; CreateSlideshowAnimation triples it
        /// when TTS is on.
        /// </summary>
        protected const int SlideshowStartTime = 1200;
        protected TextBox titleTextBox;
        protected ImageBox[] pictureImageBoxes;
        /// <summary>
        /// Created with a zero interval and restarted on each resource load, so its single tick
        /// follows the latest load.
        /// </summary>
        protected Tizen.NUI.Timer showPageAndStartSlideshowTimer;
        /// <summary>
        /// Counts only loads that reached Finished; IsAllResourcesLoaded compares it with the
        /// number of pictures.
        /// </summary>
        protected int resourceLoadedCount;
        /// <summary>
        /// Set when TTS changes during a playing slideshow, so the rebuild waits for
        /// RecreateSlideshowAnimationIfNeeded.
        /// </summary>
        protected bool isNeedToRecreateSlideshowAnimation;
        /// <summary>
        /// Text spoken after an appear animation or the timer tick; it stays empty until a derived
        /// page sets it.
        /// </summary>
        protected string ttsString;

        // Constructor
        public FTEPageView()
        {
            IsUICreated = false;
            resourceLoadedCount = 0;
            isNeedToRecreateSlideshowAnimation = false;
            ttsString = "";

            showPageAndStartSlideshowTimer = new Tizen.NUI.Timer(0);
            // Hooked once here and unhooked in Destroy before the timer is disposed.
            showPageAndStartSlideshowTimer.Tick += OnShowPageAndStartSlideshowTimer;
        }

        // Public methods
        public void Show()
        {
            Tizen.TV.Service.CoBA.Common.FSLogger.Info("PAGE SHOW");
            layout2.Opacity = 1.0f;
        }

        public virtual void SetInitialFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(layout2);
        }
        
        public void Hide()
        {
            layout2.Opacity = 0.0f;
        }

        public virtual void Destroy()
        {
            // The timer is nulled after disposal so that OnResourceLoadedAddTimer skips it if a
            // load event arrives later.
            showPageAndStartSlideshowTimer.Tick -= OnShowPageAndStartSlideshowTimer;
            showPageAndStartSlideshowTimer.Dispose();
            showPageAndStartSlideshowTimer = null;

            // Drops a wait added by OnSlideShowAnimationFinished, so a destroyed page cannot raise
            // a timeout.
            TtsControl.Instance.UtteranceCompletedHandler -= OnUtteranceCompleted;

            DisposeAnimation(ref appearFromRightAnimation);
            DisposeAnimation(ref disappearToLeftAnimation);
            DisposeAnimation(ref appearFromLeftAnimation);
            DisposeAnimation(ref disappearToRightAnimation);
            DisposeAnimation(ref slideShowAnimation);

            // Innermost layouts are disposed first and the root last.
            DisposeAndErase(ref layout2_1_1_1);
            DisposeAndErase(ref layout2_1_1_2);
            DisposeAndErase(ref layout2_1_1);
            DisposeAndErase(ref layout2_1);
            DisposeAndErase(ref layout2);

            IsUICreated = false;
            FSLogger.Info("Destroy FTE page");
        }

        public virtual void CreateUI(bool isNeedSlideshowStartTimer = false)
        {
            FSLogger.Info("CreateUI()");
            IsUICreated = true;
            // Placed on the window's default layer. A second CreateUI call without Destroy
            // replaces the field without disposing the old root.
            layout2 = new RootLayout(Tizen.NUI.Window.Instance.GetDefaultLayer());
            layout2.Name = "FTEPageRootLayout";
            layout2.Focusable = true;
            layout2.LayoutParam.ItemGap = 0;
            layout2.LayoutParam.Priority = 1;
            layout2.LayoutParam.Padding.Top = 34;
            IsNeedSlideshowStartTimer = isNeedSlideshowStartTimer;
        }

        protected virtual (Layout, Layout) GetLayoutsForAnimation()
        {
            return (layout2_1_1_1, layout2_1_1_2);
        }

        protected virtual void CreateAnimations()
        {
            FSLogger.Info("CREATE ANIMATIONS");
            // The local named layout2 shadows the root field for the rest of this method.
            var layoutsForAnimation = GetLayoutsForAnimation();
            Layout layout1 = layoutsForAnimation.Item1;
            Layout layout2 = layoutsForAnimation.Item2;

            // Page Appear From Right
            const int APPEAR_FROM_RIGHT_ANIMATION_DURATION = 813;
            // The first layout moves over 250 to 750 ms and the second over 283 to 783 ms, so 813
            // ms covers both with 30 ms to spare.
            appearFromRightAnimation = new FluxAnimation(APPEAR_FROM_RIGHT_ANIMATION_DURATION);
            appearFromRightAnimation.DefaultAlphaFunction = ElementAttributes.Animation.BASIC;
            // reset before play
            appearFromRightAnimation.AnimateBy(layout1, Layout.AnimationPropertyUnitPositionX, 3);
            appearFromRightAnimation.AnimateTo(layout1, Layout.AnimationPropertyOpacity, 0);
            // action
            appearFromRightAnimation.AnimateTo(layout1, Layout.AnimationPropertyOpacity, 1, 250, 250 + 500);
            appearFromRightAnimation.AnimateBy(layout1, Layout.AnimationPropertyUnitPositionX, -3, 250, 250 + 500);
            // reset before play
            appearFromRightAnimation.AnimateBy(layout2, Layout.AnimationPropertyUnitPositionX, 3);
            appearFromRightAnimation.AnimateTo(layout2, Layout.AnimationPropertyOpacity, 0);
            // action
            appearFromRightAnimation.AnimateTo(layout2, Layout.AnimationPropertyOpacity, 1, 283, 283 + 500);
            appearFromRightAnimation.AnimateBy(layout2, Layout.AnimationPropertyUnitPositionX, -3, 283, 283 + 500);
            appearFromRightAnimation.Finished += OnAppearFromRightAnimationFinished;

            // Page Disappear To Left
            const int DISAPPEAR_TO_LEFT_ANIMATION_DURATION = 533;
            // Each layout fades and moves 3 units left over 500 ms, then snaps back 3 units at the
            // end, so it is invisible at its original place. The second layout starts 33 ms later,
            // giving 533 ms in total.
            disappearToLeftAnimation = new FluxAnimation(DISAPPEAR_TO_LEFT_ANIMATION_DURATION);
            disappearToLeftAnimation.DefaultAlphaFunction = ElementAttributes.Animation.BASIC;
            disappearToLeftAnimation.AnimateTo(layout1, Layout.AnimationPropertyOpacity, 0, 0, 500);
            disappearToLeftAnimation.AnimateBy(layout1, Layout.AnimationPropertyUnitPositionX, -3, 0, 500);
            disappearToLeftAnimation.AnimateBy(layout1, Layout.AnimationPropertyUnitPositionX, 3, 500, 500);
            disappearToLeftAnimation.AnimateTo(layout2, Layout.AnimationPropertyOpacity, 0, 33, 33+ 500);
            disappearToLeftAnimation.AnimateBy(layout2, Layout.AnimationPropertyUnitPositionX, -3, 33, 33 + 500);
            disappearToLeftAnimation.AnimateBy(layout2, Layout.AnimationPropertyUnitPositionX, 3, 33 + 500, 33 + 500);
            disappearToLeftAnimation.Finished += OnDisappearAnimationFinished;

            // Page Appear From Left            
            const int APPEAR_FROM_LEFT_ANIMATION_DURATION = 813;
            appearFromLeftAnimation = new FluxAnimation(APPEAR_FROM_LEFT_ANIMATION_DURATION);
            appearFromLeftAnimation.DefaultAlphaFunction = ElementAttributes.Animation.BASIC;
            // reset before play
            appearFromLeftAnimation.AnimateBy(layout1, Layout.AnimationPropertyUnitPositionX, -3);
            appearFromLeftAnimation.AnimateTo(layout1, Layout.AnimationPropertyOpacity, 0);
            // action
            appearFromLeftAnimation.AnimateTo(layout1, Layout.AnimationPropertyOpacity, 1, 250, 250 + 500);
            appearFromLeftAnimation.AnimateBy(layout1, Layout.AnimationPropertyUnitPositionX, 3, 250, 250 + 500);
            // reset before play
            appearFromLeftAnimation.AnimateBy(layout2, Layout.AnimationPropertyUnitPositionX, -3);
            appearFromLeftAnimation.AnimateTo(layout2, Layout.AnimationPropertyOpacity, 0);
            // action
            appearFromLeftAnimation.AnimateTo(layout2, Layout.AnimationPropertyOpacity, 1, 283, 283 + 500);
            appearFromLeftAnimation.AnimateBy(layout2, Layout.AnimationPropertyUnitPositionX, 3, 283, 283 + 500);
            appearFromLeftAnimation.Finished += OnAppearFromLeftAnimationFinished;

            // Page Disappear To Right
            const int DISAPPEAR_TO_RIGHT_ANIMATION_DURATION = 33 + 500 + 20;
            disappearToRightAnimation = new FluxAnimation(DISAPPEAR_TO_RIGHT_ANIMATION_DURATION);
            disappearToRightAnimation.DefaultAlphaFunction = ElementAttributes.Animation.BASIC;
            disappearToRightAnimation.AnimateTo(layout1, Layout.AnimationPropertyOpacity, 0, 0, 500);
            disappearToRightAnimation.AnimateBy(layout1, Layout.AnimationPropertyUnitPositionX, 3, 0, 500);
            disappearToRightAnimation.AnimateBy(layout1, Layout.AnimationPropertyUnitPositionX, -3, 500, 500);
            disappearToRightAnimation.AnimateTo(layout2, Layout.AnimationPropertyOpacity, 0, 33, 33 + 500);
            disappearToRightAnimation.AnimateBy(layout2, Layout.AnimationPropertyUnitPositionX, 3, 33, 33 + 500);
            disappearToRightAnimation.AnimateBy(layout2, Layout.AnimationPropertyUnitPositionX, -3, 33 + 500, 33 + 500);
            disappearToRightAnimation.Finished += OnDisappearAnimationFinished;
        }        

        /// <summary>
        /// Removing the handler first clears any utterance wait left from an earlier slideshow, so
        /// it cannot raise a second timeout.
        /// </summary>
        protected void OnAppearFromRightAnimationFinished(object sender, EventArgs e)
        {
            slideShowAnimation?.Play();
            TtsControl.Instance.UtteranceCompletedHandler -= OnUtteranceCompleted;
            TtsControl.Instance.Play(ttsString);
           
        }

        protected void OnAppearFromLeftAnimationFinished(object sender, EventArgs e)
        {
            slideShowAnimation?.Play();
            TtsControl.Instance.UtteranceCompletedHandler -= OnUtteranceCompleted;
            TtsControl.Instance.Play(ttsString);
        }

       
        /// <summary>
        /// Leaving the page stops a slideshow that is still running; a page with no slideshow only
        /// logs.
        /// </summary>
        protected virtual void OnDisappearAnimationFinished(object sender, EventArgs e)
        {
            if (slideShowAnimation == null)
            {
                FSLogger.Info("SLIDESHOW ANIMATION DOES NOT EXIST");
                return;
            }

            if (slideShowAnimation.State == Animation.States.Playing)
            {
                slideShowAnimation.Stop();
            }
        }

        /// <summary>
        /// Each of these movement methods needs CreateAnimations to have run; otherwise the
        /// animation field is null.
        /// </summary>
        public void AppearFromRight()
        {
            FSLogger.Error("APPEAR FROM RIGHT");
            appearFromRightAnimation.Play();
        }

        public void DisappearToLeft()
        {
            FSLogger.Error("DISAPPEAR TO LEFT");
            disappearToLeftAnimation.Play();
        }

        public void AppearFromLeft()
        {
            FSLogger.Error("APPEAR FROM LEFT");
            appearFromLeftAnimation.Play();
        }

        public void DisappearToRight()
        {
            FSLogger.Error("DISAPPEAR TO RIGHT");
            disappearToRightAnimation.Play();
        }

        protected virtual void CreateSlideshowAnimation(ImageBox progressBarBackground)
        {
            AlphaFunction SLIDE_SHOW_ANIMATION_ALPHA_FUNCTION = ElementAttributes.Animation.AIRY;

            int multipleNumber = 1;
            // With TTS on, the delay and fade duration are tripled to leave time for speech.
            if (VconfInfo.Instance.IsTTS())
            {
                multipleNumber = 3;
            }

            int SLIDE_SHOW_ANIMATION_START_DELAY = SlideshowStartTime * multipleNumber;
            int SLIDE_SHOW_ANIMATION_DURATION = 1500 * multipleNumber;

            int numberOfPictures = pictureImageBoxes.Length;
            // Pages with fewer than three pictures get one extra loop and 1500 ms more hold per
            // loop, so the page still lasts long enough.
            int numberOfLoop = numberOfPictures < 3 ? numberOfPictures + 1 : numberOfPictures;
            int loopTime = numberOfPictures < 3 ? SLIDE_SHOW_ANIMATION_START_DELAY + 1500 : SLIDE_SHOW_ANIMATION_START_DELAY;

            
            // Example without TTS: 3 pictures give 1200 + (1500 + 1200) * 2 = 6600 ms; 2 pictures
            // give 1200 + (1500 + 2700) * 2 = 9600 ms; 1 picture gives 5400 ms; 0 pictures give
            // 1200 ms. With TTS and 3 pictures: 3600 + (4500 + 3600) * 2 = 19800 ms.
            int TOTAL_TIME = SLIDE_SHOW_ANIMATION_START_DELAY + (SLIDE_SHOW_ANIMATION_DURATION + loopTime) * (numberOfLoop - 1);
            
            
            FSLogger.Error("TOTAL_TIME: " + TOTAL_TIME);

            slideShowAnimation = new FluxAnimation(TOTAL_TIME);
            // Picture 0 is never faded, and each later picture fades to full opacity in turn. With
            // 3 pictures and no TTS, picture 1 fades over 1200 to 2700 ms and picture 2 over 3900
            // to 5400 ms, then the animation holds until 6600 ms.
            for (int idx = 1; idx < numberOfPictures; ++idx)
            {
                slideShowAnimation.AnimateTo(pictureImageBoxes[idx], ImageBox.AnimationPropertyOpacity, 1, SLIDE_SHOW_ANIMATION_START_DELAY, SLIDE_SHOW_ANIMATION_START_DELAY + SLIDE_SHOW_ANIMATION_DURATION, SLIDE_SHOW_ANIMATION_ALPHA_FUNCTION);

                SLIDE_SHOW_ANIMATION_START_DELAY += SLIDE_SHOW_ANIMATION_DURATION + loopTime;
            }

            // time has to be 100% of animation, and the time required is about 5 sec normally. check it anytime.
            if (progressBarBackground != null)
            {
                // The progress bar's X scale shrinks to 0 over the whole slideshow, so it empties
                // exactly when Finished fires.
                slideShowAnimation.AnimateTo(progressBarBackground, ImageBox.AnimationPropertyScale, new Vector3(0, 1, 1), 0, TOTAL_TIME);
            }
            slideShowAnimation.Finished += OnSlideShowAnimationFinished;
        }

        /// <summary>
        /// The timeout is delayed only when TTS is enabled and the speaker is currently playing;
        /// otherwise it is raised right away.
        /// </summary>
        public virtual void OnSlideShowAnimationFinished(object sender, EventArgs e)
        {
			// if TTS play is not completed yet, animation is not need to finished.
            if ((VconfInfo.Instance.IsTTS()) && 
                (TtsControl.Instance.GetCurrentState() == State.Playing))
            {
                FSLogger.Error("TTS play is not completed. Need to wait Utterance Compelete!");
                // OnUtteranceCompleted will raise the timeout once speech ends.
                TtsControl.Instance.UtteranceCompletedHandler += OnUtteranceCompleted;
                return;
            }

            FSLogger.Error("TIMEOUT INVOKED!!");
            FTEEventHandler?.Invoke(this, new FTEEventArgs() { EventType = FTEEventTypes.SlideshowTimeout });
        }

        /// <summary>
        /// It unsubscribes itself so it runs at most once per wait. It raises the timeout only if
        /// the slideshow is in the Stopped state; a disposed (null) slideshow raises nothing.
        /// </summary>
        private void OnUtteranceCompleted(object sender, EventArgs e)
        {
            TtsControl.Instance.UtteranceCompletedHandler -= OnUtteranceCompleted;
            FSLogger.Error($"OnUtteranceCompleted, slideShowAnimation state : {this.slideShowAnimation?.State}");
            // when in fte pages, slideshowtimer is already over
            if (this.slideShowAnimation?.State == Animation.States.Stopped)
            {                
                this.FTEEventHandler?.Invoke(this, new FTEEventArgs() { EventType = FTEEventTypes.SlideshowTimeout });
            }
        }

        /// <summary>
        /// A playing slideshow is not rebuilt mid-run, because its timings would change under it;
        /// the rebuild is deferred through the flag instead.
        /// </summary>
        public virtual void TTSChanged(int value)
        {
            FSLogger.Info("TTS Changed.");
            // if slideshow animation is currently being played, need to change time set.
            if (this.slideShowAnimation?.State == Animation.States.Playing)
            {
                FSLogger.Error("Slide show animation is playing now. need to recreate slide show animation");
                // next time to re-make time       
                isNeedToRecreateSlideshowAnimation = true;
            }
            else
            {
                RecreateSlideshowAnimation();
            }
        }

        /// <summary>
        /// The base version only disposes the slideshow and clears the flag; building a new one
        /// with the new TTS timing is left to overrides.
        /// </summary>
        protected virtual void RecreateSlideshowAnimation()
        {
            FSLogger.Info("RecreateSlideshowAnimation");
            DisposeAnimation(ref slideShowAnimation);

            isNeedToRecreateSlideshowAnimation = false;

        }

        /// <summary>
        /// Callers use this to apply a TTS change that TTSChanged deferred while the slideshow was
        /// playing.
        /// </summary>
        public void RecreateSlideshowAnimationIfNeeded()
        {
            if (isNeedToRecreateSlideshowAnimation)
            {
                RecreateSlideshowAnimation();
            }
        }

        /// <summary>
        /// A load event whose status is not Finished is logged and not counted, so
        /// IsAllResourcesLoaded stays false.
        /// </summary>
        protected void OnResourceLoadedAddCount(object sender, EventArgs e)
        {
            ImageBox imageBox = sender as ImageBox;
            if (imageBox != null)
            {
                if (imageBox.LoadingStatus == ImageBox.LoadingStatusTypes.Finished)
                {
                    resourceLoadedCount++;
                    FSLogger.Info("RESOURCE LOADED");
                }
                else
                {
                    FSLogger.Error($"RESOURCE NOT LOADED YET, LOADING STATUS: {imageBox.LoadingStatus}");
                }
            }
            else
            {
                FSLogger.Error("NOT AN IMAGEBOX");
            }
        }

        /// <summary>
        /// Stop then Start restarts the countdown, so several loads in quick succession lead to a
        /// single tick.
        /// </summary>
        protected void OnResourceLoadedAddTimer(object sender, EventArgs e)
        {
            FSLogger.Info("############OnResourceLoaded");

            if (showPageAndStartSlideshowTimer != null)
            {
                showPageAndStartSlideshowTimer.Stop();
                showPageAndStartSlideshowTimer.Start();
            }
        }

        /// <summary>
        /// The page is shown before the slideshow plays. Returning false stops the timer after this
        /// one tick; with no slideshow, the page is only shown.
        /// </summary>
        protected bool OnShowPageAndStartSlideshowTimer(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            FSLogger.Info("PAGE VISIBLE");

            this.Show();

            if (slideShowAnimation != null)
            {
                FSLogger.Info("SLIDESHOW PLAY");
                slideShowAnimation.Play();

                TtsControl.Instance.UtteranceCompletedHandler -= OnUtteranceCompleted;
                TtsControl.Instance.Play(ttsString);
            }
            return false;
        }

        /// <summary>
        /// This needs exact equality, so a count above the picture total, for example from an image
        /// counted twice, also returns false.
        /// </summary>
        public bool IsAllResourcesLoaded()
        {
            FSLogger.Error("RESOURCE LOADED COUNT: " + resourceLoadedCount + ", TOTAL COUNT: " + pictureImageBoxes.Length);
            if (resourceLoadedCount != pictureImageBoxes.Length)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the four movement animations are checked; a playing slideshow does not count.
        /// </summary>
        public bool IsPageMovementAnimationPlaying()
        {
            if ((appearFromLeftAnimation?.State == Animation.States.Playing) ||
                (appearFromRightAnimation?.State == Animation.States.Playing) ||
                (disappearToLeftAnimation?.State == Animation.States.Playing) ||
                (disappearToRightAnimation?.State == Animation.States.Playing))
            {
                FSLogger.Info("PageMovement Animation Playing");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only a key-down of Return is handled and consumed; key-up and all other keys pass
        /// through by returning false.
        /// </summary>
        protected bool OnButtonPressed(object sender, View.KeyEventArgs e)
        {
            FSLogger.Info($"Key State : {e.Key.State}, Name : {e.Key.KeyPressedName}");
            if (e.Key.State != Key.StateType.Down)
                return false;

            if (e.Key.KeyPressedName == "Return")
            {
                FTEEventHandler?.Invoke(this, new FTEEventArgs() { EventType = FTEEventTypes.ButtonPressed });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Execute events always report ButtonPressed, with no check of the key state.
        /// </summary>
        protected void OnButtonExecuteEvent(object source, Component.ExecuteEventArgs e)
        {
            FSLogger.Info("OnButtonExecuteEvent");
            FTEEventHandler?.Invoke(this, new FTEEventArgs() { EventType = FTEEventTypes.ButtonPressed });
        }
        /// <summary>
        /// Derived pages build the speech text from the current page position, for example the page
        /// index and total.
        /// </summary>
        public abstract void SetTTSString(int currentPageIndex, int numberOfPages);
    }
}
