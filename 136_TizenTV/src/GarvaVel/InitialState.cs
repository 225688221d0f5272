/*
 * Serves as the starting state. It stores device updates and location additions and removals in
 * the shared DataManager, while service requests keep StateBase's refusal with a false Result. Its
 * entry and exit actions only log, and Fsm.Init makes it current without running EntryAction.
 */
using System;

using Tizen.TV.Log;


namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Initial Action Class
    /// </summary>
    internal class InitialState : StateBase
    {
        /// <summary>
        /// Create an instance
        /// </summary>
        /// <param name="context">Context</param>
        public InitialState(Fsm context) : base(context)
        {
            Logger.Info("InitialState");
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
        public override void UpdateDevice(string serviceName, in PropertyList propertyList)
        {
            Logger.Info("[" + GetName() + "]");
            // Device updates are cached here even before service availability is known.
            context.DataManager.UpdateDevice(serviceName, propertyList);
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
