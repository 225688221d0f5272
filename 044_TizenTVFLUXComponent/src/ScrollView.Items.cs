using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ScrollView
    {
        // The views added, in the order they were added (their sibling order may change: the page
        // plug-ins lower their row backgrounds to the bottom, 130).
        readonly List<View> addOrder = new List<View>();

        public override void Add(View child)
        {
            base.Add(child);
            if (child != null && child.GetParent() == this)
            {
                addOrder.Remove(child);
                addOrder.Add(child);
            }
        }

        /// <summary>The shown items of the content, in the order they were added.</summary>
        IEnumerable<View> Items()
        {
            var shown = LayoutChildren(true).ToList();
            addOrder.RemoveAll(v => v.GetParent() != this);
            return addOrder.Where(shown.Contains).Concat(shown.Where(v => !addOrder.Contains(v))).ToList();
        }
    }
}
