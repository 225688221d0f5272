/*
 * Holds the shared log tag used by the logging calls of the MiCommonApi classes.
 */
using System;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MICommonDef
    {
        public static String LogTag = "mi-common-api-cs";
    }
}
