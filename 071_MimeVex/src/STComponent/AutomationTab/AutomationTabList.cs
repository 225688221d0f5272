/*
 * Shows automation cards in a dynamic list and runs the matching action when a card is clicked.
 * The list's data context is exposed directly, and cards are built by the card factory set as the
 * list's data template. Click events are filtered by network state and card type. Scene cards can
 * be executed or, on long press, opened in an option menu; routine cards can only be executed. All
 * execution goes through one shared execute action, which the list disposes together with itself.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.Scene3D;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIControls.General;
using MimeVex.STComponent.DynamicList;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.STComponent.CustomCard;
using MimeVex.STComponent.CustomCard.CardAction;
using MimeVex.STComponent.Popups;
using RendaVan.Common;
using ZenlaLix.Common;
using MimeVex.STPage;
using SmartThingsAppResources.TextResources;

namespace MimeVex.STComponent.AutomationTab
{
    public class AutomationTabList : Layout
    {
        #region UI Component
        private bool disposedValue = false;
        private readonly ActionExecuteAutomation executeAction;
        private DynamicListView listView;
     
        #endregion

        /// <summary>
        /// Passes straight through to the list view, so setting it swaps the list's groups
        /// directly; no copy is kept here.
        /// </summary>
        public IList<IDynamicGroupViewModel> DataContext
        {
            get => listView.DataContext;
            set => listView.DataContext = value;
        }
        #region Properties
       
        public DynamicListView ListView => listView;
        #endregion

        #region Constructor

        public AutomationTabList(TizenSynchronizationContext context) : base(LayoutTypes.ABSOLUTE)
        {
            this.listView = new DynamicListView("C_Smartthings_DynamicList")
            {
                UnitSize = new UnitSize(Style.Layout.List_Width,100),
                Focusable = false,
                LayoutParam = new FluxLayoutParam
                {
                    WidthResizePolicy = ResizePolicyTypes.FitToParent,
                    HeightResizePolicy = ResizePolicyTypes.FitToParent,
                },
                ListPadding = {Top = Style.Layout.List_Padding_Top},
                DataTemplate = CardComponentFactory.Instance
            };
            listView.ItemClickEvent += OnItemClickEventAsync;

            // One executor serves every card in the list and is given the synchronization context
            // passed in.
            this.executeAction = new ActionExecuteAutomation(context);

            this.Add(this.listView);
        }
       
        #endregion Constructor
        /// <summary>
        /// Dispatches on the clicked card's type and on the event's Type string. A card that is
        /// neither a scene card nor a routine card does nothing beyond the log line.
        /// </summary>
        private async void OnItemClickEventAsync(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Start();
            // Without network every click is refused with a toast, except a click on the no-item
            // card.
            if (CommonUtility.IsNetworkAvailable() == false && (e.ItemView is STNoItemCard == false))
            {
                Logger.Error("Network is not available.");
                ToastPopup.Instance.Show(Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            Logger.Info(string.Format("Click type : {0}, click index : [{1}][{2}]", e.Type, e.GroupIndex, e.ItemIndex));

            var clickType = e.Type;

            if (e.ItemView is STSceneCard sceneCard)
            {
                var viewModel = sceneCard.DataContext as SceneViewModel;

                // A scene card bound to anything other than a SceneViewModel is ignored.
                if (viewModel == null)
                {
                    return;
                }

                switch (clickType)
                {
                    case "Click":
                    case "Execute":
                        executeAction.Invoke(sceneCard);

                        break;
                    // Long press opens the option list for the scene, seeded with its favorite
                    // state and data, and passes it the view that had focus before.
                    case "LongPressExecute":
                        if (viewModel.Data != null)
                        {
                            // Show context menu
                            var oldFocusView = FocusManager.Instance.GetCurrentFocusView();
                            var sceneCardOptionList =
                                new Popups.SceneCardOptionList(new SceneCardOptionList.SceneCardOptionListItem
                                {
                                    IsFavorite = viewModel.IsFavorite,
                                    FavoriteItemViewModel = sceneCard.DataContext as IFavoriteViewModel,
                                    Scene = viewModel.Data
                                }, oldFocusView);
                            sceneCardOptionList.Activate(sceneCard);
                        }
                        else
                        {
                            Logger.Error("vm data is null.");
                        }

                        break;
                    default:
                        Logger.Error("Can't execute type(" + clickType + ")");
                        break;
                }
            }
            else if (e.ItemView is STRoutineCard routineCard)
            {
                
                // If the routine card is bound to another view model type, the click does nothing.
                var itemViewModel = routineCard.DataContext as RoutineItemViewModel;

                if (itemViewModel != null)
                {
                    switch (clickType)
                    {
                        case "Click":
                        case "Execute":
                            Logger.Info(
                                $"IsLimitedAccess : {itemViewModel.IsLimitedAccess}");
                            // Dimmed cards, routines with limited access and routines whose device
                            // was deleted do not run. A runnable card is disabled before the
                            // action is invoked.
                            if (routineCard.IsDimmed == false && itemViewModel.IsLimitedAccess == false && itemViewModel.IsDeviceDeleted == false)
                            {
                                routineCard.ForceDisable();
                                executeAction.Invoke(routineCard);
                            }

                            break;
                        default:
                            Logger.Error("Can't execute type(" + clickType + ")");
                            break;
                    }
                }
            }
        }

     
        /// <summary>
        /// Explicit disposal releases the executor and the list view once; later calls only reach
        /// the base.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (!disposedValue)
            {
                if (type == DisposeTypes.Explicit)
                {
                    executeAction?.Dispose();
                    listView?.Dispose();
                }
                disposedValue = true;
            }
            base.Dispose(type);
        }
    }
}
