/*
 * Shows a non-interactive option tile built from an entity's UI JSON. Create builds an
 * ImageTileBottom, caches its icon background, icon image and text element, adds the tile to the
 * container and then runs Update. Update reads the JSON title into the tile text and the
 * description into tileType. tileType then picks the icon in GetImageUrl and decides what
 * OnSelected does. UpdateSize switches between landscape and portrait unit sizes only when the
 * portrait mode has changed since its last run. Destroy disposes every cached element.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Logger;
using CBTextResources;
using Tizen.TV.Service.CoBA.BPI;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This viewplugin is Options Tile for contents.
    /// </summary>
    internal class VPCBOptions : ViewPluginBase
    {
        public const string PKG_NAME_CB = "com.quavilor.tv.ContentsBrowser";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent's instance</param>
        /// <param name="classId">Current ViewPlugin's Class Id</param>
        /// <param name="instanceId">Current ViewPlugin's Instance Id</param>
        public VPCBOptions(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId) { }

        /// <summary>
        /// To create Instance of this ViewPlugin
        /// This method must be implemented in ViewPlugin
        /// </summary>
        /// <param name="parent">Parent's Instance</param>
        /// <param name="instanceId">Current ViewPlugin's Instance Id</param>
        /// <returns>Instance of this ViewPlugin</returns>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.InfoC($"[CBHome] Alloc {instanceId} - {CLASS_ID}");
            // The class id is always CLASS_ID, so callers supply only the parent and the instance
            // id.
            return new VPCBOptions(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Create View under myView, using entity information
        /// </summary>
        /// <remarks>
        /// Don't call this function on UI Update loop
        /// </remarks>
        /// <param name="myView">Container view to Add View/ViewPlugin instance of Children of this ViewPlugin</param>
        /// <param name="entity">Entity for adding View/ViewPlugin instance of Children of this ViewPlugin</param>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.InfoC($"[CBHome] Create {ClassID} - {InstanceID}");
            // The base class is set up before any tile element exists or is added to myView.
            base.Create(myView, entity);
            // The using block disposes the CheckTime object only after the tile is built and the
            // first Update has run.
            using (new CheckTime("Create BookMarkContentView"))
            {
                tile = new ImageTileBottom("C_ImageTileBottom_06");
                FSLogger.InfoC($"[CBHome] MainText: {tile.MainText}, tileType: {tileType}");
                if (tile != null)
                {
                    tile.UnitSize = TileSize;
                    // Every normal, selected and disabled state, checked or unchecked, gets a
                    // transparent background, and scale is pinned to 1.0 for all states, so the
                    // tile looks the same whatever state it is in.
                    tile.UpdateStateProperty(StateUtility.Normal, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.Selected, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.Disabled, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.StateAll, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
                    tile.UpdateStateProperty(StateUtility.NormalChecked, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.SelectedChecked, "BackgroundColor", Color.Transparent);
                    tile.UpdateStateProperty(StateUtility.DisabledChecked, "BackgroundColor", Color.Transparent);
                    // Focus and touch input are turned off on the tile itself; focus is pushed
                    // onto it from OnFocused and OnUnfocused instead.
                    tile.Focusable = false;
                    tile.InputEnabler["Touch"] = false;
                    tile.InputEnabler["Tap"] = false;

                    // The as-cast gives null if the element is missing or of another type, and
                    // every later use of additionalInfo checks for null.
                    additionalInfo = tile.GetElement("AdditionalInfo2") as ImageTileBasic;
                    if (additionalInfo != null)
                    {
                        // This is the landscape size; UpdateSize replaces it when portrait mode
                        // turns on.
                        additionalInfo.UnitSize = IconBGTileUnitSize;

                        mainImage = additionalInfo.GetElement("MainImage") as ImageBox;
                        if (mainImage != null)
                        {
                            // With origin, pivot and PositionUsesPivotPoint all centred, the icon
                            // sits in the middle of its background, for example a 10x10 icon
                            // inside the 11x11 background in landscape.
                            mainImage.ParentOrigin = ParentOrigin.Center;
                            mainImage.PivotPoint = PivotPoint.Center;
                            mainImage.PositionUsesPivotPoint = true;
                            mainImage.UnitSize = IconTileUnitSize;
                            mainImage.Focusable = false;
                            mainImage.UpdateStateProperty(StateUtility.StateAll, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
                        }
                    }

                    // This is a two-level lookup: if TextTile is missing, the null-conditional
                    // stops the chain and textBox stays null. textBox is used only to pin its
                    // scale and to be disposed.
                    textBox = (tile.GetElement("TextTile") as TextTileBase)?.GetElement("MainText") as TextBox;
                    if (textBox != null)
                    {
                        textBox.UpdateStateProperty(StateUtility.StateAll, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
                    }

                    myView.Add(tile);
                }

                // The entity's content is applied at once, so the tile shows its title and icon as
                // soon as it is created.
                Update(entity);
            }
        }

        /// <summary>
        /// Update View and children using entity
        /// </summary>
        /// <remarks>
        /// Don't call this function on UI Update loop
        /// </remarks>
        /// <param name="entity">entity</param>
        public override void Update(Entity entity)
        {
            FSLogger.InfoC($"[CBHome] Update {ClassID} - {InstanceID}");
            try
            {
                base.Update(entity);

                // A null entity, element or UIJson flows through the null-conditionals. If no JSON
                // object results, the method returns before touching the tile, and tileType keeps
                // its previous value.
                var uiJson = JsonMapper.ToObject(entity?.CurrentElement?.UIJson);
                if (uiJson==null)
                {
                    FSLogger.ErrorC($"[CBHome] uiJson is null");
                    return;
                }
                // The description becomes tileType, which drives both the icon choice and the
                // select action. Any exception thrown while reading the keys is caught below.
                tile.MainText = uiJson["title"]?.ToString();
                tileType = uiJson["description"]?.ToString();

                if (mainImage != null)
                {
                    // The icon URL is recomputed from the new tileType on every update; an
                    // unrecognised type yields an empty URL.
                    mainImage.ResourceUrl = GetImageUrl();
                }

                // Sizes are adjusted before UpdateLayout so the layout uses the final unit sizes.
                UpdateSize();

                if (tile != null)
                {
                    tile.UpdateLayout();
                }
                FSLogger.InfoC($"[CBHome] update done");

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the view keeps whatever was applied
                // before the failure.
                FSLogger.ErrorC($"[CBHome] Excpetion : {ex.Message}");

            }
        }

        /// <summary>
        /// Does work only when PortraitMode differs from the cached currentPortraitMode. Because
        /// the cache starts false, a first update in landscape changes nothing; the sizes set in
        /// Create already match. A switch to portrait sets the tile to 27x24, the background and
        /// its parent to 10x10 and the icon to 8x8.
        /// </summary>
        private void UpdateSize()
        {
            FSLogger.InfoC($"[CBHome] UpdateSize ");
            if (currentPortraitMode != PortraitMode)
            {
                currentPortraitMode = PortraitMode;

                if (tile != null)
                {
                    tile.UnitSize = currentPortraitMode ? TileSize_Portraited : TileSize;
                }

                // The wrapper element is resized along with the background so that both always
                // share the same unit size.
                var additionalInfoParent = tile?.GetElement("AdditionalInfo2Parent");
                if (additionalInfoParent != null)
                {
                    additionalInfoParent.UnitSize = currentPortraitMode ? IconBGTileUnitSize_Portraited : IconBGTileUnitSize;
                }

                if (additionalInfo != null)
                {
                    additionalInfo.UnitSize = currentPortraitMode ? IconBGTileUnitSize_Portraited : IconBGTileUnitSize;
                }

                if (mainImage != null)
                {
                    mainImage.UnitSize = currentPortraitMode ? IconTileUnitSize_Portraited : IconTileUnitSize;
                }
            }
        }

        /// <summary>
        /// Called Directly by MyView when this view can be destory
        /// Make sure to dispose all fluxview instances
        /// for exmaple, texture, etc.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.InfoC($"[CBHome] Destroy {ClassID} - {InstanceID}");
            // Children are released before the tile. Each one is hidden, unparented, disposed and
            // set to null, so a second Destroy call does nothing and later null checks skip the
            // released elements.
            if (additionalInfo != null)
            {
                additionalInfo.Hide();
                additionalInfo.Unparent();
                additionalInfo.Dispose();
                additionalInfo = null;
            }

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

            if (tile != null)
            {
                tile.Hide();
                tile.Unparent();
                tile.Dispose();
                tile = null;
            }
        }

        /// <summary>
        /// Call this function when this view should be visivle.
        /// </summary>
        public override void Show()
        {
            // Only logs; the tile's visibility is not changed here.
            FSLogger.InfoC($"[CBHome] Show {ClassID} - {InstanceID}");
        }

        /// <summary>
        /// Call this function when this view should be invivible.
        /// </summary>
        public override void Hide()
        {
            // Only logs, like Show.
            FSLogger.InfoC($"[CBHome] Hide {ClassID} - {InstanceID}");
        }

        /// <summary>
        /// Call this function when this view should be focused.
        /// </summary>
        /// <param name="notifyEvent">flag to choose whether event should be notified or not to IView</param>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.InfoC($"[CBHome] OnFocused {ClassID} - {InstanceID}");
            if (mainImage != null)
            {
                // On focus the icon overlay turns black; OnUnfocused turns it back to white.
                mainImage.OverlayColor = Tizen.NUI.Color.Black;
            }

            if (tile != null)
            {
                tile.SetFocus();
            }

            // The local visual change and SetFocus happen before the base class handles focus and
            // any notification.
            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// Call this function when this view should be unfocused.
        /// </summary>
        /// <param name="selected">indicator of whether this view is selected or not</param>
        /// <param name="notifyEvent"> flag to choose whether event should be notified or not to IView</param>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.InfoC($"[CBHome] OnUnfocused {ClassID} - {InstanceID}");
            if (mainImage != null)
            {
                // This reverses the black overlay set in OnFocused.
                mainImage.OverlayColor = Tizen.NUI.Color.White;
            }

            if (tile != null)
            {
                tile.KillFocus();
            }

            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// this View receives key Event of selected key.
        /// </summary>
        public override void OnSelected()
        {
            FSLogger.InfoC($"[CBHome] OnSelected {tileType}");
            base.OnSelected();

            // Only the lock tile acts on selection. It launches the menu app with the channel-lock
            // menu item id under the "menuitem" key. Other types get only the base behaviour.
            if (tileType == "Options_Tile_Lock")
            {
                string menuId = VPCommonFunctions.GetChannelLockMenuItemId();
                Dictionary<string, string> bundle = new Dictionary<string, string>();
                bundle.Add("menuitem", menuId);
                AppLauncher.LaunchApp("org.tizen.menu", bundle, false);
            }
        }

        /// <summary>
        /// provide document of this viewplugin
        /// </summary>
        /// <returns></returns>
        public override String Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// to specify unfocused size
        /// </summary>
        /// <returns>UnitSize of this ViewPlugin</returns>
        public override UnitSize UnfocusedUnitSize()
        {
            // Always reports the landscape size, whatever the current portrait mode.
            return TileSize;
        }

        /// <summary>
        /// Maps the three known tileType values to icon resource keys; any other value, including
        /// the initial empty string, returns an empty URL.
        /// </summary>
        private string GetImageUrl()
        {
            string imageUrl = "";

            if (tileType == "Options_Tile_Lock")
            {
                imageUrl = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_media_option_lock"];
            }
            else if (tileType == "Options_Tile_Prefer")
            {
                imageUrl = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_media_option_preference"];
            }
            else if (tileType == "Options_Tile_CW")
            {
                imageUrl = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_media_option_contiue"];
            }

            return imageUrl;
        }

        private void ShowMessageBox()
        {
            // When multiview is running, the multiview message is chosen; otherwise the message
            // about needing the live TV source is shown.
            if(VPCommonFunctions.IsMultiviewRunning())
            {
                ShowNotAvailableForMultiviewMessageBox();
            }
            else
            {
                ShowAvailableOnlyLiveTVSourceMessageBox();
            }
        }

        private void ShowNotAvailableForMultiviewMessageBox()
        {
            string sidInformation = Resources.COM_SID_INFORMATION_KR_AENNAE;
            string sidTvAndContents = Resources.TV_SID_EDEN_CANOV_PARENTAL_LOCK_SETTINGS;
            string sidMultiView = Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE;
            // The parental lock settings name and the multiview name fill the template's
            // placeholders in that order.
            string messageText = string.Format(Resources.TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW, sidTvAndContents, sidMultiView);
            // The dialog has a single OK button and is shown as soon as it is built.
            MessageBox message = new MessageBox(sidInformation, messageText,
            new List<MessageBox.Button>()
            {
                new MessageBox.Button(Resources.COM_SID_OK)
            }, 0);
            message.Show();
        }

        private void ShowAvailableOnlyLiveTVSourceMessageBox()
        {
            string sidInformation = Resources.TV_SID_EDEN_CADEC_INCORRECT_SOURCE;
            string messageText = "";

            string mainApp = "";
            string source = "";

            // Wall version 2 or smart monitor support selects the alternative app name and source
            // shortcut wording; every other case uses the plain TV and sources strings.
            if (VPCommonFunctions.GetWallVersion() == 2 || VPCommonFunctions.IsSmartMonitorSupport())
            {
                mainApp = Resources.COM_TV_SID_QUAVILOR_TV_PLUS;
                source = Resources.TV_SID_EDEN_SOURCES_KR_SHORCUT;
            }
            else
            {
                mainApp = Resources.COM_SID_TV;
                source = Resources.TV_SID_EDEN_SOURCES;
            }

            // mainApp and source fill the template's two placeholders in that order.
            messageText = string.Format(Resources.TV_SID_EDEN_MIX_CBJAN_FEATURE_AVAIL_CURRENT_PATH, mainApp, source);

            MessageBox message = new MessageBox(sidInformation, messageText,
            new List<MessageBox.Button>()
            {
                new MessageBox.Button(Resources.COM_SID_OK)
            }, 0);
            message.Show();
        }

        

        public static readonly string CLASS_ID = "VPCBOptions";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display option tile in Contents Browser.";

        /// <summary>
        /// Each size comes in a landscape and a portrait pair, and UpdateSize chooses between them
        /// by currentPortraitMode.
        /// </summary>
        private static readonly UnitSize TileSize = new UnitSize(32, 26);	//Landscape
        private static readonly UnitSize TileSize_Portraited = new UnitSize(27, 24);//Portrait

        private static readonly UnitSize IconBGTileUnitSize = new UnitSize(11, 11);	//Landscape
        private static readonly UnitSize IconBGTileUnitSize_Portraited = new UnitSize(10, 10);//Portrait

        private static readonly UnitSize IconTileUnitSize = new UnitSize(10, 10);	//Landscape
        private static readonly UnitSize IconTileUnitSize_Portraited = new UnitSize(8, 8);//Portrait

        private ImageTileBottom tile;
        private ImageTileBasic additionalInfo;
        private ImageBox mainImage;
        private TextBox textBox;
        /// <summary>
        /// Starts false to match the landscape sizes that Create assigns.
        /// </summary>
        private bool currentPortraitMode = false;
        /// <summary>
        /// Empty until a successful Update, which means no icon and no select action.
        /// </summary>
        private string tileType = "";
    }
}
