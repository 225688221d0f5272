/*
 * State entered on sign-out or plugin load failure: it tells listeners the service is gone and
 * drops cached data, still tracks location changes, and leaves device updates and requests to the
 * StateBase defaults that drop or fail them.
 */
using ST_SERVICE = Tizen.TV.GarvaVel.ServiceNames;
using PRO = Tizen.TV.GarvaVel.PropertyKey;

namespace Tizen.TV.GarvaVel
{
    class ServiceUnavailableState : StateBase
    {
        public ServiceUnavailableState(Fsm context) : base(context)
        {
            Logger.Info("ServiceUnavailableState");
        }

        public override void EntryAction()
        {
            Logger.Info($"[{GetName()}]");
            // Listeners are notified before ClearData, so handlers of ServiceStateChanged still
            // see the old data.
            context.ProcessEvent(new ServiceUnavailableEvent());
            context.DataManager.ClearData();
        }

        public override void ExitAction()
        {
            Logger.Info($"[{GetName()}]");
        }

        public override void OnLocationAdded(AddedArgs<ILocation> args)
        {
            Logger.Info($"[{GetName()}]");
            context.DataManager.OnLocationAdded(args);
        }

        public override void OnLocationRemoved(RemovedArgs args)
        {
            Logger.Info($"[{GetName()}]");
            context.DataManager.OnLocationRemoved(args);
        }
    }

}
