/*
 * Holds one category row for the content browser: its group identity, a CategoryData record and a
 * list of SectionBase children, each carrying its own TileList. Subclasses fill Data and
 * SectionList through ParseData, and then CheckDataChanged compares that tree, serialized to JSON,
 * with what PMWrapper holds under PM_ID and the child IDs. When they differ, SetDataToPM rewrites
 * the whole tree, the child lists and the group tag entry, then notifies. PM_ID must be assigned
 * before either method runs, since every lookup is keyed by it or by the children's PM_IDs.
 */
using ContentsBrowser.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.Applications;

using TvSApp = Tizen.TV.Service.CoBA.Common;
using MyApp = ContentsBrowser.Common;

namespace ContentsBrowser
{
    public class CategoryBase
    {
        /// <summary>
        /// Key of this category in PMWrapper; CheckDataChanged calls Contains on it, so it must be
        /// non-null before that call.
        /// </summary>
        public string PM_ID { get; set; }

        private string groupID = "";
        public string GroupID
        {
            get
            {
                return this.groupID;
            }
        }

        private GROUP_TYPE groupType = GROUP_TYPE.NONE;
        public GROUP_TYPE GroupType
        {
            get
            {
                return this.groupType;
            }
        }

        /// <summary>
        /// Used as a separate PMWrapper key by AddGroupTagToPM, which stores the component ID under
        /// it.
        /// </summary>
        private string groupTag = "";
        public string GroupTag
        {
            get
            {
                return this.groupTag;
            }
        }

        public int ItemCount { get; set; }

        private CategoryData categoryData = null;
        public CategoryData Data
        {
            get
            {
                return this.categoryData;
            }
        }

        private List<SectionBase> sectionList = null;
        public List<SectionBase> SectionList
        {
            get
            {
                return this.sectionList;
            }
        }

        /// <summary>
        /// NONE is -1, so ADVERTISEMENT is 0 and the rest count up from there; MAX lies past the
        /// last real type. In this class only DEDICATED changes behavior, by choosing the component
        /// ID prefix.
        /// </summary>
        public enum GROUP_TYPE
        {
            NONE = -1,
            ADVERTISEMENT,
            BOOKMARK,
            CONTINUEWATCHING,
            DEDICATED,
            ONGOING,
            PROGRAM,
            TVPLUS,
            TVPLUSBYPASS,
            SEARCH,
            COMBINATION,
            OPTIONS,
            LIVECONTENT,
            MAX,
        }

        /// <summary>
        /// Data and SectionList are created here, so they are non-null from construction on; PM_ID
        /// is not set here and stays null until assigned.
        /// </summary>
        public CategoryBase(string groupID, GROUP_TYPE group_type, string group_tag)
        {
            this.categoryData = new CategoryData();
            this.sectionList = new List<SectionBase>();

            this.ItemCount = 0;

            this.groupID = groupID;
            this.groupType = group_type;
            this.groupTag = group_tag;
        }

        ~CategoryBase()
        {
            this.categoryData = null;
            this.sectionList?.Clear();
            this.sectionList = null;
        }

        /// <summary>
        /// The base version ignores both arguments and returns false; subclasses override it to
        /// populate Data and SectionList.
        /// </summary>
        public virtual bool ParseData(int categoryIndex, MyApp.SafeJsonElement data = null)
        {
            return false;
        }

        /// <summary>
        /// Serialized with JsonMapper.ToJson both when stored and when compared, so the comparison
        /// is a plain string match: any change to a property value or its default changes the JSON
        /// and makes CheckDataChanged report a difference.
        /// </summary>
        public class CategoryData
        {
            public string type { get; set; } // "CategoryLayer"
            public string title { get; set; }
            public string subtitle { get; set; }
            public string bg_color { get; set; }
            public string focused_bg_icon { get; set; }
            public string unfocused_bg_icon { get; set; }
            public string row_id { get; set; }
            public string row_position { get; set; }
            public string is_bookmark_row { get; set; }
            public string row_identifier { get; set; }
            /// <summary>
            /// Unlike the other string fields, which the constructor sets to "", this one starts as
            /// the text "false".
            /// </summary>
            public string is_tvplus_row { get; set; } = "false";

            public int priority { get; set; } = 0;

            public GROUP_TYPE group_type { get; set; } = GROUP_TYPE.NONE;

            public ExtensionData extension { get; set; } = new ExtensionData();

            public CategoryData()
            {
                type = "CategoryLayer";
                title = "";
                subtitle = "";
                bg_color = "";
                focused_bg_icon = "";
                unfocused_bg_icon = "";
                row_id = "";
                row_position = "";
                is_bookmark_row = "";
                row_identifier = "";
            }

            /// <summary>
            /// Defaults to a "list" layer with style "smallcontent01"; the other two strings start
            /// empty and force_update starts false.
            /// </summary>
            public class ExtensionData
            {
                public string layer_type { get; set; }
                public string layer_style { get; set; }
                public string description_type { get; set; }
                public string layer_focus_type { get; set; }
                public bool force_update { get; set; } // "false"

