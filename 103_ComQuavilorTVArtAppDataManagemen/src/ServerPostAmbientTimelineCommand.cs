/*
 * Runs the ambient timeline sync on a thread-pool task and blocks until it finishes, so the
 * command ends only after the sync does. Any failure, arriving as an AggregateException from Wait,
 * is logged and swallowed, and State is not set.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerPostAmbientTimelineCommand : CommandBase
    {
        public override void Execute()
        {
            ArtLog.E.Log("+");

            try
            {
                 // Task.Run keeps the async continuations off the calling thread, while Wait holds
                 // this command until the sync completes.
                 Task.Run(async () =>
                    {
                        AmbientServerPostTimeline ambientServerPostTimeline = new AmbientServerPostTimeline();
                        await ambientServerPostTimeline.RequestSyncServerDataAsync();
                        return;
                    }).Wait();
            }
            catch (System.Exception e)
            {
                ArtLog.E.Log(e.ToString());
            }

            ArtLog.E.Log("-");
        }

        public override string ToString()
        {
            return $"ServerPostAmbientTimelineCommand, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
