/*
 * Holds the single shared ServerPostManager, a CommandTask named "ArtServerPostManager" whose
 * private constructor prevents other instances; its create and destroy hooks only pass the current
 * managed thread ID to ArtLog.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerPostManager : CommandTask
    {
        public static ServerPostManager Instance { get; } = new ServerPostManager();

        protected override void OnCreate()
        {
            ArtLog.E($"OnCreate! Thread ID : {Thread.CurrentThread.ManagedThreadId}");
        }

        protected override void OnDestroy()
        {
            ArtLog.E($"OnDestroy! Thread ID : {Thread.CurrentThread.ManagedThreadId}");
        }

        private ServerPostManager() : base("ArtServerPostManager")
        {
        }
    }
}
