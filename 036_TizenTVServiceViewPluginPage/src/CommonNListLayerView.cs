/*
 * Builds and runs a list layer for a TV page. A vertical background holds a hidden title area, a
 * horizontal row with an optional fixed-area column beside the list container, and a description
 * area that appears below the list on focus. Focus passes between the list and the fixed area
 * through the container's key handler, the TrySetFocus override and the fixed area's ReturnKey
 * callback, while skipResetFirstFocusOnGroup suppresses one group-focus reset per handover. A
 * repeating on-show timer is started on swap-in, on a window stop timeout or after a reset, and
 * checks focus and key state on each tick. OnDestroy unhooks handlers and hands disposal of the
 * layouts and timer to FSEventManager.Send in three steps.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;
using static Tizen.TV.FLUX.Component.ScrollView;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
// using Tizen.TV.Service.CoBA.Nui.UI.BPI; -- nothing of it is used; no part declares the namespace
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
	internal class CommonNListLayerView : NListBaseLayerView
	{
		/// <summary>
		/// Layer type name that GetLayerType returns.
		/// </summary>
		public static readonly string TYPE = "list";

		/// <summary>
		/// Used only as the constructor interval; SetOnShowTimerInterval reads
		/// VPGUIConfig.ONSHOW_INTERVAL directly on every tick and start.
		/// </summary>
		private static readonly uint onShowInterval = VPGUIConfig.ONSHOW_INTERVAL;

		/// <summary>
		/// May be null, in which case the description area is never filled or shown.
		/// </summary>
		protected Description listDescription;

		protected Layout layerListBackground = null;

		protected Layout fixedAreaBGLayout = null;

		protected Layout flexHLayout = null;

		protected Layout titleLayout = null;
        protected Layout descriptionLayout = null;

        /// <summary>
        /// True from the moment ShowDescription attaches the description until HideDescription
        /// detaches it; most show and hide decisions test it.
        /// </summary>
        bool informationVisible = false;
		/// <summary>
		/// Set when a description request arrives during a long key press, so LongPressEnd can show
		/// it afterwards.
		/// </summary>
		bool skipDescriptionByLongpressKey = false;
		/// <summary>
		/// True only while OnRelayout runs, so focus-loss handling keeps the description and parent
		/// relayouts skip animation.
		/// </summary>
		bool changingAngle = false;

		private FSFixedArea fixedArea = null;
		/// <summary>
		/// Set just before focus is handed to or back from the fixed area; ResetFirstFocusOnGroup
		/// consumes and clears it.
		/// </summary>
		private bool skipResetFirstFocusOnGroup = false;

		private Timer onShowTimer = new Timer(onShowInterval);

		public CommonNListLayerView(MultiLayerViewModel vm, Description description = null) : base(vm)
		{
			listDescription = description;
			// With a NUI Timer, returning true keeps ticking and returning false stops it. The
			// only false path is vm.LayerShown() returning true; every other outcome, including an
			// exception, schedules another tick.
			onShowTimer.Tick += (object source, Timer.TickEventArgs args) =>
			{
				FSLogger.DebugC($"{tag}.onShowTimer");
				try
				{
					bool result = true;
					// The body runs once per tick, and the next tick repeats the check. The
					// interval is refreshed on each pass, so it follows the current focus state.
					do
					{
						SetOnShowTimerInterval();
						if (CurrentState.WindowFocused)
						{
							// A key event still in flight means the layer waits another tick
							// before asking the model.
							result = KeyChecker.GetInstance().CheckNotArrivedKeyEvent();
							if (result)
								return true;

							// A Temp layer while Sub is focused, or a Sub layer while Temp is
							// focused, also waits.
							if (this.FocusState.Type == FocusType.Temp && CurrentState.IsFocused(FocusType.Sub))
								return true;

							if (this.FocusState.Type == FocusType.Sub && CurrentState.IsFocused(FocusType.Temp))
								return true;
						}

						if (vm.LayerShown())
						{
							return false;
						}

						// Both outcomes of this check return true; it only logs that focus belongs
						// to another type.
						if (!CurrentState.IsFocused(this.FocusState.Type))
						{
							FSLogger.DebugC($"CurrentState.IsFocused != {this.FocusState.Type}");
							return true;
						}
					} while (false);

					return true;

				}
				catch (Exception e)
				{
					FSLogger.Exception(new Exception($"{e}"));
					return true;
				}

			};

		}

		public static LayerView Alloc(MultiLayerViewModel vm, Description description)
		{
			FSLogger.DebugC();
			return new CommonNListLayerView(vm, description);
		}

		/// <summary>
		/// Builds the view tree in dependency order: the list containers must exist before
		/// CheckListStatus adds the list to them, and the description area must exist before the
		/// fixed area sets its padding.
		/// </summary>
		protected override void CreateLayerView()
		{
			using (var c = new CheckTime("CreateLayerView"))
			{
				base.CreateLayerView();

				// layer background
				layerBg = new Layout(Layout.Vertical) { Name = "LayerBg" };

				layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
				layerBg.LayoutParam.Padding.Left = 0;
				layerBg.LayoutParam.Padding.Right = 0;
				layerBg.LayoutParam.Padding.Top = 0;
				layerBg.LayoutParam.Padding.Bottom = 0;
				layerBg.LayoutParam.ItemGap = 0;

				// Starts with zero height and hidden; nothing here ever shows it.
				titleLayout = new Layout(style: Layout.Vertical) { UnitSizeHeight = 0, Name = "titleLayout" };

				titleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				titleLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
				titleLayout.LayoutParam.Padding.Top = 0;
				titleLayout.LayoutParam.Padding.Bottom = 0;
				titleLayout.LayoutParam.Padding.Left = StyleData.ListLeftPadding;

				layerBg.Add(titleLayout);
				titleLayout.Hide();

				flexHLayout = new Layout(style: Layout.HorizontalFlex) { Name = "flexHLayout" };

				flexHLayout.LayoutParam.Rearrange = RearrangeRules.Priority;
				flexHLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				flexHLayout.UnitSizeHeight = StyleData.LayerHeight;

				flexHLayout.LayoutParam.Padding.Left = 0;
				flexHLayout.LayoutParam.Padding.Right = 0;
				flexHLayout.LayoutParam.Padding.Top = 0;
				flexHLayout.LayoutParam.Padding.Bottom = 0;
				flexHLayout.LayoutParam.ItemGap = 0;

				layerBg.Add(flexHLayout);

				fixedAreaBGLayout = new Layout(Layout.Vertical) { Name = "fixedAreaBGLayout" };
				// Natural width, so its UnitSizeWidth follows the fixed-area content and is later
				// added to the description's left padding.
				fixedAreaBGLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
				fixedAreaBGLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				fixedAreaBGLayout.UnitSizeHeight = StyleData.LayerHeight;
				fixedAreaBGLayout.LayoutParam.Padding.Left = 0;
				fixedAreaBGLayout.LayoutParam.Padding.Right = 0;
				fixedAreaBGLayout.LayoutParam.Padding.Top = 0;
				fixedAreaBGLayout.LayoutParam.Padding.Bottom = 0;
				fixedAreaBGLayout.LayoutParam.ItemGap = 0;

				flexHLayout.Add(fixedAreaBGLayout);

				// list container background
				layerListBackground = new Layout(Layout.Vertical) { Name = "LayerListBackground" };

				layerListBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.TO_EXPANDED_AREA;
				layerListBackground.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				layerListBackground.UnitSizeHeight = StyleData.LayerHeight;

				layerListBackground.LayoutParam.Padding.Left = 0;
				layerListBackground.LayoutParam.Padding.Right = 0;
				layerListBackground.LayoutParam.Padding.Top = 0;
				layerListBackground.LayoutParam.Padding.Bottom = 0;
				layerListBackground.LayoutParam.ItemGap = 0;

				// Catches the arrow key that leaves the list toward the fixed area.
				layerListBackground.KeyEvent += LayerListBackgroundKeyEvent;

				flexHLayout.Add(layerListBackground);

				// Must run after layerListBackground and fixedAreaBGLayout exist, because
				// CreateList sets their heights and adds the list into layerListBackground.
				CheckListStatus();

				// Height comes from StyleData.DescriptionType and orientation; for example "full"
				// in landscape gives 23.
				descriptionLayout = new Layout(Layout.Vertical) { UnitSizeHeight = GetDescriptionSize(), Name = "DescriptionArea" };

				descriptionLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT; 

				descriptionLayout.LayoutParam.Padding.Top = 0;
				descriptionLayout.LayoutParam.Padding.Bottom = 0;
				descriptionLayout.LayoutParam.Padding.Left = StyleData.ListLeftPadding;

				layerBg.Add(descriptionLayout);
				descriptionLayout.Hide();

				parentLayout.Add(layerBg);

				if(vm.UsingFixedArea)
				{
					CreateFixedArea();
				}
				else
				{
					DestroyFixedArea();
				}

				// Later fixed-area changes from the model are routed through ChangedFixedAreaData.
				vm.ChangedFixedAreaData += ChangedFixedAreaData;
				
				baseList.CreateListVisibilityTracker();
				layerBg.UpdateLayout();
			}
		}

		/// <summary>
		/// On key down only. Left in LTR or Right in RTL tries to focus the fixed area; returning
		/// true consumes the key. The skip flag is set even if the fixed area refuses focus. Any
		/// other key returns false so the list handles it.
		/// </summary>
		private bool LayerListBackgroundKeyEvent(object source, View.KeyEventArgs e)
		{
			if (e.Key.State == Key.StateType.Down)
			{
				FSLogger.InfoC($"keyname = {e.Key.KeyPressedName}");
				if (e.Key.KeyPressedName == "Right" && SystemProperty.Instance.UIDirection == UIDirection.RTL ||
					e.Key.KeyPressedName == "Left" && SystemProperty.Instance.UIDirection == UIDirection.LTR)
				{
					if (vm.UsingFixedArea)
					{
						skipResetFirstFocusOnGroup = true;
						if (fixedArea?.TrySetFocus() == true)
						{
							LastFocusToFixedArea = true;
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// While in the initial state, or after focus last sat in the fixed area, the fixed area is
		/// tried first; if it is absent or refuses focus, the base list focus logic runs.
		/// </summary>
		internal override bool TrySetFocus(SetFocusType focusType = SetFocusType.AutoFocus, int preFocusPositionX = -1)
		{
			if (GetInitState() || LastFocusToFixedArea)
			{
				if (vm.UsingFixedArea)
				{
					if (fixedArea?.TrySetFocus() == true)
					{
						return true;
					}
				}
			}

			return base.TrySetFocus(focusType, preFocusPositionX);
		}

		/// <summary>
		/// Calls base.TrySetFocus rather than the override, because the override would send focus
		/// straight back to the fixed area while LastFocusToFixedArea is still set.
		/// </summary>
		private void ReturnKey()
		{
			skipResetFirstFocusOnGroup = true;
			base.TrySetFocus(SetFocusType.AutoFocus, -1);
		}

		/// <summary>
		/// Unlisted event values are ignored.
		/// </summary>
		private void ChangedFixedAreaData(MultiLayerViewModel.FixedAreaEvent fixedAreaEvent)
		{
			switch (fixedAreaEvent)
			{
				case MultiLayerViewModel.FixedAreaEvent.Add:
					CreateFixedArea();
					break;
				case MultiLayerViewModel.FixedAreaEvent.Destroy:
					DestroyFixedArea();
					break;
				case MultiLayerViewModel.FixedAreaEvent.Update:
					UpdateFixedArea();
					break;
				case MultiLayerViewModel.FixedAreaEvent.Relayout:
					RelayoutFixedArea();
					break;

			}

		}

		/// <summary>
		/// Pushes new item data into the fixed area, then realigns the description's left edge to
		/// the list start plus the fixed column width. For example, padding 10 and width 30 give
		/// 40. The layout is refreshed only if that padding actually changed.
		/// </summary>
		private void UpdateFixedArea()
		{
			if (fixedArea != null)
			{
				fixedArea.Update(vm.FixedAreaItemTVM);

				if (descriptionLayout.LayoutParam.Padding.Left != StyleData.ListLeftPadding + fixedAreaBGLayout.UnitSizeWidth)
				{
					descriptionLayout.LayoutParam.Padding.Left = StyleData.ListLeftPadding + fixedAreaBGLayout.UnitSizeWidth;
					layerBg.UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Unlike UpdateFixedArea, this always refreshes the layout, since the tile relayout itself
		/// can change sizes. It does nothing without a fixed area.
		/// </summary>
		private void RelayoutFixedArea()
		{
			if (fixedArea != null)
			{
				fixedArea.Relayout(vm.FixedAreaGroupTVM?.Tile, tileAttr);

				if (descriptionLayout.LayoutParam.Padding.Left != StyleData.ListLeftPadding + fixedAreaBGLayout.UnitSizeWidth)
				{
					descriptionLayout.LayoutParam.Padding.Left = StyleData.ListLeftPadding + fixedAreaBGLayout.UnitSizeWidth;
				}

				layerBg.UpdateLayout();
			}
		}

		/// <summary>
		/// Repeated calls do nothing while a fixed area exists. It shows the column, wires the
		/// focus and return callbacks, loads the data, then shifts the description right by the
		/// column width.
		/// </summary>
		private void CreateFixedArea()
		{
			if (fixedArea == null)
			{
				fixedAreaBGLayout.Show();

				fixedArea = new FSFixedArea(fixedAreaBGLayout, vm.FixedAreaGroupTVM?.Tile, tileAttr);

				fixedArea.ReturnKey += this.ReturnKey;
				fixedArea.FocusGained += FixedAreaTileFocusGained;
				fixedArea.FocusLost += FixedAreaTileFocusLost;
				fixedArea.Update(vm.FixedAreaItemTVM);

				descriptionLayout.LayoutParam.Padding.Left = StyleData.ListLeftPadding + fixedAreaBGLayout.UnitSizeWidth;

				layerBg.UpdateLayout();

			}
		}

		private void FixedAreaTileFocusGained(TileView fixedItemTileView, TileViewModel tvm)
		{
			// The fixed tile is reported to the bridge as position 0,0; the last argument tells
			// whether the list has any groups.
			bridge.TileViewFocused(fixedItemTileView, 0, 0, tvm, bridge.GetGroupCount() > 0);
		}

		private void FixedAreaTileFocusLost(TileView fixedItemTileView, TileViewModel tvm)
		{
			bridge.TileViewUnFocused(fixedItemTileView, tvm);
			// Leaving the fixed tile resets group focus, unless the skip flag set by the key
			// handler or ReturnKey suppresses it once.
			ResetFirstFocusOnGroup();
		}


		/// <summary>
		/// With a fixed area, one reset is skipped per set flag; without one, the reset always
		/// runs. The flag is cleared in every case, so a stale flag cannot suppress a later reset.
		/// </summary>
		protected override void ResetFirstFocusOnGroup()
		{
			if (vm.UsingFixedArea)
			{
				if (!skipResetFirstFocusOnGroup)
				{
					base.ResetFirstFocusOnGroup();
				}
			}
			else
			{
				base.ResetFirstFocusOnGroup();
			}


			skipResetFirstFocusOnGroup = false;
		}

		/// <summary>
		/// Unhooks callbacks before disposing. It then restores the description padding to plain
		/// ListLeftPadding. The null checks cover calls made during OnDestroy, after layouts may
		/// already be erased.
		/// </summary>
		private void DestroyFixedArea()
		{
			if (fixedArea != null)
			{
				fixedArea.ReturnKey -= this.ReturnKey;
				fixedArea.FocusGained -= FixedAreaTileFocusGained;
				fixedArea.FocusLost -= FixedAreaTileFocusLost;

				fixedArea.Dispose();
				fixedArea = null;
				fixedAreaBGLayout?.Hide();

				if (descriptionLayout != null)
				{
					descriptionLayout.LayoutParam.Padding.Left = StyleData.ListLeftPadding;

				}


				layerBg?.UpdateLayout();
			}
		}

		/// <summary>
		/// Uses ONSHOW_INTERVAL while this layer's focus type is focused and 1000 otherwise. The
		/// value is written only when it differs, so repeated ticks leave the timer untouched.
		/// </summary>
		private void SetOnShowTimerInterval()
		{
			if (CurrentState.IsFocused(this.FocusState.Type))
			{
				if (onShowTimer.Interval != VPGUIConfig.ONSHOW_INTERVAL)
				{
					onShowTimer.Interval = VPGUIConfig.ONSHOW_INTERVAL;
				}
			}
			else
			{
				if (onShowTimer.Interval != 1000u)
				{
					onShowTimer.Interval = 1000u;
				}
			}

		}

		/// <summary>
		/// Sets the interval before starting, so the first tick already matches the current focus
		/// state.
		/// </summary>
		private void OnShowTimerStart()
		{
			SetOnShowTimerInterval();
			onShowTimer.Start();
		}

		internal override void SwapOut()
		{
			// Stopped before the base swap-out so no tick runs against a swapped-out layer.
			onShowTimer.Stop();
			base.SwapOut();
		}

		internal override void SwapIn()
		{
			base.SwapIn();
			// Stopped first so a timer that was already running restarts with a full interval. It
			// restarts only when the model asks for show intervals.
			onShowTimer.Stop();

			if (vm.GetShowInterval)
			{
				FSLogger.DebugC($"{tag}.onShowTimer(onShowInterval) Start");

				OnShowTimerStart();
			}

			parentLayout.UpdateLayout();
		}

		/// <summary>
		/// Shows the description that ShowInformation held back while the key was long-pressed.
		/// </summary>
		internal override void LongPressEnd()
		{
			base.LongPressEnd();

			if (skipDescriptionByLongpressKey)
			{
				ShowInformation(true);
			}
		}

		/// <summary>
		/// During a long press it only records the request; otherwise it clears the record and
		/// shows the description now.
		/// </summary>
		private void ShowInformation(bool withAni = true)
		{
			if (RepeatKeyManager.Instance.LongPressed)
			{
				skipDescriptionByLongpressKey = true;
			}
			else
			{
				skipDescriptionByLongpressKey = false;
				ShowDescription(withAni);
			}
		}

		/// <summary>
		/// The first call after a hide moves the description's root layout into the description
		/// area, unparenting it first so it leaves any earlier parent. It also changes the
		/// background chip, except for DynamicNListLayerView. Every call then reloads the content
		/// of the last focused tile. The payload is null if any link in the tile chain is missing,
		/// and the width is CONTENT_WIDTH minus the list's left padding.
		/// </summary>
		protected virtual void ShowDescription(bool withAni = true)
		{
			if (listDescription != null && StyleData.DescriptionType != "off")
			{
				if (!informationVisible)
				{
					listDescription.HideDescription(false);
					listDescription.GetRootLayout().Unparent();
					descriptionLayout.Add(listDescription.GetRootLayout());
					descriptionLayout.Show();

					if (!(this is DynamicNListLayerView))
					{
						layerBg.ThemeBackgroundColorChip = "CC_BG220";
					}

					informationVisible = true;

					ParentUpdateLayout?.Invoke(true);
				}
				
				ContentDetail listDescriptionPayload = GetTileViewModel(LastFocusGroupIndex, LastFocusItemIndex)?.Tile
				                                        ?.CurrentElement?.ContentDetail?.ToObject<ContentDetail>();

				listDescription.UpdateDescription(listDescriptionPayload, StyleData.DescriptionType,
				                                  VPGUIConfig.CONTENT_WIDTH - StyleData.ListLeftPadding, withAni);

				descriptionLayout.UpdateLayout();
			}
		}

		private void HideInformation(bool withAni = true)
		{
			HideDescription(withAni);
		}

		/// <summary>
		/// Does nothing unless the description is visible. It restores the background chip that
		/// ShowDescription changed.
		/// </summary>
		protected virtual void HideDescription(bool withAni = true)
		{
			if (informationVisible)
			{
				listDescription.HideDescription(true);
				descriptionLayout?.Hide();

				layerBg.ThemeBackgroundColorChip = "CC_BG200";
				informationVisible = false;
			}
		}

		/// <summary>
		/// Heights per description type, portrait first. Any other value, including "off", yields
		/// 0.
		/// </summary>
		private int GetDescriptionSize()
		{
			switch (StyleData.DescriptionType)
			{
				case "full":
					return CurrentState.PortraitMode ? 20 : 23;

				case "onlytitle":
					return CurrentState.PortraitMode ? 11 : 13;

                case "dynamiclinetitle":
                    return CurrentState.PortraitMode ? 10 : 13;

                default:
					return 0;

			}
		}

		/// <summary>
		/// Base relayout runs with changingAngle set, so focus loss during the rotation keeps the
		/// description. A visible description is then rebuilt without animation, and the fixed area
		/// is relaid after the flag is cleared.
		/// </summary>
		internal override void OnRelayout()
		{
			changingAngle = true;
			base.OnRelayout();

			if (informationVisible)
			{
				ShowInformation(false);
			}

			changingAngle = false;

			RelayoutFixedArea();
		}

		/// <summary>
		/// Refreshes the description only when the updated item is the one it currently shows.
		/// </summary>
		protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
		{
			base.OnUpdateItem(groupIndex, itemIndex, tile);

			if (informationVisible && groupIndex == LastFocusGroupIndex && itemIndex == LastFocusItemIndex)
			{
				ContentDetail listDescriptionPayload = GetTileViewModel(LastFocusGroupIndex, LastFocusItemIndex)
				                                        ?.Tile?.CurrentElement?.ContentDetail?.ToObject<ContentDetail>();

				listDescription.UpdateDescription(listDescriptionPayload, StyleData.DescriptionType,
				                                  VPGUIConfig.CONTENT_WIDTH - StyleData.ListLeftPadding, false);
			}
		}

		public override void PaddingChanged()
		{
			base.PaddingChanged();

			UpdateListPadding(Focused);

		}

		/// <summary>
		/// Sets the list's start and end padding to ListLeftPadding, the top padding to the value
		/// from GetTopPadding and the bottom padding to 0, but only when the top or start value
		/// differs. For example, top 5, title gap 2 and title height 8 give 15. Layout can be
		/// deferred to the caller.
		/// </summary>
		private void UpdateListPadding(bool focused, bool skipUpdateLayout = false)
		{
			ushort topPadding = GetTopPadding(focused);

			if (baseList.UnitPadding.Top != topPadding || baseList.UnitPadding.Start != StyleData.ListLeftPadding)
			{
				FSLogger.DebugC($"{tag}.UpdateTopPadding {topPadding}");

				baseList.UnitPadding = new Extents((ushort)StyleData.ListLeftPadding, (ushort)StyleData.ListLeftPadding, topPadding, 0);

				if (skipUpdateLayout == false)
					baseList.UpdateLayout();
			}
		}

		private ushort GetTopPadding(bool focused)
		{
			return (ushort)(StyleData.ListTopPadding + StyleData.TitleGap +
				   StyleData.TitleData.Height);

		}

		/// <summary>
		/// True only for a three-layer page in horizontal scroll, landscape, whose selected page
		/// tile has the ID "d/media.category".
		/// </summary>
		private bool CheckPaddingChangedLayer()
		{
			return layerCount == 3 && CurrentState.CurrentScrollType == ScrollItemLayout.ScrollTypes.HORIZONTAL &&
					CurrentStateManager.SelectedPageTile?.ID?.Equals("d/media.category") == true && CurrentState.PortraitMode == false;
		}

		public override void OnDestroy()
		{
			// Unsubscribes from the model before base teardown so no fixed-area event reaches a
			// half-destroyed view.
			if (vm != null) vm.ChangedFixedAreaData -= ChangedFixedAreaData;

			base.OnDestroy();

			// The fixed area is disposed here, before its background layout is erased in the third
			// step.
			FSEventManager.Send(o => {
				DestroyFixedArea(); EraseUtil.DisposeAndEraseLayout(ref descriptionLayout);
			});

			FSEventManager.Send(o =>
				{
					if (layerListBackground != null)
					{
						// The key handler is detached before the layout is disposed.
						layerListBackground.KeyEvent -= LayerListBackgroundKeyEvent;
					}

					EraseUtil.DisposeAndEraseLayout(ref layerListBackground);
				}
			);

			FSEventManager.Send(o => {
				EraseUtil.DisposeAndEraseLayout(ref fixedAreaBGLayout); EraseUtil.DisposeAndEraseLayout(ref flexHLayout);
				EraseUtil.DisposeAndEraseTimer(ref onShowTimer);
			});
		}

		/// <summary>
		/// After this, baseList is expected to be null so the following CheckListStatus in
		/// UpdateProperty builds a new list.
		/// </summary>
		private void DerstroyBaseList()
		{
			if (baseList != null)
			{
				baseList.ControlBridge(false);

				baseList.KeyEvent -= OnKeyEvent;
				baseList.ListEvent -= OnListEvent;
				baseList.ItemClickEvent -= OnItemClickEvent;
				EraseUtil.DisposeAndEraseComponent(ref baseList);

			}
		}

		public override void OnNotify(PageViewModelEventArgs args)
		{
			FSLogger.DebugC($"{tag}.OnNotify {args}");

			base.OnNotify(args);

			switch (args.Type)
			{
				// A window stop timeout restarts the on-show timer unless it is already running.
				case PageEventArgs.PageEventType.WindowGeneralStopTimeout:

					if (onShowTimer.IsRunning() == false)
					{
						OnShowTimerStart();
					}

					break;
			}

		}

		public override void SetLayerProperty(Tile parentTile)
		{
			FSLogger.DebugC($"{tag}.SetBackground data={vm.GetDataList().Describe()}");

			// A null parent tile skips base processing as well as the local property update.
			if (parentTile == null) return;

			base.SetLayerProperty(parentTile);
			UpdateProperty(parentTile);

			FSLogger.DebugC($"{tag}.SetBackground done");
		}

		/// <summary>
		/// A change in FixedFocus needs a new list, because the loop mode is fixed when FSNList is
		/// constructed. Each remaining style value is written only when it differs. One layout pass
		/// runs at the end.
		/// </summary>
		private void UpdateProperty(Tile parentTile)
		{
			if (bridge.ListInfo.FixedFocus != StyleData.FixedFocus)
			{
				FSLogger.ErrorC($"baseList FocusType : {(bridge.ListInfo.FixedFocus ? "T" : "F")} => {(StyleData.FixedFocus ? "T" : "F")}");

				bridge.ListInfo.FixedFocus = StyleData.FixedFocus;

				DerstroyBaseList();
			}

			CheckListStatus();

			if (baseList.GroupUnitGap != StyleData.GroupGap)
			{
				baseList.GroupUnitGap = StyleData.GroupGap;
			}

			if (baseList.ColumnUnitGap != StyleData.ItemGap)
			{
				baseList.ColumnUnitGap = StyleData.ItemGap;
			}

			if (baseList.ItemFocusScaleValue != StyleData.FocusedScale)
			{
				baseList.ItemFocusScaleValue = StyleData.FocusedScale;
			}

			if (baseList.ItemEditModeSelectedScale != StyleData.SelectedScale)
			{
				baseList.ItemEditModeSelectedScale = StyleData.SelectedScale;
			}

			if (baseList.TitleUnitGap != StyleData.TitleGap)
			{
				baseList.TitleUnitGap = StyleData.TitleGap;
			}

			if (descriptionLayout.UnitSizeHeight != GetDescriptionSize())
			{
				descriptionLayout.UnitSizeHeight = GetDescriptionSize();
			}

			UpdateRotationSize(Focused);

			layerBg.UpdateLayout();
		}


		/// <summary>
		/// Padding is updated without its own layout pass. It returns true only when the list
		/// height differed from StyleData.LayerHeight and every container was resized, so callers
		/// know to lay out again.
		/// </summary>
		private bool UpdateRotationSize(bool focused)
		{
			UpdateListPadding(focused, true);

			if (baseList.UnitSizeHeight != StyleData.LayerHeight)
			{
				FSLogger.DebugC($"UpdateRotationSize = {(focused ? "T" : "F")}");

				flexHLayout.UnitSizeHeight = StyleData.LayerHeight;

				if (layerListBackground != null)
				{
					layerListBackground.UnitSizeHeight = StyleData.LayerHeight;
				}
	
				if (fixedAreaBGLayout != null)
				{
					fixedAreaBGLayout.UnitSizeHeight = StyleData.LayerHeight;
				}

				baseList.UnitSizeHeight = StyleData.LayerHeight;

				return true;
			}

			return false;
		}

		public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
		{
			// A running timer is paused across the base reset and restarted afterwards with a
			// fresh interval; a stopped timer stays stopped.
			bool needToStartOnShowTimer = false;

			if (onShowTimer.IsRunning())
			{
				needToStartOnShowTimer = true;
				onShowTimer.Stop();
			}

			base.ResetViews(needDefaultFocus, defaultFocus);

			if (needToStartOnShowTimer)
			{
				OnShowTimerStart();
			}
		}

		/// <summary>
		/// Creates the list only if none exists, so it can follow both the initial build and
		/// DerstroyBaseList.
		/// </summary>
		private void CheckListStatus()
		{
			if (baseList == null)
			{
				CreateList();
				baseList.CreateListVisibilityTracker();
			}
		}

		internal override string GetLayerType()
		{
			return TYPE;
		}

		internal override void ListFocusGained()
		{
			skipDescriptionByLongpressKey = false;

			// The parent relayout animates unless a rotation is in progress.
			if (UpdateRotationSize(true))
			{
				layerBg.UpdateLayout();

				ParentUpdateLayout?.Invoke(!changingAngle);
			}

			base.ListFocusGained();
		}

		/// <summary>
		/// During a rotation the description stays up. byHide suppresses the parent relayout in
		/// both branches, and the parent is relaid out without resizing only when a description was
		/// hidden.
		/// </summary>
		internal override void ListFocusLost(bool byHide = false)
		{
			skipDescriptionByLongpressKey = false;

			bool updateRotationSize = UpdateRotationSize(false);

			if (updateRotationSize)
			{
				layerBg.UpdateLayout();
			}

			if (informationVisible && !changingAngle)
			{
				HideInformation(true);

				if (!byHide)
				{
					ParentUpdateLayout?.Invoke(true);
				}
			}
			else
			{
				if (!byHide && updateRotationSize)
				{
					ParentUpdateLayout?.Invoke(!changingAngle);
				}
			}

			base.ListFocusLost(byHide);
		}

		internal override void ListFocusChange(int groupIndex, int itemIndex)
		{
			skipDescriptionByLongpressKey = false;
			if (listDescription != null)
			{
				// Hides the old content without animation before ShowInformation, which may defer
				// the new content during a long press.
				listDescription.HideDescription(false);
			}

			ShowInformation(true);

			TileViewModel tile = bridge.GetDataItem(groupIndex, itemIndex);

			if (tile != null)
			{
				// List effects are turned off when the focused tile's plugin asks for no list
				// effect or no scale.
				if (((tile.ViewPlugObj as ViewPluginBase)?.NoListEffect ?? false) || (tile.ViewPlugObj as ViewPluginBase)?.NoScale == true)
				{
					ListEffectEnable(false);
				}
				else
				{
					ListEffectEnable(true);
				}
			}

			base.ListFocusChange(groupIndex, itemIndex);
		}

		void ListEffectEnable(bool enable)
		{
		}

		private void CreateList()
		{
			// Fixed focus loops over elements; otherwise looping is disabled.
			// bridge.ListInfo.FixedFocus records the mode so UpdateProperty can detect a later
			// change.
			baseList = new FSNList(bridge,
								   StyleData.FixedFocus ? LoopMode.ELEMENT : LoopMode.DISABLE)
			{
				Name = this.LogTag + ".list",
				UnitSizeHeight = StyleData.LayerHeight,
				GroupUnitGap = StyleData.GroupGap,
				ColumnUnitGap = StyleData.ItemGap,
				TitleUnitGap = StyleData.TitleGap,
				IsItemForFastScroll = true
			};
			// Extends the clipping area 37 units above and below the list, using Extents order
			// start, end, top, bottom.
			baseList.ExpandingClippingArea = new ClippingArea()
			{
				ExpandingType = "Fixed",
				ClippingUnitArea = new Extents(0, 0, 37, 37)
			};

			UpdateListPadding(Focused, true);

			baseList.LayoutParam.ExpandWidthToUIArea = true;
			baseList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

			baseList.ItemClickEvent += OnItemClickEvent;
			baseList.ListEvent += OnListEvent;

			baseList.KeyEvent += OnKeyEvent;

			baseList.ItemFocusScaleValue = StyleData.FocusedScale;
			baseList.ItemEditModeSelectedScale = StyleData.SelectedScale;

			fixedAreaBGLayout.UnitSizeHeight = StyleData.LayerHeight;
			layerListBackground.UnitSizeHeight = StyleData.LayerHeight;

			layerListBackground.Add(baseList);

			bridge.ListInfo.FixedFocus = StyleData.FixedFocus;

			// A new list starts with the last focus index reset to zero.
			SetLastFocusIndex(0, 0, 0);
		}
    }
}
