using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The guide to the remote's keys the sidebar shows when the focus comes onto the settings
    /// tile (not on the first focus): shown once a run.
    /// </summary>
    internal class RemoteKeyGuideView
    {
        internal static RemoteKeyGuideView Instance { get; } = new RemoteKeyGuideView();

        internal bool Shown { get; private set; }

        internal void Show()
        {
            if (!Shown)
            {
                Shown = true;
                FSLogger.InfoC("RemoteKeyGuideView shown");
            }
        }
    }
}
