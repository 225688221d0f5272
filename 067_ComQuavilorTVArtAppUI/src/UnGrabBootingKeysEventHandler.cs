/*
 * Responds to the event by releasing the booting keys through KeyUtil.GrabBootingKeys(false); the
 * event arguments are ignored.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class UnGrabBootingKeysEventHandler : DataEventHandlerBase
    {
        public UnGrabBootingKeysEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            KeyUtil.GrabBootingKeys(false);
        }
    }
}
