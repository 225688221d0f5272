/*
 * Maps an ambient instance id to localized title text by testing whether the id contains one of
 * the AmbientCategoryType keys. An id with no matching key yields an empty string. A null id
 * throws NullReferenceException from Contains.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
   
    public class ResourceLifestyleLayer
    {
        /// <summary>
        /// Only the routine key produces a title; every other id returns string.Empty.
        /// </summary>
        public static string Title(string instanceId)
        {
            string title = string.Empty;
            if (instanceId.Contains(AmbientCategoryType.Section.RoutineCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.Routine);
            }
            return title;
        }

        /// <summary>
        /// Checks run in this fixed order and the first key found wins, so an id holding both
        /// "specialedition" and "routine" gets the special-edition text. Contains is ordinal and
        /// case-sensitive, so "Mood" and "Relaxation" must match with their capitals.
        /// </summary>
        public static string AmbientSubtitle(string instanceId)
        {
            string title = string.Empty;
            if (instanceId.Contains(AmbientCategoryType.Section.SpecialeditionCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.SpecialEdition);
            }
            else if (instanceId.Contains(AmbientCategoryType.Section.RoutineCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.RoutineCategorySub);
            }
            else if (instanceId.Contains(AmbientCategoryType.Section.MoodCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.Mood);
            }
            else if (instanceId.Contains(AmbientCategoryType.Section.RelaxationCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.Relaxation);
            }
            else if (instanceId.Contains(AmbientCategoryType.Section.DecoCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.Deco);
            }
            else if (instanceId.Contains(AmbientCategoryType.Section.MyAlbumCategory))
            {
                // The key tested here is "photo", so any id with that text anywhere in it returns
                // the MyAlbum text.
                title = ResourceHelper.GetText(ResourceHelper.TextType.MyAlbum);
            }
            else if (instanceId.Contains(AmbientCategoryType.Section.InfoCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.Info);
            }
            else if (instanceId.Contains(AmbientCategoryType.Section.ArtWorksCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.Artwork);
            }
            else if (instanceId.Contains(AmbientCategoryType.Section.BackgroundThemeCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.BackgroundTheme);
            }
            else if (instanceId.Contains(AmbientCategoryType.Section.QCollectionCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.QCollection);
            }
            else if (instanceId.Contains(AmbientCategoryType.Section.CinemagraphCategory))
            {
                title = ResourceHelper.GetText(ResourceHelper.TextType.Cinemagraph);
            }

            // Keys never tested above, such as the lighting, scene, favorite and nft3rdParty keys,
            // leave the result empty.
            return title;
        }
    }
}
