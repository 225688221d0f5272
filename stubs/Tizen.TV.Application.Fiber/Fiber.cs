// Stand-in for the TV's fibers (Tizen.TV.Application.Fiber): Run runs the fiber's work on the
// calling thread until the work first awaits; the rest goes on as a task.
using System;
using System.Threading.Tasks;

namespace Tizen.TV.Application.Fiber
{
    public class Fiber
    {
        private readonly Func<Fiber, Task> work;
        private Task task;

        internal Fiber(Func<Fiber, Task> work)
        {
            this.work = work;
        }

        public void Run()
        {
            task = work(this);
        }

        public void Wait()
        {
            task?.Wait();
        }
    }

    public static class FiberFactory
    {
        public static Fiber Create(Func<Fiber, Task> work)
        {
            return new Fiber(work);
        }
    }
}
