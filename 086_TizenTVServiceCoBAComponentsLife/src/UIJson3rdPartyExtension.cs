/*
 * NFT icon paths for a third-party tile; unset fields serialize as null.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJson3rdPartyExtension
    {
        public string nft_app_icon { get; set; }
        public string nft_tag_icon { get; set; }
        public string default_focused_icon { get; set; }
    }
}
