/*
 * A focusable icon button for one item of the contextual menu, filled either with an entity
 * through SetData(EntityData, ...) or with a content action through SetData(ContentData). The
 * SetData overload that is called stores its data object. The tap handler checks which object is
 * stored to pick the event, OnEntityTouchEvent or OnContentTouchEvent, that passes it to
 * listeners. Focus changes recolour the icon overlay and the "Background" plate. Entities whose
 * class ID is listed in ContextualMenuContentConstants.ToolTipCaseClassIdList also get a tooltip
 * titled from their UI JSON.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;
using MSView.Common;
using MSView.Models.CoBAComponent;

namespace MSView.Views.MVLayout
{
	/// <summary>
	/// Class to define ButtonBasicIcon component
	/// </summary>
	internal class ContextualMenuContentView : ButtonBasicIcon
	{
		/// <summary>
		/// Delegate event handler function that forwards the tv touch event to the parent view.
		/// </summary>
		public delegate void DelegateEntityTouchEvent (EntityData entityData);
		public delegate void DelegateContentTouchEvent (ContentData contentData);
		public event DelegateEntityTouchEvent OnEntityTouchEvent;
		public event DelegateContentTouchEvent OnContentTouchEvent;

		private ImageBox imageBox;
		private TapGestureDetector tapGestureDetector;
		private bool EntityDataState { get; set; }

		private Tooltip tooltip;
		private Tooltip.ArrowImagePosition arrowPosition;

		private EntityData entityData;
		private ContentData contentData;

		/// <summary>
		/// A content button of the list: it shows entities (apps, sources) when entityDataState is
		/// set, else content actions; its icon is the button's "Icon" element.
		/// </summary>
		public ContextualMenuContentView(bool entityDataState) : base("C_ButtonBasicIcon_ContextualContent")
		{
			EntityDataState = entityDataState;
			Focusable = true;
			// The template's "Icon" element is looked up once here and reused by both SetData
			// overloads and by the focus handlers.
			imageBox = GetElement("Icon") as ImageBox;

			// The detector is attached to this view, so taps anywhere on the button reach
			// OnButtonExecute.
			tapGestureDetector = new TapGestureDetector();
			tapGestureDetector.Attach(this);
			tapGestureDetector.Detected += OnButtonExecute;

			FocusGained += OnFocusGained;
			FocusLost += OnFocusLost;
		}
		private void OnButtonExecute(object source, TapGestureDetector.DetectedEventArgs e)
		{
			FSLogger.Error("OnButtonExecute", "OnButtonExecute");
			if (e.View is View v)
			{
				FSLogger.Error("[" + e.TapGesture.NumberOfTaps, "OnButtonExecute");
				// A single tap counts unless it comes from a mouse, while a double tap counts from
				// any source, so a mouse needs a double click to trigger the button.
				if ((e.TapGesture.NumberOfTaps == 1 && e.TapGesture.SourceData != Gesture.SourceDataType.Mouse) ||
					e.TapGesture.NumberOfTaps == 2)
				{
					// Whichever data object is stored decides the event: entity data raises
					// OnEntityTouchEvent, content data raises OnContentTouchEvent, and if both
					// have been set neither event fires.
					if (contentData == null)
					{
						OnEntityTouchEvent?.Invoke(entityData);
					}
					else if (entityData == null)
					{
						OnContentTouchEvent?.Invoke(contentData);
					}
				}
			}
		}

		private void OnFocusGained(object sender, EventArgs e)
		{
			FSLogger.Error("OnFocusGained", "OnFocusGained");
			SetThemeOverlayColorChip(true);
			UIPlate background = GetElement("Background") as UIPlate;
			string imagePath = imageBox.ResourceUrl;

			if (background != null)
			{
				// Icons matching the configured source paths keep the CC_BG280 plate on focus, the
				// same chip OnFocusLost sets, while every other icon switches to CC_BG1100.
				if (CheckIsCanalysisSourceIcon(imagePath))
				{
					background.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG280";
				}
				else
				{
					background.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG1100";
				}
			}
		}

		private bool CheckIsCanalysisSourceIcon(string imagePath)
		{
			// True when any configured path occurs in imagePath and the rest of imagePath, with
			// that path removed, is not in CanalysisSourceOnlyIcons; for example, a path "dir/"
			// and the image "dir/x.png" leave "x.png" to look up.
			return MVConfig.CanalysisSourceIconPaths.Where(path => imagePath.Contains(path) && !MVConfig.CanalysisSourceOnlyIcons.Contains(imagePath.Replace(path, ""))).Count() > 0;
		}

		private void OnFocusLost(object sender, EventArgs e)
		{
			FSLogger.Error("OnFocusLost", "OnFocusLost");
			SetThemeOverlayColorChip(false);
			UIPlate background = GetElement("Background") as UIPlate;
			if (background != null)
			{
				background.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG280";
			}
		}

		/// <summary>
		/// Moves the icon overlay between the focused chip (true) and the unfocused chip (false),
		/// and does nothing if the template has no icon.
		/// </summary>
		private void SetThemeOverlayColorChip(bool focus)
		{
			if (imageBox != null)
			{
				if (focus)
				{
					imageBox.ThemeColor["OverlayColor"].ColorChip = "CC_Basic2100";
				}
				else
				{
					imageBox.ThemeColor["OverlayColor"].ColorChip = "CC_Basic1100";
				}
			}
		}

		/// <summary>
		/// Create the tooltip from the entity title and attach it
		/// </summary>
		/// <param name="entityData"></param>
		/// <param name="tooltipDirection"></param>
		public void SetContentToolTip(EntityData entityData, Tooltip.ArrowImagePosition tooltipDirection)
		{
			// The tooltip is built only on the first call; later calls detach and re-attach that
			// same tooltip, so its title stays the one parsed first and only the arrow direction
			// changes.
			if (tooltip == null)
			{
				JObject json = JObject.Parse(entityData.Entity.CurrentElement?.UIJson);
				// A JSON without a "title" key gives a null title.
				string title = json["title"]?.ToString();
				tooltip = new Tooltip("C_TooltipMultiLine_02", title);
				tooltip.MultiLineMaxWidth = 24;
				tooltip.PointSize = 24;
				tooltip.MaximumUnitSize = new UnitSize(24, 15);
				tooltip.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_LAYOUT_PARAM;
				tooltip.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_LAYOUT_PARAM;

				TextBox textBox = tooltip.GetElement("Label") as TextBox;
				if (textBox != null)
				{
					textBox.HorizontalAlign = HorizontalAlignment.Center;
					textBox.VerticalAlign = VerticalAlignment.Center;
					textBox.OverflowOption = TextOverflowOption.Clip;
					textBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
					textBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				}
			}
			else if (tooltip != null)
			{
				DettachTooltip(tooltip);
			}

			// Attaching runs on every call, so the arrow follows the latest tooltipDirection.
			AttachTooltip(tooltip, tooltipDirection);
		}

		/// <summary>
		/// Set entity icon and tooltip
		/// </summary>
		/// <param name="entityData"></param>
		public void SetData(EntityData entityData, Tooltip.ArrowImagePosition tooltipDirection)
		{
			JObject json;
			json = JObject.Parse(entityData.Entity.CurrentElement?.UIJson);

			// Only listed entity classes show a tooltip; for any other class a tooltip left over
			// from earlier data is detached.
			if (ContextualMenuContentConstants.ToolTipCaseClassIdList.Contains(entityData.Entity.ClassID))
			{
				SetContentToolTip(entityData, tooltipDirection);
			}
			else if (tooltip != null)
			{
				DettachTooltip(tooltip);
			}

			if (imageBox != null)
			{
				// Entity icons come from the "focused_icon" URL in the UI JSON, are cut by the
				// app-icon alpha mask and are drawn with the overlay colour off.
				imageBox.ResourceUrl = json["focused_icon"]?.ToString();
				imageBox.AlphaMaskUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "appicon_masking/multiview_appicon_masking_448.png");
				imageBox.UseOverlayColor = false;
			}
			// Stored so that a later tap raises OnEntityTouchEvent with this entity.
			this.entityData = entityData;
		}

		public void SetData(ContentData contentData)
		{
			string imageUrl = contentData.ContentImage;

			// The screen-switch action is shown with the PIP-switch icon image.
			if (imageUrl == "contextual_menu/multiview_icon_screen_switch")
			{
				imageUrl = "contextual_menu/multiview_icon_pipswitch";
			}

			if (imageBox != null)
			{
				// The image is loaded as .png on Tizen Lite and as .svg otherwise, and content
				// icons keep the overlay colour on so the focus chips tint them.
				imageBox.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", imageUrl + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
				imageBox.UseOverlayColor = true;
			}
			this.contentData = contentData;
		}
	}
}
