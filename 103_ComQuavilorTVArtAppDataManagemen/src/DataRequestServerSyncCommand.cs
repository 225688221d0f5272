/*
 * Requests a server sync for a mode, an optional subscription ID and an optional language. When a
 * language is given and differs from the vconf value at db/menu_widget/language, the request is
 * dropped. Otherwise, local data may first be deleted, and then ServerManager.RequestSeverSync is
 * called.
 */
using System;
using Tizen.System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataRequestServerSyncCommand : CommandBase
    {
        private readonly string language;

        private readonly string subscriptionID;

        public DataRequestServerSyncCommand(ServerSyncType mode = ServerSyncType.None, string subscriptionID = null, string language = null)
        {
            this.language = language;
            this.mode = mode;
            this.subscriptionID = subscriptionID;
        }

        private readonly ServerSyncType mode;

        public override void Execute()
        {
            ArtLog.E("+");
            try
            {
                string currLanguage;
                VconfKeyUtil.GetVconfString("db/menu_widget/language", out currLanguage);
                ArtLog.E(" current languageCode : "+ currLanguage + " , request languagecode : " + language + " ");
                // A null language skips the comparison. For example, requesting "en" while vconf
                // holds another code returns without syncing. If reading vconf throws, the
                // exception is only logged and the sync goes ahead.
                if(language != null && !language.Equals(currLanguage))
                {
                    ArtLog.E("language is different ");
                    return;
                }
            }
            catch (Exception e)
            {
                ArtLog.I(e.ToString());
            }
            DeleteData();
            ServerManager.Instance.RequestSeverSync(this.mode, this.subscriptionID, this.language);
        }

        public void DeleteData()
        {
            // Local data is cleared only for mode None on Frame devices, and only when
            // DataVconfCallback.IsLifeStyle returns false.
            if (this.mode == ServerSyncType.None && SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                if (DataVconfCallback.IsLifeStyle())
                {
                    ArtLog.E("return IsLifeStyle true!");
                    return;
                }
                else
                {
                    DataManager.Instance.DeleteData();
                }
            }
        }

        public override string ToString()
        {
            return "DataRequestServerSyncCommand";
        }
    }
}
