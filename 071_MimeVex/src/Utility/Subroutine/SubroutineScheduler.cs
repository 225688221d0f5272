/*
 * Runs iterator-based subroutines in small steps on a SynchronizationContext so that long work is
 * spread over time. Post enqueues a subroutine and, if no callback is pending, posts
 * OnContextCallback. The callback keeps taking single steps through IterateOne until the policy's
 * slice runs out. If work remains, it posts itself again at once or after Interval. A step whose
 * Current is an IEnumerator pushes that child onto a stack, which runs to completion before its
 * parent resumes. The queue, stack and flag have no lock, so Post should be called on the
 * context's thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZenlaLix.Common;

namespace MimeVex.Utility.Subroutine
{
    /// <summary>
    /// It's a Subroutine Scheduler which proceeding some Subroutine with scheduling.
    /// It make responsiveness of app when some long task like 1000 object creating
    /// </summary>
    internal sealed class SubroutineScheduler
    {
        private readonly SynchronizationContext context;
        /// <summary>
        /// Top-level subroutines waiting to start, in first-in, first-out order.
        /// </summary>
        private readonly Queue<IEnumerator> subroutineQueue = new Queue<IEnumerator>();
        /// <summary>
        /// The top is the enumerator being stepped, and any nested children sit above their
        /// parents.
        /// </summary>
        private readonly Stack<IEnumerator> currentSubroutine = new Stack<IEnumerator>();

        /// <summary>
        /// Set by Post and cleared only when the callback finds no work left. This keeps a single
        /// callback chain alive no matter how many times Post is called.
        /// </summary>
        private bool isCallbackRegistered = false;

        public SubroutineScheduler(SynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Turns an Action into a one-step enumerator. The first MoveNext runs the action and
        /// returns true, counting as one step. The second returns false, so the scheduler pops it.
        /// Current is null, so it never pushes a child.
        /// </summary>
        private class ActionEnumerator : IEnumerator
        {
            private Action action;
            private bool executed;

            public ActionEnumerator(Action action)
            {
                this.action = action;
            }

            public object Current => null;

            public bool MoveNext()
            {
                if (executed) return false;
                executed = true;
                action?.Invoke();
                return true;
            }

            public void Reset()
            {
                executed = false;
            }
        }

        /// <summary>
        /// Policy to subroutine scheduler
        /// </summary>
        public ISubroutinePolicy Policy { get; set; }

        /// <summary>
        /// Posts the enumerator subroutine of actions.
        /// </summary>
        /// <param name="subroutine">Enumerator of Subroutine IEnumerator.Current must be null or Action.</param>
        public void Post(IEnumerator subroutine)
        {
            subroutineQueue.Enqueue(subroutine);
            if (isCallbackRegistered == false)
            {
                isCallbackRegistered = true;
                context.Post(OnContextCallback, null);
            }
        }

        /// <summary>
        /// Posts the task.
        /// </summary>
        /// <param name="task">Task.</param>
        public void Post(Action task)
        {
            Post(new ActionEnumerator(task));
        }

        /// <summary>
        /// The sleep blocks a thread-pool thread, not the context's thread. The resumed callback is
        /// then posted back to the context.
        /// </summary>
        private void ResumeAfter(TimeSpan timespan)
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(timespan);
                context.Post(OnContextCallback, null);
            });
        }

        /// <summary>
        /// Returns true after one step has run and false once both the stack and the queue are
        /// empty. A finished enumerator is popped and the loop goes on to its parent or the next
        /// queued item, so finishing does not count as a step. For example, if A's first step
        /// yields child B and B has one step, the calls run A's step (pushing B), then B's step,
        /// then A's next step after B is popped.
        /// </summary>
        private bool IterateOne()
        {
            while (true)
            {
                if (currentSubroutine.Count == 0 && subroutineQueue.Count > 0)
                {
                    currentSubroutine.Push(subroutineQueue.Dequeue());
                }

                if (currentSubroutine.Count == 0)
                {
                    return false;
                }

                if (currentSubroutine.Peek().MoveNext())
                {
                    // Any non-IEnumerator Current, including null, is ignored. Only an enumerator
                    // value is pushed as a nested subroutine.
                    var subroutine = currentSubroutine.Peek().Current as IEnumerator;
                    if (subroutine != null)
                    {
                        Logger.Debug("new task published");
                        currentSubroutine.Push(subroutine);
                    }
                    return true;
                }
                else
                {
                    Logger.Debug("task done");
                    currentSubroutine.Pop();
                }
            }
        }

        private void OnContextCallback(object _)
        {
            var now = DateTime.Now;
            // With a null Policy the slice defaults to 40 ms, and the loop below treats the policy
            // as enabled.
            var limit = now + (Policy?.Slice ?? TimeSpan.FromMilliseconds(40));
            // The time limit is checked only before each step, so a long step can run past it.
            // With a 40 ms slice and 15 ms steps, steps start at 0, 15 and 30 ms, and the loop
            // stops at 45 ms after three steps. When Enabled is false, no step runs, but the
            // callback still reschedules while work remains.
            while ((Policy?.Enabled ?? true) && now < limit && IterateOne())
            {
                now = DateTime.Now;
            }

            if (subroutineQueue.Count + currentSubroutine.Count > 0)
            {
                // A null policy or a zero Interval re-posts immediately. Any other interval waits
                // on a background task first.
                if (Policy == null || Policy.Interval == TimeSpan.Zero)
                {
                    context.Post(OnContextCallback, null);
                }
                else
                {
                    ResumeAfter(Policy.Interval);
                }
            }
            else
            {
                // Cleared only when no work is left, so the next Post starts a new callback chain.
                isCallbackRegistered = false;
            }
        }
    }
}
