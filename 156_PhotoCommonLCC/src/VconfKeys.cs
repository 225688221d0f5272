/*
 * Holds vconf key strings; COUNTRY_CODE picks the cloud domain in D2DSCloud.
 */
using Tizen.TV.System;

namespace PhotoCommonLCC
{
    public static class VconfKeys
    {
        public static readonly string IOT_THING_STATUS = "memory/iot/thing/thing_status";
        public static readonly string COUNTRY_CODE = "db/comss/countrycode";
    }
}
