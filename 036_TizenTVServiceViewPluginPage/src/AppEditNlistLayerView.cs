/*
 * Implements an edit-mode list layer for app tiles on top of EditModeNListLayerView. Alloc builds
 * it from a view model, and CreateViews adjusts the focused-item gap once the base has set up the
 * list. A long press asks for the tile's menu and moves focus into it when one is granted.
 * ShowMenu replaces any existing LauncherMenu with a new one for the tile at the given group and
 * item, and its MenuReturned handler decides whether an arrow key moves on to the next item's
 * menu, hides the menu, or leaves menu mode.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    class AppEditNListLayerView : EditModeNListLayerView
    {
        public static readonly string TYPE = "applist";

        /// <summary>
        /// The description argument is not used; the layer is built from the view model alone.
        /// </summary>
        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new AppEditNListLayerView(vm);
        }
        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            // Set after base.CreateViews so it applies to the baseList the base setup works with;
            // the gap of 12 affects the focused item while editing.
            this.baseList.EditModeFocusedItemUnitGap = 12;
        }

        public AppEditNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
            this.tag = "applist_" + Serial; // just log
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override bool LongPressAction(int groupIndex, int itemIndex)
        {
            // tvm can be null for an unknown position, in which case RequestMenu receives a null
            // tile; returning false reports the long press as not handled.
            var tvm = vm.GetTileViewModel(groupIndex, itemIndex);
            if (RequestMenu(tvm?.Tile))
            {
                FocusToMenu();
                return true;
            }
            return false;
        }
        protected override FocusType GetMenuFocusType()
        {
            return FocusType.APP_EDITMODE_MENUFOCUSED;
        }

        protected override FocusType GetPageFocusType()
        {
            return FocusType.APP_EDITMODE_ENTERED;
        }

        protected override bool ShowMenu(int groupIndex, int itemIndex, bool isMovableMenu, bool withAni = true)
        {
            FSLogger.InfoC("Enter %d1, %d2", d1: groupIndex, d2: itemIndex);
            // The base call runs first and its result is ignored, so base-side state is updated
            // even when this method then returns false.
            base.ShowMenu(groupIndex, itemIndex, isMovableMenu, withAni);

            Tile focusedTile = bridge.GetDataItem(groupIndex, itemIndex)?.Tile;
            List<MenuItemData> items;
            // When the tile has no menu entries, the method returns before the old menu is
            // touched.
            if (!HasMenu(focusedTile, out items, true))
            {
                return false;
            }

            // The previous menu is disposed so only one LauncherMenu exists at a time.
            if (menu != null)
            {
                menu.Dispose();
                menu = null;
            }

            var itemView = baseList.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            // The tile view may not be loaded at this position; the old menu is already gone by
            // then, so no menu remains shown.
            if (itemView == null) // check NPE
            {
                FSLogger.ErrorC("itemView is null by GetLoadedItemView");
                return false;
            }

            // Menu height is the content height scaled by the focused scale, sized to match the
            // enlarged focused tile.
            menu = new LauncherMenu(items, baseList, StyleData.ContentHeight * StyleData.FocusedScale, true)
            {
                CurrentType = MenuFocusState.Type,
                MenuReturned = type =>
                {
                    switch (type)
                    {
                        case "Up":  // When Up and Left key are pressed in movable menu mode, Focus is on the next Launcher menu.
                        case "Right":   // When Right key is pressed in movable menu mode, Focus is on the next menu item.
                        case "Left":
                            // In movable mode, focus moves on only when CheckNextItemMenu accepts
                            // the direction; the current tile is deselected first so two items are
                            // not shown as selected.
                            if (movableMenuMode)
                            {
                                if (CheckNextItemMenu(type))
                                {
                                    if (itemView?.Selected == true)
                                    {
                                        itemView.Selected = false;
                                    }
                                    TrySetFocus(SetFocusType.AutoFocus, -1);
                                }
                            }
                            else
                                HideMenu();
                            break;
                        // Any other returned type, such as a selection or back, ends menu mode
                        // entirely.
                        default:
                            CancelMenuMode(true, true);
                            break;
                    }
                }
            };
            menu.ShowMenu(withAni);
            return true;
        }
        internal override string GetLayerType()
        {
            return TYPE;
        }
    }
}
