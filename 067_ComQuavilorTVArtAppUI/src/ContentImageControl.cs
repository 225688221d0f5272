/*
 * Launches, replaces and terminates the image or video content application for a full-screen
 * request through Tizen AppControl. Launch first decides whether a wallpaper should be shown or
 * the content hidden, for cold boot, the resumed state or uneditable mode. LaunchInternal then
 * either reports completion for a repeat request from the mobile app or IoT server, or clears
 * views and calls LaunchImageApp. LaunchImageApp prepares the launch parameters and hands them to
 * LaunchImageAppInternal, which builds the AppControl extra data, sends the request, persists the
 * latest content info unless cold booting, and raises ContentLaunched whatever the outcome.
 * TerminateApp kills running instances of the content image app, and Uninstall asks a content's
 * own app to remove it.
 */
using System;
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.TV.Application;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using System.Linq;
using System.Globalization;
using Tizen.TV.Application.Utility;
using System.Threading.Tasks;
using Tizen.Applications.Exceptions;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Holds no state of its own; every decision reads or writes shared singletons such as
    /// BGControl, WindowControl, ViewControl, DataAPI and ContentEvent.
    /// </summary>
    public class ContentImageControl : IContentControl
    {
        public ContentImageControl()
        {
            ArtLog.I("######## BgImageComp Constructor() ");
        }

        /// <summary>
        /// Returns false only when the request or its content is null, and true otherwise; the
        /// actual launch outcome is reported through the ContentLaunched event, not through this
        /// return value.
        /// </summary>
        public bool Launch(RequestFullScreen info)
        {
            if (info?.Content == null)
            {
                ArtLog.E("content is null");
                return false;
            }

            // Decide to need to change content
            var extraData = info.ExtraData;
            // A cold boot request always shows the proper wallpaper before launching, whether or
            // not the content sets UseWallPaper.
            if (extraData is string && extraData.Equals("coldboot"))
            {
                BGControl.Instance.ShowProperWallpaper(info.Content);
            }
            else if (WindowControl.Instance.IsResumed)
            {
                ArtLog.E("Art is resume state. show wallpaper");
                if (extraData is Dictionary<string, string> launchParamDic)
                {
                    // Contains matches any mode text holding "uneditable"; for example, mode
                    // "uneditable" with UseWallPaper false raises ContentHideWaitForBg, while the
                    // same mode with UseWallPaper true shows the wallpaper instead.
                    if (launchParamDic.TryGetValue("mode", out var mode) &&
                        mode.Contains("uneditable") &&
                        !info.Content.UseWallPaper)
                    {
                        ArtLog.E(" Un Editable mode and Content doesn't use Wallpaper ");
                        var arg = new ContentEvent.ContentEventArgs()
                        {
                            EvtParam = info.Content,
                            EvtType = ContentEvent.ContentEventTypes.ContentHideWaitForBg
                        };
                        ContentEvent.NotiContentEvent(this, arg);
                    }
                    else if (info.Content.UseWallPaper)
                    {
                        BGControl.Instance.ShowProperWallpaper(info.Content);
                    }
                }
                else
                {
                    if (info.Content.UseWallPaper)
                    {
                        BGControl.Instance.ShowProperWallpaper(info.Content);
                    }
                }
            }

            // Runs for every request that passed the null check, after the background decision
            // above.
            LaunchInternal(info);
            return true;
        }

        /// <summary>
        /// The request type is not used; a TtsStart message with no payload is always sent to the
        /// running content.
        /// </summary>
        public void EnterTTS(RequestFullScreenType requestType)
        {
            AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.TtsStart, null);
        }

        private bool LaunchInternal(RequestFullScreen info)
        {
            // On a failed read, saveFullscreen may be null; the null-conditional chain below then
            // treats the request as new content rather than throwing.
            if (!DataAPI.GetFullScreenInfo(out var saveFullscreen) || saveFullscreen == null)
            {
                ArtLog.E("Failed to get fullscreen info");
                // continue
            }
            // A request for the content already saved and whose app is running is short-circuited
            // only when it is not a cold boot and comes from the mobile app or the IoT server;
            // other requesters fall through and relaunch the same content.
            if (saveFullscreen?.Content?.ContentID == info.Content.ContentID && ApplicationManager.IsRunning(info.Content.AppID))
            {
                bool isColdBoot;
                var infoString = info.ExtraData as string;
                isColdBoot = infoString != null && infoString.Equals("coldboot");

                ArtLog.E($"Same content : {info.Requester} , App ID : {info.Content.AppID} , is coldboot? {isColdBoot}");
                if (isColdBoot == false)
                {
                    if (info.Requester == FullScreenRequester.MobileApp || info.Requester == FullScreenRequester.IoTServer)
                    {
                        // Completion is reported as OK to MainControl without sending any new
                        // launch request.
                        UIEventManager.Instance.SendEvent(new LaunchContentCompletedEventArgs(info, ErrorDefine.ErrorType.OK), typeof(MainControl));
                        // send response message
                        if (info.ExtraData is Dictionary<string, string> options && options.TryGetValue("mobileResponse", out var mobileResponseMsg))
                        {
                            try
                            {
                                var responseMsg = Newtonsoft.Json.Linq.JObject.Parse(mobileResponseMsg);
                                responseMsg.Add("stat", "ok");
                                DataAPI.SendIoTServerMessage(responseMsg.ToString());
                            }
                            catch (Exception e)
                            {
                                ArtLog.E("Failed to send mobile response : " + e.Message);
                            }
                        }

                        return true;
                    }
                }
            }

            // Non-stackable views are destroyed and returnable views hidden unless the loading
            // info reports Booting; if the loading info cannot be read, the views are cleared as
            // well.
            if (!ViewControl.Instance.GetLoadingInfo(out var curLoadingInfo) || curLoadingInfo.LoadingType != LoadingTypes.Booting)
            {
                ViewControl.Instance.DestroyAllNonStackableView();
                ViewControl.Instance.HideReturnableView();
            }

            ArtLog.I($"Set BG App Content {info.Content.ID}");
            LaunchImageApp(info);
            return true;
        }

        /// <summary>
        /// TerminateApp is started but not awaited, so true is returned before the running
        /// instances have been terminated.
        /// </summary>
        public bool Terminate(RequestFullScreen info)
        {
            ArtLog.I($"Set BG App Content {info.Content?.ID}");
            TerminateApp();
            return true;
        }

        /// <summary>
        /// Removal is requested by launching the content's own app with launchstyle "remove" and
        /// its source id. Only null content returns false; a failed send is logged and still
        /// returns true.
        /// </summary>
        public bool Uninstall(Content content)
        {
            ArtLog.I($"id = {content?.ID}");

            if (content == null)
            {
                ArtLog.E("content is null");
                return false;
            }

            try
            {
                FSLogger.Info("==============> Uninstall : " + content.AppID + " (source id is " + content.SourceID + ")");
                var startControl = new AppControl()
                {
                    ApplicationId = content.AppID,
                    Operation = "http://tizen.org/appcontrol/operation/default",
                };

                startControl.ExtraData.Add("launchstyle", "remove");
                startControl.ExtraData.Add("sourceid", content.SourceID);
                try
                {
                    AppControl.SendLaunchRequest(startControl);
                    FSLogger.Info("launch done");
                }
                catch (Exception ex)
                {
                    FSLogger.Info(ex.ToString());
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }

            return true;
        }

        /// <param name="eventType">content specific event type</param>
        /// <param name="param">parameter for each event </param>
        public bool SetEvent(ContentEventTypes eventType, object param)
        {
            return true;
        }

        /// <summary>
        /// Accepts an object and does nothing but log when it is not a RequestFullScreen or has no
        /// content.
        /// </summary>
        private void LaunchImageApp(object infoObj)
        {
            if (infoObj is RequestFullScreen info)
            {
                if (info.Content == null)
                {
                    ArtLog.E("Content is NULL!!!!!!!!!!!!!!!!!!!!! ");
                    return;
                }

                ArtLog.E($"id = {info.Content.ID}");
                Dictionary<string, string> launchParam = new Dictionary<string, string>();

                // When ExtraData is a string dictionary, launchParam is that same instance, so the
                // entries added below also appear in info.ExtraData.
                if (info.ExtraData is Dictionary<string, string>)
                {
                    launchParam = info.ExtraData as Dictionary<string, string>;
                }

                // Remove followed by Add sets the flag to "enable" even if the key already exists,
                // avoiding a duplicate-key exception; LaunchImageAppInternal forwards it to the
                // app only when the app is already in the foreground.
                if (UIUtil.IsForegroundState(info.Content.AppID))
                {
                    launchParam.Remove("__NO_RAISE_WINDOW");
                    launchParam.Add("__NO_RAISE_WINDOW", "enable");
                }

                try
                {
                    ArtLog.H(" Start Launch ContentImageApp ");

                    // Exceptions that escape the internal launch are logged here; launch failures
                    // themselves are handled inside it and reported through ContentLaunched.
                    LaunchImageAppInternal(info, launchParam);
                    ArtLog.H(string.Format("[HW][BGImageAppControl.cs] LaunchApp / Complete AppControl.SendLaunchRequest content id : {0} , content id : {1}", info.Content.ID, info.Content.ContentID));
                }
                catch (Exception e)
                {
                    ArtLog.E("Fail to set content. " + e.Message);
                }
            }
            else
            {
                ArtLog.E("Invalid parameter");
            }
        }

        /// <summary>
        /// Persists what is currently shown. In uneditable mode only the mode text is stored as the
        /// last content type, and category, app id, execution time and the full-screen record are
        /// all left untouched.
        /// </summary>
        private void SetLatestContentInfo(RequestFullScreen info)
        {

            if (info.ExtraData is Dictionary<string, string> launchParamDic)
            {
                if (launchParamDic.TryGetValue("mode", out var mode) &&
                    mode.Contains("uneditable"))
                {
                    ArtLog.E(" Un Editable mode ");
                    VconfKeyUtil.SetVconfString("db/lifestyle/lastcontenttype", mode);
                    return;
                }
            }

            // Every other launch records "ambient" and goes on to complete and save the
            // full-screen record.
            VconfKeyUtil.SetVconfString("db/lifestyle/lastcontenttype", "ambient");

            //Set CategoryID to RootCategory by default when the CategoryID is not valid.
            var category = info.Category;
            // A missing category is resolved from the default category for this ContentID and
            // written back into the request, so the saved record always carries the value looked
            // up here.
            if (category == null)
            {
                DataAPI.GetDefaultCategory(out category, info.Content.ContentID, false);
                info.Category = category;
            }

            // Blank or whitespace app ids fall back to the content image app package, and the
            // content object itself is changed.
            if (string.IsNullOrWhiteSpace(info.Content.AppID))
            {
                info.Content.AppID = "com.quavilor.tv.contentimageapp";
            }

            string startDate = string.Empty;
            // The execution time is a 14-digit yyyyMMddHHmmss stamp. If reading the current time
            // throws, DateTime's default value is formatted the same way, and finally stores
            // whichever value was produced.
            try
            {
                startDate = TimeUtil.CurrentTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                startDate = default(DateTime).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                ArtLog.I("Fail to get current time. " + e.Message);
            }
            finally
            {
                ArtLog.E("Set latest content StartDate to " + startDate);
                info.Content.ExecutionTime = startDate;
            }

            ArtLog.I($"SetFullScreen : CategoryID({info.Category?.CategoryID}) ContentID({info.Content?.ContentID}) RotationInfo({info.RotationInfo}) Type({info.Type})");

            // The ART lifestyle passes true as the extra argument to UpdateFullScreenInfo; every
            // other lifestyle type uses the call's default.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.ART)
            {
                DataAPI.UpdateFullScreenInfo(info, true);
            }
            else
            {
                DataAPI.UpdateFullScreenInfo(info);
            }
        }

        /// <summary>
        /// Matches on the fixed content image app id, so each running instance is terminated
        /// whichever content it shows. An exception while listing apps is logged, and per-app
        /// failures are absorbed by Terminate(context), so one failure does not stop the loop.
        /// </summary>
        public async Task TerminateApp()
        {
            ArtLog.I("============> Start TerminateApp");
            try
            {
                var apps = await ApplicationManager.GetRunningApplicationsAsync();
                ArtLog.E($"Get RunningApplication Context List");
                foreach (ApplicationRunningContext terminateContext in apps)
                {
                    if (terminateContext.ApplicationId.Equals("com.quavilor.tv.contentimageapp"))
                    {
                        ArtLog.I("Requested AppID : com.quavilor.tv.contentimageapp Current AppID : "
                            + terminateContext.ApplicationId);
                        Terminate(terminateContext);
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.I(e.ToString());
            }
        }

        /// <summary>
        /// Builds the AppControl for the content's own app id and sends it. The launch result
        /// starts as success and is cleared only in the catch block.
        /// </summary>
        private void LaunchImageAppInternal(RequestFullScreen info, Dictionary<string, string> launchParam = null)
        {
            var content = info?.Content;
            if (content == null)
            {
                ArtLog.I($"content is null");
                return;
            }
            ArtLog.E($"Launch Content :{content.ContentID}");

            var startControl = new AppControl()
            {
                ApplicationId = content.AppID,
                Operation = "http://tizen.org/appcontrol/operation/default"
            };
            ArtLog.I($"launch art content ");
            // The checksum is always sent; modifiedDate is added only when the content has a photo
            // date.
            startControl.ExtraData.Add("checksum", content.ImageCRC32.ToString());
            if (!string.IsNullOrEmpty(content.ImagePhotoDate))
            {
                startControl.ExtraData.Add("modifiedDate", content.ImagePhotoDate);
            }
            // Only VideoAmbient content launches as "video"; every other content type launches as
            // "image".
            if (content.ContentType == ContentDefine.ContentType.VideoAmbient)
            {
                startControl.ExtraData.Add("launchapptype", "video");
            }
            else
            {
                startControl.ExtraData.Add("launchapptype", "image");
            }

            startControl.ExtraData.Add("artid", content.ContentID);
            startControl.ExtraData.Add("appid", content.AppID);
            startControl.ExtraData.Add("__K_RELOCATE_BELOW", " ");

            // The source id is forwarded only when present, so the app receives no sourceid key
            // for local content.
            if (!string.IsNullOrEmpty(content.SourceID))
            {
                startControl.ExtraData.Add("sourceid", content.SourceID);
            }

            // Encryption is flagged true only when both MasterKeyID and ContentKey are non-empty,
            // and then both are forwarded. If either is missing, "false" is sent with no keys.
            if (!string.IsNullOrEmpty(content.MasterKeyID) && !string.IsNullOrEmpty(content.ContentKey))
            {
                startControl.ExtraData.Add("encrypted", "true");
                startControl.ExtraData.Add("contentkey", content.ContentKey);
                startControl.ExtraData.Add("masterkey", content.MasterKeyID);
            }
            else
            {
                startControl.ExtraData.Add("encrypted", "false");
            }

            // For user-defined backgrounds, the app is given an explicit image path: the content's
            // own ImagePath in landscape, or the default wallpaper's full-size thumbnail in
            // portrait.
            if (content.Attribute?.Contains("userdefinedbg") == true)
            {
                //get imageapp's image path
                string imagePath = content.ImagePath;
                if(PanelInfo.IsPortraitMode()) {
                  imagePath = DataAPI.GetDefaultWallpaper().FullSizeThumbnail;
                  if(launchParam == null) {
                    launchParam = new Dictionary<string, string>();
                  }

                  // portraitMyBg goes into launchParam, not into the AppControl; it reaches
                  // listeners only as the ContentLaunched event parameter.
                  launchParam.Add("portraitMyBg", "true");
                }
                startControl.ExtraData.Add("imagepath", imagePath);
            }

            //Add prism prefix for Prism content
            if (content.RootAttribute?.Contains("Prism") == true)
            {
                ArtLog.E("### Prism Content ####");
                startControl.ExtraData.Add("categoryattribute", "Prism");
            }

            string raise_win = string.Empty;
            // The no-raise flag is forwarded only when its value is exactly "enable"; any other
            // value, or no launchParam, leaves it out.
            if (launchParam?.TryGetValue("__NO_RAISE_WINDOW", out raise_win) == true && raise_win == "enable")
            {
                startControl.ExtraData.Add("__NO_RAISE_WINDOW", "enable");
            }

            bool isColdBoot = false;
            // Cold boot is detected only when ExtraData is the string "coldboot". It adds a
            // coldboot flag for the app and later skips saving the latest content info.
            if (info.ExtraData is string && info.ExtraData.Equals("coldboot"))
            {
                isColdBoot = true;
                startControl.ExtraData.Add("coldboot", "true");
            }

            bool LaunchContentResult = true;
            try
            {
                // The message channel is set up for this request before the app is launched.
                AmbientContentMessageControl.Instance.InitializeMessage(info);

                // The send is handed to FSParallelThread only when a black-window transition is
                // active and the caller is the main thread; in every other case SendLaunchRequest
                // runs inline on the current thread.
                if (BlackWindowControl.Instance.CurWindType != TransitionType.None && System.Threading.Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
                {
                    // To prevent to lose control in UI thread, async task is assigned
                    FSParallelThread.Task(o =>
                    {
                        ArtLog.C($"[Start] SendLaunchRequest : {content.ID}");
                        ArtLog.H($"[HW] Launch App : {content.ID}");
                        AppControl.SendLaunchRequest(startControl);
                        ArtLog.C($"[Complete] SendLaunchRequest : {content.ID}");
                        return true;
                    }, null, syncflag: false, waitMs: 5000);
                }
                else
                {
                    ArtLog.C($"[Start] SendLaunchRequest : {content.ID}");
                    ArtLog.H($"[HW] Launch App : {content.ID}");
                    AppControl.SendLaunchRequest(startControl);
                    ArtLog.C($"[Complete] SendLaunchRequest : {content.ID}");
                }

                // A cold boot leaves the saved full-screen record and last content type unchanged.
                if (isColdBoot)
                {
                    ArtLog.E(" ColdBoot");
                }
                else
                {
                    SetLatestContentInfo(info);
                    ArtLog.C($" SetLatestContentInfo ");
                }

                // Logs every extra-data key and value sent with the request, one pair per line.
                var list = startControl.ExtraData.GetKeys()?.ToList();
                if (list != null)
                {
                    var str = string.Empty;
                    foreach (var key in list)
                    {
                        if (startControl.ExtraData.TryGet(key, out string value))
                        {
                            str += "\n" + key + " : " + value;
                        }
                    }
                    ArtLog.E(str);
                }
                // The execution-time update is queued on DataAPI.DataCommand only after the launch
                // request was sent without an exception.
                CommandTask.RequestCommand(DataAPI.DataCommand, new DataUpdateContentExecutionTimeCommand(content.ContentID));
            }
            catch (Exception e)
            {
                LaunchContentResult = false;

                // A rejected or timed-out launch during cold boot or instant-on still counts as
                // success when the app is found running; for example, a cold boot launch rejected
                // while the app is running reports true. These two exception types never save the
                // latest content info.
                if (e is LaunchRejectedException || e is TimeoutException)
                {
                    var str = info.ExtraData as string;
                    if (str != null && (str.Equals("coldboot") || str.Equals("instanton")))
                    {
                        if (ApplicationManager.IsRunning(content.AppID))
                        {
                            ArtLog.E($"Launch rejected, but [{content.AppID}] is running !!!");
                            LaunchContentResult = true;
                        }
                        else
                        {
                            ArtLog.E(e.ToString());
                        }
                    }
                    else
                    {
                        ArtLog.E(e.ToString());
                    }
                }
                else
                {
                    ArtLog.E(e.ToString());
                    if (info.ExtraData is string && info.ExtraData.Equals("coldboot"))
                    {
                        ArtLog.E(" ColdBoot");
                    }
                    else
                    {
                        SetLatestContentInfo(info);
                    }
                }
            }
            finally
            {
                // ContentLaunched is raised on every path, including an early exception, carrying
                // launchParam (possibly null) and the final result.
                var arg = new ContentEvent.ContentEventArgs()
                {
                    EvtType = ContentEvent.ContentEventTypes.ContentLaunched,
                    EvtParam = launchParam,
                    Result = LaunchContentResult
                };

                ContentEvent.NotiContentEvent(this, arg);
            }
        }

        /// <summary>
        /// Termination errors for one app context are logged and swallowed so the caller's loop can
        /// continue with the remaining instances.
        /// </summary>
        private void Terminate(ApplicationRunningContext terminateContext)
        {
            try
            {
                ArtLog.I($"################## app id : {terminateContext.ApplicationId}");
                terminateContext.Terminate();
            }
            catch (Exception e)
            {
                ArtLog.I(e.ToString());
            }
        }


    }
}
