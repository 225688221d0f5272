/*
 * Builds an edit-mode list layer whose tile menu can offer a single move entry, plus the menu item
 * behind that entry and two small data holders. Choosing the entry, or long-pressing a tile while
 * one of this layer's two focus types is active, looks up the tile's view model and passes its
 * tile to RequestMove. The constructor creates one EditMenuItem and a one-element list wrapping
 * it, and OnDestroy clears that list and unsubscribes from the item. ShowMenu shows either that
 * shared move list anchored on the list view or the tile's own menu data anchored on the tile
 * view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.Constants;

// using static Tizen.TV.FLUX.Component.FocusManager; -- none of its names is used; no part holds the class
using Tizen.Tv.App.CoBA.Edenview.ResourceGUI;
// using static Tizen.TV.Service.UIFW.UIConfig.UIConfigurations; -- none of its names is used; no part holds the class

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class SystemEditNListLayerView : EditModeNListLayerView
    {
        public static readonly string TYPE = "systemeditlist";

        /// <summary>
        /// A new FocusState is built on every read: EDIT1 for the page and EDIT3 for the menu.
        /// GetPageFocusType, GetMenuFocusType and both focus checks use only their Type.
        /// </summary>
        protected override FocusState FocusState => new FocusState(FocusType.EDIT1);
        protected override FocusState MenuFocusState => new FocusState(FocusType.EDIT3);

        /// <summary>
        /// The move menu reuses this one-entry list instead of building a list each time.
        /// CreateMoveMenu only refreshes the entry's title.
        /// </summary>
        private List<MenuItemData> editModeMenuItem = null;
        private EditMenuItem menuItem = null;

        public SystemEditNListLayerView(MultiLayerViewModel vm)
            : base(vm)
        {
            // Adding Serial gives each instance its own tag.
            tag = "systemeditlist_" + this.Serial;

            menuItem = new EditMenuItem();
            // OnDestroy removes this handler, so the item no longer calls back into a destroyed
            // view.
            menuItem.NotifyOnSelected += MoveMenuOnSelected;

            editModeMenuItem = new List<MenuItemData>() { new MenuItemData(menuItem) };
        }

        /// <summary>
        /// The new modifier hides the base factory. The description argument is not used.
        /// </summary>
        public static new LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new SystemEditNListLayerView(vm);
        }

        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            // This runs after the base call because baseList must already exist to take the zero
            // gap.
            baseList.EditModeFocusedItemUnitGap = 0;
        }

        public override void OnDestroy()
        {
            // Once the list is cleared, HasMenu finds no move entries and ShowMenu returns false
            // for the move menu.
            editModeMenuItem?.Clear();

            if (menuItem != null)
            {
                menuItem.NotifyOnSelected -= MoveMenuOnSelected;
                menuItem = null;
            }

            base.OnDestroy();
        }

        protected override bool LongPressAction(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC(".");

            // The check passes only when this layer's page or menu focus type is active. Otherwise
            // false is returned and nothing moves. A missing view model sends a null tile to
            // RequestMove.
            if (CurrentState.FocusedViewType() == MenuFocusState.Type || CurrentState.FocusedViewType() == this.FocusState.Type)
            {
                TileViewModel tileViewModel = vm.GetTileViewModel(groupIndex, itemIndex);

                return RequestMove(tileViewModel?.Tile, false);
            }

            return false;
        }

        protected override FocusType GetMenuFocusType()
        {
            return MenuFocusState.Type;
        }

        protected override FocusType GetPageFocusType()
        {
            return this.FocusState.Type;
        }

        internal override string GetLayerType()
        {
            return TYPE;
        }

        /// <summary>
        /// Menu mode is cancelled before the focused indices are read from baseList. The move then
        /// uses the tile under focus, not the tile the menu was opened for.
        /// </summary>
        private void MoveMenuOnSelected()
        {
            FSLogger.InfoC($"FocusedViewType : {FSLogger.GetEnumName(CurrentState.FocusedViewType())}");
            if (CurrentState.FocusedViewType() == MenuFocusState.Type || CurrentState.FocusedViewType() == this.FocusState.Type)
            {
                CancelMenuMode();
                baseList.GetFocusedItemIndex(out int groupIndex, out int ItemIndex);

                TileViewModel tileViewModel = vm.GetTileViewModel(groupIndex, ItemIndex);
                var tile = tileViewModel?.Tile;
                RequestMove(tile, false);
            }
        }

        /// <summary>
        /// This always returns true and hands out the shared list itself. The title is re-read from
        /// the move text each time, but only while the list still holds its entry.
        /// </summary>
        private bool CreateMoveMenu(out List<MenuItemData> menuItems)
        {
            if (editModeMenuItem?.Count > 0)
            {
                editModeMenuItem[0].Title = ResourceTts.Text(ResourceTts.TextType.MOVE);
            }
            menuItems = editModeMenuItem;
            return true;
        }

        /// <summary>
        /// Returns false when the chosen list is null or empty. With isMovableMenu set to false,
        /// that happens when the tile, its current element or its MenuData is missing.
        /// </summary>
        protected override bool HasMenu(Tile tile, out List<MenuItemData> menuItems, bool isMovableMenu = true)
        {
            if (isMovableMenu)
            {
                CreateMoveMenu(out menuItems);
            }
            else
            {
                menuItems = tile?.CurrentElement?.MenuData;
            }

            if (menuItems == null || menuItems.Count <= 0)
            {
                FSLogger.ErrorC("has no menu item!");
                return false;
            }

            FSLogger.DebugC($"menuItems count : {menuItems.Count}");
            return true;
        }

        protected override bool ShowMenu(int groupIndex, int itemIndex, bool isMovableMenu, bool withAni = true)
        {
            FSLogger.InfoC($"Enter {groupIndex}, {itemIndex}");
            // The base result is ignored. This method builds and shows its own menu below.
            base.ShowMenu(groupIndex, itemIndex, isMovableMenu, withAni);

            // The view model comes from the bridge here, while LongPressAction and
            // MoveMenuOnSelected read it from vm.
            TileViewModel tileViewModel = bridge.GetDataItem(groupIndex, itemIndex);

            List<MenuItemData> menuItems = null;
            if (!HasMenu(tileViewModel?.Tile, out menuItems, isMovableMenu))
            {
                return false;
            }

            // Any earlier menu is disposed first, so only one SystemMenu is held at a time.
            if (menu != null)
            {
                menu.Dispose();
                menu = null;
            }

            Singleton<Vdb>.GetInstance().SetCustomKey("hide_toast", true);

            TileView itemView = null;
            itemView = baseList.GetLoadedItemView(groupIndex, itemIndex) as TileView;

            // For example, a content height of 200 with a focused scale of 1.1 gives a menu height
            // of 220.
            float height = StyleData.ContentHeight * StyleData.FocusedScale;

            if (isMovableMenu)
            {
                // The move menu is anchored on baseList but still needs the tile view to be
                // loaded. If it isn't, menu mode is cancelled.
                if (itemView == null)
                {
                    CancelMenuMode();
                    return false;
                }
                menu = new SystemMenu(menuItems, baseList, ViewPluginWrapper.GetMenuWidth(tileViewModel), height, true)
                {
                    CurrentType = MenuFocusState.Type,
                    SelectedTile = tileViewModel?.Tile,
                    MenuReturned = (type) =>
                    {
                        // The matching is case-sensitive: only "down", "Right" and "Left" reach
                        // the neighbour check. Any other value, including "Down", cancels menu
                        // mode.
                        switch (type)
                        {
                            case "down":
                            case "Right":
                            case "Left":
                                // Logic added to check next item menu visible
                                if (movableMenuMode)
                                {
                                    // When CheckNextItemMenu accepts the direction, the current
                                    // tile is deselected and focus is set again.
                                    if (CheckNextItemMenu(type))
                                    {
                                        if (itemView?.Selected == true)
                                        {
                                            itemView.Selected = false;
                                        }
                                        TrySetFocus();
                                    }
                                }
                                else
                                {
                                    HideMenu();
                                }
                                break;

                            default:
                                CancelMenuMode();
                                break;
                        }
                    }
                };
                menu.ShowMenu(withAni);
            }
            else
            {
                if (itemView == null)
                {
                    FSLogger.ErrorC($"itemView is null by GetLoadedItemView");
                    return false;
                }

                // This tile menu is anchored on the tile view itself. A return from it is only
                // reported as MENU_RETURN and does not hide the menu here.
                menu = new SystemMenu(menuItems, itemView, ViewPluginWrapper.GetMenuWidth(tileViewModel), height)
                {
                    CurrentType = MenuFocusState.Type,
                    SelectedTile = tileViewModel?.Tile,
                    MenuReturned = (type) => { ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MENU_RETURN); }
                };

                menu.ShowMenu();
                menu.TrySetFocus();
                // MENU_CREATE is sent only after the menu has been shown and focused, and it
                // carries the menu focus type and the tile.
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MENU_CREATE, new MenuState(MenuFocusState.Type, tileViewModel?.Tile));
            }

            return true;
        }
    }

    public class EditMenuItem : MenuItem
    {
        /// <summary>
        /// The owning layer sets this callback. OnSelected calls it before the base selection
        /// handling runs.
        /// </summary>
        public Action NotifyOnSelected { get; set; }

        public EditMenuItem()
        {
            ID = "editmode";

            TitleType = MenuTitleType.TITLE_TEXT;
            Title = ResourceTts.Text(ResourceTts.TextType.MOVE);
            SelectLoadingTime = -1;
            Enable = true;
            Visible = true;
            VoiceType = VoiceMenuType.SYSTEM_FIXED;
            TitleImage = string.Empty;
        }

        /// <summary>
        /// Update re-reads the move text so the title follows the current resource value.
        /// </summary>
        public override void Update()
        {
            Title = ResourceTts.Text(ResourceTts.TextType.MOVE);
        }

        public override void OnSelected()
        {
            // The callback runs first. The base OnSelected still runs when no callback is set.
            FSLogger.InfoC();
            NotifyOnSelected?.Invoke();
            base.OnSelected();
        }
    }

    /// <summary>
    /// Holds an item index with its X and Y position. The class has no logic of its own.
    /// </summary>
    internal class FocusCheckItem
    {
        public int ItemIndex { get; set; }
        public int ItemPostionX { get; set; }
        public int ItemPostionY { get; set; }

        public FocusCheckItem(int itemIndex, int posX, int posY)
        {
            ItemIndex = itemIndex;
            ItemPostionX = posX;
            ItemPostionY = posY;
        }
    }

    /// <summary>
    /// Holds a row and column index with their spans. The class has no behaviour.
    /// </summary>
    internal class UIJsonDynamicThumbnailExtension
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }
    }
}
