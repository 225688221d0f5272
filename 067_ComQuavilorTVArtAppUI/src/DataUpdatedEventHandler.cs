/*
 * Passes every data update on to the view control first. Then, for an SSO change, it tells the
 * ambient routine control the new login state.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DataUpdatedEventHandler : DataEventHandlerBase
    {
        public DataUpdatedEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            ViewControl.Instance.OnDataUpdated(args);
            string mode = args.GetMessage()?.GetItem("mode")?.ToString();

            if (mode == DataUpdatedMode.ChangedSSO)
            {
                // A missing or non-bool "state" item skips the login notification.
                if (args.GetMessage().GetItem("state") is bool isSSOLogin)
                {
                    AmbientRoutineControl.Instance.OnLoginStateChanged(isSSOLogin);
                }
            }
        }
    }
}
