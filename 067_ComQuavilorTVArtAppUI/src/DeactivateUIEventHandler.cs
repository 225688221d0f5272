/*
 * Deactivates the UI in one of two ways. While the window is resumed, the app exits with a
 * back-key reason: as MediaHome when the type contains "media_home", otherwise as
 * ForceLowerWindow. When the window is not resumed, it only sets the ambient UI status to None.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DeactivateUIEventHandler : DataEventHandlerBase
    {
        public DeactivateUIEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            if (WindowControl.Instance.IsResumed)
            {
                string type = args.GetMessage()?.GetItem("type")?.ToString();

                if (!string.IsNullOrEmpty(type) && type.Contains("media_home"))
                {
                    MainControlUtil.Exit(ScreenManagerAmbientappTerminateReason.BackKey, ExitType.MediaHome);
                    return;
                }

                MainControlUtil.Exit(ScreenManagerAmbientappTerminateReason.BackKey, ExitType.ForceLowerWindow);
                return;
            }
            ArtLog.E("Set Ambient Screen Status None !!");
            DataAPI.SetUIStatus(AppUIStatus.None);
        }
    }
}
