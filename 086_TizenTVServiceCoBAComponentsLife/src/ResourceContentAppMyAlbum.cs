/*
 * Builds the my-photo guide tile, labelled with the localized MyPhoto text.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceContentAppMyAlbum
    {
        public static string ItemName()
        {
            return ResourceHelper.GetText(ResourceHelper.TextType.MyPhoto);
        }

        public static UIJsonTile Data()
        {
            // The nested content_detail initializer sets content_title on the object the property
            // initializer already created, instead of replacing it.
            return new UIJsonTile()
            {
                type = "VPLifestyleGuideDesCard",
                lf_focused_icon = ResourceHelper.GetResourcePath("lifestyle_home_img_myphotos.webp"),
                title = string.Empty,
                content_detail = { content_title = ItemName() },
    };
}
    }
}
