/*
 * Leaf of the mediator row. It sets no cache, and its only element renders the mediator text card.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleMediatorTile : Component
    {
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleMediatorTile(parent, instanceId);
        }

        public static readonly string CLASS_ID = "d/art.mediator.tile";

        public CompLifestyleMediatorTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestyleMediatorTileElement(this) };
            // Making this element current means its Update produces the tile's JSON.
            CurrentElement = Elements[0];
        }
    }
}
