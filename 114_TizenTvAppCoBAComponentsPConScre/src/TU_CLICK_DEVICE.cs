// Written for PconTvKPIManager, which logs the device of a click (the "dv" field of its usage
// logs) as one of these and holds no copy of them.
namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    /// <summary>The device a tile was clicked with; UNDEFINED is 0, the log's default.</summary>
    public enum TU_CLICK_DEVICE
    {
        DEVICE_UNDEFINED = 0,
        DEVICE_REMOTECONTROLLER,
        DEVICE_MOUSE,
        DEVICE_KEYBOARD,
    }
}
