/*
 * Debounces wallpaper-change requests from the mobile client. Execute only hands the command to a
 * shared LazyProcess, which restarts a 500 ms one-shot timer, so a burst of requests collapses
 * into one run on the latest command. When the timer fires on a timer thread, Process checks that
 * the current content allows wallpaper changes, parses "type" and "wallpaperid", and sets the
 * wallpaper either directly or after a download. Commands replaced during the wait get no reply.
 * KPI fields are filled and sent for both accepted types, even before a download finishes.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class MobileUpdateAmbientWallpaperCommand : MobileAmbientCommandBase
    {
        private const string Type = "type";
        private const string WallpaperId = "wallpaperid";

        public MobileUpdateAmbientWallpaperCommand(string request) : base(request)
        {}       

        public override void Execute()
        {
            LazyProcess.Instance.DoWork(this);
        }

        public override string ToString()
        {
            return string.Format("MobileUpdateAmbientWallpaper, thread ID : {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }

        private class LazyProcess
        {
            #region Singleton

            /// <summary>
            /// A single shared instance means all wallpaper commands share one timer and one
            /// pending-command slot.
            /// </summary>
            public static LazyProcess Instance { get; } = new LazyProcess();

            public LazyProcess()
            {
                ArtLog.E("UpdateAmbientWallpaper LazyProcess");
                // With AutoReset false, each Start produces at most one Elapsed event. For
                // example, requests at 0, 300 and 600 ms make Process run once, at about 1100 ms,
                // using the third command.
                timer = new Timer
                {
                    Interval = 500,
                    AutoReset = false,
                };
                timer.Elapsed += (obj, arg) =>
                {
                    Process();
                };
            }

            #endregion

            /// <summary>
            /// Holds the latest command waiting for the timer. It is volatile because DoWork writes
            /// it on the caller's thread and Process reads it on a timer thread.
            /// </summary>
            private volatile MobileAmbientCommandBase command;
            private Timer timer = null;

            public void DoWork(MobileAmbientCommandBase command)
            {
                ArtLog.E("UpdateAmbientWallpaper Start timer");
                // The command is stored before the timer restarts so that the Elapsed handler sees
                // this request. Stop followed by Start resets the countdown to the full interval.
                this.command = command;
                timer.Stop();
                timer.Start();
            }

            private void Process()
            {
                WallpaperTypes wallpaperType;
                string wallpaperID;
                // The field is read once, so a command that arrives mid-processing does not change
                // which request is parsed or answered.
                var current = command;

                try
                {
                    DataFullScreen.Instance.GetValidFullScreenInfo(out var info, out _);

                    var content = info?.Content;
                    var caseValue = SettingControl.Instance.GetStyleAndSettingsCase(content);
                    bool isSupported = SettingControl.Instance.IsSupportWallpaperCase(caseValue);
                    ArtLog.E($"UpdateAmbientWallpaper. Content : [{content?.ContentID}({content?.ContentName})] , Style&SettingsCase : {caseValue} , is support wallpaper ? {isSupported}");

                    if (!isSupported)
                    {
                        throw new Exception("Not support change wallpaper for this content.");
                    }

                    var jsonObject = JObject.Parse(current.Request);
                    // The type is lowercased before conversion, and this lowercased form is also
                    // what goes to the download call and the KPI log.
                    var type = jsonObject[Type].ToString().ToLowerInvariant();
                    wallpaperID = jsonObject[WallpaperId].ToString();
                    wallpaperType = WallpaperUtil.ConvertStringToArtWallpaperType(type);

                    if (wallpaperType == WallpaperTypes.WallpaperQuavilor)
                    {
                        WallpaperControl.Instance.CurrentWallpaperInfo = new WallpaperControl.BGInfoSimple() { ID = wallpaperID, Type = wallpaperType };
                        SendResponse(current, true);
                    }
                    else if (wallpaperType == WallpaperTypes.WallpaperBlueline)
                    {
                        // An id already in the user background list is selected at once. Otherwise
                        // the blueline is downloaded, and the callback selects it only when the
                        // result is true, then sends the reply with that result.
                        var index = WallpaperControl.Instance.GetUserBGList().FindIndex(x => x.ID == wallpaperID);
                        if (index != -1)
                        {
                            WallpaperControl.Instance.CurrentWallpaperInfo = new WallpaperControl.BGInfoSimple() { ID = wallpaperID, Type = wallpaperType };
                            SendResponse(current, true);
                        }
                        else
                        {
                            // Process does not wait for the download: the KPI code below runs
                            // immediately, and this command's reply comes later from the callback.
                            WallpaperControl.Instance.DownloadBuleline(wallpaperID, type, (sender, result) =>
                            {
                                ArtLog.E($"Complete download blueline. success ? {result}");

                                if (result)
                                {
                                    WallpaperControl.Instance.CurrentWallpaperInfo = new WallpaperControl.BGInfoSimple() { ID = wallpaperID, Type = wallpaperType };
                                }
                                SendResponse(current, result);
                            });
                        }
                        // KPI details come from LatestBLInfo. A parse error or missing key is only
                        // logged, so it cannot turn an accepted request into a fail reply, and
                        // fields set before the failing one keep their new values.
                        try
                        {
                            var json = JObject.Parse(WallpaperControl.Instance.LatestBLInfo);
                            KPILog.Instance.EV108_BG_CUSTOM.Duration = json["duration"].ToString();
                            KPILog.Instance.EV108_BG_CUSTOM.PatternType = json["pattern_type"].ToString();
                            KPILog.Instance.EV108_BG_CUSTOM.InstallType = json["install_type"].ToString();
                            KPILog.Instance.EV108_BG_CUSTOM.WallColor = json["wall_color"].ToString();
                            KPILog.Instance.EV108_BG_CUSTOM.PatternColor = json["pattern_color"].ToString();
                        }
                        catch (Exception e) { ArtLog.E(e.ToString()); }
                    }
                    else
                    {
                        // An unknown type goes to the outer catch, which logs it and sends a fail
                        // reply; no KPI log is sent in that case.
                        throw new ArgumentException("Invalide type : " + type);
                    }

                    KPILog.Instance.EV108_BG_CUSTOM.BgId = wallpaperID;
                    KPILog.Instance.EV108_BG_CUSTOM.FeatureType = type;
                    KPILog.Instance.EV108_BG_CUSTOM.SendKPILog(KPIServiceType.Ambient);
                }
                catch (Exception e)
                {
                    ArtLog.E(e.ToString());
                    SendResponse(current, false);
                }
            }

            /// <summary>
            /// The reply is built with the common response of the command being processed, since
            /// the command field may have been replaced while waiting.
            /// </summary>
            private void SendResponse(MobileAmbientCommandBase current, bool success)
            {
                JObject jsonRespond = current.GetCommonResponse(true);
                jsonRespond.Add("stat", success ? "ok" : "fail");

                var response = jsonRespond.ToString();

                ArtLog.E("UpdateAmbientWallpaper : " + response);
                IoTServerControl.Instance.Send(response);
            }
        }
    }
}
