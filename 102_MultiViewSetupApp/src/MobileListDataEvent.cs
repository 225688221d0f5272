/*
 * Event kinds for mobile list data: scan start, scan stop and device found.
 */
namespace MultiViewSetupApp
{
    public enum MobileListDataEvent
    {
        ScanStart,
        ScanStop,
        DeviceFound
    }
}
