/*
 * Sends a RoutineActivationUpdated event whose "ids" item lists the activated routine IDs as a
 * single comma-separated string.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncAmbientRoutineActivationCommand : CommandBase
    {
        private AmbientServerGetRoutineActivation routineActivation;

        public DataCompleteSyncAmbientRoutineActivationCommand(AmbientServerGetRoutineActivation routineActivation)
        {
            this.routineActivation = routineActivation;
        }

        public override void Execute()
        {
            ArtLog.E($"DataCompleteSyncAmbientRoutineActivationCommand Execute+");

            DataEventMessage message = new DataEventMessage();
            // With IDs 4 and 9 the string is "4,9". A null list becomes an empty string, and the
            // event is still sent.
            var ids = routineActivation.ActivatedRoutineIDs != null ? string.Join(",", routineActivation.ActivatedRoutineIDs): string.Empty;
            message.AddItem("ids", ids);

            // Unlike several of these commands, this one passes no context argument to SendEvent.
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.RoutineActivationUpdated, message));
        }

        public override string ToString()
        {
            return $"DataCompleteSyncAmbientRoutineActivationCommand, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
