using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The home's extension of the BPI (BPIFactory.GetExtInstance() in a CoBA host that loads
    /// ImplNUI.dll): the host's request to load a category's page, e.g. 031's contents browser
    /// (the media category). The page is switched to as the view controller's ShowPage does it
    /// (the sidebar selects the category, which loads its page); once it is the current page,
    /// the listeners hear CONTENTS_BROWSER_READY, and REQUEST_LOAD_RESP and LOADED (the core's
    /// LauncherManagerBase and AddToHomeManager), as a category program hears them over IPC.
    /// </summary>
    public class ImplNUIExt : BPIBaseExtension
    {
        public static ImplNUIExt Alloc()
        {
            return new ImplNUIExt();
        }

        /// <summary>node: the category's entity, as ImplNUI.AddItem gave it to the core.</summary>
        public override void RequestLoadPage(object node)
        {
            Tile tile = EntityManager.GetInstance().GetTile(node as Entity);
            FSLogger.InfoC("RequestLoadPage %s1", tile?.ID);
            if (tile == null)
            {
                return;
            }
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowPage, new ViewEventArgs(tile.ID, false));
            if (Singleton.Resolve<FullViewModel>()?.GetCurrentTile() == tile)
            {
                GUIDef.SendBpiEvent(BPIEvent.CONTENTS_BROWSER_READY);
                GUIDef.SendBpiEvent(BPIEvent.REQUEST_LOAD_RESP);
                GUIDef.SendBpiEvent(BPIEvent.LOADED);
            }
        }
    }
}
