/*
 * Hands a long-press power-off event straight to the main control's HandleLongpressPowerOff; the
 * event message is not read.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class LongPressPowerOffEventHandler : DataEventHandlerBase
    {
        public LongPressPowerOffEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            MainControlInstance.HandleLongpressPowerOff();
        }
    }
}
