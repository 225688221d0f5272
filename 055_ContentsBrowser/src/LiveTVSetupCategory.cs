/*
 * Builds a fixed On Now row for the Live TV setup group without server data. The row holds the
 * category fields and two sections, a Recent layer and a setup layer, and is written to PM only
 * when CheckDataChanged reports a change. The single instance is created eagerly through a private
 * constructor, which runs ParseData once with category index 0. UpdateData repeats the same build
 * later with an index the caller supplies.
 */
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    public class LiveTVSetupCategory : CategoryBase
    {
        /// <summary>
        /// The index UpdateData rebuilds the row with when the title guide changes (DeviceInfo): the
        /// index the row is built with at first.
        /// </summary>
        public enum ContentsContentsIndex
        {
            TitleGuide = 0,
        }

        /// <summary>
        /// Private, so the static instance is the only object. Because the build runs during static
        /// initialization, row_position uses ViewModel.categoryCount as it stands at that moment.
        /// </summary>
        private LiveTVSetupCategory(string groupTag = "On Now")
            : base(CommonDefines.GROUP_ID_LIVETV_SETUP, GROUP_TYPE.ONGOING, groupTag)
        {
            ParseData();
        }

        private static LiveTVSetupCategory instance = new LiveTVSetupCategory("On Now");
        public static LiveTVSetupCategory Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Rebuilds the whole row and returns nothing. categoryIndex only changes row_position: for
        /// example, index 2 with a categoryCount of 6 gives "(3/6)".
        /// </summary>
        public void UpdateData(int categoryIndex = 0)
        {
            PM_ID = CommonDefines.PM_CATEGORY + "_" + GroupID;
            ItemCount = 0;
            Data.title = CBTextResources.Resources.COM_TV_SID_ON_NOW;
            Data.group_type = GROUP_TYPE.ONGOING;
            Data.is_bookmark_row = "n";
            Data.row_id = GroupID;
            Data.row_identifier = "On Now";
            Data.row_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
            Data.priority = 10;
            Data.extension.layer_style = "onnow02";

            //Resets the SectionList
            SectionList.Clear();

            //Adds recent programs section
            int sectionIndex = 0;
            // SectionList was just cleared, so this section lands at index 0 and its PM_ID ends in
            // _0, matching sectionIndex. The setup section that follows gets _1.
            SectionList.Add(new SectionBase());
            SectionList[sectionIndex].Data.additionalData = "s/livetv.pig_layer@Recent";
            SectionList[sectionIndex].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + sectionIndex;
            sectionIndex++;

            //Adds LiveTV Setup Section
            SectionList.Add(new SectionBase());
            SectionList[sectionIndex].Data.additionalData = "s/livetv.setup_layer";
            SectionList[sectionIndex].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + sectionIndex;
            sectionIndex++;

            // SetDataToPM runs only when CheckDataChanged returns true, so a rebuild that
            // CheckDataChanged reports as unchanged writes nothing.
            if (CheckDataChanged())
            {
                SetDataToPM();
            }
        }

        /// <summary>
        /// The data argument is never read, so any payload passed in is ignored. The method builds
        /// the same two sections as UpdateData and always returns true, even when nothing is
        /// written to PM.
        /// </summary>
        public override bool ParseData(int categoryIndex = 0, SafeJsonElement data = null)
        {
            FSLogger.InfoC("[CBHome] [%s1]", s1: "3.23.05121");
            new CBColleciton();

            //Sets the Home LiveTV on now data
            PM_ID = CommonDefines.PM_CATEGORY + "_" + GroupID;
            Data.title = CBTextResources.Resources.COM_TV_SID_ON_NOW;
            ItemCount = 0;
            Data.group_type = GROUP_TYPE.ONGOING;
            Data.is_bookmark_row = "n";
            Data.row_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
            Data.row_id = GroupID;
            Data.row_identifier = "On Now";
            Data.priority = 10;
            Data.extension.layer_style = "onnow02";

            //Resets the SectionList
            SectionList.Clear();

            //Adds recent programs section
            int sectionIndex = 0;
            SectionList.Add(new SectionBase());
            SectionList[sectionIndex].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + sectionIndex;
            SectionList[sectionIndex].Data.additionalData = "s/livetv.pig_layer@Recent";
            sectionIndex++;

            //Adds LiveTV Setup Section
            SectionList.Add(new SectionBase());
            SectionList[sectionIndex].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + sectionIndex;
            SectionList[sectionIndex].Data.additionalData = "s/livetv.setup_layer";
            sectionIndex++;

            if (CheckDataChanged())
            {
                SetDataToPM();
            }
            return true;
        }
    }
}
