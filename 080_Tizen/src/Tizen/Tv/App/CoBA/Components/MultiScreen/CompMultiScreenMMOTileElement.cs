/*
 * Element whose UI JSON is fetched anew on every Update from ResourceMultiScreen, using the MMO
 * type and the "2screens" key.
 */
using Log = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class CompMultiScreenMMOTileElement : BPI.Element
    {
        public CompMultiScreenMMOTileElement(BPI.Entity parent) : base(parent) { }

        public override void Update()
        {
            UIJson = this.UIData();
        }

        private string UIData()
        {
            ResourceMultiScreen rsc = new ResourceMultiScreen();
            return rsc.Data(ResourceMultiScreen.UIType.MMO, "2screens");
        }
    }
}
