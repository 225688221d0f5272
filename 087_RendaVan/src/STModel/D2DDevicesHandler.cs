/*
 * Bridges the device-to-device service layer and its observers. It starts and stops source, IR,
 * BT, BLE and Wi-Fi scans, turns service objects into model devices through the Convert overloads,
 * and publishes them on the public subjects. Bind connects the request observables, all observed
 * on one new-thread scheduler, to private handlers that connect, disconnect or unbond BT devices,
 * remove or hide IR devices, and start or stop scans. RegisterEventHandler hooks service events
 * that keep the IR and BT sets current and emit Added, Updated or Removed changes. The subjects
 * and request observables must be assigned before use, and Dispose ends the subscriptions Bind
 * made.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Runtime.CompilerServices;
using Tizen.TV.GarvaVel;
using RendaVan.Event;
using RendaVan.Common;
using ZenlaLix.AppCoreData;
using ZenlaLix.Enum;
using ZenlaLix.Common;
using RendaVan.STModel;
using Logger = ZenlaLix.Common.Logger;

namespace RendaVan.STModel
{
    /// <summary>
    /// Holds no service handle of its own; every call goes through the static STClient entry point,
    /// so all instances share the same service state.
    /// </summary>
    internal class D2DDevicesHandler : Handler, IDisposable
    {
        /// <summary>
        /// Output subjects, assigned from outside; each OnNext call below throws
        /// NullReferenceException if the matching subject was never set, so they must be wired
        /// before scans start or event handlers are registered.
        /// </summary>
        public ISubject<Event<ChangedSourceDevice>> SourceRegistrationStateChanged { get; set; }
        public ISubject<Event<ChangedIRDevice>> IRRegistrationStateChanged { get; set; }
        public ISubject<Event<ChangedBTDevice>> BTDeviceRegistrationStateChanged { get; set; }
        public ISubject<Event<BTDevice>> ScannedBTDeviceLoaded { get; set; }
        public ISubject<Event<BLEDevice>> ScannedBLEDeviceLoaded { get; set; }
        public ISubject<Event<List<IRDevice>>> ScannedIRDevicesLoaded { get; set; }
        public ISubject<Event<List<IRDevice>>> OnboardScannedIRDevices { get; set; }
        public ISubject<Event<List<WiFiDevice>>> ScannedWiFiDevicesLoaded { get; set; }

        /// <summary>
        /// Input streams that Bind subscribes to; each emits a BT device id that is looked up again
        /// through FindBTAsync before acting.
        /// </summary>
        public IObservable<string> BTConnectionRequest { get; set; }
        public IObservable<string> BTDisconnectionRequest { get; set; }
        public IObservable<string> BTDeleteRequest { get; set; }

        /// <summary>
        /// Collects every subscription made in Bind so a single Dispose call ends them all.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        public IObservable<string> RemoveIRDeviceRequested { get; set; }
        /// <summary>
        /// Each element pairs an IR codeset with the wanted visibility; SetVisibilityAsync reads
        /// Item1 as the codeset and Item2 as the flag.
        /// </summary>
        public IObservable<(string, bool)> IRDeviceVisibilityRequested { get; set; }

        public IObservable<Interaction> StartScanDeviceRequested { get; set; }
        public IObservable<Interaction> StopScanDeviceRequested { get; set; }

        /// <summary>
        /// One scheduler shared by all request streams in Bind, so request handlers run off the
        /// thread that emitted the request.
        /// </summary>
        private readonly NewThreadScheduler requestScheduler = new NewThreadScheduler();

        /// <summary>
        /// Local caches of known devices, filled and pruned only by the event handlers; HashSet
        /// uses the device types' Equals and GetHashCode, so equality decides which entry an update
        /// replaces.
        /// </summary>
        private HashSet<SourceDevice> allSources;
        private HashSet<IRDevice> allIRDevices;
        private HashSet<BTDevice> allBTDevices;

        /// <summary>
        /// Passes null to the base constructor and starts with empty caches; nothing is loaded
        /// until events arrive.
        /// </summary>
        public D2DDevicesHandler() : base(null)
        {
            allSources = new HashSet<SourceDevice>();
            allIRDevices = new HashSet<IRDevice>();
            allBTDevices = new HashSet<BTDevice>();
        }

        public void StartSourceScan()
        {
            Logger.Start();
            // Fires the source scan and returns at once; results are not returned here.
            STClient.Service.Source.StartScan(2);
        }

        /// <summary>
        /// Awaits the IR device list, converts each entry to an IRDevice, logs it and publishes the
        /// whole list at once, possibly empty, on ScannedIRDevicesLoaded.
        /// </summary>
        public async Task StartIRScanAsync()
        {
            Logger.Start();
            var scannedDevices = (await STClient.Service.Ir.GetDevicesAsync(5))
                .Select(Convert).ToList();

            scannedDevices.ForEach(device => Logger.Info($"Scanned device : {device}"));
            ScannedIRDevicesLoaded.OnNext(new Event<List<IRDevice>>(scannedDevices));
        }

        /// <summary>
        /// Same query and conversion as StartIRScanAsync, but the list is published on
        /// OnboardScannedIRDevices so onboarding observers get their own stream.
        /// </summary>
        public async Task StartIROnboarding()
        {
            Logger.Start();
            var scannedDevices = (await STClient.Service.Ir.GetDevicesAsync(5))
                .Select(Convert).ToList();

            scannedDevices.ForEach(device => Logger.Info($"Scanned device : {device}"));
            OnboardScannedIRDevices.OnNext(new Event<List<IRDevice>>(scannedDevices));
        }

        public void StartBTScan()
        {
            Logger.Start();
            // Starts the scan for the shared duration and returns; found devices arrive later
            // through OnBTDeviceFound.
            STClient.Service.BT.StartScan(STClient.ScanDurationSec);
        }

        public void StartBLEScan()
        {
            Logger.Start();
            STClient.Service.Ble.StartScan(STClient.ScanDurationSec);
        }

        /// <summary>
        /// Awaits the Wi-Fi device list using a duration derived from the shared scan duration,
        /// converts each entry and publishes the list on ScannedWiFiDevicesLoaded.
        /// </summary>
        public async Task StartWiFiScanAsync()
        {
            Logger.Start();

            var scannedDevices =
                (await STClient.Service.Wifi.GetDevicesAsync(STClient.ScanDurationSec - 80))
                .Select(Convert).ToList();

            scannedDevices.ForEach(device => Logger.Info($"Scanned device : {device}"));
            ScannedWiFiDevicesLoaded.OnNext(new Event<List<WiFiDevice>>(scannedDevices));
        }

        /// <summary>
        /// Returns true only when the source exists and SwitchAsync reports success; an unknown id
        /// logs an error and returns false without calling the service.
        /// </summary>
        public async Task<bool> SourceDeviceMainActionRequestAsync(string deviceId)
        {
            Logger.Start();

            // Looked up fresh from the service list each time rather than from allSources, so the
            // result reflects the service's current sources.
            ISource source = GetSourceById(deviceId);

            if (source != null)
            {
                var res = await source.SwitchAsync();
                Logger.Info($"{source.Name}({source.Id}) do main action. result : {res.IsSuccess}");

                return res.IsSuccess;
            }
            else
            {
                Logger.Error("Controllable source device is not found.");
                return false;
            }
        }

        /// <summary>
        /// Subscribes every request observable to its handler; ObserveOn throws
        /// ArgumentNullException if a property is still null, so all seven must be assigned before
        /// Bind runs. Calling Bind twice would subscribe every handler twice.
        /// </summary>
        public override void Bind()
        {
            Logger.Start();

            // The handlers are async void, so each subscription callback returns at its first
            // await and the scheduler does not wait for the service call to finish.
            disposeBag.Add(BTConnectionRequest
                .ObserveOn(requestScheduler)
                .Subscribe(ConnectBTDeviceAsync));
            disposeBag.Add(BTDisconnectionRequest
                .ObserveOn(requestScheduler)
                .Subscribe(DisconnectBTDeviceAsync));
            disposeBag.Add(BTDeleteRequest
                .ObserveOn(requestScheduler)
                .Subscribe(DeleteBTDeviceAsync));
            disposeBag.Add(RemoveIRDeviceRequested
                .ObserveOn(requestScheduler)
                .Subscribe(RemoveIRDeviceAsync));
            disposeBag.Add(IRDeviceVisibilityRequested
                .ObserveOn(requestScheduler)
                .Subscribe(SetVisibilityAsync));

            disposeBag.Add(StartScanDeviceRequested
                .ObserveOn(requestScheduler)
                .Subscribe(StartScanDeviceAsync));
            disposeBag.Add(StopScanDeviceRequested
                .ObserveOn(requestScheduler)
                .Subscribe(StopScanDevice));
        }

        public override void EmitData()
        {
            Logger.Start();
        }

        /// <summary>
        /// Subscribes the IR added, updated and removed and the BT found and updated handlers;
        /// calling this twice attaches each handler twice, and every event would then be handled
        /// twice.
        /// </summary>
        public void RegisterEventHandler()
        {
            Logger.Start();

            STClient.IrDeviceAdded += OnIRDeviceAdded;
            STClient.IrDeviceUpdated += OnIRDeviceUpdated;
            STClient.IrDeviceRemoved += OnIRDeviceRemoved;
            STClient.BTDeviceFound += OnBTDeviceFound;
            STClient.BTDeviceUpdated += OnBTDeviceUpdated;
        }

        /// <summary>
        /// Removes the same method groups that RegisterEventHandler added; delegate equality on
        /// target and method lets the -= lines detach them.
        /// </summary>
        public void UnregisterEventHandler()
        {
            Logger.Start();

            STClient.IrDeviceAdded -= OnIRDeviceAdded;
            STClient.IrDeviceUpdated -= OnIRDeviceUpdated;
            STClient.IrDeviceRemoved -= OnIRDeviceRemoved;
            STClient.BTDeviceFound -= OnBTDeviceFound;
            STClient.BTDeviceUpdated -= OnBTDeviceUpdated;
        }

        /// <summary>
        /// Finds the scanned IR device whose codeset matches and onboards it into the TV's own
        /// location and room. It returns the service's result tuple on success and (false, codeSet,
        /// empty) when the device is missing, hidden, the TV's location or room is not found, or
        /// onboarding yields no IrOnboardingResult.
        /// </summary>
        public async Task<(bool Success, string CodeSet, string DeviceId)> OnboardIRDeviceAsync(string codeSet)
        {
            Logger.Start();

            // FirstOrDefault takes the first device with an equal codeset, so duplicate codesets
            // resolve to the earliest in the list.
            var device = (await STClient.Service.Ir.GetDevicesAsync(5))
                .FirstOrDefault(device => device.Codeset.Equals(codeSet));

            if (device == null)
            {
                Logger.Info("There is no IR device for deviceId(" + codeSet + ");");
            }
            else
            {
                // Hidden devices are not onboarded; only visible ones continue.
                if (device.Visible)
                {
                    (string locationId, string roomId) = GetSelfTVLocationAndRoom();

                    // GetSelfTVLocationAndRoom returns empty strings when the TV is not found,
                    // which this check rejects before building any parameters.
                    if (!locationId.IsNullOrEmpty() && !roomId.IsNullOrEmpty())
                    {
                        // The brand is the name's text before the first space: a name "Brand Model
                        // X" gives "Brand", while a name without a space is used whole. The aircon
                        // state is fetched only for air conditioners and is empty otherwise.
                        var param = new IrOnboardingParam(OnboardingType.IrDevice)
                        {
                            Codeset = device.Codeset,
                            BrandName = device.Name.IndexOf(" ") < 0 ? device.Name : device.Name.Substring(0, device.Name.IndexOf(" ")),
                            DeviceType = device.DeviceType,
                            DisplayName = device.Name,
                            AirconStateJson = device.DeviceType == IrDeviceType.AirConditioner ? await device.GetAirconStateAsync() : string.Empty,
                            ParentId = VconfTool.GetLoginedScreenDeviceId(),
                            RoomId = roomId
                        };

                        // The type pattern also guards against a null or other OnboardingResult,
                        // such as the failure result CreateIRDeviceAsync builds when the location
                        // is missing; those fall through to the failure tuple below.
                        if (await CreateIRDeviceAsync(locationId, param) is IrOnboardingResult result)
                        {
                            Logger.Info($"Onboard param : {param}");
                            return (result.IsSuccess, result.Codeset, result.DeviceId);
                        }
                    }
                    else
                    {
                        Logger.Error("locationId or roomId is null or empty. locationId : " + locationId + ", roomId : " + roomId);
                    }
                }
                else
                {
                    Logger.Error("irDevice.Visible is false.");
                }
            }

            return (false, codeSet, string.Empty);
        }

        public override void Close()
        {
            Logger.Start();
        }

        public override void Clear()
        {
            Logger.Start();
        }
    
        #region dispose pattern
        bool disposedValue = false;
        /// <summary>
        /// disposedValue makes repeat calls do nothing; only the disposing path releases the
        /// subscriptions, since the finalizer path must not touch other managed objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue) {
                if (disposing) {
                    // Release managed objects
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime no finalizer needs to run, as the managed resources are already
            // released.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Starts the BT scan without waiting, then awaits the IR device list, so BT results arrive
        /// by events while the IR list is published once on ScannedIRDevicesLoaded.
        /// </summary>
        private async void StartScanDeviceAsync(Interaction c)
        {
            Logger.Start();

            StartScanBT();
            await StartIRScanAsync();
        }

        private void StopScanDevice(Interaction c)
        {
            Logger.Start();

            // Stops BT then IR, matching the two kinds of scan that StartScanDeviceAsync starts;
            // BLE and Wi-Fi scans are not stopped here.
            StopScanBT();
            StopScanIR();
        }

        /// <summary>
        /// Looks up the BT device by id in the service's current list and calls ConnectAsync on it;
        /// the outcome is only logged, so observers learn of state changes through
        /// OnBTDeviceUpdated.
        /// </summary>
        private async void ConnectBTDeviceAsync(string deviceId)
        {
            Logger.Start();

            var device = await FindBTAsync(deviceId);

            if (device is null)
            {
                Logger.Error("There is no BT device for deviceId(" + deviceId + ").");
                return;
            }

            var result = await device.ConnectAsync();

            if (result.IsSuccess)
            {
                Logger.Info("Connect BT device is success. btDevice : " + deviceId);
            }
            else
            {
                Logger.Error("Connect BT device is failed. btDevice : " + deviceId);
            }
        }

        /// <summary>
        /// Same lookup and logging as ConnectBTDeviceAsync, calling DisconnectAsync instead.
        /// </summary>
        private async void DisconnectBTDeviceAsync(string deviceId)
        {
            Logger.Start();

            var device = await FindBTAsync(deviceId);

            if (device is null)
            {
                Logger.Error("There is no BT device for deviceId(" + deviceId + ").");
                return;
            }

            var result = await device.DisconnectAsync();

            if (result.IsSuccess)
            {
                Logger.Info("Disconnect BT device is success. btDevice : " + deviceId);
            }
            else
            {
                Logger.Error("Disconnect BT device is failed. btDevice : " + deviceId);
            }
        }

        /// <summary>
        /// Same lookup as ConnectBTDeviceAsync, but removes the bond; the cache is not changed here
        /// and follows the later update event.
        /// </summary>
        private async void DeleteBTDeviceAsync(string deviceId)
        {
            Logger.Start();

            var device = await FindBTAsync(deviceId);

            if (device is null)
            {
                Logger.Error("There is no BT device for deviceId(" + deviceId + ").");
                return;
            }

            var result = await device.RemoveBondAsync();

            if (result.IsSuccess)
            {
                Logger.Info("Remove bond BT device is success. btDevice : " + deviceId);
            }
            else
            {
                Logger.Error("Remove bond BT device is failed. btDevice : " + deviceId);
            }
        }

        /// <summary>
        /// Passes the id straight to the service and logs the result; the IR cache is updated only
        /// when the removal event arrives.
        /// </summary>
        private async void RemoveIRDeviceAsync(string deviceId)
        {
            Logger.Start();

            var result = await STClient.Service.Ir.RemoveDeviceAsync(deviceId);
            Logger.Info($"Device({deviceId}) is removed. result: {result}");
        }

        /// <summary>
        /// Finds the scanned IR device by codeset (Item1) and sets its visibility to Item2; a
        /// missing codeset logs an error and returns without a service call.
        /// </summary>
        private async void SetVisibilityAsync((string, bool) tuple)
        {
            Logger.Start();

            string codeSet = tuple.Item1;
            bool visible = tuple.Item2;

            var device =
                (await STClient.Service.Ir.GetDevicesAsync(5))
                .FirstOrDefault(device => device.Codeset.Equals(codeSet));

            if (device is null)
            {
                Logger.Error("There is no IR device for deviceId(" + codeSet + ").");
                return;
            }

            var result = await device.SetVisibilityAsync(tuple.Item2);

            if (result.IsSuccess)
            {
                Logger.Info($"Set visibility IR device is success. codeSet : {codeSet} (Visible : {visible})");
            }
            else
            {
                Logger.Error($"Set visibility IR device is failed. codeSet : {codeSet} (Visible : {visible})");
            }

        }

        private void StartScanBT()
        {
            Logger.Start();
            STClient.Service.BT.StartScan(STClient.ScanDurationSec);
        }

        private void StartScanBLE()
        {
            Logger.Start();
            STClient.Service.Ble.StartScan(STClient.ScanDurationSec);
        }

        private void StopScanBT()
        {
            Logger.Start();
            STClient.Service.BT.StopScan();
        }

        private void StopScanBLE()
        {
            Logger.Start();
            STClient.Service.Ble.StopScan();
        }

        private void StopScanWiFi()
        {
            Logger.Start();
            STClient.Service.Wifi.StopScan();
        }

        private void StopScanIR()
        {
            Logger.Start();
            STClient.Service.Ir.StopScan();
        }

        /// <summary>
        /// Converts the found source, caches it and emits an Added change with the full device.
        /// </summary>
        private void OnSourceFound(object c, SourceFoundArgs e)
        {
            Logger.Start();

            ISource source = e.Source;
            SourceDevice sourceDevice = Convert(source);

            allSources.Add(sourceDevice);

            SourceRegistrationStateChanged.OnNext(new Event<ChangedSourceDevice>(new ChangedSourceDevice()
            {
                SourceDevice = sourceDevice,
                ChangeState =
                    STElementChangeState.Added
            }));

            Logger.Info($"Source device : {sourceDevice}");
        }
        
        private void OnSourceUpdated(object c, SourceUpdatedArgs e)
        {
            Logger.Start();

            ISource source = e.Source;
            SourceDevice sourceDevice = Convert(source);

            // HashSet.Add keeps an existing equal element and ignores the new one, so the old
            // entry is removed first; otherwise the cache would keep the stale snapshot.
            allSources.RemoveWhere(sourceDevice.Equals);
            allSources.Add(sourceDevice);

            SourceRegistrationStateChanged.OnNext(new Event<ChangedSourceDevice>(new ChangedSourceDevice()
            {
                SourceDevice = sourceDevice,
                ChangeState =
                    STElementChangeState.Updated
            }));

            Logger.Info($"Source device : {sourceDevice}");
        }

        /// <summary>
        /// Only the id is known on removal, so cache entries are dropped by DeviceId and the
        /// Removed change carries a SourceDevice built from that id alone.
        /// </summary>
        private void OnSourceRemoved(object c, SourceRemovedArgs e)
        {
            Logger.Start();

            string sourceId = e.Uid;

            allSources.RemoveWhere(source => source.DeviceId.Equals(sourceId));

            SourceRegistrationStateChanged.OnNext(new Event<ChangedSourceDevice>(new ChangedSourceDevice()
            {
                SourceDevice = new SourceDevice(sourceId),
                ChangeState =
                    STElementChangeState.Removed
            }));

            Logger.Info("sourceId : " + sourceId);
        }

        /// <summary>
        /// Converts and caches the new IR device and emits an Added change; Add leaves an existing
        /// equal entry in place.
        /// </summary>
        private void OnIRDeviceAdded(object c, IrDeviceAddedArgs e)
        {
            Logger.Start();

            IIr ir = e.Device;
            IRDevice irDevice = Convert(ir);
            allIRDevices.Add(irDevice);

            IRRegistrationStateChanged.OnNext(new Event<ChangedIRDevice>(new ChangedIRDevice()
            {
                IRDevice = irDevice,
                ChangeState =
                    STElementChangeState.Added
            }));

            Logger.Info($"IR device : {irDevice}");
        }

        private void OnIRDeviceUpdated(object c, IrDeviceUpdatedArgs e)
        {
            Logger.Start();

            IIr ir = e.Device;
            IRDevice irDevice = Convert(ir);

            // The old entry is removed first for both outcomes. A visible device is re-added and
            // reported as Updated; a hidden one stays out of the cache and is reported to
            // observers as Removed, so hiding looks like removal.
            allIRDevices.RemoveWhere(irDevice.Equals);

            if (irDevice.Visible)
            {
                allIRDevices.Add(irDevice);
                IRRegistrationStateChanged.OnNext(new Event<ChangedIRDevice>(new ChangedIRDevice()
                {
                    IRDevice = irDevice,
                    ChangeState =
                        STElementChangeState.Updated
                }));
            }
            else
            {
                IRRegistrationStateChanged.OnNext(new Event<ChangedIRDevice>(new ChangedIRDevice()
                {
                    IRDevice = irDevice,
                    ChangeState =
                        STElementChangeState.Removed
                }));
            }

            Logger.Info($"IR device : {irDevice}");
        }

        /// <summary>
        /// The event carries a codeset, which is matched against cached DeviceId values, and the
        /// Removed change carries an IRDevice built from that value alone.
        /// </summary>
        private void OnIRDeviceRemoved(object c, IrDeviceRemovedArgs e)
        {
            Logger.Start();

            string deviceId = e.Codeset;

            allIRDevices.RemoveWhere(device => device.DeviceId.Equals(deviceId));

            IRRegistrationStateChanged.OnNext(new Event<ChangedIRDevice>(new ChangedIRDevice()
            {
                IRDevice = new IRDevice(deviceId),
                ChangeState =
                    STElementChangeState.Removed
            }));

            Logger.Info("Codeset : " + deviceId);
        }

        /// <summary>
        /// Every scanned non-phone device is published on ScannedBTDeviceLoaded; bonded ones are
        /// also cached and reported as Added. Phones return early and reach neither stream.
        /// </summary>
        private void OnBTDeviceFound(object c, BTDeviceFoundArgs e)
        {
            Logger.Start();

            var btDevice = Convert(e.Device);
            Logger.Info($"Scanned device : {btDevice}");

            if (btDevice.D2DDeviceType == D2DDeviceType.BTPhone)
            {
                Logger.Info("returning because mobile device");
                return;
            }

            if (btDevice.IsBonded)
            {
                allBTDevices.Add(btDevice);
                BTDeviceRegistrationStateChanged.OnNext(new Event<ChangedBTDevice>(new ChangedBTDevice()
                {
                    ChangeState = STElementChangeState.Added,
                    BTDevice = btDevice
                }));
            }

            ScannedBTDeviceLoaded.OnNext(new Event<BTDevice>(btDevice));
        }

        /// <summary>
        /// Each updated device takes one branch. Bonded and not cached gives Added, bonded and
        /// cached gives Updated, and not bonded gives Removed, which is emitted even for a device
        /// that was never cached.
        /// </summary>
        private void OnBTDeviceUpdated(object c, BTDeviceUpdatedArgs e)
        {
            Logger.Start();

            e.UpdatedDevices.Select(Convert)
                .ForEach(device =>
                {
                    Logger.Info($"BT device : {device}");

                    // Contains uses the BTDevice equality, so a device already cached under an
                    // equal key goes to the update branch.
                    if (!allBTDevices.Contains(device) && device.IsBonded)
                    {
                        Logger.Info($"Add to list finded device({device}).");
                        allBTDevices.Add(device);

                        BTDeviceRegistrationStateChanged.OnNext(new Event<ChangedBTDevice>(new ChangedBTDevice()
                        {
                            ChangeState = STElementChangeState.Added,
                            BTDevice = device
                        }));
                    }
                    else if (device.IsBonded)
                    {
                        Logger.Info($"Update to list finded device({device}).");
                        allBTDevices.Update(device);

                        BTDeviceRegistrationStateChanged.OnNext(new Event<ChangedBTDevice>(new ChangedBTDevice()
                        {
                            ChangeState = STElementChangeState.Updated,
                            BTDevice = device
                        }));
                    }
                    else
                    {
                        Logger.Info($"Remove from list finded device({device}).");

                        allBTDevices.RemoveWhere(device.Equals);
                        BTDeviceRegistrationStateChanged.OnNext(new Event<ChangedBTDevice>(new ChangedBTDevice()
                        {
                            ChangeState = STElementChangeState.Removed,
                            BTDevice = device
                        }));
                    }
                });
        }

        /// <summary>
        /// Publishes each scanned BLE device without caching it.
        /// </summary>
        private void OnBLEDeviceFound(object c, BleDeviceFoundArgs e)
        {
            Logger.Start();

            var bleDevice = Convert(e.Device);
            Logger.Info($"Scanned device : {bleDevice}");

            ScannedBLEDeviceLoaded.OnNext(new Event<BLEDevice>(bleDevice));
        }

        /// <summary>
        /// Looks the location up by id and lets it create the device; when no location matches, a
        /// failed IR onboarding result is returned instead of null.
        /// </summary>
        private async Task<OnboardingResult> CreateIRDeviceAsync(string locationId, IrOnboardingParam param)
        {
            var location = STClient.Location.GetLocations().FirstOrDefault(location => location.Id.Equals(locationId));

            if (location != null)
            {
                return await location.CreateDeviceAsync(param);
            }
            else
            {
                Logger.Error("There is no location for locationId(" + locationId + ").");
            }

            return new OnboardingResult(OnboardingType.IrDevice, false);
        }

        /// <summary>
        /// Queries the service's full BT list each call and returns null when no id matches, which
        /// the callers check before acting.
        /// </summary>
        private async Task<IBT> FindBTAsync(string deviceId)
        {
            return (await STClient.Service.BT.GetDevicesAsync())
                .FirstOrDefault(device => device.Id.Equals(deviceId));
        }

        /// <summary>
        /// Walks every location, room and device until one has the logged-in screen id and returns
        /// the first match. With no match, both values are empty, never null.
        /// </summary>
        private (string LocationId, string RoomId) GetSelfTVLocationAndRoom()
        {
            Logger.Start();

            string screenDeviceId = VconfTool.GetLoginedScreenDeviceId();

            foreach (var location in STClient.Location.GetLocations())
            {
                foreach (var room in location.GetRooms())
                {
                    foreach (var device in room.GetDevices())
                    {
                        if (device.Id.Equals(screenDeviceId))
                        {
                            Logger.Info("Finded. Location : " + location.Id + ", Room : " + room.Id);
                            return (location.Id, room.Id);
                        }
                    }
                }
            }

            Logger.Error("There are no location and room for self screen(" + screenDeviceId + ").");
            return (string.Empty, string.Empty);
        }

        /// <summary>
        /// Maps a service source to a model SourceDevice; the icon comes from ResourceProvider
        /// keyed by the device id and the mapped device type.
        /// </summary>
        private SourceDevice Convert(ISource stSource)
        {
            return new SourceDevice()
            {
                DeviceId = stSource.Id,
                Name = stSource.Name,
                D2DDeviceType = stSource.SourceType.GetD2DDeviceType(),
                SoundOutput = stSource.SoundOutput,
                IconInfo = ResourceProvider.GetPreloadedD2DIcon(stSource.Id, stSource.SourceType.GetD2DDeviceType())
            };
        }

        /// <summary>
        /// StateText always starts empty; visibility and index are copied so OnIRDeviceUpdated can
        /// branch on Visible.
        /// </summary>
        private IRDevice Convert(IIr stIr)
        {
            return new IRDevice
            {
                DeviceId = stIr.Id,
                Name = stIr.Name,
                CodeSet = stIr.Codeset,
                DetectionType = stIr.DetectionType,
                Visible = stIr.Visible,
                Index = stIr.Index,
                D2DDeviceType = stIr.DeviceType.GetD2DDeviceType(),
                IRControlState = stIr.ControlState.GetIRControlState(),
                IconInfo = ResourceProvider.GetPreloadedD2DIcon(stIr.Id, stIr.DeviceType.GetD2DDeviceType()),
                StateText = string.Empty
            };
        }

        /// <summary>
        /// IsBonded is copied from the service object and drives the Added, Updated or Removed
        /// choice in the BT handlers.
        /// </summary>
        private BTDevice Convert(IBT stBt)
        {
            return new BTDevice
            {
                DeviceId = stBt.Id,
                Name = stBt.Name,
                MacAddress = stBt.MacAddress,
                IsConnected = stBt.IsConnected,
                IsBonded = stBt.IsBonded,
                InfoSync = stBt.InfoSync,
                D2DDeviceType = stBt.SubDeviceType.GetD2DDeviceType(),
                BTProfileType = stBt.ProfileType.GetBTProfileType(),
                IconInfo = ResourceProvider.GetPreloadedD2DIcon(stBt.Id, stBt.SubDeviceType.GetD2DDeviceType())
            };
        }

        private BLEDevice Convert(IBle stBle)
        {
            return new BLEDevice
            {
                DeviceId = stBle.Id,
                Name = stBle.Name,
                MacAddress = stBle.MacAddress,
                D2DDeviceType = stBle.DeviceType.GetD2DDeviceType(),
                IconInfo = ResourceProvider.GetPreloadedD2DIcon(stBle.Id, stBle.DeviceType.GetD2DDeviceType())
            };
        }

        /// <summary>
        /// The model's D2D type and icon use SubDeviceTypeEnum, while SubDeviceType is copied as it
        /// stands.
        /// </summary>
        private WiFiDevice Convert(IWifi stWiFi)
        {
            return new WiFiDevice
            {
                DeviceId = stWiFi.Id,
                Name = stWiFi.Name,
                MacAddress = stWiFi.MacAddress,
                SubDeviceType = stWiFi.SubDeviceType,
                SsId = stWiFi.SsId,
                SetupId = stWiFi.SetupId,
                ManufacturerId = stWiFi.MnId,
                Serial = stWiFi.Serial,
                Category = stWiFi.Category,
                D2DDeviceType = stWiFi.SubDeviceTypeEnum.GetD2DDeviceType(),
                IconInfo = ResourceProvider.GetPreloadedD2DIcon(stWiFi.Id, stWiFi.SubDeviceTypeEnum.GetD2DDeviceType())
            };
        }

        /// <summary>
        /// List.Find returns null when no source has the id, which
        /// SourceDeviceMainActionRequestAsync treats as not found.
        /// </summary>
        private ISource GetSourceById(string sourceId)
        {
            return STClient.Service.Source.GetSources()
                .Find(source => source.Id.Equals(sourceId));
        }
    }
}
