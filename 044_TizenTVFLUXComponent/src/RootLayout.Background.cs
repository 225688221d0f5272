/*
 * Lets a root layout keep a background tile behind its vertically stacked children. The background
 * is added ahead of the others and left out of the list the layout stacks. On every Arrange it is
 * sized to the whole root and placed at 0,0.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class RootLayout
    {
        TileBackground background;

        /// <summary>A root that stacks its children top to bottom over <paramref name="background"/>, which fills the window behind them.</summary>
        public RootLayout(Layer layer, TileBackground background) : this(layer, LayoutTypes.Vertical)
        {
            this.background = background;
            if (background != null)
            {
                // AddToFirst puts the background ahead of the other children. Its initial size
                // matches the root, which FitWindow has already sized to the window.
                AddToFirst(background);
                background.Size = new Size(SizeWidth, SizeHeight, 0);
            }
        }

        /// <summary>
        /// Filtering the background out keeps the vertical stacking from giving it a slot or moving
        /// the other children down.
        /// </summary>
        internal override IEnumerable<View> LayoutChildren(bool shownOnly)
            => base.LayoutChildren(shownOnly).Where(c => c != background);

        internal override void Arrange()
        {
            // The parent check means a background that has been moved elsewhere is neither sized
            // nor placed by this root.
            if (background != null && background.GetParent() == this)
            {
                SizeChild(background, SizeWidth, SizeHeight, SizeWidth, SizeHeight);
                PlaceChild(background, 0, 0);
            }
            base.Arrange();
        }
    }
}
