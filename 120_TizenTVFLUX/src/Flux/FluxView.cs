using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// The base of every FLUX view: a toolkit view whose size and position are also set and read
    /// in units (<see cref="DisplayMetrics"/>), with minimum/maximum unit sizes, a unit margin, and
    /// the UI direction it follows (<see cref="SystemProperty.UIDirection"/> unless set on the view),
    /// raising <see cref="UIDirectionChangedEvent"/> when that direction changes while it is shown.
    /// </summary>
    public partial class FluxView : View
    {
        /// <summary>Names of the unit properties an animation can run on.</summary>
        public static readonly string AnimationPropertyUnitPositionX = "UnitPositionX";
        public static readonly string AnimationPropertyUnitPositionY = "UnitPositionY";
        public static readonly string AnimationPropertyUnitSizeWidth = "UnitSizeWidth";
        public static readonly string AnimationPropertyUnitSizeHeight = "UnitSizeHeight";
        public static readonly string AnimationPropertyOpacity = "Opacity";

        public class DirectionChangedEventArgs : EventArgs
        {
            public UIDirection UIDirection { get; set; }

            /// <summary>The direction the view now follows (its parent's or the system's): the same value.</summary>
            public UIDirection ParentUIDirection => UIDirection;
        }

        UIDirection? ownDirection;
        UIDirection lastDirection;
        bool followingSystem;

        public FluxView()
        {
            AddedToWindow += OnFluxAddedToWindow;
            RemovedFromWindow += OnFluxRemovedFromWindow;
        }

        public event EventHandler<DirectionChangedEventArgs> UIDirectionChangedEvent;

        static DisplayMetrics Metrics => DisplayMetrics.Instance;

        /// <summary>The size in units; setting it sets the pixel size.</summary>
        public UnitSize UnitSize
        {
            get => new UnitSize(UnitSizeWidth, UnitSizeHeight);
            set
            {
                value ??= new UnitSize();
                Size = new Size(Metrics.UnitToPixel(Limit(value.Width, MinimumUnitSize?.Width, MaximumUnitSize?.Width)),
                                Metrics.UnitToPixel(Limit(value.Height, MinimumUnitSize?.Height, MaximumUnitSize?.Height)), Size.Depth);
                OnUnitSizeSet();
            }
        }

        public int UnitSizeWidth
        {
            get => Metrics.PixelToUnit(SizeWidth);
            set
            {
                SizeWidth = Metrics.UnitToPixel(Limit(value, MinimumUnitSize?.Width, MaximumUnitSize?.Width));
                OnUnitSizeSet();
            }
        }

        public int UnitSizeHeight
        {
            get => Metrics.PixelToUnit(SizeHeight);
            set
            {
                SizeHeight = Metrics.UnitToPixel(Limit(value, MinimumUnitSize?.Height, MaximumUnitSize?.Height));
                OnUnitSizeSet();
            }
        }

        /// <summary>The smallest unit size the view takes (0 = no limit on that side).</summary>
        public UnitSize MinimumUnitSize { get; set; } = new UnitSize(0, 0);

        /// <summary>The largest unit size the view takes (0 = no limit on that side).</summary>
        public UnitSize MaximumUnitSize { get; set; } = new UnitSize(0, 0);

        /// <summary>Margin around the view, in units, kept by the layouts that place it.</summary>
        public Extents UnitMargin { get; set; } = new Extents();

        public UnitPosition UnitPosition
        {
            get => new UnitPosition(UnitPositionX, UnitPositionY);
            set
            {
                value ??= new UnitPosition();
                Position = new Position(Metrics.UnitToPixel(value.X), Metrics.UnitToPixel(value.Y), PositionZ);
            }
        }

        public int UnitPositionX
        {
            get => Metrics.PixelToUnit(PositionX);
            set => PositionX = Metrics.UnitToPixel(value);
        }

        public int UnitPositionY
        {
            get => Metrics.PixelToUnit(PositionY);
            set => PositionY = Metrics.UnitToPixel(value);
        }

        /// <summary>The direction the view lays out in: its own if set, else the system's.</summary>
        public UIDirection UIDirection
        {
            get => ownDirection ?? SystemProperty.Instance.UIDirection;
            set
            {
                var before = UIDirection;
                ownDirection = value;
                if (before != value)
                {
                    RaiseDirectionChanged(value);
                }
            }
        }

        /// <summary>Where this view's top-left corner is, in units, from the top-left of <paramref name="ancestor"/>.</summary>
        public UnitPosition GetRelativePosition(FluxView ancestor)
        {
            var mine = ScreenPosition;
            var theirs = ancestor?.ScreenPosition ?? new Vector2(0, 0);
            return new UnitPosition(Metrics.PixelToUnit(mine.X - theirs.X), Metrics.PixelToUnit(mine.Y - theirs.Y));
        }

        public void UnparentAndDispose()
        {
            Unparent();
            Dispose();
        }

        /// <summary>Called after the unit size is set; layouts relayout their children.</summary>
        protected virtual void OnUnitSizeSet()
        {
        }

        /// <summary>Called when the direction this view follows changes.</summary>
        protected virtual void OnUIDirectionChanged(UIDirection direction)
        {
        }

        static int Limit(int value, int? min, int? max)
        {
            if (max.HasValue && max.Value > 0 && value > max.Value)
            {
                value = max.Value;
            }
            if (min.HasValue && min.Value > 0 && value < min.Value)
            {
                value = min.Value;
            }
            return value;
        }

        void RaiseDirectionChanged(UIDirection direction)
        {
            lastDirection = direction;
            OnUIDirectionChanged(direction);
            UIDirectionChangedEvent?.Invoke(this, new DirectionChangedEventArgs { UIDirection = direction });
        }

        void OnSystemDirectionChanged(object sender, UIDirection direction)
        {
            if (ownDirection == null && direction != lastDirection)
            {
                RaiseDirectionChanged(direction);
            }
        }

        void OnFluxAddedToWindow(object sender, EventArgs e)
        {
            if (!followingSystem)
            {
                followingSystem = true;
                lastDirection = UIDirection;
                SystemProperty.Instance.UIDirectionChanged += OnSystemDirectionChanged;
            }
        }

        void OnFluxRemovedFromWindow(object sender, EventArgs e)
        {
            if (followingSystem)
            {
                followingSystem = false;
                SystemProperty.Instance.UIDirectionChanged -= OnSystemDirectionChanged;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            OnFluxRemovedFromWindow(this, EventArgs.Empty);
            AddedToWindow -= OnFluxAddedToWindow;
            RemovedFromWindow -= OnFluxRemovedFromWindow;
            base.Dispose(type);
        }
    }
}
