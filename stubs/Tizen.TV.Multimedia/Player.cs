// Stand-in for the TV's media player (Tizen.TV.Multimedia.Player): the platform player (see
// stubs/Tizen.Multimedia/Player.cs) with the TV's extensions, none of which the callers use.
namespace Tizen.TV.Multimedia
{
    public class Player : Tizen.Multimedia.Player
    {
    }
}
