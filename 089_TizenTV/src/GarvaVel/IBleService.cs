namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// BLE service interface: scanning as every service (IService); the BLE devices found arrive
    /// through the client's BLE events.
    /// </summary>
    public interface IBleService : IService
    {
    }
}
