/*
 * State in which the service is usable: requests go out through CapiWrapper to the SmartThings
 * service, and device updates and location changes are stored in DataManager.
 */
using ST_SERVICE = Tizen.TV.GarvaVel.ServiceNames;
using PRO = Tizen.TV.GarvaVel.PropertyKey;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    class ServiceAvailableState : StateBase
    {
        public ServiceAvailableState(Fsm context) : base(context)
        {
            Logger.Info("ServiceAvailableState");
        }

        public override void EntryAction()
        {
            Logger.Info($"[{GetName()}]");
            // Entering this state announces ServiceAvailable to listeners; this runs inside
            // SetState's lock, which ProcessEvent re-enters on the same thread.
            context.ProcessEvent(new ServiceAvailableEvent());
        }

        public override void ExitAction()
        {
            Logger.Info($"[{GetName()}]");
        }

        public override async Task<PropertyList> RequestAsync(PropertyList propertyList, uint timeoutSec)
        {
            // The only state whose requests reach the service; timeoutSec is passed through
            // unchanged.
            return await CapiWrapper.Instance.ClientRequestServiceAsync(ST_SERVICE.SmartThings, propertyList, timeoutSec);
        }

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
