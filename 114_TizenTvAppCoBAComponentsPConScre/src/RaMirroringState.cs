/*
 * Two mirroring states: stop is numbered zero, start is one.
 */
namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public enum RaMirroringState
    {
        RA_MIRRORING_STOP = 0,
        RA_MIRRORING_START
    }
}
