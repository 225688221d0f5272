/*
 * Draws a sidebar tile that stands for a group of system tiles. Folded, it shows one small icon
 * and hides its sub tiles. When the sidebar is focused, it fades the sub tiles in, slides their
 * titles and fades the icon out. Sub tiles register through AddSubTileView and RemoveSubTileView,
 * and each one's SetPosition event re-applies the current look without animation. focusedSidebar
 * records which look was applied last, and the one shared animation is stopped and cleared before
 * every change so that runs never overlap.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System; 
using System.Collections.Generic; 
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page; 
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class CompositeTileView : SideBarItemTileView
	{
		/// <summary>
		/// Sub tiles in registration order; only those after index 0 are moved vertically.
		/// </summary>
		List<SystemTileView> listItems = new List<SystemTileView>();
		FluxAnimation compositeTileViewAni = null;
		/// <summary>
		/// Horizontal title offset in units, used for both the focused and the folded target
		/// positions.
		/// </summary>
		private readonly int titleLeftPadding = 3;
		private Layout compositeIconLayout = null;
		private ImageBox compositeIcon = null;				
		/// <summary>
		/// Set to true by UpdateFocusedVisual and to false by UpdateNormalVisual;
		/// SetSystemTilePosition reads it to re-apply the same look.
		/// </summary>
		bool focusedSidebar = false;

		public CompositeTileView(string presetName = "SideBarItemTileViewPreset") : base(presetName)
		{
			DispatchTouchEvents = false;
			DispatchGestureEvents = false;

			// The base image gets zero width, so the group shows compositeIcon in its place.
			image.UnitSize = new UnitSize(0, 12);

			compositeIconLayout = new Layout(LayoutTypes.RelativeLayout)
			{
				PivotPoint = Tizen.NUI.PivotPoint.TopCenter,
				ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
				PositionUsesPivotPoint = true
			};
			compositeIconLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
			compositeIconLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;

			compositeIconLayout.LayoutParam.Align = Aligns.CENTER_VERTICAL;
			Add(compositeIconLayout);
			compositeIcon = new ImageBox()
			{
				UnitSize = new UnitSize(12, 12)
			};
			compositeIconLayout.Add(compositeIcon);

			// StopFinal makes a stopped run jump to its end values, so AllAnimationClear leaves
			// properties at their last targets.
			compositeTileViewAni = new FluxAnimation(500)
			{
				DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_FLUX_BASIC,
				EndAction = Tizen.NUI.Animation.EndActions.StopFinal
			};
		}

		public override void BindData(TileViewModel data)
		{
			// The tile itself takes 2 units of height, while the icon layout is 12 units tall.
			UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, 2);
			compositeIconLayout.UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, 12);
			base.BindData(data);
			// Copies the URL that base.BindData resolved onto the group icon, writing only when it
			// changed.
			if(compositeIcon.ResourceUrl != ImageResourceUrl)
			{
				compositeIcon.ResourceUrl = ImageResourceUrl;
			}
			compositeIconLayout.UpdateLayout();
		}

		public override void DisposeItem()
		{
			// The animation, icon and layout are erased before the base tile releases its own
			// parts.
			EraseUtil.DisposeAndEraseAni(ref compositeTileViewAni);
			EraseUtil.DisposeAndErase(ref compositeIcon);
			EraseUtil.DisposeAndErase(ref compositeIconLayout);

			base.DisposeItem();
		}
		
		private void SetSystemTilePosition()
		{
			// Re-layouts here never animate, because they are triggered by sub tiles moving or
			// joining.
			if(focusedSidebar)
			{
				UpdateFocusedVisual(false);
			}
			else
			{
				UpdateNormalVisual(false);
			}
		}

		public void AddSubTileView(SystemTileView tileView)
		{
			// Null and duplicate tiles are ignored, so each tile is subscribed once. The current
			// look is still re-applied either way.
			if (tileView != null && !listItems.Contains(tileView))
			{
				listItems.Add(tileView);
				tileView.SetPosition += SetSystemTilePosition;
			}
			SetSystemTilePosition();
			//focus always top
			RaiseToTop();
		}

		public void RemoveSubTileView(SystemTileView tileView)
		{
			if (tileView != null && listItems.Contains(tileView))
			{
				listItems.Remove(tileView);
				tileView.SetPosition -= SetSystemTilePosition;
			}

			// After DisposeItem the icon and animation are erased, so no re-layout is attempted on
			// a disposed view.
			if (Disposed == false)
			{
				SetSystemTilePosition();
			}
		}

		private void AllAnimationClear()
		{
			compositeTileViewAni.Stop();
			compositeTileViewAni.Clear();
		}
		
		public override void UpdateFocusedVisual(bool withAni)
		{
			// clear same animation
			AllAnimationClear();
			focusedSidebar = true;
			for (int i = 0; i < listItems.Count; i++)
			{
				SystemTileView tileView = listItems[i];

				// The relative shift only sets where an animated slide starts from. Both branches
				// below end with title X at titleLeftPadding (3).
				if (SystemProperty.Instance.UIDirection == UIDirection.RTL_UI)
				{
					tileView.title.UnitPositionX -= titleLeftPadding;
				}
				else
				{
					tileView.title.UnitPositionX += titleLeftPadding;
				}
				if (withAni)
				{
					compositeTileViewAni.AnimateTo(tileView.rootLayout, "Opacity", 1.0f, 0, 500);

					compositeTileViewAni.AnimateTo(tileView.title, "UnitPositionX", titleLeftPadding, 0, 500);
					// Sub tiles after the first move from the folded Y of -7 to 2, so they unstack
					// below the first tile.
					if (i > 0)
					{
						compositeTileViewAni.AnimateTo(tileView.image, "UnitPositionY", 2, 0, 500);
						compositeTileViewAni.AnimateTo(tileView.title, "UnitPositionY", 2, 0, 500);
					}
				}
				else
				{
					tileView.rootLayout.Opacity = 1;

					tileView.title.UnitPositionX = titleLeftPadding;
					if (i > 0)
					{
						tileView.title.UnitPositionY = 0;
						tileView.image.UnitPositionY = 0;
						tileView.title.UnitPositionY = 2;
						tileView.image.UnitPositionY = 2;
					}
				}
			}

			if (withAni)
			{
				// The group icon fades out in 200 ms while the sub tiles take 500 ms.
				compositeTileViewAni.AnimateTo(compositeIcon, "Opacity", 0.0f, 0, 200);
				compositeTileViewAni.Play();
			}
			else
			{
				compositeIcon.Opacity = 0;
			}
		}

		public override void UpdateNormalVisual(bool withAni)
		{
			AllAnimationClear();
			focusedSidebar = false;
			for (int i = 0; i < listItems.Count; i++)
			{
				SystemTileView tileView = listItems[i];

				int position = 0;

				// With padding 3, the folded title X is 3 - 3 = 0 in RTL and 3 + 3 = 6 otherwise.
				if (SystemProperty.Instance.UIDirection == UIDirection.RTL_UI)
				{
					// Target X is the focused X moved by the padding, mirrored for RTL.
					position = titleLeftPadding - titleLeftPadding;
				}
				else
				{
					position = titleLeftPadding + titleLeftPadding;
				}

				if (withAni)
				{
					compositeTileViewAni.AnimateTo(tileView.rootLayout, "Opacity", 0.0f, 0, 500);

					compositeTileViewAni.AnimateTo(tileView.title, "UnitPositionX", position, 0, 500);
					if (i > 0)
					{
						// Folded sub tiles after the first slide up to -7, hidden at opacity 0
						// behind the first.
						compositeTileViewAni.AnimateTo(tileView.title, "UnitPositionY", -7, 0, 500);
						compositeTileViewAni.AnimateTo(tileView.image, "UnitPositionY", -7, 0, 500);
					}
				}
				else
				{
					tileView.rootLayout.Opacity = 0;
					tileView.title.UnitPositionX = position;
					if (i > 0)
					{
						tileView.title.UnitPositionY = -7;
						tileView.image.UnitPositionY = -7;
					}
				}
			}
			if (withAni)
			{
				// The icon fades back in as the sub tiles fade out, with all runs started by one
				// Play call.
				compositeTileViewAni.AnimateTo(compositeIcon, "Opacity", 1.0f, 0, 200);
				compositeTileViewAni.Play();
			}
			else
			{
				compositeIcon.Opacity = 1;
			}
			//inhance focus. set to always top
			RaiseToTop();
		}
	}
}
