/*
 * Shows the hotel quick-setting shortcuts as one horizontal list inside a parent view, fed by a
 * QuickSettingBridge that owns the item data, and lets the user remove or reorder items. Pressing
 * Up on a focused item opens a Remove/Move menu. Choosing Remove hands off to the app's Remove
 * operation. Choosing Move puts the list into edit mode, where Left/Right shift the item one slot
 * and Back or a click ends the move. The item index recorded when the menu opens is the one marked
 * for editing later, so the menu must be shown before Move is chosen. The last item acts as the
 * Add entry: clicking it starts the app's Add operation, and the editable range and the Right-key
 * check keep other items from passing it. The app then calls the public update methods, which
 * apply Add, Replace or Remove at the focused position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Model;
using Tizen.Tv.App.FirstScreen.HotelQuickSetting.Text;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Views
{
    internal class QuickSettingAcceleratorView : View
    {
        /// <summary>
        /// Owns the item data shown by the list; every key-driven move and every public update goes
        /// through it, so the list is notified of each change.
        /// </summary>
        private readonly QuickSettingBridge accBridge;
        /// <summary>
        /// Host view: the list and the menu are attached here rather than to this view, and menu
        /// positions are measured relative to it.
        /// </summary>
        private readonly FluxView parentView;

        /// <summary>
        /// The popup currently open for an item, or null; opening a new one disposes any previous
        /// one first, so at most one is held.
        /// </summary>
        private QuickSettingMenu menu;
        /// <summary>
        /// Horizontal list of item views; Dispose detaches it from the parent view and sets it to
        /// null.
        /// </summary>
        public ListH pagelist;
        /// <summary>
        /// Item index whose menu was last opened; the Move choice uses it to mark that item view as
        /// editing, and it is reset to -1 when a move ends on a loaded icon view.
        /// </summary>
        private int iMenuItemIndex;

        #region "Constructor"

        public QuickSettingAcceleratorView(FluxView objParent, List<QuickSettingItemData> objDataList)
        {
            this.parentView = objParent;

            // Create ListH
            this.pagelist = new ListH("P_ListH_01")
            {
                Focusable = true,
                ExpandClippingWidthToUIArea = false,
                UnitSize = new UnitSize(TVWindow.GetWindowUnitSize(Window.Instance).Width, 42),
                ClippingOffset = new Extents(44, 44, 100, 160),
                Padding = new Extents(5, 0, 1, 0)
            };
            this.pagelist.LayoutParam.ExpandWidthToUIArea = true;
            this.pagelist.LayoutParam.HeightResizePolicy = ResizePolicyTypes.HAJustToContent;
            this.pagelist.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            this.pagelist.ClippingEnabled = false;
            this.pagelist.GetElement("ScrollBar")?.Hide();
            if (this.pagelist.GetElement("List") != null)
            {
                this.pagelist.GetElement("List").CellVerticalAlignment = VerticalAlignmentType.Bottom;
            }
            this.pagelist.StateSelectEnabled = true;
            this.pagelist.SubtitleMotionType = "Hide";
            if (!Constants.IsTizenLite)
            {
                this.pagelist.BounceBackEnabled = true;
            }
            this.pagelist.KeyEvent += OnKeyEvent;
            this.pagelist.ItemClickEvent += OnItemClickEvent;

            // The bridge wraps objDataList itself, so later moves, inserts and removals also
            // change the caller's list.
            this.accBridge = new QuickSettingBridge(objDataList);
            this.pagelist.SetBridge(this.accBridge);

            this.pagelist.UpdateLayout();

            // The list becomes a child of the parent view, not of this view, which is why Dispose
            // removes it from there.
            this.parentView.Add(this.pagelist);
        }

        #endregion

        #region "Destructor/Dispose"

        /// <summary>
        /// Undoes the constructor: handlers are detached first so no key or click reaches a list
        /// that is being removed, then the list leaves the parent view and is disposed before the
        /// base view.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            this.pagelist.KeyEvent -= OnKeyEvent;
            this.pagelist.ItemClickEvent -= OnItemClickEvent;

            this.parentView.Remove(this.pagelist);
            this.pagelist.Dispose();
            this.pagelist = null;

            base.Dispose(type);
        }

        #endregion

        #region "Widget Event Handler"

        /// <summary>
        /// Handles only key-down events that come from a ListH, and returns true when the key is
        /// consumed. Unlisted keys, key releases and other sources return false. Return and
        /// XF86Display are always swallowed, and in edit mode Back, Left, Right and Up are
        /// swallowed too.
        /// </summary>
        private bool OnKeyEvent(object source, KeyEventArgs args)
        {
            bool bReturn = false;

            var keyPressed = args.Key.KeyPressedName;

            // While editing in a right-to-left layout the arrows are swapped, so a pressed Left
            // moves the item to the next index and Right to the previous one; the debug log below
            // still prints the original key name.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL && this.pagelist.EditModeEnabled)
            {
                if (keyPressed == "Left")
                {
                    keyPressed = "Right";
                }
                else if (keyPressed == "Right")
                {
                    keyPressed = "Left";
                }
            }

            // only accept "KeyPressed", ignore "KeyReleased"
            if (args.Key.State == Key.StateType.Down)
            {
                Logger.Debug($"LinearView.OnKeyEvent Pressed Key: {args.Key.KeyPressedName}");

                if (source is ListH)
                {
                    switch (keyPressed)
                    {
                        case "XF86Back":
                            if (this.pagelist.EditModeEnabled == true)
                            {
                                // Back ends the move at the focused item; outside edit mode Back
                                // is not consumed.
                                this.pagelist.GetFocusedItemIndex(out int iGroupIndex, out int iItemIndex);
                                this.QuitLinearViewMovingState(iGroupIndex, iItemIndex);
                                bReturn = true;
                            }
                            break;
                        case "Return":
                            bReturn = true;
                            break;
                        case "Left":
                            if (this.pagelist.EditModeEnabled == true)
                            {
                                this.pagelist.GetFocusedItemIndex(out int iGroupIndex, out int iItemIndex);
                                Logger.Debug($"iGroupIndex: {iGroupIndex} iItemIndex: {iItemIndex}");

                                // At index 0 there is nowhere to go, but the key is still
                                // consumed.
                                if (iItemIndex > 0)
                                {
                                    this.accBridge.MoveData(iGroupIndex, iItemIndex, iItemIndex - 1);
                                }
                                bReturn = true;
                            }
                            break;
                        case "Right":
                            if (this.pagelist.EditModeEnabled == true)
                            {
                                this.pagelist.GetFocusedItemIndex(out int iGroupIndex, out int iItemIndex);
                                Logger.Debug($"iGroupIndex: {iGroupIndex} iItemIndex: {iItemIndex}");

                                // The last item is the [Add] plugIn, so the 2nd-last item cannot be moved to last.
                                if (iItemIndex + 2 == this.accBridge.GetItemCount(0))
                                {
                                    // For example, with 5 items (the Add entry at index 4), the
                                    // item at index 3 gives 3 + 2 = 5 and stays where it is.
                                    Logger.Debug($"2nd last item cannot be moved to last.");
                                    bReturn = true;
                                    break;
                                }

                                // Otherwise the item moves one slot right, e.g. index 2 of 5
                                // becomes 3; the group 0 count above equals this group's count
                                // because the bridge only ever holds one group.
                                if (iItemIndex < this.accBridge.GetItemCount(iGroupIndex) - 1)
                                {
                                    this.accBridge.MoveData(iGroupIndex, iItemIndex, iItemIndex + 1);
                                }
                                bReturn = true;
                            }
                            break;
                        case "XF86Display":
                            bReturn = true;
                            break;
                        case "Up":
                            // Up in edit mode is consumed with no action; otherwise it opens the
                            // focused item's menu and is consumed only if the menu actually
                            // opened.
                            if (this.pagelist.EditModeEnabled == true)
                            {
                                bReturn = true;
                                break;
                            }
                            else
                            {
                                bReturn = ShowFocusedItemMenu();
                            }
                            break;
                        default:
                            Logger.Debug($"LinearView.OnKeyEvent, Default workflow"); break;
                    }
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Outside edit mode a click acts only on the last item, which starts the app's Add
        /// operation; during edit mode a click on any item ends the move.
        /// </summary>
        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Debug($"GroupIndex: {e.GroupIndex} ItemIndex: {e.ItemIndex}");

            if (!this.pagelist.EditModeEnabled)
            {
                if (this.pagelist.IsLast(e.GroupIndex, e.ItemIndex))
                {
                    QuickEditorApp.Instance.PerformOperation(Operations.Add);
                }
            }
            else
            {
                // Edit Mode to exit..
                this.QuitLinearViewMovingState(e.GroupIndex, e.ItemIndex);
            }
        }

        #endregion

        #region "Menu Related"
        /// <summary>
        /// Opens the menu for the focused item and, only when that succeeds, records the item's
        /// index for a later Move choice.
        /// </summary>
        private bool ShowFocusedItemMenu()
        {
            Logger.Debug($"QuickSettingAcceleratorView ShowFocusedItemMenu, Enter!");

            this.pagelist.GetFocusedItemIndex(out int iGroupIndex, out int iItemIndex);
            if (this.DisplayMenu(iGroupIndex, iItemIndex))
            {
                this.iMenuItemIndex = iItemIndex;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ends edit mode: the icon view's own edit flag is cleared only when that item's view is
        /// loaded, but the list's edit mode is turned off in either case.
        /// </summary>
        private void QuitLinearViewMovingState(int iGroupIndex, int iItemIndex)
        {
            if (this.pagelist.EditModeEnabled)
            {
                if (this.pagelist.GetLoadedItemView(iGroupIndex, iItemIndex) is QuickSettingIconView iconView)
                {
                    iconView.IsEditModeEnabled = false;
                    this.iMenuItemIndex = -1;
                }

                this.pagelist.EditModeEnabled = false;
            }
        }

        /// <summary>
        /// Returns false without showing anything when the item's data says it has no menu, or when
        /// its view is not loaded as a QuickSettingIconView; null data does not block the menu.
        /// </summary>
        private bool DisplayMenu(int iGroupIndex, int iItemIndex)
        {
            Logger.Debug($"iGroupIndex: {iGroupIndex} iItemIndex: {iItemIndex}");

            var itemData = this.accBridge.GetData(iGroupIndex, iItemIndex);
            if (itemData != null)
            {
                if (itemData.IsMenuPresent == false)
                {
                    return false;
                }
            }

            if (this.pagelist.GetLoadedItemView(iGroupIndex, iItemIndex) is QuickSettingIconView itemView)
            {
                this.pagelist.StateSelectEnabled = true;

                // Create Menu
                if (this.menu != null)
                {
                    this.menu.SelectionChanged -= this.OnMenuItemSelectionChanged;
                    this.menu.Dispose();
                    this.menu = null;
                }

                var menuPosition = CalculateMenuPosition(iGroupIndex, iItemIndex);
                // Entry order matters: index 0 is Remove and index 1 is Move, which
                // OnMenuItemSelectionChanged depends on.
                var menuItemList = new List<MenuItemData>()
                {
                    new MenuItemData() { Title = Resources.UID_REMOVE },
                    new MenuItemData() { Title = Resources.COM_SID_MOVE }
                };
                this.menu = new QuickSettingMenu(menuItemList, this.parentView);
                // Closing the menu returns focus to the list, and the Destroyed callback drops
                // this view's reference through DestroyMenu.
                this.menu.MenuReturned = () =>
                {
                    FocusManager.Instance.SetCurrentFocusView(this.pagelist);
                };
                this.menu.Destroyed = () =>
                {
                    this.DestroyMenu();
                };
                this.menu.SelectionChanged += this.OnMenuItemSelectionChanged;
                this.menu.SetPosition(menuPosition);
                this.menu.ShowMenu();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Anchors the menu at the item's horizontal center and its Y raised by 3 units, in
        /// parent-view coordinates. For example, an item at X 100, Y 50 with width 28 gives (114,
        /// 47), and a width of 27 gives 113.5, which is truncated to 113. The result falls back to
        /// (0, 0) when the item view is not loaded.
        /// </summary>
        private UnitPosition CalculateMenuPosition(int iGroupIndex, int iItemIndex)
        {
            if (this.pagelist.GetLoadedItemView(iGroupIndex, iItemIndex) is QuickSettingIconView itemView)
            {
                if (itemView == null)
                {
                    return new UnitPosition(0, 0);
                }

                var itemPosition = itemView.GetRelativePosition(this.parentView);
                int x = (int)(itemPosition.X + itemView.UnitSizeWidth / 2f);
                int y = itemPosition.Y;
                // Move upper for UX requirement (20160524)
                y -= 3;

                return new UnitPosition(x, y);
            }
            else
            {
                return new UnitPosition(0, 0);
            }
        }

        /// <summary>
        /// Index 0 means Remove; any other index is treated as Move.
        /// </summary>
        private void OnMenuItemSelectionChanged(int iSelectedIndex)
        {
            Logger.Debug($"iSelectedIndex: {iSelectedIndex}");

            if (iSelectedIndex == 0) // Remove
            {
                if (this.pagelist.EditModeEnabled)
                {
                    this.pagelist.EditModeEnabled = false;
                }

                QuickEditorApp.Instance.PerformOperation(Operations.Remove);
            }
            else // Move
            {
                // Move makes group 0 editable from index 0 to count - 2. For example, with 5
                // items, indices 0 to 3 are editable and the last entry at index 4 stays fixed.
                this.pagelist.EditModeEnabled = true;
                this.pagelist.SetEditableRange(0, 0, this.accBridge.GetItemCount(0) - 2); // Set range for [Add] plugIn not to be moved.
                // Uses the index stored when the menu opened, not the current focus, to mark which
                // icon view is being moved.
                if (this.pagelist.GetLoadedItemView(0, this.iMenuItemIndex) is QuickSettingIconView itemView)
                {
                    itemView.IsEditModeEnabled = true;
                }

                FocusManager.Instance.SetCurrentFocusView(this.pagelist);
            }
        }

        /// <summary>
        /// Runs when the menu reports it was destroyed: it detaches the handler and forgets the
        /// menu without disposing it here, then turns off the list's select state.
        /// </summary>
        private void DestroyMenu()
        {
            Logger.Debug($"QuickSettingAcceleratorView DestroyMenu, Enter");

            if (this.menu != null)
            {
                this.menu.SelectionChanged -= this.OnMenuItemSelectionChanged;
                this.menu = null;
                this.pagelist.StateSelectEnabled = false;
            }
        }

        #endregion

        #region "Public Method"

        /// <summary>
        /// Copies group 0's items into a new list, in their current display order and including the
        /// last entry.
        /// </summary>
        public List<QuickSettingItemData> GetLinearViewCurrentData()
        {
            var lstData = new List<QuickSettingItemData>();

            int iDataCount = this.accBridge.GetItemCount(0);
            for (int i = 0; i < iDataCount; ++i)
            {
                lstData.Add(this.accBridge.GetData(0, i));
            }

            return lstData;
        }

        /// <summary>
        /// Copies the incoming items into a new list, so the bridge does not keep the caller's list
        /// object. It then resets the bridge, which redraws the list through NotifyDataReset, and
        /// shows a success toast.
        /// </summary>
        internal void ResetLinearViewBridge(List<QuickSettingItemData> lstData)
        {
            var lstAddData = new List<QuickSettingItemData>();
            foreach (var item in lstData)
            {
                lstAddData.Add(item);
            }

            this.accBridge.ResetData(lstAddData);

            QuickEditorApp.Instance.ShowToastMessage(Resources.TV_SID_HOTEL_RESET_SUCCESSFULLY);
        }

        /// <summary>
        /// Every operation targets whatever item is focused when this is called.
        /// </summary>
        internal void UpdateLinearViewCurrentData(Operations actionType, QuickSettingItemData item = null)
        {
            this.pagelist.GetFocusedItemIndex(out int iGroupIndex, out int iItemIndex);

            Logger.Debug($"Action Type: {actionType} iGroupIndex: {iGroupIndex} iItemIndex: {iItemIndex}");
            // Replace the icon by accessing the Data in bridge...
            switch (actionType)
            {
                // Add inserts before the focused item and then refocuses the same index, which now
                // holds the new item. For example, with focus on index 4, the new item lands at 4
                // and the item that was there shifts to 5.
                case Operations.Add:
                    // UpdateItemList -- Insert the data info
                    this.accBridge.InsertData(iGroupIndex, iItemIndex, item);
                    this.pagelist.SetFocusTo(iGroupIndex, iItemIndex);

                    break;
                // The bridge silently ignores Replace and Remove when the focused index is out of
                // range.
                case Operations.Replace:
                    // UpdateItemList -- Replace the data info
                    this.accBridge.UpdateData(iGroupIndex, iItemIndex, item);
                    break;
                case Operations.Remove:
                    // UpdateItemList -- Remove the data info
                    this.accBridge.RemoveData(iGroupIndex, iItemIndex, 1);
                    break;
            }
        }

        #endregion
    }
}
