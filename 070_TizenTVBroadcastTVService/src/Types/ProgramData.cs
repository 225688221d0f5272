/*
 * Declares ProgramData with a nested Tag enum that has no members.
 */
namespace Tizen.TV.Broadcast.TVService.Types
{
    public class ProgramData
    {
        public enum Tag
        {
        }
    }
}
