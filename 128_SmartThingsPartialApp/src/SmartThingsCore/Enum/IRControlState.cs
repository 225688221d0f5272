using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace SmartThingsPartialApp.SmartThingsCore.Enum
{
    /// <summary>
    /// Flags can be combined; Default is zero, meaning no flag set.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    [Flags]
    public enum IRControlState
    {
        Default = 0, //Unknown
        DualPower = 1 << 0,   // Dual Power The AC unit can control a variety of power levels including STRONG, SPEED, TURBO, ROOMDRYFAN, FAST. In case of SPEED IR, preferred to use DualFanSpeed. DualPower IR will be exist with Windfree.
        DualFanSpeed = 1 << 1,   // Dual FanSpeed. Preferred to use DualFanSpeed when both DualPower and DualFanSpeed are exist.
        NoWind = 1 << 2,   // NoWind. Air conditioner can't be controlled power level.
        NoPower = 1 << 3,    // Have not the Power IR. It means Can't be turned off with remote control.
        /// <summary>
        /// Unknown shares its bits with DualPower and NoPower, so (1 | 8) = 9 reads as Unknown, and
        /// a HasFlag(DualPower) test is also true for Unknown.
        /// </summary>
        Unknown = DualPower | NoPower, // Unknown
    };

}
