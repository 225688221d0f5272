/*
 * Draws a sidebar tile for an ordinary category entry. It shows the selected icon only while it is
 * the selected page tile, and otherwise the focused icon. On focus changes it switches the text
 * colours and weight, and the icon overlay colour, before calling the base tile view.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class CategoryTileView : SideBarItemTileView
	{
		public CategoryTileView(string presetName= "SideBarItemTileViewPreset") : base(presetName)
		{
			title.PointSize = Constant.T28;
		}

		public override void PageChanged(string selectedIcon = null, string systemColorPreset = null)
		{
			// Without an image there is nothing to swap, so ImageResourceUrl keeps its previous
			// value.
			if (image == null)
			{
				return;
			}

			string selectedTile = CurrentStateManager.SelectedPageTile?.ID;
			// All three conditions must hold for the selected look. The selectedIcon argument is
			// only tested for emptiness; the URL applied comes from the selectedIconURL field.
			if (!string.IsNullOrEmpty(tileID) && tileID.Equals(selectedTile) && !string.IsNullOrEmpty(selectedIcon))
			{
				ImageResourceUrl = selectedIconURL;
				image.ThemeColor["OverlayColor"].ColorChip = "CC_Basic1100";
			}
			else
			{
				ImageResourceUrl = focusedIconURL;
			}
		}

		public override void OnFocused(TileViewModel tile, string tts = null)
		{
			FSLogger.DebugC(Name);
			title.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
			title.TextWeight = "QuavilorOneUI_700";
			if (subTitle != null)
			{
				subTitle.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
			}
			// The overlay is recoloured only while the focused icon is showing and overlay is
			// enabled, so a selected icon keeps the CC_Basic1100 chip that PageChanged gave it.
			if (image != null && ImageResourceUrl == focusedIconURL && isIconOverlay)
			{
				image.ThemeColor["OverlayColor"].ColorChip = "CC_Basic2100";
			}
			base.OnFocused(tile, tts);
		}

		public override void OnUnfocused(TileViewModel tile, bool selected = false)
		{
			FSLogger.DebugC(Name);
			title.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
			title.TextWeight = "QuavilorOneUI_500";
			if (subTitle != null)
			{
				subTitle.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
			}
			if (image != null && ImageResourceUrl == focusedIconURL && isIconOverlay)
			{
				image.ThemeColor["OverlayColor"].ColorChip = "CC_Basic1100";
			}
			base.OnUnfocused(tile);
		}

		public override void BindData(TileViewModel data)
		{
			// Every category tile is the extended sidebar width and 12 units tall.
			UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, 12);
			base.BindData(data);
		}
	}
}
