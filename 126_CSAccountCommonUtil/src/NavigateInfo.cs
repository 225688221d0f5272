/*
 * Describes one navigation request between pages: source and target page IDs, stack level, clear
 * level, page parameters, page info and, for restoring the page stack, the app-control arguments.
 * The constructor starts with stack level 1, clear level 0, both IDs set to eNone and the rest
 * null.
 */
using Tizen.Applications;

namespace CSAccount.Common_Util
{
    public class NavigateInfo
    {
        /// <summary>
        /// Level values kept as named numbers: 1, 99, 8 and 9.
        /// </summary>
        public static readonly int NormalLevel = 1;
        public static readonly int PartialLevel = 99;
        public static readonly int PageStackClean = 8;
        public static readonly int PageStackCleanWithRootTemplate = 9;

        public NavigateInfo()
        {
            StackLevel = 1;
            ClearLevel = 0;
            FromViewID = ModulePages.eNone;
            ToViewID = ModulePages.eNone;
            PageParam = null;
            AppReceivedArgs = null;
        }

        public int StackLevel { get; set; }

        public int ClearLevel { get; set; }

        public ModulePages FromViewID { get; set; }

        public ModulePages ToViewID { get; set; }

        public PageInfo Info { get; set; }

        public PageParams PageParam { get; set; }

        // Used for page stack restore
        public AppControlReceivedEventArgs AppReceivedArgs { get; set; }

        /// <summary>
        /// Info is printed after a literal $ sign, and null properties print as empty text rather
        /// than throwing.
        /// </summary>
        public override string ToString()
        {
            return string.Format("FromViewID : {0}; ToViewID : {1} ; PageParams : {2}; PageInfo : ${3}", FromViewID, ToViewID, PageParam, Info);
        }
    }
}
