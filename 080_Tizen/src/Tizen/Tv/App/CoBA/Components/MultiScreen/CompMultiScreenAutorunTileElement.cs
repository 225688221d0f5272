/*
 * Provides the single element of the autorun tile. Each Update replaces UIJson with the
 * autorun-tile UI data produced by a new ResourceMultiScreen, passing an empty string as the
 * second argument.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class CompMultiScreenAutorunTileElement : Element
    {
        public CompMultiScreenAutorunTileElement(Entity parent)
            : base(parent)
        {
        }

        public override void Update()
        {
            UIJson = UIData();
        }

        string UIData()
        {
            var ui = new ResourceMultiScreen();

            return ui.Data(ResourceMultiScreen.UIType.MULTISCREEN_AUTORUN_TILE, string.Empty);
        }
    }
}
