/*
 * Drop-down menu for the list focus type, hanging below its parent tile. In portrait work mode it
 * shrinks to 6-unit rows, 1-unit padding and a width of 26. Otherwise it keeps 10-unit rows,
 * paddings of 2 and 3, and a width of 38. The first row gets focus.
 */
using System.Collections.Generic;

using Tizen.TV.UIFW;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
	/// <summary>
	/// Launcher menu for right menu
	/// </summary>
	internal class LauncherMenu : BaseMenu
	{
		/// <summary>
		/// The base constructor already reads these overrides when it computes the height. Because
		/// they depend only on the shared mode flags, they answer correctly even then.
		/// </summary>
		protected override int ButtonItemHeight
		{
			get { return Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode && CurrentState.PortraitMode ? 6 : 10; }
		}

		protected override ushort TopPadding
		{
			get { return (ushort)(Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode && CurrentState.PortraitMode ? 1 : 2); }
		}

		protected override ushort LeftPadding
		{
			get { return (ushort)(Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode && CurrentState.PortraitMode ? 1 : 3); }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="datas">Data list to make menu</param>
		public LauncherMenu(List<MenuItemData> datas, TileView parent) : base(datas, parent)
		{
			if ( parent == null )
			{
				return;
			}

			currentType = FocusType.list;
			// The width is set before CreateButtons, which copies normalSize into the list.
			normalSize.Width = Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode && CurrentState.PortraitMode ? 26 : 38;
			defaultFocusIndex = 0;

			CreateButtons();

			// Pins the list's top-center pivot to the parent's bottom-center, so the list hangs
			// below the tile.
			buttonListOption.ParentOrigin = ParentOrigin.BottomCenter;
			buttonListOption.PivotPoint = ParentOrigin.TopCenter;
			buttonListOption.PositionUsesPivotPoint = true;

			var UIPlate = buttonListOption.GetElement("UIPlate") as UIPlate;
			if (UIPlate != null)
			{
				UIPlate.ThemeBackgroundPlaneColorChip = VPGUIConfig.MENU_COLORCHIP;
			}

			buttonListOption.PositionUsesPivotPoint = true;
			buttonListOption.UpdateLayout();

			// Move to Up
			buttonListOption.UnitPositionY = 1;
		}
	}
}
