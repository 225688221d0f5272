/*
 * Hosts a view plugin, created through the ViewPluginManager singleton, inside a tile view and
 * keeps the two in step. BindData is the entry point. It compares the tile's class ID, instance ID
 * and type with the previous binding. An empty type shows a dimmed placeholder. A changed type
 * destroys the old plugin at once, and UpdateViewPlugin then creates or updates the plugin and
 * copies its size, scale, focusability and indicator text onto the wrapper. Focus, selection,
 * visibility, dummy-resource and scroll events are passed on to the current plugin, and explicit
 * disposal or DisposeItem queues its destruction.
 */
using System;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Utility;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using NuiColor = Tizen.NUI.Color;
using NuiVector3 = Tizen.NUI.Vector3;
// using L = Tizen.TV.UIFW.UIConfig.Layout; -- unused here; no part holds the class
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class ViewPluginWrapper : TileViewWrapper, IBannerItem
    {
        protected ViewPluginManager vpManager = null;
        protected ViewPluginBase rootViewPlugin = null;
        protected string btnText = null;
        protected string title = null;
        protected string subtitle = null;
        /// <summary>
        /// Starts true and is reset to true on each bind with a non-empty type, so
        /// UpdateDummyResource forwards a value only when it differs from this.
        /// </summary>
        private bool currentDummyResource = true;
        /// <summary>
        /// Black at 20% alpha, applied only by ShowBG for placeholder tiles; every other path sets
        /// the background to Transparent.
        /// </summary>
        readonly NuiColor bgColor = new NuiColor(0.0f, 0.0f, 0.0f, 0.2f);
        /// <summary>
        /// tileID, instanceID and type hold the previous binding's ClassID, InstanceID and Type;
        /// BindData compares against them to decide whether the bound plugin is new.
        /// </summary>
        private string tileID = null;
        private string instanceID = null;
        private string type = null;
        /// <summary>
        /// Starts at 0, so the first SetScaleState call rewrites the state scales whenever the
        /// chosen focused factor is non-zero.
        /// </summary>
        private float focusedScale = 0f;
        /// <summary>
        /// Cached by UpdateViewPlugin so a later placeholder in ShowBG keeps the last plugin size;
        /// OnRelayout uses a local of the same name, not this field.
        /// </summary>
        private UnitSize unfocusedSize = null;

        public ViewPluginWrapper(TileViewAttribute attribute) : base(attribute)
        {
            UpdateBGColor(false);
            // The manager is shared through Singleton, so all wrappers create, update and destroy
            // plugins through one instance.
            vpManager = Singleton<ViewPluginManager>.GetInstance();
        }

        /// <summary>
        /// Destroys the root view plugin and always unsubscribes SizeChanged before destroying it.
        /// With usingEvent the field is cleared at once and the teardown of the captured plugin is
        /// queued through FSEventManager.
        /// </summary>
        private void DestoryRootViewPlugin(bool usingEvent=false)
        {
            if(rootViewPlugin != null)
            {
                if(usingEvent)
                {
                    // The lambda acts on the plugin captured when it is queued, not on whatever
                    // plugin is current when it runs.
                    var plugin = rootViewPlugin;
                    rootViewPlugin = null;
                    FSEventManager.Send(obj =>
                    {
                        if (plugin != null)
                        {
                            plugin.SizeChangedEvent -= SizeChanged;
                            vpManager.Destroy(plugin);
                        }
                    }, null, FSEventManager.Priority.DIRECT);
                }
                else
                {
                    rootViewPlugin.SizeChangedEvent -= SizeChanged;
                    vpManager.Destroy(rootViewPlugin);
                    rootViewPlugin = null;
                }
            }
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            // Returns early on repeated disposal so the plugin is not queued for teardown twice.
            if (Disposed)
                return;
            // Only explicit disposal queues plugin destruction; other dispose types go straight to
            // the base class.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                FSLogger.DebugC("Destroy");
                DestoryRootViewPlugin(true);
            }
            base.Dispose(type);
        }

        public override void DisposeItem()
        {
            // Running this and Dispose both is harmless, because the first call clears
            // rootViewPlugin and the second finds it null.
            DestoryRootViewPlugin(true);
            base.DisposeItem();

        }

        private void SetScaleState(bool noScale)
        {
            // Applies only outside NList mode. A rewrite happens only when the focused factor
            // changes. With FocusedScale 1.1 and noScale false, Focused becomes (1.1, 1.1, 1) and
            // motions are enabled; with noScale true, all states become 1 and default focus and
            // select motions are disabled.
            if (!NListMode)
            {
                float focusedScaleFactor = noScale? 1.0f : Attribute.FocusedScale;
                float selectedScaleFactor = noScale? 1.0f : Attribute.SelectedScale;
                if (focusedScale != focusedScaleFactor)
                {
                    focusedScale = focusedScaleFactor;
                    UpdateStateProperty(StateUtility.Normal, "Scale", new NuiVector3(1f, 1f, 1f));
                    UpdateStateProperty(StateUtility.Focused, "Scale", new NuiVector3(focusedScale, focusedScale, 1f));
                    UpdateStateProperty(StateUtility.Selected, "Scale", new NuiVector3(selectedScaleFactor, selectedScaleFactor, 1f));
                    DefaultFocusMotionEnabled = !noScale;
                    DefaultSelectMotionEnabled = !noScale;
                }
            }
        }

        private void CreateViewPlugin(TileViewModel tile)
        {
            // Without an entity no plugin is created, so rootViewPlugin stays null and the later
            // null-conditional paths in UpdateViewPlugin treat the tile as plugin-less.
            if (tile.Tile.ViewPluginEntity == null)
            {
                FSLogger.ErrorC("Entity is null = %s1", tile.Tile.ID);
                return;
            }
            // Resets to 0x0 before creation; the real size comes later from UnfocusedUnitSize in
            // UpdateViewPlugin.
            UpdateUnitSize(0, 0);
            rootViewPlugin = vpManager.Create(null, tile.Tile.ViewPluginEntity, this, Attribute.ViewHeight, CurrentState.PortraitMode);
            if (rootViewPlugin != null)
            {
                rootViewPlugin.SizeChangedEvent += SizeChanged;
            }
            else
            {
                FSLogger.ErrorC("RootViewPlugin is null !!!");
            }
            // A missing plugin counts as noScale false, so the tile keeps the normal focus and
            // select scales.
            SetScaleState(rootViewPlugin?.NoScale ?? false);
        }

        public override void OnRelayout(TileViewModel tile)
        {
            // Only plugins that opt into UpdateByRotation are refreshed on relayout; a reported
            // size with a zero width or height leaves the current unit size as it is, and the base
            // relayout always runs.
            if (rootViewPlugin != null
                && rootViewPlugin.UpdateByRotation
                && tile?.Tile?.ViewPluginEntity != null)
            {
                vpManager.Update(rootViewPlugin, rootViewPlugin, tile.Tile.ViewPluginEntity, CurrentState.PortraitMode);

                UnitSize unfocusedSize = rootViewPlugin.UnfocusedUnitSize();
                if (unfocusedSize != null && unfocusedSize.Width != 0 && unfocusedSize.Height != 0)
                {
                    FSLogger.DebugC("Unitsize = %d1, %d2", unfocusedSize.Width, unfocusedSize.Height);
                    UpdateUnitSize(unfocusedSize.Width, unfocusedSize.Height);
                    SizeChanged();
                }
            }
            base.OnRelayout(tile);
        }

        private void UpdateViewPlugin(TileViewModel tile)
        {
            if (rootViewPlugin == null)
            {
                CreateViewPlugin(tile);
            }
            else
            {
                // Both branches issue the same Update; on a height mismatch the plugin's
                // ParentHeight is set first. With UnitSize.Height 300 and ViewHeight 360,
                // ParentHeight becomes 360 before the update.
                if (UnitSize.Height != Attribute.ViewHeight)
                {
                    FSLogger.InfoC("ViewHeight = %d1, ParentHeight = %d2", UnitSize.Height, Attribute.ViewHeight);
                    rootViewPlugin.ParentHeight = Attribute.ViewHeight;

                    vpManager.Update(rootViewPlugin, rootViewPlugin, tile.Tile.ViewPluginEntity, CurrentState.PortraitMode);
                }
                else
                {
                    vpManager.Update(rootViewPlugin, rootViewPlugin, tile.Tile.ViewPluginEntity, CurrentState.PortraitMode);
                }
            }
            SetScaleState(rootViewPlugin?.NoScale ?? false);
            TileType = tile.Type;
            title = tile.CurrentElement?.Title;
            subtitle = tile.CurrentElement?.Subtitle;
            // UiExtension is mapped onto ViewPluginWrapperExtension by property name; only
            // btn_text is read here.
            var extension = tile.CurrentElement?.UiExtension?.ToObject<ViewPluginWrapperExtension>();
            btnText = extension?.btn_text;
            // Publishing the plugin on the model lets the static GetMenuWidth read its size
            // without a wrapper reference.
            tile.ViewPlugObj = rootViewPlugin;

            if (rootViewPlugin != null)
            {
                unfocusedSize = rootViewPlugin.UnfocusedUnitSize();
                if (unfocusedSize != null && unfocusedSize.Width != 0 && unfocusedSize.Height != 0)
                {
                    // Applying the size and then raising SizeChanged lets the layout pick up the
                    // plugin's unfocused dimensions.
                    UpdateUnitSize(unfocusedSize.Width, unfocusedSize.Height);
                    SizeChanged();
                }
                else
                {
                    FSLogger.ErrorC("unfocusedSize is null !!!");
                    // A plugin that reports no usable size collapses the tile to 0x0.
                    UpdateUnitSize(0, 0);
                }
            }

            // Only the first menu entry is examined, and only for the two preview types; the flag
            // is true only when that entry is visible.
            systemMenuExist = false;
            if (tile.Type == "SettingPreview" || tile.Type == "SourcePreview")
            {
                var menus = tile.CurrentElement?.MenuData;
                if (menus != null && menus.Count > 0)
                {
                    // foreach only first item
                    foreach (var item in menus)
                    {
                        if (item.Visible)
                        {
                            systemMenuExist = true;
                        }
                        break;
                    }
                }
            }

            // Update UI about indicator(btn, title, substitle)
            if (Focused)
            {
                // The indicator is refreshed only while focused; otherwise it is rebuilt when
                // focus arrives.
                UpdateIndicator();
            }

            if (NListMode)
            {
                // NList mode is never focusable; otherwise focusability follows the plugin, or
                // false when there is none, and is copied onto the element's TileFocusable.
                Focusable = false;
            }
            else
            {
                Focusable = rootViewPlugin?.Focusable ?? false;
            }
            if (tile.CurrentElement != null)
            {
                tile.CurrentElement.TileFocusable = Focusable;
            }
            // Returns the background to transparent, which clears any placeholder colour set
            // earlier by ShowBG.
            UpdateBGColor(false);
        }

        public override bool GetFocusable() {
            // Returns the plugin's flag, or true when no plugin exists, whereas UpdateViewPlugin
            // sets Focusable to false in that case.
            return rootViewPlugin?.Focusable != null ? rootViewPlugin.Focusable : true;
        }

        private void UpdateUnitSize(int width,int height)
        {
            // Skipping an unchanged size avoids a redundant UpdateLayout.
            if (UnitSize.Width == width && UnitSize.Height == height) return;
            UnitSize = new UnitSize(width, height);
            UpdateLayout();
        }

        private void UpdateBGColor(bool showBG) {
            BackgroundColor = showBG ? bgColor : NuiColor.Transparent;
        }

        private void ShowBG(TileViewModel tile)
        {
            UpdateBGColor(true);
            if(string.IsNullOrEmpty(tile.Tile.ID))
            {
                // Derives a 16:9 width from the view height with integer division: a height of 360
                // gives 640, and a height of 100 gives 177.
                UpdateUnitSize(16 * Attribute.ViewHeight / 9, Attribute.ViewHeight);
            }
            else
            {
                if(unfocusedSize != null)
                {
                    UpdateUnitSize(unfocusedSize.Width,unfocusedSize.Height);
                }
                else
                {
                    UpdateUnitSize(16 * Attribute.ViewHeight / 9, Attribute.ViewHeight);
                }
            }
        }

        internal void CheckResource(TileViewModel tile)
        {
            // Requires both a plugin and an entity. The current element's UIJson is parsed, and
            // JObject.Parse throws on malformed JSON. Its focused_icon and unfocused_icon values,
            // or null when a key is absent, are handed to ResourceManager.GetLocalPath.
            if (rootViewPlugin != null && tile?.Tile?.ViewPluginEntity != null)
            {
                var entitiy = tile.Tile.ViewPluginEntity;
                if (entitiy.CurrentElement?.UIJson != null)
                {
                    var uiJson = JObject.Parse(entitiy.CurrentElement.UIJson);
                    ResourceManager.GetInstance().GetLocalPath(entitiy, uiJson["focused_icon"]?.ToString(),
                        uiJson["unfocused_icon"]?.ToString(), out var focusedImg, out var unfocusedImg);
                }
            }
        }

        /// <summary>
        /// Target shape for the element's UiExtension JSON; the property names match its keys.
        /// </summary>
        internal class ViewPluginWrapperExtension
        {
            public string btn_text { get; set; }
            public bool dim { get; set; }
            public bool show_menu_on_focus { get; set; } = false;
        }

        public void ScrollEvent(string scrollEvent)
        {
            // Acts only for the HomeVideoPreview type; a scrollEvent of "up" is sent as {"up":
            // "true"}, with the value stored as a string.
            if(rootViewPlugin != null && !string.IsNullOrWhiteSpace(scrollEvent) && type == "HomeVideoPreview")
            {
                var jobj = new JObject();
                jobj[scrollEvent] = "true";
                rootViewPlugin.UpdateAttribute(jobj);
            }
        }

        public override void BindData(TileViewModel tile)
        {
            using (new CheckTime("CT:BindData"))
            {
                systemMenuExist = false;
                base.BindData(tile);
                // Computed before the fields are overwritten, so it compares against the previous
                // binding; any change of class ID, instance ID or type counts as a new plugin.
                bool newViewPlugin = (tileID != tile.Tile.ClassID || instanceID != tile.Tile.InstanceID || type != tile.Type);
                FSLogger.InfoC("[%s1][%s2][%s3][%s4]", tile.Tile.ClassID, tile.Tile.InstanceID, tile.Tile.ID, tile.Type);

                tvm = tile;
                tileID = tile.Tile.ClassID;
                instanceID = tile.Tile.InstanceID;

                // An empty type shows the placeholder without creating or destroying a plugin, and
                // leaves the type field as it was, while tileID and instanceID are already
                // updated.
                if (string.IsNullOrEmpty(tile.Type))
                {
                    ShowBG(tile);
                    SizeChanged();
                    return;
                }

                currentDummyResource = true;
                if (type != tile.Type)
                {
                    FSLogger.InfoC("Viewplugin Type is changed from %s1 to %s2! Focused: %s3", type, tile.Type, Focused ? "T" : "F");
                    // The old plugin is destroyed synchronously here, not queued, so its
                    // replacement can be created immediately afterwards.
                    if (rootViewPlugin != null)
                        rootViewPlugin.FocusLineVisible = false;
                    DestoryRootViewPlugin();
                    UpdateViewPlugin(tile);
                }
                else
                {
                    UpdateViewPlugin(tile);
                }
                type = tile.Type;
                FSLogger.InfoC("Focused : [%s1], newViewPlugin [%s2]",
                    Focused ? "true" : "false",
                    newViewPlugin ? "true" : "false");
                // A wrapper that stays focused across a rebind to new content pushes default focus
                // into the new plugin.
                if (Focused && newViewPlugin && rootViewPlugin != null)
                {
                    FSLogger.InfoC("ReFocus to ViewPlugin %s1", tile?.Tile?.CurrentElement?.Title);
                    vpManager.SetFocus(rootViewPlugin, "default", true);
                }
            }
        }

        public ButtonBase GetButton()
        {
            // A button is returned only when button text was set and a child named "button" exists
            // and is a ButtonBase.
            if (!string.IsNullOrWhiteSpace(btnText))
            {
                if (FindChildByName("button") is ButtonBase button)
                {
                    return button;
                }
            }
            return null;
        }

        public override bool OnSelected(TileViewModel tile)
        {
            // The base handler always runs; true is returned only when a plugin exists to receive
            // the selection.
            base.OnSelected(tile);
            if (rootViewPlugin != null)
            {
                vpManager.OnSelected(rootViewPlugin);
                return true;
            }
            else
                return false;
        }

        public override void UpdateDummyResource(bool dummyResource)
        {
            FSLogger.DebugC("currentDummyResource = %s1 dummyResource = %s2 title = %s3", currentDummyResource ? "T" : "F", dummyResource ? "T" : "F", title);
            // Tiles whose class ID contains "topbanner" are forced to false, so they never receive
            // dummy resources.
            if (!string.IsNullOrWhiteSpace(tileID) && tileID.Contains("topbanner"))
            {
                dummyResource = false;
            }
            if (currentDummyResource != dummyResource)
            {
                currentDummyResource = dummyResource;
                rootViewPlugin?.UpdateDummyResource(currentDummyResource);
            }
        }

        public override void EntirelyVisibilityChanged(bool visiblity)
        {
            FSLogger.DebugC("%d1 %s1 %s2", ID, visiblity ? "T" : "F", title);
            // The same visibility value is passed for both plugin arguments.
            rootViewPlugin?.VisibilityChanged(visiblity, visiblity);
            base.EntirelyVisibilityChanged(visiblity);
        }

        public static int GetMenuWidth(TileViewModel tile)
        {
            // Reads the plugin stored by UpdateViewPlugin and returns 0 when the model has no
            // plugin or the plugin reports no size.
            if (tile.ViewPlugObj is ViewPluginBase viewPlugin)
            {
                var unitSize = viewPlugin.UnfocusedUnitSize();
                if (unitSize != null)
                {
                    FSLogger.DebugC("GetmenuWidth : %d1", unitSize.Width);
                    return unitSize.Width;
                }
            }
            return 0;
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            FSLogger.DebugC(State?.CurrentState);
            base.OnUnfocused(tile, selected);
            if (rootViewPlugin != null)
            {
                try
                {
                    // Unfocusing keeps a "selected" state when the tile stays selected, and
                    // otherwise sets "none"; exceptions are logged so the base focus change still
                    // stands.
                    vpManager.SetFocus(rootViewPlugin, selected ? "selected" : "none", true);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            else
            {
                FSLogger.ErrorC("RootViewPlugin is null !!!");
            }
            
        }

        public override void OnFocused(TileViewModel tile, string tts = null)
        {
            base.OnFocused(tile, tts);
            if (rootViewPlugin != null)
            {
                try
                {
                    // The plugin receives "default" focus after the base focus handling has run.
                    vpManager.SetFocus(rootViewPlugin, "default", true);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            else
            {
                FSLogger.ErrorC("RootViewPlugin is null !!!");
            }
        }
    }
}
