/*
 * Syncs the signed-in user's account info from the server in two steps. It first fetches the
 * account update date and compares it with the "UserInfoVersion" basic info stored in the DB. Only
 * a differing date leads to fetching the account info list, which is passed with the date to
 * DataCompleteSyncUserAccountCommand through DataManager.RequestCommand. Without SSO login it
 * returns at once, and otherwise Execute blocks until the work ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerSyncUserAccountCommand : CommandBase
    {
        internal ServerSyncUserAccountCommand() { }

        public override void Execute()
        {
            ArtLog.E("ServerSyncUserAccountCommand Execute+");
            if (!SSOControl.Instance.IsSSOLoginStatus())
            {
                ArtLog.E("SSOControl.Instance.IsSSOLoginStatus false return!");
                return;
            }

            try
            {
                // Wait blocks until both requests finish. Any exception arrives wrapped, and only
                // its message is logged.
                Task.Run(async () =>
                {
                    //Get Update Date
                    ServerGetUserAccountUpdate userAccountUpdate = new ServerGetUserAccountUpdate();
                    bool updateResult = await userAccountUpdate.RequestSyncServerDataAsync(false);
                    string dbVersion;
                    DBControl.Instance.GetBasicInfoValue(out dbVersion, "UserInfoVersion");
                    ArtLog.E(string.Format("userAccountUpdate.UpdateDate({0}), dbVersion({1}) /  updateResult({2}) ",
                        userAccountUpdate.UpdateDate, dbVersion, updateResult));

                    //if dbVersion is not updated don't update account
                    if (updateResult == false || string.IsNullOrEmpty(userAccountUpdate.UpdateDate) ||
                        (dbVersion != "-1" && dbVersion == userAccountUpdate.UpdateDate))
                    {
                        ArtLog.E("skip accountInfo! return!");
                        return;
                    }

                    //Get account
                    ServerGetUserAccountInfo userAccountInfo = new ServerGetUserAccountInfo();
                    bool infoResult = await userAccountInfo.RequestSyncServerDataAsync(false);

                    ArtLog.I("userAccountInfo.UserAccountInfoList count : " + userAccountInfo.UserAccountInfoList.Count.ToString() +
                        ", infoResult:" + infoResult.ToString());

                    // The stored version is not written here; the update date travels on to the
                    // follow-up command.
                    if (infoResult == true)
                    {
                        DataManager.Instance.RequestCommand(new DataCompleteSyncUserAccountCommand(userAccountUpdate.UpdateDate, userAccountInfo.UserAccountInfoList));
                    }
                }).Wait();
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
            ArtLog.E("ServerSyncUserAccountCommand Execute-");

        }

        public override string ToString()
        {
            return "ServerSyncUserAccountCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
