namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Internal: its name would clash with the CoBA framework's Component in the callers that
    /// import both namespaces; only its tags are used here.
    /// </summary>
    internal class Component
    {
        public enum Tag
        {
        }
    }
}
