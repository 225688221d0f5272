/*
 * Fetches the home-screen layout of rows, sections and items. The request sends the last known
 * version so the server can report whether the layout changed. When the reply says the version
 * matches, ParseData sets IsSameVersion and stops before touching rows. Otherwise it deserializes
 * the rows and tags each section with its row ID. It also records the featured art-store section,
 * flags sections that contain personal items, and numbers each section's items from 1. Callers
 * read the properties after ParseData returns.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class ServerGetHomescreenConfig : ServerSyncBase
    {
        /// <summary>
        /// Starts empty and is replaced by the deserialized row list. On a version match or a
        /// missing RSP it stays at its initial value.
        /// </summary>
        public List<HomeRow> HomeRowList { get; set; } = new List<HomeRow>();
        public HomeSection FeaturedSection { get; set; }
        public string PreviousVersion { get; set; } = string.Empty;
        public string Version { get; set; }
        public string UpdatedVersion { get; set; }
        public string DynamicThumbVersion { get; set; } = string.Empty;
        public bool IsSameVersion { get; set; }

        /// <summary>
        /// This constructor sets no API, header or parameters.
        /// </summary>
        public ServerGetHomescreenConfig() { }

        /// <summary>
        /// previousVersion defaults to the text "null", the same marker used when an empty version
        /// is passed.
        /// </summary>
        public ServerGetHomescreenConfig(string type, bool isSupportArtStore, string previousVersion = "null")
        {
            this.HomeRowList = new List<HomeRow>();
            API = ServerDefine.APIName.HomescreenConfig;
            Header = GetDeviceUniqueID();
            Param = GetDefaultParam();

            Param.Add(ServerDefine.ParameterKey.MemberType, type);
            string supportCountry = isSupportArtStore ? "Y" : "N";
            Param.Add(ServerDefine.ParameterKey.SupportCountry, supportCountry);
            var resolutionType = PanelInfo.CurrentResolution.ToString();
            Param.Add(ServerDefine.ParameterKey.ResolutionType, resolutionType);
            // Stored as well as sent, so the parse log can show the input version next to the
            // server's.
            this.PreviousVersion = string.IsNullOrEmpty(previousVersion) ? "null" : previousVersion;
            Param.Add(ServerDefine.ParameterKey.Version, this.PreviousVersion);
            if (SSOControl.Instance.IsSSOLoginStatus())
            {
                ClientID = ServerDefine.AppServiceID;
            }
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                // A reply without RSP is logged but still returns true, with every result property
                // left at its default.
                if (jo[ServerDefine.DataKey.RSP] != null)
                {
                    var rspRawData = jo[ServerDefine.DataKey.RSP].ToString();
                    this.Version = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Homescreen.ConfigUpdateDate]?.ToString();
                    // UpdatedVersion mirrors Version, both taken from the config update date.
                    this.UpdatedVersion = this.Version;
                    var rowCount = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Homescreen.RowCount]?.ToString();
                    var versionMatch = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Homescreen.VersionMatch]?.ToString();
                    this.DynamicThumbVersion = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Homescreen.DynamicThumbVersion]?.ToString();
                    ArtLog.E("[homeConfig][Version] input(" + this.PreviousVersion + "),server(" + this.Version + "),dynamic(" + DynamicThumbVersion + ") /rowCount(" + rowCount + ")");
                    // Only the exact string "Y" counts as a match. Anything else, including a
                    // missing field, goes on to parse rows.
                    if(versionMatch == "Y")
                    {
                        this.IsSameVersion = true;
                        ArtLog.E(rspRawData);
                        ArtLog.E("[homeConfig] versionMatch(" + versionMatch + "). IsSameVersion is ture.");
                        return true;
                    }

                    var rowData = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Homescreen.Row]?.ToString();
                    this.HomeRowList = JsonConvert.DeserializeObject<List<HomeRow>>(rowData);

                    // parse row data
                    if (this.HomeRowList != null)
                    {
                        // Each row's SectionList must be non-null; a null list throws in the inner
                        // loop and the method returns false.
                        foreach (var row in this.HomeRowList)
                        {
                            ArtLog.E("[row][" + row.RowOrder + "] " + row.RowID);
                            // parse section data
                            foreach (var section in row.SectionList)
                            {
                                // Each section is stamped with its owning row's ID so it can be
                                // traced back after being taken out of the list.
                                section.RowID = row.RowID;
                                ArtLog.E("    " + section.ToString());

                                // Two section types qualify as featured. If several sections match
                                // across rows, the last one visited is kept.
                                if (section.SectionType == "SEC_ART_STORE_FEATURED" || section.SectionType == "SEC_ART_STORE_FEATURED_SLIDESHOW")
                                {
                                    this.FeaturedSection = section;
                                }

                                // parse personal item
                                if (section.Items == null)
                                {
                                    // A section without items keeps its default HasPersonalItem,
                                    // and no item numbering happens for it.
                                    ArtLog.E("        section.Items is null");
                                    continue;
                                }
                                else
                                {
                                    // Numbering restarts per section: three items become 1, 2 and
                                    // 3 in list order.
                                    int index = 0;
                                    foreach (var item in section.Items)
                                    {
                                        // Only the exact command "personal" sets the flag. Nothing
                                        // here clears it back to false.
                                        if (item.Command == "personal")
                                        {
                                            section.HasPersonalItem = true;
                                        }
                                        item.Index = ++index;
                                        ArtLog.E("        " + item.ToString());
                                    }
                                }
                            }
                        }
                    }
                    ArtLog.E("=====================================================================================================");
                }
                else
                {
                    ArtLog.E("[homeConfig] RSP value is null");
                }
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
