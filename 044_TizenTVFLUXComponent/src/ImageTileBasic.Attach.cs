using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ImageTileBasic
    {
        /// <summary>Shows the view in the tile (over its main image); a view in the tile already stays.</summary>
        public void Attach(View view)
        {
            if (view != null && view.GetParent() != this)
            {
                view.Unparent();
                Add(view);
            }
        }

        /// <summary>Takes the view out of the tile.</summary>
        public void Detach(View view)
        {
            if (view != null && view.GetParent() == this)
            {
                Remove(view);
            }
        }
    }
}
