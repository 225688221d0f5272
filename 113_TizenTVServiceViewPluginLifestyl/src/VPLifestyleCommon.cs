/*
 * Declares the player setup progress states and the kinds of change a required image can go
 * through.
 */
namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    internal enum PlayerInitProgressType
    {
        NONE,
        CREATING,
        DONE
    }

    internal enum RequiredImageStateChangedType
    {
        DownloadCompleteSuccess,
        DownloadCompleteFail,
        Removed,
        // The names LifestyleViewPluginBase uses.
        LoadSuccess = DownloadCompleteSuccess,
        LoadFailure = DownloadCompleteFail
    }
}
