/*
 * Shows the life-tab cards in a list and turns clicks on energy and home care cards into a launch
 * of the plugin app. The constructor builds one DynamicListView whose cards come from
 * CardComponentFactory, and DataContext passes the group view models straight to it. The click
 * handler checks the card type and the network, and shows a toast when the network is down.
 * Otherwise it hands the card's view model to LaunchServicePlugin, which sends launch data only
 * when the plugin app is installed.
 */
using System;
using System.Collections.Generic;
using MimeVex.STComponent.CustomCard;
using MimeVex.STComponent.DynamicList;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.Popups;
using MimeVex.STComponent.ViewModels.Items;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using static MimeVex.STComponent.DynamicList.DynamicListView;
using MimeVex.Scene3DMap;
using MimeVex;
using RendaVan.Common;

namespace MimeVex.STComponent.LifeTab
{
    public class LifeTabList : Tizen.TV.FLUX.Component.Layout
    {
        /// <summary>
        /// The only child, created in the constructor; the DataContext and ListView properties both
        /// go through it, and Dispose releases it.
        /// </summary>
        private DynamicListView listView;
        private bool disposedValue = false;

        /// <summary>
        /// Nothing is stored here: setting replaces the list view's group view models, and reading
        /// returns whatever the list view holds.
        /// </summary>
        public IList<IDynamicGroupViewModel> DataContext
        {
            get
            {
                return listView.DataContext;
            }
            set
            {
                listView.DataContext = value;
            }
        }

        public DynamicListView ListView
        {
            get
            {
                return listView;
            }
        }

        /// <summary>
        /// Scale resize policies let the list follow this layout's size, and the list view itself
        /// is not focusable.
        /// </summary>
        public LifeTabList(TizenSynchronizationContext context) : base(Tizen.TV.FLUX.Component.LayoutTypes.Linear)
        {
            listView = new DynamicListView("C_Smartthings_DynamicList")
            {
                UnitSize = new UnitSize(218, 100),
                Focusable = false,
                LayoutParam = new Tizen.TV.FLUX.Component.FluxLayoutParam()
                {
                    WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Scale,
                    HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Scale,
                },
                ListPadding = { Top = Style.Layout.List_Padding_Top },
                DataTemplate = CardComponentFactory.Instance
            };
            Add(listView);

            // Every item click in the list reaches OnItemClickEvent, which decides by the card's
            // runtime type.
            listView.ItemClickEvent += OnItemClickEvent;
        }

        private void OnItemClickEvent(object sender, Tizen.TV.FLUX.Component.ListBase.ItemClickEventArgs e)
        {
            // An energy card acts only when its DataContext is a LifeItemViewModel; otherwise
            // control falls through to the home care check and then to the unsupported log.
            if (e.ItemView is STEnergyCard energyCard)
            {
                if (energyCard?.DataContext is LifeItemViewModel viewModel)
                {
                    Logger.Info("Launch Energy Service Plugin");
                    // Without a network the plugin is not launched; the user sees a toast asking
                    // to check the connection instead.
                    if (!CommonUtility.IsNetworkAvailable())
                    {
                        Logger.ErrorTag(Scene3DOption.LogTag, "Network is not available.");
                        ToastPopup.Instance.Show(Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                        return;
                    }

                    LaunchServicePlugin(viewModel);
                    return;
                }
            }

            // Same path as the energy card; any other card type, or a card without a
            // LifeItemViewModel, ends at the error log below.
            if (e.ItemView is STHomeCareCard homeCareCard)
            {
                if (homeCareCard?.DataContext is LifeItemViewModel viewModel)
                {
                    Logger.Info("Launch Home Care Plugin");
                    if (!CommonUtility.IsNetworkAvailable())
                    {
                        Logger.ErrorTag(Scene3DOption.LogTag, "Network is not available.");
                        ToastPopup.Instance.Show(Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                        return;
                    }

                    LaunchServicePlugin(viewModel);
                    return;
                }
            }

            Logger.Error("Service plugin is not supported for this card");
        }

        /// <summary>
        /// Builds the launch arguments from the view model's Data: cmd_type is fixed, deviceId
        /// carries PluginId and installed_app_id carries InstalledAppId, while Type, EndPointAppId
        /// and PluginUri are only logged.
        /// </summary>
        private void LaunchServicePlugin(LifeItemViewModel viewModel)
        {
            Logger.Info($"service card clicked : {viewModel.Data.Type}, {viewModel.Data.InstalledAppId}, {viewModel.Data.EndPointAppId}, {viewModel.Data.PluginUri}, {viewModel.Data.PluginId}");

            // If the plugin app is not installed, the click produces only the log line above.
            if (CommonUtility.IsAppInstalled(CommonUtility.PluginAppId))
            {
                var pluginLaunchData = new Dictionary<string, string>()
                {
                    {"cmd_type", "launch_service_plugin" },
                    {"deviceId", viewModel.Data.PluginId },
                    {"installed_app_id", viewModel.Data.InstalledAppId },
                };

                CommonUtility.LaunchPluginApp(pluginLaunchData);
            }
        }

        /// <summary>
        /// disposedValue makes repeated calls skip the cleanup; the list view is disposed only on
        /// explicit disposal, while the base class is called every time.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (!disposedValue)
            {
                if (type == DisposeTypes.Explicit)
                {
                    listView?.Dispose();
                }
                disposedValue = true;
            }
            base.Dispose(type);
        }
    }
}
