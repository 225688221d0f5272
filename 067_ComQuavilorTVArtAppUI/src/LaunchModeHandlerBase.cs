/*
 * Base type for launch-mode handlers driven by a received app control. It includes a helper that
 * maps a requester string to a full-screen requester value.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract class LaunchModeHandlerBase
    {
        public abstract void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl);

        /// <summary>
        /// 문자열(deeplink/mobile)을 RequestFullScreen의 enum 값 중의 하나(DEEPLINK/MOBILE)로 변경한다.
        /// </summary>
        protected void ConvertRequesterTypeFromStringToEnum(string strValue, out FullScreenRequester enumValue)
        {
            // Matching is exact and case-sensitive, so any other string, including null or empty,
            // yields UNKNOWN.
            enumValue = FullScreenRequester.UNKNOWN;
            if (strValue == "deeplink")
            {
                enumValue = FullScreenRequester.DEEPLINK;
            }
            else if (strValue == "mobile")
            {
                enumValue = FullScreenRequester.MOBILE;
            }
        }
    }
}
