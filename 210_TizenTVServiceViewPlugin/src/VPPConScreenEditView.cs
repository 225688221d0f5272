/*
 * Provides a home-screen tile that shows either an edit button with a divider or an
 * overlay-coloured image tile, switched by the shared ResourcePConScreen.workMode flag, plus a
 * tooltip hung below it. Create registers the view for PS events, builds the tooltip container
 * (and the divider in work mode) and ends with UpdateView, which Update also calls for each new
 * entity. UpdateView parses the entity's UI JSON to resize the layouts, to show or hide the
 * divider from group_divider and to rebuild the tooltip when extension.tooltip_msg changes. Focus
 * handlers show or hide the tooltip through tooltipVisible, a touch-down sends ADD_FACTORY_ICON
 * and selects the tile, and Destroy unregisters and disposes what Create and UpdateView built.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Components.PConScreen;

//using static Tizen.TV.Service.CoBA.Common.Global; // (not declared by any part, and the file uses nothing of it)
//using static Tizen.TV.FLUX.Fluxel; // (not declared by any part, and the file uses nothing of it)
using Tizen.NUI;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Uses imageTile, editButton, editLayout, bgLayout and viewSize from the base tile; the PS
    /// event listener added in Create is removed again in Destroy.
    /// </summary>
    public class VPPConScreenEditView : VPHomeImageTileBasic03, IPSEventChanged
	{
		public static readonly string CLASS_ID = "PConScreenEditView";
		public static readonly string DOXYGEN = "This ViewPlugin is used to display VPHomeLauncherEditView in Home.\n@Required Item : focused_icon extension : tooltip_msg\n";
		// tooltip
		Tooltip tooltip = null;
		/// <summary>
		/// Text the current tooltip was built with; UpdateView compares the incoming message
		/// against it to decide whether to rebuild the tooltip.
		/// </summary>
		string tooltipText = null;
		/// <summary>
		/// Container for the tooltip: TopCenter pivot on a BottomCenter parent origin hangs it just
		/// below whatever it is attached to.
		/// </summary>
		Layout tooltipLayout = null;
		/// <summary>
		/// Set by UpdateView when a non-blank message arrives; OnFocused shows the tooltip only
		/// while this is true.
		/// </summary>
		bool tooltipVisible = false;

		/// <summary>
		/// Created only in work mode and left null otherwise, which is why Destroy null-checks both
		/// before disposing.
		/// </summary>
		protected ImageBox dividerImage = null;
		protected Layout dividerLayout = null;

		public VPPConScreenEditView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
			FSLogger.Debug("");
		}


		public override void Create(FluxView myView, Entity entity)
		{
            Singleton<PSEventManager>.GetInstance().RegisterPSEventListener(this);

            base.Create(myView, entity);
            FSLogger.Info("[dev]custom edit update");

            // Work mode: the edit button gets the touch handler and the tooltip, scaled to 0.5 in
            // portrait and 0.724 otherwise, the same values UpdateView reapplies.
            if (ResourcePConScreen.workMode == true)
            {
                //Disable focus shadow for edit button
                UIPlate bgImage = this.editButton.GetElement("Background") as UIPlate;
                if (bgImage != null)
                {
                    bgImage.UpdateStateProperty(StateUtility.StateAll, "Shadow2Visible", false);
                    bgImage.UpdateStateProperty(StateUtility.StateAll, "StrokeVisible", false);
                    bgImage.UpdateStateProperty(StateUtility.StateAll, "Shadow1Visible", false);
                }
                this.editButton.TouchEvent += ImageTile_TouchEvent;
                tooltipLayout = new Layout()
                {
                    PivotPoint = PivotPoint.TopCenter,
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PositionUsesPivotPoint = true,
                    Scale = this.PortraitMode ? new Vector3(0.5f, 0.5f, 1f) : new Vector3(0.724f, 0.724f, 1f)
                };
                tooltipLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToItem;
                tooltipLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToItem;
                tooltipLayout.LayoutParam.Padding.Top = 1;
                // Adding the layout as a child of the edit button positions it relative to the
                // button; it is hidden at once so it appears only when OnFocused finds
                // tooltipVisible set.
                this.editButton.Add(tooltipLayout);

                this.editButton.UpdateLayout();
                tooltipLayout.Hide();
                tooltipLayout.UpdateLayout();
            }

            else
            {
                // Other mode: the image tile takes the touch handler, its main image gets the
                // CP_Info1100 overlay colour, and the tooltip layout is attached to editLayout
                // instead of a button.
                ImageBox mainImage = this.imageTile.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    mainImage.UseOverlayColor = true;
                    mainImage.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
                }
                this.imageTile.TouchEvent += ImageTile_TouchEvent;
                tooltipLayout = new Layout()
                {
                    PivotPoint = PivotPoint.TopCenter,
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PositionUsesPivotPoint = true,

                    Scale = new Vector3(0.724f, 0.724f, 1f)
                };
                tooltipLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToItem;
                tooltipLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToItem;
                tooltipLayout.LayoutParam.Padding.Top = 1;
                this.editLayout.Attach(tooltipLayout);

            }

            if (ResourcePConScreen.workMode == true)
            {
                // The divider starts one unit wide and as tall as viewSize; UpdateView replaces
                // these sizes with DividerSize values when it resizes.
                dividerLayout = new Layout(LayoutTypes.Horizontal);
                dividerLayout.LayoutParam.Align = Aligns.MidForward;

                this.bgLayout.Add(dividerLayout);

                dividerImage = new ImageBox("C_ImageBox_01")
                {
                    Name = "ImageBox"
                };
                dividerImage.ResourceUrl = ResourcePConScreen.GetImageResource("img_divider_horizontal.png");

                dividerLayout.UnitSize = new UnitSize(1, viewSize.Height);
                dividerImage.UnitSize = new UnitSize(1, viewSize.Height);

                this.dividerLayout.Add(dividerImage);

                dividerLayout.UpdateLayout();
                dividerImage.UpdateLayout();
            }
            else
            { tooltipLayout.Hide(); }

            // Must run after the objects above exist, since UpdateView dereferences tooltipLayout
            // and, in work mode, dividerLayout and dividerImage.
            UpdateView(entity);

        }

        /// <summary>
        /// Acts only when the first touch point is Down and no menu is displayed: it publishes
        /// ADD_FACTORY_ICON with this entity, then selects. Returning true consumes every touch
        /// state, including the ones it ignores.
        /// </summary>
        bool ImageTile_TouchEvent(object source, View.TouchEventArgs e)
        {
            FSLogger.Debug("VPHomeImageTileBasic03 ImageTile_TouchEvent " + e.Touch.GetState(0).ToString());
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                FSLogger.Debug(string.Format("ImageTile_TouchEvent PointStateType.Up excute : {0}", FocusManager.Instance.GetCurrentFocusView()?.ID));

                if (CurrentState.MenuDisplayed == false)
                {
                    Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.ADD_FACTORY_ICON, MyEntity);
                    OnSelected();
                }
            }
            return true;
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPPConScreenEditView(parent, CLASS_ID, instanceId);
        }

        public override void OnSelected()
        {
            FSLogger.Error("[dev]edit button OnSelected");

            base.OnSelected();

            // Outside work mode selection locks the tile and its host component: selected, not
            // focusable and not sensitive; OnUnfocused releases this lock.
            if (ResourcePConScreen.workMode == false)
            {

                imageTile.Selected = true;
                imageTile.Focusable = false;

                Component component = this.MyFluxView as Component;
                if (component != null)
                {
                    component.Selected = true;
                    component.Focusable = false;
                    component.Sensitive = false; //must be false to revent play UnSelect animation whole item
                }
                imageTile.Sensitive = false; //must be false to revent play UnSelect animation whole item

            }

        }

        public override void OnFocused(bool notifyEvent = true)
		{
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID) ;
			base.OnFocused(notifyEvent);
			// Clears the shared last-button name whenever this tile takes focus.
			ResourcePConScreen.lastButtonName = null;
            if (tooltipVisible)
            {
                tooltipLayout.Show();
            }

        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug(string.Format("OnUnfocused {0} - {1} selected : {2}, CurrentState.MenuDisplayed {3}", ClassID, InstanceID, selected, CurrentState.MenuDisplayed));
            base.OnUnfocused(selected, notifyEvent);

            if (ResourcePConScreen.workMode == false)
            {

                // The tile's selected state follows the argument, but the lock below is released
                // only when the tile was not selected and no menu is shown; otherwise the state
                // set by OnSelected stays.
                imageTile.Selected = selected;

                if (selected == false
                    && CurrentState.MenuDisplayed == false
                )
                {
                    FSLogger.Debug("OnUnfocused imageTile.Sensitive " + ClassID + " - " + InstanceID + " ");
                    imageTile.Focusable = true;

                    Component component = this.MyFluxView as Component;
                    if (component != null)
                    {
                        component.Selected = false;
                        component.Focusable = true;
                        component.Sensitive = true;  //must be TRUE to revent play UnSelect animation whole item
                    }
                    imageTile.Sensitive = true; //must be TRUE to revent play UnSelect animation whole item

                }
           
                // The tooltip is hidden on every unfocus in both modes; OnFocused brings it back
                // if tooltipVisible.
                this.tooltipLayout.Hide();
            }
            else { tooltipLayout.Hide(); }
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// The resize block runs only when the host view's UnitSize differs from viewSize. In work
        /// mode it sets that UnitSize to TotalSize or TotalSize_portrait, so when those differ from
        /// viewSize the block runs again on every update.
        /// </summary>
        void UpdateView(Entity entity)
        {
            
            var rootObj = JObject.Parse(entity?.CurrentElement?.UIJson);

            if (this.MyFluxView.UnitSize != viewSize)
            {
                this.MyFluxView.UnitSize = viewSize;
                this.bgLayout.UnitSize = viewSize;
                this.editLayout.UnitSize = viewSize;
                if (ResourcePConScreen.workMode == true)
                {
                    this.MyFluxView.UnitSize = this.PortraitMode ? TotalSize_portrait : TotalSize;
                    this.bgLayout.UnitSize = this.PortraitMode ? TotalSize_portrait : TotalSize;
                    this.editLayout.UnitSize = this.PortraitMode ? editButtonSize_potrait : editButtonSize;
                    // The divider layout is one unit wider than the divider image, leaving room
                    // for the left padding of 1 (portrait) or 2.
                    this.dividerLayout.UnitSize = this.PortraitMode ? new UnitSize(DividerSize_portrait.Width + 1, DividerSize_portrait.Height) : new UnitSize(DividerSize.Width + 1, DividerSize.Height);
                    this.dividerImage.UnitSize = this.PortraitMode ? DividerSize_portrait : DividerSize;
                    this.dividerImage.ScaleType = ImageBox.ScaleTypes.ScaleToFill;
                    this.dividerLayout.LayoutParam.Align = Aligns.CenterForward;
                    this.dividerLayout.LayoutParam.Padding.Left = this.PortraitMode ? 1 : 2;
                    this.editLayout.LayoutParam.Align = Aligns.MidForward;
                    this.bgLayout.LayoutParam.Align = Aligns.CenterForward;
                    this.editButton.UnitSize = this.PortraitMode ? editButtonSize_potrait : editButtonSize;
                    this.tooltipLayout.Scale = this.PortraitMode ? new Vector3(0.5f, 0.5f, 1f) : new Vector3(0.724f, 0.724f, 1f);
                    // Only the exact string "false" hides the divider; a missing key or any other
                    // value shows it.
                    if (rootObj["group_divider"]?.ToString() == "false")
                    {
                        this.dividerImage.Hide();
                    }
                    else
                    {
                        this.dividerImage.Show();
                    }


                    this.tooltipLayout.UpdateLayout();
                    this.editButton.UpdateLayout();
                    this.dividerLayout.UpdateLayout();
                    this.dividerImage.UpdateLayout();
                }
                else
                {
                    // Square image tile three units smaller than the view height, e.g. a height of
                    // 20 gives a 17 by 17 tile.
                    this.imageTile.UnitSize = new UnitSize(viewSize.Height - 3, viewSize.Height - 3);
                    this.imageTile.UpdateLayout();
                }
                this.editLayout.UpdateLayout();
                this.bgLayout.UpdateLayout();
            }

            // A missing extension object leaves tooltip_data null, which the blank-message branch
            // below treats as no tooltip.
            var tooltip_data = rootObj["extension"]?.ToObject<ToolTipExtension>();

            if (ResourcePConScreen.workMode == true)
            {
                #region Accessibility
                int isAccessibility = 0;
                // A high-contrast value of 1 turns the button's shadows and stroke back on; any
                // other value turns them off again, matching the state Create sets.
                SystemConfigUtil.Instance.GetVconfHighContrast(out isAccessibility);
                if (isAccessibility == 1)
                {
                    FSLogger.Error("[dev]HighContrast mode");
                    UIPlate bgImage = this.editButton.GetElement("Background") as UIPlate;
                    if (bgImage != null)
                    {
                        bgImage.UpdateStateProperty(StateUtility.StateAll, "Shadow2Visible", true);
                        bgImage.UpdateStateProperty(StateUtility.StateAll, "StrokeVisible", true);
                        bgImage.UpdateStateProperty(StateUtility.StateAll, "Shadow1Visible", true);
                    }
                }
                else
                {
                    //Disable focus shadow for edit button
                    UIPlate bgImage = this.editButton.GetElement("Background") as UIPlate;
                    if (bgImage != null)
                    {
                        bgImage.UpdateStateProperty(StateUtility.StateAll, "Shadow2Visible", false);
                        bgImage.UpdateStateProperty(StateUtility.StateAll, "StrokeVisible", false);
                        bgImage.UpdateStateProperty(StateUtility.StateAll, "Shadow1Visible", false);
                    }
                }
                #endregion Accessibility

                // In work mode the first update builds the tooltip here with the incoming message,
                // even a null one. With "Edit" this sets tooltipText to "Edit", so the comparison
                // below sees no change and does not rebuild.
                if (tooltip == (Tooltip)null)
                {
                    tooltipText = (tooltip_data?.Tooltip_msg);
                    tooltip = new Tooltip("C_TooltipMultiLine_02", tooltipText)
                    {
                        ArrowPosition = Tooltip.ArrowImagePosition.Top
                    };
                    FSLogger.Error("[dev]tooltip create " + tooltipText);
                    tooltip.InputEnabler["Touch"] = false;
                    tooltip.InputEnabler["Tap"] = false;
                    tooltip.MultiLineMaxWidth = 50;
                    tooltip.UnitSize = new UnitSize(8, 8);
                    this.tooltipLayout.Add(tooltip);
                    this.tooltipLayout.UpdateLayout();
                    tooltip.UpdateLayout();
                }
            }
            // A non-blank message rebuilds the tooltip only when its text changed; outside work
            // mode the first message always differs from the initial null, so CreateTooltip builds
            // the single-line tooltip then. A blank message keeps any existing tooltip but hides
            // its layout.
            if (!string.IsNullOrWhiteSpace(tooltip_data?.Tooltip_msg))
            {
                if (tooltipText != tooltip_data.Tooltip_msg)
                {
                    tooltipText = tooltip_data.Tooltip_msg;
                    DestroyTooltip();
                    CreateTooltip();
                }
                tooltipVisible = true;
                tooltip.UpdateLayout();

            }
            else
            {
                tooltipVisible = false;
                tooltipLayout.Hide();
            }
            tooltipLayout.UpdateLayout();
        }
        /// <summary>
        /// Disposing through ref also nulls the field, which lets CreateTooltip's null check pass
        /// afterwards.
        /// </summary>
        void DestroyTooltip()
        {
            if (tooltip != (Tooltip)null)
            {
                EraseUtil.DisposeAndEraseComponent(ref tooltip);
            }
        }
        /// <summary>
        /// Does nothing while a tooltip exists. Work mode builds the multi-line tooltip with the
        /// same input, width and size settings as UpdateView's first creation; the other mode
        /// builds a single-line one with defaults.
        /// </summary>
        void CreateTooltip()
        {
            if (tooltip == (Tooltip)null)
            {
                if (ResourcePConScreen.workMode == true)
                {
                    tooltip = new Tooltip("C_TooltipMultiLine_02", tooltipText)
                    {
                        ArrowPosition = Tooltip.ArrowImagePosition.Top
                    };
                    FSLogger.Error("[dev]tooltip create "+tooltipText);
                    tooltip.InputEnabler["Touch"] = false;
                    tooltip.InputEnabler["Tap"] = false;
                    tooltip.MultiLineMaxWidth = 50;
                    tooltip.UnitSize = new UnitSize(8, 8);
                    this.tooltipLayout.Add(tooltip);
                    this.tooltipLayout.UpdateLayout();
                    tooltip.UpdateLayout();
                }
                else
                {
                    tooltip = new Tooltip("C_TooltipSingleLine_01", tooltipText)
                    {
                        ArrowPosition = Tooltip.ArrowImagePosition.Top
                    };
                    this.tooltipLayout.Add(tooltip);
                }

            }
        }

        public override void Destroy()
		{
            // Unregistering first stops PS events from reaching a view being torn down; the
            // tooltip is disposed before the layout that holds it.
            Singleton<PSEventManager>.GetInstance().UnRegisterPSEventListener(this);
            DestroyTooltip();
			EraseUtil.DisposeAndEraseLayout(ref tooltipLayout);
            if (dividerImage != (ImageBox)null)
            {
                EraseUtil.DisposeAndEraseComponent(ref dividerImage);
            }
            if (dividerLayout != (Layout)null)
            {
                EraseUtil.DisposeAndEraseLayout(ref dividerLayout);
            }
            base.Destroy();
		}
		public override string Doxygen()
		{
			return DOXYGEN;
		}
        /// <summary>
        /// Edit on and off toggle sensitivity of the host view; the other listed events are
        /// accepted with no action and return true, while any unlisted event returns false.
        /// </summary>
        public bool OnPSEventChanged(PSEvent e, PSEventArgs args)
        {
            FSLogger.Debug(string.Format("OnPSEventChanged event = {0}", e));
            bool ret = true;
            switch (e)
            {
                case PSEvent.SET_SATTING_ON:
                    break;
                case PSEvent.SET_EDIT_ON:
                    if (MyFluxView != (FluxView)null)
                    {
                        MyFluxView.Sensitive = true;

                    }
                    break;
                case PSEvent.SET_EDIT_OFF:
                    if (MyFluxView != (FluxView)null)
                    {
                        MyFluxView.Sensitive = false;
                    }
                    break;
                case PSEvent.IMAGETILE_FOCUSED:
                    break;
                case PSEvent.IMAGETILE_UNFOCUSED:
                    break;
                case PSEvent.IMAGETILE_SELECTED:
                    break;
                default:
                    ret = false;
                    break;
            }
            FSLogger.Debug(string.Format("ret = {0}", ret));
            return ret;
        }
        
        /// <summary>
        /// Target for the JSON extension object; Newtonsoft matches property names
        /// case-insensitively, so the tooltip_msg key fills Tooltip_msg.
        /// </summary>
        public class ToolTipExtension
        {
            public string Tooltip_msg { get; set; }
        }
	}
}
