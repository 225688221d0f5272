/*
 * Passes routine activation changes to AmbientRoutineControl. It reads the "ids" item and sets
 * byMobile only when "type" is exactly "mobile"; a missing message or item gives null ids and
 * false.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class RoutineActivationUpdatedEventHandler : DataEventHandlerBase
    {
        public RoutineActivationUpdatedEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            string ids = args.GetMessage()?.GetItem("ids")?.ToString();
            bool byMobile = args.GetMessage()?.GetItem("type")?.ToString()?.Equals("mobile") ?? false;

            ArtLog.I($"Activated routine ids : {ids} , by mobile ? {byMobile}");
            AmbientRoutineControl.Instance.UpdateRoutineActivation(ids, byMobile);
        }
    }
}
