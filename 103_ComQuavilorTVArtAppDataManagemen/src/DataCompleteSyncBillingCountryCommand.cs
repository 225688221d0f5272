/*
 * Stores the ArtStore support flag and the currency symbol position from the billing-country
 * response. When the support flag differs from the previously stored value, it broadcasts
 * ChangeArtStoreSupport on the main context with the new value.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncBillingCountryCommand : CommandBase
    {
        private readonly string support;
        private readonly string currencySymbolPosition;

        internal DataCompleteSyncBillingCountryCommand(string support, string currencySymbolPosition)
        {
            this.support = support;
            this.currencySymbolPosition = currencySymbolPosition;
        }

        public override void Execute()
        {
            // The old flag must be read before it is overwritten below, or the change check would
            // always compare the new value with itself.
            var ret = DBControl.Instance.GetBasicInfoValue(out string dbArtStoreSupport, DBDefine.KeyName.BasicInfoTable.ArtStoreSupport.ToString());
            ArtLog.E($"dbArtStoreSupport({dbArtStoreSupport}), support({support})");

            DBControl.Instance.SetBasicInfoValue(DBDefine.KeyName.BasicInfoTable.ArtStoreSupport.ToString(), support);
            DBControl.Instance.SetBasicInfoValue(DBDefine.KeyName.BasicInfoTable.CurrencySymbolPosition.ToString(), currencySymbolPosition);

            // No event is sent when the old value could not be read. The comparison is ordinal, so
            // changing "true" to "True" counts as a change and raises the event.
            if (ret)
            {
                ArtLog.E($"[SyncArt] dbArtStoreSupport: {dbArtStoreSupport}, support: {support}");
                if (dbArtStoreSupport != support)
                {
                    DataEventMessage msg = new DataEventMessage();
                    msg.AddItem("result", true);
                    msg.AddItem("support", support);
                    DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.ChangeArtStoreSupport, msg), DataManager.GetMainContext());
                }
            }
        }

        public override string ToString()
        {
            return "CompleteSyncBillingCountryCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
