using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// The view DB's extension of the BPI (BPIFactory.GetExtInstance()): the requests the home UI
    /// takes by an item's UID (RequestMenu, RequestLoadPage, OnSelectedDone, UpdateAll, as its
    /// stub reads them), and the handler of menu choices that come back from the UI.
    /// </summary>
    public class ImplDBExt : BPIBaseExtension
    {
        public static ImplDBExt Alloc()
        {
            return new ImplDBExt();
        }

        public override void SetMenuSelectedHandler(MenuSelectedHandler handler)
        {
            base.SetMenuSelectedHandler(handler);
            EntityCache.GetInstance().MenuSelectedHandler = handler;
        }

        public override bool RequestMenu(object obj)
        {
            return Singleton<ImplViewDB>.GetInstance().SendWithUID("RequestMenu", obj);
        }

        public override void RequestLoadPage(object node)
        {
            if (node is ImplEntity implEntity)
            {
                IPCProxy.GetInstance().RequestLoadPage(implEntity.UID);
            }
            else
            {
                FSLogger.ErrorC("RequestLoadPage: not an item of the view DB");
            }
        }

        public override void OnSelectedDone(object node)
        {
            Singleton<ImplViewDB>.GetInstance().SendWithUID("OnSelectedDone", node);
        }

        public override void UpdateAll()
        {
            IPCProxy.GetInstance().UpdateAll();
        }
    }
}
