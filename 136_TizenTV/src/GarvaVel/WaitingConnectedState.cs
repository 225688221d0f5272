/*
 * This state waits for a connection. It keeps tracking location additions and removals in
 * DataManager, but unlike InitialState it leaves device updates to StateBase, which drops them.
 * Requests are refused with a false Result, and entry and exit only log, so entering this state
 * raises no service state event.
 */
using Tizen.TV.Log;


namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// WaitingConnected class
    /// </summary>
    internal class WaitingConnectedState : StateBase
    {
        /// <summary>
        /// Create an instance
        /// </summary>
        /// <param name="context">Context</param>
        public WaitingConnectedState(Fsm context) : base(context)
        {
            Logger.Info("WaitingConnectedState");
        }

        /// <inheritdoc/>
        public override void EntryAction()
        {
            Logger.Info("[" + GetName() + "]");
        }

        /// <inheritdoc/>
        public override void ExitAction()
        {
            Logger.Info("[" + GetName() + "]");
        }

        /// <inheritdoc/>
        public override void OnLocationAdded(AddedArgs<ILocation> args)
        {
            Logger.Info("[" + GetName() + "]");
            context.DataManager.OnLocationAdded(args);
        }

        /// <inheritdoc/>
        public override void OnLocationRemoved(RemovedArgs args)
        {
            Logger.Info("[" + GetName() + "]");
            context.DataManager.OnLocationRemoved(args);
        }
    }
}
