/*
 * Maps the five IrDeviceType values to two string spellings, and maps the first spelling back to
 * the enum. ConvertTypeToString and ConvertStringToType cover the same five cases with distinct
 * constant labels, so converting a type to its string and back returns the original value.
 * ConvertTypeToOcfDeviceString gives a separate OCF naming that has no reverse mapping here. Any
 * value outside the five cases raises NotSupportedException instead of falling back to a default.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    class IrUtil
    {
        public static string ConvertTypeToString(IrDeviceType type)
        {
            switch (type)
            {
                case IrDeviceType.Fan:
                    return IrDeviceTypeString.Fan;
                case IrDeviceType.AirConditioner:
                    return IrDeviceTypeString.AirConditioner;
                case IrDeviceType.AirPurifier:
                    return IrDeviceTypeString.AirPurifier;
                case IrDeviceType.RobotVacuumCleaner:
                    return IrDeviceTypeString.RobotVacuumCleaner;
                case IrDeviceType.Humidifier:
                    return IrDeviceTypeString.Humidifier;
                default:
                    // Reached by an integer cast into IrDeviceType that is not one of the five
                    // handled members.
                    throw new NotSupportedException($"unknown ir device type! : {type}");
            }
        }

        public static IrDeviceType ConvertStringToType(string typeString)
        {
            // Matching is exact and case-sensitive, so a differently cased string goes to the
            // default case and throws. A null typeString also goes to the default case, because
            // null matches none of the constant labels.
            switch (typeString)
            {
                case IrDeviceTypeString.Fan:
                    return IrDeviceType.Fan;
                case IrDeviceTypeString.AirConditioner:
                    return IrDeviceType.AirConditioner;
                case IrDeviceTypeString.AirPurifier:
                    return IrDeviceType.AirPurifier;
                case IrDeviceTypeString.RobotVacuumCleaner:
                    return IrDeviceType.RobotVacuumCleaner;
                case IrDeviceTypeString.Humidifier:
                    return IrDeviceType.Humidifier;
                default:
                    throw new NotSupportedException("unknown ir device typeString : " + typeString);
            }
        }

        public static string ConvertTypeToOcfDeviceString(IrDeviceType type)
        {
            switch (type)
            {
                case IrDeviceType.Fan:
                    return IrOCfDeviceTypeString.Fan;
                case IrDeviceType.AirConditioner:
                    return IrOCfDeviceTypeString.AirConditioner;
                case IrDeviceType.AirPurifier:
                    return IrOCfDeviceTypeString.AirPurifier;
                case IrDeviceType.RobotVacuumCleaner:
                    return IrOCfDeviceTypeString.RobotVacuumCleaner;
                case IrDeviceType.Humidifier:
                    return IrOCfDeviceTypeString.Humidifier;
                default:
                    // Uses the same exception and message as ConvertTypeToString, so the message
                    // alone does not show which mapping failed.
                    throw new NotSupportedException($"unknown ir device type! : {type}");
            }
        }
    }
}
