/*
 * Shows a bookmark tile that stacks a title and an optional subtitle in a vertical linear layout
 * inside the base view's image box. Create builds the layout and both text boxes. UpdateView then
 * fills their text from the entity's UI JSON, and UpdateTextLayout re-attaches them, so each
 * rebind rebuilds the stack to match the data. CalculateImageSize scales a fixed 52×22 unit size
 * to the parent height, and the resulting viewSize also sizes the text layout. Focus changes are
 * forwarded to both text boxes.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
	internal class VPHomeBookMarkView : VPHomeImageView
	{
		public static readonly string CLASS_ID = "BookmarkContent";
		public static readonly string DOXYGEN = "This ViewPlugin is used to display Bookmark in Contents Browser.";

		private static readonly int  imageBoxHeight = 22;
		private static readonly int  contentPreviewWidth = 52;
		private static readonly UnitSize unfocusedSize = new UnitSize(contentPreviewWidth, imageBoxHeight);

		Layout textFlexV;
		TextBox title;
		TextBox subtitle;

		public VPHomeBookMarkView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
		}

		public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
		{
			FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
			return new VPHomeBookMarkView(parent, CLASS_ID, instanceId);
		}

		public override void Create(FluxView myView, Entity entity)
		{
			FSLogger.DebugC($"Create: {ClassID} - {InstanceID}");
			base.Create(myView, entity);


			using (CheckTime checkTime = new CheckTime("Create BookMarkContentView"))
			{
				textFlexV = new Layout(LayoutTypes.Linear)
				{
					LayoutParam =
					{
						WidthResizePolicy = ResizePolicyTypes.FillToParent,
						HeightResizePolicy = ResizePolicyTypes.FillToParent,
						ItemGap = 1,
						Align = Aligns.VerticalCenter
					},
					Name = "textFlexV"
				};
				mainImageBox.Add(textFlexV);

				// The text boxes are not attached here; UpdateTextLayout adds them once the text
				// is known.
				title = new TextBox("C_TextBoxSingleLine_01")
				{
					Name = "title",
					HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
					ThemeTextColorChip = "CC_Basic1100",
					PointSize = Constant.T28,
					UnitSizeHeight = 6,
					UnitSizeWidth = contentPreviewWidth-4,
					TextWeight="QuavilorOneUI_700",
					OverflowOption = OverflowOptions.Ellipsis,
				};
				title.InputEnabler["Touch"] = false;
				title.InputEnabler["Tap"] = false;
                title.UpdateLayout();

                subtitle = new TextBox("C_TextBoxMultiLine_01")
				{
					Name = "subtitle",
					HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
					ThemeTextColorChip = "CC_Basic1100",
					PointSize = Constant.T16,
					UnitSizeHeight = 8,
					UnitSizeWidth = contentPreviewWidth-4,
                    TextWeight = "QuavilorOneUI_500",
                    OverflowOption = OverflowOptions.Wrap,
				};

				subtitle.InputEnabler["Touch"] = false;
				subtitle.InputEnabler["Tap"] = false;
                subtitle.UpdateLayout();

				textFlexV.UpdateLayout();
			}

		
			// Binding runs outside the creation timing block and is measured under its own
			// CheckTime.
			UpdateView(entity);
		}

		void UpdateTextLayout()
		{
			// Both boxes are detached first, so re-adding them always gives title then subtitle,
			// and a subtitle that has become empty drops out of the stack.
			subtitle.Unparent();
			title.Unparent();
			textFlexV.UnitSize = viewSize;
			// Each text width is the view width less 4 units, matching the contentPreviewWidth-4
			// used at creation.
			title.UnitSizeWidth = viewSize.Width - 4;
            title.PointSize = PortraitMode ? Constant.T24 : Constant.T28;
			subtitle.UnitSizeWidth = viewSize.Width - 4;
			if (string.IsNullOrEmpty(subtitle.Text))
			{
				textFlexV.Add(title);
				textFlexV.UpdateLayout();
			}
			else
			{
				textFlexV.Add(title);
				textFlexV.Add(subtitle);
				textFlexV.UpdateLayout();
			}
            

        }

		void UpdateView(Entity entity)
		{
			using (CheckTime checkTime = new CheckTime("BindData BookMarkContentView"))
			{

				JObject uiJsonObject = JObject.Parse(entity?.CurrentElement?.UIJson);

				// Title
				title.Text = uiJsonObject["title"]?.ToString() ?? string.Empty;
				// The ?? fallback keeps both texts non-null, so UpdateTextLayout's check only
				// tells empty text from real text.
				subtitle.Text = uiJsonObject["subtitle"]?.ToString() ?? string.Empty;
				FSLogger.DebugC($"title  = {title.Text}, subtitle = {subtitle.Text}");
				UpdateTextLayout();
			}
		}

		public override void Destroy()
		{
			FSLogger.DebugC($"Destroy {ClassID} - {InstanceID}");
			// The text boxes are disposed before the layout that holds them, and all three before
			// base.Destroy.
			EraseUtil.DisposeAndEraseComponent(ref title);
			EraseUtil.DisposeAndEraseComponent(ref subtitle);
			EraseUtil.DisposeAndEraseLayout(ref textFlexV);
			base.Destroy();
		}

		public override void OnFocused(bool notifyEvent = true)
		{
			FSLogger.DebugC($"OnFocused {ClassID} - {InstanceID}");
			base.OnFocused(notifyEvent);
			// Focus goes to the text boxes after the base view, and OnUnfocused removes it in the
			// same order.
			title.SetFocus();
			subtitle.SetFocus();
		}

		public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
		{
			FSLogger.DebugC($"OnUnfocused {ClassID} - {InstanceID}");
			base.OnUnfocused(selected, notifyEvent);
			title.KillFocus();
			subtitle.KillFocus();
		}

		public override void Update(Entity entity)
		{
			FSLogger.DebugC($"Update {ClassID} - {InstanceID}");
			base.Update(entity);
			UpdateView(entity);
		}

		public override Tizen.TV.FLUX.UnitSize CalculateImageSize(string imagePath)
		{
			// The image path is not used; without a parent height, the fixed 52×22 size applies.
			if (ParentHeight == 0)
			{
				viewSize = unfocusedSize;
			}
			else
			{
				// The fixed 52:22 ratio is scaled with integer division: height 44 gives 52*44/22
				// = 104, and height 30 gives 1560/22 = 70, truncated.
				viewSize = new UnitSize(unfocusedSize.Width * ParentHeight / unfocusedSize.Height, ParentHeight);
			}
			return viewSize;
		}

		public override string Doxygen()
		{
			return DOXYGEN;
		}
	}
}
