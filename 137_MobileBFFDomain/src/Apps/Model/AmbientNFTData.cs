/*
 * Carries a target app id together with its NFT data string.
 */
namespace MobileBFF.Domain.Apps.Model
{
    public class AmbientNFTData
    {
        public string targetAppId { get; set; }
        public string data { get; set; }
    }
}
