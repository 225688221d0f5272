using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The page's requests to the CoBA core to create a component (by its id, under a parent):
    /// they go to the handler the core set on the presentation (BPIBase2.SetRequestHandler); with
    /// no handler (a core that loads every component itself) a request does nothing.
    /// </summary>
    public class RequestManager
    {
        private static readonly RequestManager instance = new RequestManager();
        private RequestHandler handler;

        public static RequestManager GetInstance()
        {
            return instance;
        }

        public void SetRequestHandler(RequestHandler handler)
        {
            this.handler = handler;
        }

        /// <summary>Asks for the component id under parent, urgently or not; sync asks for it at once.</summary>
        public void RequestCreate(string id, object parent = null, bool sync = false, bool urgent = false)
        {
            handler?.Invoke(urgent ? RequestType.AddRequestUrgent : RequestType.AddRequest, id, parent, sync);
        }

        /// <summary>A request (destroy, cancel ...) about the component of the entity (the page plug-ins, 130).</summary>
        public void RequestChild(Entity entity, RequestType type, bool sync = false)
        {
            if (entity?.ID != null)
            {
                handler?.Invoke(type, entity.ID, null, sync);
            }
        }
    }
}