                public ExtensionData()
                {
                    layer_type = "list";
                    layer_style = "smallcontent01";
                    description_type = "";
                    layer_focus_type = "";
                    force_update = false;
                }
            }
        }

        /// <summary>
        /// Returns true at the first mismatch, checking in this order: category JSON, section
        /// count, each section's JSON, its tile count, then each tile's JSON; false only if all
        /// match. For example, with 3 local sections and 2 PM children it returns true at the count
        /// check without looking at any section.
        /// </summary>
        protected bool CheckDataChanged()
        {
            TvSApp.FSLogger.InfoC("[CBHome] PM_ID = %s1, title = %s2", PM_ID, Data?.title);

            string newCategoryData = MyApp.JsonMapper.ToJson(this.Data);
            string pmCategoryData = PMWrapper.Instance.Data(this.PM_ID);
            TvSApp.FSLogger.InfoC("[CBHome] newCategoryData =  %s1", newCategoryData);
            TvSApp.FSLogger.InfoC("[CBHome] pmCategoryData =  %s1", pmCategoryData);

            if (newCategoryData != pmCategoryData)
            {
                TvSApp.FSLogger.InfoC("[CBHome] data is not same for category");
                return true;
            }

            int clientSectionCount = this.SectionList.Count;
            int pmSectionCount = 0;
            // A null child array counts as zero children, so a category with no sections matches a
            // PM entry that has no child list.
            if (PMWrapper.Instance.Childs(this.PM_ID) != null)
            {
                pmSectionCount = PMWrapper.Instance.Childs(this.PM_ID).Length;
            }
            TvSApp.FSLogger.InfoC("[CBHome] newSectionCount = %d1, pmSectionCount = %d2", clientSectionCount, pmSectionCount);

            if (clientSectionCount != pmSectionCount)
            {
                TvSApp.FSLogger.InfoC("[CBHome] section count is not same");
                return true;
            }

            for (int sectionIndex = 0; sectionIndex < clientSectionCount; sectionIndex++)
            {
                // For ON NOW groups the section JSON comparison is skipped, but tile counts and
                // tile JSON are still compared.
                if (!this.PM_ID.Contains(CommonDefines.GROUP_ID_ONNOW))
                {
                    string newSectionData = MyApp.JsonMapper.ToJson(this.SectionList[sectionIndex].Data);
                    string pmSectionData = PMWrapper.Instance.Data(this.SectionList[sectionIndex].PM_ID);
                    TvSApp.FSLogger.InfoC("[CBHome] newSectionData =  %s1", newSectionData);
                    TvSApp.FSLogger.InfoC("[CBHome] pmSectionData =  %s1", pmSectionData);

                    if (newSectionData != pmSectionData)
                    {
                        TvSApp.FSLogger.InfoC("[CBHome] data is not same for sectionIndex = %d1", sectionIndex);
                        TvSApp.FSLogger.InfoC("[CBHome] newSectionData =  %s1", newSectionData);
                        TvSApp.FSLogger.InfoC("[CBHome] pmSectionData =  %s1", pmSectionData);
                        return true;
                    }
                }

                // Tile count is compared against the PM children of the section's own PM_ID, with
                // null again counting as zero.
                int clientTileCount = this.SectionList[sectionIndex].TileList.Count;
                int pmTileCount = 0;
                if (PMWrapper.Instance.Childs(this.SectionList[sectionIndex].PM_ID) != null)
                {
                    pmTileCount = PMWrapper.Instance.Childs(this.SectionList[sectionIndex].PM_ID).Length;
                }
                TvSApp.FSLogger.InfoC("[CBHome] newTileCount = %d1, pmTileCount = %d2", clientTileCount, pmTileCount);

                if (clientTileCount != pmTileCount)
                {
                    TvSApp.FSLogger.InfoC("[CBHome] tile count is not same");
                    return true;
                }

                for (int tileIndex = 0; tileIndex < clientTileCount; tileIndex++)
                {
                    string pmTileData = PMWrapper.Instance.Data(this.SectionList[sectionIndex].TileList[tileIndex].PM_ID);
                    string newTileData = MyApp.JsonMapper.ToJson(this.SectionList[sectionIndex].TileList[tileIndex].Data);

                    if (pmTileData != newTileData)
                    {
                        TvSApp.FSLogger.InfoC("[CBHome] data is not same for tileIndex = %d1", tileIndex);
                        TvSApp.FSLogger.InfoC("[CBHome] pmTileData =  %s1", pmTileData);
                        TvSApp.FSLogger.InfoC("[CBHome] newTileData =  %s1", newTileData);
                        return true;
                    }
                }
            }

            TvSApp.FSLogger.InfoC("[CBHome] data is same. return false");
            return false;
        }

