/*
 * Display target kinds numbered 0 to 2; native SetDisplay takes an int.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    public enum IoTPlayerDisplayType
    {
        Overlay,
        Evas,
        OverlayEcore
    }
}
