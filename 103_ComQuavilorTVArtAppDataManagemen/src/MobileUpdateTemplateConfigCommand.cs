/*
 * Applies a mobile request to switch or reset the template content app, throttled through one
 * shared LazyProcess. LazyProcess keeps only the latest command and uses a one-shot, one-second
 * timer. A request that arrives while the timer is idle is processed at once. Requests that arrive
 * within the window replace the stored command and restart the window, and when it ends only the
 * latest of them is processed. Processing resets a photo app, downloads a customized wallpaper
 * before launching it, or launches the app directly.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using Tizen.Applications;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using ElapsedEventHandler = System.Timers.ElapsedEventHandler;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileUpdateTemplateConfigCommand : MobileAmbientCommandBase
    {
        private class LazyProcess
        {
            public static LazyProcess Instance { get; } = new LazyProcess();

            /// <summary>
            /// Each DoWork call overwrites this, so requests superseded inside the window are
            /// dropped. It is volatile because the timer's Elapsed handler reads it on a
            /// thread-pool thread.
            /// </summary>
            private volatile MobileAmbientCommandBase command;
            private readonly Timer timer;

            public LazyProcess()
            {
                ArtLog.E("MobileUpdateTemplateConfig LazyProcess");

                // With AutoReset false the timer fires once and then reports itself disabled.
                // DoWork relies on this to tell whether a window is still open.
                timer = new Timer()
                {
                    Interval = 1000,  // ms
                    AutoReset = false
                };
            }

            public void DoWork(MobileAmbientCommandBase command)
            {
                ArtLog.E("MobileUpdateTemplateConfig Start timer");
                this.command = command;

                // Inside an open window the timer is restarted with exactly one Elapsed handler
                // attached; removing it first avoids a duplicate. Only the latest command then
                // runs, one second after the last request.
                if (timer.Enabled)
                {
                    ArtLog.E("Timer is running");
                    timer.Stop();

                    timer.Elapsed -= new ElapsedEventHandler(OnTimerElapsed);
                    timer.Elapsed += new ElapsedEventHandler(OnTimerElapsed);
                    timer.Start();
                }
                else
                {
                    ArtLog.E("Timer is NOT running");
                    // When idle, the request is processed now and the timer starts with no handler
                    // attached, only to mark the window. For example, requests at 0, 300 and 800
                    // ms run the first at once and the third at about 1800 ms, and the second
                    // never runs.
                    timer.Elapsed -= new ElapsedEventHandler(OnTimerElapsed);
                    timer.Start();
                    Process();
                }
            }

            private void OnTimerElapsed(object sender, ElapsedEventArgs e)
            {
                ArtLog.E("OnTimerElapsed");
                timer.Elapsed -= new ElapsedEventHandler(OnTimerElapsed);
                Process();
            }

            private void Process()
            {
                try
                {
                    JObject jsonObject = JObject.Parse(command.Request);
                    string templateConfigId = jsonObject[TemplateConfigId]?.ToString();
                    string appId = jsonObject[TemplateAppId]?.ToString();
                    ArtLog.E("[template_app_id] : " + appId + " , [template_config_id] : " + templateConfigId);

                    if (string.IsNullOrEmpty(appId))
                    {
                        throw new Exception("template_app_id is null or empty");
                    }

                    // The config id "reset" resets the app's photo data if it is a photo app, then
                    // replies ok without launching anything. ResetContentApp only logs its own
                    // failures, so the reply is ok even if the reset failed.
                    if (templateConfigId == "reset")
                    {
                        ResetContentApp(appId);
                        SendResponse(true);
                        return;
                    }

                    string contentInfo = jsonObject[ContentInfo]?.ToString();

                    // A BL_BASIC_ or BL_PRO_ prefix marks a customized wallpaper. Stripping the
                    // prefix gives the wallpaper id, and the prefix selects the download type, so
                    // "BL_PRO_123" gives id "123" with type "professional".
                    if ((appId.StartsWith(BLBasic) || appId.StartsWith(BLPro)))
                    {
                        ArtLog.E("Customized Wallpaper. template_app_id : " + appId);

                        string realId;
                        string type;
                        if (appId.StartsWith(BLBasic))
                        {
                            realId = appId.Substring(BLBasic.Length);
                            type = "basic";
                        }
                        else
                        {
                            realId = appId.Substring(BLPro.Length);
                            type = "professional";
                        }

                        // A wallpaper already in the user's list is launched directly under its
                        // stripped id. Otherwise it is downloaded first, and the launch or the
                        // fail reply happens in the download callback after Process has returned.
                        var ret = WallpaperControl.Instance.GetUserBGList().Exists(delegate(Wallpaper x) { return x.ID == realId; });

                        if (ret)
                        {
                            ArtLog.E("nothing to do going on with " + realId);
                            appId = realId;
                        }
                        else
                        {
                            WallpaperControl.Instance.DownloadBuleline(realId, type, delegate(object sender, bool result)
                            {
                                if (result)
                                {
                                    LaunchContentApp(realId, contentInfo);
                                }
                                else
                                {
                                    SendResponse(false);
                                }
                            });
                            return;
                        }
                    }

                    LaunchContentApp(appId, contentInfo);
                }
                catch (Exception e)
                {
                    ArtLog.E(e.ToString());
                    SendResponse(false);
                }
            }

            /// <summary>
            /// The reply carries the common response, previous_app_id and a stat of ok or fail.
            /// </summary>
            private void SendResponse(bool success)
            {
                var response = GetResponse();
                response.Add("stat", success ? "ok" : "fail");
                string ret = response.ToString();

                ArtLog.E("UpdateTemplateConfig : " + ret);
                IoTServerControl.Instance.Send(ret);
            }

            /// <summary>
            /// This path sends no stat reply. current_app_id is removed before being re-added
            /// because JObject.Add throws on an existing key. The response is then passed to the
            /// launched app together with content_info as user data.
            /// </summary>
            private void LaunchContentApp(string contentID, string userData)
            {
                JObject response = GetResponse();
                response.Remove("current_app_id");
                response.Add("current_app_id", contentID);
                string content = response.ToString();
                DataUtil.LaunchWithContent(contentID, null, content, userData);
            }

            /// <summary>
            /// Copies the current_app_id from the command's common response into previous_app_id,
            /// so replies and launches record which app was active before the change.
            /// </summary>
            private JObject GetResponse()
            {
                JObject response = command.GetCommonResponse(true);
                string currentAppId = response.GetValue("current_app_id").ToString();
                response.Add(PreviousAppId, currentAppId);
                return response;
            }

            private void ResetContentApp(string contentId)
            {
                ArtLog.E("Request reset. Content ID : " + contentId);

                try
                {
                    // The content id is mapped to an installed app id through the app database
                    // before that app's metadata is checked.
                    string appId = DataUtil.AppDBInstance.GetAppId(contentId);

                    if (IsPhotoContent(appId))
                    {
                        ArtLog.E("Reset [" + appId + "]'s photo");
                        AmbientPhotoResetControl.Instance.RequestResetPhotoApp(appId);
                    }
                }
                catch (Exception e)
                {
                    ArtLog.E("Fail to reset. : " + e.ToString());
                }
            }

            /// <summary>
            /// An app counts as photo content only if its metadata has the key
            /// AmbientContentAppResetMyPhoto set to exactly "true". Missing metadata or a lookup
            /// error both give false.
            /// </summary>
            private bool IsPhotoContent(string appId)
            {
                try
                {
                    using (var contentApp = ApplicationManager.GetInstalledApplication(appId))
                    {
                        if (contentApp?.Metadata != null)
                        {
                            foreach (var elem in contentApp.Metadata)
                            {
                                if (elem.Key == "AmbientContentAppResetMyPhoto" && elem.Value == "true")
                                {
                                    ArtLog.E("[" + appId + "] is photo content!");
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    ArtLog.E(e.Message);
                }

                ArtLog.E("[" + appId + "] is NOT photo content!");
                return false;
            }
        }

        private const string TemplateConfigId = "template_config_id";
        private const string TemplateAppId = "template_app_id";
        private const string ContentInfo = "content_info";
        private const string PreviousAppId = "previous_app_id";
        private const string BLBasic = "BL_BASIC_";
        private const string BLPro = "BL_PRO_";

        public MobileUpdateTemplateConfigCommand(string request) : base(request)
        {
        }

        /// <summary>
        /// The request is not processed here directly. Depending on the timer window it runs now or
        /// later on the timer's thread.
        /// </summary>
        public override void Execute()
        {
            LazyProcess.Instance.DoWork(this);
        }

        public override string ToString()
        {
            return string.Format("MobileUpdateTemplateConfig, thread ID : {0}", Thread.CurrentThread.ManagedThreadId);
        }
    }
}
