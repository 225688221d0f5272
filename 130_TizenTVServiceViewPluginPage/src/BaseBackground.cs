/*
 * Base for page backgrounds tied to a scroll view. It stores the scroll view for subclasses and
 * gives no-op defaults, with GetBackgroundLayer returning null, so a subclass overrides only the
 * hooks it needs.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ScrollView;
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal partial class BaseBackground
    {
        protected BaseScrollView bgScrollView = null;

        public BaseBackground(BaseScrollView bgScrollView)
        {
            this.bgScrollView = bgScrollView;
        }

        public virtual void OnHighContrastChanged()
        {
        }

        public virtual Layout GetBackgroundLayer(int index)
        {
            return null;
        }

        public virtual void Destroy()
        {
        }

        public virtual void UpdateLayerBackground(IReadOnlyList<TileViewModel> layerList)
        {
        }
    }
}
