using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// The composition events (entity UID, event name) the home holds for each BP app; an app's
    /// are dropped when its IPC link goes down (IPC_Proxy), since it resends its state on connect.
    /// </summary>
    public class CompEventHandler : Singleton<CompEventHandler>
    {
        private readonly Dictionary<string, Dictionary<string, string>> events = new Dictionary<string, Dictionary<string, string>>();

        private CompEventHandler()
        {
        }

        public void Clear(string stubAppID)
        {
            if (stubAppID == null)
            {
                return;
            }
            lock (events)
            {
                events.Remove(stubAppID);
            }
        }
    }
}
