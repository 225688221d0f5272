using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Apps.Common
{
    /// <summary>
    /// Shared state of the apps components, made when the apps entry registers its update handler:
    /// the recent and recommended app managers it keeps alive.
    /// </summary>
    public class AppsCommon : Singleton<AppsCommon>
    {
        private AppsCommon()
        {
            FSLogger.DebugC("AppsCommon");
            Singleton<AppsRecentManager>.GetInstance();
            Singleton<AppsRecommendManager>.GetInstance();
        }
    }
}
