/*
 * Wraps one toolkit Animation behind a TV-specific API. Callers queue property changes on views,
 * each optionally bounded by a start and end time and shaped by a named curve, and then play, stop
 * or clear them together. One static method maps named curves to toolkit alpha functions, both for
 * the default curve and for per-change curves. Timed changes can lengthen the wrapped animation so
 * it always covers its latest end time, and the toolkit's Finished event is re-raised with the
 * player as sender.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>The TV's named motion curves.</summary>
    public enum AnimationCurve
    {
        Basic,
        Linear,
        BreathIn,
        BreathOut,
        Airy,
        Back,
        BounceInRight,
        SinInOut,
        Out,
        Elastic,
    }

    /// <summary>What drives an animation player: the toolkit's animator, or the physics (spring) one.</summary>
    public enum AnimatorType
    {
        NUIAnimator,
        PhysicsAnimator,
    }

    /// <summary>
    /// An animation of the TV controls: property changes of views (AnimateTo, with a start and end
    /// time and a named curve), played, stopped and cleared as one, on the toolkit's animation. A
    /// physics player runs the same way over its Duration.
    /// </summary>
    public class AnimationPlayer : IDisposable
    {
        /// <summary>
        /// The player's own view of the toolkit state. State maps every toolkit state other than
        /// playing and paused to Stopped.
        /// </summary>
        public enum States
        {
            Stopped,
            Playing,
            Paused,
        }

        /// <summary>
        /// These values are cast to the toolkit's Animation.EndActions by numeric value, so the
        /// members must keep the same order as the toolkit's.
        /// </summary>
        public enum EndActions
        {
            Cancel,
            Discard,
            StopFinal,
        }

        readonly Animation animation;

        /// <summary>
        /// Starts with zero duration; timed AnimateTo calls then grow it to their end times.
        /// </summary>
        public AnimationPlayer(AnimatorType type) : this(0, type)
        {
        }

        public AnimationPlayer(int durationMilliSeconds, AnimatorType type)
        {
            Type = type;
            animation = new Animation(durationMilliSeconds);
            // Re-raised with the player, not the toolkit animation, as the sender, so handlers
            // only ever see this wrapper.
            animation.Finished += (s, e) => Finished?.Invoke(this, EventArgs.Empty);
            DefaultAnimationCurve = AnimationCurve.Basic;
        }

        public AnimatorType Type { get; }

        public event EventHandler Finished;

        public int Duration
        {
            get => animation.Duration;
            set => animation.Duration = value;
        }

        AnimationCurve curve;

        public AnimationCurve DefaultAnimationCurve
        {
            get => curve;
            set
            {
                // Setting the curve also replaces the toolkit's default alpha function, which
                // applies to every queued change that has no curve of its own.
                curve = value;
                animation.DefaultAlphaFunction = AlphaOf(value);
            }
        }

        public bool Looping
        {
            get => animation.Looping;
            set => animation.Looping = value;
        }

        public States State => animation.State == Animation.States.Playing ? States.Playing
            : animation.State == Animation.States.Paused ? States.Paused : States.Stopped;

        /// <summary>The alpha function of a named curve.</summary>
        public static AlphaFunction AlphaOf(AnimationCurve curve)
        {
            // Several names share one function. BreathIn, BreathOut and SinInOut all use the sine
            // ease-in-out, and Elastic, Back and BounceInRight share the elastic pair. Basic and
            // any unlisted value fall through to the basic pair.
            switch (curve)
            {
                case AnimationCurve.Linear:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.Linear);
                case AnimationCurve.BreathIn:
                case AnimationCurve.BreathOut:
                case AnimationCurve.SinInOut:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseInOutSine);
                case AnimationCurve.Out:
                    return new AlphaFunction(Constants.CURVE_OUT_V1, Constants.CURVE_OUT_V2);
                case AnimationCurve.Elastic:
                case AnimationCurve.Back:
                case AnimationCurve.BounceInRight:
                    return new AlphaFunction(Constants.CURVE_ELASTIC_V1, Constants.CURVE_ELASTIC_V2);
                default:
                    return new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2);
            }
        }

        /// <summary>
        /// A negative end time stands for the animation's current end: with Duration 500, an end of
        /// -1 becomes 500.
        /// </summary>
        int End(int endTime) => endTime < 0 ? animation.Duration : endTime;

        public void AnimateTo(View view, string property, object destinationValue)
            => animation.AnimateTo(view, property, destinationValue);

        public void AnimateTo(View view, string property, object destinationValue, int startTime, int endTime)
        {
            animation.AnimateTo(view, property, destinationValue, startTime, End(endTime));
            // Lengthens the animation but never shortens it: Duration 500 with an end of 800
            // becomes 800, while an end of 300 leaves it at 500.
            animation.Duration = Math.Max(animation.Duration, End(endTime));
        }

        public void AnimateTo(View view, string property, object destinationValue, int startTime, int endTime, AnimationCurve curve)
        {
            animation.AnimateTo(view, property, destinationValue, startTime, End(endTime), AlphaOf(curve));
            animation.Duration = Math.Max(animation.Duration, End(endTime));
        }

        public void Play() => animation.Play();

        public void Stop() => animation.Stop();

        public void Stop(EndActions action) => animation.Stop((Animation.EndActions)(int)action);

        public void Stop(Animation.EndActions action) => animation.Stop(action);

        /// <summary>Stops and forgets every property change added.</summary>
        public void Clear() => animation.Clear();

        public void Dispose() => animation.Dispose();
    }
}
