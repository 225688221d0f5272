using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ComponentBase
    {
        /// <summary>Hangs a view under the component as a plain child (not laid out by it).</summary>
        public void Attach(View child)
        {
            if (child != null && child.GetParent() != this)
            {
                Add(child);
            }
        }

        /// <summary>Takes a view hung with Attach off the component.</summary>
        public void Detach(View child)
        {
            if (child != null && child.GetParent() == this)
            {
                Remove(child);
            }
        }
    }
}
