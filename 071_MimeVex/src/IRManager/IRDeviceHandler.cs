/*
 * Watches SmartThings view-model streams and onboards IR devices through the view model, skipping
 * code sets already recorded in an IROnboardingData store. Bind subscribes to three streams whose
 * handlers run on the given synchronization context. Removed devices drop their stored pairs,
 * while scanned IR device lists and added or updated IR devices are passed to
 * OnboardIRDeviceAsync. Every subscription and the store sit in one DisposeBag, so Dispose ends
 * them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using System.Threading.Tasks;
using RendaVan.Common;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using Tizen.Applications;

namespace MimeVex.IRManager
{
    public class IRDeviceHandler : IDisposable
    {
        private TizenSynchronizationContext context;
        private bool disposedValue;

        public bool IsDisposed { get => disposedValue; }

        private NewThreadScheduler scheduler = new NewThreadScheduler();
        private readonly DisposeBag disposeBag = new DisposeBag();
        private IROnboardingData irOnboarding = new IROnboardingData();
        /// <summary>
        /// Set after the first successful onboarding. From then on, scanned device lists are
        /// filtered out for the rest of this handler's lifetime, while IR registration changes are
        /// still handled.
        /// </summary>
        private bool allOnboardingDone;
        private SmartThingsViewModel vm;

       
        public IRDeviceHandler(TizenSynchronizationContext context)
        {
            this.context = context;
            Init();
            Bind();
        }

        private void Init()
        {
            Logger.Start();
            disposeBag.Add(irOnboarding);
        }

        private void Bind()
        {
            Logger.Start();
            vm = SmartThingsViewModel.GetInstance(false);

            // Filter and Map are Rx aliases for Where and Select. A change to the device whose id
            // matches the logged-in screen device is dropped before it reaches DeviceChanged.
            disposeBag.Add(vm.DeviceRegistrationStateChanged
                            .SubscribeOn(scheduler)
                            .ObserveOn(context)
                            .Filter(changed => !changed.Device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()))
                            .Subscribe(DeviceChanged));

            // Scanned lists pass only while the TV is registered to the same account and
            // allOnboardingDone is false. Invisible devices are then removed from each list.
            disposeBag.Add(vm.OnboardScannedIRDevices
                            .SubscribeOn(scheduler)
                            .ObserveOn(context)
                            .Filter(irDeviceList => VconfTool.IsTVRegisteredSameAccount() && !allOnboardingDone)
                            .Map(irDeviceList => irDeviceList.Where<IRDevice>(irDevice => (irDevice).Visible).ToList())
                            .Subscribe(OnboardScannedIRDevices));

            disposeBag.Add(vm.IRRegistrationStateChanged
                            .SubscribeOn(scheduler)
                            .ObserveOn(context)
                            .Filter(irChangedDevice => VconfTool.IsTVRegisteredSameAccount() && irChangedDevice.IRDevice.Visible)
                            .Subscribe(IRDeviceChangedAsync));
        }

        private void DeviceChanged(ChangedDevice changed)
        {
            Logger.Start();

            // Only removals matter here. The device's stored pairs are dropped, which rewrites the
            // persisted data if any were found.
            if (changed.ChangeState == STElementChangeState.Remove)
            {
                irOnboarding.RemoveOnBoardingData(changed.Device.DeviceId);
            }
        }

        private async void OnboardScannedIRDevices(List<IRDevice> deviceList)
        {
            Logger.Start();
            Logger.Start($"deviceList: {deviceList.Count} {deviceList}");

            deviceList.ForEach(async device => await OnboardIRDeviceAsync(device));
        }

        private async void IRDeviceChangedAsync(ChangedIRDevice changed)
        {
            Logger.Start();

            switch (changed.ChangeState)
            {
                // Add and Updated both trigger onboarding; other change states are ignored.
                case STElementChangeState.Add:
                case STElementChangeState.Updated:
                    await OnboardIRDeviceAsync(changed.IRDevice);
                    break;
            }
        }

        private async Task OnboardIRDeviceAsync(IRDevice device)
        {
            Logger.Start();

            // The check is by code set, so a device whose code set is already recorded is never
            // sent to the view model again. A failed onboarding records nothing, which lets a
            // later event try it again.
            if (irOnboarding.IsIRDeviceOnboarded(device.CodeSet))
            {
                Logger.Info($"No Need to Onboard. device: Visible: {device.Visible}  CodeSet: {device.CodeSet}");
            }
            else
            {
                Logger.Info($"Onboard device: {device}");
                (bool result, string deviceId, string codeset) = await vm.OnboardIRDeviceAsync(device.CodeSet);
                Logger.Info($"result: {(result, deviceId, codeset)}");

                if (result)
                {
                    irOnboarding.SetOnBoardingData(deviceId, codeset);
                    allOnboardingDone = true;
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls no-ops, and the bag is disposed only on
            // the explicit path.
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
