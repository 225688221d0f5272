/*
 * Builds one synthetic "Combination" row by copying sections and tiles that other categories have
 * already stored in the PM. The ordered category ID list is read from CBLocalStorage, and each
 * category's PM data is loaded only to learn its group type. Ongoing and continue-watching
 * categories are accepted, and so are program categories until one has contributed a non-empty
 * section. For each accepted category, the child sections and their tiles are read back from the
 * PM, at most two tiles per section are kept, and ongoing tiles outside their display window are
 * dropped. Every copy gets a new PM ID under a fixed combination prefix, and the row is then
 * written with SetDataToPM.
 */
using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;
using ContentsBrowser.Common;

namespace ContentsBrowser
{
    /**
     * @Class CombineCategory
     * @brief Combine for ongoing/cw/group
     */
    public class CombineCategory : CategoryBase
    {
        /// <summary>
        /// Uses GROUP_TYPE.COMBINATION; ParseData never reads either categoryIndex or data.
        /// </summary>
        public CombineCategory(string groupID, string groupTag) : base(groupID, GROUP_TYPE.COMBINATION, groupTag)
        {
        }

        /**
         * @brief Parse the data to PM.
         * @param[in] categoryIndex category index
         * @param[in] data category data
         */
        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            FSLogger.InfoC("[CBHome] [%s1]", s1: "3.23.05121");

            // The PM ID is fixed rather than derived from GroupID, so every instance writes to the
            // same PM category.
            PM_ID = CommonDefines.PM_CATEGORY + "_999999";
            Data.type = "GROUP_TYPE_COMBINATION";
            Data.group_type = GROUP_TYPE.COMBINATION;
            Data.title = "Combination";

            // Sections are rebuilt from scratch on each call; if the ID list is missing or empty,
            // or an exception is thrown, the row is still written with whatever sections were
            // added before that point, possibly none.
            SectionList.Clear();

