/*
 * Requests details for a fixed set of tags; TagDetail maps an entry's tag ID, name and
 * sub-category ID. The constructor sends the default parameters plus the year, a comma-separated
 * tag-ID list, the member type and a Y/N support flag. It keeps the member type and the flag for
 * logging. ParseData only logs the raw response with those two values and returns true, so TagList
 * stays the empty list created in the constructor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class TagDetail
    {
        [JsonProperty("tag_id")]
        public string TagID { get; set; }
        [JsonProperty("tag_name")]
        public string TagName { get; set; }
        [JsonProperty("sub_ctg_id")]
        public string CategoryID { get; set; }
    }

    internal class ServerGetTagDetail : ServerSyncBase
    {
        public List<TagDetail> TagList { get; set; }
        public string MemberType { get; set; }
        public string SupportArtStore { get; set; }

        public ServerGetTagDetail(string memberType, bool isSupportArtStore)
        {
            TagList = new List<TagDetail>();

            API = ServerDefine.APIName.TagDetail;
            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());
            Param.Add(ServerDefine.ParameterKey.TagID, GetTags());
            MemberType = memberType;
            Param.Add(ServerDefine.ParameterKey.MemberType, MemberType);
            SupportArtStore = isSupportArtStore ? "Y" : "N";
            Param.Add(ServerDefine.ParameterKey.SupportCountry, SupportArtStore);
        }

        public override bool ParseData(JObject jo)
        {
            ArtLog.E("[" + MemberType + "][" + SupportArtStore + "] " + RawData + " ");
            return true;
        }

        /// <summary>
        /// Joins twelve TAGID values with commas and no spaces, in a fixed order. Each value is
        /// cast to int before ToString, so the list holds numbers rather than member names.
        /// </summary>
        string GetTags()
        {
            string tags = ((int)ServerDefine.TAGID.PHOTOGRAPH).ToString() + ","
                + ((int)ServerDefine.TAGID.MODERN_ART).ToString() + ""
                + "," + ((int)ServerDefine.TAGID.RENAISSANCE).ToString() + ","
                + ((int)ServerDefine.TAGID.ISLAMIC_ART).ToString() + ","
                + ((int)ServerDefine.TAGID.ASIAN_ART).ToString() + ","
                + ((int)ServerDefine.TAGID.ILLUSTRATION).ToString() + ","
                + ((int)ServerDefine.TAGID.DIGITAL_ART).ToString() + ","
                + ((int)ServerDefine.TAGID.PORTRAITS).ToString() + ","
                + ((int)ServerDefine.TAGID.LANDSCAPE).ToString() + ","
                + ((int)ServerDefine.TAGID.ABSTRACT).ToString() + ","
                + ((int)ServerDefine.TAGID.SCULPTURE).ToString() + ","
                + ((int)ServerDefine.TAGID.CULTURAL_ART).ToString();

            ArtLog.E("tags:" + tags);
            return tags;
        }
    }
}
