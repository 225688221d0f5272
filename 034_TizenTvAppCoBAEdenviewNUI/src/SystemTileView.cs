using System;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// A system tile of the sidebar ("Global..." functions, and the "SystemTileView" tiles the
    /// composite tile gathers): it tells its composite tile (SetPosition) when it got new data,
    /// so the group places its sub tiles again.
    /// </summary>
    internal class SystemTileView : SideBarItemTileView
    {
        internal event Action SetPosition;

        public SystemTileView(string type, string presetName) : base(presetName)
        {
            TileType = type;
        }

        public override void BindData(TileViewModel data)
        {
            base.BindData(data);
            SetPosition?.Invoke();
        }
    }
}
