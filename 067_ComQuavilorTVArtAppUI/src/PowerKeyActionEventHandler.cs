/*
 * Starts the power-button check timer when a power-key action arrives while the window is resumed;
 * otherwise only logs.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class PowerKeyActionEventHandler : EventHandlerBase
    {
        internal override void Invoke(UIEventArgs arg)
        {
            ArtLog.E.Invoke("PowerKeyActionEventHandler Invoke");

            if (WindowControl.Instance.IsResumed)
            {
                MainControlUtil.PlayPowerButtonCheckTimer();
            }
            
        }
    }
}
