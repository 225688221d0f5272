using Newtonsoft.Json.Linq;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Mobile에서 CurrentApp Event가 왔을 경우에 작동 할 Command
    /// </summary> 
    internal class MobileCurrentAppCommand : MobileAmbientCommandBase
    {
        /// <summary>
        /// Template Config Id
        /// </summary>
        private const string TemplateConfigId = "template_config_id";

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="request">Mobile요청값</param>
        public MobileCurrentAppCommand(string request) : base(request)
        {
        }

        /// <summary>
        /// Replies at once with the common fields and ok; the request adds nothing.
        /// </summary>
        public override void Execute()
        {
            //Response 공통부 가져오기
            JObject obj = GetCommonResponse(true);

            //추가하는 값이 없음으로 다음과 같고 Template Config Id가 없고, Sample Json 파일 참고!
            obj.Add("stat", "ok");

            //Response Send
            string msg = obj.ToString();
            ArtLog.D("MobileCurrentApp : " + msg);
            IoTServerControl.Instance.Send(msg);
        }

        public override string ToString()
        {
            return $"MobileCurrentApp, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
