/*
 * Connects request streams supplied by the UI side to an IR client built by ClientFactory, and
 * reports IR device changes back through the IRRegistrationStateChanged subject. Callers assign
 * the five request observables before Run, because Bind subscribes to each one directly; Run then
 * creates the client and hooks its ServiceStateChanged and IrDeviceAdded events. Each request is
 * moved to requestScheduler, unwrapped to its argument, and handled by an async void method that
 * finds the device by code set, calls the client and logs any exception. Close releases only the
 * client, while Dispose also drops the subscriptions, after which GetInstance builds a fresh
 * controller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using Newtonsoft.Json;
using Tizen.TV.GarvaVel;
using SmartThingsPartialApp.Common;
using SmartThingsPartialApp.SmartThingsCore.Data;
using SmartThingsPartialApp.SmartThingsCore.Event;

namespace SmartThingsPartialApp.SmartThingsCore
{
    public class FrameworkController : IDisposable
    {
        /// <summary>
        /// Handlers observe on this scheduler, so the client calls start off the thread that
        /// published the request.
        /// </summary>
        private readonly NewThreadScheduler requestScheduler = new NewThreadScheduler();
        private readonly DisposeBag disposeBag = new DisposeBag();
        private bool disposedValue = false;
        /// <summary>
        /// Shared instance, replaced by GetInstance once the current one reports IsDisposed.
        /// </summary>
        private static Lazy<FrameworkController> instance = new Lazy<FrameworkController>(() => new FrameworkController());
        /// <summary>
        /// Null before Run and after Close or Dispose; the request handlers reach it through
        /// STClient.
        /// </summary>
        IClient stClient = null;

        public bool IsDisposed { get { return disposedValue; } }
        public IClient STClient { get { return stClient; } }
        /// <summary>
        /// Assigned by the caller; OnIRDeviceAdded calls OnNext on it without a null check, so it
        /// must be set before the client reports a device.
        /// </summary>
        public System.Reactive.Subjects.ISubject<Event<ChangedIRDevice>> IRRegistrationStateChanged { get; set; }
        /// <summary>
        /// These five streams must be non-null when Run calls Bind, since Bind subscribes to each
        /// with no check.
        /// </summary>
        public IObservable<Interaction<IrDeviceParam>> AddIRDeviceRequested { get; set; }
        public IObservable<Interaction<string>> RemoveIRDeviceRequested { get; set; }
        public IObservable<Interaction<(string codeSet, bool visible)>> IRDeviceVisibilityRequested { get; set; }
        public IObservable<Interaction<(string codeSet, IrCommand irCommand)>> BlastIRRequested { get; set; }
        public IObservable<Interaction<string>> IRDeviceStateRequested { get; set; }

        public static FrameworkController GetInstance()
        {
            // Reading Value builds the first controller; a disposed one is swapped for a new Lazy
            // so the next Value constructs a fresh instance.
            if (instance.Value.IsDisposed)
            {
                Logger.Info("ThingsController is disposed. Create new ThingsController..");
                instance = new Lazy<FrameworkController>(() => new FrameworkController());
            }
            return instance.Value;
        }

        ~FrameworkController()
        {
            // The finalizer passes false, so only the client is torn down and disposeBag is left
            // alone.
            Dispose(false);
        }

        public void Run()
        {
            Logger.Start();
            // Subscriptions exist before the client does; a request handled in between meets a
            // null STClient, and its handler catches and logs the exception.
            Bind();
            GarvaVelInit();
        }

        public void Close()
        {
            Logger.Start();
            // Subscriptions in disposeBag stay active until Dispose.
            GarvaVelDeInit();
        }

        private void GarvaVelInit()
        {
            Logger.Start();
            stClient = ClientFactory.Create("SmartThings Partial App", ServiceTypes.Ir);
            stClient.ServiceStateChanged += OnServiceStateChanged;
            STClient.IrDeviceAdded += OnIRDeviceAdded;           
        }

        private void GarvaVelDeInit()
        {
            Logger.Start();
            // The null check lets Close, Dispose and the finalizer all call this in any order
            // without destroying the client twice.
            if (stClient != null)
            {
                stClient.ServiceStateChanged -= OnServiceStateChanged;
                stClient.IrDeviceAdded -= OnIRDeviceAdded;
                ClientFactory.Destroy(stClient);
                stClient = null;
            }
        }

        private void Bind()
        {
            Logger.Start();

            // Each pipeline follows the same shape: switch to requestScheduler, map the
            // Interaction to its Arg, and pass it to an async handler, keeping the subscription in
            // disposeBag for Dispose.
            disposeBag.Add(AddIRDeviceRequested.ObserveOn(requestScheduler).Map(interaction => interaction.Arg).Subscribe(
                AddIRDeviceAsync));

            disposeBag.Add(RemoveIRDeviceRequested.ObserveOn(requestScheduler).Map(interaction => interaction.Arg).Subscribe(
                RemoveIRDeviceAsync));

            disposeBag.Add(IRDeviceVisibilityRequested.ObserveOn(requestScheduler).Map(interaction => interaction.Arg).Subscribe(
                SetVisibilityAsync));

            disposeBag.Add(BlastIRRequested.ObserveOn(requestScheduler).Map(interaction => interaction.Arg).Subscribe(
                BlastIRAsync));

            disposeBag.Add(IRDeviceStateRequested.ObserveOn(requestScheduler).Map(interaction => interaction.Arg).Subscribe(
                GetAirconStateAsync));
        }

        private void OnServiceStateChanged(object o, ServiceStateArgs e)
        {
            ServiceStateChanged(e);
        }

        private async void ServiceStateChanged(EventArgs e)
        {
            Logger.Start();
            Logger.Info("e : " + JsonConvert.SerializeObject(e));

            // The as-casts leave both values null for any EventArgs that is not a
            // ServiceStateArgs.
            var serviceState = (e as ServiceStateArgs)?.ServiceState;
            var serviceType = (e as ServiceStateArgs)?.ServiceType;

            // The task only logs: for example ServiceAvailable with type Ir logs nothing, while an
            // unavailable state logs unless the type is SmartThings.
            await Task.Factory.StartNew(async () =>
            {
                if (serviceState == ServiceStates.ServiceAvailable)
                {
                    if (serviceType != ServiceTypes.Ir)
                    {
                        Logger.Info($"Not supported service type({serviceType}) yet.");
                    }
                }
                else if (serviceType != ServiceTypes.SmartThings)
                {
                    Logger.Info($"Not supported service type({serviceType}) yet.");
                }
            });
        }

        private void OnIRDeviceAdded(object o, IrDeviceAddedArgs e)
        {
            Logger.Start();
            var device = e.Device;
            var irDevice = Convert(device);
            // Each device the client reports is published as an Added change built from the
            // converted device.
            IRRegistrationStateChanged.OnNext(new Event<ChangedIRDevice>(
                new ChangedIRDevice()
                {
                    IRDevice = irDevice,
                    ChangeState = STElementChangeState.Added
                }));
            Logger.Info($"IR device : {irDevice}");
        }

        /// <summary>
        /// Being async void, any exception here would not reach the Rx pipeline, so the catch logs
        /// it instead.
        /// </summary>
        private async void AddIRDeviceAsync(IrDeviceParam irDeviceParam)
        {
            Logger.Start();
            try
            {
                // The returned device is only logged; no change event is published from here.
                var irDevice = await STClient.Service.Ir.AddDeviceAsync(irDeviceParam);
                Logger.Info($"Add Ir Device done. IR device info: {irDevice}");
            }
            catch (Exception ex)
            {
                Logger.Info($"Add Ir Device failed: {ex.Message}");
            }
        }

        private async void RemoveIRDeviceAsync(string deviceId)
        {
            Logger.Start();
            try
            {
                var result = await STClient.Service.Ir.RemoveDeviceAsync(deviceId);
                Logger.Info($"Device({deviceId}) is removed.  result: {result}");
            }
            catch (Exception ex)
            {
                Logger.Info($"Remove Ir Device failed: {ex.Message}");
            }
        }

        private async void SetVisibilityAsync((string codeSet, bool visible) tuple)
        {
            Logger.Start();
            try
            {
                // The first device whose Codeset matches is used; with no match nothing is set and
                // nothing is logged.
                var device = (await STClient.Service.Ir.GetDevicesAsync(5)).FirstOrDefault(device => device.Codeset == tuple.codeSet);
                if (device != null)
                {
                    var result = await device.SetVisibilityAsync(tuple.visible);
                    Logger.Info($"Device({tuple.codeSet}) visible {tuple.visible} Set. result: {result} {result.IsSuccess}");
                }
            }
            catch (Exception ex)
            {
                Logger.Info($"Set Ir Device visibility failed: {ex.Message}");
            }
        }

        private async void BlastIRAsync((string codeSet, IrCommand irCommand) tuple)
        {
            Logger.Start();
            try
            {
                // BlastIrAsync is not awaited, so result holds its returned task, or null when no
                // device has the code set.
                var result = (await STClient.Service.Ir.GetDevicesAsync(5)).FirstOrDefault(device => device.Codeset == tuple.codeSet)?.BlastIrAsync(tuple.irCommand);
                Logger.Info($"Device({tuple.codeSet}) command {tuple.irCommand} Set.  result: {result}");
            }
            catch (Exception ex)
            {
                Logger.Info($"Blast Ir failed: {ex.Message}");
            }
        }

        private async void GetAirconStateAsync(string codeset)
        {
            Logger.Start();
            try
            {
                var irDevices = await STClient.Service.Ir.GetDevicesAsync(5);
                var irDevice = irDevices.FirstOrDefault(device => device.Codeset == codeset);
                // The state is fetched only for a matching device; otherwise state stays null.
                string state = irDevice != null ? await irDevice.GetAirconStateAsync() : null;
                // An Updated event is sent only when the device exists and the state text is
                // non-empty.
                if (irDevice != null && !string.IsNullOrEmpty(state))
                {
                    var device = Convert(irDevice);
                    device.StateText = state;
                    IRRegistrationStateChanged?.OnNext(new Event<ChangedIRDevice>(
                        new ChangedIRDevice()
                        {
                            IRDevice = device,
                            ChangeState = STElementChangeState.Updated
                        }));
                    Logger.Info($"Device({codeset}) command GetAirconStateAsync Set.  result: {state}");
                }
            }
            catch (Exception ex)
            {
                Logger.Info($"Get aircon state failed: {ex.Message}");
            }
        }

        private IRDevice Convert(IIr stIr)
        {
            // StateText starts empty here; GetAirconStateAsync overwrites it with the fetched
            // state before publishing.
            var irDevice = new IRDevice()
            {
                DeviceId = stIr.Id,
                Name = stIr.Name,
                CodeSet = stIr.Codeset,
                DetectionType = stIr.DetectionType,
                Visible = stIr.Visible,
                Index = stIr.Index,
                StateText = string.Empty,
            };
            return irDevice;
        }

        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag turns repeat calls into no-ops and makes GetInstance replace this instance
            // afterwards.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only an explicit Dispose releases the subscriptions; the finalizer path
                    // skips this.
                    disposeBag.Dispose();
                }
                GarvaVelDeInit();
                disposedValue = true;
            }
        }
    }
}
