/*
 * Defines the tile component that the banner layer's cache creates for each child it keeps. Its
 * single element receives the tile's instance id and rebuilds UIJson from the HomeUITile's banner
 * and deep link fields through ResourceBanner.Data. The component also sets the inherited
 * bannerItemTag flag.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleBannerTileElement : CompLifestyleBaseElement
    {
        public CompLifestyleBannerTileElement(Entity parent, string childId) : base(parent, childId)
        {
        }

        public override void Update()
        {
            FSLogger.Debug("CompLifestyleBannerTileElement   InstanceID : " + Parent.InstanceID);

            // If the data check fails, the method returns early and UIJson keeps whatever it held
            // before.
            if (!DoubleCheckElementData())
            {
                FSLogger.Error("CompLifestyleBannerTileElement   InstanceID : " + Parent.InstanceID + " NOT EXIST" );
                return;
            }

            // tile is null when the node data is not a HomeUITile. The null-conditionals then pass
            // null fields to ResourceBanner.Data, while title and focused_icon come from the base
            // element rather than from tile.
            HomeUITile tile = dataBase.NodeData.Data as HomeUITile;
            UIJson = ResourceBanner.Data(tile?.tile_id, title, focused_icon, tile?.banner_info?.bnr_desc, tile?.banner_info?.bnr_more_text, tile?.banner_info?.bnr_btn_label, tile?.banner_info?.bnr_type, tile?.deep_link_info?.deep_link_command, tile?.banner_info?.rtl_image_url).ToString();
        }
    }

    internal class CompLifestyleBannerTile : CompLifestyleBase
    {
        public static readonly string CLASS_ID = "d/art.category.banner.layer.tile";

        public CompLifestyleBannerTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestyleBannerTileElement(this, instanceId) };
            CurrentElement = Elements[0];

            // Sets the flag inherited from CompLifestyleBase; the constructor assigns no other
            // state here.
            bannerItemTag = true;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleBannerTile(parent, instanceId);
        }
    }
}
