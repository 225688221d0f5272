// Stand-in for the TV's context-aware service (Tizen.TV.ContextAware): the home tells it what its
// first screen shows. The service is up between InitService and FiniService; the actions it is
// told are kept for the run.
using System.Collections.Generic;

namespace Tizen.TV.ContextAware
{
    public static class ContextAwareManager
    {
        private static bool running;
        private static readonly Dictionary<string, string> firstscreenActions = new Dictionary<string, string>();

        public static bool InitService()
        {
            running = true;
            return true;
        }

        public static void FiniService()
        {
            running = false;
        }

        public static void SetFirstscreenAction(string id, string json)
        {
            if (!running)
            {
                return;
            }
            lock (firstscreenActions)
            {
                firstscreenActions[id] = json;
            }
        }
    }
}
