// Stand-in for the TV app framework's thread helper (Tizen.TV.Application.ThreadUtil): names the
// calling thread (a thread is named once).
using System.Threading;

namespace Tizen.TV.Application
{
    public static class ThreadUtil
    {
        public static void SetName(string name)
        {
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = name;
            }
        }
    }
}
