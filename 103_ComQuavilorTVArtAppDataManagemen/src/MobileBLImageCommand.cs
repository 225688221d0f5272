using Newtonsoft.Json.Linq;
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Mobile에서 BLImage Event가 왔을 경우에 작동 할 Command
    /// </summary>
    internal class MobileBLImageCommand : MobileAmbientCommandBase
    {
        /// <summary>
        /// Blue Line ID
        /// </summary>
        private const string FileId = "fileid";

        /// <summary>
        /// Blue Line 다운로드 요청
        /// </summary>
        private const string Download = "download";

        /// <summary>
        /// Blue Line 보여주기 요청
        /// </summary>
        private const string Display = "display";

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="request">Mobile요청값</param>
        public MobileBLImageCommand(string request) : base(request)
        {
        }

        /// <summary>
        /// Handles blueline download requests; the reply is sent from the download callback, or
        /// right away with fail on a parse error or unknown key.
        /// </summary>
        public override void Execute()
        {
            string fileId;
            WallpaperTypes wallpaperType;
            string type;

            JObject obj = GetCommonResponse(true);
            try
            {
                //Request Packet Parse
                var jObject = JObject.Parse(Request);

                //Request Type : Classic M/Classic L, Dualtone M, Contrast M
                type = jObject["type"].ToString().ToLowerInvariant();
                // Type is lower-cased before conversion, so matching is case-insensitive.
                wallpaperType = WallpaperUtil.ConvertStringToArtWallpaperType(type);

                //Request Key
                string key = ((string)jObject["key"]).ToLowerInvariant();

                //Request Blueline Item Id
                fileId = jObject[FileId].ToString();

                if (key == Download)
                {
                    //#107620 - [ART_Ambient] Blueline를 multi-downloading 할 경우 send failure 가 여러번 나는 문제 수정
                    //          실행 횟수가 1건이라 바로 저장해도 문제는 없으나 현재 의도하지 않는 부분의 버그가 같이 반영될 수 있으니 수정함
                    WallpaperControl.Instance.LatestBLInfo = Request;

                    WallpaperControl.Instance.DownloadBuleline(fileId, type, (sender, result) =>
                    {
                        ArtLog.D($"Complete download blueline. success ? {result}");

                        //Response 결과를 Monitor에 Sent 함
                        string res = "fail";
                        // Only a successful download changes the current wallpaper info.
                        if (result == true)
                        {
                            res = "ok";
                            WallpaperControl.Instance.CurrentWallpaperInfo = new WallpaperControl.BGInfoSimple()
                            {
                                ID = fileId,
                                Type = wallpaperType
                            };
                        }

                        DataEventMessage message = new DataEventMessage();
                        message.AddItem("result", result);
                        // The downloaded event is raised on both success and failure.
                        DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.AmbientBluelineDownloaded, message));

                        //Response Send
                        obj.Add("stat", res);
                        string msg = obj.ToString();
                        ArtLog.D("BLImage : " + msg);
                        IoTServerControl.Instance.Send(msg);

                        //KPI
                        {
                            KPILog.Instance.EV108_BG_CUSTOM.BgId = fileId;
                            KPILog.Instance.EV108_BG_CUSTOM.FeatureType = type;
                            // These KPI fields must exist in the request; a missing one throws
                            // inside the callback after the reply has already been sent.
                            KPILog.Instance.EV108_BG_CUSTOM.Duration = jObject["duration"].ToString();
                            KPILog.Instance.EV108_BG_CUSTOM.PatternType = jObject["pattern_type"].ToString();
                            KPILog.Instance.EV108_BG_CUSTOM.InstallType = jObject["install_type"].ToString();
                            KPILog.Instance.EV108_BG_CUSTOM.WallColor = jObject["wall_color"].ToString();
                            KPILog.Instance.EV108_BG_CUSTOM.PatternColor = jObject["pattern_color"].ToString();
                            KPILog.Instance.EV108_BG_CUSTOM.SendKPILog(KPIServiceType.Ambient);
                        }
                    });
                }
                else if (key == Display)
                {

                }
                else
                {
                    throw new ArgumentException("Invalid key : " + key);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());

                //Response 결과를 Monitor에 Sent 함
                obj.Add("stat", "fail");
                string msg = obj.ToString();
                ArtLog.D("BLImage : " + msg);
                IoTServerControl.Instance.Send(msg);
            }
        }

        public override string ToString()
        {
            return $"MobileBLImage, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
