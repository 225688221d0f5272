using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.Security;
using Tizen.TV.System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Mobile에서 Ambient Mode 관련 Deeplink 요청시 사용할 Base Class
    /// </summary>
    public abstract class MobileAmbientCommandBase : CommandBase
    {
        /// <summary>
        /// Mobile에서 Request한 Deeplink의 원본 요청 값
        /// </summary>
        public string Request { get; }

        /// <summary>
        /// 생성자
        /// 원본 요청 값을 저장하여 Response 구성시 사용할 예정
        /// </summary>
        /// <param name="request">Mobile 요청값</param>
        public MobileAmbientCommandBase(string request)
        {
            // The raw request is kept so replies can echo its event and request_id.
            ArtLog.D(request);
            Request = request;
        }
        /// <summary>
        /// 모바일 Response 공통 부분을 Json 포맷에 맞추어 생성
        /// </summary>
        /// <param name="additionalInfo">현재 실행 중인 App ID와 Ambient모드 여부를 실을 건지 여부</param>
        /// <returns></returns>
        public JObject GetCommonResponse(bool additionalInfo)
        {
            // A request that fails to parse still yields a reply object, just without event and
            // request_id.
            var obj = new JObject();
            /* event와 request_id Copy 하기 */
            try
            {
                var json = JObject.Parse(Request);
                obj.Add("event", json["request"]?.ToString());
                obj.Add("request_id", json["request_id"]?.ToString());
            }
            catch (Exception e)
            {
                ArtLog.D(e.Message);
            }

            if (additionalInfo)
            {
                //fullscreen app정보 가져오기
                DataFullScreen.Instance.GetValidFullScreenInfo(out SaveFullScreen fullScreen, out bool isChange);
                // With no valid full-screen info the app ID is sent as an empty string.
                var currentAppID = fullScreen?.Content?.ContentID ?? string.Empty;

                //Ambient Mode 여부
                AppUIStatus status = ArtScreenAPI.GetUIStatus();

                obj.Add("current_app_id", currentAppID);
                // Any UI status other than the default value is reported as ambient mode on.
                obj.Add("ambient_mode", status == default(AppUIStatus) ? "off" : "on");
            }
            return obj;
        }

        /// <summary>
        /// 현재 Landscape 상태에서만 동작 가능하므로 현재 상황을 확인하기 위하여 개발됨
        /// </summary>
        /// <returns></returns>
        public bool IsLandscapeState()
        {
            // Rotation state 1 means landscape; any other value, including a failed read that
            // leaves 0, counts as not landscape.
            VconfKeyUtil.GetVconfInt($"db/sysman/rotation_state", out int rotationState); //0 : portrait state, 1 : landscape state
            bool isLandscape = (rotationState == 1);

            ArtLog.D($"{$"db/sysman/rotation_state"} : {rotationState} ---> Landscape state ? {isLandscape}");
            return isLandscape;
        }
    }
}
