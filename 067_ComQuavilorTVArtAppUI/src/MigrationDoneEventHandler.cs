/*
 * Tells the main control that migration has finished by calling MigrationDone; the event's
 * arguments are ignored.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class MigrationDoneEventHandler : DataEventHandlerBase
    {
        public MigrationDoneEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            MainControlInstance.MigrationDone();
        }
    }
}
