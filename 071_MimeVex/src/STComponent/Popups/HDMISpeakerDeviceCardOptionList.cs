/*
 * Option popup for an HDMI speaker source device card that offers to move its sound output. The
 * single option's text depends on the device's current SoundOutput, and clicking it shows a toast
 * and starts the device's main action request. Requests start on a new-thread scheduler and report
 * back on the given synchronization context. Each request is kept in a dictionary keyed by
 * DeviceId, so a second click while one is pending does nothing. Deactivate disposes and clears
 * every pending subscription.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.GarvaVel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using RendaVan.Common;
using RendaVan.STViewModel;
using MimeVex.STComponent.CustomCard;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.Utility;
using Tizen.TV.FLUX;
using System.Reactive.Threading.Tasks;
using ZenlaLix.Enum;
using MimeVex.Settings.Utility;
using SmartThingsAppResources.TextResources;

namespace MimeVex.STComponent.Popups
{
    internal class HDMISpeakerDeviceCardOptionList : OptionListPopup
    {
        private TizenSynchronizationContext context;
        private STRoundedCard selectedCard;
        private readonly SourceDevice device;
        private IScheduler scheduler = new NewThreadScheduler();
        /// <summary>
        /// Holds at most one pending request per DeviceId. The entry is removed when the result
        /// arrives or when the popup is deactivated.
        /// </summary>
        private readonly Dictionary<string, IDisposable> requests = new Dictionary<string, IDisposable>();

        public HDMISpeakerDeviceCardOptionList(STRoundedCard card, SourceDevice device, TizenSynchronizationContext context, View currentFocusedView) : base(currentFocusedView)
        {
            selectedCard = card;
            this.device = device;
            this.context = context;
        }

        protected override void CreateOptionListItem()
        {
            // With Tv output, the device name replaces {0} in the text. With None, a fixed string
            // is used. The ?. leaves the text null if the resource is null.
            if (device.SoundOutput == SoundOutput.Tv)
            {
                optionListItems = new List<OptionListItem>()
                {
                    new OptionListItem() { Text = SmartThingsAppResources.TextResources.Resources.TV_SID_DEVICEGRAPH_MIX_CAMAR_SND_OUTPUT_TO_TV?.Replace("{0}", device.Name), ResourceUrl = "st_listoption_ic_quick_option_edit.svg" },
                };
            }
            else if (device.SoundOutput == SoundOutput.None)
            {
                optionListItems = new List<OptionListItem>()
                {
                    new OptionListItem() { Text = SmartThingsAppResources.TextResources.Resources.TV_SID_DEVICEGRAPH_CAMAR_SND_OUTPUT_TO_TV, ResourceUrl = "st_listoption_ic_quick_option_edit.svg" },
                };
            }
        }

        protected async override void OnListOptionItemClickEventAsync(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Info($"click index {e.ItemIndex}");

            //Check request lock
            if (!(selectedCard is IDynamicCard card) || !(card.DataContext is CommonDeviceViewModel))
            {
                Logger.Error("Selected card is not dynamic card or data is null.");
                return;
            }

            // A pending request for the same device blocks the click, including the
            // isOptionItemClicked flag below.
            if (requests.ContainsKey(device.DeviceId))
            {
                Logger.Info("request on execute");
                return;
            }

            Logger.Info($"executing HDMI Speaker action  [{device.DeviceId}] name[{device.Name}]");

            SourceDevice model = device;

            if (model != null && model.D2DDeviceType == D2DDeviceType.HDMISPEAKER)
            {
                Logger.Info($"executing HDMI Speaker action [{model.DeviceId}] name[{model.Name}] SoundOutput[{model.SoundOutput}]");

                // The toast is shown before the request is sent and does not wait for its result.
                // For None output, the product type name fills {0}.
                if (model.SoundOutput == SoundOutput.Tv)
                {
                    ToastPopup.Instance.Show(Resources.TV_SID_DEVICEGRAPH_MIX_CAMAR_SOUND_OUT_CHANGED_TO?.Replace("{0}", device.Name));
                }
                else if (model.SoundOutput == SoundOutput.None)
                {
                    ToastPopup.Instance.Show(Resources.TV_SID_DEVICEGRAPH_MIX_CAMAR_SOUND_OUT_CHANGED_TO?.Replace("{0}", SettingsUtil.GetProductTypeOSD()));
                }
            }

            // The item text is matched by rebuilding both possible option strings the same way
            // CreateOptionListItem built them.
            if (optionListItems[e.ItemIndex].Text == Resources.TV_SID_DEVICEGRAPH_MIX_CAMAR_SND_OUTPUT_TO_TV?.Replace("{0}", device.Name) || optionListItems[e.ItemIndex].Text == Resources.TV_SID_DEVICEGRAPH_CAMAR_SND_OUTPUT_TO_TV)
            {
                IDisposable requestDisposable = SmartThingsViewModel.GetInstance().SourceDeviceMainActionRequestAsync(device.DeviceId)
                    .ToObservable()
                    .SubscribeOn(scheduler)
                    .ObserveOn(context)
                    .Subscribe((bool result) =>
                    {
                        Logger.Info($"HDMI Speaker main action result [{result}].");
                        // TryGetValue is used because the entry may already be gone if Deactivate
                        // cleared it first.
                        if (requests.TryGetValue(device.DeviceId, out IDisposable observable))
                        {
                            observable.Dispose();
                            requests.Remove(device.DeviceId);
                        }
                    });
                requests.Add(device.DeviceId, requestDisposable);
                Deactivate();
            }

            isOptionItemClicked = true;
        }

        public override void Deactivate()
        {
            base.Deactivate();
            requests.ForEach((KeyValuePair<string, IDisposable> kv) =>
            {
                kv.Value.Dispose();
            });
            requests.Clear();
        }
    }
}
