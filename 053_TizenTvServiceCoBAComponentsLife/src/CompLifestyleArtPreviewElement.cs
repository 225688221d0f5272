/*
 * Builds the UI JSON for one art preview card from the tile data in the lifestyle home data store,
 * choosing between a background-theme card and a content card by the category of the tile's
 * parent. The extra image path and orientation passed to ResourceContentApp.Data depend on the
 * product's lifestyle type and on the tile's custom background and deep-link fields.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleArtPreviewElement : CompLifestyleBaseElement
    {
        public CompLifestyleArtPreviewElement(Entity parent, string childId = null) : base(parent, childId)
        {
        }

        public override void Update()
        {
            FSLogger.DebugC($"CompLifestyleArtPreviewElement   InstanceID : {Parent.InstanceID}");
            // Without verified element data there is no dataBase node to read, so the card keeps
            // whatever UIJson it already had.
            if (DoubleCheckElementData() == false)
            {
                FSLogger.ErrorC($"CompLifestyleArtPreviewElement   InstanceID : {Parent.InstanceID} NOT EXIST");
                return;
            }

            var homeData = dataBase.NodeData.Data as HomeUITile;
            // The parent ID, not the tile's own ID, decides the card kind and whether only the
            // title is enabled.
            var uitileid = LifestyleHomeDataManager.GetInstance().ParentID(dataBase.InstanceID);
            string rowId = dataBase.NodeData.RowID;
            FSLogger.ErrorC($"CompLifestyleArtPreviewElement ParentID : {uitileid} rowId : {rowId}");
            if(Util.IsBackgroundThemeCategroy(uitileid))
            {
                string bgUserImagePath = string.Empty;
                bool isPortrait = false;
                // Only tiles flagged with a custom background get the user-background image, and
                // only then is the screen orientation read; otherwise the path stays empty and
                // orientation false.
                if (homeData != null && homeData.custom_bg_tag == true)
                {
                    //bg_user
                    bgUserImagePath = ResourceHelper.GetResourcePath("lifestyle_home_i_bg_user.svg");
                    isPortrait = Util.IsPortrait();
                }
                UIJson = ResourceContentApp.Data(
                    "VPLifestyleBGThemeCard",
                    Util.IsTopRow(rowId),
                    title,
                    "", //Secondary title
                    focused_icon,
                    Util.NeedtoshowTitle(rowId),
                    Util.OnlyTitleEnable(uitileid),
                    bgUserImagePath, // bg_user image path
                    isPortrait // bg_user Image Orientation
                ).ToString();
            }
            else
            {
                //Lifestyle Content Card
                string bgUserImagePath = string.Empty;
                bool isPortrait = false;
                // On ART_MODE_LIFESTYLE_V2 the custom background flag is not consulted at all; the
                // only extra image is the multiview sample, and isPortrait stays false.
                if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.ART_MODE_LIFESTYLE_V2)
                {
                    if (homeData?.deep_link_info?.deep_link_command == "recent")
                    {
                        // The deep-link type is stored as a string, so the MULTI enum is compared
                        // through its integer text, e.g. a value of 3 would match "3".
                        if (homeData?.deep_link_info?.deep_link_type == ((int)ArtModeData.Source.MULTI).ToString())
                        {
                            //Multiview Sample Image
                            bgUserImagePath = ResourceHelper.GetResourcePath("lifestyle_home_i_multiple.svg");
                        }
                    }
                }
                else
                {
                    // Non-V2 products fall back to the same user-background rule as the theme
                    // card.
                    if (homeData?.custom_bg_tag == true)
                    {
                        bgUserImagePath = ResourceHelper.GetResourcePath("lifestyle_home_i_bg_user.svg");
                        isPortrait = Util.IsPortrait();
                    }
                }
                UIJson = ResourceContentApp.Data(
                   "VPLifestyleContentCard",
                   Util.IsTopRow(rowId),
                    title,
                    "", //Secondary title
                    focused_icon, //Preview image path
                    Util.NeedtoshowTitle(rowId),
                    Util.OnlyTitleEnable(uitileid),
                    bgUserImagePath, // bg_user image path
                    isPortrait // bg_user Image Orientation
                ).ToString();
            }
        }
    }
}
