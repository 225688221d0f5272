/*
 * A parameterless command whose Execute asks the AmbientPhotoResetControl singleton to update
 * photo reset enability. ToString gives the command name and the calling thread's managed ID.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataUpdateAmbientPhotoResetEnabilityCommand : CommandBase
    {
        public override void Execute()
        {
            AmbientPhotoResetControl.Instance.UpdatePhotoResetEnability();
        }

        public override string ToString()
        {
            return $"DataUpdateAmbientPhotoResetEnabilityCommand, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
