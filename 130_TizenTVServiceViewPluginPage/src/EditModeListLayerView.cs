/*
 * Runs the edit interactions of an app list layer: a long-press menu mode and a move mode that
 * shifts one tile left or right within its group. Move mode starts from the tile the view model
 * marks as moving (RequestMove or TryStartMoveMode). StartMoveMode sets the editable range between
 * fixed tiles, plays a breathing animation, arms an optional timeout and dims tiles by their
 * distance from the moving one. It ends through FinishMoveMode, which commits, or CancelMoveMode,
 * which puts the tile back; both converge on OnMoveModeFinished. Menu mode opens when Return is
 * held for a second and is cleared by CancelMenuMode. All key handling enters through
 * OnLayerKeyEvent, and the methods share CurrentState.MenuDisplayed, CurrentState.MovingState,
 * baseList.EditModeEnabled and the inherited lastFocusGroupIndex/lastFocusItemIndex pair.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// List layer that adds menu mode and move mode on top of CommonListLayerView; the two modes
    /// are tracked separately (CurrentState.MenuDisplayed versus baseList.EditModeEnabled), and
    /// most entry points close one before acting on the other.
    /// </summary>
    class EditModeListLayerView : CommonListLayerView
    {
        /// <summary>
        /// Layer type key returned by GetLayerType.
        /// </summary>
        public static readonly string TYPE = "applist";

        /// <summary>
        /// Fires 3000 ms after move mode starts and cancels it, but StartMoveFinishTimer only arms
        /// it when RequestMove asked for a timeout; any left/right move in edit mode stops it.
        /// </summary>
        Timer moveFinishTimer = new Timer(3000);
        /// <summary>
        /// Return must stay down for 1000 ms for this to fire and open the menu; a key-up before
        /// that turns the press into a normal click instead.
        /// </summary>
        Timer longPressTimer = new Timer(1000);
        /// <summary>
        /// One-millisecond timer used only when animations are supported, so the Cancel completion
        /// in OnMoveModeFinished runs on the timer tick instead of inside CancelMoveMode.
        /// </summary>
        Timer editmodeTimer = new Timer(1);
        /// <summary>
        /// Created in the constructor and stopped and cleared before every reuse, so only one tile
        /// bobs at a time.
        /// </summary>
        FluxAnimation moveModeLoopingAni = null;

        LauncherMenu menu;

        /// <summary>
        /// Set when a Return key-down starts the long-press timer and cleared by the key-up or the
        /// tick; the tick acts only while it is still true, so a released key never opens the menu.
        /// </summary>
        bool returnKeyPressed = false;
        /// <summary>
        /// Copied from RequestMove's argument; StopMoveFinishTimer clears it once the running
        /// timeout is stopped.
        /// </summary>
        bool useMoveTimeout = false;
        /// <summary>
        /// Turns on list motion for this layer through the base class.
        /// </summary>
        protected override bool ListMotionEnable => true;
        (int, int) editmodeCancelPosition = (-1, -1);

        (int, int) insertedPosition = (-1, -1);

        public EditModeListLayerView(MultiLayerViewModel vm) : base(vm)
        {
            // Label this layer uses in place of the base tag.
            tag = "LayerEdit";

            // Total duration is 2000 ms, which matches the two 1000 ms legs StartMoveMode adds, so
            // the loop repeats the full up-and-down motion.
            moveModeLoopingAni = new FluxAnimation(2000);
            moveModeLoopingAni.Looping = true;
            // StopFinal makes Stop jump the tile to the animation's end values; the second leg
            // ends at the original Y, so a stopped tile lands back in place.
            moveModeLoopingAni.EndAction = Animation.EndActions.StopFinal;
            moveModeLoopingAni.DefaultAlphaFunction = VPGUIConfig.ALPHAFUNCTION_FLUX_BREATH_IN;

            // Timeout path: when no key moved the tile in time, the move is cancelled and the tile
            // goes back to its original index.
            moveFinishTimer.Tick += (source, args) =>
            {
                FSLogger.Debug("Tick in moveFinishTimer");
                CancelMoveMode();
                // Returning false keeps the NUI timer from firing again, so each Start gives a
                // single tick; the same holds for the other two handlers.
                return false;
            };

            // Completes the cancel that CancelMoveMode deferred, using the position it saved just
            // before starting this timer.
            editmodeTimer.Tick += delegate
            {
                FSLogger.Debug("Tick in editmodeTimer");
                OnMoveModeFinished(editmodeCancelPosition.Item1, editmodeCancelPosition.Item2, MoveMode.Cancel);
                return false;
            };

            // Long press on Return: the focused tile's menu opens and focus moves into it; a tile
            // with no menu items gets a normal click instead, so holding Return on it still
            // activates it.
            longPressTimer.Tick += delegate
            {
                FSLogger.Debug("Tick in longPressTimer (Return key)");
                if (returnKeyPressed)
                {
                    returnKeyPressed = false;
                    baseList.GetFocusedItemIndex(out var focusedIndex, out var focusedItemIndex);
                    var tileVM = vm.GetTileViewModel(focusedIndex, focusedItemIndex);

                    if (RequestMenu(tileVM?.Tile))
                    {
                        FocusToMenu();
                    }
                    else
                    {
                        OnItemClick();
                    }
                }
                return false;
            };
        }

        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.Debug("Alloc");
            return new EditModeListLayerView(vm);
        }

        public override void CreateViews(object parent)
        {
            // The base handler is detached, so item activation comes only from this class's Return
            // handling (OnItemClick) and is not also delivered through OnItemClickEvent.
            base.CreateViews(parent);

            baseList.ItemClickEvent -= OnItemClickEvent;
            baseList.KeyEvent += OnLayerKeyEvent;

            // Left and right arrows the list shows beside the moving tile; both use the same frame
            // images.
            var editArrowLeft = new FrameImageBox
            {
                Name = "EidtArrowLeft",
                UnitSize = new UnitSize(4, 4),
                FolderPath = "i_icon_arrow_xs".GetCommonResourcePath(),
            };
            // Starts on the last frame so the arrow is shown in its final state without stepping
            // through the frames.
            editArrowLeft.CurrentFrameIndex = editArrowLeft.LastFrameIndex;

            var editArrowRight = new FrameImageBox
            {
                Name = "EditArrowRight",
                UnitSize = new UnitSize(4, 4),
                FolderPath = "i_icon_arrow_xs".GetCommonResourcePath(),
                Orientation = new Rotation(new Radian(new Degree(180f)), Vector3.ZAxis)
            };
            editArrowRight.CurrentFrameIndex = editArrowRight.LastFrameIndex;

            baseList.SetEditArrow(editArrowLeft, editArrowRight);
        }

        /// <summary>
        /// Unhooks the key handler and disposes the timers and the animation before the base
        /// teardown, so no tick or key event reaches a destroyed view.
        /// </summary>
        public override void OnDestroy()
        {
            if (baseList != null)
            {
                baseList.KeyEvent -= OnLayerKeyEvent;
            }
            EraseUtil.DisposeAndEraseTimer(ref moveFinishTimer);
            EraseUtil.DisposeAndEraseTimer(ref longPressTimer);
            EraseUtil.DisposeAndEraseTimer(ref editmodeTimer);
            EraseUtil.DisposeAndEraseAni(ref moveModeLoopingAni);

            base.OnDestroy();
        }

        /// <summary>
        /// An active move is cancelled before the list resets, so the tile returns to its origin
        /// and the view model leaves moving state before the views are rebuilt.
        /// </summary>
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            if (baseList.EditModeEnabled)
            {
                CancelMoveMode();
            }

            base.ResetViews(needDefaultFocus, defaultFocus);
        }

        /// <summary>
        /// Starts move mode if the view model still holds a moving tile, for example one registered
        /// by RequestMove while the layer was hidden. The moving position becomes the last focus
        /// only when edit mode is off, so an active edit session keeps its focus. Returns false
        /// when there is no moving tile; focusedLayerCount is only compared for the log.
        /// </summary>
        public bool TryStartMoveMode(int focusedLayerCount)
        {
            if (vm.IsExistMovingTile())
            {
                if (!baseList.EditModeEnabled)
                {
                    var pos = vm.GetMovingPosition();
                    if (pos != null)
                    {
                        lastFocusGroupIndex = pos.Group;
                        lastFocusItemIndex = pos.Item;
                    }
                }

                // Focus must land on the moving tile before StartMoveMode reads its loaded view
                // for the animation.
                TrySetFocus(SetFocusType.AutoFocus, -1);

                StartMoveMode();

                return true;
            }
            else
            {
                if (focusedLayerCount != layerCount)
                {
                    FSLogger.Debug($"Removed CancelMenuMode focusedLayerCount : {focusedLayerCount}, layerCount : {layerCount} ");
                }
                
                return false;
            }
        }

        /// <summary>
        /// Returns true only if the tile is non-null, can take focus, and has menu items to show;
        /// only then is menu mode entered.
        /// </summary>
        public override bool RequestMenu(Tile tile)
        {
            FSLogger.Info("RequestMenu tile = " + tile?.ID);

            if (tile != null && this.SetFocus(false, tile))
            {
                if (ShowFocusedItemMenu())
                {
                    StartMenuMode();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Entering menu mode happens once per session: a second call while the menu is shown does
        /// nothing. Long-press motion is turned off, the dim-on event goes out, and
        /// SetMenuModeRange leaves only tiles that have menus focusable.
        /// </summary>
        void StartMenuMode()
        {
            FSLogger.Info($"MenuDisplayed:{CurrentState.MenuDisplayed}");
            if (!CurrentState.MenuDisplayed)
            {
                CurrentState.MenuDisplayed = true;

                baseList.LongPressMotionEnabled = false;

                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DimStateChanged, new ViewEventArgs("Dim", "On"));

                SetMenuModeRange(true);
            }
        }

        /// <summary>
        /// Reverses StartMenuMode and returns whether a menu was actually open, which lets key
        /// handling fall through when it was not. With popFocus the previous focus owner is
        /// restored through a PopFocus event and an exit voice guide plays; focus transitions pass
        /// false because focus is already moving.
        /// </summary>
        public bool CancelMenuMode(bool popFocus)
        {
            FSLogger.Info($"MenuDisplayed:{CurrentState.MenuDisplayed}");
            if (CurrentState.MenuDisplayed)
            {
                // Resets the static edit flags on ResourcePConScreen so the next edit session
                // starts fresh and plays its first voice guide again.
                Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.isStartedEdit = false;
                Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.isFirstVoiceGuideForEdit = true;

                baseList.LongPressMotionEnabled = true;
                SetMenuModeRange(false);
                // Resets every loaded tile to full opacity, undoing the 0.1 that SetMenuModeRange
                // gave tiles with no menu.
                this.SetDimState(false);

                CurrentState.MenuDisplayed = false;

                if (popFocus)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.PopFocus);
                    PlayVoiceGuideForExitEditmode();
                }
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DimStateChanged, new ViewEventArgs("Dim", "Off"));

                HideMenu();

                // Runs after HideMenu, so the tile highlighted for the menu is cleared only once
                // the menu is gone.
                UnSelected();

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Plays only when CurrentState.IsResume is true. The spoken text is built from the last
        /// focused tile, the item count of its group and the title of the tile that now has focus.
        /// </summary>
        private void PlayVoiceGuideForExitEditmode()
        {
            if (CurrentState.IsResume == false)
            {
                return;
            }
            TileViewModel tileVM = vm.GetTileViewModel(lastFocusGroupIndex, lastFocusItemIndex);
            var mode = TtsPlayer.Mode.ResumeOfASEntry;
            var numberOfEntry = bridge.GetItemCount(lastFocusGroupIndex);
            var currentTile = GetFocusedTile();
            Tizen.Tv.App.CoBA.Components.PConScreen.TTSController.PlayTTS(MakeTTS.MakeTtsString(tileVM, mode, numberOfEntry, currentTile?.CurrentElement?.Title));
        }

        /// <summary>
        /// Walks every index of every group but touches only loaded views. Each selected tile is
        /// deselected; every one except the last focused tile also gets OnUnfocused, so the tile
        /// that keeps focus does not lose its focus look.
        /// </summary>
        private void UnSelected()
        {
            for (int i = 0; i < bridge.GetGroupCount(); ++i)
            {
                for (int j = 0; j < bridge.GetItemCount(i); ++j)
                {
                    if ((baseList.GetLoadedItemView(i, j) as TileView) is TileView itemView)
                    {
                        if (itemView.Selected)
                        {
                            itemView.Selected = false;
                            if(!((i == lastFocusGroupIndex)&&(j == lastFocusItemIndex)))
                            {
                                itemView.OnUnfocused(null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hiding closes the menu first and then cancels any move, so the layer is never left in an
        /// edit state while off screen.
        /// </summary>
        public override void OnHide()
        {
            FSLogger.Debug("CancelMenuMode");
            CancelMenuMode(true);
            CancelMoveMode();

            base.OnHide();
        }

        /// <summary>
        /// Set by FocusToMenu and read and cleared by the menu's "click" callback, so a click that
        /// follows an explicit focus request does not call FocusToMenu a second time.
        /// </summary>
        bool isRequestFocusToMenu = false;
        /// <summary>
        /// Returns true whenever menu mode is on, even if no menu object exists, so Return and Down
        /// are consumed in menu mode. Outside menu mode it hides any leftover menu and returns
        /// false, letting the key reach later handlers.
        /// </summary>
        bool FocusToMenu(bool isForClick = false)
        {
            FSLogger.Debug($"CurrentState.MenuDisplaye : {CurrentState.MenuDisplayed}");

            if (CurrentState.MenuDisplayed)
            {
                isRequestFocusToMenu = true;
                if (menu != null)
                {
                    var tileVM = bridge.GetDataItem(lastFocusGroupIndex, lastFocusItemIndex);
                    if (tileVM != null)
                    {
                        if ((baseList.GetLoadedItemView(lastFocusGroupIndex, lastFocusItemIndex) as TileView) is TileView itemView)
                        {
                            FSLogger.Debug($"GetLoadedItemView : {lastFocusGroupIndex} {lastFocusItemIndex}, itemView.Selected : {itemView.Selected}");
                            // Marks the tile as selected so it stays highlighted while focus sits
                            // in its menu.
                            itemView.Selected = true;
                        }

                        menu.TrySetFocus();

                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusGained, 
                            new MenuState(FocusType.Menu, tileVM.Tile));
                        // Only the click path forces a layout pass after the focus change.
                        if (isForClick)
                        {
                            FSLogger.Debug("ViewEvent.FocusGained isForClick true baseList.UpdateLayout!!");
                            baseList.UpdateLayout();
                        }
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
        /// Closes the menu, records whether the move should time out, and registers the tile as
        /// moving. The move starts now only if the layer is shown; otherwise the layout is raised
        /// and TryStartMoveMode can start the move later while the tile is still registered. Always
        /// returns true.
        /// </summary>
        public override bool RequestMove(Tile tile, bool useTimeout)
        {
            FSLogger.Debug("CancelMenuMode");
            FSLogger.Info("RequestMove tile = " + tile?.ID);

            CancelMenuMode(true);

            useMoveTimeout = useTimeout;

            vm.AddMoveTile(tile);
            if (CurrentState.Shown)
            {
                StartMoveMode();
            }
            else
            {
                FSLogger.Debug("App is not shown, don't start move mode now");
                parentLayout.RaiseToTop();
            }

            return true;
        }

        /// <summary>
        /// Commits the move. It returns false when edit mode is off, which lets Return fall through
        /// to ProcessKeyReturn.
        /// </summary>
        internal bool FinishMoveMode()
        {
            FSLogger.Debug("EditModeEnabled = " + baseList.EditModeEnabled);
            if (baseList.EditModeEnabled)
            {
                moveModeLoopingAni.Stop();
                moveModeLoopingAni.Clear();

                // true marks a committed exit; CancelMoveMode passes false.
                baseList.EditModeExit(true);

                var position = vm.GetMovingPosition(false);
                // A null position means the moving tiles were removed during the move. The end and
                // dim-off events are then sent here, and the currently focused index stands in as
                // the finish position.
                if (position == null)
                {
                    FSLogger.Debug("Moving tiles are all removed!");
                    baseList.GetFocusedItemIndex(out int focusedIndex, out int focusedItemIndex);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MoveRequestEnd, MoveMode.Finish);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DimStateChanged, new ViewEventArgs("Dim", "Off"));
                    position = new ListViewModel.Position(focusedIndex, focusedItemIndex);
                }
                OnMoveModeFinished(position.Group, position.Item, MoveMode.Finish);

                // Turns back on what StartMoveMode turned off for the move.
                baseList.RemindEnabled = true;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Puts the moving tile back where the move started. The tile now sits at the focused index
        /// and goes to position.Item from vm.GetMovingPosition(): with focus on item 5 and
        /// position.Item 2, bridge.Move(group, 5, 2) runs and the last focus becomes item 2.
        /// Returns false only when nothing is focused; an out-of-range or null position skips the
        /// move but still returns true.
        /// </summary>
        bool MoveOrigin()
        {
            baseList.GetFocusedItemIndex(out int focusedIndex, out int focusedItemIndex);
            if (focusedIndex < 0 || focusedItemIndex < 0)
            {
                FSLogger.Error("GetFocusedItemIndex - Not found");
                return false;
            }

            var position = vm.GetMovingPosition();
            // The range check uses the focused group's item count, so a stored index beyond that
            // group's end does not move anything.
            if (position != null && position.Item >= 0 && position.Item < bridge.GetItemCount(focusedIndex))
            {
                bridge.Move(position.Group, focusedItemIndex, position.Item);

                lastFocusGroupIndex = focusedIndex;
                lastFocusItemIndex = position.Item;
            }
            return true;
        }

        /// <summary>
        /// Cancels the move and returns true whenever edit mode was on, even if MoveOrigin failed
        /// and no finish step ran. Any open menu is closed first, so this also serves as a general
        /// cancel for the back keys.
        /// </summary>
        public override bool CancelMoveMode()
        {
            FSLogger.Debug("EditModeEnabled = " + baseList.EditModeEnabled);

            if (CurrentState.MenuDisplayed)
            {
                FSLogger.Debug("CurrentState.MenuDisplayed = " + CurrentState.MenuDisplayed.ToString());
                FSLogger.Debug("CancelMenuMode");
                CancelMenuMode(true);
            }

            if (baseList.EditModeEnabled)
            {
                moveModeLoopingAni.Stop();
                moveModeLoopingAni.Clear();

                // false marks the exit as not committed, in contrast to FinishMoveMode.
                baseList.EditModeExit(false);

                if (MoveOrigin())
                {
                    // Read after MoveOrigin, so the saved pair reflects the restored slot that the
                    // deferred finish focuses.
                    baseList.GetFocusedItemIndex(out editmodeCancelPosition.Item1, out editmodeCancelPosition.Item2);

                    // Without animation support the finish runs right away; with it, editmodeTimer
                    // runs it on its tick.
                    if (!FSSystemProperty.IsAnimationSupport)
                    {
                        OnMoveModeFinished(editmodeCancelPosition.Item1, editmodeCancelPosition.Item2, MoveMode.Cancel);
                    }
                    else
                    {
                        editmodeTimer.Start();
                    }                    
                }

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Both finish and cancel end here. vm.FinishMoving returns the tile's final position; if
        /// it returns null, focus falls back to item 0 of the given group. The method then undims,
        /// refocuses, announces the end, stops the timeout, clears insertedPosition and speaks
        /// "completed" or "canceled" followed by the tile title.
        /// </summary>
        void OnMoveModeFinished(int groupIndex, int itemIndex, MoveMode moveMode)
        {
            FSLogger.Debug($"LauncherView.OnMoveModeFinished group={groupIndex} item={itemIndex} mode={moveMode}");

            var position = vm.FinishMoving(groupIndex, itemIndex, moveMode);

            // Resets every loaded tile to full opacity, undoing the distance dimming from the
            // move.
            this.SetDimState(false);

            if (position == null)
            {
                position = new ListViewModel.Position(groupIndex, 0);
            }

            MoveModeSetFocus(position.Group, position.Item);

            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MoveRequestEnd, moveMode);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DimStateChanged, new ViewEventArgs("Dim", "Off"));
            StopMoveFinishTimer();
            insertedPosition = (-1, -1);

            string ment = (moveMode == MoveMode.Finish) ? ResourceTts.Text(ResourceTts.TextType.MoveCompleted) : ResourceTts.Text(ResourceTts.TextType.MoveCanceled);

            var tileVM = vm.GetTileViewModel(position.Group, position.Item);
            ment += " " + tileVM?.Tile?.CurrentElement?.Title;

            TtsPlayer.Play(ment);
        }

        /// <summary>
        /// In edit mode a dim request only darkens the layer background. Otherwise the base dim is
        /// applied only when no menu is shown, and the background returns to its normal chip.
        /// </summary>
        internal override void SetDim(bool isDim)
        {
            if (baseList.EditModeEnabled && isDim)
            {
                layerListBackground.ThemeBackgroundColorChip = "CC_Dim50";
            }
            else
            {
                var isDimIn = isDim && !CurrentState.MenuDisplayed;

                base.SetDim(isDimIn);

                layerListBackground.ThemeBackgroundColorChip = "CC_BG200";
            }
        }

        /// <summary>
        /// Returns early when there is no moving position or edit mode is already on, so repeated
        /// calls cannot restart the animation or the timeout.
        /// </summary>
        void StartMoveMode()
        {
            var position = vm.GetMovingPosition(false);
            if (position == null || baseList.EditModeEnabled)
            {
                FSLogger.Debug("Can't start move mode, moving item is empty");
                return;
            }

            FSLogger.Debug($"StartMoveMode at groupIndex={position.Group} itemIndex={position.Item}");

            // The editable range must be set before EditModeEnabled turns on, so the list confines
            // the tile from its first move.
            SetEditableRange(position.Group, position.Item);

            baseList.EditModeFocusedItemGap = 6;
            baseList.EditModeEnabled = true;
            
            // Turned off for the duration of the move; FinishMoveMode turns it back on.
            baseList.RemindEnabled = false;
            
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MoveRequestEnd, MoveMode.Start);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DimStateChanged, new ViewEventArgs("Dim", "On"));
            
            moveModeLoopingAni.Stop();
            moveModeLoopingAni.Clear();

            if (baseList.GetLoadedItemView(position.Group, position.Item) is TileView tileView)
            {
                // The tile rises 3 units over 0–1000 ms and returns over 1000–2000 ms. If the
                // tile's view is not loaded, no animation plays but move mode still proceeds.
                moveModeLoopingAni.AnimateTo(tileView, "UnitPositionY", tileView.UnitPositionY - 3, 0, 1000, VPGUIConfig.ALPHAFUNCTION_FLUX_BREATH_IN);
                moveModeLoopingAni.AnimateTo(tileView, "UnitPositionY", tileView.UnitPositionY, 1000, 2000, VPGUIConfig.ALPHAFUNCTION_FLUX_BREATH_IN);
                moveModeLoopingAni.Play();
            }

            StartMoveFinishTimer();

            var tileVM = vm.GetTileViewModel(position.Group, position.Item);
            var titleString = tileVM?.Tile?.CurrentElement?.Title;

            string tts;
            // When the moving position matches insertedPosition, the "added to home" message is
            // used and it takes the title twice; otherwise the plain move message is used.
            if (insertedPosition.Item1 == position.Group && insertedPosition.Item2 == position.Item)
            {
                tts = string.Format(ResourceTts.Text(ResourceTts.TextType.EnterMoveModeByAddToHome), titleString, titleString);
            }
            else
            {
                tts = string.Format(ResourceTts.Text(ResourceTts.TextType.EnterMoveModeByMove), titleString);
            }

            TtsPlayer.Play(tts);

            // Dims the rest of the list by distance from the moving tile; other groups get 0.1.
            DimListOnMove(position.Group, position.Item);
        }

        /// <summary>
        /// Focus goes through the tile object rather than indices; a missing view model passes a
        /// null tile to SetFocus.
        /// </summary>
        void MoveModeSetFocus(int group, int item)
        {
            var tileVM = vm.GetTileViewModel(group, item);
            this.SetFocus(false, tileVM?.Tile, true);
        }

        /// <summary>
        /// Limits where the moving tile can go. A leading run of fixed-position tiles moves the
        /// left bound past them, and a trailing run of fixed tiles, not counting multi-tile views,
        /// pulls the right bound in. Each scan stops at the first movable tile. Example: 6 tiles
        /// with 0, 1 and 5 fixed gives start 2 and end 4. An empty group gives start 0 and end -1.
        /// </summary>
        void SetEditableRange(int group, int item)
        {
            int cnt = bridge.GetItemCount(group);

            int leftTileBoundary = 0;
            int rightTileBoundary = cnt - 1;
            int ind = 0;
            for (; ind < cnt; ++ind)
            {
                var dataItem = bridge.GetDataItem(group, ind);
                if (dataItem?.CurrentElement?.FixedPosition == true)
                {
                    leftTileBoundary = ind + 1;
                }
                else
                {
                    break;
                }
            }

            int i = cnt - 1;
            for (; i >= 0; --i)
            {
                var dataItem = bridge.GetDataItem(group, i);
                FSLogger.Debug($"Tile = {dataItem?.Tile?.ID}, FixedPosition  = {dataItem?.CurrentElement?.FixedPosition}");
                if (dataItem?.Type != TileString.MULTI_TILE_VIEW && dataItem?.CurrentElement?.FixedPosition == true)
                {
                    rightTileBoundary = i - 1;
                }
                else
                {
                    break;
                }
            }
            FSLogger.Debug($"count={cnt} ->group = {group}, start={leftTileBoundary}, end={rightTileBoundary}");

            baseList.SetEditableRange(group, leftTileBoundary, rightTileBoundary);
        }

        /// <summary>
        /// Arms the timeout only when the view model reports a move and RequestMove asked for one.
        /// </summary>
        void StartMoveFinishTimer()
        {
            if (CurrentState.MovingState && useMoveTimeout == true)
            {
                FSLogger.Debug("Starting moveFinishTimer");
                moveFinishTimer.Start();
            }
        }

        internal override string GetLayerType()
        {
            return TYPE;
        }

        /// <summary>
        /// useMoveTimeout is cleared only when a running timer is stopped; a call with no running
        /// timer leaves the flag as it is.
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
        /// dim sets loaded tiles to 0.4 opacity and false restores 1; tiles that are not loaded are
        /// skipped.
        /// </summary>
        internal void SetDimState(bool dim)
        {
            float dimValue = dim ? 0.4f : 1f;

            for (int group = 0; group < bridge.GetGroupCount(); group++)
            {
                for (int item = 0; item < bridge.GetItemCount(group); item++)
                {
                    var itemView = baseList.GetLoadedItemView(group, item);
                    if (itemView != null)
                    {
                        itemView.Opacity = dimValue;
                    }
                }
            }
        }

        /// <summary>
        /// Opacity falls with distance from the focused tile in its own group, while every other
        /// group drops to 0.1. With focus on item 3: item 3 is 1, items 2 and 4 are about 0.8, item
        /// 0 is about 0.4, and tiles six or more away get 0.1. The first loop includes the focused
        /// tile itself at distance 0.
        /// </summary>
        public void DimListOnMove(int focusGroupIndex, int focusItemIndex)
        {
            for (int group = 0; group < bridge.GetGroupCount(); group++)
            {
                if (group == focusGroupIndex)
                {
                    for (int item = 0; item <= focusItemIndex; item++)
                    {
                        var itemView = baseList.GetLoadedItemView(group, item);
                        if (itemView != null)
                        {
                            itemView.Opacity = DimItemByDistance(focusItemIndex - item);
                        }
                    }
                    for (int item = focusItemIndex + 1; item < bridge.GetItemCount(group); item++)
                    {
                        var itemView = baseList.GetLoadedItemView(group, item);
                        if (itemView != null)
                        {
                            itemView.Opacity = DimItemByDistance(item - focusItemIndex);
                        }
                    }
                }
                else
                {
                    for (int item = 0; item < bridge.GetItemCount(group); item++)
                    {
                        var itemView = baseList.GetLoadedItemView(group, item);
                        if (itemView != null)
                        {
                            itemView.Opacity = 0.1f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes 1 − 0.2·distance and falls back to 0.1 once that is not positive: 0 gives 1, 2
        /// gives about 0.6, 4 gives about 0.2, and 6 gives 0.1.
        /// </summary>
        static float DimItemByDistance(int distance)
        {
            return ((1f - (distance * 0.2f) <= 0f) ? 0.1f : 1f - (distance * 0.2f));
        }

        /// <summary>
        /// Handles key-down events and returns true when the key is consumed. Down-keys that fall
        /// through, and every key-up, go to CheckKeyUpEvent, which always returns false.
        /// </summary>
        bool OnLayerKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Debug("csm OnLayerKeyEvent");
            if (e.Key == null)
            {
                FSLogger.Debug("csm OnLayerKeyEvent KeyEventArgs is NULL");
                return false;
            }

            Tizen.Tv.App.CoBA.Components.PConScreen.PconTvKPIManager.Instance.SetClickDevice(e.Key);

            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Debug("keyname = " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Right":
                        if (CurrentState.MenuDisplayed || 
                            AppsKeyProcessing("Right", SystemProperty.Instance.UIDirection != UIDirection.RightToLeft))
                        {
                            return true;
                        }
                        break;
                    case "Left":
                        if (CurrentState.MenuDisplayed ||
                            AppsKeyProcessing("Left", SystemProperty.Instance.UIDirection == UIDirection.RightToLeft))
                        {
                            return true;
                        }
                        break;
                    case "Return":
                        // The order matters: a shown menu takes focus first, then an active move
                        // is committed, and only otherwise does Return start the long-press check.
                        if (FocusToMenu() || FinishMoveMode())
                        {
                            return true;
                        }
                        return ProcessKeyReturn();
                    case "XF86Home":
                    case "XF86Back":
                    case "XF86Exit":
                        // Home, Back and Exit close the menu if it is open; only when no menu was
                        // open do they cancel a move. A key with neither mode active is passed on.
                        if (CancelMenuMode(true) || CancelMoveMode())
                        {
                            return true;
                        }
                        break;
                    case "Down":
                        // In menu mode Down moves focus into the menu; during a move it is
                        // swallowed so focus stays on the list.
                        if (FocusToMenu() || CurrentState.MovingState)
                        {
                            return true;
                        }
                        break;
                    case "Up":
                        if (CurrentState.MenuDisplayed || CurrentState.MovingState)
                        {
                            return true;
                        }
                        break;
                    default:
                        // During edit mode every other key is swallowed so nothing disturbs the
                        // move.
                        if (baseList.EditModeEnabled)
                        {
                            return true;
                        }

                        break;
                }
            }

            return CheckKeyUpEvent(e);
        }
        /// <summary>
        /// A Return key-up that arrives while the long-press timer is still running is a short
        /// press: the timer stops and the focused item is clicked. Always returns false, so key-ups
        /// are never consumed.
        /// </summary>
        private bool CheckKeyUpEvent(View.KeyEventArgs e)
        {
            if (e?.Key?.State == Key.StateType.Up)
            {
                // Times the key-up handling for the length of this block.
                using var ct = new CheckTime($"CT:OnKeyEvent:{e.Key.State}/{e.Key.KeyPressedName}");
                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                        if (longPressTimer.IsRunning())
                        {
                            longPressTimer.Stop();
                            returnKeyPressed = false;
                            FSLogger.CheckTime("Press Return");
                            OnItemClick();
                        }
                        break;
                    default:
                        break;
                } 
            }
            return false;
        }

        /// <summary>
        /// A tile inserted during a move gets the same distance-based opacity as its neighbours.
        /// </summary>
        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            base.OnInsertTile(groupIndex, itemIndex, tile);
            UpdateItemOpacity(groupIndex, itemIndex);
        }

        /// <summary>
        /// After an update in menu mode, the focusable state and opacity are reapplied in case the
        /// tile's menu items changed.
        /// </summary>
        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            base.OnUpdateItem(groupIndex, itemIndex, tile);
            if (CurrentState.MenuDisplayed)
            {
                SetMenuModeRange(true);
            }
            UpdateItemOpacity(groupIndex, itemIndex);
        }

        /// <summary>
        /// An external cancel of the move request goes through the normal cancel path, so the tile
        /// is put back.
        /// </summary>
        protected override void OnCancelRequestMove()
        {
            base.OnCancelRequestMove();
            FSLogger.Debug("EditModeView.OnCancelRequestMove");
            CancelMoveMode();
        }

        /// <summary>
        /// When no move is active, the first key-down arms the 1 s long-press timer; further
        /// key-downs while it runs do not restart it. During a move the press clicks at once.
        /// Always returns true so the key is consumed.
        /// </summary>
        bool ProcessKeyReturn()
        { 
            if (!CurrentState.MovingState)
            {
                if (!longPressTimer.IsRunning())
                {
                    returnKeyPressed = true;
                    longPressTimer.Start();
                }
            }
            else
            {
                FSLogger.CheckTime("Press Return");
                OnItemClick();
            }

            return true;
        }

        /// <summary>
        /// Clicks whatever index the list reports as focused.
        /// </summary>
        void OnItemClick()
        {
            baseList.GetFocusedItemIndex(out var focusedIndex, out var focusedItemIndex);
            ItemClick(focusedIndex, focusedItemIndex);
        }

        /// <summary>
        /// Acts only in edit mode: the tile is moved first, then EditModeLauncherNavigation updates
        /// opacity and speech for the new place, and the visibility tracker is notified. Outside
        /// edit mode it returns false so the list does normal focus movement.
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

                listVisibilityTracker?.NotifyDataChanged();
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Moves the focused tile one slot forward unless it is last or the next tile is fixed;
        /// focusing 2 of 5 gives bridge.Move(g, 2, 3) and last focus 3. A negative index, meaning
        /// nothing is focused, does nothing.
        /// </summary>
        void MoveForward(string keyName)
        {
            baseList.GetFocusedItemIndex(out var focusedIndex, out var focusedItemIndex);
            if (focusedItemIndex >= 0 && !IsLastItem(focusedIndex, focusedItemIndex) && !IsNextItemFixed(focusedIndex, focusedItemIndex, keyName))
            {
                bridge.Move(focusedIndex, focusedItemIndex, focusedItemIndex + 1);
                lastFocusGroupIndex = focusedIndex;
                lastFocusItemIndex = focusedItemIndex + 1;
            }
        }

        /// <summary>
        /// Index 0 cannot move back; otherwise the tile swaps one slot backward unless the tile in
        /// that direction is fixed.
        /// </summary>
        void MoveBackward(string keyName)
        {
            baseList.GetFocusedItemIndex(out var focusedIndex, out var focusedItemIndex);
            if (focusedItemIndex > 0 && !IsNextItemFixed(focusedIndex, focusedItemIndex, keyName))
            {
                bridge.Move(focusedIndex, focusedItemIndex, focusedItemIndex - 1);
                lastFocusGroupIndex = focusedIndex;
                lastFocusItemIndex = focusedItemIndex - 1;
            }
        }

        /// <summary>
        /// True only when the neighbour in that direction exists and its current element is marked
        /// fixed-position; a missing neighbour counts as not fixed.
        /// </summary>
        internal bool IsNextItemFixed(int groupIndex, int itemIndex, string direction)
        {
            var nextTile = vm.GetNextTile(groupIndex, itemIndex, out _, out _, direction);
            return nextTile?.CurrentElement?.FixedPosition == true;
        }

        /// <summary>
        /// Compares against the group's item count, so in a 4-item group only index 3 is last.
        /// </summary>
        internal bool IsLastItem(int groupIndex, int itemIndex)
        {
            if (itemIndex + 1 == bridge.GetItemCount(groupIndex))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies move-time dimming to one tile, and only while a move is active, the layer is
        /// shown, and edit or menu mode is on. A tile in another group is dimmed as if five slots
        /// away; otherwise it uses its distance from the moving tile. It returns early when the
        /// position or the view is missing.
        /// </summary>
        void UpdateItemOpacity(int groupIndex, int itemIndex)
        {
            if (CurrentState.MovingState && CurrentState.Shown && (baseList.EditModeEnabled || CurrentState.MenuDisplayed))
            {
                float opacity = 1f;
                var pos = vm.GetMovingPosition(false);
                var itemView = baseList.GetLoadedItemView(groupIndex, itemIndex);
                if (pos == null || itemView == null)
                {
                    return;
                }
                if (pos.Group != groupIndex)
                {
                    opacity = DimItemByDistance(5);
                }
                else
                {
                    int distance = Math.Abs(itemIndex - pos.Item);
                    opacity = DimItemByDistance(distance);
                }

                itemView.Opacity = opacity;
            }
        }

        /// <summary>
        /// Re-dims up to five neighbours on each side of the tile's new index, by distance; the
        /// tile itself and anything farther away are left unchanged. Indices outside the group are
        /// skipped.
        /// </summary>
        public void UpdateItemOpacityOnMove(int groupIndex, int toItemIndex)
        {
            int length = 5;
            for (int i = 1; i <= length; i++)
            {
                if (toItemIndex - i >= 0)
                {
                    var itemView = baseList.GetLoadedItemView(groupIndex, toItemIndex - i);
                    if (itemView != null)
                    {
                        itemView.Opacity = DimItemByDistance(i);
                    }
                }
                if (toItemIndex + i < bridge.GetItemCount(groupIndex))
                {
                    var itemView = baseList.GetLoadedItemView(groupIndex, toItemIndex + i);
                    if (itemView != null)
                    {
                        itemView.Opacity = DimItemByDistance(i);
                    }
                }
            }
        }

        /// <summary>
        /// Spoken feedback and dimming after a move key. It reads the moving position and, if the
        /// neighbour is fixed, announces that no move is possible. Otherwise it asks for the next
        /// index: below 0 announces the head, at or past the count announces the end, and in range
        /// the view model is updated, neighbours are re-dimmed, and the speech gives either "no
        /// further" or the new left and right neighbours.
        /// </summary>
        void EditModeLauncherNavigation(string direction)
        {
            FSLogger.Debug("LauncherNavigation " + direction +
                           " CurrentState.MovingState " + CurrentState.MovingState + " CurrentState.Shown " + CurrentState.Shown);
            if (CurrentState.MovingState && CurrentState.Shown)
            {
                var pos = vm.GetMovingPosition(false);
                if (pos == null)
                {
                    // This return and the fixed-neighbour return skip StopMoveFinishTimer at the
                    // end; every other path reaches it.
                    FSLogger.Error("moving position is null");
                    return;
                }
                var tileVM = vm.GetTileViewModel(pos.Group, pos.Item);
                var titleString = tileVM?.Tile?.CurrentElement?.Title;
                if (IsNextItemFixed(pos.Group, pos.Item, direction))
                {
                    FSLogger.Debug("Next item is fixed, don't move");
                    // The direction string picks between the two "no move" messages; both use the
                    // moving tile's title.
                    string tts = string.Format(ResourceTts.Text(direction == "Left" ? ResourceTts.TextType.MoveStateNoForward : ResourceTts.TextType.MoveStateNoBackward), titleString);
                    TtsPlayer.Play(tts);
                    return;
                }

                int nextIndex = vm.GetNextItemIndex(pos.Item, direction);
                FSLogger.Debug($"nextIndex = {nextIndex}");
                if (nextIndex < 0)
                {
                    string tts = string.Format(ResourceTts.Text(ResourceTts.TextType.MoveStateHead), titleString);
                    TtsPlayer.Play(tts);
                }
                if (nextIndex >= bridge.GetItemCount(pos.Group))
                {
                    string tts = string.Format(ResourceTts.Text(ResourceTts.TextType.MoveStateEnd), titleString);
                    TtsPlayer.Play(tts);
                }
                if (nextIndex >= 0 && nextIndex < bridge.GetItemCount(pos.Group))
                {
                    vm.ItemMoved(pos.Group, pos.Item, nextIndex);
                    UpdateItemOpacityOnMove(pos.Group, nextIndex);


                    var nextTileVM = vm.GetTileViewModel(pos.Group, nextIndex);
                    // Checks one more step ahead: if the slot after the new index is fixed or
                    // outside the group, the tile has reached a boundary and "no further" is
                    // spoken instead of its neighbours.
                    if (IsNextItemFixed(pos.Group, nextIndex, direction) == true ||
                        vm.GetNextItemIndex(nextIndex, direction) >= bridge.GetItemCount(pos.Group) ||
                        vm.GetNextItemIndex(nextIndex, direction) < 0)
                    {
                        string tts = string.Format(ResourceTts.Text(direction == "Left" ? ResourceTts.TextType.MoveStateNoForward : ResourceTts.TextType.MoveStateNoBackward), titleString);
                        TtsPlayer.Play(tts);
                    }
                    else
                    {
                        string leftTitleString = vm.GetNextTile(pos.Group, nextIndex, out _, out _, "Left")?.CurrentElement?.Title;
                        string rightTitleString = vm.GetNextTile(pos.Group, nextIndex, out _, out _, "Right")?.CurrentElement?.Title;
                        string tts = string.Format(ResourceTts.Text(ResourceTts.TextType.MoveState), titleString, leftTitleString, rightTitleString);
                        TtsPlayer.Play(tts);
                    }
                }
            }
            StopMoveFinishTimer();
        }

        /// <summary>
        /// The menu is anchored to a tile view, so it is closed before the layout is redone.
        /// </summary>
        internal override void OnRelayout()
        {
            CancelMenuMode(true);
            base.OnRelayout();
        }

        /// <summary>
        /// Returns false when the list reports no focused group or item; otherwise it shows the
        /// menu for the focused tile.
        /// </summary>
        bool ShowFocusedItemMenu()
        {
            FSLogger.Debug("");
            baseList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            if (groupIndex == -1 || itemIndex == -1)
            {
                FSLogger.Error($"ShowMenu is FAIL. groupIndex = {groupIndex},itemIndex = {itemIndex}");
                return false;
            }

            return ShowMenu(groupIndex, itemIndex);
        }

        /// <summary>
        /// A null tile, a null element, a null list and an empty list all count as having no menu;
        /// menuItems is still set so the caller can use it on success.
        /// </summary>
        bool HasMenu(Tile tile, out List<MenuItemData> menuItems)
        {
            menuItems = tile?.CurrentElement?.MenuData;
            if (menuItems == null || menuItems.Count <= 0)
            {
                FSLogger.Debug("has no menu item!");
                return false;
            }

            FSLogger.Debug($"menuItems count : {menuItems.Count}");

            return true;
        }

        /// <summary>
        /// Builds a new LauncherMenu for the tile each time, disposing the previous one, and
        /// anchors it to the tile's loaded view, which may be null. Returns false without touching
        /// the existing menu when the tile has no menu items. The callback below maps what the menu
        /// reports back to focus and mode changes.
        /// </summary>
        bool ShowMenu(int groupIndex, int itemIndex, bool withAni = true)
        {
            FSLogger.Debug($"Enter {groupIndex}, {itemIndex}");

            var tileVM = bridge.GetDataItem(groupIndex, itemIndex);

            var tile = tileVM?.Tile;

            if (!HasMenu(tile, out var menuItems))
            {
                return false;
            }

            if (menu != null)
            {
                menu.Dispose();
                menu = null;
            }

            TileView itemView = null;
            itemView = baseList.GetLoadedItemView(groupIndex, itemIndex) as TileView;

            menu = new LauncherMenu(menuItems, itemView)
            {
                MenuReturned = returnedType =>
                {
                    switch (returnedType)
                    {
                        // A click reached without an explicit focus request moves focus into the
                        // menu, asking for a relayout; the flag is then reset either way.
                        case "click":
                            FSLogger.Debug($"MenuReturned click!! isRequestFocusToMenu : {isRequestFocusToMenu}");
                            if (CurrentState.MenuDisplayed)
                            {
                                if (isRequestFocusToMenu == false)
                                {
                                    FocusToMenu(true);
                                }

                                isRequestFocusToMenu = false;
                            }
                            break;
                        // When focus leaves the menu, the anchor tile's highlight is removed but
                        // menu mode stays on.
                        case "focusOut":
                            FSLogger.Debug($"MenuReturned focusOut!!");
                            if (CurrentState.MenuDisplayed)
                            {
                                if (itemView?.Selected == true)
                                {
                                    itemView.Selected = false;
                                }
                            }
                            break;
                        // In menu mode, focus moves toward the neighbour only if CheckNextItemMenu
                        // found one with a menu, and the old tile is deselected first; otherwise
                        // focus stays put. Outside menu mode a leftover menu is just hidden.
                        case "Up":
                        case "Right":
                        case "Left":
                            if (CurrentState.MenuDisplayed)
                            {
                                if (CheckNextItemMenu(returnedType))
                                {
                                    if (itemView?.Selected == true)
                                    {
                                        itemView.Selected = false;
                                    }
                                    TrySetFocus(SetFocusType.AutoFocus);
                                }
                            }
                            else
                            {
                                HideMenu();
                            }
                            break;
                        // Any other value the menu reports closes menu mode and restores the
                        // previous focus.
                        default:
                            FSLogger.Debug($"MenuReturned default CancelMenuMode !!");
                            CancelMenuMode(true);
                            break;
                    }
                },
                Destroyed = MenuOnDestroyed
            };

            menu.ShowMenu(withAni);
            return true;
        }

        /// <summary>
        /// Up always returns true and leaves the last focus as it is. For Left or Right it returns
        /// true only when the neighbouring tile has menu items, and it then stores that neighbour
        /// as the last focus before the caller's TrySetFocus; a neighbour without a menu blocks the
        /// move.
        /// </summary>
        bool CheckNextItemMenu(string direction)
        {
            if (direction != "Up")
            {
                int nextGroupIndex = lastFocusGroupIndex;
                int nextItemIndex = lastFocusItemIndex;
                var nextTile = vm.GetNextTile(lastFocusGroupIndex, lastFocusItemIndex, out nextGroupIndex, out nextItemIndex, direction);
                if (nextTile != null)
                {
                    if (HasMenu(nextTile, out _))
                    {
                        lastFocusGroupIndex = nextGroupIndex;
                        lastFocusItemIndex = nextItemIndex;
                        return true;
                    }
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Hides without animation before disposing, and nulls the field so later calls do nothing.
        /// </summary>
        void HideMenu()
        {
            if (menu != null)
            {
                menu.HideMenu(false);
                menu.Dispose();
                menu = null;
            }
        }

        void MenuOnDestroyed()
        {
        }

        /// <summary>
        /// With on, only tiles that have menu items stay focusable, and the rest drop to 0.1
        /// opacity so focus can reach only menu-bearing tiles. With off, focusability comes back
        /// from each element's TileFocusable; opacity is not restored here, which CancelMenuMode
        /// does through SetDimState(false). Tiles that are not loaded, or have no tile, are
        /// skipped.
        /// </summary>
        void SetMenuModeRange(bool on)
        {
            for (int group = 0; group < bridge.GetGroupCount(); group++)
            {
                for (int item = 0; item < bridge.GetItemCount(group); item++)
                {
                    if ((baseList.GetLoadedItemView(group, item) as TileView) is TileView itemView)
                    {
                        var tileVM = bridge.GetDataItem(group, item)?.Tile;
                        if(tileVM == null)
                        {
                            continue;
                        }
                        if (on)
                        {
                            itemView.Focusable = HasMenu(tileVM, out _);
                            itemView.Opacity = itemView.Focusable ? 1f : 0.1f;
                        }
                        else
                        {
                            if (tileVM.CurrentElement != null)
                            {
                                itemView.Focusable = tileVM.CurrentElement.TileFocusable;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In menu mode the menu follows focus: the range is refreshed and a menu for the new tile
        /// is shown without animation, or hidden if that tile has none.
        /// </summary>
        internal override void ListFocusChange(int groupIndex, int itemIndex)
        {
            FSLogger.Debug("");
            if (CurrentState.MenuDisplayed)
            {
                SetMenuModeRange(true);
                if (!ShowMenu(groupIndex, itemIndex, false))
                {
                    HideMenu();
                }
            }
            
            base.ListFocusChange(groupIndex, itemIndex);
        }

        /// <summary>
        /// Focus moving to any type other than the two menu types closes menu mode without popping
        /// focus, and any transition during a move cancels it. The menu gets the transition only
        /// when menu mode is off.
        /// </summary>
        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.Debug($"oldFocus.Type = {oldFocus.Type} newFocus.Type = {newFocus.Type}");
            if (newFocus.Type != FocusType.Menu && newFocus.Type != FocusType.Memu)
            {
                CancelMenuMode(false);
            }
            if (CurrentState.MovingState)
            {
                CancelMoveMode();
            }
            if (!CurrentState.MenuDisplayed)
            {
                menu?.OnFocusTransition(oldFocus, newFocus, animate);
            }
        }
    }
}