        /// <summary>
        /// Writes every value with notify false, then links parents to children, so listeners are
        /// told only after the tree is complete. Thread.Sleep(1) between writes briefly yields the
        /// thread during large updates.
        /// </summary>
        protected void SetDataToPM()
        {
            TvSApp.FSLogger.ErrorC("[CBHome] Data changed for %s1, title = %s2", PM_ID, Data?.title);

            List<string> list = new List<string>();

            // The existing category entry is removed before being rewritten with the current Data
            // JSON.
            PMWrapper.Instance.Remove(this.PM_ID, false);
            PMWrapper.Instance.Set(this.PM_ID, MyApp.JsonMapper.ToJson(this.Data), false);

            AddGroupTagToPM();

            TvSApp.FSLogger.InfoC("[CBHome] this.SectionList.Count = %d1", this.SectionList.Count);
            for (int sectionIndex = 0; sectionIndex < this.SectionList.Count; sectionIndex++)
            {
                Thread.Sleep(1);

                // Each section's tiles are written before the section's own entry.
                int tileCount = this.SectionList[sectionIndex].TileList.Count;
                for (int tileIndex = 0; tileIndex < tileCount; tileIndex++)
                {
                    PMWrapper.Instance.Set(this.SectionList[sectionIndex].TileList[tileIndex].PM_ID, MyApp.JsonMapper.ToJson(this.SectionList[sectionIndex].TileList[tileIndex].Data), false);
                    Thread.Sleep(1);
                }

                // A section with additionalData is stored as a reduced object holding only type,
                // title and additional_section_id instead of its full Data JSON.
                if (string.IsNullOrEmpty(this.SectionList[sectionIndex].Data.additionalData))
                {
                    PMWrapper.Instance.Set(this.SectionList[sectionIndex].PM_ID, MyApp.JsonMapper.ToJson(this.SectionList[sectionIndex].Data), false);
                }
                else
                {
                    Dictionary<string, object> item = new Dictionary<string, object>
                    {
                        { "type", this.SectionList[sectionIndex].Data.type },
                        { "title", this.SectionList[sectionIndex].Data.title },
                        { "additional_section_id", this.SectionList[sectionIndex].Data.additionalData }
                    };
                    PMWrapper.Instance.Set(this.SectionList[sectionIndex].PM_ID, item.ToJsonString(), false);
                }
            }
            // Section PM_IDs are collected in SectionList order, so the stored child order follows
            // the local list.
            for (int i = 0; i < this.SectionList.Count; i++)
            {
                TvSApp.FSLogger.InfoC("[CBHome] Section PM_ID = %s1", this.SectionList[i].PM_ID);
                list.Add(this.SectionList[i].PM_ID);
            }
            PMWrapper.Instance.SetChilds(this.PM_ID, list, false);
            // Only the last section's SetChilds call notifies. With 3 sections, indices 0 and 1
            // pass false and index 2 passes true; with no sections, no section call is made at
            // all.
            for (int i = 0; i < this.SectionList.Count; i++)
            {
                bool doNotify = false;
                if (i == this.SectionList.Count - 1)
                {
                    doNotify = true;
                }
                List<string> list2 = new List<string>();
                for (int j = 0; j < this.SectionList[i].TileList.Count; j++)
                {
                    list2.Add(this.SectionList[i].TileList[j].PM_ID);
                    Thread.Sleep(1);
                }
                PMWrapper.Instance.SetChilds(this.SectionList[i].PM_ID, list2, doNotify);
            }

            // Always notifies the category itself at the end, even when there are no sections.
            PMWrapper.Instance.Notify(this.PM_ID);
        }

        /// <summary>
        /// The base version only logs; subclasses override it to apply lock state to a tile.
        /// </summary>
        public virtual void UpdateLock(TileBase.TileData tile, string tileId, bool isLast = false)
        {
            TvSApp.FSLogger.InfoC("[CBHome] UpdateLock - parent");
        }

        /* Group Tag */
        private void AddGroupTagToPM()
        {
            TvSApp.FSLogger.InfoC("[CBHome]");
            string component_id = "";

            // The prefix depends on the group type: with PM_ID "abc", DEDICATED gives
            // "d/webapp@abc" and every other type gives "d/dhcategory@abc".
            if (groupType == GROUP_TYPE.DEDICATED)
            {
                component_id = "d/webapp@" + this.PM_ID;
            }
            else
            {
                component_id = "d/dhcategory@" + this.PM_ID;
            }
            TvSApp.FSLogger.InfoC("[CBHome]");

            // The tag entry is replaced rather than merged, leaving a single ComponentID pointing
            // back at this category's PM_ID.
            PMWrapper.Instance.Remove(groupTag, false);
            TvSApp.FSLogger.InfoC("[CBHome]");

            Dictionary<string, object> item = new Dictionary<string, object>
            {
                { "ComponentID", component_id }
            };
            PMWrapper.Instance.Set(groupTag, item.ToJsonString(), false);
        }
    }
}
