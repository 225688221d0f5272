/*
 * Shows one content image as a tile: a circular background layout holds a vertical flex layout,
 * which holds a dimmed circular box containing the image. Create builds that tree once and then
 * calls UpdateView. Update calls UpdateView again whenever the entity changes. UpdateView reads
 * the entity's UI JSON, resolves the icon paths, recomputes the unfocused size and applies it to
 * the view. isSupportFocusLine is set only in Create, and it decides both the image height in
 * portrait mode and whether the tile size follows ParentHeight at 16:9.
 */
using ContentsBrowser.Common;
using Tizen.NUI;
using Tizen.NUI.Binding;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
	internal class VPContentImageView : VPTileView
	{
		/// <summary>
		/// Alloc passes this as the classId of every instance it creates.
		/// </summary>
		public static readonly string CLASS_ID = "ContentPreview";
		public static readonly string DOXYGEN = "This ViewPlugin is used to display Content Image in Contents Browser.";

		/// <summary>
		/// The default unfocused size is 64 by 36, a 16:9 ratio that GetUnfocusedSize keeps when it
		/// rescales.
		/// </summary>
		private static int imageBoxWidth = 64;
		private static int imageBoxHeight = 36;
		/// <summary>
		/// Only the height is read here, for the image height in portrait mode when
		/// isSupportFocusLine is true.
		/// </summary>
		private static readonly int portrait_ItemBox_Width = 38;
		private static readonly int portrait_ItemBox_Height = 21;
		
		// Members
		protected UnitSize unfocusedUnitSize = new UnitSize(imageBoxWidth, imageBoxHeight);
		private Layout backgroundLayout;
		private Layout mainFlexV;
		protected ImageBox mainImage;
		protected Layout ImageBackground;
		private string focusedIcon;
		private string unfocusedIcon;
		private string title;
		private string subtitle;
		private string subtitle2;
		private string bottomText;
		private bool isSupportFocusLine;
		/// <summary>
		/// Destroy only empties this list; the shown code never adds to it.
		/// </summary>
		private List<string> imageUrlList;

		public VPContentImageView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
		}

		/// <summary>
		/// Factory that builds the plugin with CLASS_ID as its class id.
		/// </summary>
		public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
		{
			FSLogger.InfoC("[CBHome] Alloc : " + "%s1" + " - " + "%s2", FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, instanceId, (object)CLASS_ID);
			return new VPContentImageView(parent, CLASS_ID, instanceId);
		}

		/// <summary>
		/// Property names match the keys of the "extension" object in the UI JSON; UpdateView reads
		/// only displayText.
		/// </summary>
		internal class ContentPreviewUiExtension
		{
			public bool is_lock { get; set; }
			public string is_progress { get; set; }
			public string display_from { get; set; }
			public string display_until { get; set; }
			public string display_current { get; set; }
			public string displayText { get; set; }
		}

		public override void Create(FluxView myView, Entity entity)
		{
			FSLogger.InfoC("[CBHome] Create : " + "%s1" + " - " + "%s2", FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, ClassID, InstanceID);
			base.Create(myView, entity);
			using (CheckTime checkTime = new CheckTime("Create ContentImageView"))
			{
				// The check is on the ViewPluginBase type, not on this instance, so it gives the
				// same result for every tile.
				if (typeof(ViewPluginBase).GetProperty("FocusLine") != null)
				{
					this.isSupportFocusLine = true;
				}

				backgroundLayout = new Layout(LayoutTypes.LAYOUT_CIRCULAR);
				backgroundLayout.Name = "backgroundLayout";
				backgroundLayout.UnitSize = this.unfocusedUnitSize;
				backgroundLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				myView.Add(backgroundLayout);

				mainFlexV = new Layout(LayoutTypes.LAYOUT_FLEX_V);
				mainFlexV.Name = "mainFlexV";
				mainFlexV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				mainFlexV.LayoutParam.ItemGap = 0;
				backgroundLayout.Add(mainFlexV);

				checkTime.Check();

				ImageBackground = new Layout(LayoutTypes.LAYOUT_CIRCULAR);
				ImageBackground.Name = "ImageBackground";
				ImageBackground.BackgroundColor = new Color(0, 0, 0, 0.2f);
				ImageBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				// Portrait height 21 applies only when both flags are true; otherwise the height
				// is 36.
				ImageBackground.UnitSizeHeight = (this.isSupportFocusLine && this.PortraitMode ? portrait_ItemBox_Height : imageBoxHeight);
				mainFlexV.Add(ImageBackground);

				mainImage = new ImageBox();
				mainImage.Name = "mainImage";
				mainImage.UnitSizeHeight = (this.isSupportFocusLine && this.PortraitMode ? portrait_ItemBox_Height : imageBoxHeight);
				mainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

				ImageBackground.Add(mainImage);

				mainFlexV.UpdateLayout();
				backgroundLayout.UpdateLayout();
				
				// UpdateView touches backgroundLayout and mainImage without null checks, so it
				// must run after they are built here.
				UpdateView(entity);
			}
		}

		/// <summary>
		/// In dummy mode the image is emptied; otherwise focusedIcon is put back, the same URL that
		/// UpdateView shows.
		/// </summary>
		public override void UpdateDummyResource(bool isDummy)
		{
			if (isDummy)
			{
				if (mainImage.ResourceUrl != null)
				{
					mainImage.ResourceUrl = null;
				}
			}
			else
			{
				mainImage.ResourceUrl = focusedIcon;
			}
		}

		public override void Destroy()
		{
			FSLogger.InfoC("[CBHome] Destroy : " + "%s1" + " - " + "%s2", FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, ClassID, InstanceID);
			// The URL list is cleared before the layouts are disposed, and base.Destroy runs last.
			if (imageUrlList != null)
			{
				imageUrlList.Clear();
				imageUrlList = null;
			}
			EraseUtil.DisposeAndErase(ref backgroundLayout);
			EraseUtil.DisposeAndErase(ref mainFlexV);
			EraseUtil.DisposeAndErase(ref ImageBackground);
			EraseUtil.DisposeAndErase(ref mainImage);
			base.Destroy();
		}

		/// <summary>
		/// Adds only a log line; the focus handling itself is in the base class.
		/// </summary>
		public override void OnFocused(bool notifyEvent = true)
		{
			FSLogger.InfoC("[CBHome] OnFocused : " + "%s1" + " - " + "%s2", FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, ClassID, InstanceID);
			base.OnFocused(notifyEvent);
		}

		public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
		{
			FSLogger.InfoC("[CBHome] OnUnfocused : " + "%s1" + " - " + "%s2", FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, ClassID, InstanceID);
			base.OnUnfocused(selected, notifyEvent);
		}

		public void UpdateView(Entity entity)
		{
			using (new CheckTime("BindData ContentImageView"))
			{
				// If the JSON is missing, the method returns early and leaves the fields, the size
				// and the image from the last good update.
				SafeJsonElement data = JsonMapper.ToObject(entity?.CurrentElement?.UIJson);
				if (data == null)
				{
					FSLogger.ErrorC("[CBHome] uiJson is null");
					return;
				}

				ContentPreviewUiExtension extension = data["extension"]?.ToObject<ContentPreviewUiExtension>();
				// The resolved paths are written directly into focusedIcon and unfocusedIcon; only
				// focusedIcon is ever shown.
				rmInstance.GetLocalPath(entity, data["focused_icon"]?.ToString(), data["unfocused_icon"]?.ToString(), out this.focusedIcon, out this.unfocusedIcon);

				int imageWidth;
				int imageHeight;
				SizeManager.GetInstance().GetImageSize(this.focusedIcon, out imageWidth, out imageHeight);

				// The new size is based on the current one, so repeated updates with ParentHeight
				// 0 go on from the last height.
				this.unfocusedUnitSize = GetUnfocusedSize();
				FSLogger.ErrorC("isSupportFocusLine = %s1", isSupportFocusLine.ToString());
				if (isSupportFocusLine)
				{
					// With a focus line, the background, the image box and the image all take the
					// full tile size. This replaces the image height set in Create.
					UpdateSize();
				}

				MyFluxView.UnitSize = unfocusedUnitSize;
				backgroundLayout.UnitSize = this.unfocusedUnitSize;
				backgroundLayout.UpdateLayout();

				// The image is reset only when its URL changes, so an update with the same icon
				// does not reload it or redo the layout.
				if (mainImage.ResourceUrl != focusedIcon)
				{
					this.mainImage.ResourceUrl = focusedIcon;
					this.mainImage.ScaleType = ImageBox.ScaleTypes.CENTER_INSIDE;
					this.mainImage.UpdateLayout();
				}

				this.title = data["title"]?.ToString();
				this.subtitle = data["subtitle"]?.ToString();
				this.subtitle2 = data["subtitle2"]?.ToString();
				// bottomText is an empty string when either the extension or its displayText is
				// missing.
				this.bottomText = extension?.displayText ?? string.Empty;
			}
		}

		/// <summary>
		/// Keeps a 16:9 ratio. With ParentHeight 0 and height 36, integer math gives 16*36/9 = 64;
		/// a height of 21 gives 336/9, cut down to 37. Otherwise the width is rounded up:
		/// ParentHeight 20 gives 35.56, which becomes 36.
		/// </summary>
		private UnitSize GetUnfocusedSize()
		{
			UnitSize size = null;

			if (isSupportFocusLine)
			{
				FSLogger.InfoC("ParentHeight = %s1", ParentHeight.ToString());
				if (ParentHeight == 0)
				{
					size = new UnitSize(16 * this.unfocusedUnitSize.Height / 9, this.unfocusedUnitSize.Height);
				}
				else
				{
					size = new UnitSize((int)Math.Ceiling(16 * ParentHeight/9.0), ParentHeight);
				}
			}
			else
			{
				// Without a focus line, the size never changes after construction.
				return this.unfocusedUnitSize;
			}

			return size;
		}

		/// <summary>
		/// The base update runs before the view is rebound.
		/// </summary>
		public override void Update(Entity entity)
		{
			base.Update(entity);
			FSLogger.InfoC("[CBHome] Update : " + "%s1" + " - " + "%s2" + ", isSupportFocusLine(" + "%s3" + ")", FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, FSLogger.EMPTY_TIMESTAMP, ClassID, InstanceID, isSupportFocusLine ? "TRUE" : "FALSE");

			UpdateView(entity);
		}

		/// <summary>
		/// Null checks let this run even if a layout is missing or Destroy has run.
		/// </summary>
		private void UpdateSize()
		{
			if (this.backgroundLayout != null)
			{
				this.backgroundLayout.UnitSize = this.unfocusedUnitSize;
			}
			if (this.ImageBackground != null)
			{
				this.ImageBackground.UnitSize = this.unfocusedUnitSize;
			}
			if (this.mainImage != null)
			{
				this.mainImage.UnitSize = unfocusedUnitSize;
			}
		}

		/// <summary>
		/// Returns the size from the last UpdateView, or 64 by 36 before the first one.
		/// </summary>
		public override UnitSize UnfocusedUnitSize()
		{
			return unfocusedUnitSize;
		}

		public override string Doxygen()
		{
			return DOXYGEN;
		}
	}
}
