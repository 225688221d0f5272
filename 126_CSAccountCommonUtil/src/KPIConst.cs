/*
 * Holds the fixed strings and small data holders used to build KPI log entries. The string
 * constants fill description fields. KPIDataForEV001 carries the extra sign-in details, and
 * StBLState is the page-entry record that the KPI logger pushes onto its page stack to time a
 * page.
 */
using System.Threading;

namespace CSAccount.Common_Util
{
    public class KPIConst
    {
        public static readonly string ETC = "ETC";
        public static readonly string DONE = "DONE";
        public static readonly string EXIT = "exit";
        public static readonly string RETURN = "return";
        public static readonly string YES = "Yes";
        public static readonly string NO = "No";
        public static readonly string CANCEL = "cancel";
        public static readonly string RESENT = "resent";
        public static readonly string TIMEOUT = "Timeout";
        public static readonly string EXIT_KEY = "Exit key";
        public static readonly string RETURN_KEY = "Return key";
        public static readonly string BUTTON = "button";
        public static readonly string SWITCH = "switching";
        public static readonly string MYACCOUNTSIGNOUT = "signout in My Account";
        public static readonly string MYACCOUNTREMOVE = "remove account in My Account";
        public static readonly string THUMBNAIL = "click other one's thumbnail";

        /// <summary>
        /// Builds the exit field of a description; for example, SetExitBy(KPIConst.BUTTON) gives
        /// "exit_by=button".
        /// </summary>
        public static string SetExitBy(string input)
        {
            return "exit_by=" + input;
        }
        public static readonly string THUMB = "THUMB";
        public static readonly string SUC = "SUC";
        public static readonly string RCU = "RCU";
        public static readonly string URL = "URL";
        public static readonly string EX = "EX";
        public static readonly string NA = "NA";

        public static readonly string SI = "SI";
        public static readonly string SU = "SU";
        /// <summary>
        /// Differs from CANCEL only by case, so the two produce different logged text.
        /// </summary>
        public static readonly string CANCEL_U = "CANCEL";
        public static readonly string PROFILE = "PROFILE";
        public static readonly string QRURL = "QRURL";
        public static readonly string CHECK = "CHECK";
        public static readonly string LATER = "LATER";
    }

    /// <summary>
    /// The KPI logger maps Method to PW, NPW or N/A, writes CheckedAuto as Y only when it is 1, and
    /// writes Count unchanged.
    /// </summary>
    public class KPIDataForEV001
    {
        public int Method { get; set; }
        public int CheckedAuto { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Read-only record of one page entry: the previous and current page, plus its creation time as
    /// formatted text (used for st=) and as seconds (subtracted from the current time to get du=).
    /// </summary>
    public class StBLState
    {
        readonly KPIPageCategory ePP;
        readonly KPIPageCategory eCP;
        readonly string formatTime;
        readonly long sectime;

        public KPIPageCategory PrePage
        {
            get { return ePP; }
        }

        public KPIPageCategory CurPage
        {
            get { return eCP; }
        }

        public string FormatTime
        {
            get { return formatTime; }
        }

        public long Sectime
        {
            get { return sectime; }
        }

        /// <summary>
        /// Both pages default to KPI_PG_MAX, and both timestamps are read here, so the record's
        /// start is the moment it is created.
        /// </summary>
        public StBLState(KPIPageCategory prePage = KPIPageCategory.KPI_PG_MAX, KPIPageCategory curPage = KPIPageCategory.KPI_PG_MAX)
        {
            ePP = prePage;
            eCP = curPage;
            formatTime = SSOKPILog.GetKPIFormatTime();
            sectime = SSOUtil.GetTimeOfDay();
        }

        /// <summary>
        /// Copies all four fields, including the timestamps, so a copy keeps measuring from the
        /// original entry.
        /// </summary>
        public StBLState(StBLState obj)
        {
            ePP = obj.ePP;
            eCP = obj.eCP;
            formatTime = obj.formatTime;
            sectime = obj.sectime;
        }
    }
}
