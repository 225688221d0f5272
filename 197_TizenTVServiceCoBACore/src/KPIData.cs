/*
 * Holds one home KPI event as a set of public fields and turns them, through reflection, into the
 * event name, the category and a compact JSON description. The caller fills the fields for the
 * event kind, then calls GetEventInformation with that kind.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// One KPI event of the home: its kind (TcName) and the values it reports. KPILogger sends it
    /// with the event name, category and description that GetEventInformation gives.
    /// </summary>
    internal class KPIData
    {
        public enum TcNameType
        {
            MENU,
            LANDING_MEDIA,
            LANDING_SIDEBAR,
            IMPRESSION_MEDIA,
            CONTENT_IMPRESSION_HOME,
            VW_CONTENT_IMPRESSION_HOME,
            GROUP_IMPRESSION_HOME,
            CONTENT_CLICK_HOME,
            VW_CONTENT_CLICK_HOME,
            SELECT_LAUNCHER,
            SELECT_ICON,
            SELECT_MOVE,
            SELECT_ADDTOHOME,
            SELECT_MAXPOP,
            SELECT_PIG,
            VW_SELECT_PIG,
            SELECT_SHORTCUT,
            VW_SELECT_SHORTCUT,
            DEL_LAUNCHER,
            DISABLE_TVPLUS,
        }

        /// <summary>
        /// Private, so the field scan below does not pick it up; every event gets this category.
        /// </summary>
        private const string Category = "HOME";

        /// <summary>
        /// Not part of the description: GetEventInformation leaves it out by name.
        /// </summary>
        public TcNameType TcName;
        public string InReference;
        public string ExtraReference;
        public string ugTargetGruop;
        public string TileID;
        public int PositionIndex;
        public int OrigianlPositionIndex;
        public int TileCount;
        public string ContentType;
        public string ContentInfo;
        public string ContentTitles;
        public string ContentPos;
        public string GroupTitle;
        public string GroupPos;
        public string ClickType;
        public int TimeFocus;
        public string ActionInfo;
        public string SourceType;
        public string SourceInfo;
        public string IDList;
        public string TypeList;
        public string InfoList;
        public int RowNum;
        public string RowTitles;
        public string RowIDs;
        public string HideReason;
        public string BarReference;
        public string BarHideReason;
        public int Duration;
        public int AutoStart;
        public int AppBooting;
        public int AccCount;
        public int AccPos;
        public string AccSecInfo;
        public string AccType;
        public string AccInfo;
        public string AccTypeList;
        public string AccInfoList;
        public RemoteType CurrentRemoteType;

        /// <summary>
        /// The event's name (its kind), category and description: the values that are set, as a
        /// JSON object.
        /// </summary>
        public void GetEventInformation(TcNameType tcName, out string eventName, out string category, out string desc)
        {
            // Uses the argument, so eventName follows tcName even if it differs from the TcName
            // field.
            eventName = tcName.ToString();
            category = Category;
            var values = new JObject();
            // GetFields() returns only the public fields, each written under its own name as the
            // JSON key, so renaming a field renames its key in the report.
            foreach (var field in typeof(KPIData).GetFields())
            {
                if (field.Name == nameof(TcName))
                {
                    continue;
                }
                object value = field.GetValue(this);
                // Only null strings drop out; int fields are never null, so they are always
                // written, 0 included. A string field left null is absent, while PositionIndex
                // left at 0 still appears as "PositionIndex":0.
                if (value != null)
                {
                    // Enum values such as CurrentRemoteType are written by name rather than by
                    // number.
                    values.Add(field.Name, JToken.FromObject(field.FieldType.IsEnum ? value.ToString() : value));
                }
            }
            // Formatting.None writes the JSON on one line with no spaces.
            desc = values.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
