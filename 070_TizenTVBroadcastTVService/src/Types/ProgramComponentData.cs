/*
 * Declares ProgramComponentData with a nested Tag enum that has no members.
 */
namespace Tizen.TV.Broadcast.TVService.Types
{
    public class ProgramComponentData
    {
        public enum Tag
        {
        }
    }
}
