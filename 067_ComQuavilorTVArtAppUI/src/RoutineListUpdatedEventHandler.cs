/*
 * Responds to a routine list update event by asking AmbientRoutineControl to refresh its routine
 * list; the event arguments are ignored.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class RoutineListUpdatedEventHandler : DataEventHandlerBase
    {
        public RoutineListUpdatedEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            AmbientRoutineControl.Instance.UpdateRoutineList();
        }
    }
}
