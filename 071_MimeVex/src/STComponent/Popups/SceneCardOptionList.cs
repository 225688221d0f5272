/*
 * Builds the option list for a scene card and carries out the chosen option through
 * SmartThingsViewModel. CreateOptionListItem fills optionListItems from the IsFavorite and
 * IsChangeOrder flags of the SceneCardOptionListItem. The click handler finds the chosen option by
 * comparing its Text with the same resource strings, so it does not depend on item positions.
 * Results are reported with toasts or an ErrorPopup, and the list closes once the selected action
 * has finished.
 */
using System;
using System.Collections.Generic;
using MimeVex.STComponent.ViewModels;
using MimeVex.STComponent.ViewModels.Items;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.Popups
{
    internal class SceneCardOptionList : OptionListPopup
    {
        SceneCardOptionListItem selectedScene;

        public SceneCardOptionList(SceneCardOptionListItem item, View currentFocusedView) : base(currentFocusedView)
        {
            selectedScene = item;
        }

        /// <summary>
        /// Favorites get an optional Change Order entry followed by Remove from favorites; for
        /// example, IsFavorite and IsChangeOrder both true give Change Order at index 0 and Remove
        /// at index 1. Scenes that are not favorites get only Set as favorite.
        /// </summary>
        protected override void CreateOptionListItem()
        {
            optionListItems = new List<OptionListItem>();

            if(IsFavorite())
            {
                if (selectedScene.IsChangeOrder)
                {
                    optionListItems.Add(new OptionListItem()
                    {
                        Text = Resources.COM_TV_SID_CHANGE_ORDER_KR_CAAUG,
                        ResourceUrl = "st_listoption_ic_quick_option_order.svg"
                    });
                }

                optionListItems.Add(new OptionListItem()
                {
                    Text = Resources.DREAM_SAC_OPT_REMOVE_FROM_FAVORITES,
                    ResourceUrl = "st_listoption_ic_quick_option_removefavorite.svg"
                });
            }
            else
            {
                optionListItems.Add(new OptionListItem()
                {
                    Text = Resources.DREAM_SAC_OPT_SET_AS_FAVORITE_ABB,
                    ResourceUrl = "st_listoption_ic_quick_option_setfavorite.svg"
                });
            }
        }

        private bool IsFavorite()
        {
            Logger.Info($"IsFavorite {selectedScene.IsFavorite}");
            return selectedScene.IsFavorite;
        }

        /// <summary>
        /// Hands previousFocusedView to the ErrorPopup and clears it here, so only the error popup
        /// keeps that view.
        /// </summary>
        private void ShowErrorPopup()
        {
            ErrorPopup errorPopup = new ErrorPopup(previousFocusedView, ErrorPopupType.InternalServerError, "-1", string.Empty);
            previousFocusedView = null;
            errorPopup.Activate();
        }

        /// <summary>
        /// Deactivate and the isOptionItemClicked flag are reached only after any awaited favorite
        /// request returns, so the list stays up while the request runs.
        /// </summary>
        protected override async void OnListOptionItemClickEventAsync(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Info($"click index {e.ItemIndex}");

            SmartThingsViewModel stViewModel = SmartThingsViewModel.GetInstance();
            // This local variable hides the field, which is read as this.selectedScene below. A
            // null Scene returns early, before Deactivate, so the list stays open.
            Scene selectedScene = this.selectedScene.Scene;
            if (selectedScene == null)
            {
                Logger.Error("Selected card is not dynamic card or data is null.");
                return;
            }

            if (optionListItems[e.ItemIndex].Text == Resources.DREAM_SAC_OPT_REMOVE_FROM_FAVORITES)
            {
                (bool isSuccess, ErrorCode errorCode) result = await stViewModel.RemoveFavoriteItemByMemberIdAsync(selectedScene.SceneId);
                Logger.Info($"Remove favorite result : {result.isSuccess} | errorCode : {result.errorCode}");

                // Every failure, including AlreadyRequested, shows the error popup;
                // AlreadyRequested is also logged.
                if (result.isSuccess == false)
                {
                    ShowErrorPopup();
                    if (result.errorCode == ErrorCode.AlreadyRequested)
                    {
                        Logger.Error($"already requested for memberId: {selectedScene.SceneId}. do nothing");
                    }
                }
            }
            else if (optionListItems[e.ItemIndex].Text == Resources.DREAM_SAC_OPT_SET_AS_FAVORITE_ABB)
            {
                // Checks the view model first, so a scene that is already a favorite gets a toast
                // and no request is sent. If the add fails, DuplicatedRequest is only logged,
                // while every other error code shows the error popup.
                if (stViewModel.IsFavoriteItem(selectedScene.SceneId))
                {
                    ToastPopup.Instance.Show(Resources.DREAM_SAC_BODY_ALREADY_ADDED_TO_FAVORITES);
                }
                else
                {
                    (bool isSuccess, ErrorCode errorCode) result = await stViewModel.AddFavoriteItemAsync(FavoriteType.Scene, selectedScene.SceneId);
                    Logger.Info($"Add favorite result : {result.isSuccess}, {result.errorCode}");

                    if (result.isSuccess)
                    {
                        ToastPopup.Instance.Show(Resources.DREAM_SAC_BODY_ADDED_TO_FAVORITES);
                    }
                    else if (result.errorCode == ErrorCode.DuplicatedRequest)
                    {
                        Logger.Error($"already requested for memberId: {selectedScene.SceneId}. do nothing");
                    }
                    else
                    {
                        ShowErrorPopup();
                    }
                }
            }
            else if (optionListItems[e.ItemIndex].Text == Resources.COM_TV_SID_CHANGE_ORDER_KR_CAAUG)
            {
                Logger.Info("Click Change Order Mode");
                // Change order needs the item's view model for its MemberId. If that view model or
                // FavoriteTabViewModel is null, nothing changes, but the list still closes.
                IFavoriteViewModel favoriteItemViewModel = this.selectedScene.FavoriteItemViewModel;
                if (favoriteItemViewModel != null)
                {
                    Logger.Info("Set Change Order Mode");
                    this.selectedScene.FavoriteTabViewModel?.SetChangeOrderMode(favoriteItemViewModel.MemberId);
                }
            }
            else if (optionListItems[e.ItemIndex].Text == Resources.COM_IDWS_MOIP_SKYPE_REMOVE_KR_WEB)
            {
                // Opens a confirmation popup typed as an automation, so confirming it publishes
                // the scene id to the automation removal stream. The focus view is handed over the
                // same way as in ShowErrorPopup.
                RemovePopup removePopup = new RemovePopup(new RemovePopup.RemovePopupItem()
                {
                    ItemId = selectedScene.SceneId,
                    ItemName = selectedScene.Name,
                    ViewType = RemovePopup.ItemViewType.AutomationItemView
                }, previousFocusedView);
                previousFocusedView = null;
                removePopup.Activate();
            }
            Deactivate();
            isOptionItemClicked = true;
        }

        /// <summary>
        /// Input for the list: Scene supplies the id and name, the two flags decide which options
        /// appear, and the two view models are used by Change Order.
        /// </summary>
        public class SceneCardOptionListItem
        {
            public Scene Scene { get; set; }
            public bool IsFavorite { get; set; }
            public bool IsChangeOrder { get; set; }
            public FavoriteTabViewModel FavoriteTabViewModel { get; set; }
            public IFavoriteViewModel FavoriteItemViewModel { get; set; }
        }
    }
}
