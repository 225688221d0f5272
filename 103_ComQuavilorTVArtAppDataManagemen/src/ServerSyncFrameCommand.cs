/*
 * Starts a full art sync by asking the server for billing-country data, which decides whether the
 * art store is supported. Sync is skipped while a migration status is stored, unless this command
 * itself runs in Migration mode. With store support it issues subscription-list, content-data,
 * coupon and survey-list sync commands in priority order, and the language-changed flag steers the
 * others. Without support, only content data is synced. A failed billing request ends the sync
 * state and reports the store as unsupported, so the app does not stay on its loading screen.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerSyncFrameCommand : CommandBase
    {
        private readonly ServerSyncType mode;
        private readonly string subscriptionID;
        private readonly string language;

        internal ServerSyncFrameCommand(ServerSyncType mode, string subscriptionID, string language)
        {
            this.mode = mode;
            this.subscriptionID = subscriptionID;
            this.language = language;
        }

        public override void Execute()
        {
            ArtLog.E("+");
            ArtLog.E(string.Format("mode : {0}, subscriptionID : {1}, language : {2}", mode, subscriptionID, language));

            try
            {
                PreferenceUtil.GetPreference(MigrationStatusDefine.key, out string migStatus);
                // Any non-empty migration status counts as a migration in progress; a
                // Migration-mode command is let through so the migration's own sync can still run.
                if (!string.IsNullOrEmpty(migStatus) && mode != ServerSyncType.Migration)
                {
                    ArtLog.E("Skip server sync command while migration");
                    return;
                }
                Task.Run(async () =>
                {
                    // 1ST CHECK POINT : WHETHER ART STORE IS SUPPORT OR NOT
                    ServerGetBillingCountry billingCountry = new ServerGetBillingCountry();
                    var ret = await billingCountry.RequestSyncServerDataAsync();
                    if (ret)
                    {
                        // 1.1 SUCCESS CASE
                        DataManager.Instance.RequestCommand(new DataCompleteSyncBillingCountryCommand(billingCountry.Result, billingCountry.CurrencySymbolPosition));

                        // 1.1.1 ART STORE SUPPORT
                        bool isSupportArtStore = ((billingCountry.Result == "false") ? false : true);
                        if (isSupportArtStore)
                        {
                            ArtLog.E(string.Format("[SyncArt] isSupportArtStore({0}), Request server sync", isSupportArtStore));

                            // 1.1.1.1 FIRST REQUEST
                            bool isLanguageChanged = IsLanguageChanged();

                            // first priority
                            ServerManager.Instance.RequestCommand(new ServerSyncSubscriptionListCommand(isLanguageChanged));

                            // second priority
                            ServerManager.Instance.RequestCommand(new ServerSyncContentDataCommand(mode, subscriptionID, language, isSupportArtStore));

                            // third priority 
                            ServerManager.Instance.RequestCommand(new ServerSyncCouponCommand(isLanguageChanged));
                            ServerManager.Instance.RequestCommand(new ServerSyncSurveyListCommand(isLanguageChanged));
                        }
                        else
                        {
                            // 1.1.2 ART STORE NOT SUPPORT
                            ArtLog.E(string.Format("[SyncArt] isSupportArtStore({0})", isSupportArtStore));

                            // only need this one for not support case
                            ServerManager.Instance.RequestCommand(new ServerSyncContentDataCommand(mode, subscriptionID, language, isSupportArtStore));
                        }
                    }
                    else
                    {
                        ArtLog.E("[SyncArt] servery sync fail! ");

                        // To prevent app from staying in loading screen, send ArtStoreSupport event with result false.
                        ServerManager.Instance.SetServerSyncState(ServerSyncState.Finish, ServerSyncType.None);

                        DataEventMessage message = new DataEventMessage();
                        message.AddItem("result", false);
                        message.AddItem("support", false);
                        DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.ChangeArtStoreSupport, message), DataManager.GetMainContext());
                    }
                }).Wait();
            }
            catch (Exception exception)
            {
                // Only the message is logged here; when Wait() rethrows, that is the
                // AggregateException's message rather than the inner exception's details.
                ArtLog.E(exception.Message);
            }

            ArtLog.E("-");
        }

        public override string ToString()
        {
            return "ServerSyncBillingCountryCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }

        /// <summary>
        /// Reports whether the requested language differs from the one stored in the DB. An empty
        /// DB value is seeded from the system language code and reports false, and so does an empty
        /// requested language. For example, language "en" with stored "fr" returns true, while
        /// matching codes return false. A detected change is not written back here.
        /// </summary>
        private bool IsLanguageChanged()
        {
            bool ret = false;
            DBControl.Instance.GetBasicInfoValue(out string dblanguage, "Language");
            if (string.IsNullOrEmpty(dblanguage))
            {
                string currentLanguage = VconfKeyUtil.GetLanguageCode();
                ArtLog.I("dbLanguage is empty! Set current language(" + currentLanguage + ") to DB");
                DBControl.Instance.SetBasicInfoValue("Language", currentLanguage);
            }
            else
            {
                if (!string.IsNullOrEmpty(language))
                {
                    ArtLog.E("language(" + language + "), dblanguage(" + dblanguage + ")");
                    ret = (language != dblanguage) ? true : false;
                }
            }
            return ret;
        }
    }
}
