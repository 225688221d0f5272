/*
 * Queues commands from the main thread and runs them one at a time on a background task that polls
 * once a second. After ten polls in a row with an empty queue, it posts an exit to the main
 * context and stops.
 */
using Tizen;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;

namespace ReflectionEliminatorService
{
    class CommandMgr
    {
        Queue<ICommand> Commands = new Queue<ICommand>();

        public void SetCommand(ICommand cmd)
        {
            Commands.Enqueue(cmd);
        }

        public void StartCommandRunner()
        {
            Task.Run(() => CommandRunner());
        }

        private void CommandRunner()
        {
            int timeOut = 0;

            while (true)
            {
                Thread.Sleep(1000);
                Log.Info(ComData.LogTag, "Command Runner - " + timeOut.ToString());
                // Counts polls since the last command ran. With an empty queue from the start, it
                // reaches 10 after about ten seconds.
                timeOut++;
                if (Commands.Count != 0)
                {
                    // Reset timeout
                    timeOut = 0;
                    ICommand item = Commands.Dequeue();
                    item.Execute();
                }

                // 10 seconds
                if (timeOut >= 10)
                {
                    Log.Info(ComData.LogTag, "Timeout!");

                    // Exit is posted rather than called here because this loop runs on a
                    // thread-pool thread, not the main loop.
                    App.mainSyncContext.Post(_ =>
                    {
                        Application.Current.Exit();
                    }, null);

                    break;                    
                }
            }
        }
    }
}
