namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public sealed class ResourceArtistAll
    {
        public static UIJsonTile Data(string subtitle)
        {
            var json = new UIJsonTile();
            json.type = "VPLifestyleArtistAllCard";
            json.lf_focused_icon = ResourceHelper.GetResourcePath("lifestyle_home_img_artist.svg");
            json.title = ResourceHelper.GetText(ResourceHelper.TextType.ABC);
            json.subtitle = subtitle;

            return json;
        }
    }
}
