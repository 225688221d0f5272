/*
 * Builds and runs one fixed-size search shortcut tile: Create gives the host view a 27x22 unit
 * footprint, puts a transparent image tile inside a vertical layout, places a search icon in the
 * tile's small circle element and sets the search label. The focus callbacks move the circle's top
 * margin and switch the icon overlay color, then forward focus to the tile and the base class.
 * Create and Update both end in UpdateView, which only sets the label again, so the entity's
 * content never changes what is drawn. Every child field starts null and is checked before use, so
 * callbacks that run before Create, or after Destroy, change nothing.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using CBTextResources;
using ContentsBrowser;
using ContentsBrowser.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Instances come from Alloc, and the child views held in the fields below are built in Create
    /// and released in Destroy.
    /// </summary>
    internal class  VPCBSearchShortcut : ViewPluginBase
    {
        /// @brief Class name of this ViewPlugin.
        public static readonly string CLASS_ID = "VPCBSearchShortcut";
        /// @brief Doxygen tag. @see VPHome#Doxygen
        public static readonly string DOXYGEN = "This ViewPlugin is used to display search short cut tile in Contents Browser.";

        /// <summary>
        /// Sizes are in layout units: the tile is 27 wide and 22 high, and the 8x8 icon sits in a
        /// 12x12 circle, leaving (12 - 8) / 2 = 2 units of circle on each side.
        /// </summary>
        private static readonly int SEARCH_SHORTCUT_H = 22;
        private static readonly int SEARCH_SHORTCUT_W = 27;
        private static readonly int SEARCH_SHORTCUT_CIRCLE_W = 12;
        private static readonly int SEARCH_SHORTCUT_CIRCLE_H = 12;
        private static readonly int SEARCH_SHORTCUT_ICON_W = 8;
        private static readonly int SEARCH_SHORTCUT_ICON_H = 8;
        private static readonly int SEARCH_SHORTCUT_ITEM_GAP = 2;

        /// <summary>
        /// One shared size is used for the host view, the background layout and UnfocusedUnitSize,
        /// so all three always report the same footprint.
        /// </summary>
        private static readonly UnitSize unfocusedSize = new UnitSize(SEARCH_SHORTCUT_W, SEARCH_SHORTCUT_H);
        Layout backgroundLayout = null;
        ImageTileBottom tile = null;
        ComponentBase additionalInfo = null;
        ImageBox mainImage = null;
        TextBox textBox = null;

        UIPlate backgroundUIPlate = null;

        public VPCBSearchShortcut(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {

        }

        /// <summary>
        /// Passes the fixed CLASS_ID to the base constructor, so every instance made here reports
        /// the same class identifier.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.InfoC("[CBHome] Alloc %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, instanceId, CLASS_ID);

            return new VPCBSearchShortcut(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.InfoC("[CBHome] Create %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);

            base.Create(myView, entity);
            using (new CheckTime("Create BookMarkContentView"))
            {
                // The host view and the layout both get the 27x22 footprint, and the layout stacks
                // its children from the bottom with a 2-unit gap.
                myView.UnitSize = unfocusedSize;
                this.backgroundLayout = new Layout(LayoutTypes.Vertical);
                this.backgroundLayout.Name = "backgroundLayout";
                this.backgroundLayout.UnitSize = unfocusedSize;
                this.backgroundLayout.LayoutParam.Align = Aligns.Bottom;
                this.backgroundLayout.LayoutParam.ItemGap = SEARCH_SHORTCUT_ITEM_GAP;
                this.backgroundLayout.Focusable = false;
                myView.Add(this.backgroundLayout);

                tile = new ImageTileBottom("C_ImageTileBottom_06");
                if (tile != null)
                {
                    this.tile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                    this.tile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                    // Every checked and unchecked state gets a transparent background and all
                    // states get scale 1, so the tile draws no plate and does not grow when
                    // focused.
                    tile.UpdateStateProperty(StateUtility.Normal, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.Selected, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.Disabled, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.NormalChecked, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.SelectedChecked, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.DisabledChecked, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.StateAll, "Scale", new Vector3(1f, 1f, 1f));
                    tile.Focusable = false;
                    // The circle element is looked up by name and may be missing; in that case no
                    // icon is created and mainImage stays null for the rest of the lifetime.
                    this.additionalInfo = tile.GetElement("AdditionalInfo2");
                    if (additionalInfo != null)
                    {
                        // The 3-unit top margin is the unfocused value, the same one OnUnfocused
                        // restores; OnFocused raises it to 4.
                        additionalInfo.UnitMargin = new Extents(0, 0, 3, 0);
                        additionalInfo.UnitSizeWidth = SEARCH_SHORTCUT_CIRCLE_W;
                        additionalInfo.UnitSizeHeight = SEARCH_SHORTCUT_CIRCLE_H;

                        this.mainImage = new ImageBox();
                        if (this.mainImage != null)
                        {
                            mainImage.UnitSizeWidth = SEARCH_SHORTCUT_ICON_W;
                            mainImage.UnitSizeHeight = SEARCH_SHORTCUT_ICON_H;
                            // Center origin and center pivot, with PositionUsesPivotPoint, keep
                            // the icon centered inside the circle whatever the circle's size.
                            mainImage.ParentOrigin = ParentOrigin.Center;
                            mainImage.PivotPoint = PivotPoint.Center;
                            mainImage.PositionUsesPivotPoint = true;
                            this.mainImage.ResourceUrl = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_mode_search"];
                            this.mainImage.Focusable = false;

                            mainImage.UpdateStateProperty(StateUtility.StateAll, "Scale", new Vector3(1f, 1f, 1f));
                            additionalInfo.Add(this.mainImage);
                        }
                    }

                    // Goes two levels down, TextTile and then MainText; a missing element or a
                    // wrong type at either level yields null, and the margin and scale setup is
                    // skipped.
                    this.textBox = (this.tile.GetElement("TextTile") as TextTileBase)?.GetElement("MainText") as TextBox;
                    if (textBox != null)
                    {
                        textBox.UnitMargin = new Extents(0, 0, 4, 0);
                        textBox.UpdateStateProperty(StateUtility.StateAll, "Scale", new Vector3(1f, 1f, 1f));
                    }
                    // The label is set here and set again by UpdateView at the end of Create, so
                    // both paths give the same text.
                    tile.MainText = Resources.COM_TV_SID_SEARCH;

                    backgroundLayout.Add(tile);
                }
                // Asks the layout to arrange the tile now, before the view's size is written to
                // the log.
                backgroundLayout.UpdateLayout();
                FSLogger.InfoC("[CBHome] Height(%d1)/Width(%d2)", MyFluxView.UnitSize.Height, MyFluxView.UnitSize.Width);
            }
            UpdateView(entity);
        }

        /// <summary>
        /// The entity is not read; the only effect is putting back the fixed search label.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            if (tile != null)
            {
                tile.MainText = Resources.COM_TV_SID_SEARCH;
            }
        }

        /// <summary>
        /// Views are released from the innermost to the outermost, and each field is set to null
        /// afterwards, so a second call skips every block.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.InfoC("[CBHome] Destroy %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);
            if (mainImage != null)
            {
                mainImage.Hide();
                mainImage.Unparent();
                mainImage.Dispose();
                mainImage = null;
            }

            if (textBox != null)
            {
                textBox.Hide();
                textBox.Unparent();
                textBox.Dispose();
                textBox = null;
            }

            if (additionalInfo != null)
            {
                additionalInfo.Hide();
                additionalInfo.Unparent();
                additionalInfo.Dispose();
                additionalInfo = null;
            }

            if (tile != null)
            {
                tile.Hide();
                tile.Unparent();
                tile.Dispose();
                tile = null;
            }

            if (backgroundLayout != null)
            {
                backgroundLayout.Hide();
                backgroundLayout.Unparent();
                backgroundLayout.Dispose();
                backgroundLayout = null;
            }

            if (backgroundUIPlate != null)
            {
                backgroundUIPlate.Hide();
                backgroundUIPlate.Unparent();
                backgroundUIPlate.Dispose();
                backgroundUIPlate = null;
            }
        }

        public override void Hide()
        {
            FSLogger.InfoC("[CBHome] Hide %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);
        }

        public override void Show()
        {
            FSLogger.InfoC("[CBHome] Show %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);

        }

        /// <summary>
        /// Focus only raises the circle's top margin from 3 to 4 and turns the icon overlay black;
        /// the text margin is 4 in both states.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.InfoC("[CBHome] OnFocused %s1 - %s2, Height(%d1),Width(%d2)", MyFluxView.UnitSize.Height, MyFluxView.UnitSize.Width, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);

            if (additionalInfo != null)
            {
                additionalInfo.UnitMargin = new Extents(0, 0, 4, 0);
            }
            if (mainImage != null)
            {
                mainImage.OverlayColor = Color.Black;
            }
            if (textBox != null)
            {
                textBox.UnitMargin = new Extents(0, 0, 4, 0);
            }

            if (tile != null)
            {
                // The tile gets focus before the base class is told, so the tile is already in its
                // focused state when base.OnFocused runs.
                tile.SetFocus();
            }
            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// Reverses OnFocused: margin back to 3, white icon overlay, then the tile drops focus
        /// before the base class is notified.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.InfoC("[CBHome] OnUnfocused %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);

            if (additionalInfo != null)
            {
                additionalInfo.UnitMargin = new Extents(0, 0, 3, 0);
            }
            if (mainImage != null)
            {
                mainImage.OverlayColor = Color.White;
            }

            if (textBox != null)
            {
                textBox.UnitMargin = new Extents(0, 0, 4, 0);
            }

            if (tile != null)
            {
                tile.KillFocus();
            }

            base.OnUnfocused(selected, notifyEvent);
        }

        public override void OnSelected()
        {
            // The base handler runs first, and the size is logged only after it.
            base.OnSelected();
            FSLogger.InfoC("[CBHome] OnSelected %s1 - %s2, Height(%d1),Width(%d2)", MyFluxView.UnitSize.Height, MyFluxView.UnitSize.Width, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);
        }

        /// <summary>
        /// The base class gets the new entity first; UpdateView then only sets the label again.
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.InfoC("[CBHome] Update %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);

            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Returns the same static size as Create, whatever the focus state or the current size of
        /// the view.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
