/*
 * Declares HybridSBT with a nested Tag enum that has no members.
 */
namespace Tizen.TV.Broadcast.TVService.Types
{
    public class HybridSBT
    {
        public enum Tag
        {
        }
    }
}
