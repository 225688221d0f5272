/*
 * Builds and runs one tab of a TV screen: a linear layout that holds a single LifeTabList, with
 * its data coming from a LifeTabViewModel. The constructor only stores the synchronization
 * contexts. StartDelayedInit must be called before ScrollToTop, DoAutomaticFocus or key handling
 * can work, because it builds the view model and the list on its first call. After that, list
 * events steer focus. Adding or removing a card can move focus when the tab is selected, each
 * focus gain records the card's index, Up on the top card opens an exit popup, and clicking a CCTV
 * card sends an app control request. Dispose unhooks the card event and then disposes everything
 * gathered in the dispose bag.
 */
using System;
using System.Collections.Generic;
using ZenlaLix.Common;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.STComponent.LifeTab;
using MimeVex.STComponent.ViewModels;
using MimeVex.Style;
using MimeVex.STComponent.Popups;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.Card;
using System.ComponentModel;
using MimeVex.STComponent.CustomCard;
using MimeVex.STComponent.ViewModels.Generals;
using ZenlaLix.Enum;
using RendaVan.Common;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STLayout
{
    public class LifeTabLayout : IDisposable, ITabLayout
    {
        TizenSynchronizationContext context;
        readonly TabSynchronizationContext tabContext;
        readonly DisposeBag disposeBag = new DisposeBag();
        Layout layout;
        public Layout Layout => layout;

        LifeTabList lifeTabList;
        LifeTabViewModel lifeTabViewModel;

        public LifeTabList LifeTabList => lifeTabList;

        public bool IsSelected { get; set; }
        public bool IsUiInited { get; set; }

        /// <summary>
        /// Starts invalid and only ever takes valid indexes from CardFocusGained. OnCardEvent uses
        /// it as the anchor for refocusing when the focused card is removed.
        /// </summary>
        private CardIndex focusedCardIndex = CardIndex.INVALID_INDEX;
        public LifeTabLayout(TizenSynchronizationContext context)
        {
            this.context = context;
            tabContext = new TabSynchronizationContext(context, new System.Reactive.Concurrency.NewThreadScheduler());
        }

        /// <summary>
        /// Must run before UIInit, because UIInit reads lifeTabViewModel.LifeListViewModel as the
        /// list's DataContext. Adding the view model to the dispose bag ties its lifetime to this
        /// layout.
        /// </summary>
        private void Bind()
        {
            Logger.Start();

            lifeTabViewModel = new LifeTabViewModel(context)
            {
                ServiceListStyle = AppStyle.LifeTabListLayoutStyle,
                NoItemStyle = AppStyle.NoItemListLayoutStyle,
                TabLayout = this
            };

            disposeBag.Add(lifeTabViewModel);

            Logger.End();
        }

        public void ScrollToTop()
        {
            Logger.Start();
            // Requires StartDelayedInit to have run first, since lifeTabList stays null until
            // UIInit creates it.
            lifeTabList.ListView.ScrollToTop(true);
        }

        /// <summary>
        /// The IsUiInited guard makes Bind and UIInit run once, in that order. StartDispatch runs
        /// on every call, including repeated ones.
        /// </summary>
        public void StartDelayedInit()
        {
            if (!IsUiInited)
            {
                Bind();
                UIInit();
                IsUiInited = true;
            }

            lifeTabViewModel.StartDispatch();
        }

        public void Dispose()
        {
            Logger.Start();

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns true only when a fully visible card exists and has been given focus. A false
        /// result tells the caller that nothing was focused.
        /// </summary>
        public bool DoAutomaticFocus()
        {
            var firstCard = lifeTabList.ListView.GetFirstFullVisibleCard();
            Logger.Info($"first card : {firstCard}, focusable: {((View)firstCard)?.Focusable}");
            if(firstCard != null)
            {
                FocusManager.Instance.SetCurrentFocusView(firstCard);
                return true;
            }
            return false;
        }

        #region Dispose

        bool disposedValue = false; // 중복 호출을 검색하려면

        /// <summary>
        /// Only the first call does any work. The null check covers disposal before
        /// StartDelayedInit ever built the list. CardEvent is unhooked before the bag disposes the
        /// list.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if(lifeTabList != null)
                    {
                        lifeTabList.ListView.CardEvent -= OnCardEvent;
                    }

                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }
        #endregion

        private void UIInit()
        {
            Logger.Start();

            lifeTabList = new LifeTabList(context)
            {
                UnitSize = new UnitSize(Style.Layout.List_Width, Style.Layout.Layout_1_2_Height),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.Fill,
                    HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent
                },
                DataContext = lifeTabViewModel.LifeListViewModel
            };

            // Handlers are attached right after the list is created, and StartDispatch runs only
            // after UIInit, so OnCardEvent sees the cards that dispatch adds.
            lifeTabList.ListView.CardEvent += OnCardEvent;
            lifeTabList.ListView.KeyEvent += OnKeyEvent;
            lifeTabList.ListView.ItemClickEvent += OnItemClickEvent;

            disposeBag.Add(lifeTabList);

            layout = new Layout(LayoutTypes.Linear)
            {
                Name = "LifeTabLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent,
                    HeightResizePolicy = ResizePolicyTypes.Fill,
                    Padding =
                    {
                        Left = 0, Top = 0, Right = 0, Bottom = 0
                    },
                    Align = Aligns.HorizontalCenter,
                },
                
            };
            // Keeps the layout at its parent-relative width instead of letting it widen to the UI
            // area.
            layout.LayoutParam.ExpandWidthToUIArea = false;
            layout.Add(lifeTabList);
            layout.UpdateLayout();
        }

        /// <summary>
        /// On Up key-down, the current focus is taken before scrolling to the top without
        /// animation, and is then compared with the first fully visible card. If they match, focus
        /// was already on the top card, so an exit popup opens and the key is consumed. Otherwise
        /// focus jumps to that first card, but the method still returns false so the event keeps
        /// propagating. Key-up events and other keys always return false.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            var keyState = e.Key.State;

            var keyCommand = e.Key.KeyPressedName.GetKeyCommand();

            if (keyState == Key.StateType.Down && keyCommand == KeyCommand.UpArrow)
            {
                var currentFocusedView = FocusManager.Instance.GetCurrentFocusView();
                lifeTabList.ListView.ScrollToTop(false);
                var firstCard = lifeTabList.ListView.GetFirstFullVisibleCard();
                if(currentFocusedView == firstCard)
                {
                    var popup = new ExitPopup(FocusManager.Instance.GetCurrentFocusView());
                    popup.Activate();

                    return true;
                }else if(firstCard != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(firstCard);
                    Logger.Error($"Focusing - id: {firstCard?.ID}, name: {firstCard?.Name}");
                }
            }
            return false;
        }

        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Start();
            // Only clicks on CCTV cards lead to any action here.
            if(e.ItemView is STHomeCCTVCard)
            {
                STHomeCCTVCardClick(e);
            }
        }

        private void STHomeCCTVCardClick(ListBase.ItemClickEventArgs e)
        {
            string clickType = e.Type;
            Logger.Info($"Click type : {clickType}");

            if(e.ItemView is STHomeCCTVCard card)
            {
                switch (clickType)
                {
                    // A long press is accepted but does nothing.
                    case "LongPressExecute":
                        break;
                    case "Click":
                        Logger.Info("HomeCCTV Card Clicked => try launch homeCCTV App");
                        CommonUtility.SendAppControlRequest(new AppControl()
                        {
                            ApplicationId = "com.quavilor.tv.iot-service-home-cctv_FLUX"
                        });
                        break;
                    default:
                        Logger.Error($"Can't execute type({clickType})");
                        break;
                }
            }
        }

        /// <summary>
        /// On Remove, if this tab is selected and the removed card holds focus, focus moves to the
        /// card nearest the last recorded index, so focus stays inside the list. On Add, a selected
        /// tab with nothing focused gives focus to the new card. The FocusGained handler is
        /// attached on Add and detached on Remove, so each card is subscribed only while it is in
        /// the list.
        /// </summary>
        private void OnCardEvent(object sender, CardEventArgs e)
        {
            if (e.EventType == CardEventTypes.Remove)
            {
                if (IsSelected && FocusManager.Instance.GetCurrentFocusView() == e.Card)
                {
                    var previousFocusCard = lifeTabList.ListView.FindNearestCard(focusedCardIndex);

                    if (previousFocusCard != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(previousFocusCard);
                    }
                }
                e.Card.FocusGained -= CardFocusGained;
            }
            else if (e.EventType == CardEventTypes.Add)
            {
                if (IsSelected && FocusManager.Instance.GetCurrentFocusView() == null)
                {
                    FocusManager.Instance.SetCurrentFocusView(e.Card);
                }
                e.Card.FocusGained += CardFocusGained;
            }
        }

        /// <summary>
        /// Invalid indexes are ignored, so a card that the list cannot index leaves
        /// focusedCardIndex at the last valid position.
        /// </summary>
        private void CardFocusGained(object sender, EventArgs e)
        {
            if (sender is ComponentBase card)
            {
                var cardIndex = lifeTabList.ListView.GetCardIndex(card);
                if (cardIndex.Valid())
                {
                    focusedCardIndex = cardIndex;
                }
            }
        }
    }
}
