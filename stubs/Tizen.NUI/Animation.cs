// Stand-in for the UI toolkit's animation: each AnimateTo/AnimateBy names a property of a target
// (by its name, e.g. "PositionY", "Opacity", "Scale"); Play runs it on the main loop over its
// duration, frame by frame, sets the end values and raises Finished. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using StubHost;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Animation : BaseHandle
    {
        public enum EndActions
        {
            Cancel,
            Discard,
            StopFinal,
        }

        public enum States
        {
            Stopped,
            Playing,
            Paused,
        }

        /// <summary>How AnimateBetween blends between key frames (both blend linearly here).</summary>
        public enum Interpolation
        {
            Linear,
            Cubic,
        }

        const int FrameMs = 16;

        class Animator
        {
            public object Target;
            public PropertyInfo Property;
            public object Value;
            public bool Relative;
            public int Start;
            public int End;
            public AlphaFunction Alpha;
            public object From;
            public object To;
            public KeyFrames Keys;
        }

        readonly List<Animator> animators = new List<Animator>();
        readonly Stopwatch clock = new Stopwatch();
        long frame = -1;
        long elapsedBefore;
        int loopsDone;

        public Animation() : this(0)
        {
        }

        public Animation(int durationMilliSeconds)
        {
            Duration = durationMilliSeconds;
        }

        public event EventHandler Finished;

        public int Duration { get; set; }
        public AlphaFunction DefaultAlphaFunction { get; set; } = new AlphaFunction(AlphaFunction.BuiltinFunctions.Default);
        public bool Looping { get; set; }
        public int LoopCount
        {
            get => loopCount;
            set
            {
                loopCount = value;
                Looping = value != 1;
            }
        }
        int loopCount = 1;
        public EndActions EndAction { get; set; } = EndActions.Cancel;
        public States State { get; private set; } = States.Stopped;
        /// <summary>
        /// A negative factor here only makes Elapsed fall below zero, so every animator is skipped
        /// as not yet started and the animation never finishes. The toolkit instead plays the
        /// animation backwards.
        /// </summary>
        public float SpeedFactor { get; set; } = 1;

        public float CurrentProgress
        {
            get => Duration <= 0 ? (State == States.Stopped ? 0 : 1) : Math.Clamp(Elapsed() / (float)Duration, 0f, 1f);
            set
            {
                elapsedBefore = (long)(Math.Clamp(value, 0f, 1f) * Duration);
                clock.Reset();
                if (State == States.Playing)
                {
                    clock.Start();
                }
            }
        }

        public void AnimateTo(View target, string property, object destinationValue) => Add(target, property, destinationValue, false, 0, -1, null);
        public void AnimateTo(View target, string property, object destinationValue, AlphaFunction alphaFunction) => Add(target, property, destinationValue, false, 0, -1, alphaFunction);
        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime) => Add(target, property, destinationValue, false, startTime, endTime, null);
        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction) => Add(target, property, destinationValue, false, startTime, endTime, alphaFunction);
        public void AnimateBy(View target, string property, object relativeValue) => Add(target, property, relativeValue, true, 0, -1, null);
        public void AnimateBy(View target, string property, object relativeValue, AlphaFunction alphaFunction) => Add(target, property, relativeValue, true, 0, -1, alphaFunction);
        public void AnimateBy(View target, string property, object relativeValue, int startTime, int endTime) => Add(target, property, relativeValue, true, startTime, endTime, null);
        public void AnimateBy(View target, string property, object relativeValue, int startTime, int endTime, AlphaFunction alphaFunction) => Add(target, property, relativeValue, true, startTime, endTime, alphaFunction);

        public void AnimateBetween(View target, string property, KeyFrames keyFrames) => AnimateBetween(target, property, keyFrames, Interpolation.Linear, null);
        public void AnimateBetween(View target, string property, KeyFrames keyFrames, Interpolation interpolation) => AnimateBetween(target, property, keyFrames, interpolation, null);
        public void AnimateBetween(View target, string property, KeyFrames keyFrames, AlphaFunction alphaFunction) => AnimateBetween(target, property, keyFrames, Interpolation.Linear, alphaFunction);

        /// <summary>Plays the property through the key frames over the duration.</summary>
        public void AnimateBetween(View target, string property, KeyFrames keyFrames, Interpolation interpolation, AlphaFunction alphaFunction)
        {
            if (keyFrames == null || keyFrames.Frames.Count == 0)
            {
                return;
            }
            Add(target, property, keyFrames.Frames[keyFrames.Frames.Count - 1].Value, false, 0, -1, alphaFunction);
            animators[animators.Count - 1].Keys = keyFrames;
        }

        /// <summary>Plays after a delay (milliseconds) on the main loop.</summary>
        public void PlayAfter(int delayMilliseconds) => Host.Loop.PostDelayed(Math.Max(0, delayMilliseconds), Play);

        void Add(object target, string property, object value, bool relative, int start, int end, AlphaFunction alpha)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            var info = target.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (info == null || !info.CanWrite)
            {
                throw new ArgumentException("No animatable property " + property + " on " + target.GetType().Name);
            }
            animators.Add(new Animator { Target = target, Property = info, Value = value, Relative = relative, Start = start, End = end, Alpha = alpha });
        }

        public void Play()
        {
            if (State == States.Playing)
            {
                return;
            }
            if (State == States.Stopped)
            {
                elapsedBefore = 0;
                loopsDone = 0;
                Capture();
            }
            State = States.Playing;
            clock.Restart();
            Schedule();
        }

        public void Pause()
        {
            if (State != States.Playing)
            {
                return;
            }
            elapsedBefore = Elapsed();
            clock.Reset();
            CancelFrame();
            State = States.Paused;
        }

        public void Stop() => Stop(EndAction);

        /// <summary>Stops where it is (Cancel), back at the start values (Discard) or at the end values (StopFinal).</summary>
        public void Stop(EndActions action)
        {
            if (State == States.Stopped)
            {
                return;
            }
            CancelFrame();
            clock.Reset();
            State = States.Stopped;
            if (action == EndActions.Discard)
            {
                ApplyAll(a => a.From);
            }
            else if (action == EndActions.StopFinal)
            {
                ApplyAll(a => a.To);
            }
        }

        /// <summary>Stops and forgets every property change added.</summary>
        public void Clear()
        {
            CancelFrame();
            clock.Reset();
            State = States.Stopped;
            animators.Clear();
        }

        long Elapsed() => elapsedBefore + (long)(clock.ElapsedMilliseconds * SpeedFactor);

        void Capture()
        {
            foreach (var a in animators)
            {
                a.From = a.Keys != null ? Convert(a.Keys.Frames[0].Value, a.Property.PropertyType) : a.Property.GetValue(a.Target);
                var value = Convert(a.Value, a.Property.PropertyType);
                a.To = a.Relative ? Sum(a.From, value) : value;
            }
        }

        void Schedule()
        {
            frame = Host.Loop.PostDelayed(FrameMs, Frame);
        }

        void CancelFrame()
        {
            if (frame >= 0)
            {
                Host.Loop.Cancel(frame);
                frame = -1;
            }
        }

        void Frame()
        {
            frame = -1;
            if (State != States.Playing || disposed)
            {
                return;
            }
            long t = Elapsed();
            if (t < Duration)
            {
                foreach (var a in animators)
                {
                    int end = a.End < 0 ? Duration : a.End;
                    if (t < a.Start)
                    {
                        continue;
                    }
                    float p = end <= a.Start || t >= end ? 1f : (t - a.Start) / (float)(end - a.Start);
                    float k = (a.Alpha ?? DefaultAlphaFunction ?? new AlphaFunction()).Evaluate(p);
                    a.Property.SetValue(a.Target, a.Keys != null ? KeyValue(a, k) : Lerp(a.From, a.To, k));
                }
                Schedule();
                return;
            }
            ApplyAll(a => a.To);
            loopsDone++;
            if (Looping && (LoopCount <= 0 || loopsDone < LoopCount))
            {
                ApplyAll(a => a.From);
                elapsedBefore = 0;
                clock.Restart();
                Schedule();
                return;
            }
            clock.Reset();
            State = States.Stopped;
            if (EndAction == EndActions.Discard)
            {
                ApplyAll(a => a.From);
            }
            Finished?.Invoke(this, EventArgs.Empty);
        }

        void ApplyAll(Func<Animator, object> value)
        {
            foreach (var a in animators.ToArray())
            {
                if (a.From != null || a.To != null)
                {
                    a.Property.SetValue(a.Target, value(a));
                }
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return global::System.Convert.ChangeType(value, type, global::System.Globalization.CultureInfo.InvariantCulture);
            }
            var op = type.GetMethod("op_Implicit", new[] { value.GetType() });
            return op != null ? op.Invoke(null, new[] { value }) : value;
        }

        static object Sum(object from, object by)
        {
            switch (from)
            {
                case float f: return f + (float)by;
                case int i: return i + (int)by;
                case double d: return d + (double)by;
                case Vector2 v: return v + (Vector2)by;
                case Vector3 v: return v + (Vector3)by;
                case Position p: return p + (Position)by;
                case Size s: return s + (Size)by;
                case Position2D p: return p + (Position2D)by;
                case Size2D s: return s + (Size2D)by;
                default: return by;
            }
        }

        static float L(float a, float b, float k) => a + (b - a) * k;

        /// <summary>The value at progress k between the key frames around it.</summary>
        static object KeyValue(Animator a, float k)
        {
            var frames = a.Keys.Frames;
            var type = a.Property.PropertyType;
            if (k <= frames[0].Progress)
            {
                return Convert(frames[0].Value, type);
            }
            for (int i = 1; i < frames.Count; i++)
            {
                if (k <= frames[i].Progress)
                {
                    var (p0, v0, _) = frames[i - 1];
                    var (p1, v1, _) = frames[i];
                    float local = p1 <= p0 ? 1f : (k - p0) / (p1 - p0);
                    return Lerp(Convert(v0, type), Convert(v1, type), local);
                }
            }
            return Convert(frames[frames.Count - 1].Value, type);
        }

        /// <summary>The value a share k of the way from a to b; types that do not blend jump at the end.</summary>
        static object Lerp(object a, object b, float k)
        {
            switch (a)
            {
                case float f when b is float g: return L(f, g, k);
                case double f when b is double g: return (double)L((float)f, (float)g, k);
                case int f when b is int g: return (int)Math.Round(L(f, g, k));
                case Vector2 f when b is Vector2 g: return new Vector2(L(f.X, g.X, k), L(f.Y, g.Y, k));
                case Vector3 f when b is Vector3 g: return new Vector3(L(f.X, g.X, k), L(f.Y, g.Y, k), L(f.Z, g.Z, k));
                case Vector4 f when b is Vector4 g: return new Vector4(L(f.X, g.X, k), L(f.Y, g.Y, k), L(f.Z, g.Z, k), L(f.W, g.W, k));
                case Position f when b is Position g: return new Position(L(f.X, g.X, k), L(f.Y, g.Y, k), L(f.Z, g.Z, k));
                case Size f when b is Size g: return new Size(L(f.Width, g.Width, k), L(f.Height, g.Height, k), L(f.Depth, g.Depth, k));
                case Position2D f when b is Position2D g: return new Position2D((int)Math.Round(L(f.X, g.X, k)), (int)Math.Round(L(f.Y, g.Y, k)));
                case Size2D f when b is Size2D g: return new Size2D((int)Math.Round(L(f.Width, g.Width, k)), (int)Math.Round(L(f.Height, g.Height, k)));
                case Color f when b is Color g: return new Color(L(f.R, g.R, k), L(f.G, g.G, k), L(f.B, g.B, k), L(f.A, g.A, k));
                default: return k >= 1 ? b : a;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            CancelFrame();
            State = States.Stopped;
            base.Dispose(type);
        }
    }
}
