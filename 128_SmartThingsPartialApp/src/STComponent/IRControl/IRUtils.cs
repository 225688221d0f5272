/*
 * Translates IR device types between the IrDeviceType enum, the IrDeviceTypeString strings,
 * display captions from Resources, and IR-prefixed device names. The two enum converters cover
 * five types: Fan, AirConditioner, AirPurifier, RobotVacuumCleaner and Humidifier. They throw
 * NotSupportedException for any other value. The two string converters instead return their input
 * unchanged when it matches none of the five.
 */
using Tizen.TV.GarvaVel;
using SmartThingsAppResources.TextResources;

namespace SmartThingsPartialApp.STComponent.IRControl
{
    class IRUtils
    {
        /// <summary>
        /// Maps each supported enum value to its IrDeviceTypeString constant; the exception message
        /// includes the unsupported value.
        /// </summary>
        public static string ConvertTypeToAPIString(IrDeviceType type) {
            string strType;

            switch (type)
            {
            case IrDeviceType.Fan:
                strType = IrDeviceTypeString.Fan;
                break;
            case IrDeviceType.AirConditioner:
                strType = IrDeviceTypeString.AirConditioner;
                break;
            case IrDeviceType.AirPurifier:
                strType = IrDeviceTypeString.AirPurifier;
                break;
            case IrDeviceType.RobotVacuumCleaner:
                strType = IrDeviceTypeString.RobotVacuumCleaner;
                break;
            case IrDeviceType.Humidifier:
                strType = IrDeviceTypeString.Humidifier;
                break;
            default:
                throw new NotSupportedException(string.Format("unknown ir device type! : {0}", type));
            }

            return strType;
        }

        /// <summary>
        /// Same five cases as ConvertTypeToAPIString, but returns the localized display name
        /// instead of the type string.
        /// </summary>
        public static string ConvertTypeToSIDString(IrDeviceType type)
        {
            string SIDType;

            switch (type)
            {
                case IrDeviceType.Fan:
                    SIDType = Resources.TV_SID_DEVICEGRAPH_CAMAR_FAN;
                    break;
                case IrDeviceType.AirConditioner:
                    SIDType = Resources.TV_SID_DEVICEGRAPH_CAMAR_AIRCON;
                    break;
                case IrDeviceType.AirPurifier:
                    SIDType = Resources.TV_SID_DEVICEGRAPH_CAMAR_AIR_PURIFIER;
                    break;
                case IrDeviceType.RobotVacuumCleaner:
                    SIDType = Resources.TV_SID_DEVICEGRAPH_CAMAR_ROBOT_VACUUM;
                    break;
                case IrDeviceType.Humidifier:
                    SIDType = Resources.TV_SID_DEVICEGRAPH_CAMAR_HUMIDIFIER;
                    break;
                default:
                    throw new NotSupportedException(string.Format("unknown ir device type! : {0}", type));
            }
            return SIDType;
        }

        /// <summary>
        /// String counterpart of ConvertTypeToSIDString, using an exact, case-sensitive Equals
        /// match against each type string. A string outside the five types comes back unchanged and
        /// is shown as it is. devType must be non-null, since Equals is called on it.
        /// </summary>
        public static string ConvertToSIDString(string devType)
        {
            if (devType.Equals(IrDeviceTypeString.Fan))
                return Resources.TV_SID_DEVICEGRAPH_CAMAR_FAN;
            else if (devType.Equals(IrDeviceTypeString.AirConditioner))
                return Resources.TV_SID_DEVICEGRAPH_CAMAR_AIRCON;
            else if (devType.Equals(IrDeviceTypeString.AirPurifier))
                return Resources.TV_SID_DEVICEGRAPH_CAMAR_AIR_PURIFIER;
            else if (devType.Equals(IrDeviceTypeString.RobotVacuumCleaner))
                return Resources.TV_SID_DEVICEGRAPH_CAMAR_ROBOT_VACUUM;
            else if (devType.Equals(IrDeviceTypeString.Humidifier))
                return Resources.TV_SID_DEVICEGRAPH_CAMAR_HUMIDIFIER;
            return devType;
        }

        /// <summary>
        /// Maps names such as "IRFan" to the matching IrDeviceTypeString constant. Names outside
        /// the five cases, null included, are returned as given. The result is in the form
        /// ConvertToSIDString matches on.
        /// </summary>
        public static string ConvertD2DToTypeString(string devType)
        {
            string strDevType = "";
            switch (devType)
            {
                case "IRFan":
                    strDevType = IrDeviceTypeString.Fan;
                    break;
                case "IRAirConditioner":
                    strDevType = IrDeviceTypeString.AirConditioner;
                    break;
                case "IRAirPurifier":
                    strDevType = IrDeviceTypeString.AirPurifier;
                    break;
                case "IRRobotVacuumCleaner":
                    strDevType = IrDeviceTypeString.RobotVacuumCleaner;
                    break;
                case "IRHumidifier":
                    strDevType = IrDeviceTypeString.Humidifier;
                    break;
                default:
                    strDevType = devType;
                    break;
            }
            return strDevType;
        }
    }
}
