using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Layout
    {
        /// <summary>Adds <paramref name="child"/> at <paramref name="index"/> among the children (past the end: after them).</summary>
        public void Insert(int index, View child)
        {
            if (child == null)
            {
                return;
            }
            Add(child);
            child.SiblingOrder = index;
        }

        /// <summary>Adds <paramref name="child"/> after the other children; <paramref name="updateLayout"/> lays them out again now.</summary>
        public void Attach(View child, bool updateLayout)
        {
            if (child == null)
            {
                return;
            }
            Add(child);
            if (updateLayout)
            {
                UpdateLayout();
            }
        }
    }
}
