/*
 * A list card that shows one device or scene with a star image and lets the user add it to or
 * remove it from favorites. The list bridge calls OnBindItemData, which stores the item, fills the
 * name and icon, and reads the current favorite state from the shared settings view model to build
 * or refresh the star. Return key presses and Execute events both go through OnClick. OnClick
 * checks the network, then flips the local state, swaps the star image, updates the view model and
 * speaks the new state.
 */
using System;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Utility;
using MimeVex.ExtraService;
using RendaVan.Common;
using ZenlaLix.Common;
using MimeVex.Settings.Utility;
using ZenlaLix.AppCoreData;
using SmartThingsAppResources.TextResources;
using ZenlaLix.Enum;
using RendaVan.SettingsViewModel;

namespace MimeVex.Settings.SettingsComponent.CustomCard
{
    internal class FavoriteCard : SettingsListCard
    {
        private ImageBox starIcon;
        /// <summary>
        /// Local copy of the favorite state. It is read from the view model on each bind and
        /// flipped by ToggleFavorite without reading the view model again.
        /// </summary>
        private bool isFavorite = false;
        private IFavoriteSelectable favorite;
        private readonly SettingsViewModel settingsVM;

        /// <summary>
        /// Empty string until UpdateSwitch has created the star image; setting it before then does
        /// nothing.
        /// </summary>
        private string StarIcon
        {
            get => starIcon?.ResourceUrl ?? string.Empty;

            set
            {
                if (starIcon != null)
                {
                    starIcon.ResourceUrl = value;
                }
            }
        }
        /// <summary>
        /// The star is not created here but once data is bound, so a fresh card has an empty
        /// StarIcon.
        /// </summary>
        public FavoriteCard() : base("C_SettingsListCard_01")
        {
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            settingsVM = SettingsViewModel.GetInstance();

            FocusGained += OnFocusGained;
            Execute += OnExecute;
            KeyEvent += OnKeyEvent;

            UpdateLayout();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Start();
            RaiseToTop();

            // The spoken text is the card name, the checkbox word, then checked or unchecked based
            // on the last known local state.
            StringBuilder sb = new StringBuilder();
            sb.Append(MainText).Append(" ").Append(Resources.COM_TV_SID_CHECKBOX)
              .Append(" ").Append(isFavorite ? Resources.COM_TV_SID_CHECKED : Resources.COM_TV_SID_UNCHECKED);
            TtsService.Instance.Play(sb.ToString());
            Logger.End();
        }

        /// <summary>
        /// Handles only a key-down Return, and only once a star exists; true marks the key as
        /// handled, and every other key returns false.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("KeyPressed Name is " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Return" && !StarIcon.IsNullOrEmpty())
                {
                    OnClick();
                    return true;
                }
            }

            return false;
        }

        private void OnExecute(object sender, Component.ExecuteEventArgs e)
        {
            OnClick();
        }

        private void OnClick()
        {
            // Without a network the toggle is refused with a toast, and the state, icon and view
            // model stay unchanged.
            if (!CommonUtility.IsNetworkAvailable())
            {
                STComponent.Popups.ToastPopup.Instance.Show(Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            ToggleFavorite();
        }

        private void ToggleFavorite()
        {
            // When the item is currently a favorite, the state becomes false, the off star is
            // shown and SwitchOn removes the entry; otherwise SwitchOff adds it. The local state
            // and icon change before the view model call and are not reverted afterwards.
            if (isFavorite)
            {
                isFavorite = false;
                StarIcon = GlobalImageResourceManager.GetImageResourcePath("st_settings_icon_fav_off.svg");
                SwitchOn();
            }
            else
            {
                isFavorite = true;
                StarIcon = GlobalImageResourceManager.GetImageResourcePath("st_settings_icon_fav_on.svg");
                SwitchOff();
            }

            string text = isFavorite ? Resources.COM_TV_SID_CHECKED : Resources.COM_TV_SID_UNCHECKED;
            TtsService.Instance.Play(text);
        }

        #region Add/Remove from favorites
        private void SwitchOn()
        {
            Logger.Start();
            // Looks up the stored favorite by member id to get its favorite id; nothing is removed
            // when no entry is found.
            Favorite favorite = settingsVM.GetFavoriteItem(this.favorite.MemberId);
            if (favorite != null)
            {
                settingsVM.RemoveFavoriteItem(favorite.FavoriteId);
            }
        }

        private void SwitchOff()
        {
            Logger.Start();

            // The favorite type comes from the runtime type of the bound item; an item that is
            // neither Device nor Scene adds nothing.
            if (favorite is Device dev)
            {
                Logger.Info($"Device : {dev}");
                settingsVM.AddFavoriteItem(favorite.MemberId, FavoriteType.Device);
            }
            else if (favorite is Scene scene)
            {
                Logger.Info($"Scene : {scene}");
                settingsVM.AddFavoriteItem(favorite.MemberId, FavoriteType.Scene);
            }
        }
        #endregion

        private void FillFavCard(IFavoriteSelectable item)
        {
            Logger.Start();
            favorite = item;
            UpdateNameAndIcon(item);
            UpdateSwitch();
            Logger.End();
        }

        private void UpdateSwitch()
        {
            Logger.Start();

            // Requires favorite to be set first, as FillFavCard does. The state comes from the
            // view model, not from earlier toggles.
            isFavorite = settingsVM.IsFavorite(favorite.MemberId);

            // The star is created once per card and added to the component area; later binds of a
            // reused card only swap its image.
            if (starIcon == null)
            {
                starIcon = new ImageBox()
                {
                    UnitSize = new UnitSize(5, 5),
                    ResourceUrl = isFavorite ? GlobalImageResourceManager.GetImageResourcePath("st_settings_icon_fav_on.svg") : GlobalImageResourceManager.GetImageResourcePath("st_settings_icon_fav_off.svg"),
                    BorderWidth = 0
                };
                ComponentArea.Add(starIcon);
            }
            else
            {
                StarIcon = isFavorite ? GlobalImageResourceManager.GetImageResourcePath("st_settings_icon_fav_on.svg") : GlobalImageResourceManager.GetImageResourcePath("st_settings_icon_fav_off.svg");
            }
            UpdateLayout();
            Logger.End();
        }

        public void OnBindItemData(object data)
        {

            Logger.Start();
            if (data == null)
            {
                Logger.Error("data is null.");
                return;
            }

            // Data that isn't an IFavoriteSelectable is ignored and leaves the card showing its
            // previous item.
            if (data is IFavoriteSelectable favorite)
            {
                this.favorite = favorite;
                FillFavCard(this.favorite);
                UnitSizeHeight = 13;
                UpdateLayout();
            }
            Logger.End();
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the three handlers attached in the constructor before the base class
            // disposes the card.
            FocusGained -= OnFocusGained;
            Execute -= OnExecute;
            KeyEvent -= OnKeyEvent;
            base.Dispose(disposing);
        }
    }
}
