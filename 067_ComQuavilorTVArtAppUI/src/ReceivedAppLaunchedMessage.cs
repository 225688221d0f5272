/*
 * Handles the content app's launch notice by hiding the black window once the art app is in
 * lifestyle mode. When neither the boot file exists nor the UI status is LifeStyle, it polls for
 * up to about five seconds and asks ContentControl to terminate the content if the mode never
 * arrives.
 */
using System.IO;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

using Com.Quavilor.TV.ArtApp.DataManagement;

using static Com.Quavilor.TV.ArtApp.DataManagement.VconfKeyUtil;
using static Com.Quavilor.TV.ArtApp.DataManagement.DataAPI;


namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ReceivedAppLaunchedMessage : ReceivedMessageHandlerBase
    {
        public ReceivedAppLaunchedMessage(string type, Bundle message) : base(type, message) { }

        public override void Invoke()
        {
            ArtLog.E?.Invoke($" ReceivedAppLaunchedMessage ");

            // Either the boot file existing or a LifeStyle UI status counts as ready; only when
            // both are absent does it wait.
            if(!File.Exists(Config.Path.ArtBootFilePath) && GetUIStatus() != AppUIStatus.LifeStyle)
            {                
                ArtLog.E?.Invoke($" Not Lifestyle Mode ");
                FSParallelThread.Task(
                    ob =>
                    {   
                         const int SleepTime = 500; // sleep goes by milliseconds
                         const int TimeoutTime = 5000;
                         int wait_lifestyle = 1;
                         // With 500 and 5000 the loop runs for wait_lifestyle 1 through 10, about
                         // five seconds in all. On the tenth pass, if still not ready,
                         // TerminateContent is sent, and the loop ends after one more sleep.
                         while (wait_lifestyle <= TimeoutTime/SleepTime) {
                             try {
                                if (!File.Exists(Config.Path.ArtBootFilePath) && GetUIStatus() != AppUIStatus.LifeStyle) {
                                    ArtLog.E?.Invoke($" Not Lifestyle Mode ");
                                    if (wait_lifestyle == TimeoutTime/SleepTime) {
                                        UIEventManager.Instance.SendEvent(new UIEventArgs(UIEventType.TerminateContent), typeof(ContentControl));
                                    }
                                } else {
                                    ArtLog.E?.Invoke($" Lifestyle Mode");
                                    HideBlackWithPictureSetting();
                                    break;
                                }
                            }catch(System.Exception e) {
                                ArtLog.E?.Invoke(e.ToString());
                            }
                            wait_lifestyle ++;
                            System.Threading.Thread.Sleep(SleepTime);
                        }
                        return null;
                    }, null
                );
            }
            else
            {
                HideBlackWithPictureSetting();
            }
        }

        /// <summary>
        /// Acts only for ambient content that does not use video. Without wallpaper the black
        /// window is hidden at once; with wallpaper it is hidden only while the background display
        /// state is On. In both cases the LifeStyle picture setting is applied first.
        /// </summary>
        public void HideBlackWithPictureSetting() {
            var content = ContentControl.Instance.GetFullScreenInfo()?.Content;
            if(content != null)
            {
                ArtLog.E?.Invoke($" content type : {content.IsAmbientContentType()}, use wallpaper : {content.UseWallPaper}, use video : {content.UseVideo}");
                if(content.IsAmbientContentType())
                {
                    if (!content.UseWallPaper && !content.UseVideo)
                    {
                        DataAPI.SetArtPictureSettting(AppUIStatus.LifeStyle, true, false);
                        BlackWindowControl.Instance.HideBlackWind();
                    }
                    else if (!content.UseVideo && content.UseWallPaper)
                    {
                        DataAPI.SetArtPictureSettting(AppUIStatus.LifeStyle, true, false);
                        if (BGControl.Instance.GetCurrentBGState() == Tizen.TV.System.PAM.DisplayState.On)
                        {
                            BlackWindowControl.Instance.HideBlackWind();
                        }
                    }
                }
            }
        }
    }
}
