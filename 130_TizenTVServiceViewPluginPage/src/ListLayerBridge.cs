/*
 * Adapts grouped tile data for a FLUX list inside a ListBaseLayerView: it creates tile views by
 * type, binds data, and supplies group titles, divider properties and focus handling. Focus gained
 * records the model in lastFocusedTile and ResourcePConScreen.LastFocused, and picks a TTS mode
 * and string for the tile. Focus lost falls back to lastFocusedTile when the component no longer
 * maps to a model, then clears it. A view plugin wrapper unbound while the layer has focus is held
 * in unbindViewPlugin, so its dummy resource update waits for UnbindData, or is dropped if
 * BindData rebinds the same wrapper. TTS mode selection consumes the global and per-group
 * first-focus flags, so the order of focus events changes what is spoken.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.ViewPlugin.Page
{
	internal class ListLayerBridge : FluxTileViewBridge
	{
		private readonly ListBaseLayerView layerView;

		internal event Action LayerVisibilityChanged;

		internal event Action<bool> VisibilityChanged;

		/// <summary>
		/// Set by the owner; both focus handlers call it without a null check, so it must be
		/// assigned before any tile gets or loses focus.
		/// </summary>
		internal Func<Component, TileViewModel> GetTileViewModelByComponent;

		/// <summary>
		/// Model of the tile that last gained focus; Tile_FocusLost uses it when the sender no
		/// longer maps to a model.
		/// </summary>
		private TileViewModel lastFocusedTile = null;

		internal bool FirstFocus
		{
			get
			{
				return firstFocus;
			}
			set
			{
				firstFocus = value;
				// Setting true resets the per-group first-focus flags, so the next focus in each
				// group again gets a first-focus TTS mode.
				if (value)
				{
					ResetFirstFocusOnGroup();
				}
			}
		}

		private bool firstFocus = true;

		/// <summary>
		/// Wrapper unbound while the layer was focused, whose dummy resource update is deferred.
		/// </summary>
		private ViewPluginWrapper unbindViewPlugin = null;

		public ListLayerBridge(ListBaseLayerView layerView, IReadOnlyList<IReadOnlyList<TileViewModel>> viewData, IReadOnlyList<TileViewModel> groupList)
			: base(viewData, groupList)
		{
			this.layerView = layerView;
		}

		public void Dispose()
		{
		}

		internal void DiffFinished()
		{
		}

		internal void SetTileViewAttribute(TileViewAttribute attribute)
		{
			tileViewAttribute = attribute;
		}

		protected override TileView CreateViewForType(string type)
		{
			using (new CheckTime("CreateView", "CreateViewForType"))
			{
				TileView tileView = null;
				FSLogger.Debug("CreateViewForType = " + type);
				// Plugin verification is checked first, so a registered plugin type wins over the
				// "MultiTileView" name; unknown types get an EmptyTileView, so the result is never
				// null.
				if (Singleton<ViewPluginManager>.GetInstance().Verification(type))
				{
					tileView = new ViewPluginWrapper(tileViewAttribute);
				}
				else if (type == "MultiTileView")
				{
					tileView = new MultiTileView(tileViewAttribute);
				}
				else
				{
					tileView = new EmptyTileView(tileViewAttribute);
				}
				// Records the requested type even when the fallback view was created.
				tileView.TileType = type;
				return tileView;
			}
		}

		protected override void Tile_FocusLost(object sender, EventArgs e)
		{
			FSLogger.Debug("csm Tile_FocusLost !!");
			TileView tileView = sender as TileView;
			if (tileView == null)
			{
				lastFocusedTile = null;
				return;
			}
			FSLogger.CheckTime("focus lost START");
			TileViewModel tileViewModel = GetTileViewModelByComponent(tileView);
			// If the component no longer maps to a model, the last focused model stands in, so the
			// tile still gets OnUnfocused.
			if (tileViewModel == null && lastFocusedTile != null)
			{
				tileViewModel = lastFocusedTile;
			}
			if (tileViewModel != null)
			{
				FSLogger.Info("tile=" + tileViewModel.Tile?.ID);
				tileView.OnUnfocused(tileViewModel);
				tileViewModel.Tile?.InvokeUnfocused();
			}
			// Cleared on every path, so a later unrelated focus loss cannot reuse a stale model.
			lastFocusedTile = null;
		}

		protected override void Tile_FocusGained(object sender, EventArgs e)
		{
			FSLogger.Debug("csm Tile_FocusGained !!");
			TileView tileView = sender as TileView;
			if (tileView == null)
			{
				return;
			}
			// The focused tile is drawn above its siblings.
			tileView.RaiseToTop();
			TileViewModel tileViewModel = GetTileViewModelByComponent(tileView);
			if (tileViewModel != null)
			{
				ListViewModel.Position position = layerView.GetFocusedComponetIndex(sender as Component);
				if (position != null)
				{
					GetGroupTitle(position.Group, out var title, out var subtitle);
					// With the "group" title type the group index selects the per-group
					// first-focus flag; otherwise slot 0 is used for every group.
					TtsPlayer.Mode mode = GetTtsModeFromType((layerView.StyleData.TitleData.Type == "group") ? position.Group : 0, tileViewModel);
					FSLogger.Info($"tile={tileViewModel.Tile?.ID}, mode={mode}");
					// Outside work mode and not resuming, focus is given without a TTS string.
					// Otherwise, if this is the tile that was last focused, it is refocused with
					// TTS muted. Any other tile gets a full TTS string.
					if (!ResourcePConScreen.workMode && !CurrentState.IsResume)
					{
						FSLogger.Debug("position CurrentState.IsResume false");
						tileView.OnFocused(tileViewModel);
					}
					else if (ResourcePConScreen.LastFocused == tileViewModel.Tile?.ID)
					{
						FSLogger.Debug("tile.Tile?.ID : " + tileViewModel.Tile?.ID + ", ResourcePConScreen.LastFocused ID : " + ResourcePConScreen.LastFocused);
						FSLogger.Debug("position CurrentState.IsResume false");
						// TTS is off only for this call and is switched back on right after.
						CurrentState.TtsEnabled = false;
						tileView.OnFocused(tileViewModel);
						CurrentState.TtsEnabled = true;
					}
					else
					{
						FSLogger.Debug("position CurrentState.IsResume");
						// The count is the visible children of the focused group for "group"
						// titles; for other title types it is the total child count of the layer.
						tileView.OnFocused(tileViewModel, MakeTTS.MakeTtsString(tileViewModel, mode, (layerView.StyleData.TitleData.Type == "group") ? layerView.GetVisibleChildCount(position.Group) : layerView.GetTotalChildCount(), title, subtitle));
					}
				}
				else
				{
					// Without a position, group slot 0 and a count of 0 are used.
					TtsPlayer.Mode mode2 = GetTtsModeFromType(0, tileViewModel);
					if (!ResourcePConScreen.workMode && !CurrentState.IsResume)
					{
						FSLogger.Debug("CurrentState.IsResume false");
						tileView.OnFocused(tileViewModel);
					}
					else
					{
						FSLogger.Debug("CurrentState.IsResume");
						tileView.OnFocused(tileViewModel, MakeTTS.MakeTtsString(tileViewModel, mode2, 0));
					}
				}
				lastFocusedTile = tileViewModel;
				// Stored so that refocusing the same ID after a resume takes the muted branch.
				ResourcePConScreen.LastFocused = tileViewModel.Tile?.ID;
				tileViewModel.Tile?.InvokeFocused();
			}
			FSLogger.CheckTime("focus gained END");
		}

		private TtsPlayer.Mode GetTtsModeFromType(int groupCount, TileViewModel tile)
		{
			TtsPlayer.Mode result = TtsPlayer.Mode.NORMAL;
			FSLogger.Debug($"tile.Type = {tile.Type} !! ResourcePConScreen.CountDevice : {ResourcePConScreen.CountDevice}");
			// The first focus consumes CurrentState.FirstFocus and returns DESCRIPTION_WO_TITLE. A
			// "PConScreenEditView" tile with CountDevice 0 skips this, goes to the switch and
			// leaves FirstFocus set for the next tile.
			if (CurrentState.FirstFocus && (tile.Type != "PConScreenEditView" || ResourcePConScreen.CountDevice != 0))
			{
				FSLogger.Debug("CurrentState.FirstFocus = false !!");
				result = TtsPlayer.Mode.DESCRIPTION_WO_TITLE;
				CurrentState.FirstFocus = false;
				SetFirstFocusOnGroup(groupCount, value: false);
			}
			else
			{
				switch (tile.Type)
				{
				case "SetupPreview":
				case "PreferenceSetupView":
				case "OnNowSetupView":
				case "MVSetupPreview":
					result = TtsPlayer.Mode.AIR_SETUP;
					break;
				case "ButtonPreview":
					result = TtsPlayer.Mode.AIRBUTTON_FOCUS;
					break;
				case "TopBannerImageView":
				case "TopBannerSetupView":
				case "TopBannerVideoView":
					result = TtsPlayer.Mode.TOP_BANNER;
					break;
				case "AdsLauncher":
				case "Content":
				case "HomeEditView":
				case "IconTitleLauncher":
				case "SourceLauncherIcon":
				case "WebAppLauncher":
				case "SourceLauncherMovable":
				case "HomeMenuView":
					// For example, the first "Content" tile focused in a group gives
					// DESCRIPTION_WITH_FOCUS; the flag is then cleared, so later tiles in that
					// group give DESCRIPTION.
					result = (GetFirstFocusOnGroup(groupCount) ? TtsPlayer.Mode.DESCRIPTION_WITH_FOCUS : TtsPlayer.Mode.DESCRIPTION);
					SetFirstFocusOnGroup(groupCount, value: false);
					break;
				default:
					// Other types give DESCRIPTION_WITH_TITLE on the first focus in the group,
					// then NORMAL.
					result = (GetFirstFocusOnGroup(groupCount) ? TtsPlayer.Mode.DESCRIPTION_WITH_TITLE : TtsPlayer.Mode.NORMAL);
					SetFirstFocusOnGroup(groupCount, value: false);
					break;
				}
			}
			return result;
		}

		public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
		{
			// A missing item, element or separator value yields false.
			return (GetDataItem(groupIndex, itemIndex)?.CurrentElement?.ItemSeparator).GetValueOrDefault();
		}

		public override void OnUnBindItemView(string itemViewType, Component itemView)
		{
			base.OnUnBindItemView(itemViewType, itemView);
			// Reset on every unbind, so at most the latest wrapper unbound while focused stays
			// pending.
			unbindViewPlugin = null;
			ViewPluginWrapper viewPluginWrapper = itemView as ViewPluginWrapper;
			if (viewPluginWrapper != null)
			{
				// While the layer is focused the update is deferred to UnbindData; otherwise it
				// runs now.
				if (layerView.Focused)
				{
					unbindViewPlugin = viewPluginWrapper;
				}
				else
				{
					viewPluginWrapper.UpdateDummyResource();
				}
			}
		}

		public void UnbindData()
		{
			// No-op when nothing is pending or when BindData already rebound the wrapper.
			unbindViewPlugin?.UpdateDummyResource();
		}

		public override bool IsNeedGroupDivider(int groupIndex)
		{
			FSLogger.Assert(groupIndex != GetGroupCount() - 1, "Error group index, it's the last group!");
			// Reads the next group, so groupIndex must not be the last one; a divider is drawn
			// only if the style enables it and the next group has a tile.
			return layerView.StyleData.UseGroupDivider && GetGroupItem(groupIndex + 1)?.Tile != null;
		}

		public override void GetGroupDividerProperty(int groupIndex, Dictionary<string, object> propertyMap)
		{
			base.GetGroupDividerProperty(groupIndex, propertyMap);
			// A null layer type counts as non-system; "system" layers get a fixed divider height
			// of 18.
			if (layerView.GetLayerType()?.StartsWith("system") ?? false)
			{
				propertyMap.Add("UnitSizeHeight", 18);
			}
		}

		public override Component OnCreateGroupTitle(string titleType)
		{
			// Only "layerwithsub" gets a CustomTitle; other types return null.
			if (layerView.StyleData.TitleData.Type == "layerwithsub")
			{
				return new CustomTitle(layerView.StyleData);
			}
			return null;
		}

		public override void OnBindGroupTitle(Component titleView, int groupIndex)
		{
			GetGroupTitle(groupIndex, out var title, out var subtitle);
			if (layerView.StyleData.TitleData.Type == "layerwithsub")
			{
				(titleView as CustomTitle)?.UpdateText(title, subtitle);
			}
			else
			{
				TextBox textBox = titleView as TextBox;
				if (textBox != null)
				{
					textBox.Text = title;
				}
			}
		}

		private void GetGroupTitle(int groupIndex, out string title, out string subtitle)
		{
			TileViewModel groupItem = GetGroupItem(groupIndex);
			title = null;
			subtitle = null;
			if (layerView.StyleData.TitleData.Type == "group")
			{
				if (string.IsNullOrEmpty(groupItem?.CurrentElement?.Title))
				{
					// An empty or missing group title becomes a single space, so the bound text is
					// never null or empty.
					title = " ";
				}
				else
				{
					title = groupItem.CurrentElement.Title;
				}
			}
			else if (layerView.StyleData.TitleData.Type == "layer")
			{
				title = layerView.StyleData.TitleData.Title;
			}
			else if (layerView.StyleData.TitleData.Type == "layerwithsub")
			{
				title = layerView.StyleData.TitleData.Title;
				subtitle = layerView.StyleData.SubtitleData.Title;
			}
		}

		public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
		{
			// CustomTitle styles itself in its constructor, so existing groups get no properties
			// here; indexes at or past the group count fall through.
			if (layerView.StyleData.TitleData.Type == "layerwithsub" && GetGroupCount() > groupIndex)
			{
				return;
			}
			if (layerView.StyleData.TitleData.Type == "none")
			{
				// "none" collapses the title to zero height with no text.
				propertyMap.Add("UnitSizeHeight", 0);
				propertyMap.Add("Text", null);
				return;
			}
			GetGroupTitle(groupIndex, out var title, out var subtitle);
			string text = ((!string.IsNullOrWhiteSpace(title)) ? title : " ");
			propertyMap.Add("Text", text);
			propertyMap.Add("UnitSizeHeight", layerView.StyleData.TitleData.Height);
			propertyMap.Add("PointSize", layerView.StyleData.TitleData.PointSize);
			propertyMap.Add("ThemeTextColorChip", layerView.StyleData.TitleData.ColorChip);
			propertyMap.Add("TextWeight", layerView.StyleData.TitleData.TextWight);
			if (layerView.StyleData.TitleData.Type == "layer")
			{
				// "layer" titles are marked to show only while focused.
				propertyMap.Add("ShowOnlyFocused", true);
			}
		}

		public override void DisposeItem(TileView view)
		{
			string text = view.TileType;
			view.DisposeItem();
			view = null;
		}

		public bool IsGroupDividerVisible(int groupIndex)
		{
			FSLogger.Assert(groupIndex != GetGroupCount() - 1, "Error group index, it's the last group!");
			return GetGroupItem(groupIndex + 1)?.Tile != null;
		}

		internal void OnVisibilityChanged(bool isVisible)
		{
			FSLogger.Debug($"background visibility changed to {isVisible}");
			this.VisibilityChanged?.Invoke(isVisible);
		}

		internal void OnLayerVisibilityChanged()
		{
			FSLogger.Debug("OnLayerVisibilityChanged");
			LayerVisibilityChanged?.Invoke();
		}

		protected override void BindData(TileView view, TileViewModel data)
		{
			// Falls back to default scales and height when SetTileViewAttribute was never called;
			// it is set before base.BindData runs.
			view.Attribute = tileViewAttribute ?? new TileViewAttribute(VPGUIConfig.DEFAULT_FOCUSED_SCALE, VPGUIConfig.DEFAULT_SELECTED_SCALE, VPGUIConfig.DEFAULT_CONTENT_HEIGHT);
			base.BindData(view, data);
			ViewPluginWrapper viewPluginWrapper = view as ViewPluginWrapper;
			if (viewPluginWrapper != null)
			{
				// Rebinding the pending wrapper cancels its deferred dummy resource update.
				if (unbindViewPlugin != null && unbindViewPlugin == viewPluginWrapper)
				{
					unbindViewPlugin = null;
				}
				// The dummy resource is disabled only for tiles the layer reports as visible.
				if (layerView.GetTileVisible(data?.Tile))
				{
					viewPluginWrapper.UpdateDummyResource(disable: false);
				}
			}
		}
	}
}
