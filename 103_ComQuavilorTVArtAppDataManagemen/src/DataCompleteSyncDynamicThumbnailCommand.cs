/*
 * Stores dynamic thumbnail raw data and its version unless the same version is already stored. The
 * version check and the writes run inside a TransactionScope. Exceptions are logged and swallowed.
 */
using System;
using System.Threading;
using System.Transactions;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncDynamicThumbnailCommand : CommandBase
    {
        private string version = string.Empty;
        private string dynamicThumbnailData = string.Empty;
        private bool forcedUpdate;

        public DataCompleteSyncDynamicThumbnailCommand(string version, string data, bool forcedUpdate)
        {
            this.version = version;
            this.dynamicThumbnailData = data;
            this.forcedUpdate = forcedUpdate;
        }

        public override void Execute()
        {
            ArtLog.I($"+ version({version}), forcedUpdate({forcedUpdate})");
            try
            {
                var newVersion = this.version;
                using (var ts = new TransactionScope())
                {
                    // The check is skipped when forcedUpdate is true or no version is stored. For
                    // example, stored "5" and new "5" without forcing returns early, while forcing
                    // writes again.
                    if (this.forcedUpdate == false && DBControl.Instance.GetBasicInfoValue(out string currentVersion, "DynamicThumbnailVersion") && !string.IsNullOrEmpty(currentVersion))
                    {
                        if (newVersion == currentVersion)
                        {
                            ArtLog.E("Same version! No need to update");
                            // Returning here leaves the using block, so the scope is disposed and
                            // nothing is written.
                            return;
                        }
                    }

                    DBControl.Instance.SetRawData(RawDataType.DynamicThumbnail, this.dynamicThumbnailData, null);
                    // The version is written after the data, so the stored version follows the raw
                    // data it was taken from.
                    DBControl.Instance.SetBasicInfoValue("DynamicThumbnailVersion", newVersion);
                }
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }
            ArtLog.I($"-");
        }

        public override string ToString()
        {
            return "DataCompleteSyncDynamicThumbnailCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
