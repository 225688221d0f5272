namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Result codes of the TV service calls. A lookup that finds what it looks for returns a
    /// positive count instead of None.
    /// </summary>
    public enum Error
    {
        None = 0,
        Failed = -1,
        ElementNotFound = -2,
    }
}
