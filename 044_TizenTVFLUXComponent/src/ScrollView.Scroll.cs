/*
 * Scrolls a view's first laid-out child vertically so that a nested view comes into sight, and
 * raises ScrollEvent when the offset actually changed.
 */
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ScrollView
    {
        /// <summary>Raised when the content scrolls (its position changes).</summary>
        public event global::System.EventHandler<ScrollEventArgs> ScrollEvent;

        /// <summary>Scrolls the content so that the view inside it is within the area (no motion is drawn).</summary>
        public void RequestChildOnScreen(View child, bool useMotion)
        {
            // The first entry of LayoutChildren, hidden children included, is taken as the
            // scrolled content.
            View content = null;
            foreach (var c in LayoutChildren(false))
            {
                content = c;
                break;
            }
            if (content == null || child == null || !Contains(child))
            {
                return;
            }
            float before = scrollY;
            // Both positions are on-screen positions, so their difference is the child's offset
            // inside the content whatever the current scroll.
            float top = child.ScreenPosition.Y - content.ScreenPosition.Y;
            float bottom = top + child.SizeHeight;
            // Example: area 300 high, scrollY 0, child spanning 350..400. It is not above the
            // area, but 400 > 0 + 300, so scrollY becomes 400 - 300 = 100 and the child's bottom
            // meets the area's bottom.
            if (top < scrollY)
            {
                scrollY = top;
            }
            else if (bottom > scrollY + InnerHeight)
            {
                scrollY = bottom - InnerHeight;
            }
            // Keeps the offset between 0 and how far the content overhangs the area; content
            // shorter than the area always stays at 0.
            scrollY = global::System.Math.Clamp(scrollY, 0, global::System.Math.Max(0, content.SizeHeight - InnerHeight));
            PlaceChild(content, PaddingLeft, PaddingTop - scrollY);
            RaiseScrolled(before);
        }

        void RaiseScrolled(float before)
        {
            // Comparing with the offset taken before the move means only a real change raises the
            // event.
            if (before != scrollY)
            {
                ScrollEvent?.Invoke(this, new ScrollEventArgs());
            }
        }
    }
}
