/*
 * In this state, requests are actually sent to the service, and device and location changes are
 * cached in DataManager. Entering it announces availability to Fsm subscribers by raising a
 * ServiceAvailableEvent back through the Fsm.
 */
using System;
using System.Threading.Tasks;

using Tizen.TV.Log;


namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Service Available Action Class
    /// </summary>
    internal class ServiceAvailableState : StateBase
    {
        /// <summary>
        /// Create an instance
        /// </summary>
        /// <param name="context">Context</param>
        public ServiceAvailableState(Fsm context) : base(context)
        {
            Logger.Info("ServiceAvailableState");
        }

        /// <inheritdoc/>
        public override void EntryAction()
        {
            Logger.Info("[" + GetName() + "]");
            // This runs inside SetState's lock on the same thread. ProcessEvent re-enters that
            // lock and ends in Fsm.OnServiceAvailableEvent, which fires ServiceStateChanged with
            // ServiceAvailable before SetState returns.
            context.ProcessEvent(new ServiceAvailableEvent());
        }

        /// <inheritdoc/>
        public override void ExitAction()
        {
            Logger.Info("[" + GetName() + "]");
        }

        /// <inheritdoc/>
        public override async Task<PropertyList> RequestAsync(PropertyList propertyList, uint timeoutSec)
        {
            // This is the only state shown that forwards requests. The SmartThings service name
            // and the caller's timeout go to CapiWrapper unchanged, and its result, or any
            // exception, comes back to the caller as it is.
            return await CapiWrapper.Instance.ClientRequestServiceAsync(ServiceNames.SmartThings,
                                                                        propertyList,
                                                                        timeoutSec);
        }

        /// <inheritdoc/>
        public override void UpdateDevice(string serviceName, in PropertyList propertyList)
        {
            Logger.Info("[" + GetName() + "]");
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
