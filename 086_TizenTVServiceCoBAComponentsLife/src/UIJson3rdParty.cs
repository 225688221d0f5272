/*
 * A tile that adds an NFT extension, created with every new instance.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJson3rdParty : UIJsonTile
    {
        public UIJson3rdPartyExtension extension { get; set; } = new UIJson3rdPartyExtension();
    }
}
