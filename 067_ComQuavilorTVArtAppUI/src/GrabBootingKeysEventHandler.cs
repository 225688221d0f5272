/*
 * Grabs the booting keys by calling KeyUtil.GrabBootingKeys with true whenever this event arrives;
 * the message content is ignored.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class GrabBootingKeysEventHandler : DataEventHandlerBase
    {
        public GrabBootingKeysEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            KeyUtil.GrabBootingKeys(true);
        }
    }
}
