/*
 * Shows one tile as a view plugin created through the ViewPluginManager singleton. BindData
 * creates the plugin on first use and updates it on later binds. It then copies the plugin's
 * unfocused size, scale behaviour, focusability and shape onto this view and the tile model.
 * Focus, unfocus, select and visibility events are passed on to the plugin, and DisposeItem
 * destroys it. The plugin is stored on the tile model, so the static GetMenuWidth can read its
 * size without a wrapper instance.
 */
namespace Tizen.TV.Service.ViewPlugin.Page {
    using global::System;
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.ViewPlugin.Common;
    using Tizen.TV.UIFW;

    internal class ViewPluginWrapper : TileView, IBannerItem {
        protected ViewPluginManager vpManager = null;
        protected ViewPluginBase rootViewPlugin = null;

        protected string btnText = null;
        protected string title = null;
        protected string subtitle = null;

        /// <summary>
        /// Last value sent to the plugin; it starts true, so calling UpdateDummyResource with its
        /// default does nothing until false has been sent.
        /// </summary>
        private bool currentDummyResource = true;

        /// <summary>
        /// Class and instance IDs of the last bound tile, used only to decide whether the bind is
        /// timed as a newly added item.
        /// </summary>
        private string tileID = null;
        private string instanceID = null;

        /// <summary>
        /// Focus scale last applied; starting at 0 makes the first SetScaleState write the state
        /// properties.
        /// </summary>
        private float focusedScale = 0.0f;

        public ViewPluginWrapper(TileViewAttribute attribute)
            : base(null) {
            this.vpManager = Singleton<ViewPluginManager>.GetInstance();

            // A null attribute falls back to the default focused scale, selected scale and content
            // height.
            if (attribute == null) {
                this.Attribute = new TileViewAttribute(VPGUIConfig.DEFAULT_FOCUSED_SCALE,
                    VPGUIConfig.DEFAULT_SELECTED_SCALE, VPGUIConfig.DEFAULT_CONTENT_HEIGHT);
            } else {
                this.Attribute = attribute;
            }
        }

        private void DestoryRootViewPlugin() {
            // Clearing the field makes later calls a no-op and lets the next UpdateViewPlugin
            // create a fresh plugin.
            if (this.rootViewPlugin != null) {
                this.vpManager.Destroy(this.rootViewPlugin);
                this.rootViewPlugin = null;
            }
        }

        public override void DisposeItem() {
            this.DestoryRootViewPlugin();
            base.DisposeItem();
        }

        private void SetScaleState(bool noScale) {
            // A plugin that asks for no scaling gets scale 1 in every state and no default focus
            // or select motion.
            float focusScale = noScale ? 1f : this.Attribute.FocusedScale;
            float selectScale = noScale ? 1f : this.Attribute.SelectedScale;
            // State properties are rewritten only when the focus scale differs from the last
            // applied one; the selected scale is written alongside it.
            if (this.focusedScale != focusScale) {
                this.focusedScale = focusScale;
                this.UpdateStateProperty(StateUtility.Normal, "Scale", new Vector3(1f, 1f, 1f));
                this.UpdateStateProperty(StateUtility.Focused, "Scale",
                    new Vector3(focusedScale, focusedScale, 1f));
                this.UpdateStateProperty(StateUtility.Selected, "Scale",
                    new Vector3(selectScale, selectScale, 1f));

                
                this.DefaultFocusMotionEnabled = !noScale;
                this.DefaultSelectMotionEnabled = !noScale;
            }
        }

        
        private void CreateViewPlugin(TileViewModel tile) {
            // Without an entity the plugin stays null, and UpdateViewPlugin falls back to scale
            // state on, not focusable and a rectangle shape.
            if (tile.Tile.ViewPluginEntity == null) {
                FSLogger.Exception(new Exception("Entity is null = " + tile.Tile.ID));
                return;
            }

            this.rootViewPlugin = this.vpManager.Create(null, tile.Tile.ViewPluginEntity, this,
                this.Attribute.ViewHeight, CurrentState.PortraitMode);
        }

        private void UpdateViewPlugin(TileViewModel tile) {
            if (this.rootViewPlugin == null) {
                this.CreateViewPlugin(tile);
            } else {
                // Both branches update the plugin; a height mismatch first pushes the attribute's
                // height to the plugin as its parent height.
                if (this.UnitSize.Height != this.Attribute.ViewHeight) {
                    FSLogger.Info(
                        $"ViewHeight = {this.UnitSize.Height}, ParentHeight = {this.Attribute.ViewHeight}");
                    this.rootViewPlugin.ParentHeight = this.Attribute.ViewHeight;
                    this.vpManager.Update(this.rootViewPlugin, this.rootViewPlugin,
                        tile.Tile.ViewPluginEntity,
                        CurrentState.PortraitMode);
                } else {
                    this.vpManager.Update(this.rootViewPlugin, this.rootViewPlugin,
                        tile.Tile.ViewPluginEntity,
                        CurrentState.PortraitMode);
                }
            }
            this.SetScaleState(this.rootViewPlugin?.NoScale??false);
            if (this.rootViewPlugin != null) {
                UnitSize rootSize = this.rootViewPlugin.UnfocusedUnitSize();
                // A missing size or a zero width or height gives a 0 by 0 unit size, which is also
                // what the shape is registered with.
                if (rootSize != null && rootSize.Width != 0 && rootSize.Height != 0) {
                    this.UnitSize = rootSize;
                } else {
                    this.UnitSize = new UnitSize(0, 0);
                }
            }

            this.TileType = tile.Type;
            this.title = tile.CurrentElement?.Title;
            this.subtitle = tile.CurrentElement?.Subtitle;

            var ext = tile.CurrentElement?.UiExtension
                            ?.ToObject<ViewPluginWrapperExtension>();

            this.btnText = ext?.btn_text;
            
            // Stored on the model so GetMenuWidth can reach the plugin from the tile alone.
            tile.ViewPlugObj = this.rootViewPlugin;

            // Focusable only when a plugin exists and reports itself focusable; the result is
            // mirrored onto the current element.
            this.Focusable = this.rootViewPlugin?.Focusable ?? false;
            if (tile.CurrentElement != null) {
                tile.CurrentElement.TileFocusable = this.Focusable;
            }

            // Registers the shape under the tile ID with the size just computed.
            ShapeManager.GetInstance().SetShape(tile.Tile.ID, this.UnitSize.Width, this.UnitSize.Height, rootViewPlugin?.Shape ?? ShapeManager.Shape.Rectangle);
        }

