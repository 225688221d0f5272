using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ScrollView
    {
        /// <summary>
        /// With a preset that has a content layout (element "AnimatableScrollLayout", CScrollViewV02)
        /// the views added to the scroll view go into that layout, which scrolls as one.
        /// </summary>
        public override void Add(View child)
        {
            if (GetElement("AnimatableScrollLayout") is Layout content && child != content && child != null)
            {
                content.Add(child);
                return;
            }
            base.Add(child);
        }

        public override void Remove(View child)
        {
            if (GetElement("AnimatableScrollLayout") is Layout content && child != null && child.GetParent() == content)
            {
                content.Remove(child);
                return;
            }
            base.Remove(child);
        }
    }

    /// <summary>
    /// A scroll view's content layout: its children one under the other in the order they were
    /// added (the page plug-ins lower their row backgrounds to the bottom after adding them, 130).
    /// </summary>
    internal class ScrollContentLayout : Layout
    {
        readonly List<View> addOrder = new List<View>();

        public ScrollContentLayout() : base(LayoutTypes.Vertical)
        {
        }

        public override void Add(View child)
        {
            base.Add(child);
            if (child != null && child.GetParent() == this)
            {
                addOrder.Remove(child);
                addOrder.Add(child);
            }
        }

        internal override IEnumerable<View> LayoutChildren(bool shownOnly)
        {
            var children = base.LayoutChildren(shownOnly).ToList();
            addOrder.RemoveAll(v => v.GetParent() != this);
            return addOrder.Where(children.Contains).Concat(children.Where(v => !addOrder.Contains(v))).ToList();
        }
    }
}
