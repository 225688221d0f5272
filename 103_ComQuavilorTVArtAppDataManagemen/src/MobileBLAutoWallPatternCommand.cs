using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using Tizen.TV.Security;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Mobile에서 BLAutoWall/Pattern Event가 왔을 경우에 작동 할 Command
    /// BLAutoWallPatternEffect Activity가 Hibrid가 Binding한 후에 뒤늦게 Ready Event를 받기 때문에
    /// 다른 Mobile Event와는 다르게 개별 Thread에서 딜레이를 준 후에 실행 하도록 된 Timer 를 이용하여 구현 되었음.
    /// </summary>
    internal class MobileBLAutoWallPatternCommand : MobileAmbientCommandBase
    {
        /// <summary>
        /// BLAutoWallPatternEffect 실행된 경우
        /// </summary>
        private const string Start = "start";

        /// <summary>
        /// BLAutoWallPatternEffect 에서 WallApplied 된 경우
        /// </summary>
        private const string EndConfirm = "end_confirm";

        /// <summary>
        /// BLAutoWallPatternEffect 에서 WallApplied 되지 않은 경우
        /// </summary>
        private const string EndCancel = "end_cancel";

        /// <summary>
        /// Requests are debounced: each new one replaces the pending command and restarts a 200 ms
        /// one-shot timer, so only the last request in a burst is processed.
        /// </summary>
        public MobileBLAutoWallPatternCommand(string request) : base(request)
        {
        }

        public override void Execute()
        {
            // Execute returns at once; the work runs later on a timer thread, not the command
            // thread.
            LazyProcess.Instance.DoWork(this);
        }

        public override string ToString()
        {
            return $"MobileBLAutoWallPattern, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }


        /// <summary>
        /// Lazy 로딩 및 Thread safe Singleton class를 이용하기 위해 Private로 추가
        /// </summary>
        private class LazyProcess
        {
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
                ArtLog.D("BLAutoWallPattern LazyProcess");
                // AutoReset false makes the timer fire once per DoWork call.
                timer = new System.Timers.Timer
                {
                    Interval = 200,
                    AutoReset = false
                };
                
                timer.Elapsed += (obj, arg) => { Process(); };
            }

            /// <summary>
            /// MobileBLAutoWallPatternCommand 의 등장으로 인하여 대기 상태의 Thread Timer를 시작
            /// </summary>
            /// <param name="command"></param>
            public void DoWork(MobileAmbientCommandBase command)
            {
                ArtLog.D("BLAutoWallPattern Start timer");
                // The command is stored before the restart so the timer callback always sees the
                // newest request.
                this.command = command;
                timer.Stop();
                timer.Start();
            }

            /// <summary>
            /// 대기하던 Timer에 의하여 호출되는 Method 이며 Request의 v값에 따라 처리를 분리함
            /// AutoWallPattern이 적용된 것이 확인된 경우에는 명시적으로 Ambient Mode를 빠져 나가는 처리를 함
            /// </summary>
            private void Process()
            {
                // Reads the shared command field; a DoWork call in between would swap the request
                // being handled.
                JObject resp = command.GetCommonResponse(true);
                try
                {
                    //Key Parse
                    string key = JObject.Parse(command.Request)["key"].ToString();
                    resp.Add("key", key);

                    //Switch Key
                    switch (key)
                    {
                        // Start sends no reply here; the reply travels inside the deeplink extra
                        // and is sent later when the wall is applied.
                        case Start:
                            // Landscape Check
                            if (!command.IsLandscapeState())
                            {
                                // A non-landscape screen turns Start into a fail reply via the
                                // catch below.
                                throw new Exception("BLAutoWallPattern is only available in Landscape Mode.");
                            }
                            break;

                        case EndConfirm:
                            SendResponse(resp, true);
                            break;

                        case EndCancel:
                            // Cancel reports ok, then relaunches the art app; outside full screen
                            // and navigation it passes exit mode so the effect does not remain
                            // running.
                            SendResponse(resp, true);
                            //만약 FullScreen이 설정 되어있지 않고 Ambient 모드 시작시에는 BLAutoWallPatternEffect 이 실행될 수 있으니 종료 시킴, 이 처리를 ART App에서 하말아야 할 수도 있음.
                            {
                                Dictionary<string, string> parameters = null;
                                AppUIStatus appUIStatus = ArtScreenAPI.GetUIStatus();
                                if (appUIStatus != AppUIStatus.FullScreen && appUIStatus != AppUIStatus.Navigation)
                                {
                                    parameters = new Dictionary<string, string>
                                    {
                                        { "mode", "exit" }
                                    };
                                }
                                DataUtil.LaunchArtApp(parameters);
                            }
                            break;

                        default:
                            // An unknown or missing key ends in a fail reply; a missing key throws
                            // on ToString and reaches the same catch.
                            throw new ArgumentException("Invalid key : " + key);
                    };

                    if (key == Start)
                    {
                        //Extra Construct
                        JObject extraObj = new JObject
                        {
                            { "mode", "deeplink" },
                            { "command", "autowallpaper" },
                            { "content_type", "none" }
                        };

                        // The reply JSON is nested as a string inside extra, which is itself a
                        // string inside the deeplink, so it is serialised twice.
                        JObject extraParam = new JObject
                        {
                            { "mobileResponse", resp.ToString() }
                        };
                        extraObj.Add("extra", extraParam.ToString());

                        //Extra Append
                        var deeplinkParameters = new Dictionary<string, string>
                        {
                            { "mode", "deeplink" },
                            { "deeplink", extraObj.ToString() }
                        };

                        //Launch ART APP : DataManager에 Deeplink 수행 Callback이 호출되어 Activity에 의하여 다시 WallApplied 경우에 MobileResponse를 보냄
                        DataUtil.LaunchArtApp(deeplinkParameters);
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
                // Add throws if stat already exists, so each response object can be sent only
                // once.
                resp.Add("stat", success ? "ok" : "fail");
                string msg = resp.ToString();
                ArtLog.D("BLAutoWallPattern : " + msg);
                IoTServerControl.Instance.Send(msg);
            }
        }
    }
}
