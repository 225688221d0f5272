/*
 * Starting state of the machine: it stores device updates and location additions and removals
 * through DataManager, while requests still fail through the StateBase default. Entry and exit
 * only log.
 */
namespace Tizen.TV.GarvaVel
{
    class InitialState : StateBase
    {
        public InitialState(Fsm context) : base(context)
        {
            Logger.Info("InitialState");
        }

        public override void EntryAction()
        {
            Logger.Info($"[{GetName()}]");
        }

        public override void ExitAction()
        {
            Logger.Info($"[{GetName()}]");
        }

        /// <summary>
        /// Overridden so device updates that arrive before the service is reported available are
        /// kept.
        /// </summary>
        public override void UpdateDevice(string serviceName, in PropertyList propertyList)
        {
            Logger.Info($"[{GetName()}]");
            context.DataManager.UpdateDevice(serviceName, propertyList);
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
