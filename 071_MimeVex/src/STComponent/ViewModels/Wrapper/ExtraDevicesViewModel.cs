/*
 * Keeps ObservableCollections of source and Bluetooth devices in step with registration events
 * from the shared SmartThingsViewModel, and republishes each collection's changes, including those
 * of the IR collection, through a matching Subject. Subscriptions are made on the supplied
 * new-thread scheduler and observed on the Tizen synchronization context, so the collections
 * change on that context. Source and Bluetooth events are applied to the local lists by device id,
 * while IR events are handed to IRDeviceManager rather than applied to a list here. Every
 * subscription and subject is held in one DisposeBag and released together by Dispose.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Tizen.Applications;

using ZenlaLix.AppCoreData;
using MimeVex.STComponent.Utility;
using RendaVan.STViewModel;
using MimeVex.IRManager;
using System.Collections.Generic;
using ZenlaLix.Enum;
using RendaVan.Common;
using ZenlaLix.Common;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using Observable = System.Reactive.Linq.Observable;
using System.Reactive.Subjects;

namespace MimeVex.STComponent.ViewModels.Wrapper
{
    internal class ExtraDevicesViewModel : IDisposable
    {
        private TizenSynchronizationContext tizenContext;
        private NewThreadScheduler scheduler;

        private DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Each collection's CollectionChanged is forwarded to the Subject below it, so subscribers
        /// receive the same NotifyCollectionChangedEventArgs the collection raised.
        /// </summary>
        private ObservableCollection<SourceDevice> sourceDevices = new ObservableCollection<SourceDevice>();
        private Subject<NotifyCollectionChangedEventArgs> sourceCollectionChangedEvent = new Subject<NotifyCollectionChangedEventArgs>();

        private ObservableCollection<IRDevice> irDevices = new ObservableCollection<IRDevice>();
        private Subject<NotifyCollectionChangedEventArgs> irCollectionChangedEvent = new Subject<NotifyCollectionChangedEventArgs>();

        private ObservableCollection<BTDevice> btDevices = new ObservableCollection<BTDevice>();
        private Subject<NotifyCollectionChangedEventArgs> btCollectionChangedEvent = new Subject<NotifyCollectionChangedEventArgs>();

        public ObservableCollection<SourceDevice> SourceDevices => sourceDevices;
        public IObservable<NotifyCollectionChangedEventArgs> SourceCollectionChangedEvent => sourceCollectionChangedEvent;

        public ObservableCollection<IRDevice> IrDevices => irDevices;
        public IObservable<NotifyCollectionChangedEventArgs> IRCollectionChangedEvent => irCollectionChangedEvent;

        public ObservableCollection<BTDevice> BTDevices => btDevices;
        public IObservable<NotifyCollectionChangedEventArgs> BTCollectionChangedEvent => btCollectionChangedEvent;

        public ExtraDevicesViewModel(TizenSynchronizationContext context, NewThreadScheduler scheduler)
        {
            tizenContext = context;
            this.scheduler = scheduler;
            // Subscriptions start during construction, so updates can reach the collections before
            // a caller subscribes to the change subjects; a Subject does not replay earlier
            // changes.
            InititalizeEvents();
        }

        private void InititalizeEvents()
        {
            sourceDevices.CollectionChanged += OnSourceDevicesCollectionChanged;
            irDevices.CollectionChanged += OnIrDevicesCollectionChanged;
            btDevices.CollectionChanged += OnBtDevicesCollectionChanged;

            SmartThingsViewModel vm = SmartThingsViewModel.GetInstance(false);

            // SubscribeOn moves the subscription work to the new-thread scheduler, while ObserveOn
            // posts each notification to the Tizen context, where the collections and their
            // handlers run.
            disposeBag.Add(vm.SourceRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(tizenContext).Subscribe(OnSourceChanged));
            disposeBag.Add(vm.ScannedIRDevicesLoaded.SubscribeOn(scheduler).ObserveOn(tizenContext).Subscribe(OnIRDeviceLoaded));
            disposeBag.Add(vm.IRRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(tizenContext).Subscribe(OnIRDeviceUpdated));

            disposeBag.Add(vm.ScannedBTDeviceLoaded
                .SubscribeOn(scheduler)
                .ObserveOn(tizenContext)
                .Filter(bt => bt.IsBonded)
                .Subscribe(OnBTDeviceLoaded));

            disposeBag.Add(vm.BTDeviceRegistrationStateChanged
                .SubscribeOn(scheduler)
                .ObserveOn(tizenContext)
                .Subscribe(OnBTDeviceUpdated));
            // The subjects share the bag with the subscriptions, so one Dispose releases both.
            disposeBag.Add(sourceCollectionChangedEvent);
            disposeBag.Add(irCollectionChangedEvent);
            disposeBag.Add(btCollectionChangedEvent);
        }

        #region Dispose
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls do nothing; the bag is released only on
            // the disposing path.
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
        #endregion

        #region Notify collection changed event
        private void OnSourceDevicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            sourceCollectionChangedEvent.OnNext(e);
        }

        private void OnIrDevicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            irCollectionChangedEvent.OnNext(e);
        }

        private void OnBtDevicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            btCollectionChangedEvent.OnNext(e);
        }
        #endregion   

        #region For Extra Devices Data

        /// <summary>
        /// Applies one change to a list keyed by DeviceId. Add acts as an upsert: if a device with
        /// id "A" already sits at index 2, the new device replaces index 2 and the count stays the
        /// same; otherwise it is appended. Remove deletes the matching entry and Change replaces
        /// it, and both do nothing when the id is absent. Move is logged and ignored, and any other
        /// state changes nothing.
        /// </summary>
        private static void ChangeExtraDeviceList<TSource>(IList<TSource> list, STElementChangeState type, TSource device) where TSource : ICommonDevice
        {
            Logger.Debug($"[{type}]: [{device.DeviceId}]");

            switch (type)
            {
                case STElementChangeState.Add:
                    {
                        int index = list.FindIndexWhere(dev => dev.DeviceId == device.DeviceId);

                        if (index >= 0)
                        {
                            // Setting by index raises a single Replace notification on an
                            // ObservableCollection rather than a Remove followed by an Add.
                            list[index] = device;
                        }
                        else
                        {
                            list.Add(device);
                        }
                    }
                    break;
                case STElementChangeState.Remove:
                    {
                        int index = list.FindIndexWhere(dev => dev.DeviceId == device.DeviceId);

                        if (index >= 0)
                        {
                            list.Remove(list[index]);
                        }
                    }
                    break;
                case STElementChangeState.Change:
                    {
                        var index = list.FindIndexWhere(dev => dev.DeviceId == device.DeviceId);
                        if (index >= 0)
                        {
                            list[index] = device;
                        }
                    }
                    break;
                case STElementChangeState.Move:
                    Logger.Error("No move event is supported");
                    break;
            }
            Logger.Debug($"[{type}]: [{device.DeviceId}] [{list}]");
            list.ForEach((source) => { Logger.Debug($"device : {source}"); });
        }

        #region Source Data
        private void OnSourceChanged(ChangedSourceDevice changed)
        {
            Logger.Start();
            ChangeExtraDeviceList(sourceDevices, changed.ChangeState, changed.SourceDevice);
        }
        #endregion

        #region IR Data
        /// <summary>
        /// Each loaded IR device is handed to IRDeviceManager as an Add; devices must not be null,
        /// since it is read for the log first.
        /// </summary>
        private void OnIRDeviceLoaded(List<IRDevice> devices)
        {
            Logger.Debug($"[IRLoaded]: [{string.Join(",", devices.Select(d => d.DeviceId))}]");

            devices.ForEach(device =>
            {
                IRDeviceManager.GetInstance().ManageIrCompanionDevice(STElementChangeState.Add, device);
            });
        }

        private void OnIRDeviceUpdated(ChangedIRDevice changed)
        {
            Logger.Debug($"[IRDeviceUpdated]: [{changed.IRDevice.DeviceId}, {changed.IRDevice.Visible}]");

            // The change state is passed through unchanged, so Remove and Change reach
            // IRDeviceManager as well as Add.
            IRDeviceManager.GetInstance().ManageIrCompanionDevice(changed.ChangeState, changed.IRDevice);
        }
        #endregion

        #region BT Data
        private void OnBTDeviceLoaded(BTDevice device)
        {
            Logger.Debug($"[BTLoaded]: [{device.DeviceId}]");
            // A bonded device already in the list by id replaces its entry instead of being added
            // twice.
            ChangeExtraDeviceList(btDevices, STElementChangeState.Add, device);
        }

        private void OnBTDeviceUpdated(ChangedBTDevice changed)
        {
            Logger.Info($"[{changed.ChangeState}] - {changed.BTDevice.Name}");
            // Updates use the event's own change state, so a Move here is only logged by
            // ChangeExtraDeviceList.
            ChangeExtraDeviceList(btDevices, changed.ChangeState, changed.BTDevice);
        }
        #endregion

        #endregion
    }
}
