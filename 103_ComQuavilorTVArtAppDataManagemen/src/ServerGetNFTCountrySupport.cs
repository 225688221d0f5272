/*
 * Asks the server whether NFT content is supported in the current country and stores the RSP
 * support value as a string in Support.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetNFTCountrySupport : ServerSyncBase
    {
        public string Support { get; set; } = string.Empty;

        public ServerGetNFTCountrySupport()
        {
            API = ServerDefine.APIName.NftCountrySupport;
            Param = GetDefaultParam();
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.E(RawData ?? "");

                jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.NFTCountrySupport.Status]?.ToString();
                // Support becomes null if the key is absent, replacing its empty-string default; a
                // missing RSP object throws, and the parse fails.
                Support = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.NFTCountrySupport.Support]?.ToString();
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                return false;
            }

            return true;
        }
    }
}
