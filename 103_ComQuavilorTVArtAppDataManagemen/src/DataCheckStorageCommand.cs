/*
 * Asks StorageControl to check for insufficient storage of the one storage type captured at
 * construction, unless the device supports only the ambient slideshow, in which case it only logs.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataCheckStorageCommand : CommandBase
    {
        public StorageTypes StorageType { get; }

        public DataCheckStorageCommand(StorageTypes storageType)
        {
            this.StorageType = storageType;
        }

        public override void Execute()
        {
            ArtLog.E(string.Format("Check [{0}] storage", StorageType));

            // This early return means that on ambient-slideshow-only devices this command never
            // reaches StorageControl, so no insufficient-storage check happens.
            if (SystemInfoUtil.IsAmbientSlideShowOnlySupport)
            {
                ArtLog.E("Ambient SlideShow Supported, Do not need to check storage");
                return;
            }

            StorageControl.Instance.CheckInsufficientStorage(StorageType);
        }

        public override string ToString()
        {
            return $"{nameof(DataCheckStorageCommand)}, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
