/*
 * Execute only delegates to AmbientPhotoResetControl to reset all ambient photos; ToString names
 * the command and the current thread ID.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataResetAllAmbientPhotosCommand : CommandBase
    {
        public override void Execute()
        {
            AmbientPhotoResetControl.Instance.ResetAllPhotos();
        }

        public override string ToString()
        {
            return $"{nameof(DataResetAllAmbientPhotosCommand)}, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
