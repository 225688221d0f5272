/*
 * Stores the user account list from a sync and records its version. With a non-empty list, the
 * version is written only after the list write succeeds, and only if the version is non-empty.
 * With a null or empty list, no list is written and the version is stored as given. ret starts
 * true, so the logged value stays true when the version write is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncUserAccountCommand : CommandBase
    {
        private readonly string version;
        private readonly List<UserAccountInfo> userAccountInfoList;
        internal DataCompleteSyncUserAccountCommand(string version, List<UserAccountInfo> userAccountInfoList)
        {
            this.version = version;
            this.userAccountInfoList = userAccountInfoList;
        }

        public override void Execute()
        {
            ArtLog.I($"+");
            var ret = true;
            if (userAccountInfoList != null && userAccountInfoList.Count > 0)
            {
                if (DBControl.Instance.SetUserAccountInfoList(userAccountInfoList))
                {
                    if(!string.IsNullOrEmpty(version))
                    {
                        ret = DBControl.Instance.SetBasicInfoValue("UserInfoVersion", version);
                    }
                }

                ArtLog.I($"ret({ret}) / userAccountInfoList.Count({userAccountInfoList.Count})");
            }
            else
            {
                DBControl.Instance.SetBasicInfoValue("UserInfoVersion", version);
            }
        }

        public override string ToString()
        {
            return "DataCompleteSyncUserAccountInfoCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
