using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A vertical scroll area: its content (the views added to it, one under the other in the
    /// order they were added, hidden ones taking no room) is laid out at its own height and moved
    /// up so that the focused view inside it stays within the area; Update lays it out again.
    /// Nothing is clipped here: the content's position shows how far it scrolled.
    /// </summary>
    public partial class ScrollView : Component
    {
        float scrollY;

        public ScrollView() : this("C_ScrollViewV_01")
        {
        }

        public ScrollView(string preset) : base(preset)
        {
            FocusManager.Instance.FocusChanged += OnFocusChanged;
        }

        /// <summary>How far the content is scrolled up, in pixels.</summary>
        public float ScrollPosition => scrollY;

        public void Update() => UpdateLayout();

        internal override void Arrange()
        {
            foreach (var child in LayoutChildren(false))
            {
                SizeChild(child, InnerWidth, InnerHeight, null, null);
            }
            LayoutDescendants();
            ScrollToFocused();
        }

        /// <summary>The content's height: the shown items one under the other.</summary>
        float ContentHeight => Items().Sum(item => item.SizeHeight);

        /// <summary>Places the shown items one under the other, scrolled up by scrollY.</summary>
        void PlaceItems()
        {
            float y = 0;
            foreach (var item in Items())
            {
                PlaceChild(item, PaddingLeft, PaddingTop - scrollY + y);
                y += item.SizeHeight;
            }
        }

        /// <summary>Where the view's top lies in the content (scroll 0).</summary>
        float ContentTop(View view)
        {
            var first = Items().FirstOrDefault();
            return first == null ? 0 : view.ScreenPosition.Y - (first.ScreenPosition.Y - first.PositionY + PaddingTop - scrollY);
        }

        void OnFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            if (!disposed && e.Current != null && Contains(e.Current))
            {
                ScrollToFocused();
            }
        }

        bool Contains(View view)
        {
            for (var v = view?.GetParent() as View; v != null; v = v.GetParent() as View)
            {
                if (v == this)
                {
                    return true;
                }
            }
            return false;
        }

        void ScrollToFocused()
        {
            if (!Items().Any())
            {
                return;
            }
            float before = scrollY;
            float limit = global::System.Math.Max(0, ContentHeight - InnerHeight);
            PlaceItems();
            var focused = FocusManager.Instance.GetCurrentFocusView();
            if (focused != null && Contains(focused))
            {
                // The focused view's top and bottom within the content.
                float top = ContentTop(focused);
                float bottom = top + focused.SizeHeight;
                if (top < scrollY)
                {
                    scrollY = top;
                }
                else if (bottom > scrollY + InnerHeight)
                {
                    scrollY = bottom - InnerHeight;
                }
            }
            scrollY = global::System.Math.Clamp(scrollY, 0, limit);
            PlaceItems();
            RaiseScrolled(before);
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (!disposed)
            {
                FocusManager.Instance.FocusChanged -= OnFocusChanged;
            }
            base.Dispose(type);
        }
    }
}
