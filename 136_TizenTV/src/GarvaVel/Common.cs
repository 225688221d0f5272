namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Room name
    /// </summary>
    public class RoomName
    {
        /// <summary> Means that there is no room information stored on hub. </summary>
        public static readonly string NoRoomAssigned = "No room assigned";
    }

    /// <summary>
    /// Source(IR device) type
    /// </summary>
    public class IrDeviceTypeString
    {
        ///<summary>Device Type: AirConditioner string</summary>
        public static readonly string AirConditioner = "Air Conditioner";
        ///<summary>Device Type: Fan string</summary>
        public static readonly string Fan = "Fan";
        ///<summary>Device Type: Air Purifier string</summary>
        public static readonly string AirPurifier = "Air Purifier";
        ///<summary>Device Type: Humidifier string</summary>
        public static readonly string Humidifier = "Humidifier";
        ///<summary>Device Type: RobotVacuumCleaner string</summary>
        public static readonly string RobotVacuumCleaner = "Robot Vacuum Cleaner";
    }
}
