/*
 * Builds the favorites tab as a linear layout holding one card list, whose items come from a
 * FavoriteTabViewModel, and routes the list's key, click and card events to that view model and to
 * the card actions. Nothing is built in the constructor: StartDelayedInit must run first, creating
 * the view model and actions (Bind) and then the UI (UIInit), once only, before starting dispatch
 * on every call. Back moves focus to the first actionable card or opens an exit popup, arrow keys
 * reorder cards while change-order mode is on, and clicks are dispatched by card type. The view
 * model's change-order events move a single arrow guide between cards, and Dispose releases the
 * dispose bag and detaches the card, click and change-order handlers.
 */
using Newtonsoft.Json;
using MimeVex.STComponent;
using MimeVex.STComponent.AddScene;
using MimeVex.STComponent.CustomCard;
using MimeVex.STComponent.CustomCard.CardAction;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.FavoriteTab;
using MimeVex.STComponent.Popups;
using MimeVex.STComponent.ViewModels;
using MimeVex.STComponent.ViewModels.Action;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.STPage;
using static MimeVex.STTemplate.STTab;
using MimeVex.Style;
using RendaVan.Common;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using TextResources = SmartThingsAppResources.TextResources;
using System;
using MimeVex.STTemplate;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Tizen.Applications;
using Tizen.Bixby;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.Settings.Feature.Power;
using Tizen.TV.UIFW.UIConfig;
using static MimeVex.STComponent.Popups.DeviceCardOptionList;
using static MimeVex.STComponent.Popups.SceneCardOptionList;
using static Tizen.Applications.PackageManager;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using MimeVex.Settings.SettingsPage;
using MimeVex.Utility;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STLayout
{
    /// <summary>
    /// Favorite tab layout
    /// </summary>
    public class FavoriteTabLayout : IDisposable, ITabLayout
    {
        /// <summary>
        /// IsSelected
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            // Besides storing the flag, the setter forwards it to the tooltip, and OnCardEvent
            // reads the same flag to decide whether focus may be moved when cards come and go.
            set {
                isSelected = value;
                tabToolTip.IsSelected = value;
            }
        }

        /// <summary>
        /// Is UI inited
        /// </summary>
        public bool IsUiInited
        {
            // Set by StartDelayedInit once Init and UIInit have run, so repeated calls do not
            // build a second view model or list.
            get;
            set;
        }

        /// <summary>
        /// Layout is top layout.
        /// </summary>
        public Layout Layout => layout;

        /// <summary>
        /// Favorite tab list.
        /// </summary>
        public FavoriteTabList FavoriteTabList => favoriteTabList;

        /// <summary>
        /// Shared with the view model, the two card actions, and every settings, tab, scene and
        /// camera view opened from this tab.
        /// </summary>
        private readonly TizenSynchronizationContext context;
        /// <summary>
        /// Collects the list, the view model and both card actions; disposing it in Dispose(bool)
        /// releases all four together.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Makes Dispose(bool) run its body at most once.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// Null until UIInit builds it, so Layout returns null before StartDelayedInit.
        /// </summary>
        private Layout layout;
        private bool isSelected;
        private FavoriteTabList favoriteTabList;
        private FavoriteTabViewModel favoriteTabViewModel;

        /// <summary>
        /// The card that currently hosts the change-order guide, or null when the guide is
        /// detached; AttachChangeOrderGuide keeps at most one host at a time.
        /// </summary>
        private ComponentBase guideParent = null;
        /// <summary>
        /// Created once in UIInit and then moved from card to card rather than recreated.
        /// </summary>
        private ChangeOrderGuideArrow changeOrderGuide = null;

        private TabToolTip tabToolTip = new TabToolTip();
        /// <summary>
        /// Last valid index of a focused card, kept by CardFocusGained; when the focused card is
        /// removed, OnCardEvent looks for the nearest card to this index. It starts invalid, before
        /// any card has gained focus.
        /// </summary>
        private STComponent.DynamicList.Common.CardIndex focusedCardIndex = CardIndex.INVALID_INDEX;

        /// <summary>
        /// Both actions are created in Bind, so card clicks cannot be handled before
        /// StartDelayedInit.
        /// </summary>
        private ActionExecuteAutomation actionExecuteScene = null;
        private ActionExecuteDevice actionExecuteDevice = null;

        /// <summary>
        /// Initialize FavoritesTabLayout object.
        /// </summary>
        /// <param name="context"> TizenSynchronizationContext object. </param>
        public FavoriteTabLayout(TizenSynchronizationContext context)
        {
            // Only stores the context; building the view model and UI is left to StartDelayedInit.
            this.context = context;
        }

        /// <summary>
        /// Start delayed init.
        /// </summary>
        public void StartDelayedInit()
        {
            // Init must come before UIInit because UIInit binds the list to
            // favoriteTabViewModel.FavoriteListViewModel, which only exists after Bind has created
            // the view model.
            if (!IsUiInited)
            {
                Init();
                UIInit();
                IsUiInited = true;
            }

            // Runs on every call, including later calls after the UI already exists.
            favoriteTabViewModel.StartDispatch();
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Logger.Start();
            // Releases managed state through the shared Dispose(bool) path, then suppresses
            // finalization since nothing is left for a finalizer.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Do automatic focus.
        /// </summary>
        /// <returns>true : done / false : not focus</returns>
        public bool DoAutomaticFocus()
        {
            // Walks groups in order and, within each group, items in order, focusing the first
            // realized card that is focusable. For example, if group 0 holds no focusable card and
            // group 1 starts with one, focus lands on card [1][0]; an empty list returns false.
            for (int groupIndex = 0; groupIndex < favoriteTabList.ListView.GetGroupCount(); groupIndex++)
            {
                for (int itemIndex = 0; itemIndex < favoriteTabList.ListView.GetGroupCardCount(groupIndex); itemIndex++)
                {
                    ComponentBase card = null;
                    // Slots with no realized card are skipped.
                    favoriteTabList.ListView.TryGetCardAt(new CardIndex(groupIndex, itemIndex), out card);
                    if (card != null && card.Focusable)
                    {
                        FocusManager.Instance.SetCurrentFocusView(card);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Scroll to top.
        /// </summary>
        public void ScrollToTop()
        {
            Logger.Start();
            // Needs StartDelayedInit to have run, because favoriteTabList is created in UIInit.
            favoriteTabList.ListView.ScrollToTop(false);
        }

        private void Init()
        {
            Logger.Start();
            // Init only creates and wires the view model and actions; the visual tree is built
            // separately in UIInit.
            Bind();
        }

        private void UIInit()
        {
            Logger.Start();

            // Top container: fills the parent's width and takes its height relative to the parent,
            // with no padding, and holds only the favorites list.
            layout = new Layout(LayoutTypes.Linear)
            {
                Name = "FavoritesTabLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent,
                    Padding =
                    {
                        Left = 0,
                        Top = 0,
                        Right = 0,
                        Bottom = 0,
                    }
                }
            };

            // Cards are produced by CardComponentFactory from the items of FavoriteListViewModel,
            // and each unit of the grid uses the list width and the layout height from
            // Style.Layout.
            favoriteTabList = new FavoriteTabList()
            {
                UnitSize = new UnitSize(Style.Layout.List_Width, Style.Layout.Layout_1_2_Height),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                },
                DataTemplate = CardComponentFactory.Instance,
                DataContext = favoriteTabViewModel.FavoriteListViewModel,
            };
            // The list is laid out before its events are hooked up and before it is added to the
            // container.
            favoriteTabList.UpdateLayout();
            // Two CardEvent handlers run side by side: OnCardEvent handles focus and FocusGained
            // wiring, and the tooltip keeps its own state from the same events.
            favoriteTabList.ListView.CardEvent += OnCardEvent;
            favoriteTabList.ListView.CardEvent += tabToolTip.OnToolTipCardEvent;
            favoriteTabList.ListView.KeyEvent += OnKeyEvent;
            favoriteTabList.ListView.ItemClickEvent += OnItemClickEventAsync;
            favoriteTabList.ListView.ItemKeyEvent += OnCardKeyEvent;
            // The list is disposed through the dispose bag with the other owned objects.
            disposeBag.Add(favoriteTabList);

            // Not attached anywhere yet; it only appears once the view model reports a
            // change-order target.
            changeOrderGuide = new ChangeOrderGuideArrow();

            layout.Add(favoriteTabList);
            layout.UpdateLayout();
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            var state = e.Key.State;
            // The pressed key name is turned into a KeyCommand so Back can be compared regardless
            // of its raw key name.
            var keyboard = e.Key.KeyPressedName.GetKeyCommand();

            Logger.Info($"focused card: {FocusManager.Instance.GetCurrentFocusView()}");

            // In change-order mode only Back is consumed, and it cancels the reorder; every other
            // key returns false and is left to other handlers, such as OnCardKeyEvent for arrows.
            if (favoriteTabViewModel.IsChangeOrderMode())
            {
                if (state == Key.StateType.Down && keyboard == KeyCommand.Back)
                {
                    favoriteTabViewModel.CancelChangeOrder();
                    return true;
                }

                return false;
            }

            if (state == Key.StateType.Down && keyboard == KeyCommand.Back)
            {
                // Scrolling to top first makes the first-visible-card lookup work against the
                // start of the list.
                favoriteTabList.ListView.ScrollToTop(false);
                var firstCard = favoriteTabList.ListView.GetFirstFullVisibleCard();
                var currentCard = FocusManager.Instance.GetCurrentFocusView();

                // A summary card at the top is skipped as a focus target: the target becomes card
                // [1][0], and if that is a no-item card whose view model is not executable, it
                // moves on to [2][0].
                if (firstCard is STSummaryCard)
                {
                    firstCard = favoriteTabList.ListView.GetCardAt(1, 0);
                    if (firstCard is STNoItemCard card)
                    {
                        if (card.DataContext is NoItemCardViewModel model && !model.IsExecutable)
                        {
                            Logger.Info($"Summary card exist and this noItemCard is not excutable : {firstCard?.Name},{firstCard?.ID}, card: {currentCard?.Name},{currentCard?.ID}");
                            firstCard = favoriteTabList.ListView.GetCardAt(2, 0);
                        }
                    }
                }
                else if (firstCard is STNoItemCard card)
                {
                    if (card.DataContext is NoItemCardViewModel model && !model.IsExecutable)
                    {
                        Logger.Info("No Summary card and this noItemCard is not executable");
                        firstCard = favoriteTabList.ListView.GetCardAt(1, 0);
                    }
                }

                Logger.Info($"first card: {firstCard?.Name},{firstCard?.ID}, card: {currentCard?.Name},{currentCard?.ID}");

                // When focus is already on the target card, Back opens the exit popup; otherwise
                // focus moves to the target. If both are null they compare equal, so the popup
                // opens in that case as well.
                if (currentCard == firstCard)
                {
                    ExitPopup popup = new ExitPopup(FocusManager.Instance.GetCurrentFocusView());
                    popup.Activate();
                }
                else if (firstCard != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(firstCard);
                    Logger.Error($"Focusing - id: {firstCard?.ID}, name: {firstCard?.Name}");
                }

                // Back is always consumed here, even when no target card was found and focus did
                // not move.
                return true;
            }

            // Keys other than a Back press are not consumed.
            return false;
        }

        private void OnCardEvent(object sender, CardEventArgs e)
        {
            // When a card that holds focus is removed while this tab is selected, focus is moved
            // to the card nearest the last recorded focused index so it does not stay on a view
            // that is leaving the list.
            if (e.EventType == CardEventTypes.Remove)
            {
                if (IsSelected && FocusManager.Instance.GetCurrentFocusView() == e.Card)
                {
                    ComponentBase nearestCard = favoriteTabList.ListView.FindNearestCard(focusedCardIndex);
                    if (nearestCard != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(nearestCard);
                    }
                }
                // Undoes the subscription made on Add, so each card that is added and later
                // removed leaves no FocusGained handler behind.
                e.Card.FocusGained -= CardFocusGained;
            }
            else if (e.EventType == CardEventTypes.Add)
            {
                // A newly added card takes focus only if the tab is selected and nothing has focus
                // yet, e.g. when the first cards arrive after the list started out empty.
                if (IsSelected && FocusManager.Instance.GetCurrentFocusView() == null)
                {
                    FocusManager.Instance.SetCurrentFocusView(e.Card);
                }
                e.Card.FocusGained += CardFocusGained;
            }
        }

        private bool OnCardKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down events are handled, so a key release does not move the card a second
            // time.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            Logger.Debug($"Key: {e.Key.KeyPressedName} Mode: {favoriteTabViewModel.IsChangeOrderMode()}");
            if (!favoriteTabViewModel.IsChangeOrderMode())
            {
                Logger.Info("Not favorite change order mode");
                return false;
            }

            // Each arrow moves the card under reorder one step in the matching direction and
            // consumes the key; other keys fall through with false.
            switch (e.Key.KeyPressedName)
            {
                case "Up":
                    favoriteTabViewModel.ChangeOrder(CardMoveDirection.Up);
                    return true;

                case "Down":
                    favoriteTabViewModel.ChangeOrder(CardMoveDirection.Down);
                    return true;

                case "Left":
                    favoriteTabViewModel.ChangeOrder(CardMoveDirection.Left);
                    return true;

                case "Right":
                    favoriteTabViewModel.ChangeOrder(CardMoveDirection.Right);
                    return true;

                default:
                    return false;
            }
        }

        private void CardFocusGained(object sender, EventArgs e)
        {
            ComponentBase card = sender as ComponentBase;

            if (card != null)
            {
                // A failed index lookup leaves the previous focusedCardIndex in place instead of
                // overwriting it with an invalid one.
                STComponent.DynamicList.Common.CardIndex cardIndex = favoriteTabList.ListView.GetCardIndex(card);
                if (cardIndex.Valid())
                {
                    focusedCardIndex = cardIndex;
                }

                // Every card that gains focus is scrolled into view.
                favoriteTabList.ListView.ScrollTo(card, true);
            }
        }

        private void OnItemClickEventAsync(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Start();
            // Offline, every click except one on a no-item card is blocked with a toast asking to
            // check the network.
            if (!CommonUtility.IsNetworkAvailable() && !(e.ItemView is STNoItemCard))
            {
                Logger.Error("Network is not available.");
                ToastPopup.Instance.Show(TextResources.Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            Logger.Info($"Click type : {e.Type}, click index : [{e.GroupIndex}][{e.ItemIndex}]");

            // While reordering, a click on any card submits the new order instead of running that
            // card's action.
            if (favoriteTabViewModel.IsChangeOrderMode())
            {
                Logger.Info("Submitting Change Order Mode");
                favoriteTabViewModel.SubmitChangeOrder();
            }
            else if (e.ItemView is STSceneCard)
            {
                SceneCardClickAsync(e);
            }
            else if (e.ItemView is STDeviceCard)
            {
                DeviceCardClickAsync(e);
            }
            else if (e.ItemView is STRecommendedCard recommendedCardView)
            {
                RecommendedCardClick(recommendedCardView);
            }
            else if (e.ItemView is STCameraCard)
            {
                CameraCardClick(e);
            }
        }

        private void SceneCardClickAsync(ListBase.ItemClickEventArgs e)
        {
            string clickType = e.Type;

            STSceneCard cardView = e.ItemView as STSceneCard;

            if (cardView != null)
            {
                var vm = cardView.DataContext as SceneViewModel;

                // Requires a scene view model with scene data; otherwise the click does nothing.
                if (vm != null && vm.Data != null)
                {
                    switch (clickType)
                    {
                        // Click and Execute both run the same scene action on the card.
                        case CardClickTypes.Click:
                            actionExecuteScene.Invoke(cardView);
                            break;
                        case CardClickTypes.Execute:
                            {
                                actionExecuteScene.Invoke(cardView);
                            }
                            break;
                        // A long press opens the scene option popup, which offers change order
                        // only when there is more than one favorite scene: with a count of 1,
                        // IsChangeOrder is false.
                        case CardClickTypes.LongPressExecute:
                            Logger.Debug($"Count: {favoriteTabViewModel.GetFavoriteSceneCount()}");
                            // The view focused before the popup opens is handed to the popup along
                            // with the scene and both view models.
                            View currentFocusedView = FocusManager.Instance.GetCurrentFocusView();
                            MimeVex.STComponent.Popups.SceneCardOptionList sceneOptionsPopup = new MimeVex.STComponent.Popups.SceneCardOptionList(new SceneCardOptionList.SceneCardOptionListItem
                            {
                                IsFavorite = vm.IsFavorite,
                                IsChangeOrder = favoriteTabViewModel.GetFavoriteSceneCount() > 1,
                                FavoriteItemViewModel = cardView.DataContext as IFavoriteViewModel,
                                FavoriteTabViewModel = favoriteTabViewModel,
                                Scene = vm.Data
                            }, currentFocusedView);
                            sceneOptionsPopup.Activate(cardView);
                            break;
                        default:
                            Logger.Error($"Can't execute type({clickType})");
                            break;
                    };
                }
            }
        }

        private void SendLog(CloudDeviceCardViewModel vm)
        {
            // Only cloud device view models that carry device data are logged; the as-cast in the
            // callers yields null for any other view model, which takes the info branch.
            if (vm != null && vm.DeviceData != null)
            {
                PiperLogger.SendDeviceControlLog(PiperLogger.ControlPath.favorites_tab_device_card, vm.DeviceId, vm.DeviceData.SubDeviceType);
            }
            else
            {
                Logger.Info($"This card is not SmartThings Card");
            }
        }

        private void DeviceCardClickAsync(ListBase.ItemClickEventArgs e)
        {
            string clickType = e.Type;

            STDeviceCard cardView = e.ItemView as STDeviceCard;

            if (cardView != null)
            {
                var vm = cardView.DataContext as CommonDeviceViewModel;

                if (vm != null)
                {
                    if (vm.Data != null)
                    {
                        // A Device with a non-empty ServerDpUri launches the plugin app with its
                        // device ID whenever the plugin is installed. This runs before the switch
                        // for every click type, including long press, and the switch below still
                        // runs afterward.
                        if (vm.Data is Device plugDevice && !plugDevice.ServerDpUri.IsNullOrEmpty() && CommonUtility.IsAppInstalled(CommonUtility.PluginAppId))
                        {
                            CommonUtility.LaunchPluginApp(new Dictionary<string, string>
                            {
                                    { "cmd_type", "longpressed" },
                                    { "deviceId" , plugDevice.DeviceId },
                                    { "type", "Device" }
                            });
                        }
                    }

                    Logger.Info("Click Type : " + clickType);
                    switch (clickType)
                    {
                        // Click and Execute both run the device action and then send the control
                        // log.
                        case CardClickTypes.Click:
                            actionExecuteDevice.Invoke(cardView);
                            SendLog(vm as CloudDeviceCardViewModel);
                            break;

                        case CardClickTypes.Execute:
                            actionExecuteDevice.Invoke(cardView);
                            SendLog(vm as CloudDeviceCardViewModel);
                            break;

                        // A long press opens the device option popup through ListCardLongClick.
                        case CardClickTypes.LongPressExecute:
                            ListCardLongClick(vm, cardView);
                            break;
                        default:
                            Logger.Error("Can't execute type(" + clickType + ")");
                            break;
                    };
                }
            }
        }

        private void RecommendedCardClick(STRecommendedCard card)
        {
            if (card.DataContext is RecommendedCardViewModel viewModel)
            {
                // Read once up front; only the movie and game scene cases use it.
                Location location = SmartThingsViewModel.GetInstance().CurrentSelectedLocation;
                switch (viewModel.Type)
                {
                    case RecommendedCardType.SmartThingsHubWithMatter:
                        PiperLogger.SendRecommendationLog(PiperLogger.RecommendationCard.recommendation_matter_hub);
                        // The settings view opens on the Matter hub page, anchored to the clicked
                        // card, and its reference is discarded.
                        _ = new SettingsView(SettingsTabTitle.MatterAccessMatterHub, card, context);
                        break;
                    case RecommendedCardType.MapView:
                        // Switches to the Map tab and then returns the card to its Normal visual
                        // state.
                        STTab.GetInstance(context).ShowAndFocusTab(TabTitle.Map);
                        card.State.CurrentState = "Normal";
                        break;
                    case RecommendedCardType.BixbyVoiceControlHint:
                        PiperLogger.SendRecommendationLog(PiperLogger.RecommendationCard.recommendation_bixby);
                        // The Bixby launcher is optional; when the view model has none set,
                        // nothing happens beyond the log.
                        favoriteTabViewModel.LaunchBixbyVoice?.Invoke();
                        break;
                    case RecommendedCardType.IoTSensorFunctionality:
                        PiperLogger.SendRecommendationLog(PiperLogger.RecommendationCard.recommendation_sensor);
                        // The sensor recommendation opens settings when ThingIsClient is true,
                        // otherwise a QR popup anchored to the card.
                        if (favoriteTabViewModel.ThingIsClient)
                        {
                            new SettingsView(SettingsTabTitle.SensorFunctionality, card, context);
                        }
                        else
                        {
                            QRPopup popUp = new QRPopup(card);
                            popUp.Activate();
                        }
                        break;
                    // Movie and game recommendations both open a scene recommendation view for the
                    // current location, differing only in the scene type passed.
                    case RecommendedCardType.MovieScene:
                        PiperLogger.SendRecommendationLog(PiperLogger.RecommendationCard.movie_mode);
                        SceneRecommendationView movieSceneRecommendationView;
                        movieSceneRecommendationView = new SceneRecommendationView(context, location, CreateSceneType.Movie);
                        movieSceneRecommendationView.Activate();
                        break;
                    case RecommendedCardType.GameScene:
                        PiperLogger.SendRecommendationLog(PiperLogger.RecommendationCard.game_mode);
                        SceneRecommendationView sceneRecommendationView;
                        sceneRecommendationView = new SceneRecommendationView(context, location, CreateSceneType.Game);
                        sceneRecommendationView.Activate();
                        break;
                }
            }
        }

        private void CameraCardClick(ListBase.ItemClickEventArgs e)
        {
            string clickType = e.Type;

            STCameraCard cardView = e.ItemView as STCameraCard;

            if (cardView != null)
            {
                var vm = cardView.DataContext as CommonDeviceViewModel;

                if (vm != null)
                {
                    switch (clickType)
                    {
                        // Click and Execute share one path: no data does nothing, a disconnected
                        // camera only shows a toast, and the full view opens only while the card's
                        // error icon is hidden.
                        case CardClickTypes.Click:
                        case CardClickTypes.Execute:
                            {
                                // A card with no device data loaded yet ignores the click.
                                if (vm.Data == null)
                                {
                                    break;
                                }

                                if (vm.Data.StateText.IsDisconnected())
                                {
                                    Logger.Error("Disconnected Camera can't show anything.");
                                    // The camera name is put in place of the {0} placeholder; a
                                    // missing resource string yields null through the
                                    // null-conditional call.
                                    ToastPopup.Instance.Show(TextResources.Resources.COM_TV_SID_MIX_UNABLE_CONNECT_TO_TRY_AGAIN?.Replace("{0}", vm.Data.Name));
                                    break;
                                }

                                if (!cardView.ErrorIcon.Visibility)
                                {
                                    Logger.Info("Camera Card Clicked");
                                    // Loading is stopped and the card's video canvas destroyed
                                    // before the full-screen camera view is created from the same
                                    // card.
                                    cardView.HideLoading();
                                    cardView.DestroyVideoCanvas();
                                    new CameraFullView(cardView, vm.Data as Device, context, LaunchMode.FavoriteTap);
                                }
                            }
                            break;
                        // A long press builds the same device option popup as ListCardLongClick,
                        // with change order offered only when there is more than one favorite
                        // device.
                        case CardClickTypes.LongPressExecute:
                            Logger.Debug($"Count: {favoriteTabViewModel.GetFavoriteDeviceCount()}");
                            View currentFocusedView = FocusManager.Instance.GetCurrentFocusView();
                            MimeVex.STComponent.Popups.DeviceCardOptionList cameraOptionsPopup = new MimeVex.STComponent.Popups.DeviceCardOptionList(new MimeVex.STComponent.Popups.DeviceCardOptionList.DeviceCardOptionListItem
                            {
                                IsFavorite = vm.IsFavorite,
                                IsChangeOrder = favoriteTabViewModel.GetFavoriteDeviceCount() > 1,
                                FavoriteTabViewModel = favoriteTabViewModel,
                                FavoriteItemViewModel = cardView.DataContext as IFavoriteViewModel,
                                Device = vm.Data,
                                ViewType = OptionListViewType.Popup
                            }, currentFocusedView);
                            cameraOptionsPopup.Activate(cardView);
                            break;
                        default:
                            Logger.Error("Can't execute type(" + clickType + ")");
                            break;
                    };
                }
            }
        }

        /// <summary>
        /// Opens the device option popup for a long-pressed device card; IsChangeOrder is true only
        /// with at least two favorite devices, e.g. a count of 2 gives true and 1 gives false.
        /// </summary>
        private void ListCardLongClick(CommonDeviceViewModel vm, STDeviceCard card)
        {
            Logger.Start();

            Logger.Debug($"Count: {favoriteTabViewModel.GetFavoriteDeviceCount()}");

            View currentFocusedView = FocusManager.Instance.GetCurrentFocusView();
            MimeVex.STComponent.Popups.DeviceCardOptionList deviceOptionsPopup = new MimeVex.STComponent.Popups.DeviceCardOptionList(new MimeVex.STComponent.Popups.DeviceCardOptionList.DeviceCardOptionListItem
            {
                IsFavorite = vm.IsFavorite,
                IsChangeOrder = favoriteTabViewModel.GetFavoriteDeviceCount() > 1,
                FavoriteTabViewModel = favoriteTabViewModel,
                FavoriteItemViewModel = card.DataContext as IFavoriteViewModel,
                Device = vm.Data,
                ViewType = OptionListViewType.Popup
            }, currentFocusedView);
            deviceOptionsPopup.Activate(card);
        }

        private void OnChangeOrderTargetChanged(IDynamicGroupViewModel groupViewModel, IFavoriteViewModel itemViewModel)
        {
            // Maps the view model's group and item to list positions by IndexOf; if either is not
            // found, the guide is just detached.
            int groupIndex = favoriteTabViewModel.FavoriteListViewModel.IndexOf(groupViewModel);
            {
                if (groupIndex < 0)
                {
                    AttachChangeOrderGuide(null);
                    return;
                }
            }

            int itemIndex = groupViewModel.Items.IndexOf(itemViewModel);
            {
                if (itemIndex < 0)
                {
                    AttachChangeOrderGuide(null);
                    return;
                }
            }

            // For example, group index 1 and item index 3 select card [1][3]. A null card detaches
            // the guide, and UpdateChangeOrderGuide then returns at once because there is no host.
            var card = favoriteTabList.ListView.GetCardAt(groupIndex, itemIndex);
            AttachChangeOrderGuide(card);
            UpdateChangeOrderGuide();
        }

        private void OnChangeOrderContextUpdated()
        {
            // Arrow states are refreshed first, then the list scrolls so the card carrying the
            // guide stays in view.
            UpdateChangeOrderGuide();

            if (guideParent != null)
            {
                favoriteTabList.ListView.ScrollTo(guideParent, true);
            }
        }

        private void AttachChangeOrderGuide(ComponentBase component)
        {
            // Detaching first keeps the single guide on at most one card; a null argument
            // therefore only detaches.
            if (guideParent != null)
            {
                Logger.Info($"detach guideline from [{guideParent.ID}]");
                guideParent.Remove(changeOrderGuide);
                guideParent = null;
            }

            if (component == null)
            {
                return;
            }

            Logger.Info($"attach guideline to [{component.ID}]");
            guideParent = component;
            guideParent.Add(changeOrderGuide);
            // The guide is sized to its host card so the arrows frame that card.
            changeOrderGuide.MatchSizeTo(guideParent);
        }

        private void UpdateChangeOrderGuide()
        {
            // Nothing to update without a host card or outside change-order mode.
            if (guideParent == null || !favoriteTabViewModel.IsChangeOrderMode())
            {
                return;
            }

            CardIndex groupIndex = favoriteTabList.ListView.GetCardIndex(guideParent);
            ItemGridPosition itemPosition = favoriteTabList.ListView.GetPositionOf(guideParent);

            // Skipped when the host's index or grid position is invalid, e.g. a card that is no
            // longer laid out in the list.
            if (!groupIndex.Valid() || !itemPosition.Valid())
            {
                return;
            }

            // Each arrow is enabled only when the view model allows a move that way; the Top and
            // Bottom arrows correspond to the Up and Down directions.
            changeOrderGuide.SetEnable(ChangeOrderGuideArrow.ArrowDirection.Top, favoriteTabViewModel.CanChangeOrder(CardMoveDirection.Up));
            changeOrderGuide.SetEnable(ChangeOrderGuideArrow.ArrowDirection.Left, favoriteTabViewModel.CanChangeOrder(CardMoveDirection.Left));
            changeOrderGuide.SetEnable(ChangeOrderGuideArrow.ArrowDirection.Right, favoriteTabViewModel.CanChangeOrder(CardMoveDirection.Right));
            changeOrderGuide.SetEnable(ChangeOrderGuideArrow.ArrowDirection.Bottom, favoriteTabViewModel.CanChangeOrder(CardMoveDirection.Down));
            changeOrderGuide.UpdateLayout();
        }

        private void Bind()
        {
            Logger.Start();
            // The view model receives the layout styles for each kind of favorites group: devices,
            // scenes, no-item, summary and recommendations.
            favoriteTabViewModel = new FavoriteTabViewModel(context)
            {
                FavoriteListDeviceStyle = AppStyle.FavoriteTabListDeviceLayoutStyle,
                FavoriteListSceneStyle = AppStyle.FavoriteTabListSceneLayoutStyle,
                FavoriteListNoItemStyle = AppStyle.NoItemListLayoutStyle,
                FavoriteListSummaryItemStyle = AppStyle.FavoriteTabListSummaryLayoutStyle,
                FavoriteListRecommendItemStyle = AppStyle.FavoriteTabListRecommendLayoutStyle
            };
            // These two events drive the change-order guide: the first picks the card that hosts
            // it, the second refreshes its arrows and scroll position.
            favoriteTabViewModel.ChangeOrderItemChanged += OnChangeOrderTargetChanged;
            favoriteTabViewModel.ChangeOrderContextUpdated += OnChangeOrderContextUpdated;
            // The view model and both actions go into the dispose bag so Dispose releases them
            // together with the list.
            disposeBag.Add(favoriteTabViewModel);

            actionExecuteScene = new ActionExecuteAutomation(context);
            disposeBag.Add(actionExecuteScene);

            actionExecuteDevice = new ActionExecuteDevice(context);
            disposeBag.Add(actionExecuteDevice);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing; a call with disposing false only sets the flag.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The owned objects are disposed first, then the handlers are detached from
                    // the list and the view model, both of which are null-checked for the case
                    // where StartDelayedInit never ran.
                    disposeBag.Dispose();

                    if (favoriteTabList != null && favoriteTabList.ListView != null)
                    {
                        favoriteTabList.ListView.CardEvent -= OnCardEvent;
                        favoriteTabList.ListView.CardEvent -= tabToolTip.OnToolTipCardEvent;
                        favoriteTabList.ListView.ItemClickEvent -= OnItemClickEventAsync;
                    }

                    if (favoriteTabViewModel != null)
                    {
                        favoriteTabViewModel.ChangeOrderItemChanged -= OnChangeOrderTargetChanged;
                        favoriteTabViewModel.ChangeOrderContextUpdated -= OnChangeOrderContextUpdated;
                    }
                }

                disposedValue = true;
            }
        }
    }
}
