using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Keeps the preview data in step with the content DB while started: the changed meta-data of
    /// the contents is written into the CoBA DB (PreviewManager.EnableSync / DisableSync).
    /// </summary>
    public sealed class PreviewSyncManager : Singleton<PreviewSyncManager>
    {
        private PreviewSyncManager()
        {
        }

        public void Start()
        {
            PreviewManager.EnableSync();
        }

        public void Stop()
        {
            PreviewManager.DisableSync();
        }
    }
}
