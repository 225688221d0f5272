/*
 * Lets the user reorder launcher tiles in an NList and open a per-tile menu, driven by remote keys
 * and list click events. Move mode starts in RequestMove or TryStartMoveMode, which register the
 * tile with vm; StartMoveMode then puts baseList into edit mode over the span between fixed tiles.
 * Left and Right then shift the tile through bridge.Move. Return or Execute ends the move through
 * FinishMoveMode, while Back, Home, the timeout, focus leaving the page or a relayout cancel it
 * through CancelMoveMode, which first moves the tile back. Both paths end in OnMoveModeFinished.
 * Menu mode is bracketed by StartMenuMode and CancelMenuMode around the `menu` view, and the
 * Return key uses a one-second timer to tell a click from a long press.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Edenview.ResourceGUI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Key handler, click handler and focus callbacks all consult two flags:
    /// baseList.EditModeEnabled for move mode and movableMenuMode for menu mode.
    /// </summary>
    internal class EditModeNListLayerView : CommonNListLayerView
    {
        /// <summary>
        /// Menu view of the focused tile. Here it is only focused, passed focus transitions, hidden
        /// and disposed; HideMenu disposes it and resets it to null.
        /// </summary>
        protected BaseMenu menu = null;
        protected override bool ListMotionEnable { get { return true; } }

        /// <summary>
        /// One-shot move timeout: 30000 ms in debug mode, 10000 ms otherwise. It is started only
        /// when RequestMove asked for a timeout, and its tick cancels the move.
        /// </summary>
        private Timer moveFinishTimer = new Timer(FSSystemProperty.IsDebugMode ? 30000u : 10000u);
        /// <summary>
        /// Return key-down starts this 1000 ms timer. A key-up that arrives while it still runs
        /// counts as a click; a tick that arrives first counts as a long press.
        /// </summary>
        private Timer longPressTimer = new Timer(1000);
        /// <summary>
        /// Set when the long-press timer starts and cleared when it stops or ticks, so a stale tick
        /// does nothing.
        /// </summary>
        private bool returnKeyPressed = false;

        /// <summary>
        /// Taken from RequestMove. StopMoveFinishTimer clears it, but only when the timer was
        /// actually running.
        /// </summary>
        private bool useMoveTimeout = false;
        /// <summary>
        /// Filled through out parameters by CancelMoveMode with the focused index after the tile is
        /// put back; it stays (-1, -1) until the first cancel.
        /// </summary>
        private (int, int) editmodeCancelPosition = (-1, -1);
        /// <summary>
        /// True between StartMenuMode and CancelMenuMode, and kept equal to
        /// CurrentState.MenuDisplayed.
        /// </summary>
        protected bool movableMenuMode = false;

        /// <summary>
        /// Tile index that ShowMenu last recorded. SetMenuModeRange limits focus within this group,
        /// and ListFocusChange compares new focus against it.
        /// </summary>
        int showMenuGroupIndex = 0;
        int showMenuItemIndex = 0;
        /// <summary>
        /// Set by ListFocusChange when focus moves in menu mode to a tile other than the one the
        /// menu was shown for. OnItemClickEvent reads it and resets it.
        /// </summary>
        bool updateMenu = false;

		/// <summary>
		/// Becomes false once system uptime is found above 120 seconds; after that CheckStopVideo
		/// returns immediately every time.
		/// </summary>
		bool IsNeedStopVideo = true;

        public EditModeNListLayerView(MultiLayerViewModel vm) : base(vm)
        {

            this.tag = "LayerEdit_" + Serial;

             // The handler returns false so the timer does not repeat. Cancelling moves the tile
             // back to where it came from.
             moveFinishTimer.Tick += (object source, Timer.TickEventArgs args) =>
            {
                FSLogger.InfoC("Tick in moveFinishTimer !!!");
                CancelMoveMode();
                return false;
            };

            // Acts only if Return is still considered held and the layer still has focus. A
            // derived class can claim the long press through LongPressAction; otherwise it falls
            // back to a normal click on the focused tile.
            longPressTimer.Tick += (object source, Timer.TickEventArgs args) =>
            {
                FSLogger.InfoC("Tick in longPressTimer (Return key)");
                if (returnKeyPressed)
                {
                    returnKeyPressed = false;
                    if (!Focused)
                        return false;

                    baseList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                    if (!LongPressAction(groupIndex, itemIndex))
                    {
                        OnItemClick(groupIndex, itemIndex);
                    }
                }
                return false;
            };
        }

        /// <summary>
        /// Factory for the layer system; returns a new instance bound to vm.
        /// </summary>
        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.Debug();
            return new EditModeNListLayerView(vm);
        }

        /// <summary>
        /// After the base leaves list edit mode, the move is finished (not cancelled), so the tile
        /// keeps its new place.
        /// </summary>
        public override void ListEditModeExit()
        {
            base.ListEditModeExit();
            FinishMoveMode();
        }

        /// <summary>
        /// The key handler and edit-mode styling are applied after base.CreateViews because
        /// baseList is set up there. The arrows are sized 4 by 4 units and non-edited tiles get an
        /// opacity of 0.1.
        /// </summary>
        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            this.baseList.KeyEvent += OnLayerKeyEvent;
            this.baseList.EditModeOpacity = 0.1f;

            this.baseList.EditModeArrowNext.UnitSizeWidth = 4;
            this.baseList.EditModeArrowNext.UnitSizeHeight = 4;
            this.baseList.EditModeArrowPrev.UnitSizeWidth = 4;
            this.baseList.EditModeArrowPrev.UnitSizeHeight = 4;
        }

        /// <summary>
        /// Unhooks the key handler and disposes both timers before the base tears down the views,
        /// so no tick or key event reaches a destroyed list.
        /// </summary>
        public override void OnDestroy()
        {
            if (null != this.baseList)
            {
                this.baseList.KeyEvent -= OnLayerKeyEvent;
            }
            EraseUtil.DisposeAndEraseTimer(ref moveFinishTimer);
            EraseUtil.DisposeAndEraseTimer(ref longPressTimer);
            base.OnDestroy();
        }

        /// <summary>
        /// An active move is cancelled first, so the tile returns to its original slot before the
        /// views are rebuilt.
        /// </summary>
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            if (this.baseList.EditModeEnabled)
            {
                CancelMoveMode();
            }
            base.ResetViews(needDefaultFocus, defaultFocus);
        }

        /// <summary>
        /// With a pending moving tile, last focus is first put on that tile when the list is not
        /// yet in edit mode, falling back to (0, 0) if vm gives no position, so auto focus lands on
        /// it before move mode starts. Without one, menu mode is closed with dim off and no focus
        /// pop whenever the passed count differs from this layer's layerCount.
        /// </summary>
        public override bool TryStartMoveMode(int focusedLayerCount)
        {
            if (vm.IsExistMovingTile())
            {
                if (false == baseList.EditModeEnabled)
                {
                    var position = vm.GetMovingPosition(true);
                    SetLastFocusIndex(position?.Group ?? 0, position?.Item ?? 0, LastFocusOffset);
                }
                TrySetFocus(SetFocusType.AutoFocus);
                StartMoveMode();
                return true;
            }
            else
            {
                if (focusedLayerCount != layerCount)
                {
                    CancelMenuMode(false, true);
                }
                return false;
            }
        }

        /// <summary>
        /// Returns false if the tile is null, cannot take focus, or shows no menu. ShowMenu in this
        /// class returns false, so menu mode starts only when an override of ShowMenu succeeds.
        /// </summary>
        public override bool RequestMenu(Tile tile)
        {
            FSLogger.InfoC($"RequestMenu tile = {tile?.ID}");
            if (null != tile)
            {
                if (SetFocus(false, tile, false))
                {
                    if (ShowFocusedItemMenu(true))
                    {
                        StartMenuMode();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Hook for long press on a tile; returning false makes the long press act as a normal
        /// click.
        /// </summary>
        protected virtual bool LongPressAction(int groupIndex, int itemIndex)
        {
            return false;
        }

        /// <summary>
        /// Focus type that stands for this layer's menu. FocusToMenu, UpDownKeyProcess and
        /// OnFocusTransition use it.
        /// </summary>
        protected virtual FocusType GetMenuFocusType()
        {
            return FocusType.MENU;
        }

        /// <summary>
        /// Focus type for the page itself. OnFocusTransition keeps both modes alive only while
        /// focus stays on this type or the menu type.
        /// </summary>
        protected virtual FocusType GetPageFocusType()
        {
            return FocusType.PAGE;
        }

        /// <summary>
        /// Does nothing when already in menu mode. Gesture dispatch is switched off and the page
        /// dimmed, and focus is limited to the movable span of the menu's group.
        /// </summary>
        void StartMenuMode()
        {
            FSLogger.InfoC($"MenuDisplayed:{(movableMenuMode ? "T" : "F")}");
            if (false == movableMenuMode)
            {
                movableMenuMode = true;
                CurrentState.MenuDisplayed = true;
                baseList.DispatchGestureEvents = false;

                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUIRED_DIM, new ViewEventArgs("Dim", "On"));

                SetMenuModeRange(true);
                UpdateIndicator();
            }
        }

        /// <summary>
        /// Undoes StartMenuMode and returns true only if menu mode was active, which lets the key
        /// handler consume Back and Home. withDimOff decides both the dim-off event and whether
        /// SetMenuModeRange may leave list edit mode. popFocus restores the previous focus page.
        /// </summary>
        protected bool CancelMenuMode(bool popFocus = true, bool withDimOff = true)
        {
            FSLogger.InfoC($"MenuDisplayed:{(movableMenuMode ? "T" : "F")}");
            if (movableMenuMode)
            {
                SetMenuModeRange(false, withDimOff);
                baseList.DispatchGestureEvents = true;
                movableMenuMode = false;
                CurrentState.MenuDisplayed = false;
                if (popFocus)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUIRED_POP_CURRENT_FOCUS_PAGE, null);
                }
                if (withDimOff)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUIRED_DIM, new ViewEventArgs("Dim", "Off"));
                }
                HideMenu();
                UnSelected();
                UpdateIndicator();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks every group and item but touches only views that are loaded as TileView. It clears
        /// the Selected mark that FocusToMenu set. Tiles other than the last-focused one also get
        /// OnUnfocused so their focus look drops, while the last-focused tile keeps it.
        /// </summary>
        void UnSelected()
        {
            for (int i = 0; i < bridge.GetGroupCount(); ++i)
            {
                for (int j = 0; j < bridge.GetItemCount(i); ++j)
                {
                    if (baseList.GetLoadedItemView(i, j) is TileView touchFocusableViewWrapper)
                    {
                        if (true == touchFocusableViewWrapper.Selected)
                        {
                            touchFocusableViewWrapper.Selected = false;
                            if (i != LastFocusGroupIndex || j != LastFocusItemIndex)
                                touchFocusableViewWrapper.OnUnfocused(null, false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Both modes are closed before hiding; the menu close pops focus and turns the dim off.
        /// </summary>
        public override void OnHide()
        {
            CancelMenuMode(true);
            CancelMoveMode();
            base.OnHide();
        }

        /// <summary>
        /// In menu mode this returns true even when menu is null, so the key stays consumed. When a
        /// tile exists at last focus, its view is marked Selected, the menu takes focus and a menu
        /// focus page is pushed with the tile and GetMenuFocusType. Outside menu mode, any leftover
        /// menu is hidden and false lets the caller handle the key.
        /// </summary>
        protected bool FocusToMenu()
        {
            FSLogger.InfoC($"MenuDisplayed:{(movableMenuMode ? "T" : "F")}");
            if (movableMenuMode)
            {
                if (menu != null)
                {
                    TileViewModel tile = bridge.GetDataItem(LastFocusGroupIndex, LastFocusItemIndex);
                    if (tile != null)
                    {
                        if (baseList.GetLoadedItemView(LastFocusGroupIndex, LastFocusItemIndex) is TileView tileView)
                        {
                            tileView.Selected = true;
                        }
                        menu.TrySetFocus();
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUIRED_PUSH_MENU_FOCUS_PAGE, new MenuState(GetMenuFocusType(), tile.Tile));
                    }
                }
                return true;
            }
            else
            {
                HideMenu();
                return false;
            }
        }

        /// <summary>
        /// Menu mode is closed without dim off, because move mode sends its own dim event. The tile
        /// stays registered in vm even when the app is hidden, so TryStartMoveMode can start the
        /// move later through IsExistMovingTile. Always returns true.
        /// </summary>
        public override bool RequestMove(Tile tile, bool useTimeout)
        {
            FSLogger.InfoC($"RequestMove tile = {tile?.ID}");

            CancelMenuMode(true, false);

            useMoveTimeout = useTimeout;

            vm.AddMoveTile(tile);

            if (CurrentState.Shown)
            {
                StartMoveMode();
            }
            else
            {
                FSLogger.Error("App is not shown, don't start move mode now");
            }
            parentLayout.RaiseToTop();

            return true;
        }

        /// <summary>
        /// Returns false outside edit mode so callers can fall through to other Return handling. If
        /// vm no longer has a moving position, for example because the moving tiles were removed,
        /// the focused index is used as the final position instead.
        /// </summary>
        internal bool FinishMoveMode()
        {
            FSLogger.InfoC($"EditModeEnabled = {(baseList.EditModeEnabled ? "T" : "F")}");
            if (baseList.EditModeEnabled)
            {
                baseList.ExitEditMode();

                var position = vm.GetMovingPosition(false);
                if (null == position)
                {
                    FSLogger.Debug("Moving tiles are all removed!");
                    baseList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.LAUNCHER_MOVE_MODE_CHANGED, MoveMode.MOVE_DONE);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUIRED_DIM, new ViewEventArgs("Dim", "Off"));
                    position = new ListViewModel.Position(groupIndex, itemIndex);
                }
                OnMoveModeFinished(position.Group, position.Item, MoveMode.MOVE_DONE);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false only when nothing is focused; otherwise true, even if no move happens.
        /// Example: focus at item 5 and GetMovingPosition(true) reporting item 2 gives
        /// bridge.Move(group, 5, 2), with focus following to item 2. The move is skipped when the
        /// reported item is outside the focused group's item count.
        /// </summary>
        bool MoveOrigin()
        {
            baseList.GetFocusedItemIndex(out int group, out int item);
            if (group < 0 || item < 0)
            {
                FSLogger.Error("GetFocusedItemIndex - Not found");
                return false;
            }
            var position = vm.GetMovingPosition(true);

            if (null != position && position.Item >= 0 && position.Item < bridge.GetItemCount(group))
            {
                bridge.Move(position.Group, item, position.Item);
                SetLastFocusIndex(group, position.Item, LastFocusOffset);
                baseList.SetFocusTo(LastFocusGroupIndex, LastFocusItemIndex);
            }
            return true;
        }

        /// <summary>
        /// Returns true whenever edit mode was on. If MoveOrigin finds no focused item, edit mode
        /// is still exited, but OnMoveModeFinished is not called.
        /// </summary>
        public override bool CancelMoveMode()
        {
            FSLogger.InfoC($"EditModeEnabled = {(baseList.EditModeEnabled ? "T" : "F")}");
            if (baseList.EditModeEnabled)
            {
                baseList.ExitEditMode();
                if (MoveOrigin())
                {
                    baseList.GetFocusedItemIndex(out editmodeCancelPosition.Item1, out editmodeCancelPosition.Item2);
                    OnMoveModeFinished(editmodeCancelPosition.Item1, editmodeCancelPosition.Item2, MoveMode.MOVE_CANCEL);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// vm.FinishMoving gives the final position; if it returns null, item 0 of the same group
        /// is used. The timeout is stopped and the spoken text is the done or cancel phrase
        /// followed by the tile title, which is empty if no tile is found.
        /// </summary>
        void OnMoveModeFinished(int groupIndex, int itemIndex, MoveMode moveMode)
        {
            FSLogger.InfoC($"LauncherView.OnMoveModeFinished group={groupIndex} item={itemIndex} mode={FSLogger.GetEnumName(moveMode)}");
            var position = vm.FinishMoving(groupIndex, itemIndex, moveMode);
            if (position == null)
            {
                position = new ListViewModel.Position(groupIndex, 0);
            }
            MoveModeSetFocus(position.Group, position.Item);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.LAUNCHER_MOVE_MODE_CHANGED, moveMode);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUIRED_DIM, new ViewEventArgs("Dim", "Off"));
            StopMoveFinishTimer();

            var ttsString = (moveMode == MoveMode.MOVE_DONE)
                            ? ResourceTts.Text(ResourceTts.TextType.MOVE_DONE)
                            : ResourceTts.Text(ResourceTts.TextType.MOVE_CANCEL);

            var tile = vm.GetTileViewModel(position.Group, position.Item);
            ttsString = $"{ttsString} {tile?.Tile?.CurrentElement?.Title}";
            TtsPlayer.Play(ttsString, TtsPlayer.ContentPosition.BACKGROUND);
            UpdateIndicator();
        }

        /// <summary>
        /// During edit mode a dim request only sets the background chip to CC_Dim50 and skips the
        /// base. Otherwise the base dims only outside menu mode, and the background goes back to
        /// CC_BG200.
        /// </summary>
        internal override void SetDim(bool isDim)
        {
            if (baseList.EditModeEnabled & isDim)
            {
                flexHLayout.ThemeBackgroundColorChip = "CC_Dim50";
            }
            else
            {
                bool isChangable = isDim && !movableMenuMode;
                base.SetDim(isChangable);
                flexHLayout.ThemeBackgroundColorChip = "CC_BG200";
            }
        }

        /// <summary>
        /// Focus is moved onto the moving tile first: through last focus and auto focus when the
        /// list lacks focus, otherwise directly. If edit mode is already on, only that focus
        /// refresh happens. If the list cannot move, has no movable span, or edit mode did not turn
        /// on, vm is told the move is done in place and edit mode is left.
        /// </summary>
        void StartMoveMode()
        {
            var position = vm.GetMovingPosition(false);
            if (null == position)
            {
                FSLogger.Debug("Can't start move mode, moving item is empty");
                return;
            }
            FSLogger.InfoC($"StartMoveMode at groupIndex={position.Group} itemIndex={position.Item}");
            if (false == baseList.HasFocus())
            {
                SetLastFocusIndex(position.Group, position.Item, LastFocusOffset);
                TrySetFocus(SetFocusType.AutoFocus);
            }
            else
            {
                baseList.SetFocusTo(position.Group, position.Item);
            }

            if (baseList.EditModeEnabled)
            {
                return;
            }

            if (vm.MoveableList() == false || SetEditableRange(position.Group, position.Item) == false || baseList.EditModeEnabled == false)
            {
                FSLogger.InfoC($"StopMoveMode");
                vm.FinishMoving(position.Group, position.Item, MoveMode.MOVE_DONE);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUIRED_DIM, new ViewEventArgs("Dim", "off"));
                baseList.ExitEditMode();
                return;
            }

            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.LAUNCHER_MOVE_MODE_CHANGED, MoveMode.MOVE_START);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUIRED_DIM, new ViewEventArgs("Dim", "On"));
            StartMoveFinishTimer();

            TileViewModel movingTile = vm.GetTileViewModel(position.Group, position.Item);
            PlayTtsByMoveMode(movingTile);
            UpdateIndicator();
        }

        /// <summary>
        /// tile may be null when the indices are out of range; SetFocus then receives a null tile.
        /// </summary>
        void MoveModeSetFocus(int group, int item)
        {
            TileViewModel tile = vm.GetTileViewModel(group, item);
            SetFocus(false, tile?.Tile, true);
        }

        /// <summary>
        /// Example: five items with items 0 and 4 fixed gives start 1 and end 3, so edit mode
        /// covers items 1 to 3. If only item 2 is movable, start equals end and no edit mode
        /// starts.
        /// </summary>
        bool SetEditableRange(int group, int item)
        {
            GetEditableIndex(group, out int startIndex, out int endIndex);

            FSLogger.InfoC($"group = {group}, start={startIndex}, end={endIndex}");
            if (startIndex == endIndex)
            {
                return false;
            }

            baseList.EnterEditMode(group, startIndex, endIndex);
            return true;
        }

        /// <summary>
        /// Fixed tiles at the front push start past them, and fixed tiles at the back pull end
        /// before them; a MultiTileView stops the back scan even when fixed. Example: fixed flags
        /// [T, T, F, F, F, T] give start 2 and end 4. An empty group gives start 0 and end -1.
        /// </summary>
        void GetEditableIndex(int group, out int startIndex, out int endIndex)
        {
            int count = bridge.GetItemCount(group);
            startIndex = 0;
            endIndex = count - 1;
            for (int i = 0; i < count; i++)
            {
                TileViewModel tile = bridge.GetDataItem(group, i);
                if (tile?.CurrentElement?.FixedPosition == true)
                {
                    startIndex = i + 1;
                }
                else
                {
                    break;
                }
            }

            for (int i = count - 1; i >= 0; i--)
            {
                TileViewModel tile = bridge.GetDataItem(group, i);
                FSLogger.Debug($"Tile = {tile?.Tile?.ID}, FixedPosition  = {tile?.CurrentElement?.FixedPosition ?? false}");
                if (tile?.Type != "MultiTileView" && tile?.CurrentElement?.FixedPosition == true)
                {
                    endIndex = i - 1;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Runs only while vm reports a move in progress and the request asked for a timeout.
        /// </summary>
        void StartMoveFinishTimer()
        {
            if (CurrentState.MovingState && useMoveTimeout == true)
            {
                FSLogger.InfoC("Starting moveFinishTimer");
                moveFinishTimer.Start();
            }

        }

        /// <summary>
        /// Reports the base layer type, so this layer is identified like a plain common NList
        /// layer.
        /// </summary>
        internal override string GetLayerType()
        {
            return CommonNListLayerView.TYPE;
        }

        /// <summary>
        /// Because EditModeLauncherNavigation calls this after every Left or Right in edit mode,
        /// the first move the user makes stops the timeout for the rest of that move.
        /// </summary>
        void StopMoveFinishTimer()
        {
            if (moveFinishTimer.IsRunning())
            {
                FSLogger.Debug("Stop moveFinishTimer");
                moveFinishTimer.Stop();
                useMoveTimeout = false;
            }
        }

        /// <summary>
        /// Returning true consumes the key. Any key-down other than Return first cancels a pending
        /// long press. Keys that are not consumed go to the key-up check.
        /// </summary>
        bool OnLayerKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.InfoC($"keyname = {e.Key.KeyPressedName}");
                var keyName = e.Key.KeyPressedName;
                if (keyName != "Return")
                {
                    StopLongPressTimer();
                }
                switch (keyName)
                {
                    // In menu mode Right is always swallowed. In edit mode it moves the tile, and
                    // the direction counts as forward except under RTL. Example: under RTL, Right
                    // gives isForward false, so MoveBackward runs.
                    case "Right":
                        if (movableMenuMode || AppsKeyProcessing(keyName, (SystemProperty.Instance.UIDirection != UIDirection.RTL)))
                        {
                            return true;
                        }
                        break;
                    case "Left":
                        if (movableMenuMode || AppsKeyProcessing(keyName, (SystemProperty.Instance.UIDirection == UIDirection.RTL)))
                        {
                            return true;
                        }
                        break;
                    // Menu focus or finishing a move takes priority. Otherwise ProcessKeyReturn
                    // either clicks at once or starts the long-press timer and consumes the key.
                    case "Return":
                        if (FocusToMenu() || FinishMoveMode())
                        {
                            return true;
                        }
                        return ProcessKeyReturn();
                    // Unlike Return, this key never waits for a long press; it clicks the focused
                    // tile immediately.
                    case "KP_Enter":
                        if (FocusToMenu() || FinishMoveMode())
                        {
                            return true;
                        }
                        baseList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                        OnItemClick(groupIndex, itemIndex);
                        return true;
                    // Closes menu mode with a focus pop, or cancels a move; if neither was active
                    // the key is left to others.
                    case "XF86Home":
                    case "XF86Back":
                        if (CancelMenuMode(true) || CancelMoveMode())
                        {
                            return true;
                        }
                        break;
                    case "Down":
                    case "Up":
                        if (UpDownKeyProcess(keyName))
                        {
                            return true;
                        }
                        break;
                    // While a tile is being moved, every other key is swallowed so it cannot act
                    // in the middle of the move.
                    default:
                        if (baseList.EditModeEnabled)
                        {
                            return true;
                        }
                        break;
                }
            }
            // Key-up events and key-downs not consumed above end here. CheckKeyUpEvent always
            // returns false, so these are never consumed.
            return CheckKeyUpEvent(e);
        }

        /// <summary>
        /// For POPUP_MENU and MENU_CHANNEL focus types, Down opens the focused tile's non-movable
        /// menu unless menu or move mode is active (then the key is just swallowed), and Up tries
        /// menu focus. For other types Down tries menu focus and Up is consumed only in menu mode.
        /// A move in progress consumes both keys.
        /// </summary>
        private bool UpDownKeyProcess(string key)
        {
            if (GetMenuFocusType() == FocusType.POPUP_MENU || GetMenuFocusType() == FocusType.MENU_CHANNEL)
            {
                if (key == "Down")
                {
                    if (movableMenuMode || CurrentState.MovingState)
                    {
                        return true;
                    }
                    else
                    {
                        return ShowFocusedItemMenu(false);
                    }
                }
                else
                {
                    return FocusToMenu() || CurrentState.MovingState;
                }
            }
            return (((key == "Down") ? FocusToMenu() : movableMenuMode) || CurrentState.MovingState);
        }

        /// <summary>
        /// A Return key-up while the long-press timer still runs is a short press, so the timer is
        /// stopped and the focused tile clicked. If the timer already ticked, the long press has
        /// been handled and nothing happens.
        /// </summary>
        protected bool CheckKeyUpEvent(Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e?.Key?.State == Key.StateType.Up)
            {
                using (new CheckTime($"CT:CheckKeyUpEvent:{ e.Key.State}/{ e.Key.KeyPressedName}"))
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Return":
                            if (longPressTimer.IsRunning())
                            {
                                StopLongPressTimer();
                                FSLogger.CheckTime($"Press Return");
                                baseList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                                OnItemClick(groupIndex, itemIndex);
                            }
                            break;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clearing the flag as well makes any tick already queued return without acting.
        /// </summary>
        void StopLongPressTimer()
        {
            longPressTimer.Stop();
            returnKeyPressed = false;
        }

        /// <summary>
        /// isPrecreation is always passed as true, whatever the caller supplied.
        /// </summary>
        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            base.OnInsertTile(groupIndex, itemIndex, tile, true);
        }

        /// <summary>
        /// A data update can change which tiles are fixed or how many items a group has, so the
        /// focus range is recomputed while menu mode is on.
        /// </summary>
        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            base.OnUpdateItem(groupIndex, itemIndex, tile);

            if (movableMenuMode == true)
            {
                SetMenuModeRange(true);
            }
        }

        /// <summary>
        /// A cancelled move request also ends any move in progress and puts the tile back.
        /// </summary>
        protected override void OnCancelRequestMove()
        {
            base.OnCancelRequestMove();
            FSLogger.Debug($"EditModeView.OnCancelRequestMove");
            CancelMoveMode();
        }

        /// <summary>
        /// Clicks right away during a move, or when B2B support is on and either app download is
        /// off or this is a SystemEditNListLayerView. Otherwise it starts the long-press timer, but
        /// only if it is not already running, so repeated key-downs do not restart it. Always
        /// returns true.
        /// </summary>
        bool ProcessKeyReturn()
        {
            FSLogger.Debug($"IsB2BSupport={(FSSystemProperty.IsB2BSupport ? "T" : "F")}, IsAppDownloadable={(FSSystemProperty.IsAppDownloadable ? "T" : "F")}");
            if (CurrentState.MovingState || (FSSystemProperty.IsB2BSupport && (false == FSSystemProperty.IsAppDownloadable || this is SystemEditNListLayerView)))
            {
                FSLogger.CheckTime($"Press Return");
                baseList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                OnItemClick(groupIndex, itemIndex);
            }
            else
            {
                if (false == longPressTimer.IsRunning())
                {
                    returnKeyPressed = true;
                    longPressTimer.Start();
                }
            }
            return true;
        }

		/// <summary>
		/// Before a click, deactivates the TV source, but only while IsNeedStopVideo is still set
		/// and the tile is a WebAppLauncher; a tile with no loaded TileView is not filtered out.
		/// The first field of /proc/uptime is seconds since boot. Example: "95.3 ..." is at most
		/// 120, so the source is deactivated; anything above 120 clears the flag for good. A parse
		/// failure only logs and returns.
		/// </summary>
		void CheckStopVideo(int group, int item)
		{
			if (IsNeedStopVideo == false)
            {
                FSLogger.Debug($"more 120 seconds");
                return;
            }
            else
            {
                if (baseList.GetLoadedItemView(group, item) is TileView tv)
                {
                    if (tv.TileType != "WebAppLauncher")
                    {
                        FSLogger.InfoC($"no webapp");
                        return;
                    }
                }
            }

            using (var sr = new global::System.IO.StreamReader("/proc/uptime"))
            {
                try
                {
                    string input = sr.ReadToEnd();
                    string[] words = input.Split(' ');

                    var current_uptime = float.Parse(words[0], global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
                    FSLogger.InfoC($"current uptime = {current_uptime}");
                    if (current_uptime > 120)
                    {
                        IsNeedStopVideo = false;
                        FSLogger.InfoC($"more 120 seconds");
                        return;
                    }
                }
                catch (Exception)
                {
                    FSLogger.Error("Read /proc/uptime - fail");
                    return;
                }
            }

            TVServiceController.GetInstance().DeactivateSource();
		}

        /// <summary>
        /// "Click" events are ignored; only "Execute" and "LongPressExecute" act. Both record the
        /// input as CONTENT_3, and only Execute can finish a move.
        /// </summary>
        protected override void OnItemClickEvent(object sender, ItemClickEventArgs e)
        {
            FSLogger.Debug($"[{tag}].{e.Type} Group = {e.GroupIndex}, item = {e.ItemIndex}");

            // If focus moved to a different tile during menu mode, the Execute that follows keeps
            // focus in the list instead of pushing it into the menu. The flag is reset here so it
            // affects one event only.
            bool withFocusMove = !updateMenu;
            updateMenu = false;

            if (e.Type == "Click")
            {

            }
            else if (e.Type == "Execute")
            {
                KeyChecker.GetInstance().LastInputRemoteType = RemoteType.CONTENT_3;

                if (ExecuteMoveableFocusToMenu(withFocusMove) || FinishMoveMode())
                {
                    return;
                }
                else
                {
                    OnItemClick(e.GroupIndex, e.ItemIndex);
                }
            }
            else if (e.Type == "LongPressExecute")
            {
                KeyChecker.GetInstance().LastInputRemoteType = RemoteType.CONTENT_3;

                if (ExecuteMoveableFocusToMenu(withFocusMove))
                {
                    return;
                }
                else
                {
                    if (!LongPressAction(e.GroupIndex, e.ItemIndex))
                    {
                        OnItemClick(e.GroupIndex, e.ItemIndex);
                    }
                }
            }
        }

        /// <summary>
        /// In menu mode this always returns true, so the event is consumed whether or not focus
        /// went to the menu.
        /// </summary>
        bool ExecuteMoveableFocusToMenu(bool focusToMenu)
        {
            if (movableMenuMode)
            {
                if (focusToMenu == true && FocusToMenu())
                {
                    return true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The video check runs before the click so the source is deactivated before the tile acts.
        /// </summary>
        void OnItemClick(int groupIndex, int itemIndex)
        {
            CheckStopVideo(groupIndex, itemIndex);
            ItemClick(groupIndex, itemIndex);
        }

        /// <summary>
        /// Acts only in edit mode: the tile is moved first, then the move is spoken, then the list
        /// is redrawn. Outside edit mode it returns false so the key navigates normally.
        /// </summary>
        bool AppsKeyProcessing(string keyName, bool isForward)
        {
            if (baseList.EditModeEnabled)
            {
                if (isForward)
                {
                    MoveForward(keyName);
                    EditModeLauncherNavigation(keyName);
                }
                else
                {
                    MoveBackward(keyName);
                    EditModeLauncherNavigation(keyName);
                }
                baseList?.NotifyDataChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The key name doubles as the direction for the fixed-neighbour check. Example: item 2 of
        /// 5 with a movable neighbour gives bridge.Move(group, 2, 3), and last focus becomes item
        /// 3.
        /// </summary>
        void MoveForward(string keyName)
        {
            baseList.GetFocusedItemIndex(out int group, out int item);
            if (item >= 0 && !IsLastItem(group, item) && !IsNextItemFixed(group, item, keyName))
            {
                bridge.Move(group, item, item + 1);
                SetLastFocusIndex(group, item + 1, LastFocusOffset);
            }
        }

        /// <summary>
        /// Item 0 cannot move backward; otherwise the tile swaps with its predecessor unless that
        /// neighbour is fixed.
        /// </summary>
        void MoveBackward(string keyName)
        {
            baseList.GetFocusedItemIndex(out int group, out int item);
            if (item > 0 && !IsNextItemFixed(group, item, keyName))
            {
                bridge.Move(group, item, item - 1);
                SetLastFocusIndex(group, item - 1, LastFocusOffset);
            }
        }

        /// <summary>
        /// The neighbour comes from vm.GetNextTile in the given direction. A missing neighbour or
        /// one without a current element counts as not fixed.
        /// </summary>
        internal bool IsNextItemFixed(int groupIndex, int itemIndex, string direction)
        {
            Tile nextTile = vm.GetNextTile(groupIndex, itemIndex, out int nextGroup, out int nextIndex, direction);
            return nextTile?.CurrentElement?.FixedPosition == true;
        }

        /// <summary>
        /// True only when itemIndex is exactly the last index of the group.
        /// </summary>
        internal bool IsLastItem(int groupIndex, int itemIndex)
        {
            if (itemIndex + 1 == bridge.GetItemCount(groupIndex))
            {
                return true;
            }
            return false;
        }

        protected override void CreateLayerView()
        {
            base.CreateLayerView();
        }

        /// <summary>
        /// Speaks where the moving tile ended up. A fixed neighbour or a next index outside the
        /// group gives a boundary phrase. Otherwise vm is told about the move, and if a further
        /// neighbour exists and is not fixed, the tile's title is spoken between the left and right
        /// neighbours' titles. The move timeout is stopped even when no move is in progress.
        /// </summary>
        void EditModeLauncherNavigation(string direction)
        {
            FSLogger.Debug($"LauncherNavigation {direction} CurrentState.MovingState {(CurrentState.MovingState ? "T" : "F")} CurrentState.Shown {(CurrentState.Shown ? "T" : "F")}");

            if (CurrentState.MovingState && CurrentState.Shown)
            {
                ListViewModel.Position movingPosition = vm.GetMovingPosition(false);
                if (movingPosition == null)
                {
                    FSLogger.Error("moving position is null");
                    return;
                }

                TileViewModel tile = vm.GetTileViewModel(movingPosition.Group, movingPosition.Item);
                string tileTitle = GetTtsTitle(tile?.Tile);

                if (IsNextItemFixed(movingPosition.Group, movingPosition.Item, direction))
                {
                    FSLogger.Debug($"Next item is fixed, don't move");

                    string boundaryTtsString = string.Format(ResourceTts.Text(direction == "Left" ? ResourceTts.TextType.MOVE_TILE_BEYOND_LIMIT_LEFT : ResourceTts.TextType.MOVE_TILE_BEYOND_LIMIT_RIGHT), tileTitle);
                    TtsPlayer.Play(boundaryTtsString, TtsPlayer.ContentPosition.BACKGROUND);
                    return;
                }

                int nextIndex = vm.GetNextItemIndex(movingPosition.Item, direction);
                FSLogger.Debug($"nextIndex = {nextIndex}");
                if (nextIndex < 0)
                {
                    string boundaryLeftTtsString = string.Format(ResourceTts.Text(ResourceTts.TextType.MOVE_TILE_BEYOND_LIMIT_LEFT), tileTitle);
                    TtsPlayer.Play(boundaryLeftTtsString, TtsPlayer.ContentPosition.BACKGROUND);
                }
                if (nextIndex >= bridge.GetItemCount(movingPosition.Group))
                {
                    string boundaryRightTtsString = string.Format(ResourceTts.Text(ResourceTts.TextType.MOVE_TILE_BEYOND_LIMIT_RIGHT), tileTitle);
                    TtsPlayer.Play(boundaryRightTtsString, TtsPlayer.ContentPosition.BACKGROUND);
                }
                if (nextIndex >= 0 && nextIndex < bridge.GetItemCount(movingPosition.Group))
                {
                    vm.ItemMoved(movingPosition.Group, movingPosition.Item, nextIndex);

                    TileViewModel tileMoved = vm.GetTileViewModel(movingPosition.Group, nextIndex);
                    if (IsNextItemFixed(movingPosition.Group, nextIndex, direction) == false && vm.GetNextItemIndex(nextIndex, direction) < bridge.GetItemCount(movingPosition.Group) && vm.GetNextItemIndex(nextIndex, direction) >= 0)
                    {

                        Tile bothSideOfMovedTile = vm.GetNextTile(movingPosition.Group, nextIndex, out var groupIndexMoved, out var itemIndexMoved, "Left");
                        string bothsideOfTileTileTitleLeft = GetTtsTitle(bothSideOfMovedTile);

                        bothSideOfMovedTile = vm.GetNextTile(movingPosition.Group, nextIndex, out groupIndexMoved, out itemIndexMoved, "Right");
                        string bothsideOfTileTileTitleRight = GetTtsTitle(bothSideOfMovedTile);

                        string ttsString = string.Format(ResourceTts.Text(ResourceTts.TextType.MOVE_TILE_BETWEEN), tileTitle, bothsideOfTileTileTitleLeft, bothsideOfTileTileTitleRight);
                        TtsPlayer.Play(ttsString, TtsPlayer.ContentPosition.BACKGROUND);
                    }
                    else
                    {
                        string ttsString = string.Format(ResourceTts.Text(direction == "Left" ? ResourceTts.TextType.MOVE_TILE_BEYOND_LIMIT_LEFT : ResourceTts.TextType.MOVE_TILE_BEYOND_LIMIT_RIGHT), tileTitle);
                        TtsPlayer.Play(ttsString, TtsPlayer.ContentPosition.BACKGROUND);
                    }
                }
                baseList?.NotifyDataChanged();
            }
            StopMoveFinishTimer();
        }

        /// <summary>
        /// An index of -1 means nothing is focused, and then no menu is shown.
        /// </summary>
        public override bool ShowFocusedItemMenu(bool isMovableMenu)
        {
            FSLogger.Debug();
            baseList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            if (groupIndex == -1 || itemIndex == -1)
            {
                FSLogger.Error($"ShowMenu is FAIL. groupIndex = {groupIndex},itemIndex = {itemIndex}");
                return false;
            }
            return ShowMenu(groupIndex, itemIndex, isMovableMenu);
        }

        /// <summary>
        /// Tiles whose current element has null or empty MenuData have no menu; menuItems is
        /// returned as that value either way.
        /// </summary>
        protected virtual bool HasMenu(Tile tile, out List<MenuItemData> menuItems, bool isMovableMenu = true)
        {
            menuItems = tile?.CurrentElement?.MenuData;
            if (menuItems == null || menuItems.Count <= 0)
            {
                FSLogger.Error("has no menu item!");
                return false;
            }
            FSLogger.Debug($"menuItems count : {menuItems.Count}");
            return true;
        }

        /// <summary>
        /// Only records which tile the menu belongs to, for SetMenuModeRange and ListFocusChange.
        /// It returns false, so an override has to build and show the menu.
        /// </summary>
        protected virtual bool ShowMenu(int groupIndex, int itemIndex, bool isMovableMenu, bool withAni = true)
        {
            showMenuGroupIndex = groupIndex;
            showMenuItemIndex = itemIndex;
            return false;
        }

        /// <summary>
        /// For Left or Right, last focus moves to the neighbour only if that neighbour exists and
        /// has menu items; false keeps focus where it is. Any other direction returns true
        /// unchanged.
        /// </summary>
        protected bool CheckNextItemMenu(string direction)
        {
            if (direction == "Right" || direction == "Left")
            {
                int group = LastFocusGroupIndex;
                int item = LastFocusItemIndex;
                var nextTile = vm.GetNextTile(LastFocusGroupIndex, LastFocusItemIndex, out group, out item, direction);
                if (nextTile != null && HasMenu(nextTile, out _))
                {
                    SetLastFocusIndex(group, item, LastFocusOffset);
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Safe to call repeatedly: after the first call menu is null and nothing more happens.
        /// </summary>
        protected void HideMenu()
        {
            if (menu != null)
            {
                menu.HideMenu(false);
                menu.Dispose();
                menu = null;
            }
        }

        /// <summary>
        /// Turning on needs a valid group with items. Focus is then limited to the span between
        /// fixed tiles, for example items 1 to 3 when the first of four tiles is fixed. An empty
        /// span (start after end) is only logged and no range is set. Turning off leaves edit mode
        /// only when no move is running and the dim should go off, then clears the focus range.
        /// </summary>
        void SetMenuModeRange(bool on, bool withDimOff = true)
        {
            FSLogger.InfoC($"menuMode[{(on ? "On" : "Off")}] EditMode[{(baseList.EditModeEnabled ? "True" : "False")}]");
            if (on && bridge.GetGroupCount() > showMenuGroupIndex && bridge.GetItemCount(showMenuGroupIndex) > 0)
            {
                GetEditableIndex(showMenuGroupIndex, out int startIndex, out int lastIndex);
                if (startIndex > lastIndex)
                {
                    FSLogger.Error($"StartIndex[{startIndex}] > lastIndex[{lastIndex}]");
                }
                else
                {
                    baseList.PrepareEditMode(showMenuGroupIndex, startIndex, lastIndex);
                    baseList.SetFocusableRange(showMenuGroupIndex, startIndex, lastIndex);
                }
            }
            else
            {
                if (false == baseList.EditModeEnabled && withDimOff)
                {
                    baseList.ExitEditMode();
                }
                baseList.ClearFocusableRange();
            }
        }

        /// <summary>
        /// In menu mode, moving focus re-shows the menu for the new tile without animation and
        /// re-applies the focus range. If ShowMenu fails, the old menu is hidden so it does not
        /// stay attached to the wrong tile.
        /// </summary>
        internal override void ListFocusChange(int groupIndex, int itemIndex)
        {
            FSLogger.Debug();
            updateMenu = false;
            if (movableMenuMode)
            {
                FSLogger.Debug($"ListFocusChange {groupIndex}, {itemIndex}");
                if (showMenuGroupIndex != groupIndex || showMenuItemIndex != itemIndex)
                {
                    updateMenu = true;
                }

                SetMenuModeRange(true);
                if (false == ShowMenu(groupIndex, itemIndex, movableMenuMode, false))
                {
                    HideMenu();
                }
            }
            base.ListFocusChange(groupIndex, itemIndex);
        }

        /// <summary>
        /// Any focus change cancels a pending long press. Focus going anywhere other than this menu
        /// or page closes menu mode without a focus pop; focus leaving the page cancels a move. The
        /// menu receives the transition only outside menu mode.
        /// </summary>
        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate = true)
        {
            FSLogger.Debug($"oldFocus.Type = {FSLogger.GetEnumName(oldFocus.Type)} newFocus.Type = {FSLogger.GetEnumName(newFocus.Type)}");
            StopLongPressTimer();
            if (newFocus.Type != GetMenuFocusType() && newFocus.Type != GetPageFocusType())
            {
                CancelMenuMode(false, true);
            }
            if (newFocus.Type != GetPageFocusType() && CurrentState.MovingState == true)
            {
                CancelMoveMode();
            }
            if (false == movableMenuMode)
            {
                menu?.OnFocusTransition(oldFocus, newFocus, animate);
            }
        }

        /// <summary>
        /// Both modes end before relayout, so neither a moving tile nor a limited focus range
        /// carries across it.
        /// </summary>
        internal override void OnRelayout()
        {
            if (CurrentState.MovingState)
            {
                CancelMoveMode();
            }
            if (movableMenuMode)
            {
                CancelMenuMode(true, true);
            }
            base.OnRelayout();
        }

        /// <summary>
        /// Only a loaded TileViewWrapper at last focus is refreshed; otherwise nothing happens.
        /// </summary>
        void UpdateIndicator()
        {
            if (baseList?.GetLoadedItemView(LastFocusGroupIndex, LastFocusItemIndex) is TileViewWrapper movingTile)
            {
                movingTile.UpdateIndicator();
            }
        }

        /// <summary>
        /// The recommendation text takes the title twice; any other type gets the plain move
        /// phrase.
        /// </summary>
        void PlayTtsByMoveMode(TileViewModel tileViewModel)
        {
            var title = GetTtsTitle(tileViewModel?.Tile);
            var type = tileViewModel?.Type ?? "";
            string ttsString;

            if (GetTtsModeFromType(type) == TtsPlayer.Mode.RECOMMENDATION)
            {
                ttsString = string.Format(ResourceTts.Text(ResourceTts.TextType.MOVE_TILE_RECOMMAND_VIDEO), title, title);
            }
            else
            {
                ttsString = string.Format(ResourceTts.Text(ResourceTts.TextType.MOVE_TILE), title);
            }
            TtsPlayer.Play(ttsString, TtsPlayer.ContentPosition.BACKGROUND);
        }

        /// <summary>
        /// Falls back to the subtitle when the title is null or empty, and to an empty string when
        /// both are missing.
        /// </summary>
        string GetTtsTitle(Tile tile)
        {
            var title = tile?.CurrentElement?.Title;
            var subtitle = tile?.CurrentElement?.Subtitle ?? "";
            return string.IsNullOrEmpty(title) ? subtitle : title;
        }

        /// <summary>
        /// Only the "SourceLauncherMovable" type is spoken in recommendation mode; every other
        /// type, including an empty one, uses navigation mode.
        /// </summary>
        TtsPlayer.Mode GetTtsModeFromType(string type)
        {
            return type == "SourceLauncherMovable" ? TtsPlayer.Mode.RECOMMENDATION : TtsPlayer.Mode.NAVIGATION;
        }
    }
}
