/*
 * Result of CheckPipResourceStatus: Unavailable is 0, Available is 1.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    public enum IoTPlayerResourceStatus
    {
        Unavailable,
        Available,
    }
}
