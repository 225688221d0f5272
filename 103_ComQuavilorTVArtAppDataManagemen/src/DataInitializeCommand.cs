/*
 * Startup command that does one-time data setup and then brings up the app's controllers. The
 * reset check, screen API, hotel-clone DB backup processing and DB initialization run only while
 * DataManager reports not initialized. Once they finish, the flag is set so that a repeated run
 * skips them. The singleton touches, image directory cleanup and controller initializations run on
 * every execution. On Frame devices it ends by handing a separate command, which deletes invalid
 * preinstalled images, to DataManager.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataInitializeCommand : CommandBase
    {
        public DataInitializeCommand()
        {
        }

        public override void Execute()
        {
            ArtLog.C("DataInitializeCommand Execute+");
            // IsInitialized is set only after InitializeDB returns, and Execute has no try block.
            // An exception in any earlier step therefore leaves the flag false, and the whole
            // block runs again on the next execution.
            if(DataManager.Instance.IsInitialized == false)
            {
                ResetControl.Instance.ResetIfNeeded();
                ArtLog.C("ResetChecking done");
                ArtScreenAPI.Initialize();
                ArtLog.C("screen init done");
                HotelCloneControl.Instance.BackupDBFileProcessing();
                DBControl.Instance.InitializeDB(false);
                DataManager.Instance.IsInitialized = true;
            }
            // These reads only force creation of the singleton instances; the locals are never
            // used.
            var unused = StorageControl.Instance;

            ArtLog.C("dArtStorageControl done");

            var tmp = ServerManager.Instance;

            var liu = ServerPostManager.Instance;

            ArtLog.C("server init done");
            var txz = DataVconfCallback.Instance;

            ArtLog.C("storage init done");

            // This cleanup of the COSS image directory runs on every execution, not only the
            // first.
            StorageControl.Instance.DeleteDirectoryFiles(Config.Path.CossImageDirectory, null);
            
            IoTServerControl.Instance.Initialize();

            ArtLog.C("MobileInitialize done");
            SSOControl.Instance.Initialize();
            HotelCloneControl.Instance.Initialize();
            AmbientPhotoResetControl.Instance.Initialize();
            AmbientSettingPostControl.Instance.PostAmbientSetting(false, true);

            //frame only , remove invalid preloaded photo
            if(SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                // Handed to DataManager.RequestCommand rather than run inline here.
                DataManager.Instance.RequestCommand(new DataDeleteInvalidPreinstalledImageCommand());
            }
            ArtLog.C("DataInitializeCommand Execute-");
        }

        public override string ToString()
        {
            return "DataInitializeCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
