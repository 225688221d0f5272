namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The TV service's call results by the names the home's video tile (116) uses: the call ran
    /// to its end (Error.None).
    /// </summary>
    public enum TvServiceError
    {
        EndOfOperation = Error.None,
    }
}
