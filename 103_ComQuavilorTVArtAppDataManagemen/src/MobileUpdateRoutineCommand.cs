/*
 * Handles a routine-update notice from the mobile client. It logs the routine id, clears the
 * execution time of any saved rollback content and stores that content back as a fresh full-screen
 * request, then replies "ok". Only after the reply does it ask the server to refresh routines,
 * blocking the executing thread for up to five seconds while waiting for the server command to
 * signal.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class MobileUpdateRoutineCommand : MobileAmbientCommandBase
    {
        private const string RoutineId = "routine_id";

        private const int ServerSyncWaitTimeout = 5000;

        public MobileUpdateRoutineCommand(string request) : base(request)
        {}       

        public override void Execute()
        {
            // The routine id is only logged. A parse failure is logged too and does not stop the
            // rollback step or the reply.
            try
            {
                JObject jsonObject = JObject.Parse(Request);
                string id = jsonObject[RoutineId]?.ToString();
                ArtLog.E("MobileUpdateRoutine, [routine_id] : " + id);
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }

            #region Rollback screen

            if (DataFullScreen.Instance.GetRollbackScreenInfo(out var lastSaveFullScreen, out _))
            {
                ArtLog.E("initialize the start date of rollback content");
                // Clearing ExecutionTime before re-saving resets the rollback content's start
                // date. The rebuilt request keeps the saved category and content, with the UI
                // requester and the Full type.
                lastSaveFullScreen.Content.ExecutionTime = string.Empty;
                var rollbackRequest = new RequestFullScreen(lastSaveFullScreen.Category, lastSaveFullScreen.Content, FullScreenRequester.UI, RequestFullScreenType.Full, string.Empty, null);
                DataContent.Instance.UpdateRollbackScreenInfo(rollbackRequest);
            }

            #endregion

            var jsonRespond = GetCommonResponse(true);
            jsonRespond.Add("stat", "ok");

            var response = jsonRespond.ToString();

            ArtLog.E("MobileUpdateRoutine : " + response);
            IoTServerControl.Instance.Send(response);

            try
            {
                // The event is not disposed here: the server command may still signal it after the wait times out.
                var updateRoutineEvent = new ManualResetEvent(false);
                {
                    updateRoutineEvent.Reset();
                    ServerManager.Instance.RequestCommand(new ServerGetAmbientMyRoutineCommand(updateRoutineEvent));
                    // WaitOne returns on the signal or after 5000 ms, whichever comes first. Its
                    // result is ignored, so a timeout is not reported.
                    updateRoutineEvent.WaitOne(ServerSyncWaitTimeout);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            ArtLog.E("-");
        }

        public override string ToString()
        {
            return string.Format("MobileUpdateRoutine, thread ID : {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }
    }
}
