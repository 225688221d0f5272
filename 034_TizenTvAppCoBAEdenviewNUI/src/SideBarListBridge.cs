/*
 * Adapts sidebar tile data to the list component. It picks a tile view class for each type string,
 * attaches system tiles to one composite tile, and handles focus, dividers, binding and disposal.
 * Focus handlers call the three delegate fields to find a tile's model, the item count and the
 * focused index, so the owner must assign them before any tile gains or loses focus. Binding a
 * tile also starts its app in the background when that app's presentation database is not ready.
 */
using System;
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Edenview.ResourceGUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class SideBarListBridge : FluxTileViewBridge
	{
		/// <summary>
		/// Stays true until the first focus gain, which uses Select speech mode and does not show
		/// the remote key guide.
		/// </summary>
		internal bool FirstFocus { get; set; } = true;
		/// <summary>
		/// Holds the first composite tile created. System tiles created before it exists are not
		/// attached to it.
		/// </summary>
		CompositeTileView compositeTileView = null;

		internal Func<Component, TileViewModel> GetTileViewModelByComponent;
		internal Func<int> GetTotalItemCount;
		internal Func<Component, int> GetFocusedItemIndex;

		public SideBarListBridge(IReadOnlyList<IReadOnlyList<TileViewModel>> viewData, IReadOnlyList<TileViewModel> groupList) : base(viewData, groupList)
		{
		}

		public void Dispose()
		{
		}

		internal void DiffFinished()
		{
		}

		protected override TileView CreateViewForType(string type)
		{
			FSLogger.DebugC($"CreateViewForType = {type}");
			if (string.IsNullOrWhiteSpace(type))
			{
				return null;
			}

			SideBarItemTileView sideBarItemTile = null;
			// "Global…" types and "SystemTileView" both become SystemTileView, but only the exact
			// "SystemTileView" type joins the composite group.
			if (type.StartsWith("Global") || type == "SystemTileView")
			{
				sideBarItemTile = new SystemTileView(type,"SideBarItemTileViewPreset");

				if (type == "SystemTileView")
				{
					compositeTileView?.AddSubTileView(sideBarItemTile as SystemTileView);
				}
			}
			else if (type.Equals("SysMultiLayer"))
			{
				sideBarItemTile = new CompositeTileView("SideBarItemTileViewPreset");
				// Later "SysMultiLayer" tiles are still created, but only the first becomes the
				// group that system tiles join.
				if (compositeTileView == null)
				{
					compositeTileView = sideBarItemTile as CompositeTileView;
				}
			}
			else
			{
				// Any other non-blank type becomes a category tile.
				sideBarItemTile = new CategoryTileView("SideBarItemTileViewPreset");
			}

			if(sideBarItemTile != null)
			{
				sideBarItemTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				sideBarItemTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
			}
			return sideBarItemTile;
		}

		protected override void Tile_FocusLost(object sender, EventArgs e)
		{
			TileView tileView = sender as TileView;
			if (tileView == null)
				return;

			FSLogger.CheckTimeC("focus lost START");

			// Called without a null check, so GetTileViewModelByComponent must be assigned.
			TileViewModel tileViewModel = GetTileViewModelByComponent(tileView);
			if (tileViewModel != null)
			{
				FSLogger.InfoC($"tile={tileViewModel.Tile?.ID}");

				tileView.OnUnfocused(tileViewModel, false);
				tileViewModel.Tile?.InvokeUnfocused();
			}
		}

		protected override void Tile_FocusGained(object sender, EventArgs e)
		{
			// Focus that arrives while the window is unfocused is dropped entirely, including
			// speech and events.
			if (CurrentState.WindowFocused == false)
			{
				FSLogger.DebugC($"CurrentState.WindowFocused ignore it");
				return;
			}

			TileView tileView = sender as TileView;
			if (tileView == null)
				return;

			tileView.RaiseToTop();

			TileViewModel tileViewModel = GetTileViewModelByComponent(tileView);
			if (tileViewModel != null)
			{
				var tileId = tileViewModel.Tile?.ID ?? "";
				FSLogger.InfoC($"tile={tileId}, FirstFocus = {(FirstFocus ? "T" : "F")}");

				// Focusing any tile other than settings hides the image toast. Focusing settings
				// shows the remote key guide, except on the very first focus.
				if (tileId != GUIDef.SETTING_TILE_ID)
				{
					Singleton.Resolve<WidgetManager>().HideImageToastPopup();
				}
				else if (!FirstFocus) // suppress remote key help guide first appear
				{
					RemoteKeyGuideView.Instance.Show();
				}

				// The composite tile counts in the total but is not a spoken item. For example, a
				// total of 6 with a composite gives 5.
				int itemCount = GetTotalItemCount() - (compositeTileView != null ? 1 : 0);
				int index = GetFocusedItemIndex(tileView);
				tileView.OnFocused(tileViewModel, MakeTTS.MakeTtsString(tileViewModel, FirstFocus? TtsPlayer.Mode.Select : TtsPlayer.Mode.SideTile, itemCount, index));
				// Cleared only after the speech text is built, so the first focus still uses
				// Select mode.
				FirstFocus = false;
				tileViewModel.Tile?.InvokeFocused();
			}
			
			FSLogger.CheckTimeC("focus gained END");
		}

		// get that the specific group index need to draw a group divider in app
		// note: index is external index not internal, so adding header and footer group when drawing, but it not adding when calling this
		public override bool IsNeedGroupDivider(int groupIndex)
		{
			// Group dividers are never drawn; the assert only flags a query for the last group.
			FSLogger.Assert(groupIndex != GetGroupCount()-1, "Error group index, it's the last group!");

			// since all groups single item, groupDivider no want
			return false;
		}

		// get required properties for group divider
		// note: index is external index not internal, so adding header and footer group when drawing, but it not adding when calling this
		public override void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, object> propertyMap)
		{
			base.GetItemDividerProperty(groupIndex, itemIndex, propertyMap);
			// Item dividers are made fully transparent, so even items that IsNeedItemDivider
			// accepts show no visible line.
			propertyMap.Add("Opacity", 0.0f);
		}

		// get that the specific item view need to draw a item divider in app
		// note : a item divider is displayed under the item view.
		public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
		{
			// Only items whose type starts with "Global" get a divider; a null anywhere in the
			// chain gives false.
			var result = GetDataItem(groupIndex, itemIndex)?.CurrentElement?.Type?.StartsWith("Global");
			return result.GetValueOrDefault();
		}

		public override void DisposeItem(TileView view)
		{
			// System tiles leave the composite group first, so it re-lays out without them.
			if (view is SystemTileView)
			{
				compositeTileView?.RemoveSubTileView(view as SystemTileView);
			}

			// Disposal is done here in full: unbind, then dispose the view.
			view.UnbindData();
			view.DisposeItem();
			view = null;
			// do not call base.DisposeItem(view);
		}

		public bool IsGroupDividerVisible(int groupIndex)
		{
			FSLogger.Assert(groupIndex != GetGroupCount() - 1, "Error group index, it's the last group!");

			// The divider counts as visible when the next group exists and has a tile.
			TileViewModel nextGroup = GetGroupItem(groupIndex + 1);
			return (nextGroup?.Tile == null ? false : true);
		}

		protected override void BindData(TileView view, TileViewModel data)
		{
			base.BindData(view, data);
			// Opacity is reset to 1 on every bind, so a recycled view is never left hidden.
			view.Opacity = 1.0f;

			if (view is CompositeTileView)
			{
				// do not keep focus because composite tileview do not handle focus
				view.Focusable = false;
			}
			// A null bpId, or a view that is not a sidebar tile, makes PreloadApp return early.
			PreloadApp((view as SideBarItemTileView)?.bpId);

		}

		private void PreloadApp(string appId)
		{
			string pResDbPath = Singleton<PresentationData>.GetInstance().GetDBReadyPath(appId);
			string pResDbDir = Singleton<PresentationData>.GetInstance().GetDBPath(appId);
			
			// Preloading is skipped for an empty app ID, or when the ready file exists and the
			// database directory passes its check.
			if (string.IsNullOrEmpty(appId) || (global::System.IO.File.Exists(pResDbPath) && Singleton<PresentationData>.GetInstance().CheckDBFile(pResDbDir)))
			{
				return;
			}

			FSLogger.InfoC($"Need to preload app: {appId}");

			try
			{
				Tizen.Applications.AppControl appcontrol = new Tizen.Applications.AppControl();
				appcontrol.ApplicationId = appId;
				// Launch rejection and timeout are logged at different levels; any other exception
				// is logged and swallowed, so binding goes on.
				Tizen.Applications.AppControl.SendLaunchRequestAsync(appcontrol, null);
			}
			catch (Tizen.Applications.Exceptions.LaunchRejectedException)
			{
				FSLogger.ErrorC($"{appId} is rejected");
			}
			catch (TimeoutException)
			{
				FSLogger.InfoC($"{appId} launch timeout");
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}
		}
	}
}
