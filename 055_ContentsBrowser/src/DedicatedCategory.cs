/*
 * Defines a placeholder category for one app's dedicated row. It sets the PM id and type and
 * reports a single item, without parsing any data.
 */
using System.Collections.Concurrent;
using System.Xml.Serialization;
using Tizen.Applications;
using Tizen.Network.Connection;
using Tizen.TV.Logger;
using Tizen.TV.Service.Flux.SAF._22Y.CB;
using static Tizen.TV.Service.Flux.SAF._22Y.CB.SAF;
using Tizen.TV.Service.CoBA.Common;
using ContentsBrowser;
using ContentsBrowser.Common;
using CBTextResources;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Device.Terms;

namespace ContentsBrowser
{
    public class DedicatedCategory : CategoryBase
    {
        /// <summary>
        /// The group id is the dedicated prefix followed by the app id, so each app gets its own
        /// category id.
        /// </summary>
        public DedicatedCategory(string appID, string groupTag) : base(CommonDefines.GROUP_ID_DEDICATED + appID, GROUP_TYPE.DEDICATED, groupTag)
        {

        }

        /// <summary>
        /// Ignores both the index and the data, always reports exactly one item, and returns true.
        /// </summary>
        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            FSLogger.InfoC("[CBHome] GroupID = %s1", s1: this.GroupID);
            PM_ID = CommonDefines.PM_CATEGORY + "_" + GroupID;
            Data.type = "Dedicated";
            ItemCount = 1;
            return true;
        }

    }
}
