/*
 * Exits the app with the reason and exit type carried by an ExitEventArgs; any other argument type
 * does nothing.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ExitEventHandler : EventHandlerBase
    {
        internal override void Invoke(UIEventArgs arg)
        {
            ArtLog.E("ExitEventHandler Invoke");
            if (arg is ExitEventArgs exArg)
            {
                MainControlUtil.Exit(exArg.Reason, exArg.ExitType);
            }
        }
    }
}
