/*
 * Builds and maintains one home-screen tile: an ImageTileBottom with an icon plate, a two-line
 * marquee title, and optional number badge, bottom badge, info tray and high-contrast stroke.
 * Create builds the tile and then runs UpdateView, the same path Update uses. UpdateView parses
 * the entity's UI JSON, resolves the focused and unfocused icon paths, and shows, hides, creates
 * or disposes each overlay. UpdateAttribute stores host values (background preset, disable flag,
 * home-preview mode) in fields that later UpdateView and focus calls read. OnFocused and
 * OnUnfocused swap the icon, mask and overlay chip, and Destroy disposes the created children.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Every element lookup below goes through named parts of the template, mainly AdditionalInfo2
    /// for the icon area. A null from GetElement makes the dependent step skip silently instead of
    /// failing.
    /// </summary>
    internal class VPHomeImageTileBottom06 : VPFlexibleViewBase
    {
        /**
         * @brief Constructor
         *
         * @param[in] parent : ViewPluginBase
         * @param[in] classId : the id of this ViewPlugin Class
         * @param[in] instanceId : the id of this ViewPlugin instance
         */
        public VPHomeImageTileBottom06(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC();
            // rmInstance is declared outside this class. UpdateView uses it to turn the entity's
            // icon fields into local paths.
            rmInstance = ResourceManager.GetInstance();
        }
        public static readonly string CLASS_ID = "VPImageTileBottom06";
        public static readonly string DOXYGEN = "This ViewPlugin is base of IconPreview";
        /// <summary>
        /// Shape of the "extension" object in the entity UI JSON, filled by Newtonsoft ToObject.
        /// Keys missing from the JSON leave the defaults: 0, false or null.
        /// </summary>
        internal class VPImageTileBottomExtension
        {
            public int badge_number { get; set; } = 0;
            public bool icon_downscale { get; set; }
            public bool icon_fit { get; set; }
            public bool current_source { get; set; }
            /// <summary>
            /// Only the value 2 is acted on. UpdateInfoTray then adds power_off_icon to the info
            /// tray.
            /// </summary>
            public int power_state { get; set; }
            public string check_icon { get; set; }
            public string power_off_icon { get; set; }
            /// <summary>
            /// Any non-null value, even an empty string, makes UpdateView create and show the
            /// bottom badge.
            /// </summary>
            public string bottom_badge_icon { get; set; }
            public bool auto_bg_color { get; set; }
            public bool dim { get; set; }
            public int width { get; set; }
            public bool masking { get; set; }
            public bool support_marker { get; set; }
        }
        private InfoTray infotray;
        protected ImageTileBottom imageTile = null;
        private ImageBox hcStrokeLine = null;
        private int numBadge = 0;
        protected bool isDim = false;
        /// <summary>
        /// Starts at 30 by 26 units. Static fields are set before any instance is built, so
        /// defaultUnfocusedWidth already holds 30 here even though it is declared below.
        /// </summary>
        protected UnitSize ViewSize { get; set; } = new UnitSize(defaultUnfocusedWidth, 26);
        protected static readonly int defaultUnfocusedWidth = 30;
        /// <summary>
        /// 11 by 11 units; used for the AdditionalInfo2 area and for the icon in fit or
        /// home-preview mode.
        /// </summary>
        protected UnitSize iconSize = new UnitSize(11, 11);
        protected bool isTitleUpdated = false;
        private string focusedImage = null;
        private string unfocusedImage = null;
        private string bottomBadgeImage = null;
        /// <summary>
        /// True when the entity gives no unfocused icon. The focused icon is then shown in both
        /// states and recoloured through the overlay colour chip instead of being swapped.
        /// </summary>
        private bool noUnfocusedImage = false;
        private ImageBox badge = null;
        private ImageBox bottomBadge = null;
        private bool isIconFit = false;
        private bool isMasking = false;
        private bool isHomePreview = false;
        private string bgColor = null;
        private bool autoBGColor = false;
        /// <summary>
        /// Set by UpdateAttribute from disable_tileview and consumed by the next UpdateView, which
        /// resets it to false after applying the dim.
        /// </summary>
        private bool isDisable = false;
        /// <summary>
        /// True when either icon path contains ".json". In that case the main image is hidden, and
        /// the focus handlers leave the icon untouched.
        /// </summary>
        private bool supportVectorAnimation = false;

        /// <summary>
        /// Shape of the JSON passed to UpdateAttribute. disable_tileview is a string, and only "1"
        /// counts as disabled.
        /// </summary>
        internal class Attribute
        {
            public string bg_color { get; set; }
            public bool home_preview { get; set; } = false;
            public string disable_tileview { get; set; }
        }

        /// <summary>
        /// Factory paired with CLASS_ID, so the host can build an instance from the class id alone.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeImageTileBottom06(parent, CLASS_ID, instanceId);
        }
        /// <summary>
        /// This method is called to create UI corresponding to received Entity.<br/>
        /// This method is the first defined of 4 abstract methods required to implement
        /// </summary>
        /// <param name="myView">The FluxView created corresponding to Entity</param>
        /// <param name="entity">The Entity containing information required to create UI</param>
        public override void Create(FluxView myView, Entity entity) {
            base.Create(myView, entity);
            using (new CheckTime("Create C_ImageTileBottom_06"))
            {
                // The tile takes ViewSize, and UpdateView keeps it in step with MyFluxView
                // whenever the two differ.
                imageTile = new ImageTileBottom("C_ImageTileBottom_06") {
                    Name = "ImageTile",
                    UnitSize = ViewSize,
                    Focusable = false,
                };

                // Transparent in every state and deaf to touch and tap, so only the plate and icon
                // are drawn, and input is left to the containing view.
                imageTile.State.ChangeStatePropertyValue(StateUtility.StateAll, "BackgroundColor", Color.Transparent);
                imageTile.InputEnabler["Touch"] = false;
                imageTile.InputEnabler["Tap"] = false;

                TextTileBase textTile = imageTile.GetElement("TextTile") as TextTileBase;
                if (textTile != null)
                {
                    // The 10-unit text area is split into 5 units for the main line and 4 for the
                    // sub line. Both lines scroll when they overflow, restarting after a 1-second
                    // delay.
                    textTile.UnitSizeHeight = 10;

                    TextBox mainText = textTile.GetElement("MainText") as TextBox;
                    if (mainText != null)
                    {
                        mainText.UnitSizeHeight = 5;
                        mainText.OverflowOption = TextBox.OverflowOptions.Marquee; // rolling text (no host Tizen.MultimediaPlayer: that name would hide 099's alias MultimediaPlayer = Tizen.Multimedia)
                        mainText.AutoScrollLoopDelay = 1f;
                        mainText.HorizontalAlign = HorizontalAlignment.Center;
                    }

                    TextBox subText = textTile.GetElement("SubText1") as TextBox;
                    if (subText != null)
                    {
                        subText.UnitSizeHeight = 4;
                        subText.OverflowOption = TextBox.OverflowOptions.Marquee; // rolling text (see above)
                        subText.AutoScrollLoopDelay = 1f;
                        subText.HorizontalAlign = HorizontalAlignment.Center;
                    }
                }

                // AdditionalInfo2 is the icon area. The badge, stroke line and info tray are all
                // added into it later, so they sit over the icon rather than the text.
                ImageTileBasic imageTileBasic = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                if (imageTileBasic != null)
                {
                    imageTileBasic.Focusable = false;
                    imageTileBasic.UnitSize = iconSize;
                }
            }
            myView.Add(imageTile);
            // imageTile must be assigned before this call, because UpdateView dereferences it
            // without a null check.
            UpdateView(entity);
        }
        private void CreateBadge()
        {
            // Built once and reused. Only the resource is refreshed on later calls, so a changed
            // badge_number just swaps the image.
            if (badge == null)
            {
                badge = new ImageBox();
                badge.UnitSize = new UnitSize(4, 4);
                badge.ParentOrigin = ParentOrigin.TopRight;
                badge.PivotPoint = PivotPoint.TopRight;
                badge.PositionUsesPivotPoint = true;
                badge.InputEnabler["Touch"] = false;
                badge.InputEnabler["Tap"] = false;
                ((imageTile.GetElement("AdditionalInfo2")) as ImageTileBasic)?.Add(badge);
            }

            // numBadge must already hold the new count; UpdateView assigns it before calling here.
            badge.ResourceUrl = VPGUIDef.BADGE_NUM(numBadge);
            FSLogger.DebugC("badge resource = %s1", badge.ResourceUrl);
        }

        private void CreateBottomBadge()
        {
            // A 15 by 3 unit strip, centred horizontally 13 units below the tile's top. It is
            // added to the tile itself, not to the icon area.
            if (bottomBadge == null)
            {
                bottomBadge = new ImageBox();
                bottomBadge.UnitSize = new UnitSize(15, 3);
                bottomBadge.ParentOrigin = ParentOrigin.TopCenter;
                bottomBadge.PivotPoint = PivotPoint.TopCenter;
                bottomBadge.PositionUsesPivotPoint = true;
                bottomBadge.UnitPositionY = 13;
                bottomBadge.InputEnabler["Touch"] = false;
                bottomBadge.InputEnabler["Tap"] = false;
                imageTile.Add(bottomBadge);
            }

            // Assigning only on change avoids reloading the same image on every update.
            if (bottomBadge.ResourceUrl != bottomBadgeImage)
            {
                bottomBadge.ResourceUrl = bottomBadgeImage;
            }
        }
        /// <summary>
        /// This method is called to delete UI corresponding to this ViewPlugin<br/><br/>
        /// This method is the second defined of 4 abstract methods<br/><br/>
        /// </summary>
        public override void Destroy() {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);
            // The disposal is handed to FSEventManager.Send as a callback instead of running
            // inline. base.Destroy is called right after handing it off.
            FSEventManager.Send<FSEventManager.Object>(o => {
                using (new CheckTime("Dispose:VPImageTileBottom06"))
                {
                    // Each field is passed by ref, so the helper can dispose it and reset the
                    // field itself. The null checks in the Create helpers work on those same
                    // fields.
                    EraseUtil.DisposeAndErase(ref bottomBadge);
                    EraseUtil.DisposeAndErase(ref badge);
                    EraseUtil.DisposeAndErase(ref infotray);
                    EraseUtil.DisposeAndErase(ref imageTile);
                    EraseUtil.DisposeAndErase(ref hcStrokeLine);
                }
            }, null);
            base.Destroy();
        }

        /// <summary>
        /// This method is called if a user move a focus to this ViewPlugin<br/><br/>
        /// This method is the third defined of 4 abstract methods<br/><br/>
        /// Use animation on this method when it's needed
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
            // A tile that was left selected by OnUnfocused(true) drops that state when focus
            // returns.
            if (imageTile.Selected) {
                imageTile.Selected = false;
            }
            // With a vector-animation icon, the ImageBox is hidden, so there is nothing to swap.
            if (!supportVectorAnimation)
            {
                var additionalImageTile = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                if (additionalImageTile != null)
                {
                    var currentImage = additionalImageTile.GetElement("MainImage") as ImageBox;
                    // With an unfocused icon available, focus swaps to the focused path. The alpha
                    // mask is updated only when the path actually changes.
                    if (!noUnfocusedImage)
                    {
                        if (additionalImageTile.MainImageResourceURL != focusedImage)
                        {
                            additionalImageTile.MainImageResourceURL = focusedImage;
                            if (isMasking && currentImage != null)
                            {
                                if (currentImage.AlphaMaskUrl != VPGUIDef.APP_MASKING_FOCUSED)
                                {
                                    currentImage.AlphaMaskUrl = VPGUIDef.APP_MASKING_FOCUSED;
                                }
                            }
                        }
                    }
                    else {
                        // With no unfocused icon, only the tint changes. Focused uses CC_Basic1100
                        // in home-preview mode and CC_Basic2100 otherwise, and OnUnfocused always
                        // returns to CC_Basic1100.
                        if (currentImage != null && currentImage.ThemeOverlayColorChip != (isHomePreview ? "CC_Basic1100" : "CC_Basic2100"))
                        currentImage.ThemeOverlayColorChip = isHomePreview ? "CC_Basic1100" : "CC_Basic2100";
                    }
                    if (currentImage != null)
                    {
                        // The overlay colour is on exactly when there is no unfocused icon,
                        // matching the tint-instead-of-swap scheme.
                        if (currentImage.UseOverlayColor != noUnfocusedImage)
                        {
                            currentImage.UseOverlayColor = noUnfocusedImage;
                        }
                    }
                }
            }
            // In high contrast, the stroke is hidden while focused. OnUnfocused shows it again
            // only if icon_fit is set.
            if (SystemProperty.Instance.HighContrast)
            {
                hcStrokeLine?.Hide();
            }
            base.OnFocused(notifyEvent);
        }
        /// <summary>
        /// null titles are treated as empty strings. isTitleUpdated ends up true only when the main
        /// text really changed in this call.
        /// </summary>
        protected virtual void UpdateTitle(string titleText, string subtitleText, bool supportMarker)
        {
            FSLogger.InfoC("original: <%s1> -> <%s2>, <%s3>", imageTile.MainText ?? "null", titleText, subtitleText);
            // Cleared first, so the flag reflects this call only and never a previous one.
            isTitleUpdated = false;
            if (imageTile.MainText != (titleText ?? string.Empty))
            {
                isTitleUpdated = true;
                imageTile.MainText = titleText ?? string.Empty;
            }
            if (imageTile.SubText1 != (subtitleText ?? string.Empty))
            {
                imageTile.SubText1 = subtitleText ?? string.Empty;
            }
        }

        /// <summary>
        /// This method is called if a user move a focus to other ViewPlugin from this ViewPlugin<br/>
        /// The defined of 4 abstract methods required to implement
        /// </summary>
        /// <param name="selected">The bool value that indicates whether this ViewPlugin has already been selected</param>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2 : isMasking=%s3", ClassID, InstanceID, isMasking ? "T":"F");
            base.OnUnfocused(selected, notifyEvent);
            // The selected flag is mirrored onto the tile, and OnFocused clears it again.
            if (imageTile.Selected != selected)
            {
                imageTile.Selected = selected;
            }
            // When unfocused as selected, the focused icon, mask and chip stay in place. Only a
            // plain unfocus restores the unfocused look.
            if (!selected)
            {
                if (!supportVectorAnimation)
                {
                    var additionalInfo = (imageTile.GetElement("AdditionalInfo2") as ImageTileBasic);
                    if (additionalInfo != null)
                    {
                        var currentImage = additionalInfo.GetElement("MainImage") as ImageBox;
                        // Mirrors OnFocused: swap to the unfocused path and mask if one exists,
                        // otherwise reset the tint to CC_Basic1100.
                        if (!noUnfocusedImage)
                        {
                            if (additionalInfo.MainImageResourceURL != unfocusedImage)
                            {
                                additionalInfo.MainImageResourceURL = unfocusedImage;
                                if (isMasking && currentImage != null)
                                {
                                    if (currentImage.AlphaMaskUrl != VPGUIDef.APP_MASKING_UNFOCUSED)
                                    {
                                        currentImage.AlphaMaskUrl = VPGUIDef.APP_MASKING_UNFOCUSED;
                                    }
                                }
                            }
                        }
                        else {
                            if (currentImage != null && currentImage.ThemeOverlayColorChip != "CC_Basic1100")
                                currentImage.ThemeOverlayColorChip = "CC_Basic1100";
                        }
                        if (currentImage != null)
                        {
                            if (currentImage.UseOverlayColor != noUnfocusedImage)
                            {
                                currentImage.UseOverlayColor = noUnfocusedImage;
                            }
                        }
                    }
                }
                // hcStrokeLine exists only if UpdateView created it, which requires high contrast
                // and icon_fit, so this only re-shows an existing stroke.
                if (SystemProperty.Instance.HighContrast && isIconFit)
                {
                    hcStrokeLine?.Show();
                }
            }
        }

        /// <summary>
        /// This method is called when the Entity is updated.
        /// </summary>
        /// <param name="entity"></param>
        public override void Update(Entity entity) {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);
            // The base update runs first, then the same UpdateView path that Create ends with.
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// The defined of 4 abstract methods required to implement<br/>
        /// ViewPlugin Classification. Operated by Doxygen.
        /// </summary>
        /// <returns>Support Doxygen class of this ViewPlugin.</returns>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Initializes pagination; does nothing by default.
        /// </summary>
        /// <param name="entity"></param>
        public virtual void SetPagination(Entity entity)
        {
        }
        /// <summary>
        /// Built once as a round stroke that fills the icon area. UpdateView disposes it whenever
        /// its conditions stop holding, so it may be rebuilt later.
        /// </summary>
        private void CreateHCStokeLine()
        {
            if (hcStrokeLine == null)
            {
                hcStrokeLine = new ImageBox()
                {
                    ResourceUrl = VPGUIDef.ROUND_STROKE,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    WidthResizePolicy = ResizePolicyType.FillToParent
                };
                ((imageTile.GetElement("AdditionalInfo2")) as ImageTileBasic)?.Add(hcStrokeLine);
            }
        }
        private void UpdateView(Entity entity)
        {
            using (CheckTime c = new CheckTime("Update C_ImageTileBottom_06"))
            {
                // The whole update reads from this parsed UI JSON of the entity's current element.
                var state = JObject.Parse(entity?.CurrentElement?.UIJson);

                // The view and the tile are resized together, and only when the view's size
                // differs from ViewSize.
                if (MyFluxView.UnitSize != ViewSize) {
                    MyFluxView.UnitSize = ViewSize;
                    imageTile.UnitSize = ViewSize;
                }
                SetPagination(entity);
                // Each Check marks a timing checkpoint inside the CheckTime scope.
                c.Check();

                // ext is null when the JSON has no extension object. Every later use falls back
                // through ?? to false, 0 or null.
                VPImageTileBottomExtension ext = state["extension"]?.ToObject<VPImageTileBottomExtension>();

                UpdateTitle(state["title"]?.ToString(), state["subtitle"]?.ToString(), ext?.support_marker ?? false);

                isIconFit = ext?.icon_fit ?? false;
                isMasking = ext?.masking ?? false;

                FSLogger.DebugC("%s1 : isIconFit = %s2, isMasking = %s3, width = %d1", state["title"]?.ToString(), isIconFit ? "T" : "F", isMasking ? "T" : "F", ViewSize.Width);
                // Writes the resolved paths straight into focusedImage and unfocusedImage, which
                // the image and focus methods read afterwards.
                rmInstance.GetLocalPath(entity, state["focused_icon"]?.ToString(), state["unfocused_icon"]?.ToString(), out focusedImage, out unfocusedImage);
                c.Check();

                // Decided from the raw JSON field, not the resolved path. A missing or empty
                // unfocused_icon sets the flag.
                noUnfocusedImage = string.IsNullOrEmpty(state["unfocused_icon"]?.ToString());
                var mainImage = imageTile.GetElement("AdditionalInfo2")?.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    if (mainImage.UseOverlayColor != noUnfocusedImage)
                    {
                        mainImage.UseOverlayColor = noUnfocusedImage;
                    }
                }
                // Must come after noUnfocusedImage and both paths are set, because
                // UpdateImageResource chooses the image from them.
                UpdateImageResource(mainImage, ext);
                c.Check();

                UpdateColorPreset(ext);
                c.Check();

                // The stroke is kept only in high contrast, while unfocused, with icon_fit. In any
                // other case it is hidden and disposed, and the next qualifying update recreates
                // it.
                if (SystemProperty.Instance.HighContrast && !Focused && isIconFit)
                {
                    CreateHCStokeLine();
                    hcStrokeLine?.Show();
                    hcStrokeLine?.RaiseToTop();
                }
                else
                {
                    hcStrokeLine?.Hide();
                    EraseUtil.DisposeAndErase(ref hcStrokeLine);
                }

                UpdateInfoTray(ext);
                c.Check();

                // For example, badge_number 3 builds or reuses the badge, sets the image for 3 and
                // raises it above the icon. A count of 0 or below just hides an existing badge.
                numBadge = ext?.badge_number ?? 0;
                if (numBadge > 0)
                {
                    CreateBadge();
                    badge.RaiseToTop();
                    badge.Show();
                }
                else
                {
                    badge?.Hide();
                }
                // Only null hides the bottom badge. An empty string still creates and shows it.
                bottomBadgeImage = ext?.bottom_badge_icon;
                if (bottomBadgeImage != null)
                {
                    CreateBottomBadge();
                    bottomBadge.RaiseToTop();
                    bottomBadge.Show();
                }
                else
                {
                    bottomBadge?.Hide();
                }

                // Either the entity's dim or the disable flag from UpdateAttribute dims the tile.
                // For example, dim false with isDisable true gives opacity 0.3, and neither gives
                // 1.0.
                isDim = ext?.dim ?? false;
                bool isDimming = isDim || isDisable;
                if (imageTile.Opacity != (isDimming ? 0.3f : 1.0f))
                {
                    imageTile.Opacity = (isDimming ? 0.3f : 1.0f);
                }
                // The disable flag lasts for a single update. UpdateAttribute must set it again
                // for the tile to stay dimmed on the next one.
                isDisable = false;
                imageTile.UpdateLayout();
                c.Check();
            }

        }

        private void UpdateImageResource(ImageBox imageBox, VPImageTileBottomExtension extension)
        {
            // For example, "icons/a.json" in either path turns this on and hides the ImageBox. The
            // check is a plain case-sensitive substring match.
            supportVectorAnimation = (focusedImage?.Contains(".json") ?? false) || (unfocusedImage?.Contains(".json") ?? false);
            if (!supportVectorAnimation)
            {
                imageBox?.Show();
                var additionalImageTile = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                if (additionalImageTile != null)
                {
                    // Focused shows the focused icon. Unfocused shows the unfocused icon, or the
                    // focused icon when none exists.
                    string newImage = Focused ? focusedImage : (noUnfocusedImage ? focusedImage : unfocusedImage);
                    if (additionalImageTile.MainImageResourceURL != newImage)
                    {
                        additionalImageTile.MainImageResourceURL = newImage;
                        // The mask follows the state the new image was chosen for. It is set only
                        // when the image path changed.
                        if (isMasking && imageBox != null)
                        {
                            if (Focused) {
                                imageBox.AlphaMaskUrl = VPGUIDef.APP_MASKING_FOCUSED;
                            }
                            else
                            {
                                imageBox.AlphaMaskUrl = VPGUIDef.APP_MASKING_UNFOCUSED;
                            }
                        }
                    }
                }
                FSLogger.DebugC("focus=%s1, unfocus=%s2, flag noUnfocusedImage : %s3", focusedImage, noUnfocusedImage ? "" : unfocusedImage, noUnfocusedImage ? "T" : "F");
                if (imageBox != null)
                {
                    // Size precedence: icon_downscale gives 7x7, then icon_fit gives iconSize
                    // (11x11), then home preview gives 11x11, and otherwise 10x10.
                    if (extension?.icon_downscale ?? false)
                    {
                        imageBox.UnitSize = new UnitSize(7, 7);
                    }
                    else if (isIconFit)
                    {
                        imageBox.UnitSize = iconSize;
                    }
                    else
                    {
                        imageBox.UnitSize = isHomePreview ? iconSize : new UnitSize(10, 10);
                    }
                    // Re-anchoring to the centre on every update keeps any of the sizes above
                    // centred in the icon area.
                    imageBox.PositionUsesPivotPoint = true;
                    imageBox.ParentOrigin = ParentOrigin.Center;
                    imageBox.PivotPoint = PivotPoint.Center;
                }
            }
            else
            {
                imageBox?.Hide();
            }
        }
        private void UpdateColorPreset(VPImageTileBottomExtension extension) {
            // autoBGColor is remembered so a later UpdateAttribute can apply a new bg_color at
            // once. With auto on and no bgColor yet, or with auto off, the preset is CP_Plane110.
            if (extension?.auto_bg_color ?? false)
            {
                autoBGColor = true;
                if (bgColor != null)
                {
                    SetUIPlateColorPreset(bgColor);
                }
                else {
                    SetUIPlateColorPreset("CP_Plane110");
                }
            }
            else {
                autoBGColor = false;
                SetUIPlateColorPreset("CP_Plane110");
            }
        }
        /// <summary>
        /// The preset is written only when it differs, so repeated updates leave the plate alone.
        /// </summary>
        private void SetUIPlateColorPreset(string colorPreset)
        {
            var additionalImageTile = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
            if (additionalImageTile != null)
            {
                var uiPlate = (additionalImageTile.GetElement("UIPlate") as UIPlate);
                if (uiPlate != null)
                {
                    if (uiPlate.ThemeBackgroundPlaneColorPreset != colorPreset)
                    {
                        uiPlate.ThemeBackgroundPlaneColorPreset = colorPreset;
                    }
                }
            }
        }

        /// <summary>
        /// A 6 by 3 unit tray in the icon area's top corner. The anchor is reapplied on every call,
        /// so a change of UI direction takes effect on the next update.
        /// </summary>
        private void CreateInfoTray()
        {
            if (infotray == null)
            {
                infotray = new InfoTray("C_InfoTray_01") {
                    Name = "infoTray",
                    UnitSize = new UnitSize(6, 3),
                    PositionUsesPivotPoint = true,
                };
                ((imageTile.GetElement("AdditionalInfo2")) as ImageTileBasic)?.Add(infotray);
            }
            if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
            {
                infotray.ParentOrigin = ParentOrigin.TopLeft;
                infotray.PivotPoint = PivotPoint.TopLeft;
            }
            else
            {
                infotray.ParentOrigin = ParentOrigin.TopRight;
                infotray.PivotPoint = PivotPoint.TopRight;
            }
        }
        private void UpdateInfoTray(VPImageTileBottomExtension extension)
        {
            // An integer system setting. Only the value 1, together with the entity's
            // current_source, enables the check icon.
            Vconf.GetInt("memory/eden/display_current_source", out int currentSource);
            bool showCurrentSource = currentSource == 1 && (extension?.current_source ?? false);
            var powerState = extension?.power_state ?? 0;
            // The tray is needed only for a current-source mark or power_state 2. In any other
            // case an existing tray is disposed.
            if (showCurrentSource || powerState == 2)
            {
                CreateInfoTray();
                infotray.RaiseToTop();

                List<string> infoResourceList = new List<string>();
                // Empty icon paths are skipped. If both end up empty, the tray is disposed instead
                // of shown empty.
                string check = showCurrentSource ? (extension?.check_icon) : null;
                if (!string.IsNullOrEmpty(check))
                {
                    infoResourceList.Add(check);
                }
                string power = powerState == 2 ? (extension?.power_off_icon) : null;
                if (!string.IsNullOrEmpty(power))
                {
                    infoResourceList.Add(power);
                }

                if (infoResourceList.Count > 0)
                {
                    FSLogger.DebugC("Show InfoTray %d1", infoResourceList.Count);
                    infotray.ResourceUrlList = infoResourceList;
                    if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
                    {
                        // The tray is shifted 4 units per extra icon toward the inside. For
                        // example, two icons give UnitPositionX -4 in right-to-left and 4
                        // otherwise, and one icon gives 0.
                        infotray.UnitPositionX = -4 * (infoResourceList.Count - 1);
                    }
                    else
                    {
                        infotray.UnitPositionX = 4 * (infoResourceList.Count - 1);
                    }
                    infotray.Show();
                    infotray.RaiseToTop();
                }
                else
                {
                    EraseUtil.DisposeAndErase(ref infotray);
                }
            }
            else
            {
                EraseUtil.DisposeAndErase(ref infotray);
            }
        }
        /// <summary>
        /// This method is called from VPTemplateFlexible06 when node update happends.
        /// </summary>
        /// <param name="json"></param>
        public override void UpdateAttribute(JObject json) {
            // A null attribute object changes nothing, not even the base state.
            if (json == null)
                return;
            Attribute attribute = json.ToObject<Attribute>();
            // Assigned even when null or empty, so clearing bg_color makes the next auto-colour
            // update fall back to CP_Plane110.
            bgColor = attribute?.bg_color;
            if (!string.IsNullOrEmpty(bgColor))
            {
                FSLogger.DebugC("bg_color - %s1", bgColor);
                if (autoBGColor)
                {
                    SetUIPlateColorPreset(bgColor);
                }
            }
            // An absent or empty disable_tileview keeps the previous flag. "1" sets it, and any
            // other value clears it. It takes effect on the next UpdateView.
            if (!string.IsNullOrEmpty(attribute?.disable_tileview))
            {
                FSLogger.DebugC("disable_tileview %s1", attribute.disable_tileview);
                isDisable = attribute.disable_tileview == "1" ? true : false;
            }
            // Home-preview mode fixes the icon at iconSize with the CC_Basic1100 chip.
            // UpdateImageResource and OnFocused also read this flag.
            isHomePreview = attribute?.home_preview ?? false;
            if (isHomePreview)
            {
                var mainImage = imageTile.GetElement("AdditionalInfo2")?.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    mainImage.UnitSize = iconSize;
                    mainImage.ThemeOverlayColorChip = "CC_Basic1100";
                }
                // In high contrast while unfocused, the tray and badge are raised so they stay
                // above other children of the icon area.
                if (SystemProperty.Instance.HighContrast && !Focused)
                {
                    infotray?.RaiseToTop();
                    badge?.RaiseToTop();
                }
            }
            base.UpdateAttribute(json);
        }
        public override UnitSize UnfocusedUnitSize()
        {
            // Reports the view's current size, or zero if the view does not exist yet.
            return MyFluxView?.UnitSize ?? new UnitSize(0, 0);
        }
    }
}
