/*
 * Pop-up menu for the system focus type, placed above its parent tile, with focus starting on the
 * last row. Its width is the given width scaled by the parent's SelectedScale and rounded, but
 * never less than 33. An extra NeedUpdateMenu overload decides whether the menu can be refreshed
 * in place or must be rebuilt.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.UIFW;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
	/// <summary>
	/// Launcher menu for system menu for right menu
	/// </summary>
	internal class SystemMenu : BaseMenu
	{
		/// <summary>
		/// Minimum width size
		/// </summary>
		int minWidthSize = 33;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="datas">Data list to make menu</param>
		/// <param name="width">Width of launcher menu</param>
		public SystemMenu(List<MenuItemData> datas, TileView parent, int width) : base(datas, parent)
		{
			if ( parent == null )
			{
				return;
			}

			currentType = FocusType.system;
			// Example: width 30 with SelectedScale 1.2 gives 36. Width 20 gives 24, which is
			// raised to 33.
			int widthSize = (int)Math.Round(width * parent.Attribute.SelectedScale);
			normalSize.Width = widthSize > minWidthSize ? widthSize : minWidthSize;

			// Focus starts on the last row. With an empty list this is -1.
			defaultFocusIndex = dataList.Count - 1;
			CreateButtons();

			// Pins the list's bottom-center pivot to the parent's top-center, so the list sits
			// above the tile.
			buttonListOption.ParentOrigin = ParentOrigin.TopCenter;
			buttonListOption.PivotPoint = ParentOrigin.BottomCenter;

			var UIPlate = buttonListOption.GetElement("UIPlate") as UIPlate;
			if (UIPlate != null)
			{
				UIPlate.ThemeBackgroundPlaneColorChip = VPGUIConfig.MENU_COLORCHIP;
			}

			buttonListOption.PositionUsesPivotPoint = true;
			buttonListOption.UpdateLayout();

			// Move to down
			buttonListOption.UnitPositionY = -1;
		}

		/// <summary>
		/// Returns true (rebuild) for a null or different parent, null data, or a changed clamped
		/// width. Otherwise it defers to the base check, which updates titles in place when the row
		/// count matches.
		/// </summary>
		public bool NeedUpdateMenu(List<MenuItemData> datas, TileView parent, int width)
		{
			if ((parent == null || this.parent != parent || datas == null))
			{
				return true;
			}

			int widthSize = (int)Math.Round(width * parent.Attribute.SelectedScale);
			if (normalSize.Width != (widthSize > minWidthSize ? widthSize : minWidthSize))
			{
				return true;
			}

			return NeedUpdateMenu(datas);
		}
	}
}
