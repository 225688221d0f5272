/*
 * Holding state entered on WaitingConnectedEvent: entry and exit only log and send no
 * service-state notice, location changes still go to DataManager, and device updates and requests
 * fall to the StateBase defaults that drop or fail them.
 */
namespace Tizen.TV.GarvaVel
{
    class WaitingConnectedState : StateBase
    {
        public WaitingConnectedState(Fsm context) : base(context)
        {
            Logger.Info("WaitingConnectedState");
        }

        public override void EntryAction()
        {
            Logger.Info($"[{GetName()}]");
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
