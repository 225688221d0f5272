namespace Tizen.TV.Broadcast.TVService.Support.DataAccess
{
    /// <summary>
    /// ServiceOperatorSpecControl imports this namespace but uses none of its types; this keeps
    /// the namespace declared so that the import compiles.
    /// </summary>
    internal static class DataAccessNamespace
    {
    }
}
