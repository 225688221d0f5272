// Stand-in for the UI toolkit's keyboard focus manager: the one focused view, set directly or
// moved by direction. A move takes the current view's neighbour set for that direction, else what
// PreFocusChange returns, else what a custom algorithm returns, else the nearest focusable view
// shown on the window in that direction (by screen geometry).
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class FocusManager : BaseHandle
    {
        public interface ICustomFocusAlgorithm
        {
            View GetNextFocusableView(View current, View proposed, View.FocusDirection direction);
        }

        public class FocusChangedEventArgs : EventArgs
        {
            public View Previous { get; set; }
            public View Current { get; set; }
            public View CurrentView { get => Previous; set => Previous = value; }
            public View NextView { get => Current; set => Current = value; }
        }

        public class PreFocusChangeEventArgs : EventArgs
        {
            public View CurrentView { get; set; }
            public View ProposedView { get; set; }
            public View.FocusDirection Direction { get; set; }
        }

        public class FocusGroupChangedEventArgs : EventArgs
        {
            public View CurrentView { get; set; }
            public bool ForwardDirection { get; set; }
        }

        public class FocusedViewActivatedEventArgs : EventArgs
        {
            public View View { get; set; }
        }

        static FocusManager instance;
        View current;
        ICustomFocusAlgorithm algorithm;

        FocusManager()
        {
        }

        public static FocusManager Instance => instance ??= new FocusManager();

        public event EventHandler<FocusChangedEventArgs> FocusChanged;
        public event EventHandlerWithReturnType<object, PreFocusChangeEventArgs, View> PreFocusChange;
        /// <summary>
        /// This stub never raises FocusGroupChanged or FocusedViewActivated. The toolkit raises
        /// them when focus moves between focus groups and when the focused view is activated by
        /// key.
        /// </summary>
        public event EventHandler<FocusGroupChangedEventArgs> FocusGroupChanged;
        public event EventHandler<FocusedViewActivatedEventArgs> FocusedViewActivated;

        /// <summary>
        /// This stub only stores the indicator and never attaches it to the focused view, as the
        /// toolkit does.
        /// </summary>
        public View FocusIndicator { get; set; }

        public View GetCurrentFocusView() => current;

        /// <summary>Focuses a focusable view that is on the window; false otherwise.</summary>
        public bool SetCurrentFocusView(View view)
        {
            if (view == null || view.Disposed || !view.Focusable || !view.IsOnWindowNow() || view.InUnfocusableParent())
            {
                return false;
            }
            if (view == current)
            {
                return true;
            }
            var previous = current;
            current = view;
            previous?.EmitFocusLost();
            view.EmitFocusGained();
            FocusChanged?.Invoke(this, new FocusChangedEventArgs { Previous = previous, Current = view });
            return true;
        }

        public void ClearFocus()
        {
            var previous = current;
            if (previous == null)
            {
                return;
            }
            current = null;
            previous.EmitFocusLost();
            FocusChanged?.Invoke(this, new FocusChangedEventArgs { Previous = previous, Current = null });
        }

        public void SetCustomAlgorithm(ICustomFocusAlgorithm customAlgorithm) => algorithm = customAlgorithm;

        public bool MoveFocus(View.FocusDirection direction)
        {
            var next = Neighbour(current, direction);
            var pre = PreFocusChange;
            if (pre != null)
            {
                next = pre(this, new PreFocusChangeEventArgs { CurrentView = current, ProposedView = next, Direction = direction }) ?? next;
            }
            if (next == null)
            {
                next = algorithm != null ? algorithm.GetNextFocusableView(current, null, direction) : Nearest(current, direction);
            }
            return next != null && next != current && SetCurrentFocusView(next);
        }

        internal void MoveFocusByKey(string keyName)
        {
            switch (keyName)
            {
                case "Left": MoveFocus(View.FocusDirection.Left); break;
                case "Right": MoveFocus(View.FocusDirection.Right); break;
                case "Up": MoveFocus(View.FocusDirection.Up); break;
                case "Down": MoveFocus(View.FocusDirection.Down); break;
            }
        }

        /// <summary>A focused view that leaves the window (or whose parent leaves) loses the focus.</summary>
        internal void ViewLeftWindow(View view)
        {
            if (view == current)
            {
                ClearFocus();
            }
        }

        static View Neighbour(View view, View.FocusDirection direction)
        {
            if (view == null)
            {
                return null;
            }
            switch (direction)
            {
                case View.FocusDirection.Left: return view.LeftFocusableView;
                case View.FocusDirection.Right: return view.RightFocusableView;
                case View.FocusDirection.Up: return view.UpFocusableView;
                case View.FocusDirection.Down: return view.DownFocusableView;
                default: return null;
            }
        }

        /// <summary>
        /// The focusable, shown view whose centre lies in the direction from the current view's
        /// centre, nearest by distance along the direction plus twice the distance across it.
        /// </summary>
        static View Nearest(View from, View.FocusDirection direction)
        {
            if (from == null)
            {
                return null;
            }
            var a = Centre(from);
            View best = null;
            float bestScore = float.MaxValue;
            foreach (var view in Candidates(Window.Get(from)))
            {
                if (view == from)
                {
                    continue;
                }
                var b = Centre(view);
                float dx = b.X - a.X, dy = b.Y - a.Y;
                float along, across;
                switch (direction)
                {
                    case View.FocusDirection.Left: along = -dx; across = dy; break;
                    case View.FocusDirection.Right: along = dx; across = dy; break;
                    case View.FocusDirection.Up: along = -dy; across = dx; break;
                    case View.FocusDirection.Down: along = dy; across = dx; break;
                    default: continue;
                }
                if (along <= 0)
                {
                    continue;
                }
                float score = along + 2 * Math.Abs(across);
                if (score < bestScore)
                {
                    bestScore = score;
                    best = view;
                }
            }
            return best;
        }

        static Vector2 Centre(View view)
        {
            var p = view.ScreenTopLeft();
            var s = view.LayoutSize();
            return new Vector2(p.X + s.Width / 2, p.Y + s.Height / 2);
        }

        static IEnumerable<View> Candidates(Window window)
        {
            for (uint i = 0; i < window.LayerCount; i++)
            {
                var layer = window.GetLayer(i);
                if (!layer.Visibility)
                {
                    continue;
                }
                foreach (var view in Walk(layer.children))
                {
                    yield return view;
                }
            }
        }

        static IEnumerable<View> Walk(List<View> views)
        {
            foreach (var view in views.ToArray())
            {
                if (!view.Visibility)
                {
                    continue;
                }
                if (view.Focusable && view.Sensitive)
                {
                    yield return view;
                }
                if (!view.FocusableChildren)
                {
                    continue;
                }
                foreach (var child in Walk(view.children))
                {
                    yield return child;
                }
            }
        }
    }
}
