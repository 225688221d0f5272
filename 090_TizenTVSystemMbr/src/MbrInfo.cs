/*
 * Holds the data that the Mbr methods fill from native JSON, and gates every Mbr call with a
 * privilege check. ActivityInfo carries up to eight ActivityInfoUnit slots, each with two 80-entry
 * key-support maps that JsonStringParse fills index by index, and VirtualRemoteInfo carries up to
 * fifteen button units. MbrPrivilegeCheckUtil keeps one static instance whose Cynara session,
 * process label and uid are set at type initialization, and IsAllowedStatic reuses that instance
 * for each check.
 */
using System;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.IO;

using Tizen.TV.System.Mbr;
using Tizen.TV.Security.Privilege;
using Log = Tizen.Log;

namespace Tizen.TV.System.Mbr
{
    public class ActivityInfoUnit
    {
        public MbrActivityIndex activityIndex { get; set; }
        public MbrActivityMode activityMode { get; set; }
        public int videoSource { get; set; }
        public string activityName { get; set; }

        public MbrDeviceType firstDeviceType { get; set; }
        public string firstBrand { get; set; }

        public MbrDeviceType secondDeviceType { get; set; }
        public string secondBrand { get; set; }

        public string codesetForFirst { get; set; }
        public string codesetForSecond { get; set; }

        public int firstMBRSettingMethod { get; set; }
        public int secondMBRSettingMethod { get; set; }

        /// <summary>
        /// Sized to the 80 iterations of the key-map loop in JsonStringParse; each entry holds one
        /// boolean read from the native JSON.
        /// </summary>
        public bool[] supportedKeyMapForFirst = new bool[80];
        public bool[] supportedKeyMapForSecond = new bool[80];
    }

    public class ActivityInfo
    {
        public int activityNumber { get; set; }
        /// <summary>
        /// Entries stay null until the parse loop assigns them, and an "Activity Number" above 8
        /// makes that loop throw IndexOutOfRangeException.
        /// </summary>
        public ActivityInfoUnit[] activityInfoUnit = new ActivityInfoUnit[8];
    }

    internal class MbrPrivilegeCheckUtil
    {
        private string smackLabel;
        private string uid;
        private string clientSession;
        private string privilege;

        internal MbrPrivilegeCheckUtil()
        {
            // A failure here throws from the static field initializer, so the first
            // IsAllowedStatic call surfaces it as a TypeInitializationException.
            if (Cynara.CynaraInitialize(false) != 0)
            {
                Log.Info("cs_mbr", $"Cynara Initialiaze Fail");
                throw new Exception("Cynara Initialization Fail");
            }
            else
            {
                Log.Info("cs_mbr", $"Initialiaze Success");
            }

            smackLabel = global::System.IO.File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
            privilege = "http://tizen.org/privilege/internal/default/platform";
        }

        ~MbrPrivilegeCheckUtil()
        {
            Cynara.CynaraFinish();
        }

        public bool IsAllowed()
        {
            // Only a CynaraCheck result of 2 counts as allowed; every other value denies.
            if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) == 2)
            {
                Log.Info("cs_mbr", $"Cynara Check Success");
                return true;
            }
            else
            {
                Log.Info("cs_mbr", $"Cynara Check Fail");
                return false;
            }
        }

        public static bool IsAllowedStatic()
        {
            return privUtil.IsAllowed();
        }

        private static MbrPrivilegeCheckUtil privUtil = new MbrPrivilegeCheckUtil();
    }

    public class VirtualRemoteInfo
    {
        public string virtualRemoteInfoLayoutName { get; set; }
        public int virtualRemoteInfoSize { get; set; }
        public bool virtualRemoteInfoNeedUpdateLayout { get; set; }
        public bool virtualRemoteInfoNeedUpdateCodeset { get; set; }
        public string virtualRemoteInfoDefaultFocusUnitName { get; set; }

        /// <summary>
        /// Filled for indices below ButtonSize, so a ButtonSize above 15 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public VirtualRemoteInfoUnit[] virtualRemoteInfoUnit = new VirtualRemoteInfoUnit[15];
    }

    public class VirtualRemoteInfoUnit
    {
        public string name { get; set; }
        public string SID { get; set; }
        public string translated { get; set; }
        public int keyCode { get; set; }
    }
}
