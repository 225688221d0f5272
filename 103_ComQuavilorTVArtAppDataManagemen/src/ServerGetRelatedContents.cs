/*
 * Requests the contents related to one content ID. The constructor builds its own parameter set of
 * country, model, content ID and panel resolution instead of the default parameters. ParseData
 * copies the RSP related-ID array into RelatedContentIDList as strings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetRelatedContents : ServerSyncBase
    {
        public List<string> RelatedContentIDList { get; set; } = new List<string>();
        public string CurrencySymbolPosition { get; set; } = string.Empty;

        public ServerGetRelatedContents(string contentID)
        {
            API = ServerDefine.APIName.RelatedContents;
            Param = new Dictionary<string, string>()
            {
                [ServerDefine.ParameterKey.Country] = VconfKeyUtil.GetCountryCode(),
                [ServerDefine.ParameterKey.ModelID] = VconfKeyUtil.GetModelID(),
                [ServerDefine.ParameterKey.ContentID] = contentID,
                [ServerDefine.ParameterKey.ResolutionType] = PanelInfo.CurrentResolution.ToString(),
            };
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                var id = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.RelatedContents.ID]?.ToString();
                // The cast throws if the value is not an array. If the key is missing, relatedIDs
                // is null and the ToObject call below throws, so both cases fail the parse.
                var relatedIDs = (JArray)jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.RelatedContents.RelatedIDs];

                RelatedContentIDList = relatedIDs.ToObject<List<string>>();

                ArtLog.I($"[{id}][{RelatedContentIDList?.Count}] {RawData}");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }
    }
}
