using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The previous / next arrows a list shows at its edges for the pointer: a click steps the
    /// focus, a double click pages, a long press repeats. Each arrow shows and hides with a fade
    /// and can be disabled (at the list's ends).
    /// </summary>
    public class ArrowArea : View
    {
        public enum DirectionType
        {
            Previous,
            Next,
        }

        public class LongPressEventArgs : EventArgs
        {
            public DirectionType Direction { get; set; }
            public LongPressGestureDetector.DetectedEventArgs DetectedEventArgs { get; set; }
        }

        /// <summary>One arrow: an image that fades in and out.</summary>
        public class Arrow : ImageView
        {
            readonly Animation fade = new Animation(200);

            public Arrow(DirectionType direction)
            {
                Direction = direction;
                Opacity = 0;
            }

            public DirectionType Direction { get; }

            public bool Disabled { get; set; }

            public void ShowWithAnimation()
            {
                Show();
                fade.Stop();
                fade.Clear();
                fade.AnimateTo(this, "Opacity", Disabled ? 0.4f : 1f);
                fade.Play();
            }

            public void HideWithAnimation()
            {
                fade.Stop();
                fade.Clear();
                fade.AnimateTo(this, "Opacity", 0f);
                fade.Play();
            }
        }

        public ArrowArea()
        {
            ArrowPrev = new Arrow(DirectionType.Previous) { Name = "ArrowPrev" };
            ArrowNext = new Arrow(DirectionType.Next) { Name = "ArrowNext" };
            Add(ArrowPrev);
            Add(ArrowNext);
        }

        public Arrow ArrowPrev { get; }

        public Arrow ArrowNext { get; }

        public Extents ArrowAreaPadding { get; set; } = new Extents(0, 0, 0, 0);

        public event EventHandler<DirectionType> Click;
        public event EventHandler<DirectionType> DoubleClick;
        public event EventHandler<LongPressEventArgs> LongPress;

        /// <summary>Sets the arrows' images.</summary>
        public void SetArrowImages(string previousUrl, string nextUrl)
        {
            ArrowPrev.ResourceUrl = previousUrl ?? "";
            ArrowNext.ResourceUrl = nextUrl ?? "";
        }

        /// <summary>The pointer clicked an arrow (once or twice).</summary>
        public void OnArrowClicked(DirectionType direction, bool doubleClick)
        {
            if (doubleClick)
            {
                DoubleClick?.Invoke(this, direction);
            }
            else
            {
                Click?.Invoke(this, direction);
            }
        }

        /// <summary>The pointer holds an arrow (started) or lets it go (finished).</summary>
        public void OnArrowLongPressed(DirectionType direction, LongPressGestureDetector.DetectedEventArgs e)
        {
            LongPress?.Invoke(this, new LongPressEventArgs { Direction = direction, DetectedEventArgs = e });
        }
    }
}
