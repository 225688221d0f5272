using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.AppInfo
{
    /// <summary>What an app id says about its app, from the app's metadata.</summary>
    internal static class AppIdExtension
    {
        /// <summary>True when the app declares in its metadata that it can be shown in multi view.</summary>
        public static bool CheckIfSupportMultiviewMeta(this string appId)
        {
            if (string.IsNullOrEmpty(appId))
            {
                return false;
            }
            return Singleton<AppInformationDataManager>.GetInstance().GetAppMetaData(appId)?.MultiViewSupport == true;
        }
    }
}
