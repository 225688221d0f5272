/*
 * Names the job kinds, with None as the zero, default value.
 */
namespace Tizen.TV.LCC.LCCPlayer.Common
{
    public enum JobType
    {
        None,
        Create,
        Delete,
        Play,
        Stop,
        Pause,
        Resume,
        SetGeometry,
        SetSource,
        SetRepetition,
        Show,
        Hide
    }
}
