using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A vertical scroll area: its content (the views added to it) is laid out at its own height
    /// and moved up so that the focused view inside it stays within the area; Update lays it out
    /// again. Nothing is clipped here: the content's position shows how far it scrolled.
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
            var content = LayoutChildren(false).FirstOrDefault();
            if (content == null)
            {
                return;
            }
            float before = scrollY;
            float limit = global::System.Math.Max(0, content.SizeHeight - InnerHeight);
            var focused = FocusManager.Instance.GetCurrentFocusView();
            if (focused != null && Contains(focused))
            {
                // The focused view's top and bottom within the content.
                float top = focused.ScreenPosition.Y - content.ScreenPosition.Y;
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
            PlaceChild(content, PaddingLeft, PaddingTop - scrollY);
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
