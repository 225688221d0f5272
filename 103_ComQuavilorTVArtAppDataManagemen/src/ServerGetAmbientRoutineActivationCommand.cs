/*
 * Fetches routine activation data from the server on a pool thread and blocks the caller with Wait
 * until the fetch ends. On a true result it queues a
 * DataCompleteSyncAmbientRoutineActivationCommand; a false result does nothing further. Exceptions
 * come out of Wait wrapped in an AggregateException and are only logged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.IoT.Server;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerGetAmbientRoutineActivationCommand : CommandBase
    {
        public ServerGetAmbientRoutineActivationCommand()
        {
        }

        public override void Execute()
        {
            ArtLog.E?.Invoke("+");

            try
            {
                Task.Run(async () => {
                    AmbientServerGetRoutineActivation getRoutineActivation = new AmbientServerGetRoutineActivation();

                    // 동기화 getRoutine
                    bool getRoutineActivationResult = await getRoutineActivation.RequestSyncServerDataAsync(true);

                    if (getRoutineActivationResult == true)
                    {
                       
                        // The whole fetch object is passed, so the queued command reads the
                        // received data from it.
                        DataManager.Instance.RequestCommand(new DataCompleteSyncAmbientRoutineActivationCommand(getRoutineActivation));
                       
                    }
                }).Wait();
            }
            catch (System.Exception ex)
            {
                ArtLog.E?.Invoke(ex.ToString());
            }

            ArtLog.E?.Invoke("-");
        }

        public override string ToString()
        {
            return $"ServerGetAmbientRoutineActivationCommand, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }

      
    }
}
