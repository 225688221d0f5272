using System;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// PropertyResultArgs class
    /// </summary>
    /// <since_tizen> 5.0 </since_tizen>
    /// <feature>http://tizen.org/feature/digitalbutler.continuity.digitalbutler_continuity</feature>
    public class PropertyResultArgs : EventArgs
    {
        /// <summary>
        /// Result for Push Property
        /// </summary>
        /// <since_tizen> 5.0 </since_tizen>
        /// <feature>http://tizen.org/feature/digitalbutler.continuity.digitalbutler_continuity</feature>
        public DbfError Result { get; set; }

        /// <summary>
        /// Device id
        /// </summary>
        /// <since_tizen> 5.0 </since_tizen>
        /// <feature>http://tizen.org/feature/digitalbutler.continuity.digitalbutler_continuity</feature>
        public string DeviceId { get; set; }

        /// <summary>
        /// DbfPropertyList
        /// </summary>
        /// <since_tizen> 5.0 </since_tizen>
        /// <feature>http://tizen.org/feature/digitalbutler.continuity.digitalbutler_continuity</feature>
        public DbfPropertyList PropertyList { get; set; }
    }
}
