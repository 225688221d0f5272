/*
 * Shows a one-shot progress Lottie that fades in, plays once, fades out and then removes itself.
 * PlayAnimation creates the FrameImageBox on demand and starts an opacity fade-in alongside the
 * clip. The clip's Finished event starts the fade-out, whose own Finished event disposes the clip
 * and raises this control's Finished event. StopAnimation tears everything down at once without
 * raising Finished. It also runs whenever the control is added to or removed from a window.
 */
using System;
using Tizen.NUI;
using ZenlaLix.Common;
using MimeVex.Utility;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.AnimationIcon
{
    internal class ProgressAnimationIcon : Layout
    {
        private EventHandler finishedEvent;

        private FluxAnimation animation = null;
        private FrameImageBox   progressLottie = null;
        private bool disposedValue = false;

        /// <summary>
        /// A call during a running cycle reuses the existing lottie and restarts it from frame 0 at
        /// zero opacity; only the fade animation is replaced.
        /// </summary>
        public void PlayAnimation()
        {
            Logger.Start();

            // stop the animation if currently in played
            animation?.Stop();
            animation?.Dispose();

            // if lottie view was not allocated, then make a new animation
            if (progressLottie == null)
            {
                progressLottie = CreateLottie();
                // The handler is attached once, at creation. Because the clip is built with
                // LoopCount 1, this event marks the end of its single play and starts the
                // fade-out.
                progressLottie.Finished += OnFadeInFinished;
                this.Add(progressLottie);
                this.UpdateLayout();
            }

            progressLottie.CurrentFrameIndex = 0;
            progressLottie.Opacity = 0.0f;

            Show();
            RaiseToTop();
            progressLottie.Show();
            progressLottie.RaiseToTop();

            // set up animation
            animation = new FluxAnimation(133);
            // Opacity rises from 0 to 1 while the lottie plays at the same time.
            animation.AnimateTo(progressLottie, "Opacity", 1.0f);
            animation.Play();

            //play animation
            progressLottie.Play();
        }

        /// <summary>
        /// Unlike the fade-out path, this does not raise finishedEvent, so listeners hear only
        /// about cycles that run to the end.
        /// </summary>
        public void StopAnimation()
        {
            Logger.Start();
            animation?.Stop();
            animation?.Dispose();
            animation = null;

            if (progressLottie != null)
            {
                this.Remove(progressLottie);
                DestroyLottie(progressLottie);
                progressLottie = null;
            }
        }

        /// <summary>
        /// Handlers are kept in finishedEvent, which is raised only from OnFadeOutFinished.
        /// </summary>
        public event EventHandler Finished
        {
            add
            {
                finishedEvent += value;
            }
            remove
            {
                finishedEvent -= value;
            }
        }

        /// <summary>
        /// Stopping on both window attach and detach means the icon never keeps playing across a
        /// window change; PlayAnimation has to be called after the control is added.
        /// </summary>
        public ProgressAnimationIcon() : base(LayoutTypes.Linear)
        {
            RemovedFromWindow += (object sender, EventArgs e) =>
            {
                StopAnimation();
            };
            AddedToWindow += (object sender, EventArgs e) =>
            {
                StopAnimation();
            };
        }

        /// <summary>
        /// create lottie animation without play
        /// </summary>
        private FrameImageBox CreateLottie()
        {
            Logger.Debug($"Create new lottie");
            string jsonFilePath = GlobalImageResourceManager.GetImageResourcePath("st_card_playbtn_progress_blk.json");
            FrameImageBox lottie = new FrameImageBox
            {
                JsonFilePath = jsonFilePath,
                LiteAnimationOff = false,
                LoopCount = 1,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT, HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT },
            };

            return lottie;
        }

        private void DestroyLottie(FrameImageBox lottie)
        {
            Logger.Debug($"Destroy lottie");

            lottie?.Stop();
            lottie?.Dispose();
        }

        /// <summary>
        /// If StopAnimation has already removed the lottie, no fade-out starts and animation is
        /// cleared instead.
        /// </summary>
        private void OnFadeInFinished(object sender, EventArgs e)
        {
            Logger.Start();
            animation?.Stop();
            animation?.Dispose();

            if (progressLottie != null)
            {
                animation = new FluxAnimation(133);
                animation.AnimateTo(progressLottie, "Opacity", 0.0f);
                animation.Play();
                animation.Finished += this.OnFadeOutFinished;
            }
            else
            {
                animation = null;
            }
        }

        /// <summary>
        /// Frees the fade animation and the lottie, then notifies listeners; the next PlayAnimation
        /// builds a fresh lottie.
        /// </summary>
        private void OnFadeOutFinished(object sender, EventArgs e)
        {
            Logger.Start();

            animation?.Stop();
            animation?.Dispose();
            animation = null;

            if (progressLottie != null)
            {
                this.Remove(progressLottie);
                DestroyLottie(progressLottie);
                progressLottie = null;
            }

            finishedEvent?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// disposedValue makes the fade animation be released at most once, and only on an explicit
        /// dispose; the lottie is not disposed here. base.Dispose still runs on every call.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (!disposedValue)
            {
                if (type == DisposeTypes.Explicit)
                {
                    animation?.Dispose();
                }

                disposedValue = true;
            }

            //Call Dispose of the base class
            base.Dispose(type);
        }
    }
}
