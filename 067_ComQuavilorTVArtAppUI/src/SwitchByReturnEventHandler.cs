/*
 * Handles the Back (return) action. With no stackable view open, it can hand off to a routine exit
 * popup; otherwise it records why content play ended in the KPI log and either launches the FTE
 * app or exits the app. With stackable views open, it shows the returnable view and queues
 * teardown of the other views and the content on the main context.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Newtonsoft.Json.Linq;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SwitchByReturnEventHandler : EventHandlerBase
    {
        internal override void Invoke(UIEventArgs arg)
        {
            ArtLog.E("SwitchByReturnEventHandler Invoke");
            var data = arg as SwitchByReturnEventArgs;
            if (data != null)
            {
                if (!ViewControl.Instance.IsStackableViewExist())
                {
                    // A true result means the popup took over, so nothing is logged and the app
                    // stays open.
                    if (AmbientRoutineControl.Instance.ShowRoutineExitPopupIfRoutineStatus("XF86Back"))
                    {
                        return;
                    }

                    // An exit already marked as Routine keeps that cause; any other cause becomes
                    // Back.
                    if (KPILog.Instance.EV902_CONTENT_PLAY.ExitBy != KPILogUtil.ExitBy.Routine)
                    {
                        KPILog.Instance.EV902_CONTENT_PLAY.ExitBy = KPILogUtil.ExitBy.Back;
                    }

                    // In case of launched by CMHClient & Expose Self, CSFS expects launch Main Tab as exit, not exit by return
                    if (data.extraData is ScreenManagerAmbientappTerminateReason reason && reason == ScreenManagerAmbientappTerminateReason.FteLaunch
                        && !MainControlData.ReturnData.IsLaunchedByCSFS && !DataAPI.IsExistedLifestyleHomeResetFlag())
                    {
                        // Reached only for an FteLaunch reason, no CSFS launch and no reset flag
                        // yet; the flag created below sends later Backs to the exit branch while
                        // it exists.
                        KPILog.Instance.EV902_CONTENT_PLAY.NextStatus = KPILogUtil.NextStatus.FTE;
                        ArtLog.E(" FTE LAUNCH CASE ");
                        ExApplicationControl.LaunchApp("com.quavilor.tv.ambientfte", null, false, 1);
                        DataAPI.CreateLifestyleHomeResetFlag(); // last exit reason is Return to FTE
                        string dataString = "memory/lifestyle/notify_artapp_updated";
                        JObject dataJson = new JObject();
                        dataJson.Add("DataType", "FTELaunched");
                        // Writes a JSON object of the form {"DataType": "FTELaunched"} to the
                        // vconf key above.
                        VconfKeyUtil.SetVconfString(dataString, dataJson.ToString());
                    }
                    else
                    {
                        KPILog.Instance.EV902_CONTENT_PLAY.NextStatus = KPILogUtil.NextStatus.ArtHome;
                        // Every other case exits with SourceLaunch and LastFocus.
                        MainControlUtil.Exit(
                            ScreenManagerAmbientappTerminateReason.SourceLaunch,
                            ExitType.LastFocus);
                    }                    
                }
                else
                {
                    ViewControl.Instance.ShowReturnableView(false);
                    // Posting defers this teardown until after this handler returns and the
                    // returnable view has been shown.
                    MainThreadUtil.MainContext.Post(
                        obj =>
                        {
                            ViewControl.Instance.DestroyAllNonStackableView();
                            SituationalHintControl.Instance.Disable();
                            // Video screen exit by display main tab
                            MainControlUtil.ShowPopup(ContentControl.Instance.GetFullScreenInfo());
                            ContentControl.Instance.TerminateContent(false);
                        }, null);
                }
            }
        }
    }
}
