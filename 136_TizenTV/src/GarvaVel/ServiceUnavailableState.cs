/*
 * This state is entered on a plugin load failure or a sign-out. It announces that the service is
 * unavailable and drops all cached data, then keeps tracking location additions and removals.
 * Device updates are ignored, and requests get StateBase's failed reply.
 */
using System;

using Tizen.TV.Log;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Service Unavailable Action Class
    /// </summary>
    internal class ServiceUnavailableState : StateBase
    {
        /// <summary>
        /// Create an instance
        /// </summary>
        /// <param name="context">Context</param>
        public ServiceUnavailableState(Fsm context) : base(context)
        {
            Logger.Info("ServiceUnavailableState");
        }

        /// <inheritdoc/>
        public override void EntryAction()
        {
            Logger.Info("[" + GetName() + "]");
            // The event is raised before ClearData, so ServiceStateChanged subscribers run while
            // the old cache is still present; the clear follows once they return.
            context.ProcessEvent(new ServiceUnavailableEvent());
            context.DataManager.ClearData();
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
