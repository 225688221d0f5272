// Stand-in for the platform's main loop: runs posted work and due timers on one thread, in order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace StubHost
{
    public class MainLoop
    {
        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<(long due, long id, Action action)> timers = new List<(long, long, Action)>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        long nextId = 1;
        bool quit;
        bool busy;

        public Thread Thread { get; private set; }
        public bool IsRunning => Thread != null && !quit;
        public bool IsMainThread => Thread == System.Threading.Thread.CurrentThread;

        public void Post(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the action once after ms; returns an id that Cancel takes.</summary>
        public long PostDelayed(long ms, Action action)
        {
            lock (gate)
            {
                long id = nextId++;
                timers.Add((clock.ElapsedMilliseconds + Math.Max(0, ms), id, action));
                Monitor.PulseAll(gate);
                return id;
            }
        }

        public void Cancel(long id)
        {
            lock (gate)
            {
                timers.RemoveAll(t => t.id == id);
            }
        }

        public void Quit()
        {
            lock (gate)
            {
                quit = true;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Blocks until no posted work is waiting or running (timers not yet due are not waited for).</summary>
        public void WaitIdle()
        {
            lock (gate)
            {
                while (!quit && (queue.Count > 0 || busy))
                {
                    Monitor.Wait(gate, 50);
                }
            }
        }

        /// <summary>Runs until Quit.</summary>
        public void Run()
        {
            Thread = System.Threading.Thread.CurrentThread;
            while (true)
            {
                Action next = null;
                lock (gate)
                {
                    while (next == null)
                    {
                        if (quit)
                        {
                            busy = false;
                            Monitor.PulseAll(gate);
                            return;
                        }
                        long now = clock.ElapsedMilliseconds;
                        if (queue.Count > 0)
                        {
                            next = queue.Dequeue();
                            break;
                        }
                        int dueIndex = -1;
                        long wait = 1000;
                        for (int i = 0; i < timers.Count; i++)
                        {
                            if (timers[i].due <= now && (dueIndex < 0 || timers[i].due < timers[dueIndex].due))
                            {
                                dueIndex = i;
                            }
                            wait = Math.Min(wait, Math.Max(0, timers[i].due - now));
                        }
                        if (dueIndex >= 0)
                        {
                            next = timers[dueIndex].action;
                            timers.RemoveAt(dueIndex);
                            break;
                        }
                        busy = false;
                        Monitor.PulseAll(gate);
                        Monitor.Wait(gate, (int)Math.Max(1, wait));
                    }
                    busy = true;
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    // An exception from a posted action or timer is printed to the error output
                    // and the loop goes on, whereas an exception that escapes a callback on the
                    // platform's own loop ends the process.
                    Console.Error.WriteLine("E/HOST: unhandled exception on the main loop: " + e);
                }
            }
        }
    }
}
