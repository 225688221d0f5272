/*
 * A BPI extension whose factory creates instances and which forwards menu requests to EventMgr.
 */
using Tizen.Tv.App.CoBA.VRView;
using Tizen.Tv.App.CoBA.VRView.NUI;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    public class VRViewExt : BPIBaseExtension
    {
        public static VRViewExt Alloc()
        {
            CommLogger.Error("Alloc");
            return new VRViewExt();
        }

        public override bool RequestMenu(object obj)
        {
            // A non-Entity argument throws on this cast. A null one passes, logs an empty ID and
            // is still forwarded, and the method returns true.
            Entity requestEntity = (Entity)obj;
            CommLogger.Error("RequestMenu: " + requestEntity?.ID);
            EventMgr.Instance.OnRequestMenuEvent(requestEntity);

            return true;
        }
    }
}
