// Stand-in for the TV's recorder service: the result of a recording that another app started,
// as the recorder tells its listeners (none is told here: no recording starts during a run).
namespace Tizen.TV.Broadcast.Pvr.Types
{
    public class PvrResultThirdPart
    {
    }
}
