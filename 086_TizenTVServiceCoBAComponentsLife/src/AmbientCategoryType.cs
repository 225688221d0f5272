/*
 * Holds the category keys that ResourceLifestyleLayer looks for, by substring, inside an ambient
 * instance id to pick a localized title or subtitle. The keys are plain constants in a nested
 * Section class, so callers write AmbientCategoryType.Section.RoutineCategory.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class AmbientCategoryType
    {
        public class Section
        {
            public const string BackgroundThemeCategory = "quavilorbackgrounds";
            public const string MyAlbumCategory = "photo";
            public const string QCollectionCategory = "qcollection";
            public const string ArtWorksCategory = "artworks";
            public const string CinemagraphCategory = "cinemagraph";
            public const string SpecialeditionCategory = "specialedition";
            /// <summary>
            /// Matching with Contains is ordinal and case-sensitive, so this capitalized key finds
            /// "Mood" but not "mood"; the same holds for Relaxation.
            /// </summary>
            public const string MoodCategory = "Mood";
            public const string RelaxationCategory = "Relaxation";
            public const string DecoCategory = "deco";
            public const string InfoCategory = "info";
            public const string RoutineCategory = "routine";
            public const string NFT3rdPartyCategory = "nft3rdParty";
            public const string FavoriteCategory = "favorite";

            public const string LightingCategory = "Lighting";
            public const string SceneCategory = "Scene";

            public const string LUXOCinemagraphCategory = "Cinemagraph";
            public const string PrismCategory = "Prism";
            public const string LUXOMyAlbumCategory = "My Album";
        }
    }
}
