/*
 * Converts IR device types in both directions between the IrDeviceType enum and the
 * IrDeviceTypeString names, and one way from the enum to the IrOCfDeviceTypeString names. All
 * three switches list the same five types: Fan, AirConditioner, AirPurifier, RobotVacuumCleaner
 * and Humidifier. A new type must therefore be added to each switch to round-trip. Any other input
 * throws NotSupportedException, which puts the bad value in the message.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    internal class IrUtil
    {
        /// <summary>
        /// An enum value outside the five cases, such as one produced by casting an arbitrary
        /// integer, falls to default and throws.
        /// </summary>
        public static string ConvertTypeToString(IrDeviceType type)
        {
            switch(type)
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
                    throw new NotSupportedException($"unknown ir device type! : {type}");
            }
        }
        
        /// <summary>
        /// This is the inverse of ConvertTypeToString. C# string switches compare exactly and
        /// case-sensitively, so a name that differs only in case throws. So does null, since no
        /// case matches it.
        /// </summary>
        public static IrDeviceType ConvertStringToType(string typeString)
        {
            switch(typeString)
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

        /// <summary>
        /// It has the same five cases as ConvertTypeToString but returns the IrOCfDeviceTypeString
        /// name, so the two maps must be kept in step.
        /// </summary>
        public static string ConvertTypeToOcfDeviceString(IrDeviceType type)
        {
            switch(type)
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
                    throw new NotSupportedException($"unknown ir device type! : {type}");
            }
        }
    }
}
