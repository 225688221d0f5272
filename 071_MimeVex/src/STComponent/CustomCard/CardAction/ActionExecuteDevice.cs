/*
 * Runs the main action for a device card and chooses the path by the card's view model type. IR
 * and Bluetooth devices open an option popup, and HDMI source devices that are speakers open a
 * speaker popup. Other source devices and cloud devices send a main action request. Requests are
 * kept by device ID until they end, so another click on a device with a request in flight is
 * ignored. Each request task is subscribed on a new thread, and its result comes back on the given
 * synchronization context, where a cloud result can play an animation on the card or open a
 * refrigerator view. Disposing releases every subscription still held.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.Scene3D;
using Tizen.NUI.BaseComponents;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Tizen.TV.UIControls.General;
using MimeVex.STComponent;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.STComponent.CustomCard;
using ZenlaLix.Common;
using ZenlaLix.AppCoreData;
using SmartThingsAppResources.TextResources;
using MimeVex.Utility;
using RendaVan.STViewModel;
using ZenlaLix.Enum;
using MimeVex.STComponent.Popups;
using ZenlaLix.Enum.Things;
using RendaVan.Common;
using MimeVex.STPage;
using MimeVex.IRManager;

namespace MimeVex.STComponent.CustomCard.CardAction
{
    internal class ActionExecuteDevice : IDisposable
    {
        private TizenSynchronizationContext context;
        /// <summary>
        /// Request tasks are subscribed on threads from this scheduler, while their results are
        /// observed on the context.
        /// </summary>
        private IScheduler scheduler = new NewThreadScheduler();
        /// <summary>
        /// Open request subscriptions keyed by device ID. An entry exists only from the start of a
        /// request until its result or error handler removes it.
        /// </summary>
        private Dictionary<string, IDisposable> requests = new Dictionary<string, IDisposable>();
        public ActionExecuteDevice(TizenSynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The checks run in order, so a view model that matches an earlier type never reaches a
        /// later branch. A source device that is not a speaker falls through to a plain source
        /// request.
        /// </summary>
        public void Invoke(STDeviceCard card)
        {
           

            if (card == null)
            {
                Logger.Error("try to execute scene with null");
                return;
            }

            var commonDeviceViewModel = card.DataContext as CommonDeviceViewModel;
            // Cards without a device view model, or with an empty device ID, are dropped before
            // any dispatch.
            if ((commonDeviceViewModel == null)||(commonDeviceViewModel.DeviceId.IsNullOrEmpty()))
            {
                Logger.Error("invalid scene data context");
                return;
            }
            var IRDeviceCardViewModel = commonDeviceViewModel as IRDeviceCardViewModel;
            if (IRDeviceCardViewModel != null)
            {
                this.OpenIRPoppup(card, IRDeviceCardViewModel.IRData, IRDeviceCardViewModel.RoomName);
                return;
            }

            var BTDeviceCardViewModel = commonDeviceViewModel as BTDeviceCardViewModel;
            if (BTDeviceCardViewModel != null)
            {
                this.OpenBTPopup(card, BTDeviceCardViewModel.BTData);
                return;
            }

            if (commonDeviceViewModel is SourceDeviceCardViewModel)
            {
                var sourceDeviceItem = commonDeviceViewModel.Data as SourceDevice;
                
                if (sourceDeviceItem != null && sourceDeviceItem.D2DDeviceType == D2DDeviceType.SPEAKER)
				{
					this.OpenHDMISpeakerPopup(card, sourceDeviceItem);
					return;
				}
                RequestSourceAction(commonDeviceViewModel);
                return;
            }
            var cloudDeviceViewModel = commonDeviceViewModel as CloudDeviceCardViewModel;
            if (cloudDeviceViewModel != null)
            {
               
                // A cloud device that is IR and has a companion IR device registered opens the IR
                // popup for that companion instead of sending a cloud request.
                if (cloudDeviceViewModel.IsIR() && IRDeviceManager.GetInstance().CompainonDevice(cloudDeviceViewModel.DeviceId) != null)
                {
                    this.OpenIRPoppup(card, IRDeviceManager.GetInstance().CompainonDevice(cloudDeviceViewModel.DeviceId), cloudDeviceViewModel.RoomName);
                }
                else
                {
                   
                    RequestCloudAction(card, cloudDeviceViewModel);
                }
                return;
            }
        }

		private void OpenHDMISpeakerPopup(STDeviceCard card, ICommonDevice device)
		{
			Logger.Info("HDMISpeaker Device Items is " + device?.DeviceId);

			// A device that is not a SourceDevice is only logged, and no popup opens.
			if (device is SourceDevice sourceDevice)
			{
				var oldFocusView = FocusManager.Instance.GetCurrentFocusView();
				HDMISpeakerDeviceCardOptionList hdmiSpeakerList = new HDMISpeakerDeviceCardOptionList(card, sourceDevice, context, oldFocusView);
				hdmiSpeakerList.Activate(card);
			}
		}

		private void OpenIRPoppup(STDeviceCard card, ICommonDevice device, string roomName)
        {
            Logger.Info("IR Device Items is " + device?.DeviceId + " and its room name: " + roomName);

			if (device is IRDevice irDevice)
            {
                var oldFocusView = FocusManager.Instance.GetCurrentFocusView();

                // Along with the card's room name, the popup gets the name of the currently
                // selected location from the shared view model.
                var irDeviceCardOptionList = new IRDeviceCardOptionList(card, irDevice, oldFocusView, roomName, SmartThingsViewModel.GetInstance(false).CurrentSelectedLocation.Name);
                irDeviceCardOptionList.Activate(card);
            }
        }

        private void OpenBTPopup(STDeviceCard card, BTDevice btDevice)
        {
            var oldFocusView = FocusManager.Instance.GetCurrentFocusView();
            BTDeviceCardOptionList btList = new BTDeviceCardOptionList(btDevice, card, oldFocusView);
            btList.Activate(card);
        }

        private void RequestSourceAction(CommonDeviceViewModel commonDeviceViewModel)
        {
            var deviceId = commonDeviceViewModel.DeviceId;

            // If a request for this device is already in flight, the click does nothing.
            if (requests.ContainsKey(deviceId) == true)
            {
                Logger.Info("request on execute");
                return;
            }

            var task = SmartThingsViewModel.GetInstance(false).SourceDeviceMainActionRequestAsync(deviceId);
            // ObserveOn sends the result and error handlers through the given context. The
            // subscription is stored under the device ID right after Subscribe returns.
            var disposable = task.ToObservable()
                .SubscribeOn(scheduler)
                .ObserveOn(context).Subscribe(result =>
                {
                    Logger.Info($"source device main action result [{result}].");

                    // On completion or fault the entry is removed so the device can be run again.
                    if (requests.TryGetValue(deviceId, out var request))
                    {
                        request.Dispose();
                        requests.Remove(deviceId);
                    }
                }, error =>
                {
                    Logger.Error($"source device main action failed [{error.Message}].");

                    if (requests.TryGetValue(deviceId, out var request))
                    {
                        request.Dispose();
                        requests.Remove(deviceId);
                    }
                });

            requests.Add(deviceId, disposable);
        }

        private void RequestCloudAction(STDeviceCard card, CloudDeviceCardViewModel cloudDeviceViewModel)
        {
            var deviceId = cloudDeviceViewModel.DeviceId;

            if (requests.ContainsKey(deviceId) == true)
            {
                Logger.Info("request on execute");
                return;
            }

            Logger.Info($"executing cloud action  [{deviceId}] ");
            var task = SmartThingsViewModel.GetInstance(false).DeviceMainActionRequestAsync(deviceId);
            // A completed task passes its boolean result on, and an error is reported as false, so
            // OnResponseCloudAction runs either way.
            var disposable = task.ToObservable()
                .SubscribeOn(scheduler)
                .ObserveOn(context).Subscribe(result =>
                {
                    Logger.Info($"cloud device main action result [{result}].");

                    OnResponseCloudAction(card, cloudDeviceViewModel,result);

                    if (requests.TryGetValue(deviceId, out var request))
                    {
                        request.Dispose();
                        requests.Remove(deviceId);
                    }
                }, error =>
                {
                    Logger.Error($"cloud device main action failed [{error.Message}].");

                    OnResponseCloudAction(card, cloudDeviceViewModel, false);

                    if (requests.TryGetValue(deviceId, out var request))
                    {
                        request.Dispose();
                        requests.Remove(deviceId);
                    }
                });

            requests.Add(deviceId, disposable);

            // Lights show the progress marker at once. OnResponseCloudAction later plays success
            // or fail, if the card is still bound to this device and the network is up.
            if (cloudDeviceViewModel.DeviceData?.DeviceType == DeviceType.Light)
            {
                card.PlayActionAnimation(marker: "progress");
            }
        }

        /// <summary>
        /// Runs on the context after a cloud request ends. The card may have been rebound to
        /// another device while the request ran, so the result is dropped unless the card's view
        /// model still has this device ID.
        /// </summary>
        private void OnResponseCloudAction(STDeviceCard card, CloudDeviceCardViewModel cloudDeviceViewModel, bool success)
        {
            var typeCard = card.DataContext as CloudDeviceCardViewModel;
            if (typeCard == null || cloudDeviceViewModel.DeviceData == null || typeCard.DeviceId != cloudDeviceViewModel.DeviceId)
            {
                Logger.Info("context bind to card is changed");
                return;
            }

            // Without network only a toast is shown: no result animation and no inner view.
            if (CommonUtility.IsNetworkAvailable() == false)
            {
                Logger.Error("Network is not available.");
                ToastPopup.Instance.Show(Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            switch (cloudDeviceViewModel?.DeviceData?.DeviceType)
            {
                case DeviceType.Light:
                    card.PlayActionAnimation(marker: success ? "success" : "fail");
                    break;

                case DeviceType.Refrigerator:
                    // Refrigerators without inner-view support get no response. A disconnected one
                    // gets a toast with its name put in place of {0}, and a connected one opens
                    // the inner view.
                    if (cloudDeviceViewModel.DeviceData.InnerViewSupport == false)
                    {
                        return;
                    }

                    if (TextTool.IsDisconnected(cloudDeviceViewModel.DeviceData.StateText))
                    {
                        ToastPopup.Instance.Show(Resources.COM_TV_SID_MIX_UNABLE_CONNECT_TO_TRY_AGAIN?.Replace("{0}", cloudDeviceViewModel.DeviceData.Name));
                    }
                    else
                    {
                        new RefrigeratorInnerView(card, cloudDeviceViewModel.DeviceData.DeviceId, context);
                        return;
                    }
                    break;
                default:
                    Logger.Error($"Device type({cloudDeviceViewModel.DeviceData.DeviceType}) is not supported");
                    break;
            }
        }

        #region IDispoable

        private bool disposedValue = false;

        /// <summary>
        /// Disposes each stored subscription and empties the map. The flag turns later calls into
        /// no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    requests.ForEach((KeyValuePair<string, IDisposable> kv) =>
                    {
                        kv.Value.Dispose();
                    });
                    requests.Clear();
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
    }
}
