namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Tags of the nodes that are not fields: the key and the value of a dictionary entry.
    /// </summary>
    public enum CommonTag
    {
        Key,
        Value
    }
}
