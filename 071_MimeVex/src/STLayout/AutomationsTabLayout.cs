/*
 * Builds and runs the automations tab. It creates a view model and a list, places the list in a
 * one-cell table layout, and routes card and key events from the list back into this class.
 * StartDelayedInit must run before DoAutomaticFocus, ScrollToTop or any key handling, because the
 * list and view model stay null until then. Focus is tracked across events: CardFocusGained
 * records the index of the last focused card, and OnCardEvent uses that index to move focus when
 * the focused card is removed. The dispose bag owns the view model and list, so Dispose releases
 * both.
 */
using System;
using MimeVex.Style;
using RendaVan.Common;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources;
using MimeVex.STComponent.AutomationTab;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.ViewModels;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.STComponent.Popups;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STLayout
{
    /// <summary>
    /// Layout of automations tab
    /// </summary>
    public class AutomationsTabLayout : IDisposable, ITabLayout
    {
        private bool disposedValue;
        private readonly DisposeBag disposeBag = new DisposeBag();
        private TabToolTip tabToolTip = new TabToolTip();
        private bool isSelected;
        private readonly TizenSynchronizationContext context;
        /// <summary>
        /// Starts invalid and is overwritten only by valid indexes. It therefore holds the last
        /// known focus position, which is still usable after that card has been removed.
        /// </summary>
        private CardIndex focusedCardIndex = CardIndex.INVALID_INDEX;
        Layout layout;
        AutomationTabList automationTabList;
        AutomationTabViewModel automationTabViewModel;

        /// <summary>
        /// Layout
        /// </summary>
        public Layout Layout => layout;

        /// <summary>
        /// AutomationTabList used in AutomationsTabLayout
        /// </summary>
        public AutomationTabList AutomationTabList => automationTabList;

        /// <summary>
        /// Check if the tab is selected or not
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                // Mirrors the selection onto the tooltip so its card handling follows this tab's
                // state.
                tabToolTip.IsSelected = value;
            }
        }

        /// <summary>
        /// flag to check particles of items are initialized
        /// </summary>
        public bool IsUiInited
        {
            get; set;
        }

        public AutomationsTabLayout(TizenSynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// initializes the particles
        /// </summary>
        public void StartDelayedInit()
        {
            // Building the UI happens only on the first call. Later calls skip it and only restart
            // dispatch on the existing view model.
            if (!IsUiInited)
            {
                // Init must run before UIInit, because UIInit binds the list to the view model's
                // list view model.
                Init();
                UIInit();
                IsUiInited = true;
            }
            automationTabViewModel.StartDispatch();
        }

        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns true only when a fully visible card exists and receives focus. On false, focus
        /// is left unchanged so the caller can put it elsewhere.
        /// </summary>
        public bool DoAutomaticFocus() 
        {
            ComponentBase cardToFocus = automationTabList.ListView.GetFirstFullVisibleCard();
            if (cardToFocus != null)
            {
                FocusManager.Instance.SetCurrentFocusView(cardToFocus);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Bring view's scroll to top
        /// </summary>
        public void ScrollToTop()
        {
            Logger.Start();
            automationTabList.ListView.ScrollToTop(false);
        }

        private void Init()
        {
            automationTabViewModel = new AutomationTabViewModel(context)
            {
                AutomationListSceneStyle = AppStyle.AutomationTabListLayoutStyle,
                AutomationListNoItemStyle = AppStyle.NoItemListLayoutStyle,
                AutomationListRoutineStyle = AppStyle.AutomationTabListLayoutStyle,
            };

            // The bag takes ownership, so the view model is disposed with this layout.
            disposeBag.Add(automationTabViewModel);
        }

        private void UIInit()
        {
            automationTabList = new AutomationTabList(context)
            {
                UnitSize = new UnitSize(Style.Layout.List_Width, Style.Layout.Layout_1_2_Height),
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.Fill, HeightResizePolicy = ResizePolicyTypes.Fill }
            };

            automationTabList.ListView.CardEvent += OnCardEvent;
            // Both handlers see the same card events; the tooltip reacts independently of
            // OnCardEvent.
            automationTabList.ListView.CardEvent += tabToolTip.OnToolTipCardEvent;
            automationTabList.ListView.KeyEvent += OnKeyEvent;
            // Binding here makes the list populate from the view model created in Init.
            automationTabList.DataContext = automationTabViewModel.AutomationListViewModel;
            disposeBag.Add(automationTabList);

            layout = new Layout(LayoutTypes.TableView_1x1)
            {
                Name = "AutomationsTabLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.Fill,
                    HeightResizePolicy = ResizePolicyTypes.Default,
                    Padding =
                    {
                        Left = 0, Top = 0, Right = 0, Bottom = 0,
                    },
                    Align = Aligns.Left
                }
            };

            // Keeps the layout from widening past the list's own area.
            layout.LayoutParam.ExpandWidthToUIArea = false;
            //Adding list to layout
            layout.Add(automationTabList);
            // Must call explicitly. Because UpdateLayout of minor 4
            // cannot be processed during adding child layout
            layout.UpdateLayout();
            disposeBag.Add(automationTabList);
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // Both state and command are checked, so key releases and other keys fall through to
            // the false return.
            Key.StateType state = e.Key.State;
            KeyCommand keyCommand = e.Key.KeyPressedName.GetKeyCommand();
            Logger.Info($"focused card: {FocusManager.Instance.GetCurrentFocusView()}");

            // Down first scrolls to the top, then compares the focus captured beforehand with the
            // first fully visible card. If they match, the exit popup opens. Otherwise focus moves
            // to that card, unless no card is visible.
            if (state == Key.StateType.Down && keyCommand == KeyCommand.Down)
            {
                // Scroll to the top.
                View viewFocused = FocusManager.Instance.GetCurrentFocusView();
                automationTabList.ListView.ScrollToTop(false);
                ComponentBase firstFullCard = automationTabList.ListView.GetFirstFullVisibleCard();
                // current focused card is the first one.
                if (viewFocused == firstFullCard)
                {
                    ExitPopup exitPopupLayout = new ExitPopup(FocusManager.Instance.GetCurrentFocusView());
                    exitPopupLayout.Activate();
                }
                else if (firstFullCard != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(firstFullCard);
                    Logger.Error($"Focusing card id: {firstFullCard?.ID}, name:{firstFullCard?.Name}");
                }
                
                // Consumes every Down press, including when no card was found, so it never reaches
                // other handlers.
                return true;
            }
            return false;
        }

        private void OnCardEvent(object sender, CardEventArgs e)
        {
            switch (e.EventType)
            {
                case CardEventTypes.Add:
                    // Subscribing per card lets the layout learn each card's index when it gains
                    // focus.
                    e.Card.FocusGained += CardFocusGained;
                    break;
                case CardEventTypes.Remove:
                    // Focus is moved only when this tab is selected and the removed card is the
                    // one holding focus. In that case the nearest card to the last recorded index
                    // takes focus; otherwise focus stays where it is.
                    if (IsSelected && FocusManager.Instance.GetCurrentFocusView() == e.Card)
                    {
                        ComponentBase nearestCard = automationTabList.ListView.FindNearestCard(focusedCardIndex);
                        if (nearestCard != null)
                        {
                            FocusManager.Instance.SetCurrentFocusView(nearestCard);
                        }
                    }
                    // Unsubscribes on every removal, matching the subscription made when the card
                    // was added.
                    e.Card.FocusGained -= CardFocusGained;
                    break;
            }
        }

        private void CardFocusGained(object sender, EventArgs e)
        {
            if (sender is ComponentBase card)
            {
                CardIndex cardIndex = automationTabList.ListView.GetCardIndex(card);
                // Invalid indexes are ignored, so a card without a position cannot erase the last
                // good one.
                if (cardIndex.Valid())
                {
                    focusedCardIndex = cardIndex;
                }
            }
        }

        /// <summary>
        /// disposedValue turns repeated calls into no-ops. The null check covers a layout disposed
        /// before StartDelayedInit ever built the list.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (automationTabList != null)
                    {
                        automationTabList.ListView.CardEvent -= OnCardEvent;
                        automationTabList.ListView.CardEvent -= tabToolTip.OnToolTipCardEvent;
                    }
                    // Disposes the view model and list after their handlers are detached.
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }
    }
}
