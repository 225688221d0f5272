/*
 * Provider that creates no resolver; its constructor immediately sends the mobile side a launch
 * message with an empty config.
 */
using Com.Quavilor.TV.CLServerConnectionLCC;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Resolver;

namespace PhotoCommonLCC
{
    public class ContentConnectProviderToServer : ContentConnectProvider
    {
        public ContentConnectProviderToServer(AppConfigInfo appInfo)
        {
            ConfigInfo = appInfo;
            responseToMobile(ResponseEventType.LaunchContentApp);
        }
    }
}
