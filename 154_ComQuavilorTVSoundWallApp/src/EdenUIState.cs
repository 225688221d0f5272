/*
 * Three small enums; ChipsetID member names are compared as text against the model name.
 */
namespace Com.Quavilor.TV.SoundWallApp
{
    public enum EdenUIState
    {
        Hide,
        Show
    }

    public enum BeatLevel
    {
        Low,
        Mid,
        High
    }

    public enum ChipsetID
    {
        NIKEL,
        ETC
    }
}
