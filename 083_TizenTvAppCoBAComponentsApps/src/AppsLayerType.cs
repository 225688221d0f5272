/*
 * Names the kinds of app layers, from recent apps through all apps.
 */
namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public enum AppsLayerType
    {
        Recent,
        AD,
        Recommend,
        MakeYourSmarthub,
        All
    }
}
