/*
 * Runs as a service application. On creation it captures the main thread's synchronization context
 * and starts the background command runner. An app control whose extra data carries mode
 * "Initialize" queues an InitializeCommand for that runner.
 */
using System.Threading;
using Tizen.Applications;
using Tizen;

namespace ReflectionEliminatorService
{
    class App : ServiceApplication
    {
        CommandMgr commandMgr = new CommandMgr();
        /// <summary>
        /// CommandMgr uses this to post the exit call back onto the main loop when its runner times
        /// out.
        /// </summary>
        internal static SynchronizationContext mainSyncContext;

        protected override void OnCreate()
        {
            base.OnCreate();
            mainSyncContext = SynchronizationContext.Current;
            commandMgr.StartCommandRunner();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            if (e.ReceivedAppControl != null && e.ReceivedAppControl.ExtraData != null)
            {
                string mode;
                var result = e.ReceivedAppControl.ExtraData.TryGet("mode", out mode);
                if (result && mode == "Initialize")
                {
                    commandMgr.SetCommand(CommandFactory.CreateCommand("Initialize", null));
                }
            }

            base.OnAppControlReceived(e);
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            var app = new App();
            app.Run(args);
        }
    }
}
