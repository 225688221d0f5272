using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// MObile에서 BLMarker Event가 왔을 경우에 작동 할 Command
    /// </summary> 
    internal class MobileBLMarkerCommand : MobileAmbientCommandBase
    {
        /// <summary>
        /// Left/ Right /UP 각도를 감지 한 경우
        /// </summary>
        private const string Left = "left";
        private const string Right = "right";
        private const string Up = "up";

        /// <summary>
        /// 해당 기능의 활성 해재
        /// </summary>
        private const string Off = "off";
        private const string OffWithAmbientStart = "off_with_ambient_start";

        /// <summary>
        /// Marker requests are debounced like the wall pattern, with a 1 s one-shot timer; only the
        /// last request in a burst is processed.
        /// </summary>
        public MobileBLMarkerCommand(string request) : base(request)
        {
        }
        public override void Execute()
        {
            LazyProcess.Instance.DoWork(this);
        }

        public override string ToString()
        {
            return $"MobileBLMarker, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }

        /// <summary>
        /// Lazy 로딩 및 Thread safe Singleton class를 이용하기 위해 Private로 추가
        /// </summary>
        private class LazyProcess
        {
            /// <summary>
            /// A single shared instance means all marker commands share one timer and one pending
            /// command.
            /// </summary>
            public static LazyProcess Instance { get; } = new LazyProcess();
            private volatile MobileAmbientCommandBase command;
            private System.Timers.Timer timer;

            /// <summary>
            /// 생성자
            /// Thraed안의 Timer가 Elpased 될 경우에 Process Method를 호출하도록 이벤트를 부여
            /// AutoStop은 비활성화 시켜야 Table WCL 부분에 의도하지 않는 경우에 호출도 활성하 될 수 있음.
            /// </summary>
            public LazyProcess()
            {
                ArtLog.D("MobileBLMarker LazyProcess");
                timer = new System.Timers.Timer
                {
                    Interval = 1000,
                    AutoReset = false
                };

                timer.Elapsed += (obj, arg) => { Process(); };
            }
            /// <summary>
            /// MobileBLMarkerCommand 의 등장으로 인하여 대기 상태의 Thread Timer를 시작
            /// </summary>
            /// <param name="command"></param>
            public void DoWork(MobileAmbientCommandBase command)
            {
                ArtLog.D("MobileBLMarker Start timer");
                this.command = command;
                timer.Stop();
                timer.Start();
            }
            /// <summary>
            /// 대기하던 Timer에 의하여 호출되는 Method 이며 Request의 key값에 따라 처리를 분리함
            /// 정상적으로 처리된 BLMarker가 성공할 경우에는 명시적으로 Ambient Mode를 빠져나가는 처리를 함
            /// </summary>
            private void Process()
            {
                // The command is read once here; a newer DoWork may already have replaced it.
                JObject resp = command.GetCommonResponse(true);
                try
                {
                    //Request Packet Parse
                    // request원본 : { "req" : "blmarker", "key" : "off", "number" : "str" }

                    //Request Key
                    string key = ((string)JObject.Parse(command.Request)["key"]).ToString();
                    Dictionary<string, string> parameters = null;

                    switch (key)
                    {
                        // Off relaunches with exit mode unless the UI is full screen or
                        // navigation, so a started marker effect is closed.
                        case Off:
                            SendResponse(resp, true);

                            //만약 FullScreen이 설정 되어있지 않고 Ambient 모드 시작시에는 MBLMarkerEffect 이 실행될 수 있으니 종료 시킴, 이 처리를 ART App에서 하말아야 할 수도 있음.
                            AppUIStatus appUIStatus = ArtScreenAPI.GetUIStatus();
                            if (appUIStatus != AppUIStatus.FullScreen && appUIStatus != AppUIStatus.Navigation)
                            {
                                parameters = new Dictionary<string, string>
                                {
                                    { "mode", "exit" }
                                };
                            }
                            DataUtil.LaunchArtApp(parameters);
                            break;

                        // This key keeps the app running without exit mode, so ambient mode
                        // continues.
                        case OffWithAmbientStart:
                            SendResponse(resp, true);
                            DataUtil.LaunchArtApp(null);
                            break;

                        //현재 Landscape 상태에서만 동작 가능하도록 Check
                        case Left:
                        case Right:
                        case Up:
                            if (!command.IsLandscapeState())
                            {
                                throw new Exception("BLMarker is only available in Landscape Mode.");
                            }
                            //Extra Construct
                            JObject extraObj = new JObject
                            {
                                { "mode", "deeplink" },
                                { "command", "blmarker" },
                                { "content_type", key }
                            };

                            // The reply is embedded as a string for the app to send once the
                            // marker is handled; no reply is sent here.
                            JObject extraParam = new JObject
                            {
                                { "mobileResponse", resp.ToString()}
                            };
                            extraObj.Add("extra", extraParam.ToString());

                            //Extra Append
                            parameters = new Dictionary<string, string>
                            {
                                { "mode", "deeplink" },
                                { "deeplink", extraObj.ToString() }
                            };

                            DataUtil.LaunchArtApp(parameters);
                            break;

                        default:
                            // Unknown keys and a missing key both end in a fail reply.
                            throw new Exception("Invalid key : " + key);

                    }
                }
                catch (Exception e)
                {
                    ArtLog.E(e.ToString());
                    SendResponse(resp, false);
                }
            }
            /// <summary>
            /// Monitor상으로 Response내역을 보냄
            /// </summary>
            /// <param name="resp">Response Object</param>
            /// <param name="success">결과 값 여부</param>
            private void SendResponse(JObject resp, bool success)
            {
                resp.Add("stat", success ? "ok" : "fail");
                string msg = resp.ToString();
                ArtLog.D("MobileBLMarker : " + msg);
                IoTServerControl.Instance.Send(msg);
            }
        }
    }
}
