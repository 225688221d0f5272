/*
 * Fetches the user's ambient routines from the server. On success it queues a command that
 * receives the routine list, and that command's callback asks HomeDataManager to refresh and then
 * broadcasts the stored routine activation IDs. Execute blocks on the async fetch with Wait, so
 * the calling thread is held until the request ends. An optional ManualResetEvent is set after the
 * fetch returns either true or false, but not if it throws.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.IoT.Server;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerGetAmbientMyRoutineCommand : CommandBase
    {
        /// <summary>
        /// Null unless the caller passes one, in which case SetManualResetEvent does nothing.
        /// </summary>
        private ManualResetEvent mre = null;

        public ServerGetAmbientMyRoutineCommand(ManualResetEvent mre = null)
        {
            if (mre != null)
            {
                this.mre = mre;
            }
        }

        public override void Execute()
        {
            ArtLog.E?.Invoke("+");

            try
            {
                // Wait rethrows a failure inside the task wrapped in an AggregateException, which
                // the catch below logs.
                Task.Run(async () => {
                    AmbientServerGetMyRoutine myRoutineListData = new AmbientServerGetMyRoutine();

                    // 동기화 getRoutine
                    bool getMyRoutineResult = await myRoutineListData.RequestSyncServerDataAsync(true);

                    if(getMyRoutineResult == true)
                    {
                        // The lambda is the callback given to RequestCommand, and its state
                        // parameter is not read.
                        DataManager.Instance.RequestCommand(new DataCompleteSyncAmbientRoutineCommand(myRoutineListData.MyRoutineList, false), (state) =>
                        {
                            Tizen.TV.Service.CoBA.Common.Singleton<HomeDataManager>.GetInstance().RequestUpdateAmbientRoutine();

                            DataEventMessage message = new DataEventMessage();
                            string routineActivation;
                            // The activation value is read from this vconf key and sent as ids
                            // with the RoutineActivationUpdated event. If the value is null,
                            // string.Join turns it into an empty ids string.
                            VconfKeyUtil.GetVconfString("db/ambientscreen/routine_activation", out routineActivation);
                            string ids = string.Join(",", new string[] { routineActivation });
                            message.AddItem("ids", ids);
                            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.RoutineActivationUpdated, message));
                        });
                    }

                    // Reached after both a true and a false result, but skipped when the fetch
                    // throws.
                    SetManualResetEvent();
                }).Wait();
            }
            catch(System.Exception ex)
            {
                ArtLog.E?.Invoke(ex.ToString());
            }

            ArtLog.E?.Invoke("-");
        }

        public override string ToString()
        {
            return $"ServerGetAmbientMyRoutineCommand, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }

        /// <summary>
        /// Set ManualResetEvent
        /// </summary>
        private void SetManualResetEvent()
        {
            ArtLog.I?.Invoke("Set ManualResetEvent");
            try
            {
                // Set is wrapped so that a failure such as a disposed event is only logged.
                this.mre?.Set();
            }
            catch (Exception ex)
            {
                ArtLog.E?.Invoke(ex.Message);
            }
        }
    }
}
