/*
 * Always creates a ContentConnectProviderToDevice, whatever appInfo holds.
 */
namespace PhotoCommonLCC
{
    public class ContentConnectFactory
    {
        public static ContentConnectProvider CreateContentConnect(AppConfigInfo appInfo)
        {
            return new ContentConnectProviderToDevice(appInfo);
        }

    }
}
