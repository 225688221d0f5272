/*
 * Declares AudioInformation with a nested Tag enum that has no members.
 */
namespace Tizen.TV.Broadcast.TVService.Types
{
    public class AudioInformation
    {
        public enum Tag
        {
        }
    }
}
