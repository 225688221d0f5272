/*
 * Lifestyle home tiles and sections, all reading their data from the LifestyleHomeDataManager
 * singleton by instance ID. The cache turns a section's child IDs into component IDs sorted by
 * tile position. Each tile component looks up its ContentNode through NodeData and, when selected,
 * starts a launch based on the tile's deep-link mode, command and id. The element bases read tile
 * text through their parent component, or build a layer section JSON. DeepLinkParam holds the
 * strings that the deep-link fields are matched against; none of this code writes back to the data
 * manager.
 */
using System;
using System.Collections.Generic;
using Tizen.System;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Components.LifeStyle.KPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Data;
using Tizen.TV.Service.CoBA.Logic;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Persistent;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data.Type;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    abstract class CompLifestyleBase : Component
    {
        /// <summary>
        /// When true, OnSelected also sends the banner-select KPI after handling the selection.
        /// </summary>
        protected bool bannerItemTag = false;
        /// <summary>
        /// Refreshed from the tile on every selection and passed to the KPI calls.
        /// </summary>
        private string contentOrder;
        private string contentName;
        public CompLifestyleBase(Component parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            // A missing node is only logged and construction still completes, so NodeData can stay
            // null for this object's whole life and callers must check it, as
            // DoubleCheckElementData does.
            if (null == NodeData)
            {
                FSLogger.ErrorC("%s1 is not in the itemMap!", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, Parent?.InstanceID);
                return;
            }
        }
        /// <summary>
        /// Looked up again on every access rather than cached, so it follows the manager's current
        /// data for InstanceID and can be null.
        /// </summary>
        public Data.ContentNode NodeData
        {
            get { return Singleton<LifestyleHomeDataManager>.GetInstance().Data(InstanceID); }
        }

        /// <summary>
        /// Base handling runs first, then the tile is resolved and exactly one launch path is
        /// chosen; a missing tile returns early with no launch and no KPI.
        /// </summary>
        public override void OnSelected(Element element)
        {
            try
            {
                base.OnSelected(element);
                // These defaults are overwritten below by null-conditional reads, so each can
                // become null when deep_link_info or frame_tile_info is missing.
                string deepLinkMode = "";
                string deepLinkExtra = "";
                string deepLinkId = "";
                string deepLinkCommand = "";
                string deepLinkType = "";
                string deepLinkGroupTag = "";
                HomeUITile tileData = Singleton<LifestyleHomeDataManager>.GetInstance().Data(InstanceID)?.Data as HomeUITile;
                if (null == tileData)
                {
                    FSLogger.ErrorC("tileData is null");
                    return;
                }

                deepLinkMode = tileData.deep_link_info?.deep_link_mode;
                deepLinkId = tileData.deep_link_info?.deep_link_id;
                deepLinkCommand = tileData.deep_link_info?.deep_link_command;
                deepLinkType = tileData.deep_link_info?.deep_link_type;
                deepLinkExtra = tileData.deep_link_info?.deep_link_extra;
                // Stored as text because the KPI calls take the order as a string.
                contentOrder = tileData.position.ToString();
                contentName = tileData.title;
                deepLinkGroupTag = tileData.frame_tile_info?.group_tag;
                FSLogger.DebugC("ArtApp DeepLink || deepLinkMode : %s1 / deepLinkId : %s2 / deepLinkExtra : %s3/ deepLinkGroupTag:%s4", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, deepLinkMode,
                    deepLinkId, deepLinkExtra, deepLinkGroupTag);
                // A null or empty mode is treated as deeplink. Inside, the command is tested first
                // (FTE, then NFT promotion), then the id (lightwarp), and everything else goes to
                // the art app. Example: mode null and command "fte" gives
                // LaunchFTEApp(deepLinkId). String == and Equals are ordinal and case-sensitive
                // here.
                if (string.IsNullOrEmpty(deepLinkMode) || DeepLinkParam.Mode.DeepLink.Equals(deepLinkMode))
                {
                    if (DeepLinkParam.Command.FTE == deepLinkCommand)
                    {
                        Singleton<DeepLinkUtil>.GetInstance().LaunchFTEApp(deepLinkId);
                    }
                    else if (DeepLinkParam.Command.NFTCpPromotion == deepLinkCommand)
                    {
                        // The launch parameters are built from the id, not taken from
                        // deep_link_extra as in the App mode branch.
                        string param = Singleton<DeepLinkControl>.GetInstance().GenerateAppPromotionDeeplinkParams(deepLinkId);
                        Singleton<DeepLinkControl>.GetInstance().LaunchPromotionApp(deepLinkId, param);
                    }
                    else if (DeepLinkParam.Id.LightWarp.Equals(deepLinkId))
                    {
                        Singleton<DeepLinkControl>.GetInstance().LaunchLightWarpContent(DeepLinkParam.Command.HowTo);
                    }
                    else
                    {
                        // The SSO gate applies only on ART products when enforcement is on, and
                        // only to server FrameContentTile tiles. For those tiles it shows the
                        // sign-in dialog and returns, so neither the art app launch nor the banner
                        // KPI happens.
                        if ((Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.ART) && Singleton<LifestyleHomeArtExternalDataManager>.GetInstance().IsSSOPopupEnforce())
                        {
                            if ("FrameContentTile".Equals(tileData.tile_type) && "Server".Equals(tileData.type))
                            {
                                // Confirming the dialog opens the account view; its callback
                                // result is only logged and does not start the art app afterwards.
                                MessageBoxWidget.Instance.ShowMessageBox(MessageBoxGUIUtil.GetSsoSigninConfirmMessageDisplayAllAttribute(() =>
                                {
                                    Sso.Sso.ShowAccountView(TVCommonUtil.FirstScreenType, (userData, result, state) =>
                                    {
                                        FSLogger.DebugC("The sso callback Invoke , result : %d1 , state : %d2", result, state);
                                    });
                                }));
                                return;
                            }
                        }
                        // This component's ID is passed along with the deep-link fields so the
                        // launch can be tied to this tile.
                        Singleton<DeepLinkControl>.GetInstance().LaunchArtApp(deepLinkCommand, deepLinkType, deepLinkId, deepLinkExtra, this.ID, deepLinkGroupTag);
                        // Sent only on non-ART products whose extra contains "favorite", e.g.
                        // extra "favorite_list" sends it and a null extra does not.
                        if (Singleton<ProductUtil>.GetInstance().LifeStyleType != LifeStyleTypes.ART && !string.IsNullOrEmpty(deepLinkExtra) && deepLinkExtra.Contains("favorite"))
                        {
                            LifestyleAmbientKPIManager.SendAmbientFavoriteSelectKPIData(contentName, deepLinkId, contentOrder);
                        }
                    }
                }
                else if (DeepLinkParam.Mode.WebBrowser == deepLinkMode)
                {
                    Singleton<DeepLinkControl>.GetInstance().LaunchBrowser(deepLinkId);
                }
                else if (DeepLinkParam.Mode.Image == deepLinkMode)
                {
                    Singleton<DeepLinkControl>.GetInstance().LaunchPhotoPlayer(deepLinkId);
                }
                else if (DeepLinkParam.Mode.App == deepLinkMode)
                {
                    Singleton<DeepLinkControl>.GetInstance().LaunchPromotionApp(deepLinkId, deepLinkExtra);
                }
                else if (DeepLinkParam.Mode.Video == deepLinkMode)
                {
                    Singleton<DeepLinkControl>.GetInstance().LaunchVideoPlayer(deepLinkId);
                }
                else if (DeepLinkParam.Mode.AppLaunch == deepLinkMode)
                {
                    AppLauncher.LaunchCommonPreview(deepLinkId, deepLinkExtra);
                }
                // Reached after every mode branch, including a mode that matches none of them and
                // launches nothing, so the banner KPI can be sent without a launch.
                if (bannerItemTag)
                {
                    LifestyleAmbientKPIManager.SendAmbientBannerSelectKPIData(contentName, deepLinkCommand, deepLinkType);
                }
            }
            catch (Exception e)
            {
                // Any exception from the lookups or launches is logged by its message only and
                // swallowed, so selection never throws to the caller.
                FSLogger.ErrorC(e.Message);
            }
        }
    }

    /// <summary>
    /// Cache for a section component; it supplies the ordered child tile components for that
    /// section.
    /// </summary>
    class CompLifestyleBaseCache : ComponentCache
    {
        /// <summary>
        /// Set by GetItems so derived caches can read the section after calling it.
        /// </summary>
        protected HomeUISection sectionData;
        public CompLifestyleBaseCache(Component component) : base(component)
        {
        }

        /// <summary>
        /// Items are always empty; the return value only reports whether this instance has
        /// HomeUISection data.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            sectionData = Singleton<LifestyleHomeDataManager>.GetInstance().Data(m_component.InstanceID)?.Data as HomeUISection;
            items = new string[0];
            return null != sectionData;
        }

        /// <summary>
        /// Keeps only children whose node holds a HomeUITile and whose focused icon is usable, then
        /// sorts the kept ones.
        /// </summary>
        public List<SortNode> GetNodes()
        {
            List<SortNode> ret = new List<SortNode>();
            string[] childs = Singleton<LifestyleHomeDataManager>.GetInstance().Childs(m_component.InstanceID);
            foreach (var child in childs)
            {
                ContentNode node = Singleton<LifestyleHomeDataManager>.GetInstance().Data(child);
                HomeUITile tileData = node?.Data as HomeUITile;
                if (null != tileData)
                {
                    // The icon counts as usable when absent, an http URL, or a local file that
                    // already exists. For example, a local path that is not yet on disk leaves the
                    // tile out until a later call.
                    if (string.IsNullOrEmpty(node.focused_icon) || CommonFunction.StringStartWithHttp(node.focused_icon) || global::System.IO.File.Exists(node.focused_icon))
                    {
                        string classID = Util.GetClassID(tileData.type);
                        // My Photos frame tiles override the type-based class ID so they are built
                        // as the My Album component.
                        if ("C_MYPHOTOS".Equals(tileData?.frame_tile_info?.tile_category_type))
                        {
                            classID = CompLifestyleMyAlbumContent.CLASS_ID;
                        }
                        // The tile position is kept with the ID so the sort below can order by it.
                        ret.Add(new SortNode(tileData.position, Component.ComponentID(classID, child)));
                    }
                }
            }
            ret.Sort(SortNode.Ascending);
            return ret;
        }
    }

    class CompLifestyleBaseElement : Element
    {
        protected CompLifestyleBase dataBase;

        protected string title;

        protected string subtitle;

        protected string focused_icon;

        public CompLifestyleBaseElement(BPI.Entity parent, string childId) : base(parent)
        {
        }

        /// <summary>
        /// Returns false and hides the parent when the parent is not a CompLifestyleBase or has no
        /// node data. Otherwise it caches the text and icon fields and shows the parent.
        /// </summary>
        protected bool DoubleCheckElementData()
        {
            dataBase = Parent as CompLifestyleBase;
            if (null == dataBase || null == dataBase.NodeData)
            {
                Parent.Visible = false;
                return false;
            }

            // Title and subtitle stay null when the node's data is not a HomeUITile; the icon
            // comes from the node itself.
            title = (dataBase.NodeData.Data as HomeUITile)?.title;
            subtitle = (dataBase.NodeData.Data as HomeUITile)?.subtitle;
            focused_icon = dataBase.NodeData.focused_icon;

            Parent.Visible = true;
            return true;
        }

        public override void Update()
        {
        }
    }

    class CompLifestyleLayerElementBase : Element
    {
        public CompLifestyleLayerElementBase(BPI.Entity parent) : base(parent)
        {
        }

        /// <summary>
        /// The title from ResourceLifestyleLayer wins, and the section's own title is used only
        /// when that is null or empty.
        /// </summary>
        public override void Update()
        {
            string title = ResourceLifestyleLayer.Title(Parent.InstanceID);
            if (string.IsNullOrEmpty(title))
            {
                title = (Singleton<LifestyleHomeDataManager>.GetInstance().Data(Parent.InstanceID)?.Data as HomeUISection)?.title;
            }
            // Stays null unless the parent component's own parent is in the top row and is a
            // 3rd-party component (10) or a content component (5).
            int? sliderSizeLevel = null;
            if (Parent is Core.Component)
            {
                Component pParentEntity = (Parent as Component).Parent;
                if (pParentEntity != null && Util.IsTopRow(pParentEntity.InstanceID))
                {
                    if (pParentEntity is CompLifestyle3rdParty)
                    {
                        sliderSizeLevel = 10;
                    }
                    else if (pParentEntity is CompLifestyleContent)
                    {
                        sliderSizeLevel = 5;
                    }
                }
            }

            // The type and title returned here are overwritten, so every element of this kind
            // reports itself as a "layer" with the title chosen above.
            UIJsonSection json = ResourceSection.Data(false, sliderSizeLevel);
            json.type = "layer";
            json.title = title;

            UIJson = json.ToString();
        }
    }

    /// <summary>
    /// String constants matched against tile deep-link fields. The fields are static but not
    /// readonly, so they can be reassigned at runtime.
    /// </summary>
    class DeepLinkParam
    {
        public DeepLinkParam()
        {
        }

        /// <summary>
        /// Values differ in case ("deeplink" and "APP_LAUNCH"), and matching is case-sensitive, so
        /// tile data must use exactly these spellings.
        /// </summary>
        internal class Mode
        {
            public Mode()
            {
            }

            public static string App = "App";
            public static string Image = "Image";
            public static string Video = "Video";
            public static string DeepLink = "deeplink";
            public static string AppLaunch = "APP_LAUNCH";
            public static string WebBrowser = "WebBrowser";
        }
        /// <summary>
        /// Of these commands, OnSelected compares against FTE and NFTCpPromotion and passes HowTo
        /// to the light-warp launch.
        /// </summary>
        public class Command
        {
            public Command()
            {
            }

            public static string FTE = "fte";
            public static string Grid = "grid";
            public static string HowTo = "howto";
            public static string Recent = "recent";
            public static string Content = "content";
            public static string SlideShow = "slideshow";
            public static string SlideShowArtist = "slideshow_artist";
            public static string FullScreen = "fullscreen";
            public static string Membership = "membership";
            public static string NFTCpPromotion = "nft_cp_promotion";
        }
        internal class ContentType
        {
            public ContentType()
            {
            }

            public static string Art = "art";
            public static string None = "none";
            public static string Routine = "ROUTINE";
            public static string VideoUrl = "video_url";
            public static string ArtArtist = "art_artist";
            public static string ArtSubCategory = "art_subcategory";
        }
        /// <summary>
        /// OnSelected tests LightWarp against the deep-link id only after both command checks have
        /// failed.
        /// </summary>
        internal class Id
        {
            public Id()
            {
            }

            public static string None = "none";
            public static string Background = "background";
            public static string LightWarp = "lightwarp";
        }
        internal class Extra
        {
            public Extra()
            {
            }

            public static string Enable = "enable";
            public static string Disable = "disable";
        }
    }
}
