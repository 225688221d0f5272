/*
 * Declares update kinds and callback contracts; IAppUpdate is implemented by the recommended-app
 * tile element to hear about app data changes.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public enum AppsType
    {
        AppsLayerUpdate,
        RecentDataUpdate,
        RecommendDataUpdate
    }

    public interface IHttpRequestListener
    {
        void OnUpdatePreview(string url);
        void OnUpdateAppInfo(string storeId);
        void OnUpdate();
    }

    public interface IAppUpdate
    {
        void OnUpdateApp();
    }
}
