/*
 * Runs queued IExecute commands one at a time on a dedicated background thread per named task, and
 * serves as that thread's SynchronizationContext so callbacks can be posted back into its queues.
 * Callers enqueue work through the instance methods or the name-based static
 * RequestCommand/QuickRequestCommand methods, which look the task up in a static registry. The
 * loop empties the high-priority queue before running normal commands and checks it again before
 * each normal command. After each command runs, Response posts its callback either to the
 * originating CommandTask or to the main UI context captured by Initialize. Dispose stops the loop
 * and removes the name from the registry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class CommandTask : SynchronizationContext, IDisposable
    {
        /// <summary>
        /// Registry from TaskName to live task, shared by every instance; CreateQueueThread adds
        /// entries and Dispose removes them, and the static request methods resolve names through
        /// it.
        /// </summary>
        private static Dictionary<string, CommandTask> commandTaskDictionary = new Dictionary<string, CommandTask>();
        /// <summary>
        /// Set only by Initialize; Response posts here whenever a command's OriginalContext is not
        /// a CommandTask, including when it is null.
        /// </summary>
        public static SynchronizationContext MainUIContext { get; private set; } = null;
        
        /// <summary>
        /// Both queues are drained by the loop thread; the high-priority one also receives
        /// ResponseCommands whose callback method name is listed in highPriorityResponseList.
        /// </summary>
        private ConcurrentQueue<IExecute> commandList = new ConcurrentQueue<IExecute>();
        private ConcurrentQueue<IExecute> highPriorityCommandList = new ConcurrentQueue<IExecute>();
        /// <summary>
        /// Callback method names, not delegates, so any callback whose method has a listed name is
        /// treated as high priority; names are only ever added.
        /// </summary>
        private List<string> highPriorityResponseList = new List<string>();
        /// <summary>
        /// Commands whose automatic response is held back until UnlockToCallHandler posts it.
        /// </summary>
        private List<IExecute> lockedCommandList = new List<IExecute>();
        /// <summary>
        /// Manual-reset signal that wakes the loop; each enqueue sets it and the loop resets it
        /// before waiting.
        /// </summary>
        private ManualResetEvent controller = new ManualResetEvent(false);
        private Thread queueThread;
        private IExecute executingCommand = null;
        /// <summary>
        /// Set by LockToCallHandler when it is called for the command that is currently running,
        /// telling the loop not to respond after Execute returns.
        /// </summary>
        private bool executingCommandLocked = false;

        public string TaskName { get; private set; } = string.Empty;
        public bool IsAlive { get; private set; }
        public static int MainThreadID { get; private set; }

        private bool disposed = false;
        /// <summary>
        /// Becomes true only after the loop has drained its queues once and is about to wait;
        /// request methods poll it through Ready.
        /// </summary>
        private bool ready = false;

        public CommandTask(string name)
        {
            ArtLog.E($"CommandTask Constructor, thread name = {name}");
            TaskName = name;
            CreateQueueThread();
        }

        public CommandTask()
        {
            ArtLog.E($"CommandTask Constructor");
            CreateQueueThread();
        }

        /// <summary>
        /// The finalizer takes the same shutdown path as Dispose: it stops the loop, joins the
        /// thread and unregisters the name.
        /// </summary>
        ~CommandTask()
        {
            ArtLog.E($"CommandTask Destructor");
            Dispose(false);
        }

        /// <summary>
        /// Must be called on the main UI thread; if the current context there is not a
        /// TizenSynchronizationContext, nothing is stored, and a later response aimed at the UI
        /// throws in Response.
        /// </summary>
        public static void Initialize()
        {
            if (SynchronizationContext.Current is TizenSynchronizationContext)
            {
                ArtLog.E("TizenSynchronizationContext");
                MainUIContext = SynchronizationContext.Current;
                MainThreadID = Thread.CurrentThread.ManagedThreadId;
            }
        }

        /// <summary>
        /// Polls up to 50 times at 10 ms intervals, so a caller blocks for about 500 ms at most
        /// before giving up on a loop that has not reached its first wait.
        /// </summary>
        private bool Ready()
        {
            int retryCount = 50;
            ArtLog.E($"retryCount({retryCount}), ready({ready})");
            while (retryCount-- > 0 && !ready)
            {
                Thread.Sleep(10);
                ArtLog.E($"retryCount({retryCount}), ready({ready})");
            }
            ArtLog.E($"ready({ready})");
            return ready;
        }
        
        public bool RequestCommand(IExecute command)
        {
            if (!Ready())
            {
                ArtLog.E("Not ready! RequestCommand fail! " + command.ToString() + " ");
                return false;
            }
            ArtLog.E($"ready({ready}) current thread Name : {Thread.CurrentThread.Name} {Thread.CurrentThread.ManagedThreadId} , Add new Command :  {command.ToString()} ");
            // Captures the caller's context so Response can route the callback back to it; a null
            // or non-CommandTask context sends the callback to MainUIContext.
            command.OriginalContext = Current;
            if (command.OriginalContext == null)
            {
                ArtLog.E("This thread's SynchronizationContext is null");
            }

            commandList.Enqueue(command);
            controller.Set();
            
            return true;
        }

        public bool RequestCommand(IExecute command, SendOrPostCallback callback)
        {
            if (!Ready())
            {
                ArtLog.E("Not ready! RequestCommand fail! " + command.ToString() + " ");
                return false;
            }

            ArtLog.E($"ready({ready}) current thread Name : {Thread.CurrentThread.Name} {Thread.CurrentThread.ManagedThreadId} , Add new Command :  {command.ToString()} ");
            command.OriginalContext = Current;
            if (command.OriginalContext == null)
            {
                ArtLog.E("This thread's SynchronizationContext is null");
            }
            command.Response = callback;
            commandList.Enqueue(command);
            controller.Set();

            return true;
        }

        /// <summary>
        /// Throws CommandTaskNotExistException when no task is registered under the name; otherwise
        /// the call behaves like the instance overload.
        /// </summary>
        public static bool RequestCommand(string commandTaskName, IExecute command)
        {
            CommandTask commandTask = null;
            if (commandTaskDictionary.TryGetValue(commandTaskName, out commandTask))
            {
                return commandTask.RequestCommand(command);
            }
            else
            {
                throw new CommandTaskNotExistException("The Command Task doesn't exist");
            }
        }

        public static bool RequestCommand(string commandTaskName, IExecute command, SendOrPostCallback callback)
        {
            CommandTask commandTask = null;
            if (commandTaskDictionary.TryGetValue(commandTaskName, out commandTask))
            {
                command.Response = callback;
                return commandTask.RequestCommand(command);
            }
            else
            {
                throw new CommandTaskNotExistException("The Command Task doesn't exist");
            }
        }

        /// <summary>
        /// Unlike RequestCommand, this does not set OriginalContext, so the response goes wherever
        /// the command's existing OriginalContext points, or to the UI context if that is not a
        /// CommandTask.
        /// </summary>
        public bool QuickRequestCommand(IExecute command, bool quickResponse = false)
        {
            if (!Ready())
            {
                ArtLog.E("Not ready! RequestCommand fail! " + command.ToString() + " ");
                return false;
            }

            ArtLog.E($"ready({ready}) highPriority.Count({highPriorityCommandList.Count}) current thread Name : {Thread.CurrentThread.Name} {Thread.CurrentThread.ManagedThreadId} , Add new Command :  {command.ToString()} ");
            highPriorityCommandList.Enqueue(command);
            controller.Set();

            return true;
        }

        public bool QuickRequestCommand(IExecute command, SendOrPostCallback callback, bool quickResponse = false)
        {
            if (!Ready())
            {
                ArtLog.E("Not ready! RequestCommand fail! " + command.ToString() + " ");
                return false;
            }

            ArtLog.E($"ready({ready}) highPriority.Count({highPriorityCommandList.Count}) current thread Name : {Thread.CurrentThread.Name} {Thread.CurrentThread.ManagedThreadId} , Add new Command :  {command.ToString()} ");
            command.Response = callback;
            highPriorityCommandList.Enqueue(command);
            // With quickResponse, the callback's method name is registered so that later Posts of
            // a callback with that method name (for example an OnDone reply) jump to the
            // high-priority queue. The Exists check prevents duplicate names in the list.
            if (quickResponse && highPriorityResponseList.Exists(x => x == callback?.Method?.Name) == false)
            {
                if (callback?.Method != null)
                {
                    ArtLog.E("set high priority callback " + callback?.Method?.Name);
                    highPriorityResponseList.Add(callback.Method.Name);
                }
            }
            controller.Set();

            return true;
        }

        public static bool QuickRequestCommand(string commandTaskName, IExecute command)
        {
            CommandTask commandTask = null;
            if (commandTaskDictionary.TryGetValue(commandTaskName, out commandTask))
            {
                return commandTask.QuickRequestCommand(command);
            }
            else
            {
                throw new CommandTaskNotExistException("The Command Task doesn't exist");
            }
        }

        public static bool QuickRequestCommand(string commandTaskName, IExecute command, SendOrPostCallback callback, bool isDirect = false, bool quickResponse = false)
        {
            CommandTask commandTask = null;
            if (commandTaskDictionary.TryGetValue(commandTaskName, out commandTask))
            {
                // With isDirect, the command's own task becomes its OriginalContext, so Response
                // posts the callback back into this same task's queue instead of to the caller.
                if (isDirect)
                {
                    command.OriginalContext = commandTask;
                }
                command.Response = callback;
                if (quickResponse && commandTask.highPriorityResponseList.Exists(x => x == callback?.Method?.Name) == false)
                {
                    if (callback?.Method != null)
                    {
                        ArtLog.E("set high priority callback " + callback?.Method?.Name);
                        commandTask.highPriorityResponseList.Add(callback.Method.Name);
                    }
                }
                return commandTask.QuickRequestCommand(command);
            }
            else
            {
                throw new CommandTaskNotExistException("The Command Task doesn't exist");
            }
        }

        /// <summary>
        /// Called when this task is a command's OriginalContext, or by code on the loop thread that
        /// posts through SynchronizationContext.Current. The callback is wrapped and queued, so it
        /// runs later on this task's thread and never inline on the caller's thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            ArtLog.E("Post ID : " + Thread.CurrentThread.ManagedThreadId.ToString());

            if (highPriorityResponseList.Exists(x => x == d?.Method?.Name))
            {
                ArtLog.E(" HIGH PRIORITY ");
                highPriorityCommandList.Enqueue(new ResponseCommand(d, state));
            }
            else
            {
                commandList.Enqueue(new ResponseCommand(d, state));
            }
            controller.Set();
        }

        /// <summary>
        /// Call this from inside Execute to defer the response; commands without a callback are not
        /// recorded, so nothing would ever be released for them.
        /// </summary>
        public void LockToCallHandler(IExecute command)
        {
            if (command.Response != null)
            {
                lockedCommandList.Add(command);
                // The flag covers the command that is executing right now; the list membership
                // also keeps the loop from responding after Execute returns.
                if (command == executingCommand)
                {
                    executingCommandLocked = true;
                }
            }
            else
            {
                ArtLog.E("Handler is null in requested command, so it ignores ");
            }
        }

        /// <summary>
        /// Posts the deferred callback through the same routing as an automatic response, then
        /// forgets the command; an unknown command is only logged.
        /// </summary>
        public void UnlockToCallHandler(IExecute command)
        {
            if (lockedCommandList.Contains(command))
            {
                Response(command);
                lockedCommandList.Remove(command);
            }
            else
            {
                ArtLog.E("Can not find this command");
            }
        }

        protected virtual void OnCreate()
        {
            ArtLog.E("OnCreate is called, ID : " + Thread.CurrentThread.ManagedThreadId.ToString());
        }

        protected virtual void OnDestroy()
        {
            ArtLog.E("OnDestroy is called, ID : " + Thread.CurrentThread.ManagedThreadId.ToString());
        }

        /// <summary>
        /// Discards only the normal queue; high-priority commands and locked commands are kept.
        /// </summary>
        private void ClearQueue()
        {
            while (commandList.IsEmpty == false)
            {
                IExecute command;
                commandList.TryDequeue(out command);
            }
        }

        /// <summary>
        /// Thread body: makes this instance the thread's SynchronizationContext so awaits and Posts
        /// from commands come back here, runs OnCreate, then loops until IsAlive is false and ends
        /// with OnDestroy.
        /// </summary>
        private void ExecuteCommandLoop()
        {
            ArtLog.E("SetSynchronizationContext to CommandTask");
            SetSynchronizationContext(this);
            using (var ct = new CheckTime("CommandTask OnCreate"))
            {
                OnCreate();
            }
            
            ArtLog.E("is alive : " + IsAlive.ToString());

            while (IsAlive)
            {
                // The inner loops do not check IsAlive, so commands already queued when Dispose is
                // called still run before the thread exits.
                while (commandList.IsEmpty == false || highPriorityCommandList.IsEmpty == false)
                {
                    IExecute command;

                    // A command that throws, including a Response failure such as an unset UI
                    // context, is logged and the loop moves on to the next command.
                    while (highPriorityCommandList.TryDequeue(out command))
                    {
                        ArtLog.E("current thread Name : " + Thread.CurrentThread.Name + " " + Thread.CurrentThread.ManagedThreadId + " Execute High Priority Command : " + command.ToString());
                        try
                        {
                            executingCommandLocked = false;
                            executingCommand = command;
                            command.Execute();
                            
                            if (executingCommandLocked == false && lockedCommandList.Contains(command) == false)
                            {                            
                                Response(command);
                            }
                            else
                            {
                                ArtLog.I("After get to request from caller, will send response");
                            }
                        }
                        catch (Exception e)
                        {
                            ArtLog.Exception(e);
                        }
                    }

                    while (commandList.IsEmpty == false)
                    {
                        ArtLog.E(" commandList count : " + commandList.Count.ToString());
                        // Stops after the current normal command as soon as high-priority work
                        // arrives, so the outer loop returns to the high-priority queue first.
                        if (highPriorityCommandList.IsEmpty == false)
                        {
                            ArtLog.E(" High Priority Queue is not empty count : " + highPriorityCommandList.Count.ToString());
                            break;
                        }

                        commandList.TryDequeue(out command);
                        ArtLog.E("current thread Name : " + Thread.CurrentThread.Name + " " + Thread.CurrentThread.ManagedThreadId + " Execute Normal Command : " + command.ToString());
                        
                        try
                        {
                            executingCommandLocked = false;
                            executingCommand = command;
                            command.Execute();                        

                            if (executingCommandLocked == false && lockedCommandList.Contains(command) == false)
                            {
                                Response(command);                            
                            }
                            else
                            {
                                ArtLog.I("After get to request from caller, will send response");
                            }
                        }
                        catch (Exception e)
                        {
                            ArtLog.Exception(e);
                        }
                    }
                }

                ArtLog.E("current thread Name : " + Thread.CurrentThread.Name + ", before waiting ");
                // Reset comes before the emptiness check so that a request enqueued between
                // draining and Reset is not lost: the check sees it and skips the wait, whereas
                // waiting right after Reset would sleep until the next Set.
                controller.Reset();
                ready = true;
                if (commandList.IsEmpty && highPriorityCommandList.IsEmpty)
                {
                    controller.WaitOne(-1);
                }
                ArtLog.E("current thread Name : " + Thread.CurrentThread.Name + ", wakeup ");
            }
            OnDestroy();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls return early; disposed is set in finally so a failed shutdown is not
        /// retried.
        /// </summary>
        private void Dispose(bool disposing)
        {
            ArtLog.E("");
            if (disposed)
            {
                return;
            }

            try
            {
                // Clearing IsAlive and then setting the event wakes a waiting loop so it exits its
                // outer loop; Join then blocks until queued commands and OnDestroy have finished.
                IsAlive = false;
                controller.Set();
                queueThread?.Join();
                queueThread = null;
                // The name is removed only if it still maps to this instance, so another task that
                // owns the name is left registered.
                if (commandTaskDictionary.ContainsKey(TaskName) && commandTaskDictionary[TaskName] == this)
                {
                    commandTaskDictionary.Remove(TaskName);
                }
            }
            catch (Exception e)
            {
                ArtLog.E("Exception has occured : " + e.ToString());
            }
            finally
            {
                disposed = true;
            }
        }

        /// <summary>
        /// Rejects a duplicate name before starting the thread. The registry entry is added only
        /// after the thread has started successfully; a failed start rethrows and leaves the
        /// registry unchanged.
        /// </summary>
        private void CreateQueueThread()
        {
            if (commandTaskDictionary.ContainsKey(TaskName))
            {
                throw new CommandTaskAlreadyExistException("The thread name exists already");
            }

            try
            {
                queueThread = new Thread(ExecuteCommandLoop);
                queueThread.IsBackground = true;

                // An unnamed task is named after its new thread's id, for example CommandTask12
                // for thread id 12.
                if (string.IsNullOrEmpty(TaskName))
                {
                    TaskName = "CommandTask" + queueThread.ManagedThreadId.ToString();
                }

                queueThread.Name = TaskName;
                // IsAlive must be true before Start so that the loop's while condition holds on
                // its first check.
                IsAlive = true;
                queueThread.Start();
            }
            catch (Exception e)
            {
                ArtLog.E("Exception has occured : " + e.ToString());
                throw;
            }

            commandTaskDictionary.Add(TaskName, this);
        }

        /// <summary>
        /// Does nothing when the command has no callback. Otherwise it passes the callback and
        /// State to the target context's Post, so the callback runs on that context's thread.
        /// </summary>
        private void Response(IExecute command)
        {
            try
            {
                if (command.Response != null)
                {
                    // A CommandTask target receives the callback through its Post queue; every
                    // other context, including null, falls through to the main UI context.
                    if (command.OriginalContext is CommandTask)
                    {
                        ArtLog.E("Response to Command Task Thread!");
                        command.OriginalContext.Post(command.Response, command.State);
                    }
                    else
                    {
                        ArtLog.E("Response to Main UI Thread!");
                        if (MainUIContext != null)
                        {
                            MainUIContext.Post(command.Response, command.State);
                        }
                        else
                        {
                            throw new CommandTaskNullReferenceException("Main UI Context was not set, You have to call CommandTask.Initilize() in main ui thread");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E("Exception has occured : " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Wraps a posted callback so it can travel through the same queues as ordinary commands
        /// and run on the loop thread.
        /// </summary>
        private class ResponseCommand : CommandBase
        {
            public ResponseCommand(SendOrPostCallback cb, object ob)
            {
                Response = cb;
                State = ob;
            }
            public override void Execute()
            {
                ArtLog.E("RequestCommand, current thread Name : " + Thread.CurrentThread.Name + " " + Thread.CurrentThread.ManagedThreadId.ToString());
                Response.Invoke(State);
                // Clearing the callback after invoking it means the loop's following Response call
                // finds no callback and posts nothing, so the callback is not forwarded a second
                // time.
                Response = null;
            }

            public override string ToString()
            {
                return "ResponseCommand, thread id : " + Thread.CurrentThread.ManagedThreadId.ToString();
            }
        }
    }
}
