namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum LanguageCode
    {
        Unknown = -1,
        Undefined = 0
    }

    public enum Resolution
    {
        Min = 0
    }

    public enum MuteMode
    {
    }

    public enum AVStatus
    {
        NotAvailableService = 0
    }

    public enum CaptionDataMode
    {
        Invalid = -1
    }
}
