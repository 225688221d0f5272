/*
 * Declares EventItem with a nested Tag enum that has no members.
 */
namespace Tizen.TV.Broadcast.TVService.Types
{
    public class EventItem
    {
        public enum Tag
        {
        }
    }
}
