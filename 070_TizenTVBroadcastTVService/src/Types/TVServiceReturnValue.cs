namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The TV service's call results by the names the live-TV recent PIG (035) uses (the values of
    /// Error).
    /// </summary>
    public enum TVServiceReturnValue
    {
        Success = Error.None,
        Failed = Error.Failed,
    }
}
