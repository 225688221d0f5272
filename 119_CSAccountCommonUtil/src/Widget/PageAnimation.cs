/*
 * Animates one property of one FluxView and calls FinishedCB when done, falling back to a timer in
 * case the animation's Finished event never fires. AnimationToTarget records the target, property
 * and value and queues them on the FluxAnimation; PlayAnimation starts a timer of duration plus
 * 150 ms and then plays. Whichever comes first, the Finished event or the timer, calls
 * AnimationComplete, which sets isFinished, detaches and stops both sources, disposes the
 * animation and calls FinishedCB. On the timer path DoAnimationResult first applies an int opacity
 * directly. The FluxAnimation is created only in the constructor and disposed on completion or in
 * StopAnimation, so an instance serves one run.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace CSAccount.Common_Util.Widget
{
    public class PageAnimation
    {
        /// <summary>
        /// Grace time added to the duration, e.g. 500 ms gives a 650 ms fallback timer.
        /// </summary>
        private static readonly int DelayMilliSecond = 150;

        private SSOTimer timer;
        /// <summary>
        /// Set only by AnimationComplete; the timer callback checks it so a late tick does not
        /// complete the animation twice.
        /// </summary>
        private bool isFinished = false;
        public Action FinishedCB { get; set; }
        private string property = string.Empty;
        private FluxView target;
        /// <summary>
        /// Kept so DoAnimationResult can apply the end value when the timer path completes the
        /// animation.
        /// </summary>
        private object destinationValue;
        private readonly int duration;
        private readonly FluxAnimation fluxAnimation;

        public PageAnimation(int durationMilliSeconds)
        {
            this.duration = durationMilliSeconds;
            this.fluxAnimation = new FluxAnimation(durationMilliSeconds);
            // Subscribed once here; AnimationComplete and StopAnimation remove it.
            this.fluxAnimation.Finished += this.AnimationFinished;
            this.isFinished = false;
        }

        public void AnimationToTarget(FluxView target, string property, object destinationValue)
        {
            SSOLogger.Start($"{target}, {property} {destinationValue}");
            this.target = target;
            this.property = property;
            this.destinationValue = destinationValue;
            // Only queues the change; nothing moves until PlayAnimation calls Play.
            this.fluxAnimation?.AnimateTo(target, property, destinationValue);
        }

        /// <summary>
        /// Applies the end state only for an Opacity animation whose value is a boxed int; other
        /// properties and value types stay as the animation left them.
        /// </summary>
        private void DoAnimationResult()
        {
            SSOLogger.Start();
            if (property == "Opacity" && target != null)
            {
                if (destinationValue is int opacity)
                {
                    target.Opacity = opacity;
                }
            }
        }

        /// <summary>
        /// Stops and disposes everything without calling FinishedCB, unlike AnimationComplete.
        /// </summary>
        public void StopAnimation()
        {
            SSOLogger.Start();

            try
            {
                this.timer?.Stop();
                this.timer = null;
                if (this.fluxAnimation != null)
                {
                    this.fluxAnimation.Finished -= this.AnimationFinished;
                    if (this.fluxAnimation.State == Animation.States.Playing)
                    {
                        SSOLogger.Info("animation is playing, stop it");
                        this.fluxAnimation.Stop();
                    }
                    this.fluxAnimation.Dispose();
                }
            }
            catch ( Exception e )
            {
                SSOLogger.Err($"{e.Message} : {e.StackTrace}");
            }
        }

        public void PlayAnimation()
        {
            SSOLogger.Start($"{duration}");
            // The fallback fires after the animation should have ended, leaving the Finished event
            // time to arrive first.
            int expiretime = this.duration + DelayMilliSecond;
            SSOLogger.Info($"expiretime is {expiretime}");

            try
            {
                // The timer starts before Play, so the fallback covers the whole run even if Play
                // throws.
                this.timer = new SSOTimer();
                timer.Start((uint)expiretime, (object obj, Timer.TickEventArgs ev) =>
                {
                    SSOLogger.Start("Animation Timer Expire");

                    try
                    {
                        // The Finished event already completed the animation, so this tick does
                        // nothing.
                        if (this.isFinished)
                        {
                            SSOLogger.Info("Animation is finished");
                            return true;
                        }

                        SSOLogger.Info("AnimationFinished CB is not called");

                        // The end value is applied before completing because the animation's own
                        // finished path did not run.
                        DoAnimationResult();

                        AnimationComplete();
                    }
                    catch (Exception e)
                    {
                        SSOLogger.Err($"{e.Message} : {e.StackTrace}");
                    }

                    return true;
                });

                this.fluxAnimation?.Play();
            }
            catch (Exception e)
            {
                SSOLogger.Err($"{e.Message} : {e.StackTrace}");
            }
        }

        /// <summary>
        /// Detaches Finished and stops the timer before FinishedCB, so neither source can trigger
        /// completion again.
        /// </summary>
        private void AnimationComplete()
        {
            SSOLogger.Start();
            isFinished = true;
            if (this.fluxAnimation != null)
            {
                this.fluxAnimation.Finished -= this.AnimationFinished;
                this.timer?.Stop();
                this.timer = null;
                this.fluxAnimation.Dispose();
            }

            FinishedCB?.Invoke();
            SSOLogger.End();
        }

        /// <summary>
        /// Normal completion path, raised by the FluxAnimation when it finishes before the fallback
        /// timer.
        /// </summary>
        private void AnimationFinished(object sender, EventArgs e)
        {
            SSOLogger.Start("AnimationFinished");
            AnimationComplete();
        }
    }
}
