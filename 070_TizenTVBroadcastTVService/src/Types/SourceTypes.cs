namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum Source
    {
        Undefined = -1
    }

    public enum SourceState
    {
        None = 0
    }

    public enum SourceStatus
    {
    }

    public enum FocusType
    {
    }
}
