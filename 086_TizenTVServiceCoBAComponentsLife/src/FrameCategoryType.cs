/*
 * Groups the section identifiers for frame TV art content as string constants under a nested
 * Section class, so each is read as FrameCategoryType.Section.Name. Being const, their values are
 * compiled into every caller that uses them.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class FrameCategoryType
    {
        public class Section
        {
            public const string Recent = "SEC_LAST_CONTENT";
            public const string Featured = "SEC_ART_STORE_FEATURED";
            public const string Curation = "SEC_ART_STORE_CONTENT";
            public const string MyAlbum = "SEC_AMBIENT_MY_ALBUM";
            public const string ArtAmbientCategory = "SEC_ART_AMBIENT_CATEGORY";
            public const string ArtCategory = "SEC_ART_STORE_CATEGORY";
                        public const string Artist = "SEC_ART_STORE_ARTIST";
            public const string MyPage = "SEC_CLIENT_MY_PAGE";
            public const string ArtPopular = "SEC_ART_STORE_POPULAR_CATEGORY";
        }
    }
}
