/*
 * Feeling tags, numbered from Exciting = 1 through holy = 12 in declaration order.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public partial class ContentDefine
    {
        public enum Tag
        {
            Exciting = 1,
            Happy,
            Relaxing,
            Dreamy,
            Romantic,
            Refreshing,
            Beautiful,
            Curious,
            sad,
            serious,
            tough,
            holy,
            // names the art UI (067) uses
            FEELING_BEAUTIFUL = 2,
            FEELING_CURIOUS = 3,
            FEELING_DREAMY = 4,
            FEELING_EXCITING = 5,
            FEELING_HAPPY = 6,
            FEELING_HOLY = 7,
            FEELING_REFRESHING = 8,
            FEELING_RELAXING = 9,
            FEELING_ROMANTIC = 10,
            FEELING_SAD = 11,
            FEELING_SERIOUS = 12,
            FEELING_TOUGH = 13,
        }

    }
}