        public override void BindData(TileViewModel tile) {
            using (new CheckTime("CT:BindData")) {
                base.BindData(tile);

                FSLogger.Info("[" + tile.Tile.ClassID + ":" + tile.Tile.InstanceID + "]");

                // Both paths call UpdateViewPlugin; a change of class or instance ID only adds a
                // timing block and records the new IDs.
                if (this.tileID != tile.Tile.ClassID ||
                    this.instanceID != tile.Tile.InstanceID) {
                    this.tileID = tile.Tile.ClassID;
                    this.instanceID = tile.Tile.InstanceID;
                    using (new CheckTime($"CT:ItemAdded - : {this.tileID}@{this.instanceID}")) {
                        this.UpdateViewPlugin(tile);
                    }
                } else {
                    this.UpdateViewPlugin(tile);
                }
            }
        }

        public ButtonBase GetButton() {
            // A button is returned only when the extension gave non-blank btn_text and a child
            // named "button" is a ButtonBase.
            if (!string.IsNullOrWhiteSpace(this.btnText)) {
                var btn = this.FindChildByName("button") as
                              ButtonBase;
                if (btn != null) {
                    return btn;
                }
            }
            return null;
        }

        public override bool OnSelected(TileViewModel tile) {
            // The plugin hears the selection before the base handling runs.
            if (this.rootViewPlugin != null) {
                this.vpManager.OnSelected(this.rootViewPlugin);
            }

            // For SettingPreview tiles, true is returned only when the extension is not dim and
            // the tile has a non-blank title. Every other tile type always returns true.
            if (tile?.Type == ListViewModel.ContentType.SettingPreview.ToString()) {
                var ext = tile?.CurrentElement?.UiExtension?.ToObject<
                              ViewPluginWrapperExtension>();
                var dim = ext?.dim ?? false;
                var txt_title = !string.IsNullOrWhiteSpace(tile.Tile?.CurrentElement?.Title);
                if (!dim && txt_title) {
                    // Focus view is captured before base selection so a change caused by it can be
                    // detected.
                    View temp0 = FocusManager.Instance.GetCurrentFocusView();
                    base.OnSelected(tile);
                    // Check is state change, if no we need speaking description
                    if (FocusManager.Instance.GetCurrentFocusView() == temp0 && !string.IsNullOrWhiteSpace(tile.Tile?.CurrentElement?.Subtitle)) {
                        TtsPlayer.Play(tile.Tile?.CurrentElement?.Subtitle,
                                TtsPlayer.ContentPosition.Middle);
                    }
                    return true;
                } else {
                    base.OnSelected(tile);
                    return false;
                }

            } else {
                base.OnSelected(tile);
                return true;
            }
        }

        public void UpdateDummyResource(bool disable = true) {
            // Only changes are forwarded to the plugin.
            if (this.currentDummyResource != disable) {
                this.currentDummyResource = disable;
                FSLogger.Debug($"UpdateDummyResource = {this.currentDummyResource} {this.title}");
                this.rootViewPlugin?.UpdateDummyResource(this.currentDummyResource);
            }
        }

        public override void EntirelyVisibilityChanged(bool visiblity) {
            FSLogger.Debug($"{ID} {visiblity} {title}");
            // The same visibility value is passed for both plugin arguments.
            this.rootViewPlugin?.VisibilityChanged(visiblity, visiblity);
            base.EntirelyVisibilityChanged(visiblity);
        }

        internal class ViewPluginWrapperExtension {
            public string btn_text { get; set; }
            public bool dim { get; set; }
            public bool show_menu_on_focus { get; set; } = false;
        }

        public static int GetMenuWidth(TileViewModel tile) {
            var rootViewPlugin = tile.ViewPlugObj as ViewPluginBase;
            // Returns 0 when the tile has no plugin or the plugin reports no size.
            if (rootViewPlugin != null) {
                var rootSize = rootViewPlugin.UnfocusedUnitSize();
                if (rootSize != null) {
                    FSLogger.Debug($"GetmenuWidth : {rootSize.Width}");
                    return rootSize.Width;
                }
            }

            return 0;
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false) {
            FSLogger.Debug($"{this.State?.CurrentState}");
            base.OnUnfocused(tile, selected);

            if (this.rootViewPlugin != null) {
                // The plugin gets "selected" when the tile lost focus while selected, otherwise
                // "none".
                this.vpManager.SetFocus(this.rootViewPlugin, selected ? "selected" : "none", true);
            }
        }

        public override void OnFocused(TileViewModel tile, string tts = null)
        {
            base.OnFocused(tile, tts);
            if (this.rootViewPlugin != null) {
                // Base focus handling runs before the plugin is set to "default".
                this.vpManager.SetFocus(this.rootViewPlugin, "default", true);
            }
        }

    }
}