            // Get group ids sequentially
            var groupIDList = JsonMapper.ToObject(CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CATEGORY_ID_LIST));
            if (groupIDList != null && groupIDList["items"] != null && groupIDList["items"].Count > 0)
            {
                try
                {
                    // The order of the stored ID list decides the order of sections in the
                    // combined row.
                    SafeJsonElement groupIDs = groupIDList["items"];
                    int itemCount = groupIDs.Count;
                    // Set to true once a program category adds a section, so later program
                    // categories fail the group-type check below.
                    bool combined = false;
                    FSLogger.InfoC("[CBHome] itemCount = %d1", d1: itemCount);
                    for (int i = 0; i < itemCount; i++)
                    {
                        string pmCategoryID = CommonDefines.PM_CATEGORY + "_" + (string)groupIDs[i];
                        FSLogger.InfoC("[CBHome] PM_ID = %s1", s1: pmCategoryID);
                        if (!string.IsNullOrEmpty(pmCategoryID))
                        {
                            // An empty result means the category has no stored PM data, and the
                            // category is skipped.
                            string pmCategoryData = PMWrapper.Instance.Data(pmCategoryID);
                            FSLogger.InfoC("[CBHome] pmCategoryData = %s1", s1: pmCategoryData);

                            if (!string.IsNullOrEmpty(pmCategoryData))
                            {
                                CategoryData pmCategoryJsonData = JsonMapper.ToObject<CategoryData>(pmCategoryData);
                                if (pmCategoryJsonData == null)
                                {
                                    FSLogger.ErrorC("[CBHome] pmCategoryJsonData is null");
                                }
                                else
                                {
                                    // Only group_type is read from the copy; it decides whether
                                    // the category is taken at all.
                                    GROUP_TYPE groupType = CommonFunctions.Instance.DeepCopy<CategoryData>(pmCategoryJsonData).group_type;
                                    FSLogger.InfoC("[CBHome] groupType = %s1", s1: FSLogger.GetEnumName(groupType));
                                    // Example: for IDs in the order ongoing, program A, program B,
                                    // continue-watching, the row gets ongoing sections, A's
                                    // non-empty sections, nothing from B, then continue-watching
                                    // sections; a program category whose sections all end up empty
                                    // leaves combined false, so the next program category can
                                    // still be used.
                                    if(groupType == GROUP_TYPE.ONGOING || groupType == GROUP_TYPE.CONTINUEWATCHING ||
                                        (groupType == GROUP_TYPE.PROGRAM && !combined))
                                    {
                                        if (groupType == GROUP_TYPE.ONGOING)
                                        {
                                            // An ongoing category needs a non-empty device type
                                            // and a passing CheckSourceIn; if either fails, the
                                            // whole category is skipped through continue.
                                            string deviceType = DeviceInfo.Instance.DeviceType;
                                            if (deviceType == null || deviceType == string.Empty)
                                            {
                                                // Not valid provider setting
                                                FSLogger.ErrorC("[CBHome] provider setting is NOT valid. skip OnNow");
                                                continue;
                                            }

                                            if (!CommonFunctions.Instance.CheckSourceIn())
                                            {
                                                // OnNow is hidden
                                                FSLogger.ErrorC("[CBHome] Source is not in source list, skip OnNow");
                                                continue;
                                            }
                                        }
                                        
                                        int sectionCount = 0;
                                        // A null result means the category has no child sections,
                                        // and nothing is added for it.
                                        string[] pmSectionIDs = PMWrapper.Instance.Childs(pmCategoryID);
                                        if (pmSectionIDs != null)
                                        {
                                            sectionCount = pmSectionIDs.Length;
                                            for (int j = 0; j < sectionCount; j++)
                                            {
                                                string pmSectionData = PMWrapper.Instance.Data(pmSectionIDs[j]);
                                                FSLogger.InfoC("[CBHome] pmSectionData = %s1", s1: pmSectionData);
                                                FSLogger.InfoC("[CBHome] pmSection PM_ID = %s1", s1: pmSectionIDs[j]);

                                                if (!string.IsNullOrEmpty(pmSectionData))
                                                {
                                                    int pmTileCount = 0;

                                                    SectionBase section = new SectionBase();
                                                    section.Data = JsonMapper.ToObject<SectionBase.SectionData>(pmSectionData);
                                                    // The index is SectionList.Count at creation time,
                                                    // which is the slot this section takes if it is
                                                    // kept; with two sections already added this gives
                                                    // "_99999_2", and a section dropped as empty leaves
                                                    // its index to the next one.
                                                    section.PM_ID = CommonDefines.PM_SECTION + "_99999_" + SectionList.Count.ToString();

                                                    string[] pmTileIDs = PMWrapper.Instance.Childs(pmSectionIDs[j]);
                                                    if (pmTileIDs != null)
                                                    {
                                                        pmTileCount = pmTileIDs.Length;
                                                        FSLogger.InfoC("[CBHome] pmTileCount = %d1", d1: pmTileCount);
                                                        
                                                        // Counts only the tiles actually added, so skipped
                                                        // ongoing tiles do not use up the cap, and the loop
                                                        // ends after two tiles are kept.
                                                        int limit_item_count= 0;// App level item count check for Ongiong stable fix

                                                        for (int k = 0; k < pmTileCount && limit_item_count < 2; k++)
                                                        {
                                                            string pmTileID = pmTileIDs[k];
                                                            string pmTileData = PMWrapper.Instance.Data(pmTileIDs[k]);
                                                            TileBase tile = new TileBase();
                                                            tile.Data = JsonMapper.ToObject<TileBase.TileData>(pmTileData);
                                                            // The tile suffix is k, the tile's position among
                                                            // the source tiles, so skipped tiles leave gaps such
                                                            // as "_99999_0_0" followed by "_99999_0_3".
                                                            tile.PM_ID = CommonDefines.PM_TILE + "_99999_" + SectionList.Count.ToString() + "_" + k.ToString();

                                                            // if generating time is out of display_from ~ display_until, don't push tile
                                                            if (groupType == GROUP_TYPE.ONGOING)
                                                            {
                                                                // The window is exclusive at both ends, in Unix
                                                                // seconds: with display_from 1000 and display_until
                                                                // 2000, the tile is kept only while the current time
                                                                // is from 1001 to 1999. ulong.Parse throws on a
                                                                // missing or non-numeric value, and the catch below
                                                                // then ends processing of all remaining categories.
                                                                ulong utcCurrent = Convert.ToUInt64(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                                                                ulong displayFrom = 0;
                                                                ulong displayUntil = 0;
                                                                displayFrom = ulong.Parse(tile.Data.extension.display_from, CultureInfo.InvariantCulture);
                                                                displayUntil = ulong.Parse(tile.Data.extension.display_until, CultureInfo.InvariantCulture);
                                                                FSLogger.InfoC("[CBHome] [%s1][utcCurrent] = %f1, [displayFrom] = %f2, [displayUtil] = %f3",
                                                                    s1: "3.23.05121", f1: utcCurrent, f2: displayFrom, f3: displayUntil);
                                                                if (!(utcCurrent > displayFrom && utcCurrent < displayUntil))
                                                                {
                                                                    continue;
                                                                }
                                                            }
                                                            section.TileList.Add(tile);
                                                            limit_item_count++;
                                                        }
                                                    }

                                                    // Only sections that kept at least one tile are
                                                    // added, and only then does a program category mark
                                                    // combined.
                                                    if (section.TileList != null && section.TileList.Count > 0)
                                                    {
                                                        if (groupType == GROUP_TYPE.PROGRAM)
                                                        {
                                                            FSLogger.InfoC("[CBHome] groupType = %s1", s1: FSLogger.GetEnumName(groupType));
                                                            combined = true;
                                                        }
                                                        SectionList.Add(section);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            FSLogger.InfoC("[CBHome] PM_ID is null or empty");
                        }
                    }
                }
                catch (Exception e)
                {
                    // Sections gathered before the exception stay in SectionList and are still
                    // written below.
                    FSLogger.ErrorC("[CBHome] %s1", s1: e.Message);
                }
            }
            // Written every time, even with no sections, since no change check is made before the
            // write.
            SetDataToPM();
            return true;
        }
    }
}
