/*
 * Settings for one user on one server: the preset movie and game scene ids, the last location id,
 * and a favorite-sync flag that starts true.
 */
namespace RendaVan.Config.Data
{
    public class CurrentConfig
    {
        public string PresetMovieSceneId { get; set; } = string.Empty;
        public string PresetGameSceneId { get; set; } = string.Empty;
        public string LastSelectedLocationId { get; set; } = string.Empty;
        public bool FavoriteSync { get; set; } = true;
    }
}
