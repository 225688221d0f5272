using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The virtual remote's event hub: what the CoBA side asks of the presentation (a menu for an
    /// entity) is raised here, and the pads that subscribed hear it.
    /// </summary>
    internal class EventMgr
    {
        private static EventMgr instance = null;

        public static EventMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EventMgr();
                }
                return instance;
            }
        }

        public delegate void EntityHandler(Entity entity);

        public event EntityHandler RequestMenuEvent;

        public void OnRequestMenuEvent(Entity entity)
        {
            RequestMenuEvent?.Invoke(entity);
        }
    }
}
