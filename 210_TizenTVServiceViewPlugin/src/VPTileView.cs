/*
 * Two view plugins built on ViewPluginBase, each created through a static Alloc factory that
 * passes its CLASS_ID to the constructor. VPTileView reads icon paths and an optional "extension"
 * object from the entity's UI JSON into protected fields. Its UpdateSize lets a caller swap the
 * view's unit size between a landscape and a portrait size. VPTermsGuideView builds a nested
 * layout holding one text box in Create, fills the title and background from the JSON on every
 * update, and resizes every layer when the portrait mode differs from the last one applied.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
	public class VPTileView : ViewPluginBase
	{
		public static readonly string CLASS_ID = "VPTileView";
		public static readonly string DOXYGEN =
		"This ViewPlugin is base of Workspace GUI guide";


		/// <summary>
		/// Singleton fetched once in the constructor; UpdateBaseView uses it to turn the JSON icon
		/// values into local image paths.
		/// </summary>
		protected ResourceManager rmInstance = null;

		protected string focusedImage = null;
		/// <summary>
		/// Starts as an empty string rather than null and is only refilled in work mode, so outside
		/// work mode it keeps its earlier value.
		/// </summary>
		protected string focusedImage_portrait = "";
		protected string unfocusedImage = null;
		protected string bgImage = null;
		protected string bgImage_portrait = null;
		protected string bgImage_current = null;
		protected string typeText = null;
		/// <summary>
		/// Last mode UpdateSize applied; sizes are only reassigned when PortraitMode differs from
		/// it, or on a forced call.
		/// </summary>
		protected bool currentPortraitMode = false;

		public VPTileView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
			FSLogger.Debug("");
			this.rmInstance = ResourceManager.GetInstance();
		}

		public override string Doxygen()
		{
			return DOXYGEN;
		}

		public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
		{
			FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
			ViewPluginBase t = new VPTileView(parent, CLASS_ID, instanceId);
			return t;
		}

        /// <summary>
        /// Execution only reaches OnSelected while the page has no menu displayed, so an execute
        /// event behind an open menu is ignored.
        /// </summary>
        protected void Component_Execute(object sender, Component.ExecuteEventArgs e)
        {
            FSLogger.Debug("Component_Execute");
            if (!Page.CurrentState.MenuDisplayed)
            {
                OnSelected();
            }
        }

        public override void Create(FluxView myView, Entity entity)
		{
			FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);

            PresetConfig.Init();
			base.Create(myView, entity);

            // In work mode the focus outline uses the pixel line effect instead of the base
            // default.
            if (ResourcePConScreen.workMode)
			    FocusLine = FocusLineEffect.PIXEL_LINE;
		}

		public override void Update(Entity entity)
		{
			FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
			base.Update(entity);
			// The base update runs first, then the icon fields are re-read from the new entity's
			// JSON.
			UpdateBaseView(entity);
		}

		public override UnitSize UnfocusedUnitSize()
		{
			// Falls back to a 0x0 size when no view is attached yet.
			return MyFluxView?.UnitSize ?? new UnitSize(0, 0);
		}

		#region private block
		protected void UpdateBaseView(Entity entity)
		{
			// The JSON is parsed fresh on each update, and the fields below are overwritten from
			// it.
			var jsonObject = JObject.Parse(entity?.CurrentElement?.UIJson);
            // A missing icon key passes null for that argument; both resolved paths come back
            // through the out fields.
            rmInstance.GetLocalPath(entity, jsonObject["focused_icon"]?.ToString(), jsonObject["unfocused_icon"]?.ToString(), out focusedImage, out unfocusedImage);
            bgImage = jsonObject["unfocused_bg_icon"]?.ToString();
			// Portrait keys are read only in work mode; otherwise the portrait fields keep
			// whatever they held before.
			if(ResourcePConScreen.workMode)
			{
				bgImage_portrait = jsonObject["unfocused_bg_icon_portrait"]?.ToString();
				focusedImage_portrait = jsonObject["focused_icon_portrait"]?.ToString();
			}
			// typeText changes only when an extension object is present; without one it keeps the
			// previous value.
			if (jsonObject["extension"] != null)
			{
				var extension = jsonObject["extension"]?.ToObject<Extension>();
				typeText = extension.Device_type_text;
				FSLogger.Debug("device_type_text : " + typeText);
			}
		}

		/// <summary>
		/// Example: with currentPortraitMode false and PortraitMode true, portraitSize is applied
		/// and true is returned; a second call in the same mode returns false unless forced, so the
		/// return value tells the caller whether the size was reassigned.
		/// </summary>
		public bool UpdateSize(UnitSize totalSize, UnitSize portraitSize, bool forced= false)
		{
			FSLogger.Debug(string.Format("UpdateSize currentPortraitMode : {0} PortraitMode : {1}", currentPortraitMode, PortraitMode));
            if (forced || (currentPortraitMode != PortraitMode))
            {
                currentPortraitMode = PortraitMode;
                MyFluxView.UnitSize = currentPortraitMode ? portraitSize : totalSize;
                return true;
            }
            return false;
		}

		#endregion private block
	}

	/// <summary>
	/// Target type for the JSON "extension" object; Device_type_text defaults to an empty string
	/// when the key is absent.
	/// </summary>
	public class Extension
	{
		public bool Is_lock { get; set; }
		public string Device_type_text { get; set; } = "";
		public string Source_icon_url { get; set; }
	}


	public class VPTermsGuideView : ViewPluginBase
	{
		public static readonly string CLASS_ID = "TermsGuideView";
		public static readonly string DOXYGEN_TERMS_GUIDE =
		"This ViewPlugin is used to display preview for setup(ex: SmartThings setup).\n" +
		"@Required Item : unfocused_bg_icon, title, \n@Extension : btn_text";

		private Layout mainFrame = null;
		private Layout bgLayout = null;
		private Layout textLayout = null;
		private TextBox guideMain = null;

		/// <summary>
		/// In landscape the frame, text layout and text box all share 220x14 with font T24; the
		/// portrait set below narrows them to 115x14 with T20.
		/// </summary>
		private readonly UnitSize totalSize = new UnitSize(220, 14);
		private readonly UnitSize textLayoutSize = new UnitSize(220, 14);
		private readonly UnitSize mainTextSize = new UnitSize(220, 14);
		private readonly int textTopFont = Constant.T24;

		private readonly UnitSize totalSize_Portrait = new UnitSize(115, 14);
		private readonly UnitSize textLayoutSize_Portrait = new UnitSize(115, 14);
		private readonly UnitSize mainTextSize_Portrait = new UnitSize(115, 14);
		private readonly int textTopFont_Portrait = Constant.T20;

		/// <summary>
		/// Starts false, so the first non-forced UpdateSize in landscape changes nothing and the
		/// landscape sizes from Create stay in place.
		/// </summary>
		bool currentPortraitMode = false;

		public VPTermsGuideView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
			FSLogger.Debug("VPTermsGuideView");
		}

		public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
		{
			FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
			ViewPluginBase t = new VPTermsGuideView(parent, CLASS_ID, instanceId);
			return t;
		}
		public override string Doxygen()
		{
			return DOXYGEN_TERMS_GUIDE;
		}
		public override void Create(FluxView myView, Entity entity)
		{
			FSLogger.Debug("[qxz]Create: " + ClassID + " - " + InstanceID);
			base.Create(myView, entity);
			UpdateByRotation = true;
			// The tree is mainFrame holding bgLayout, which holds textLayout, which holds
			// guideMain; only mainFrame is added to the view directly.
			mainFrame = new Layout(LayoutTypes.LAYOUT_TYPE_VERTICAL_FLOW)
			{
				Name = "MainFrameLayout",
				UnitSize = totalSize,
			};
			mainFrame.LayoutParam.Align = Aligns.CENTER_VERTICAL;
			myView.Add(mainFrame);

			bgLayout = new Layout(LayoutTypes.LAYOUT_TYPE_HORIZONTAL_FLOW)
			{
				Name = "bgLayut",
				UnitSize = totalSize
			};
			bgLayout.LayoutParam.ItemGap = 0;
			bgLayout.LayoutParam.Align = Aligns.CENTER_VERTICAL;
			bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
			mainFrame.Add(bgLayout);

			textLayout = new Layout(LayoutTypes.LAYOUT_TYPE_HORIZONTAL_FLOW)
			{
				Name = "textLayout",
				UnitSize = textLayoutSize
			};
			textLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
			textLayout.LayoutParam.ItemGap = 2;
			textLayout.LayoutParam.Align = Aligns.LEFT;
			bgLayout.Add(textLayout);
			// Inner layout is updated before its parent so the parent measures the child's final
			// size.
			textLayout.UpdateLayout();
			bgLayout.UpdateLayout();

			// CreateParts must come before UpdateView, since UpdateView and UpdateSize dereference
			// guideMain.
			CreateParts();
			UpdateView(entity);
		}

		private void CreateParts()
		{
			// Shrink lets a long title fit the fixed 14-unit-high box instead of overflowing it.
			guideMain = new TextBox("C_TextBoxMultiLine_01")
			{
				UnitSize = mainTextSize,
				TextWeight = "QuavilorOneUI_400",
				PointSize = textTopFont,
				OverflowOption = TextBox.OverflowOptions.Shrink,
				HorizontalAlign = HorizontalAlignment.Center,
			};

			this.guideMain.ThemeColor["TextColor"].ColorChip = "CC_Basic150";
			textLayout.Add(guideMain);
			textLayout.UpdateLayout();
			bgLayout.UpdateLayout();
		}

		public override void Destroy()
		{
			FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
			// Children are disposed from the innermost outward before the base cleanup runs.
			EraseUtil.DisposeAndErase(ref guideMain);
			EraseUtil.DisposeAndErase(ref textLayout);
			EraseUtil.DisposeAndErase(ref bgLayout);
			base.Destroy();
		}

		private void UpdateSize(bool forced=false)
		{
			FSLogger.Debug(string.Format("UpdateSize VPTermsGuideView currentPortraitMode : {0} PortraitMode : {1}" , currentPortraitMode, PortraitMode));

			if (forced || (currentPortraitMode != PortraitMode))
			{
				this.currentPortraitMode = this.PortraitMode;
				// All five sizes and the font change together, so every layer matches the same
				// orientation.
				MyFluxView.UnitSize = this.currentPortraitMode ? this.totalSize_Portrait : this.totalSize;
				bgLayout.UnitSize = this.currentPortraitMode ? this.totalSize_Portrait : this.totalSize;
				mainFrame.UnitSize = this.currentPortraitMode ? this.totalSize_Portrait : this.totalSize;
				textLayout.UnitSize = this.currentPortraitMode ? this.textLayoutSize_Portrait : this.textLayoutSize;
				guideMain.UnitSize = this.currentPortraitMode ? this.mainTextSize_Portrait : this.mainTextSize;
				guideMain.PointSize = this.currentPortraitMode ? this.textTopFont_Portrait : this.textTopFont;
				// The text box is refreshed first, then the layouts recompute their sizes from it.
				guideMain.Update();
				mainFrame.UpdateLayout();
				textLayout.UpdateLayout();
				bgLayout.UpdateLayout();
			}
		}

		public override void Update(Entity entity)
		{
			FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
			base.Update(entity);
			UpdateView(entity);
		}

		private void UpdateView(Entity entity)
		{
			// Sizes are settled before the title and background are applied.
			UpdateSize();
			var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(entity?.CurrentElement?.UIJson);
			// This guide tile is display-only: it cannot take focus and is marked not to scale.
			this.Focusable = false;
			NoScale = true;
			guideMain.Text = jsonObject["title"]?.ToString();
			this.bgLayout.BackgroundImage = jsonObject["unfocused_bg_icon"]?.ToString();
			guideMain.UpdateLayout();
			bgLayout.UpdateLayout();
		}

		public override UnitSize UnfocusedUnitSize()
		{
			// Returns the size UpdateSize last assigned, either 220x14 or 115x14.
			return MyFluxView.UnitSize;
		}
	}
}
