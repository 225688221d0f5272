// Stand-in for the TV's hybrid broadcast information service (Tizen.TV.Broadcast.ItvsHybridInfo).
// The live-TV component (035) imports the namespace and calls none of its members.
namespace Tizen.TV.Broadcast.ItvsHybridInfo
{
    internal static class ItvsHybridInfo
    {
    }
}
