using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// How FLUX moves the focus on an arrow key that nobody consumed: each component around the
    /// focused view that manages its focus (<see cref="IFocusManageable"/>: lists, popups) is asked
    /// first, innermost first; a component that lets the focus go passes it to the view set as its
    /// neighbour in that direction, if any; else the focus goes to the nearest focusable view shown
    /// in that direction (not one the focused view sits in, nor one whose area holds it), by the distance along the direction plus CustomWeight percent of the
    /// distance across it (100 by default); on Left and Right a view in the focused view's row comes first.
    /// </summary>
    public partial class AutoFocusAlgorithm : FocusManager.ICustomFocusAlgorithm
    {
        static AutoFocusAlgorithm instance;

        AutoFocusAlgorithm()
        {
        }

        public static AutoFocusAlgorithm Instance => instance ??= new AutoFocusAlgorithm();

        /// <summary>Percent of the distance across the direction added to the distance along it.</summary>
        public int CustomWeight { get; set; } = 100;

        public View GetNextFocusableView(View current, View proposed, View.FocusDirection direction)
        {
            if (current == null)
            {
                return proposed;
            }
            for (var view = current; view != null; view = view.GetParent() as View)
            {
                if (view is IFocusManageable manageable)
                {
                    var next = manageable.GetNextFocusableFluxView(current, direction);
                    if (next != null)
                    {
                        return next;
                    }
                    var neighbour = Neighbour(view, direction);
                    if (neighbour != null)
                    {
                        return neighbour;
                    }
                }
            }
            // With nothing that way the focus stays where it is (the current view comes back).
            return proposed ?? Nearest(current, direction) ?? current;
        }

        static View Neighbour(View view, View.FocusDirection direction)
        {
            switch (direction)
            {
                case View.FocusDirection.Left: return view.LeftFocusableView;
                case View.FocusDirection.Right: return view.RightFocusableView;
                case View.FocusDirection.Up: return view.UpFocusableView;
                case View.FocusDirection.Down: return view.DownFocusableView;
                default: return null;
            }
        }

        View Nearest(View from, View.FocusDirection direction)
        {
            var a = Centre(from);
            View best = null;
            float bestScore = float.MaxValue;
            bool bestInRow = false;
            foreach (var view in Candidates(Window.Get(from)))
            {
                // A view whose area holds the whole focused view (a full-screen root on the same
                // layer, say) lies in no direction from it, as in DALi's focus finder.
                if (view == from || IsAncestor(view, from) || Encloses(view, from))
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
                float score = along + Math.Abs(across) * CustomWeight / 100f;
                // Left and Right keep to the focused view's row: a view beside it beats any view
                // above or below.
                bool inRow = (direction == View.FocusDirection.Left || direction == View.FocusDirection.Right) && SharesRow(view, from);
                if (inRow != bestInRow ? inRow : score < bestScore)
                {
                    bestScore = score;
                    best = view;
                    bestInRow = inRow;
                }
            }
            return best;
        }

        static bool IsAncestor(View view, View of)
        {
            for (var v = of.GetParent() as View; v != null; v = v.GetParent() as View)
            {
                if (v == view)
                {
                    return true;
                }
            }
            return false;
        }

        static bool Encloses(View outer, View inner)
        {
            var p = outer.ScreenPosition;
            var s = outer.CurrentSize;
            var q = inner.ScreenPosition;
            var t = inner.CurrentSize;
            return p.X <= q.X && p.Y <= q.Y && p.X + s.Width >= q.X + t.Width && p.Y + s.Height >= q.Y + t.Height;
        }

        static bool SharesRow(View view, View other)
        {
            float top = view.ScreenPosition.Y, otherTop = other.ScreenPosition.Y;
            return top < otherTop + other.CurrentSize.Height && otherTop < top + view.CurrentSize.Height;
        }

        static Vector2 Centre(View view)
        {
            var p = view.ScreenPosition;
            var s = view.CurrentSize;
            return new Vector2(p.X + s.Width / 2, p.Y + s.Height / 2);
        }

        /// <summary>The focusable, shown views of the window the focus is on.</summary>
        static IEnumerable<View> Candidates(Window window)
        {
            for (uint i = 0; i < window.GetLayerCount(); i++)
            {
                var layer = window.GetLayer(i);
                if (!layer.Visibility)
                {
                    continue;
                }
                foreach (var view in Walk(layer.Children))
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
                foreach (var child in Walk(view.Children))
                {
                    yield return child;
                }
            }
        }
    }
}
